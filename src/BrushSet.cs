/*
 * Holds the brush settings BrushHelper reads: the stamp image, PenSize as the largest stamp size,
 * and the value returned by DrawSpeed as the smallest. The two angles and the mode string are only
 * stored and returned here; BrushHelper sets the angles but never reads them.
 */
using System.Drawing;

namespace WritingBrush.Yu
{
    public class BrushSet
    {
        private int penAngle;       // 画笔角度
        private int drawAngle;       // 画图角度

        private int penSize;     // 画笔大小
        /// <summary>
        /// Written through SetPenSpeed and read through DrawSpeed, this value serves as the lower
        /// bound on stamp size and enters the speed-based size range.
        /// </summary>
        private int drawSpeed;    // 画笔大小惯性
        private string mode;    // 模式
        private Image brush;         // 画笔图片
        public void SetPenAngle(int angle)
        {
            penAngle = angle;
        }
        public int GetPenAngle()
        {
            return penAngle;
        }
        public void SetDrawAngle(int angle)
        {
            drawAngle = angle;
        }
        public int GetDrawAngle()
        {
            return drawAngle;
        }
        public void SetPenSize(int size)
        {
            this.penSize = size;
        }
        public int PenSize()
        {
            return penSize;
        }
        public void SetPenSpeed(int speed)
        {
            this.drawSpeed = speed;
        }
        public int DrawSpeed()
        {
            return drawSpeed;
        }
        public void SetMode(string mode)
        {
            this.mode = mode;
        }
        public string GetMode()
        {
            return mode;
        }
        public void SetBrush(Image brush)
        {
            this.brush = brush;
        }
        public Image Brush()
        {
            return this.brush;
        }
    }
}
