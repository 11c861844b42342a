/*
 * Holds the geometry of two axis lines meeting at Origin and draws them one pixel wide in Color:
 * the vertical line rises Height pixels, since screen Y grows downward, and the horizontal line
 * runs Width pixels right.
 */
using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class Axis
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public Point Origin { get; set; }

        public Color Color { get; set; }

        public Axis(Point origin, int width, int height)
        {
            Origin = new Point(origin.X, origin.Y);
            Width = width;
            Height = height;
        }

        public void Draw(System.Drawing.Graphics g)
        {
            Pen origPen = new Pen(Color, 1);

            //  Draw vertical
            g.DrawLine(origPen, Origin, new Point(Origin.X, Origin.Y - Height));

            //  Draw horizontal
            g.DrawLine(origPen, Origin, new Point(Origin.X + Width, Origin.Y));
            origPen.Dispose();
        }
    }
}
