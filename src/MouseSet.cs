/*
 * Mutable record for one stroke sample: integer pixel position, time since the pen went down, a
 * weight that overrides the speed-based size when positive, and the size assigned when the point
 * is drawn. Every field defaults to 0, so interpolated points carry zero time and weight.
 */
namespace WritingBrush.Yu
{
    public class MouseSet
    {
        private int mousePosX;
        private int mousePosY;
        private double mouseDownToCurrentTime;
        private double weight;
        private double size;
        public void SetMousePosX(int pos)
        {
            this.mousePosX = pos;
        }
        public int GetMousePosX()
        {
            return this.mousePosX;
        }
        public void SetMousePosY(int pos)
        {
            this.mousePosY = pos;
        }
        public int GetMousePosY()
        {
            return this.mousePosY;
        }
        public void SetMouseDownToCurrentTime(double time)
        {
            this.mouseDownToCurrentTime = time;
        }
        public double MouseDownToCurrentTime()
        {
            return this.mouseDownToCurrentTime;
        }
        public void SetWeight(double value)
        {
            this.weight = value;
        }
        public double GetWeight()
        {
            return this.weight;
        }
        public void SetSize(double value)
        {
            this.size = value;
        }
        public double GetSize()
        {
            return this.size;
        }
    }
}
