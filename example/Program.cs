/*
 * Reads pen samples from a text file into strokes, draws them onto a white 400x300 bitmap through
 * BrushHelper with a round stamp tinted to the chosen colour, and saves the bitmap as a PNG. The
 * BrushSet gets size and speed before the helper is built from it, while the tinted stamp comes
 * from the helper, so SetBrush can only follow construction. Each stroke is BrushInit, then
 * TrajectoryList and StartDraw(false) for every point, then StopDraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using WritingBrush.Yu;

namespace WritingBrush.Example
{
    /// <summary>
    /// Plays the caller of BrushHelper: reads pen samples from a text file (one "x y time [weight]"
    /// a line, a blank line ends a stroke) and writes the strokes to a PNG.
    /// Usage: WritingBrush.Example.exe POINTS OUT.png [COLOUR]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: WritingBrush.Example.exe POINTS OUT.png [COLOUR]");
                // Exit code 2 marks a bad command line, apart from 0 on success.
                return 2;
            }
            // FromHtml takes forms such as "#FF0000" or "Red".
            Color colour = args.Length > 2 ? ColorTranslator.FromHtml(args[2]) : Color.Black;

            // Filling the ellipse at 0,0 with size 31 keeps the disc inside the 32x32 bitmap and
            // leaves its corners transparent.
            Bitmap stamp = new Bitmap(32, 32);
            using (Graphics g = Graphics.FromImage(stamp))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(Brushes.Black, 0, 0, 31, 31);
            }

            Bitmap canvas = new Bitmap(400, 300);
            using (Graphics graphics = Graphics.FromImage(canvas))
            {
                graphics.Clear(Color.White);
                BrushSet brushSet = new BrushSet();
                brushSet.SetPenSize(24);
                // The tests pass their smallest stroke height through this setter.
                brushSet.SetPenSpeed(4);
                BrushHelper helper = new BrushHelper(canvas.Width, canvas.Height, graphics, brushSet);
                brushSet.SetBrush(helper.TintImage(stamp, colour, 32, 32));

                // ReadStrokes reads and parses the whole file before anything is drawn, so a
                // malformed line throws before any ink lands.
                foreach (List<MouseSet> stroke in ReadStrokes(args[0]))
                {
                    helper.BrushInit();
                    foreach (MouseSet point in stroke)
                    {
                        helper.TrajectoryList(point);
                        helper.StartDraw(false);
                    }
                    helper.StopDraw();
                }
            }
            // Saved after the Graphics is disposed.
            canvas.Save(args[1], ImageFormat.Png);
            return 0;
        }

        private static List<List<MouseSet>> ReadStrokes(string path)
        {
            List<List<MouseSet>> strokes = new List<List<MouseSet>>();
            List<MouseSet> stroke = new List<MouseSet>();
            foreach (string line in File.ReadAllLines(path))
            {
                // Fields may be split by runs of spaces or tabs, so "12  34\t5" gives three parts,
                // and a line of only whitespace counts as blank.
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    // The count check means consecutive blank lines, or a blank first line, add no
                    // empty stroke.
                    if (stroke.Count > 0) strokes.Add(stroke);
                    stroke = new List<MouseSet>();
                    continue;
                }
                MouseSet point = new MouseSet();
                // A line with fewer than three fields throws, and int.Parse rejects an x such as
                // "12.5"; the invariant culture keeps "2.5" a decimal in every locale.
                point.SetMousePosX(int.Parse(parts[0], CultureInfo.InvariantCulture));
                point.SetMousePosY(int.Parse(parts[1], CultureInfo.InvariantCulture));
                point.SetMouseDownToCurrentTime(double.Parse(parts[2], CultureInfo.InvariantCulture));
                if (parts.Length > 3) point.SetWeight(double.Parse(parts[3], CultureInfo.InvariantCulture));
                stroke.Add(point);
            }
            // Keeps the last stroke when the file does not end with a blank line.
            if (stroke.Count > 0) strokes.Add(stroke);
            return strokes;
        }
    }
}
