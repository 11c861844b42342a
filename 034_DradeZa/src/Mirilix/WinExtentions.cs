/*
 * Extension methods that translate between System.Drawing types and the BB geometry and color
 * types, mostly by copying fields one for one. The array overloads map null to null and convert
 * the other arrays element by element, sometimes by calling the single-value overload. The last
 * group connects GDI+ bitmaps to the PDF rendering layer: it maps pixel formats, copies PDFBitmap
 * bytes into a locked Bitmap, exposes a locked 32-bit Bitmap as a render surface for the length of
 * a callback, and draws a Bitmap through either a GDI or a Skia graphics object, converting it
 * first where Skia needs premultiplied pixels.
 */
#region Using Directives

using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using System;
using GDI = System.Drawing;

    #endregion

namespace Mirilix
{
    public static class WinExtentions
    {
        /// <summary>
        /// Converts System.Drawing.Color to BBColor
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public static BBColor ToBBColor(this GDI.Color pColor)
        {
            // ToArgb packs alpha, red, green and blue into a single Int32, and that packed value
            // is the only thing passed on, so any name or known-color identity of the GDI color is
            // lost.
            return BBColor.FromArgb(pColor.ToArgb());
        }

        /// <summary>
        /// Converts System.Drawing.Color to BBColor4
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public static BBColor4 ToBBColor4(this GDI.Color pColor)
        {
            return new BBColor4(pColor.ToArgb());
        }

        /// <summary>
        /// Converts BBColor to BBColor4
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public static BBColor4 ToBBColor4(this BBColor pColor)
        {
            return new BBColor4(pColor.ToArgb());
        }

        /// <summary>
        /// Converts BBColor to system.Drawing.Color
        /// </summary>
        /// <param name="pColor">BBColor to convert to system.Drawing.Color.</param>
        /// <returns>System.Drawing.Color version of BBColor.</returns>
        public static GDI.Color ToGDIColor(this BBColor pColor)
        {
            // Color.FromArgb(int) always builds an unnamed color, so Color.Red taken through
            // BBColor and back has the same ARGB value but does not compare equal to Color.Red
            // under Color.Equals.
            return GDI.Color.FromArgb(pColor.ToArgb());
        }

        /// <summary>
        /// Converts BBMatrix to System.Drawing.Drawing2D.Matrix
        /// </summary>
        /// <param name="pBBMatrix"></param>
        /// <returns></returns>
        public static GDI.Drawing2D.Matrix ToGDI(this BBMatrix pBBMatrix)
        {
            // GDI matrices are 2D affine with six values (m11, m12, m21, m22, dx, dy), so M31 and
            // M32 become the translation and every other BBMatrix element is dropped.
            return new GDI.Drawing2D.Matrix(pBBMatrix.M11, pBBMatrix.M12, pBBMatrix.M21, pBBMatrix.M22, pBBMatrix.M31, pBBMatrix.M32);
        }

        public static BBMatrix ToBB(this GDI.Drawing2D.Matrix pMatrix)
        {
            // Matrix.Elements returns a fresh six-element float array in the same m11, m12, m21,
            // m22, dx, dy order, and BBMatrix receives that array as it is.
            return new BBMatrix(pMatrix.Elements);
        }

        /// <summary>
        /// Converts BBPointF to PointF
        /// </summary>
        /// <param name="pBBPointF"></param>
        /// <returns></returns>
        public static GDI.PointF ToGDI(this BBPointF pBBPointF)
        {
            return new GDI.PointF(pBBPointF.X, pBBPointF.Y);
        }

        /// <summary>
        /// Converts BBPointF[] to PointF[]
        /// </summary>
        /// <param name="pBBPoints"></param>
        /// <returns></returns>
        public static GDI.PointF[] ToGDI(this BBPointF[] pBBPoints)
        {
            // A null array gives null rather than an empty array, while an empty array gives a new
            // empty array; the other array overloads below behave the same way.
            if (pBBPoints == null) { return null; }
            GDI.PointF[] lPoints = new GDI.PointF[pBBPoints.Length];
            for (int i = 0; i < pBBPoints.Length; i++)
                lPoints[i] = new GDI.PointF(pBBPoints[i].X, pBBPoints[i].Y);

            return lPoints;
        }

        /// <summary>
        /// Converts a BBPoint to a GDI Point
        /// </summary>
        /// <param name="pBBPoint"></param>
        /// <returns></returns>
        public static GDI.Point ToGDI(this BBPoint pBBPoint)
        {
            return new GDI.Point(pBBPoint.X, pBBPoint.Y);
        }

        /// <summary>
        /// Converts BBPoint[] to Point[]
        /// </summary>
        /// <param name="pBBPoints"></param>
        /// <returns></returns>
        public static GDI.Point[] ToGDI(this BBPoint[] pBBPoints)
        {
            if (pBBPoints == null) { return null; }
            GDI.Point[] lPoints = new GDI.Point[pBBPoints.Length];
            for (int i = 0; i < pBBPoints.Length; i++)
                lPoints[i] = new GDI.Point(pBBPoints[i].X, pBBPoints[i].Y);

            return lPoints;
        }

        /// <summary>
        /// Converts Point to BBPoint
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        public static BBPoint ToBB(this GDI.Point pPoint)
        {
            return new BBPoint(pPoint.X, pPoint.Y);
        }

        /// <summary>
        /// Converts PointF to BBPointF
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        public static BBPointF ToBB(this GDI.PointF pPoint)
        {
            return new BBPointF(pPoint.X, pPoint.Y);
        }

        /// <summary>
        /// Converts Point[] to BBPoint[]
        /// </summary>
        /// <param name="pPoints"></param>
        /// <returns></returns>
        public static BBPoint[] ToBB(this GDI.Point[] pPoints)
        {
            if (pPoints == null) { return null; }
            BBPoint[] lPoints = new BBPoint[pPoints.Length];
            for (int i = 0; i < pPoints.Length; i++)
                lPoints[i] = new BBPoint(pPoints[i].X, pPoints[i].Y);

            return lPoints;
        }

        /// <summary>
        /// Converts PointF[] to BBPointF[]
        /// </summary>
        /// <param name="pPoints"></param>
        /// <returns></returns>
        public static BBPointF[] ToBB(this GDI.PointF[] pPoints)
        {
            if (pPoints == null) { return null; }
            BBPointF[] lPoints = new BBPointF[pPoints.Length];
            for (int i = 0; i < pPoints.Length; i++)
                lPoints[i] = new BBPointF(pPoints[i].X, pPoints[i].Y);

            return lPoints;
        }

        /// <summary>
        /// Converts BBRectangle to Rectangle
        /// </summary>
        /// <param name="pBBRect"></param>
        /// <returns></returns>
        public static GDI.Rectangle ToGDI(this BBRectangle pBBRect)
        {
            return new GDI.Rectangle(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        /// <summary>
        /// Converts Rectangle to BBRectangle.
        /// </summary>
        /// <param name="pRect"></param>
        /// <returns></returns>
        public static BBRectangle ToBB(this GDI.Rectangle pRect)
        {
            return new BBRectangle(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Converts BBRectangleF to RectangleF
        /// </summary>
        /// <param name="pBBRect"></param>
        /// <returns></returns>
        public static GDI.RectangleF ToGDI(this BBRectangleF pBBRect)
        {
            return new GDI.RectangleF(pBBRect.X, pBBRect.Y, pBBRect.Width, pBBRect.Height);
        }

        /// <summary>
        /// Converts BBRectangleF[] to RectangleF[]
        /// </summary>
        /// <param name="pRects"></param>
        /// <returns></returns>
        public static GDI.RectangleF[] ToGDI(this BBRectangleF[] pRects)
        {
            if (pRects == null) { return null; }
            GDI.RectangleF[] lRect = new GDI.RectangleF[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
                lRect[i] = pRects[i].ToGDI();

            return lRect;
        }

        /// <summary>
        /// Converts BBRectangle[] to Rectangle[]
        /// </summary>
        /// <param name="pRects"></param>
        /// <returns></returns>
        public static GDI.Rectangle[] ToGDI(this BBRectangle[] pRects)
        {
            if (pRects == null) { return null; }
            GDI.Rectangle[] lRect = new GDI.Rectangle[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
                lRect[i] = pRects[i].ToGDI();

            return lRect;
        }

        /// <summary>
        /// Converts RectangleF to BBRectangleF.
        /// </summary>
        /// <param name="pRect"></param>
        /// <returns></returns>
        public static BBRectangleF ToBB(this GDI.RectangleF pRect)
        {
            return new BBRectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Converts RectangleF[] to BBRectangleF[]
        /// </summary>
        /// <param name="pRects"></param>
        /// <returns></returns>
        public static BBRectangleF[] ToBB(this GDI.RectangleF[] pRects)
        {
            if (pRects == null) { return null; }
            BBRectangleF[] lRect = new BBRectangleF[pRects.Length];
            for (int i = 0; i < pRects.Length; i++)
                lRect[i] = pRects[i].ToBB();

            return lRect;
        }

        /// <summary>
        /// Converts BBRectangleF to BBRectangle.
        /// </summary>
        /// <param name="pRect"></param>
        /// <returns></returns>
        public static BBRectangle ToBBRect(this BBRectangleF pRect)
        {
            // Convert.ToInt32 on floating-point values rounds to the nearest integer with ties
            // going to even, so 2.5 becomes 2, 3.5 becomes 4 and 2.6 becomes 3. Each field is
            // rounded on its own, so X = 0.5 with Width = 1.5 gives X = 0 and Width = 2. A value
            // outside the Int32 range throws OverflowException.
            return new BBRectangle(Convert.ToInt32(pRect.X), Convert.ToInt32(pRect.Y), Convert.ToInt32(pRect.Width), Convert.ToInt32(pRect.Height));
        }

        /// <summary>
        /// Converts BBSize to Size
        /// </summary>
        /// <param name="pBBSize"></param>
        /// <returns></returns>
        public static GDI.Size ToGDI(this BBSize pBBSize)
        {
            return new GDI.Size(pBBSize.Width, pBBSize.Height);
        }

        /// <summary>
        /// Convert Size to BBSize
        /// </summary>
        /// <param name="pSize"></param>
        /// <returns></returns>
        public static BBSize ToBB(this GDI.Size pSize)
        {
            return new BBSize(pSize.Width, pSize.Height);
        }

        public static GDI.SizeF ToGDI(this BBSizeF pBBSizeF)
        {
            return new GDI.SizeF(pBBSizeF.Width, pBBSizeF.Height);
        }

        public static BBSizeF ToBB(this GDI.SizeF pSize)
        {
            return new BBSizeF(pSize.Width, pSize.Height);
        }

        /// <summary>
        /// Only these four formats have a GDI counterpart here; any other value throws
        /// ArgumentOutOfRangeException carrying the rejected value.
        /// </summary>
        public static GDI.Imaging.PixelFormat ToGDI(this DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat format) {
            switch (format) {
            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb: {
                    return GDI.Imaging.PixelFormat.Format24bppRgb;
                }

            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb: {
                    return GDI.Imaging.PixelFormat.Format32bppArgb;
                }
            //Indexed.
            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed: {
                    return GDI.Imaging.PixelFormat.Format1bppIndexed;
                }
            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed: {
                    return GDI.Imaging.PixelFormat.Format8bppIndexed;
                }
            default: {
                    throw new ArgumentOutOfRangeException("format", format, null);
                }
            }
        }

        public static GDI.Bitmap CopyToBitmap(this DradeZa.PDFGraphics.Rendering.PDFBitmap pdfBmp) {
            // The format mapping runs before the Bitmap is allocated, so an unsupported PDF format
            // throws without creating a bitmap.
            var bmp = new GDI.Bitmap(pdfBmp.Width, pdfBmp.Height, pdfBmp.PDFPixelFormat.ToGDI());
            var lockData = bmp.LockBits(new GDI.Rectangle(0, 0, bmp.Width, bmp.Height), GDI.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);
            byte[] buffer = pdfBmp.GetBytes();
            // The bytes are written in one block from Scan0, so GetBytes must supply rows with the
            // same pitch as lockData.Stride, and no more than Stride × Height bytes in total.
            System.Runtime.InteropServices.Marshal.Copy(buffer, 0, lockData.Scan0, buffer.Length);

            // Only the indexed formats need a palette. If PaletteEntries is null, the bitmap keeps
            // the default palette that GDI+ created for it.
            switch (pdfBmp.PDFPixelFormat) {
            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
            case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed: {
                    if (pdfBmp.PaletteEntries != null) {
                        bmp.Palette = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI.PaletteFromIntArray(bmp.Palette, pdfBmp.PaletteEntries);
                    }
                }
                break;
            }
            // Unlocking commits the written bytes to the bitmap; the bitmap returned belongs to
            // the caller, who must dispose it.
            bmp.UnlockBits(lockData);
            return bmp;
        }

        public static void AsPDFGraphics(this GDI.Bitmap bmp, DradeZa.Dependencies.IPDFGraphicsFactory factory, Action<DradeZa.PDFGraphics.Rendering.APDFGraphics> action, DradeZa.PDFGraphics.Rendering.APDFGraphicsType type = DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Normal) {
            // Only straight or premultiplied 32-bit ARGB bitmaps are accepted, and any other
            // format fails before the bitmap is locked.
            if (bmp.PixelFormat != GDI.Imaging.PixelFormat.Format32bppArgb &&
                bmp.PixelFormat != GDI.Imaging.PixelFormat.Format32bppPArgb) {
                throw new NotSupportedException();
            }
            var lockData = bmp.LockBits(new GDI.Rectangle(0, 0, bmp.Width, bmp.Height), GDI.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);
            try {
                // The render surface wraps the locked pixel memory directly through Scan0 and
                // Stride, so drawing done in the action goes straight into the bitmap. The nested
                // using blocks dispose the graphics before the surface.
                using (var surface = factory.CreateRenderSurface(lockData.Width, lockData.Height, lockData.Stride, lockData.Scan0))
                using(var graphics = factory.CreatePDFGraphics(surface, type)) {
                    action(graphics);
                }
            } finally {
                // Because the unlock sits in finally, the bitmap is released even when the action
                // throws. The graphics object must not be kept past the action, since its memory
                // is only valid while the bitmap is locked.
                bmp.UnlockBits(lockData);
            }
        }

        public static GDI.Imaging.PixelFormat GetBitmapRenderSurfaceFormat(this DradeZa.Dependencies.IPDFGraphicsFactory factory) {
            // A Skia factory gets premultiplied ARGB and any other factory gets straight ARGB;
            // both formats are the ones AsPDFGraphics accepts.
            return factory is DradeZa.Dependencies.PDFGraphicsFactorySkia ? GDI.Imaging.PixelFormat.Format32bppPArgb : GDI.Imaging.PixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// The method dispatches on the runtime type of the graphics object. GDI graphics receive
        /// the bitmap as it is, and Skia graphics receive a premultiplied copy. Any other graphics
        /// type draws nothing and raises no error. dimValue is forwarded unchanged in both cases.
        /// </summary>
        public static void DrawBitmap(this DradeZa.PDFGraphics.Rendering.APDFGraphics graphics, GDI.Bitmap bitmap, BBRectangle rect, int? dimValue = null) {
            var gdi = graphics as DradeZa.PDFGraphicsWin.PDFGraphicsGDI;
            if (gdi != null) {
                gdi.DrawPlatformBitmap(bitmap, rect, dimValue);
                return;
            }

            var skia = graphics as DradeZa.PDFGraphicsWin.PDFGraphicsSkia;
            if (skia != null) {
                // Drawing the source onto a new 32bppPArgb bitmap of the same size converts any
                // source pixel format into the premultiplied layout handed to Skia below.
                using (var alphaEnabled = new GDI.Bitmap(bitmap.Width, bitmap.Height, GDI.Imaging.PixelFormat.Format32bppPArgb)) {
                    using (var gfx = GDI.Graphics.FromImage(alphaEnabled)) {
                        gfx.DrawImage(bitmap, new GDI.Rectangle(0, 0, alphaEnabled.Width, alphaEnabled.Height));
                    }

                    var data = alphaEnabled.LockBits(new GDI.Rectangle(0, 0, alphaEnabled.Width, alphaEnabled.Height), GDI.Imaging.ImageLockMode.ReadWrite, alphaEnabled.PixelFormat);
                    // The byte count is Stride × Height. For a 100×50 bitmap at 4 bytes per pixel,
                    // the stride is 400 and the count is 20000. Scan0 is only valid until
                    // UnlockBits, so the Skia call has to be finished with that memory when it
                    // returns.
                    skia.DrawPlatformBitmap(data.Scan0, data.Stride * data.Height, data.Stride, data.Width, data.Height, rect, dimValue);
                    alphaEnabled.UnlockBits(data);
                }
                return;
            }
        }
    }
}
