/*
 * Draws a pair of chart axes as two lines from a shared origin: one running up by Height and one
 * running right by Width. The properties hold plain state that Draw reads on every call, so
 * changes take effect the next time the axis is drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Utilities.GUI.Histogram
{
    public class Axis
    {
        #region Properties

        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public Point Origin
        {
            get { return this.origin; }
            set { this.origin = value; }
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        #endregion

        #region Constructor

        public Axis(Point origin, int width, int height)
        {
            this.Origin = new Point(origin.X, origin.Y);
            this.Width = width;
            this.Height = height;
        }

        #endregion

        #region Drawing

        public void Draw(Graphics g)
        {
            // The pen is created on every Draw and is disposed when drawing ends. Color defaults to
            // the empty Color until set.
            using (Pen myPen = new Pen(this.Color, 1))
            {
                // Screen Y grows downward, so subtracting Height draws upward; for example, origin
                // (10,100) with Height 80 ends at (10,20).
                g.DrawLine(myPen, this.Origin, new Point(this.Origin.X, this.Origin.Y - this.Height));
                // With the same origin, a Width of 50 ends the horizontal axis at (60,100).
                g.DrawLine(myPen, this.Origin, new Point(this.Origin.X + this.Width, this.Origin.Y));
            }
        }

        #endregion

        #region Members

        private int width;
        private int height;
        private Point origin;
        private Color color;

        #endregion
    }
}
