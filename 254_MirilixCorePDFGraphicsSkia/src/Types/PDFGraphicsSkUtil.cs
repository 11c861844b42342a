/*
 * Extension methods convert between the Mirilix geometry and color types and their SkiaSharp
 * counterparts, plus two enum mappings for image encoding and masks. The brush relies on
 * ToSKColor, and the path relies on ToSKRect, ToBBRectF and ToSkMatrix when handing values to
 * SkiaSharp.
 */
using Mirilix.Core.Graphics;
using SkiaSharp;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    public static class PDFGraphicsSkUtil
    {
        public static SKColor ToSKColor(this BBColor color)
        {
            // The SKColor constructor takes red, green and blue first, then alpha.
            return new SKColor(color.R, color.G, color.B, color.A);
        }

        public static SKRect ToSKRect(this BBRectangleF pRect)
        {
            return new SKRect(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);
        }

        public static SKRect ToSKRect(this BBRectangle pRect)
        {
            return new SKRect(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);
        }

        public static SKRectI ToSKRectI(this BBRectangle pRect)
        {
            return new SKRectI(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);
        }

        public static BBRectangle ToBBRect(this SKRect r)
        {
            // The rectangle is taken from the top edge with the height Bottom minus Top, so a
            // normal rect with Top less than Bottom gives a positive height. Casting to int cuts
            // off the fraction.
            return new BBRectangle((int)r.Left, (int)r.Top, (int)(r.Right - r.Left), (int)(r.Bottom - r.Top));
        }

        public static BBRectangleF ToBBRectF(this SKRect r)
        {
            return new BBRectangleF((float)r.Left, (float)r.Top, r.Right - r.Left, r.Bottom - r.Top);
        }

        public static BBRectangleF ToBBRectF(this SKRectI r)
        {
            return new BBRectangleF((float)r.Left, (float)r.Top, (float)(r.Right - r.Left), (float)(r.Bottom - r.Top));
        }

        public static SKMatrix ToSkMatrix(this BBMatrix m)
        {
            // A new SKMatrix starts as all zeros, so Persp2 is set to 1 to make the matrix affine.
            // Indexes 0 and 3 are the scales, 4 and 5 the translation, 2 the X skew and 1 the Y
            // skew. ToBBMatrix passes the same fields back in index order 0 to 5. Example: values
            // {2,0,0,3,10,20} scale by 2 and 3, then shift by 10 and 20.
            var skm = new SKMatrix();
            skm.Persp2 = 1.0f;
            skm.SetScaleTranslate(m[0], m[3], m[4], m[5]);
            skm.SkewX = m[2];
            skm.SkewY = m[1];
            return skm;
        }

        public static BBMatrix ToBBMatrix(this SKMatrix m)
        {
            return new BBMatrix(m.ScaleX, m.SkewY, m.SkewX, m.ScaleY, m.TransX, m.TransY);
        }

        internal static SKRectI ToSKRectI(this BBRectangleF r)
        {
            // X, Y, Width and Height are each truncated on their own before the right and bottom
            // edges are computed. Example: (1.7, 2.2, 3.6, 4.9) becomes left 1, top 2, right 4,
            // bottom 6.
            return SKRectI.Create((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }
        public static SKEncodedImageFormat ToSkImageEncodeFormat(this DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat format)
        {
            // Bmp, Jpg, Png and Gif map to SkiaSharp encoders. PDF throws NotSupportedException,
            // and any other value throws ArgumentOutOfRangeException naming format.
            switch (format)
            {
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Bmp:
                    return SKEncodedImageFormat.Bmp;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Jpg:
                    return SKEncodedImageFormat.Jpeg;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Png:
                    return SKEncodedImageFormat.Png;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Gif:
                    return SKEncodedImageFormat.Gif;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.PDF:
                    throw new System.NotSupportedException();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }

        public static MaskType ToMaskType(this SKMaskFormat format)
        {
            // BW becomes a stencil mask and A8 a soft mask; every other Skia mask format maps to
            // MaskType.None.
            switch (format)
            {
                case SKMaskFormat.BW:
                    return MaskType.Stencil;
                case SKMaskFormat.A8:
                    return MaskType.SMask;
                default:
                    return MaskType.None;
            }
        }
    }
}
