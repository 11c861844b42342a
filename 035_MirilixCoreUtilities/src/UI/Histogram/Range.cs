/*
 * Draws dashed vertical markers at the two selected knob X positions and labels each with its
 * index in small Arial text, placed 2 pixels right of its marker.
 */
using System.Drawing;
namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class Range
    {
        public Point Origin { get; set; }
        public Color Color { get; set; }

        public int Height { get; set; }

        public int FontSize { get; set; }

        public int XLeft { get; set; }
        public int XRight { get; set; }

        public int IndexLeft { get; set; }
        public int IndexRight { get; set; }


        public Range(Point origin)
        {
            this.FontSize = 6;
            this.Origin = origin;

            this.IndexLeft = 0;
            this.IndexRight = 0;

            return;
        }

        public void Draw(System.Drawing.Graphics g)
        {
            Pen pen = new Pen(this.Color);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            Point point_left = new Point(this.XLeft, this.Origin.Y);
            Point point_right = new Point(this.XRight, this.Origin.Y);

            // Each marker runs from the baseline Origin.Y to Y = Height, and the labels below are
            // drawn at that same Y. BBHistogram leaves Height at its default 0, so the markers
            // reach the top edge and the labels sit along it.
            g.DrawLine(pen, point_left, new Point(point_left.X, this.Height));
            g.DrawLine(pen, point_right, new Point(point_right.X, this.Height));

            // The font and brush are created on every draw and disposed at the end with the pen.
            System.Drawing.Font oFont = new System.Drawing.Font("Arial", (float)this.FontSize);
            SolidBrush oBrush = new SolidBrush(System.Drawing.Color.Black);

            Point stringLocation = new Point(point_left.X + 2, this.Height);
            g.DrawString(this.IndexLeft.ToString(), oFont, oBrush, stringLocation);

            stringLocation = new Point(point_right.X + 2, this.Height);
            g.DrawString(this.IndexRight.ToString(), oFont, oBrush, stringLocation);
            oBrush.Dispose();
            oFont.Dispose();
            pen.Dispose();
        }
    }
}
