/*
 * Holds the origin, size and color of the histogram's two axis lines and draws them from one
 * shared corner point with a one-pixel pen.
 */
using System;
using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Histogram
{
    #region Axis
    public class Axis
    {
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }
        public Point Origin { get; set; }

        public Color Color { get; set; }


        public Axis(Point origin, int width, int height)
        {
            this.Origin = new Point(origin.X, origin.Y);
            this.Width = width;
            this.Height = height;
        }

        public void Draw(Graphics g)
        {
            System.Drawing.Pen pen = new Pen(this.Color, 1);
            // Subtracting Height moves upward, since screen Y grows downward; with origin (5, 75)
            // and Height 75 the vertical line ends at (5, 0).
            g.DrawLine(pen, this.Origin, new Point(this.Origin.X, this.Origin.Y - this.Height));
            g.DrawLine(pen, this.Origin, new Point(this.Origin.X + this.Width, this.Origin.Y));
            pen.Dispose();
        }
    }
    #endregion
}
