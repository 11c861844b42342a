/*
 * Converts between the BB geometry and colour types and their System.Drawing (GDI+) counterparts,
 * and bridges GDI+ bitmaps to the PDF graphics layer. The value conversions are plain field copies
 * through packed ARGB integers or matching constructors, and the array versions convert element by
 * element. The bitmap helpers lock a Bitmap, hand its Scan0 pointer and stride to another API, and
 * unlock afterwards, so pixel memory is only shared while a lock is held.
 * GetBitmapRenderSurfaceFormat pairs with AsPDFGraphics: a bitmap created in the format it returns
 * passes AsPDFGraphics' format check. DrawBitmap chooses its path by the concrete graphics type.
 */
#region Namespace Imports

    using Mirilix.Core.NORTEVEX;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphicsWin;
    using DradeZa.PDFGraphicsWin.GDI;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Mirilix.Core.Graphics;
    using PDFPixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;
    using ProjectedPixelFormat = System.Drawing.Imaging.PixelFormat;
    using DradeZa.Dependencies;

#endregion

namespace Mirilix
{
    public static class WinExtentions
    {
        public static BBColor ToBBColor(this Color pColor)
        {
            // Color.ToArgb packs alpha into the top byte, followed by red, green and blue, and
            // BBColor.FromArgb receives that packed value.
            return BBColor.FromArgb(pColor.ToArgb());
        }

        public static BBColor4 ToBBColor4(this Color pColor)
        {
            return new BBColor4(pColor.ToArgb());
        }

        public static BBColor4 ToBBColor4(this BBColor pColor)
        {
            return new(pColor.ToArgb());
        }

        public static Color ToGDIColor(this BBColor pColor)
        {
            return Color.FromArgb(pColor.ToArgb());
        }

        public static Matrix ToGDI(this BBMatrix pBBMatrix)
        {
            // The GDI+ Matrix constructor takes m11, m12, m21, m22, dx, dy, so M31 and M32 become
            // the translation.
            return new Matrix(pBBMatrix.M11, pBBMatrix.M12, pBBMatrix.M21, pBBMatrix.M22, pBBMatrix.M31, pBBMatrix.M32);
        }

        public static BBMatrix ToBB(this Matrix pMatrix)
        {
            // Matrix.Elements returns a new six-float array in the same m11, m12, m21, m22, dx, dy
            // order, and BBMatrix receives it as a whole.
            return new BBMatrix(pMatrix.Elements);
        }

        public static PointF ToGDI(this BBPointF pBBPointF)
        {
            return new PointF(pBBPointF.X, pBBPointF.Y);
        }

        public static PointF[] ToGDI(this BBPointF[] pBBPoints)
        {
            // A null array maps to null rather than throwing, and an empty array maps to an empty
            // array; every array overload in this class follows the same rule.
            if (pBBPoints == null)
            {
                return null;
            }

            var points = new PointF[pBBPoints.Length];
            for (var i = 0; i < pBBPoints.Length; i++)
            {
                points[i] = new PointF(pBBPoints[i].X, pBBPoints[i].Y);
            }

            return points;
        }

        public static Point ToGDI(this BBPoint pBBPoint)
        {
            return new Point(pBBPoint.X, pBBPoint.Y);
        }

        public static Point[] ToGDI(this BBPoint[] pBBPoints)
        {
            if (pBBPoints == null)
            {
                return null;
            }

            var points = new Point[pBBPoints.Length];
            for (var i = 0; i < pBBPoints.Length; i++)
            {
                points[i] = new Point(pBBPoints[i].X, pBBPoints[i].Y);
            }

            return points;
        }

        public static BBPoint ToBB(this Point pPoint)
        {
            return new BBPoint(pPoint.X, pPoint.Y);
        }

        public static BBPointF ToBB(this PointF pPoint)
        {
            return new BBPointF(pPoint.X, pPoint.Y);
        }

        public static BBPoint[] ToBB(this Point[] pPoints)
        {
            if (pPoints == null)
            {
                return null;
            }

            var points = new BBPoint[pPoints.Length];
            for (var i = 0; i < pPoints.Length; i++)
            {
                points[i] = new BBPoint(pPoints[i].X, pPoints[i].Y);
            }

            return points;
        }

        public static BBPointF[] ToBB(this PointF[] pPoints)
        {
            if (pPoints == null)
            {
                return null;
            }

            var points = new BBPointF[pPoints.Length];
            for (var i = 0; i < pPoints.Length; i++)
            {
                points[i] = new BBPointF(pPoints[i].X, pPoints[i].Y);
            }

            return points;
        }

        public static Rectangle ToGDI(this BBRectangle pBBRect)
        {
            return new Rectangle(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        public static BBRectangle ToBB(this Rectangle pRect)
        {
            return new BBRectangle(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        public static RectangleF ToGDI(this BBRectangleF pBBRect)
        {
            return new RectangleF(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        public static RectangleF[] ToGDI(this BBRectangleF[] pRects)
        {
            if (pRects == null)
            {
                return null;
            }

            var rects = new RectangleF[pRects.Length];
            for (var i = 0; i < pRects.Length; i++)
            {
                // Reuses the single-rectangle ToGDI, so the per-element behaviour stays in one
                // place.
                rects[i] = pRects[i].ToGDI();
            }

            return rects;
        }

        public static Rectangle[] ToGDI(this BBRectangle[] pRects)
        {
            if(pRects == null)
            {
                return null;
            }

            Rectangle[] rects = new Rectangle[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
            {
                rects[i] = pRects[i].ToGDI();
            }

            return rects;
        }

        public static BBRectangleF ToBB(this RectangleF pRect)
        {
            return new BBRectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        public static BBRectangleF[] ToBB(this RectangleF[] pRects)
        {
            if (pRects == null)
            {
                return null;
            }

            var rects = new BBRectangleF[pRects.Length];
            for (var i = 0; i < pRects.Length; i++)
            {
                rects[i] = pRects[i].ToBB();
            }

            return rects;
        }

        public static BBRectangle ToBBRect(this BBRectangleF pRect)
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
            // neighbour, so an X of 2.5 becomes 2 and 3.5 becomes 4; a value outside the int range
            // throws OverflowException instead of wrapping.
            return new BBRectangle(Convert.ToInt32(pRect.X), Convert.ToInt32(pRect.Y), Convert.ToInt32(pRect.Width), Convert.ToInt32(pRect.Height));
        }

        public static Size ToGDI(this BBSize pBBSize)
        {
            return new Size(pBBSize.Width, pBBSize.Height);
        }

        public static BBSize ToBB(this Size pSize)
        {
            return new BBSize(pSize.Width, pSize.Height);
        }

        public static SizeF ToGDI(this BBSizeF pBBSizeF)
        {
            return new SizeF(pBBSizeF.Width, pBBSizeF.Height);
        }

        public static BBSizeF ToBB(this SizeF pSize)
        {
            return new BBSizeF(pSize.Width, pSize.Height);
        }

        #region GDI Extension Functions

        public static ProjectedPixelFormat ToGDI(this PDFPixelFormat format)
        {
            // Only these four formats have a counterpart; any other value throws
            // ArgumentOutOfRangeException, which also reaches CopyToBitmap through its Bitmap
            // constructor call.
            switch (format)
            {
                case PDFPixelFormat.Format24bppRgb:
                    return ProjectedPixelFormat.Format24bppRgb;
                case PDFPixelFormat.Format32bppArgb:
                    return ProjectedPixelFormat.Format32bppArgb;
                case PDFPixelFormat.Format1bppIndexed:
                    return ProjectedPixelFormat.Format1bppIndexed;
                case PDFPixelFormat.Format8bppIndexed:
                    return ProjectedPixelFormat.Format8bppIndexed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }

        /// <summary>
        /// Locks a sub-rectangle of the bitmap through a lock from the corner (0, 0), with Scan0
        /// moved on to the rectangle's top-left pixel, as libgdiplus misplaces a sub-rectangle lock
        /// in the bitmap's own pixel format. Released with UnlockBitsAt and the same rectangle.
        /// </summary>
        public static System.Drawing.Imaging.BitmapData LockBitsAt(this Bitmap bmp, Rectangle rect, System.Drawing.Imaging.ImageLockMode mode, ProjectedPixelFormat format)
        {
            // The lock runs from (0, 0) to the rectangle's right and bottom edges, so it covers
            // the requested area plus everything above it and to its left.
            var data = bmp.LockBits(new Rectangle(0, 0, rect.Right, rect.Bottom), mode, format);
            // The offset is rows times stride plus X times bytes per pixel. For rect (10, 5) at 32
            // bpp with a stride of 400, that is 5 * 400 + 10 * 32 / 8 = 2040 bytes. The product is
            // formed before the division by 8, so at 1 bpp an X of 10 moves 1 byte.
            data.Scan0 += rect.Y * data.Stride + rect.X * Image.GetPixelFormatSize(format) / 8;
            return data;
        }

        /// <summary>
        /// Puts Scan0 of a LockBitsAt lock back at the corner and unlocks the bitmap.
        /// </summary>
        public static void UnlockBitsAt(this Bitmap bmp, System.Drawing.Imaging.BitmapData data, Rectangle rect)
        {
            // Subtracting the offset restores the corner pointer only if the rectangle matches the
            // one used by LockBitsAt; data.PixelFormat is the format that lock was taken in.
            data.Scan0 -= rect.Y * data.Stride + rect.X * Image.GetPixelFormatSize(data.PixelFormat) / 8;
            bmp.UnlockBits(data);
        }

        #region PDFGraphics.Rendering.PDFBitmap Extensions

        /// <summary>
        /// Converts a PDFBitmap to a GDI+ bitmap.
        /// </summary>
        /// <param name="pdfBmp">The source PDFBitmap.</param>
        /// <returns>A bitmap from System.Drawing (GDI+)</returns>
        public static Bitmap CopyToBitmap(this PDFBitmap pdfBmp)
        {
            // Get some info from our pdfBmp parameter
            Bitmap bmp = new Bitmap(pdfBmp.Width, pdfBmp.Height, pdfBmp.PDFPixelFormat.ToGDI());
            
            // The lock uses the bitmap's own format, which ToGDI derived from the source format,
            // so the bytes are written in that layout.
            System.Drawing.Imaging.BitmapData raw = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), 
                System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);

            byte[] imageBytes = pdfBmp.GetBytes();
            // The copy writes GetBytes' full length from Scan0 onward, so it relies on that data
            // matching the bitmap's stride and row layout and being no longer than Stride *
            // Height.
            System.Runtime.InteropServices.Marshal.Copy(imageBytes, 0, raw.Scan0, imageBytes.Length);

            // The palette is not part of the byte data, so it is copied separately
            // for indexed formats.

            switch (pdfBmp.PDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    if (pdfBmp.PaletteEntries != null)
                    {
                        // Bitmap.Palette hands out a copy, so the edited palette has to be
                        // assigned back for it to take effect.
                        bmp.Palette = PDFBitmapGDI.PaletteFromIntArray(bmp.Palette, pdfBmp.PaletteEntries);
                    }
                    break;
            }

            // Complete the data transfer by unlocking the bitmap stream
            // from memory.
            bmp.UnlockBits(raw);
            // The returned Bitmap is new and not disposed here; the caller owns it.
            return bmp;
        }
        #endregion
        #region PDFGraphics.AGraphics Extensions

        public static void AsPDFGraphics(this Bitmap bmp, IPDFGraphicsFactory factory, Action<APDFGraphics> action, APDFGraphicsType type = APDFGraphicsType.Normal)
        {
            // The render surface is built directly on the bitmap's pixel memory, and only 32-bit
            // ARGB and PARGB layouts are let through; any other format throws
            // NotSupportedException before a lock is taken.
            if (bmp.PixelFormat != ProjectedPixelFormat.Format32bppArgb && bmp.PixelFormat != ProjectedPixelFormat.Format32bppPArgb)
            {
                throw new NotSupportedException();
            }

            var raw = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                    bmp.PixelFormat);

            try
            {
                // The surface and the graphics wrap the locked Scan0 pointer, so the action draws
                // into memory backed by the bitmap. Both are disposed, graphics first, before the
                // finally block unlocks the bitmap.
                using (var s = factory.CreateRenderSurface(raw.Width, raw.Height, raw.Stride, raw.Scan0))
                {
                    using (var g = factory.CreatePDFGraphics(s, type, 1f))
                    {
                        action.Invoke(g);
                    }
                }
            }
            finally
            {
                // Unlocking in finally releases the bitmap even when the factory or the action
                // throws.
                bmp.UnlockBits(raw);
            }
        }
        
        public static ProjectedPixelFormat GetBitmapRenderSurfaceFormat(this IPDFGraphicsFactory factory)
        {
            // A Skia factory gets premultiplied ARGB and every other factory gets straight ARGB;
            // AsPDFGraphics accepts both.
            if (factory is PDFGraphicsFactorySkia)
            {
                return ProjectedPixelFormat.Format32bppPArgb;
            }

            return ProjectedPixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// Entry Point from System.Drawing.Graphics (C# Graphics) to draw a bitmap 
        /// to the destination surface.
        /// </summary>
        /// <param name="graphics">The target PDF graphics.</param>
        /// <param name="bitmap">The System.Drawing bitmap.</param>
        /// <param name="rect">The destination rectangle.</param>
        public static void DrawBitmap(this APDFGraphics graphics, Bitmap bitmap, BBRectangle rect, int? dimValue = null)
        {
            // Graphics that are neither GDI nor Skia fall through both branches, and nothing is
            // drawn.
            if (graphics is PDFGraphicsGDI)
            {
                (graphics as PDFGraphicsGDI).DrawPlatformBitmap(bitmap, rect, dimValue);
            }
            else if (graphics is PDFGraphicsSkia)
            {
                // Redrawing into a fresh premultiplied 32-bit bitmap of the same size converts any
                // source format, indexed or 24-bit included, into the single layout passed to
                // Skia. The using declaration disposes it at the end of this branch.
                using var bitmap32 = new Bitmap(bitmap.Width, bitmap.Height, ProjectedPixelFormat.Format32bppPArgb);

                using (var g = System.Drawing.Graphics.FromImage(bitmap32))
                {
                    g.DrawImage(bitmap, new Rectangle(0, 0, bitmap32.Width, bitmap32.Height));
                }

                var skiaGraphics = (graphics as PDFGraphicsSkia);
                var raw = bitmap32.LockBits(new Rectangle(0, 0, bitmap32.Width, bitmap32.Height),
                                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                    bitmap32.PixelFormat);

                // The byte count passed is Stride * Height, the whole locked buffer; for a 100 x
                // 50 bitmap with a 400-byte stride, that is 20000 bytes.
                skiaGraphics.DrawPlatformBitmap(raw.Scan0, raw.Stride * raw.Height, raw.Stride, raw.Width, raw.Height, rect, dimValue);

                bitmap32.UnlockBits(raw);
            }
        }

        #endregion
        #endregion
    }
}
