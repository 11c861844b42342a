using System.Drawing;
using Mirilix.NORTEVEX;
using Mirilix.Core.Graphics;

namespace Mirilix
{
    /// <summary>
    /// Conversions between GDI types and internal graphics types.
    /// </summary>
    public static class WinExtentions
    {
        #region Colors

        /// <summary>
        /// Converts a .NET color to our internal color representation.
        /// </summary>
        public static BBColor ToBBColor(this Color pColor)
        {
            // Goes through a packed 32-bit ARGB value, so alpha and the colour components
            // round-trip. Named-colour identity is lost, since the result is always an ARGB
            // colour.
            return BBColor.FromArgb(pColor.ToArgb());
        }

        /// <summary>
        /// Converts a .NET color to D3D color representation.
        /// </summary>
        public static BBColor4 ToBBColor4(this Color pColor)
        {
            return new BBColor4(pColor.ToArgb());
        }

        /// <summary>
        /// Converts an internal color to D3D color representation.
        /// </summary>
        public static BBColor4 ToBBColor4(this BBColor pColor)
        {
            return new BBColor4(pColor.ToArgb());
        }

        /// <summary>
        /// Converts an internal color to .NET color representation.
        /// </summary>
        public static Color ToGDIColor(this BBColor pColor)
        {
            return Color.FromArgb(pColor.ToArgb());
        }

        #endregion Colors

        #region GDI / BB conversions

        #region Matricies

        /// <summary>
        /// Converts a Mirilix matrix (BBMatrix) to a Microsoft matrix (System.Drawing.Drawing2D.Matrix).
        /// This is doesn't mean it is inverted! Matricies coming from JS are not inverted, but Matricies from graphics ARE.
        /// </summary>
        public static System.Drawing.Drawing2D.Matrix ToGDI(this BBMatrix pBBMatrix)
        {
            // Copies the six affine elements in order. Whether the values represent the matrix or
            // its inverse depends on where the BBMatrix came from, and this method does not change
            // that.
            return new System.Drawing.Drawing2D.Matrix(pBBMatrix.M11, pBBMatrix.M12, pBBMatrix.M21, pBBMatrix.M22, pBBMatrix.M31, pBBMatrix.M32);
        }

        /// <summary>
        /// Converts a Microsoft matrix (System.Drawing.Drawing2D.Matrix) to a Mirilix matrix (BBMatrix).
        /// </summary>
        public static BBMatrix ToBB(this System.Drawing.Drawing2D.Matrix pMatrix)
        {
            // Elements is in the same order, M11, M12, M21, M22, dx, dy, that ToGDI passes in.
            return new BBMatrix(pMatrix.Elements);
        }

        #endregion Matricies

        #region Points

        /// <summary>
        /// Converts a BBPointF to a PointF.
        /// </summary>
        public static PointF ToGDI(this BBPointF pBBPointF)
        {
            return new PointF(pBBPointF.X, pBBPointF.Y);
        }

        /// <summary>
        /// Converts a BBPointF[] to a PointF[].
        /// </summary>
        public static PointF[] ToGDI(this BBPointF[] pBBPoints)
        {
            if (pBBPoints == null)
                return null;
            PointF[] pts = new PointF[pBBPoints.Length];
            for (int i = 0; i < pBBPoints.Length; i++)
            {
                pts[i] = new PointF(pBBPoints[i].X, pBBPoints[i].Y);
            }
            return pts;
        }

        /// <summary>
        /// Converts a BBPoint to a Point.
        /// </summary>
        public static Point ToGDI(this BBPoint pBBPoint)
        {
            // Integer coordinates, copied directly with no rounding.
            return new Point(pBBPoint.X, pBBPoint.Y);
        }

        /// <summary>
        /// Converts a BBPoint[] to a Point[].
        /// </summary>
        public static Point[] ToGDI(this BBPoint[] pBBPoints)
        {
            if (pBBPoints == null)
                return null;
            Point[] pts = new Point[pBBPoints.Length];
            for (int i = 0; i < pBBPoints.Length; i++)
            {
                pts[i] = new Point(pBBPoints[i].X, pBBPoints[i].Y);
            }
            return pts;
        }

        /// <summary>
        /// Converts a Point to a BBPoint.
        /// </summary>
        public static BBPoint ToBB(this Point pPoint)
        {
            return new BBPoint(pPoint.X, pPoint.Y);
        }

        /// <summary>
        /// Converts a PointF to a BBPointF.
        /// </summary>
        public static BBPointF ToBB(this PointF pPoint)
        {
            return new BBPointF(pPoint.X, pPoint.Y);
        }

        /// <summary>
        /// Converts a Point[] to a BBPoint[].
        /// </summary>
        public static BBPoint[] ToBB(this Point[] pPoints)
        {
            if (pPoints == null)
                return null;
            BBPoint[] points = new BBPoint[pPoints.Length];
            for (int i = 0; i < pPoints.Length; i++)
            {
                points[i] = new BBPoint(pPoints[i].X, pPoints[i].Y);
            }
            return points;
        }

        /// <summary>
        /// Converts a PointF[] to a BBPointF[].
        /// </summary>
        public static BBPointF[] ToBB(this PointF[] pPoints)
        {
            if (pPoints == null)
                return null;
            BBPointF[] points = new BBPointF[pPoints.Length];
            for (int i = 0; i < pPoints.Length; i++)
            {
                points[i] = new BBPointF(pPoints[i].X, pPoints[i].Y);
            }
            return points;
        }

        #endregion Points

        #region Rectanges

        /// <summary>
        /// Converts a BBRectangle to a Rectangle.
        /// </summary>
        public static Rectangle ToGDI(this BBRectangle pBBRect)
        {
            return new Rectangle(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        /// <summary>
        /// Converts a Rectangle to a BBRectangle.
        /// </summary>
        public static BBRectangle ToBB(this Rectangle pRect)
        {
            return new BBRectangle(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Converts a BBRectangleF to a RectangleF.
        /// </summary>
        public static RectangleF ToGDI(this BBRectangleF pBBRect)
        {
            return new RectangleF(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        /// <summary>
        /// Converts a BBRectangleF[] to a RectangleF[].
        /// </summary>
        public static RectangleF[] ToGDI(this BBRectangleF[] pRects)
        {
            if (pRects == null)
                return null;
            RectangleF[] bbRects = new RectangleF[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
            {
                // The single-rectangle overload is reused so both conversion paths stay
                // consistent.
                bbRects[i] = ToGDI(pRects[i]);
            }
            return bbRects;
        }

        /// <summary>
        /// Converts a BBRectangle[] to a Rectangle[].
        /// </summary>
        public static Rectangle[] ToGDI(this BBRectangle[] pRects)
        {
            if (pRects == null)
                return null;
            Rectangle[] rects = new Rectangle[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
            {
                rects[i] = ToGDI(pRects[i]);
            }
            return rects;
        }

        /// <summary>
        /// Converts a RectangleF to a BBRectangleF.
        /// </summary>
        public static BBRectangleF ToBB(this RectangleF pRect)
        {
            return new BBRectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Converts a RectangleF[] to a BBRectangleF[].
        /// </summary>
        public static BBRectangleF[] ToBB(this RectangleF[] pRects)
        {
            if (pRects == null)
                return null;
            BBRectangleF[] bbRects = new BBRectangleF[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
            {
                bbRects[i] = ToBB(pRects[i]);
            }
            return bbRects;
        }

        #endregion Rectanges

        #region Sizes

        /// <summary>
        /// Converts a BBSize to a Size.
        /// </summary>
        public static Size ToGDI(this BBSize pBBSize)
        {
            return new Size(pBBSize.Width, pBBSize.Height);
        }

        /// <summary>
        /// Converts a Size to a BBSize.
        /// </summary>
        public static BBSize ToBB(this Size pSize)
        {
            return new BBSize(pSize.Width, pSize.Height);
        }

        /// <summary>
        /// Converts a BBSizeF to a SizeF.
        /// </summary>
        public static SizeF ToGDI(this BBSizeF pBBSizeF)
        {
            return new SizeF(pBBSizeF.Width, pBBSizeF.Height);
        }

        /// <summary>
        /// Converts a SizeF to a BBSizeF.
        /// </summary>
        public static BBSizeF ToBB(this SizeF pSize)
        {
            return new BBSizeF(pSize.Width, pSize.Height);
        }

        #endregion Sizes

        #endregion GDI / BB conversions
    }
}
