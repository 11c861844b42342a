using System.Drawing;
namespace Mirilix.Core.Utilities.UI.Histogram
{
    /// <summary>
    /// One vertical line per value, scaled so the largest value reaches Height.
    /// </summary>
    public class HistogramGraph
    {
        public Color Color { get; set; }
        public Point Origin { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int[] Values { get; set; }

        public HistogramGraph(Point origin, int[] values, int width, int height)
        {
            this.Origin = origin;
            this.Width = width;
            this.Height = height;
            this.Values = values;
            this.Color = Color.Yellow;
        }

        public int GetValueIndex(int position)
        {
            if (this.Values == null)
                return 0;

            // Multiplying before dividing keeps integer precision. Position 0 gives 0 and position
            // Width gives Length. A Width of 0 throws DivideByZeroException.
            return this.Values.Length * position / this.Width;
        }

        public void Draw(Graphics g)
        {
            if (this.Values == null)
                return;

            // get graph's absolute height
            int maxVerticalValue = this.Max();

            // all bars are empty, nothing to draw
            if (maxVerticalValue == 0)
                return;

            int length = this.Values.Length;

            // get the distance between bars
            float horizontalOffset = ((float)this.Width - 2) / length;
            // use the offset to calculate the next horizontal position
            float startPosition = 0f;
            Pen pen = new Pen(this.Color);
            for (int i = 0; i < length; i++)
            {
                // calculate the horizontal position
                int horizontalPosition = this.Origin.X + 1 + (int)(startPosition);
                Point from = new Point(horizontalPosition, this.Origin.Y - 1);

                // calculate the vertical position  which is the vertical value = values[i] * this.Height / this.maxVerticalValue
                int verticalValue = (int)((long)this.Values[i] * this.Height / maxVerticalValue);
                Point to = new Point(horizontalPosition, this.Origin.Y - 1 - verticalValue);

                g.DrawLine(pen, @from, to);
                startPosition += horizontalOffset;//set the next horizontal start pos
            }
            pen.Dispose();
        }

        protected int Max()
        {
            if (this.Values == null)
                return 0;

            int length = this.Values.Length;
            // An empty array throws IndexOutOfRangeException here.
            int max = this.Values[0];

            for (int i = 1; i < length; i++)
            {
                if (max < this.Values[i])
                    max = this.Values[i];
            }

            return max;
        }
    }
}
