/*
 * xUnit tests that draw on a 400x100 transparent bitmap through BrushHelper, using an opaque 8x8
 * black stamp, pen size 24 and pen speed 4, then read ink back as pixels with nonzero alpha.
 * Strokes run left to right along y = 50 with timestamps 4 apart, so the spacing of points sets
 * the pen's speed. xUnit builds a new instance for each test, so every test gets a fresh canvas
 * and helper.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WritingBrush.Yu;
using Xunit;

namespace WritingBrush.Tests
{
    public class BrushHelperTests
    {
        private const int PenSize = 24;
        /// <summary>
        /// Passed to SetPenSpeed; the tests expect it as the narrowest stroke height a fast pen
        /// reaches.
        /// </summary>
        private const int SmallestSize = 4;

        /// <summary>
        /// A new Bitmap is 32bpp ARGB and starts fully transparent, so any alpha above zero is ink.
        /// </summary>
        private readonly Bitmap canvas = new Bitmap(400, 100);
        private readonly BrushHelper helper;

        public BrushHelperTests()
        {
            BrushSet brushSet = new BrushSet();
            brushSet.SetPenSize(PenSize);
            brushSet.SetPenSpeed(SmallestSize);
            Bitmap stamp = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(stamp)) g.Clear(Color.Black);
            brushSet.SetBrush(stamp);
            // Stamps drawn pixel for pixel, so that their ink is as wide as their size.
            Graphics graphics = Graphics.FromImage(canvas);
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            helper = new BrushHelper(canvas.Width, canvas.Height, graphics, brushSet);
        }

        /// <summary>
        /// Tests that pass no weight use 0 and see the width follow speed, as
        /// FastPenIsNarrowerButNotBelowSmallestSize shows.
        /// </summary>
        private static MouseSet Point(int x, int y, double time, double weight = 0.0)
        {
            MouseSet point = new MouseSet();
            point.SetMousePosX(x);
            point.SetMousePosY(y);
            point.SetMouseDownToCurrentTime(time);
            point.SetWeight(weight);
            return point;
        }

        // A horizontal stroke along y = 50, drawn as a caller does it, without StopDraw.
        private void Draw(int count, int step, double weight = 0.0)
        {
            helper.BrushInit();
            for (int i = 0; i < count; i++)
            {
                // Point i sits at x = 20 + i * step at time i * 4, so step 2 moves half a pixel
                // per time unit and step 20 moves five.
                helper.TrajectoryList(Point(20 + i * step, 50, i * 4, weight));
                helper.StartDraw(false);
            }
        }

        private bool Ink(int x, int y) => canvas.GetPixel(x, y).A > 0;

        /// <summary>
        /// Counts inked pixels in the column, which for one horizontal stroke is its thickness
        /// there.
        /// </summary>
        private int InkHeight(int x)
        {
            int height = 0;
            for (int y = 0; y < canvas.Height; y++) if (Ink(x, y)) height++;
            return height;
        }

        private int RightmostInk()
        {
            // Returns -1 when the canvas is still blank.
            for (int x = canvas.Width - 1; x >= 0; x--) if (InkHeight(x) > 0) return x;
            return -1;
        }

        [Fact]
        public void StrokeInksAlongItsPointsOnly()
        {
            Draw(20, 10);
            helper.StopDraw();

            // Points run from x = 20 to 210; columns 40 to 180 lie between them, and rows 26 and
            // 74 sit a full pen size from the centre line, past half a 24-pixel stamp.
            for (int x = 40; x <= 180; x += 10) Assert.True(Ink(x, 50), "no ink at " + x);
            for (int x = 0; x < canvas.Width; x++)
            {
                Assert.False(Ink(x, 50 - PenSize), "ink above the stroke at " + x);
                Assert.False(Ink(x, 50 + PenSize), "ink below the stroke at " + x);
            }
        }

        [Fact]
        public void FastPenIsNarrowerButNotBelowSmallestSize()
        {
            // The slow stroke spans x 20 to 58 and the fast one starts at 20 with 20-pixel gaps,
            // so column 40 and column 200 each measure one stroke.
            Draw(20, 2);
            int slow = InkHeight(40);
            Draw(20, 20);
            int fast = InkHeight(200);

            Assert.True(fast < slow, "fast " + fast + " not narrower than slow " + slow);
            // Allows two pixels above the smallest size.
            Assert.InRange(fast, SmallestSize, SmallestSize + 2);
        }

        [Fact]
        public void WeightSetsSizeAsPenSizeTimesWeight()
        {
            Draw(20, 20, 0.5);
            // 24 times 0.5 is 12, with two pixels of slack.
            Assert.InRange(InkHeight(200), PenSize / 2, PenSize / 2 + 2);
        }

        [Fact]
        public void StopDrawAddsTailOnlyAfterSpeedingUp()
        {
            helper.BrushInit();
            helper.StopDraw();
            // An empty stroke leaves the canvas blank.
            Assert.Equal(-1, RightmostInk());

            int x = 20, step = 2;
            helper.BrushInit();
            // Gaps grow by 3 each point (2, 5, 8, ... 26), so points land at 20, 22, 27, 35, 46,
            // 60, 77, 97, 120 and 146 and the pen keeps speeding up.
            for (int i = 0; i < 10; i++, x += step, step += 3)
            {
                helper.TrajectoryList(Point(x, 50, i * 4));
                helper.StartDraw(false);
            }
            int beforeTail = RightmostInk();
            helper.StopDraw();
            Assert.True(RightmostInk() > beforeTail + 10, "no tail past " + beforeTail);

            // A new stroke forgets the last one's speed: StopDraw alone draws nothing more.
            int afterTail = RightmostInk();
            // BrushInit clears the speed built up by the last stroke.
            helper.BrushInit();
            helper.StopDraw();
            Assert.Equal(afterTail, RightmostInk());
        }

        [Fact]
        public void SmoothedPointAveragesLastFourPoints()
        {
            helper.BrushInit();
            Assert.Null(helper.GetSmoothedPoint());

            // Two points average to x 15, y 30, time 3 and weight 0.3.
            helper.TrajectoryList(Point(10, 20, 2, 0.2));
            helper.TrajectoryList(Point(20, 40, 4, 0.4));
            MouseSet two = helper.GetSmoothedPoint();
            Assert.Equal(15, two.GetMousePosX());
            Assert.Equal(30, two.GetMousePosY());
            Assert.Equal(3.0, two.MouseDownToCurrentTime(), 6);
            Assert.Equal(0.3, two.GetWeight(), 6);

            helper.TrajectoryList(Point(30, 60, 6));
            helper.TrajectoryList(Point(40, 80, 8));
            helper.TrajectoryList(Point(51, 100, 10));
            // The last four points give x (20+30+40+51)/4 = 35.25, returned as 35, y 70, time 7
            // and weight 0.4/4 = 0.1; averaging all five would give x 30.2.
            MouseSet four = helper.GetSmoothedPoint();
            Assert.Equal(35, four.GetMousePosX());
            Assert.Equal(70, four.GetMousePosY());
            Assert.Equal(7.0, four.MouseDownToCurrentTime(), 6);
            Assert.Equal(0.1, four.GetWeight(), 6);
        }

        [Fact]
        public void TintImageRecoloursKeepingAlpha()
        {
            Bitmap image = new Bitmap(4, 4);
            image.SetPixel(0, 0, Color.Black);
            image.SetPixel(1, 0, Color.Black);
            image.SetPixel(0, 1, Color.Black);
            image.SetPixel(1, 1, Color.Black);

            // The black 2x2 corner scales to cover (1,1), which must come back exactly red, while
            // (6,6) maps from a transparent pixel and keeps alpha 0; the source stays black.
            Bitmap tinted = (Bitmap)helper.TintImage(image, Color.Red, 8, 8);

            Assert.Equal(new Size(8, 8), tinted.Size);
            Assert.Equal(Color.Red.ToArgb(), tinted.GetPixel(1, 1).ToArgb());
            Assert.Equal(0, tinted.GetPixel(6, 6).A);
            Assert.Equal(Color.Black.ToArgb(), image.GetPixel(0, 0).ToArgb());
        }
    }
}
