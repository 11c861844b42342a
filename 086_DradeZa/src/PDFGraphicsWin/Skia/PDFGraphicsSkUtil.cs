/*
 * Converts between the Mirilix drawing types (colors, rectangles, matrices) and their SkiaSharp
 * equivalents, and maps the PDF image format enum to a Skia encoder format. Skia rectangles hold
 * four edges, while BB rectangles hold an origin plus a size. Each conversion to an integer type
 * truncates every value toward zero.
 */
using System;
using SkiaSharp;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.Skia
{
    public static class PDFGraphicsSkUtil
    {
        public static SKColor ToSKColor(this BBColor color) => new(color.R, color.G, color.B, color.A);

        public static SKRect ToSKRect(this BBRectangleF pRect) => new(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);

        public static SKRect ToSKRect(this BBRectangle pRect) => new(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);

        public static SKRectI ToSKRectI(this BBRectangle pRect) => new(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);
        /// <summary>
        /// Width and height are computed from the float edges before truncation, so SKRect(1.7,
        /// 2.2, 5.9, 8.8) gives origin (1, 2) and size (4, 6).
        /// </summary>
        public static BBRectangle ToBBRect(this SKRect r) => new((int)r.Left, (int)r.Top, (int)(r.Right - r.Left), (int)(r.Bottom - r.Top));
        public static BBRectangleF ToBBRectF(this SKRect r) => new(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        public static BBRectangleF ToBBRectF(this SKRectI r) => new(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);

        /// <summary>
        /// BBMatrix indices 0 to 5 become ScaleX, SkewY, SkewX, ScaleY, TransX and TransY. For [2,
        /// 0, 0, 3, 10, 20], Skia maps point (1, 1) to (2*1+10, 3*1+20) = (12, 23). Persp0 and
        /// Persp1 stay zero from the identity, so the result is affine.
        /// </summary>
        public static SKMatrix ToSkMatrix(this BBMatrix m)
        {
            SKMatrix sk = SKMatrix.CreateIdentity();
            sk.Persp2 = 1;

            sk.ScaleX = m[0];
            sk.SkewX = m[2];
            sk.SkewY = m[1];
            sk.ScaleY = m[3];
            sk.TransX = m[4];
            sk.TransY = m[5];
            
            return sk;
        }

        public static BBMatrix ToBBMatrix(this SKMatrix m)
        {
            // Lists the Skia fields in the same order in which ToSkMatrix reads indices 0 to 5, so
            // perspective terms of the source are not carried over.
            return new BBMatrix(m.ScaleX, m.SkewY, m.SkewX, m.ScaleY, m.TransX, m.TransY);
        }

        internal static SKRectI ToSKRectI(this BBRectangleF r)
        {
            // Origin and size are truncated separately, so X 1.7 with width 4.6 gives Left 1 and
            // Right 5.
            return SKRectI.Create((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }

        public static SKEncodedImageFormat ToSkImageEncodeFormat(this PDFImageFormat format)
        {
            switch (format)
            {
                case PDFImageFormat.Bmp:
                    return SKEncodedImageFormat.Bmp;
                case PDFImageFormat.Gif:
                    return SKEncodedImageFormat.Gif;
                case PDFImageFormat.Jpeg:
                    return SKEncodedImageFormat.Jpeg;
                case PDFImageFormat.Png:
                    return SKEncodedImageFormat.Png;
                case PDFImageFormat.Tiff:
                    throw new NotSupportedException();
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
