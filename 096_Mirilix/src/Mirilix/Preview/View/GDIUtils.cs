/*
 * Static GDI+ helpers for the preview's drawing. One builds a matrix that maps one rectangle onto
 * another, so icons can be drawn in a fixed design space and then scaled into any box. Others
 * build rounded-rectangle paths and open or closed paths from flat arrays of coordinates, and one
 * draws a single line of text centered in a box. Callers own the GraphicsPath and Matrix objects
 * that are returned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Preview.View
{
    public static class GDIUtils
    {
        #region Helpers

        /// <summary>
        /// The Matrix constructor maps the source's upper-left, upper-right and lower-left corners
        /// to the three points, which gives a scale plus an offset; for example, source 0,0,20,20
        /// onto destination 100,10,40,40 scales by 2, so the point (10,10) becomes (120,30).
        /// </summary>
        public static System.Drawing.Drawing2D.Matrix CreateTransform(RectangleF pSource, RectangleF pDestination)
        {
            var uiDest = new PointF[3];
            uiDest[0] = new PointF(pDestination.Left, pDestination.Top);
            uiDest[1] = new PointF(pDestination.Right, pDestination.Top);
            uiDest[2] = new PointF(pDestination.Left, pDestination.Bottom);
            return new System.Drawing.Drawing2D.Matrix(pSource, uiDest);
        }

        /// <summary>
        /// Reads the array as x,y pairs, so {1,2,3,4} gives (1,2) and (3,4); an odd count throws
        /// IndexOutOfRangeException when the last x has no following y.
        /// </summary>
        private static PointF[] CreatePoints(float [] f)
        {
            var pts = new PointF[f.Length / 2];
            for (var i = 0; i < f.Length; i += 2)
                pts[i/2] = new PointF(f[i], f[i + 1]);
            return pts;
        }

        /// <summary>
        /// Adds four straight edges and four 90-degree corner arcs, going clockwise from the top
        /// edge. Each arc lies in a square with a side of twice the radius. Consecutive segments in
        /// one figure are joined, and the figure is left open.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRect(RectangleF rect, float radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
	        float x = rect.X;
	        float y = rect.Y;
	        float width = rect.Width;
	        float height = rect.Height;
	        path.AddLine(x + radius, y, x + width - (radius * 2), y);
	        path.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
	        path.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));
	        path.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
	        path.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);
	        path.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
	        path.AddLine(x, y + height - (radius * 2), x, y + radius);
	        path.AddArc(x, y, radius * 2, radius * 2, 180, 90);
	        return path;
        }

        /// <summary>
        /// AddLines leaves the figure open, so stroking it draws no closing segment.
        /// </summary>
        internal static System.Drawing.Drawing2D.GraphicsPath CreatePolyline(params float[] pts)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddLines(CreatePoints(pts));
            return gp;
        }

        /// <summary>
        /// AddPolygon closes the figure, joining the last point back to the first.
        /// </summary>
        internal static System.Drawing.Drawing2D.GraphicsPath CreatePolygon(params float[] pts)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddPolygon(CreatePoints(pts));
            return gp;
        }

        internal static void DrawStringCentered(Graphics graphics, Font pFont, Color pColor, Rectangle pBox, string pText)
        {
            Size textSize = System.Windows.Forms.TextRenderer.MeasureText(pText, pFont);

            // Centered on both axes within pBox, with no wrapping, no trimming and no font
            // fallback, so text wider than the box stays on one line.
            StringFormat stringFormat = StringFormat.GenericDefault;
            stringFormat.FormatFlags = System.Drawing.StringFormatFlags.NoFontFallback |
                                              System.Drawing.StringFormatFlags.MeasureTrailingSpaces |
                                              System.Drawing.StringFormatFlags.NoWrap;
            stringFormat.Trimming = System.Drawing.StringTrimming.None;
            stringFormat.Alignment = System.Drawing.StringAlignment.Center;
            stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;

            // Both the format and the per-call brush are disposed once the string is drawn.
            using (stringFormat)
            using (Brush brush = new SolidBrush(pColor))
            {
                graphics.DrawString(pText, pFont, brush, pBox, stringFormat);
            }
        }

        #endregion Helpers
    }
}
