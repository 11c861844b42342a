/*
 * Converts between the renderer's BB color, rectangle and matrix types and their SkiaSharp
 * counterparts through extension methods, and maps the image-format and mask-format enums.
 * Rectangles move between Skia's edge form (Left, Top, Right, Bottom) and the BB form of an origin
 * plus width and height, and every float-to-int step truncates. The methods hold no state and can
 * be called in any order.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using SkiaSharp;
namespace DradeZa.PDFGraphicsWin.Skia;
public static class PDFGraphicsSkUtil
{
    /// <summary>
    /// All four channels are copied one to one, alpha included.
    /// </summary>
    public static SKColor ToSKColor(this BBColor color)
    {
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

    /// <summary>
    /// The integer edges are kept exactly as they are, with no rounding or width calculation.
    /// </summary>
    public static SKRectI ToSKRectI(this BBRectangle pRect)
    {
        return new SKRectI(pRect.Left, pRect.Top, pRect.Right, pRect.Bottom);
    }

    public static BBRectangle ToBBRect(this SKRect r)
    {
        // The BB rectangle is built from the Skia Top edge with height Bottom minus Top, so a
        // Skia rect with Top 10, Bottom 50 gives Y 10 and height 40; fractions are truncated
        // toward zero.
        return new BBRectangle((int)r.Left, (int)r.Top, (int)(r.Right - r.Left), (int)(r.Bottom - r.Top));
    }

    public static BBRectangleF ToBBRectF(this SKRect r)
    {
        // Like ToBBRect this keeps Top as Y and a positive height, e.g. Top 10, Bottom 50 gives
        // Y 10, height 40.
        return new BBRectangleF(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
    }


    /// <summary>
    /// Each edge is widened to float, and the width is Right minus Left, so Left 2, Right 7 gives
    /// width 5.
    /// </summary>
    public static BBRectangleF ToBBRectF(this SKRectI r)
    {
        return new BBRectangleF((float)r.Left, (float)r.Top, (float)(r.Right - r.Left), (float)(r.Bottom - r.Top));
    }

    /// <summary>
    /// The six BB entries are read in the order ScaleX, SkewY, SkewX, ScaleY, TransX, TransY, which
    /// ToBBMatrix writes back in the same order.
    /// </summary>
    public static SKMatrix ToSkMatrix(this BBMatrix m)
    {
        var ret = new SKMatrix();
        // A new SKMatrix starts all zero, so Persp2 is set to 1 to give the bottom row the 0, 0, 1
        // of an affine transform.
        ret.Persp2 = 1f;
        ret.SetScaleTranslate(m[0], m[3], m[4], m[5]);
        ret.SkewX = m[2];
        ret.SkewY = m[1];
        return ret;
    }

    public static BBMatrix ToBBMatrix(this SKMatrix m)
    {
        return new BBMatrix(m.ScaleX, m.SkewY, m.SkewX, m.ScaleY, m.TransX, m.TransY);
    }

    /// <summary>
    /// X, Y, Width and Height are truncated separately before the edges are formed, so X 1.7 with
    /// Width 2.6 gives Left 1 and Right 3.
    /// </summary>
    internal static SKRectI ToSKRectI(this BBRectangleF r)
    {
        return SKRectI.Create((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
    }

    public static SKEncodedImageFormat ToSkImageEncodeFormat(this PDFGraphicsTypes.PDFImageFormat format)
    {
        switch (format)
        {
            case PDFGraphicsTypes.PDFImageFormat.Bmp:
                return SKEncodedImageFormat.Bmp;
            case PDFGraphicsTypes.PDFImageFormat.Gif:
                return SKEncodedImageFormat.Gif;
            case PDFGraphicsTypes.PDFImageFormat.Jpeg:
                return SKEncodedImageFormat.Jpeg;
            case PDFGraphicsTypes.PDFImageFormat.Png:
                return SKEncodedImageFormat.Png;
            case PDFGraphicsTypes.PDFImageFormat.Tiff:
                // Tiff has no Skia encoder mapping and throws, while values outside the enum throw
                // ArgumentOutOfRangeException instead.
                throw new NotSupportedException();
            default:
                throw new ArgumentOutOfRangeException(nameof(format), format, null);
        }
    }

    /// <summary>
    /// Only BW and A8 masks map to a mask type, and every other Skia mask format gives None.
    /// </summary>
    public static MaskType ToMaskType(this SKMaskFormat format)
    {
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
