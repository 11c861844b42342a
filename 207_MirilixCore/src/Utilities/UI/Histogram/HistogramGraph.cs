/*
 * Draws a histogram as one vertical line per entry of Values, scaled so the largest value reaches
 * Height above Origin, and maps pixel offsets back to value indexes for the slider of the owning
 * control.
 */
using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class HistogramGraph
    {
        public Color Color { get; set; }

        public Point Origin { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int[] Values { get; set; }

        public HistogramGraph(Point origin, int[] values, int width, int height)
        {
            Origin = origin;
            Width = width;
            Height = height;
            Values = values;
            Color = Color.Yellow;
        }

        public int GetValueIndex(int position)
        {
            if (Values == null)
            {
                return 0;
            }

            // Scales a pixel offset to an index: with 256 values and Width 512, offset 100 gives
            // 256 * 100 / 512 = 50.
            return (Values.Length * position) / Width;
        }

        public void Draw(System.Drawing.Graphics g)
        {
            if (Values == null)
            {
                return;
            }

            var max = Max();
            var count = Values.Length;
            // Two pixels of Width are left out of the spread, and bars start one pixel right of
            // Origin.X, clear of the vertical axis line.
            var step = (float) (Width - 2) / count;
            var X = 0f;
            var graphPen = new Pen(Color);

            for (var i = 0; i < count; ++i)
            {
                var x1 = Origin.X + 1 + (int) X;
                var top = new Point(x1, Origin.Y - 1);
                // The product is taken in long so large counts do not overflow; max 400, value 100
                // and Height 200 give a 50-pixel bar, and all-zero data draws no height.
                var height = max == 0 ? 0 : (int) ((long) Values[i] * Height / max);
                var bottom = new Point(x1, Origin.Y - 1 - height);

                g.DrawLine(graphPen, top, bottom);
                X = X + step;
            }
            graphPen.Dispose();
        }

        protected int Max()
        {
            if (Values == null)
            {
                return 0;
            }

            var count = Values.Length;
            var max = Values[0];

            for (var i = 1; i < count; ++i)
            {
                if (max < Values[i])
                {
                    max = Values[i];
                }
            }

            return max;
        }
    }
}
