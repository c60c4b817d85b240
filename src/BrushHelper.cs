/*
 * Renders a brush stroke onto a Graphics surface by stamping a brush image along a smoothed mouse
 * trajectory. Callers append raw points with TrajectoryList and call StartDraw. StartDraw averages
 * the newest points, derives speed from distance over elapsed time, sizes the stamp from that
 * speed, and passes the segment from the previous point to DrawSegment. Between calls the class
 * keeps the previous point, size, speed and distance, plus an extrapolated end point, and StopDraw
 * uses these to append a tail point and draw one final segment. BrushInit resets that state before
 * a new stroke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WritingBrush.Yu
{
    public class BrushHelper
    {
        private int panelWidth;         // 绘图面板宽度
        private int panelHeight;         // 绘图面板高度
        private Graphics graphics;
        /// <summary>
        /// Number of newest trajectory points averaged into each smoothed point; StopDraw also
        /// appends this many copies of the tail point so the average settles exactly on it.
        /// </summary>
        private int historyCount;          // 获取鼠标位置的历史坐标（用于平滑图像）

        private float interpolationThreshold;      // 插值阈值
        private MouseSet lastPoint = null; // 上一次的坐标点信息

        private double lastSize;    // 上次绘制图的大小
        private double lastSpeed;    // 当前绘制速度 速度（间隔的时间距离）
        private double lastDistance;    // 当前绘制速度（坐标差距）

        private MouseSet endPoint = null; // 终点坐标点信息
        private double endRatio = 0;   // 结尾时下一次插值坐标是上一次坐标点 + 下一次结尾线长 × 线长百分比切片 × 差距（比例）得到的最后坐标点
        private BrushSet brushSet = null; // 画笔类

        private int speedInertia = 5;         // 笔锋速度惯性
        private List<MouseSet> trajectory = new List<MouseSet>(); // 鼠标轨迹列表
        /// <summary>
        /// Seeded from a new Guid's hash so separate instances get different jitter sequences.
        /// </summary>
        private Random random = new Random(Guid.NewGuid().GetHashCode()); ////随机数

        public BrushHelper(int width, int height, Graphics graphics, BrushSet brushSet)
        {
            this.interpolationThreshold = 1f;
            this.historyCount = 4;
            this.panelWidth = width;
            this.panelHeight = height;
            this.graphics = graphics;
            // Both angles on the passed BrushSet are overwritten with 90 here, replacing any
            // values the caller set before construction.
            brushSet.SetDrawAngle(90);
            brushSet.SetPenAngle(90);
            this.brushSet = brushSet;
        }

        //给画笔图片着色 缩放到指定大小 每个像素取颜色的RGB并保留自身的透明度
        public Image TintImage(Image image, Color color, int width, int height)
        {
            // The source is first scaled into a new bitmap of the requested size; the per-pixel
            // GetPixel/SetPixel pass then costs width × height calls, and the returned bitmap is
            // new and owned by the caller.
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(image, 0, 0, width, height);
            }
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    bitmap.SetPixel(x, y, Color.FromArgb(bitmap.GetPixel(x, y).A, color.R, color.G, color.B));
                }
            }
            return bitmap;
        }

        public void BrushInit()
        {
            // Without this reset, the next stroke's first segment would start from the previous
            // stroke's last point and size.
            this.trajectory.Clear();
            this.lastPoint = null;
            this.lastSize = 0.0;
            this.lastSpeed = 0.0;
            this.lastDistance = 0.0;
            this.endPoint = null;
            this.endRatio = 0.0;
        }

        public void StopDraw()
        {
            // A tail is drawn only when the last speed ratio exceeded 1, meaning the pen was
            // speeding up; a ratio of 0 (no earlier speed) or a slowing pen ends without one.
            if (this.endRatio <= 1.0) return;
            //计算两点之间
            MouseSet point = new MouseSet();
            point.SetMousePosX(this.endPoint.GetMousePosX());
            point.SetMousePosY(this.endPoint.GetMousePosY());
            // Time and weight both divide endRatio by lastDistance × lastSpeed; e.g. endRatio 1.5,
            // distance 10 and speed 0.5 give 0.3, so the tail sits 0.3 time units after the last
            // point with 0.3 × its weight, a factor capped at 1.
            point.SetMouseDownToCurrentTime(this.endRatio / (this.lastDistance * this.lastSpeed) + lastPoint.MouseDownToCurrentTime());
            point.SetWeight(this.lastPoint.GetWeight() * Math.Min(this.endRatio / (this.lastDistance * this.lastSpeed), 1.0));
            // Because the same point fills the whole averaging window, the next smoothed point
            // equals it exactly, and StartDraw(true) then draws the last segment toward it.
            int index = 0;
            while (index < this.historyCount)
            {
                this.trajectory.Add(point);
                index++;
            }
            this.StartDraw(true);
        }

        //取队列中距离当前坐标指定历史历史偏移量的坐标点
        public MouseSet GetSmoothedPoint()
        {
            MouseSet average = new MouseSet();
            average.SetMousePosX(0);
            average.SetMousePosY(0);
            average.SetWeight(0.0);
            average.SetMouseDownToCurrentTime(0.0);
            // Uses at most historyCount entries from the end of the list; with 2 points and
            // historyCount 4, count is 2. X and Y are ints, so X values 50 and 51 average to 50.
            int count = Math.Min(this.historyCount, this.trajectory.Count);
            if (count == 0)
            {
                return null;    //返回空
            }
            else
            {
                for (int i = 1; i < count + 1; i++)
                {
                    MouseSet item = this.trajectory[this.trajectory.Count - i];
                    average.SetMousePosX(average.GetMousePosX() + item.GetMousePosX());
                    average.SetMousePosY(average.GetMousePosY() + item.GetMousePosY());
                    average.SetMouseDownToCurrentTime(average.MouseDownToCurrentTime() + item.MouseDownToCurrentTime());
                    average.SetWeight(average.GetWeight() + item.GetWeight());
                }
                average.SetMousePosX(average.GetMousePosX() / count);
                average.SetMousePosY(average.GetMousePosY() / count);
                average.SetMouseDownToCurrentTime(average.MouseDownToCurrentTime() / count);
                average.SetWeight(average.GetWeight() / count);
                return average;
            }
        }

        //计算两点距离 勾股定理
        public double GetDistance(MouseSet from, MouseSet to)
        {
            int squared = (to.GetMousePosX() - from.GetMousePosX()) * (to.GetMousePosX() - from.GetMousePosX()) + (to.GetMousePosY() - from.GetMousePosY()) * (to.GetMousePosY() - from.GetMousePosY());
            if (squared != 0)
            {
                return Math.Sqrt(squared);
            }
            return squared;
        }

        /// <summary>
        /// The list keeps growing for the whole stroke until BrushInit clears it, though only its
        /// last historyCount entries are ever read.
        /// </summary>
        public void TrajectoryList(MouseSet point)
        {
            this.trajectory.Add(point);
        }

        //开始绘制
        public void StartDraw(bool finish)
        {
            //通过滤波得到平滑轨迹
            MouseSet point = this.GetSmoothedPoint();
            if (point != null)
            {
                if (this.lastPoint == null)
                {
                    this.lastPoint = point;//第一次绘制将终点坐标作为上一次的坐标信息
                }

                //当前鼠标按下经过的时间
                double elapsed = point.MouseDownToCurrentTime() - this.lastPoint.MouseDownToCurrentTime();
                //当前坐标两点距离
                double distance = this.GetDistance(point, this.lastPoint);
                //计算当前鼠标移动速度
                double speed = distance / Math.Max(1.0, elapsed);
                //计算笔锋的幅度 笔锋快速的转动笔锋小
                double speedRatio = this.lastSpeed == 0.0 ? 0.0 : (speed / this.lastSpeed);

                //将笔锋绘制线的幅度当成经度重新计算原来的笔锋幅度经度改开始笔头线条加粗结尾笔头线条纤细
                //两点的百分比进度 ×（笔头大小-笔尾大小） + 笔尾大小
                //最小0  最大（笔头大小-笔尾大小） 结果范围为 笔尾大小(纤细) 到 笔头大小（最大值）
                //用最大笔头大小和当前大小/2进行实际计算 笔头大小为纤细则整个笔捺区域为纤细 因为方法核心就是根据笔头大小得到当前增益笔画大小
                double size = Math.Max(this.brushSet.DrawSpeed(), this.ScaleSize(speed, this.brushSet.PenSize(),
                    -1 * this.brushSet.PenSize() - this.brushSet.DrawSpeed(), this.speedInertia));
                //编写的记事本中,当撇捺结束时,动态调节,进行结束笔画的缩小
                if (point.GetWeight() > 0.0)
                {
                    // A positive weight replaces the speed-based size with PenSize × weight,
                    // floored at DrawSpeed; e.g. PenSize 20, weight 0.3 and DrawSpeed 2 give 6.
                    size = Math.Max(this.brushSet.DrawSpeed(), this.brushSet.PenSize() * point.GetWeight());
                }

                // Speed-based example: PenSize 20, DrawSpeed 2, speed 1 and inertia 5 give −22 × 1
                // / 5 + 20 = 15.6, so faster movement shrinks the stamp until the DrawSpeed floor.
                point.SetSize(size);
                //绘图并处理间隔性绘图
                this.DrawSegment(this.lastPoint, point, size, distance);

                // The ratio is 0 on the first moving segment because lastSpeed starts at 0.
                // endPoint extrapolates beyond the new point, e.g. a ratio of 0.5 puts it 1.5
                // segment lengths from lastPoint.
                this.endRatio = speedRatio;
                this.endPoint = this.Interpolate(this.lastPoint, point, 1.0 + this.endRatio);

                // These updates must follow DrawSegment, which reads lastSize as the starting size
                // of its ramp.
                this.lastPoint = point;
                this.lastSize = size;
                this.lastSpeed = speed;
                this.lastDistance = distance;
            }
        }

        /// <summary>
        /// Stamps the brush image from one point to the other at steps of 1/distance, about one
        /// stamp per pixel of length. Each drawn stamp is centred on the interpolated point,
        /// shifted by the same offset of −1, 0 or 1 on both axes.
        /// </summary>
        private void DrawSegment(MouseSet from, MouseSet to, double size, double distance)
        {
            double progress = 0.0;
            double sizeDelta = size - this.lastSize;

            // When distance is 0, 1/distance is infinity, so the loop runs once at progress 0.
            // Size ramps linearly from lastSize to size, capped at PenSize, and about 80% of steps
            // draw a stamp.
            while (progress < 1.0)
            {
                //size参数过大不稳定，取了一个线段长度与缺陷数据的最小时的一个差值大小计算当前绘制区域大小
                double currentSize = Math.Min(this.lastSize + sizeDelta * progress, this.brushSet.PenSize());
                //通过百分比两个点决定插值的横纵坐标进行插页操作
                MouseSet point = this.Interpolate(from, to, progress);
                //填充笔画细节部分 增加随机程度百分比自动生成真实性
                if (this.random.Next(1000000) * 1E-06 > 0.2)
                {
                    //视觉错误原因，笔迹区域增加笔画或者减少笔画
                    int offset = ((this.random.Next(1000000) * 1E-06 > 0.5) ? 1 : -1) * Convert.ToInt32(this.random.Next(1000000) * 1E-06 * 1.2);
                    //计算时应该在整体当前幅度大小加上右上角随机坐标，确定随机性误差偏移
                    double x = point.GetMousePosX() - currentSize / 2.0 + offset;
                    //计算时应该在整体当前幅度大小加上右上角随机坐标，确定随机性误差偏移
                    double y = point.GetMousePosY() - currentSize / 2.0 + offset;
                    //绘制间隔性图形
                    this.graphics.DrawImage(this.brushSet.Brush(), (float)x, (float)y, (float)currentSize, (float)currentSize);
                }
                //间隔距离当前绘制的时间
                progress += 1.0 / distance;
            }
        }

        //插页 计算 这两个点坐标之间比例（间隔百分比）
        private MouseSet Interpolate(MouseSet from, MouseSet to, double ratio)
        {
            // Ratio 0 returns the start, 1 the end, and values above 1 extrapolate past the end,
            // as StartDraw does for endPoint. Coordinates are truncated to int, and time, weight
            // and size stay 0.
            MouseSet point = new MouseSet();
            //插页横坐标两点缺失的距离百分比计算
            double x = from.GetMousePosX() + (to.GetMousePosX() - from.GetMousePosX()) * ratio;
            //插页纵坐标两点缺失的距离百分比计算
            double y = from.GetMousePosY() + (to.GetMousePosY() - from.GetMousePosY()) * ratio;
            point.SetMousePosX((int)x);
            point.SetMousePosY((int)y);
            return point;
        }

        //插值比例大小浮动统一计算
        private double ScaleSize(double speed, int baseSize, int range, int inertia)
        {
            //线长百分比切片 × 惯性速度（原速度）得到百分比绘图区域 + 实际绘图比例
            return range * speed / inertia + baseSize;
        }
    }
}
