/*
 * Wraps a SkiaSharp bitmap for PDF rendering. The constructors convert PDF pixel buffers (32bpp,
 * 24bpp, 8-bit and 1-bit indexed) or allocate empty bitmaps, and the Apply* methods composite an
 * image or soft mask into a new bitmap. Draw and DrawMask map the unit square onto the current
 * DrawPoints, so the canvas draws the pixels into that parallelogram. Pixel memory sits in a
 * nested reference-counted holder whose ReaderWriterLockSlim guards it; clones share the holder
 * and raise its count, and the bitmap is released only when the last owner disposes. Drawing,
 * saving and cache writes take the read lock, while mask application, stripe access, cloning and
 * disposal take the write lock.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    /// Width, Height and Stride are cached copies of the current bitmap's info; they are refreshed
    /// whenever an Apply* method replaces the bitmap, and zeroed when Dispose clears it.
    /// </summary>
    public class PDFBitmapSk : IRenderableBitmapSk, ISkBitmapWriter
    {
        /// <summary>
        /// Shared holder of the pixels and their lock; null for an instance built from SKImageInfo
        /// alone and after Dispose, in which case Bitmap is null too.
        /// </summary>
        private RefCountedSKBitmap _refCountedSKBitmap;
        public SKBitmap Bitmap => _refCountedSKBitmap?.Bitmap;

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Stride { get; private set; }
        public BBSize Size => new BBSize(Width, Height);

        /// <summary>
        /// Counts padded rows, since Stride is RowBytes; returns zero after Dispose.
        /// </summary>
        public long GetByteSize()
        {
            return Stride * Height;
        }

        public bool Interpolate { get; set; }
        /// <summary>
        /// Always true for this implementation.
        /// </summary>
        public bool ShouldInvert => true;
        public bool IsDisposable { get; set; }
        public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactorySkia.Instance;

        private readonly BitmapPosition _position;
        /// <summary>
        /// Reading returns the position's current points; assigning hands the array to ResetPoints.
        /// Draw uses the first three points as the corners of the target parallelogram.
        /// </summary>
        public BBPointF[] DrawPoints { get { return _position.DrawPoints; } set { _position.ResetPoints(value); } }

        public MaskType TransparencyFlags => _transparencyFlags;

        /// <summary>
        /// When true, Draw and DrawMask set the paint colour from _imageMaskColor, so an Alpha8
        /// mask is painted in that colour.
        /// </summary>
        private bool _isDrawableImageMask;
        private SKColor _imageMaskColor;
        private MaskType _transparencyFlags;
        /// <summary>
        /// Grow, the same mode that DrawMask uses and that Draw takes by default.
        /// </summary>
        public const PixelSnapMode MASK_PIXEL_SNAP_MODE = PixelSnapMode.Grow;

        /// <summary>
        /// Cancelled at the start of Dispose.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Used by Clone: shares the given holder instead of copying pixels, and raises its count
        /// so disposing either instance leaves the pixels alive for the other. Interpolate, the
        /// mask flag and colour, and the draw points are not carried over; the new instance starts
        /// with a fresh position.
        /// </summary>
        private PDFBitmapSk(RefCountedSKBitmap pBmp)
        {
            _refCountedSKBitmap = pBmp;
            _refCountedSKBitmap.Increment();
            var info = Bitmap.Info;
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Takes ownership of an existing SKBitmap with a count of one, so disposing this instance
        /// disposes the bitmap unless a clone still shares it.
        /// </summary>
        internal PDFBitmapSk(SKBitmap pBmp)
        {
            _refCountedSKBitmap = new RefCountedSKBitmap(pBmp);
            var info = Bitmap.Info;
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Records only the dimensions; no bitmap is allocated, so Bitmap stays null and Dispose
        /// returns at once.
        /// </summary>
        internal PDFBitmapSk(SKImageInfo info)
        {
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Creates an 8-bit alpha-only bitmap and marks it as a drawable image mask, so its
        /// coverage is later painted with the colour set by SetImageMaskColor.
        /// </summary>
        public static PDFBitmapSk CreateImageMask(int width, int height, bool pInterpolate)
        {
            return new PDFBitmapSk(new SKBitmap(new SKImageInfo(width, height,
                SKColorType.Alpha8)))
            { Interpolate = pInterpolate, _isDrawableImageMask = true };
        }

        /// <summary>
        /// Allocates an empty bitmap of the requested layout. RGB still uses the four-byte platform
        /// colour type, only marked opaque, while AlphaMask and Grayscale use one byte per pixel.
        /// </summary>
        public PDFBitmapSk(int pWidth, int pHeight, SkiaPixelFormat pPixelFormat, bool pInterpolate)
        {
            switch (pPixelFormat)
            {
                case SkiaPixelFormat.RGBA:
                    _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pWidth, pHeight,
                        SKImageInfo.PlatformColorType, SKAlphaType.Premul));
                    break;
                case SkiaPixelFormat.RGB:
                    _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pWidth, pHeight,
                        SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
                    break;
                case SkiaPixelFormat.AlphaMask:
                    var maskInfo = new SKImageInfo(pWidth, pHeight, SKColorType.Alpha8, SKAlphaType.Opaque);
                    _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(maskInfo));
                    break;
                case SkiaPixelFormat.Grayscale:
                    var grayscaleInfo = new SKImageInfo(pWidth, pHeight, SKColorType.Gray8, SKAlphaType.Opaque);
                    _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(grayscaleInfo));
                    break;
                default:
                    // Any other enum value throws before a bitmap is assigned.
                    throw new ArgumentOutOfRangeException(nameof(pPixelFormat), pPixelFormat, null);
            }

            Width = pWidth;
            Height = pHeight;
            // Taken from the bitmap because Skia decides the row length.
            Stride = Bitmap.RowBytes;
            _position = new BitmapPosition();
            Interpolate = pInterpolate;
        }

        /// <summary>
        /// Converts a PDFBitmap's bytes into a newly allocated Skia bitmap. It works row by row
        /// because the source Stride and the target RowBytes are independent, so padding at the end
        /// of either row is skipped.
        /// </summary>
        public unsafe PDFBitmapSk(PDFBitmap pdfBitmap)
        {
            var format = pdfBitmap.PDFPixelFormat;
            switch (format)
            {
                // Each source pixel is four bytes copied in the same order, with the first three
                // premultiplied by alpha/255 as the Premul alpha type requires. For example (200,
                // 100, 50, 128) becomes (100, 50, 25, 128), since 128/255 is about 0.502 and the
                // casts truncate.
                case PDFPixelFormat.Format32bppArgb:
                    _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height,
                        SKImageInfo.PlatformColorType, SKAlphaType.Premul));

                    var targetPixels = Bitmap.GetPixels();
                    var sourceBytes = pdfBitmap.GetBytes();

                    var info = Bitmap.Info;
                    byte* t = (byte*)targetPixels;
                    for (int i = 0; i < info.Height; i++)
                    {
                        // Recomputed at the start of every row so that row padding does not shift
                        // later rows.
                        t = (byte*)targetPixels + i * info.RowBytes;
                        int s = i * pdfBitmap.Stride;

                        for (int col = 0; col < pdfBitmap.Width; ++col)
                        {
                            var alpha = sourceBytes[s + 3] / 255f;
                            *t = (byte)(sourceBytes[s] * alpha);
                            t[1] = (byte)(sourceBytes[s + 1] * alpha);
                            t[2] = (byte)(sourceBytes[s + 2] * alpha);
                            t[3] = sourceBytes[s + 3];
                            t += 4;
                            s += 4;
                        }
                    }
                    break;
                // Three colour bytes are copied unchanged and a fourth byte of 255 is appended, so
                // each 3-byte source pixel becomes one 4-byte opaque target pixel.
                case PDFPixelFormat.Format24bppRgb:
                    {
                        _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height,
                            SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
                        var targetPixels24 = Bitmap.GetPixels();
                        var sourceBytes24 = pdfBitmap.GetBytes();
                        var info24 = Bitmap.Info;
                        byte* targetBytes24 = (byte*)targetPixels24;
                        for (int y = 0; y < info24.Height; ++y)
                        {
                            targetBytes24 = (byte*)targetPixels24 + y * info24.RowBytes;
                            int s = y * pdfBitmap.Stride;

                            for (int x = 0; x < pdfBitmap.Width; ++x)
                            {
                                *(targetBytes24++) = sourceBytes24[s++];
                                *(targetBytes24++) = sourceBytes24[s++];
                                *(targetBytes24++) = sourceBytes24[s++];
                                *(targetBytes24++) = 255;
                            }
                        }
                        break;
                    }
                case PDFPixelFormat.Format8bppIndexed:
                    {
                        // Premul is chosen only when some palette entry is not fully opaque;
                        // otherwise the bitmap is declared opaque.
                        var containsaAlpha = pdfBitmap.PaletteEntries.Any(c => BBColor.FromArgb(c).A < 255);
                        var info8 = new SKImageInfo(
                            pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, containsaAlpha ? SKAlphaType.Premul : SKAlphaType.Opaque);

                        _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(info8));
                        var targetInANotOrder = Bitmap.GetPixels();

                        var sourceBytes8 = pdfBitmap.GetBytes();

                        byte* targetBytes = (byte*)targetInANotOrder; ;
                        int scanAdjust = Bitmap.RowBytes;

                        for (int y = 0; y < pdfBitmap.Height; ++y)
                        {
                            for (int x = 0; x < pdfBitmap.Width; ++x)
                            {
                                // One byte per source pixel, used as an index into PaletteEntries,
                                // so the palette needs an entry for every index the data uses, up
                                // to 256.
                                int s = y * pdfBitmap.Stride + x;

                                // Each target pixel is four bytes wide.
                                int offset = y * scanAdjust + x * 4;
                                byte paletteByte = sourceBytes8[s];

                                BBColor color = BBColor.FromArgb(pdfBitmap.PaletteEntries[paletteByte]);
                                var alpha = color.A / 255f;
                                // The palette colour is premultiplied and written in the byte
                                // order of the platform colour type; for a platform type other
                                // than these two, nothing is written for the pixel.
                                switch (SKImageInfo.PlatformColorType)
                                {
                                    case SKColorType.Bgra8888:
                                        targetBytes[offset] = (byte)(color.B * alpha);
                                        targetBytes[offset + 1] = (byte)(color.G * alpha);
                                        targetBytes[offset + 2] = (byte)(color.R * alpha);
                                        targetBytes[offset + 3] = color.A;
                                        break;
                                    case SKColorType.Rgba8888:
                                        targetBytes[offset] = (byte)(color.R * alpha);
                                        targetBytes[offset + 1] = (byte)(color.G * alpha);
                                        targetBytes[offset + 2] = (byte)(color.B * alpha);
                                        targetBytes[offset + 3] = color.A;
                                        break;
                                }
                            }
                        }
                        break;
                    }
                case PDFPixelFormat.Format1bppIndexed:
                    {

                        // A black-and-white palette lets the bits go into a one-byte Gray8 bitmap
                        // instead of a four-byte colour one.
                        var isBlackAndWhite = pdfBitmap.IsBlackAndWhite();

                        if (isBlackAndWhite)
                        {
                            _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(
                                new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height,
                                SKColorType.Gray8, SKAlphaType.Opaque)));

                        }
                        else
                        {
                            _refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height,
                                SKImageInfo.PlatformColorType, SKAlphaType.Premul)));
                        }
                        var targetBits = Bitmap.GetPixels();
                        var sourceBits = pdfBitmap.GetBytes();
                        for (int y = 0; y < pdfBitmap.Height; ++y)
                        {
                            // The row start is recomputed from RowBytes, and the mask below
                            // restarts at 0x80, so each source row begins on a byte boundary.
                            byte* target = (byte*)(targetBits + y * Bitmap.RowBytes);
                            int s = pdfBitmap.Stride * y;
                            // Bits are read most significant first: with source byte 0xA0 (binary
                            // 10100000) the first eight pixels get bits 1, 0, 1, 0, 0, 0, 0, 0.
                            byte mask = 0x80;
                            for (int x = 0; x < pdfBitmap.Width; ++x)
                            {
                                // 0 = black 1 = white
                                byte bit = (byte)(((sourceBits[s] & mask) > 0) ? 1 : 0);
                                // In Gray8 the bit becomes 0 or 255. Otherwise the bit picks
                                // palette entry 0 or 1, and its four channels are written without
                                // premultiplication.
                                if (isBlackAndWhite)
                                {
                                    *(target++) = (byte)(bit * 255);
                                }
                                else
                                {
                                    switch (SKImageInfo.PlatformColorType)
                                    {
                                        case SKColorType.Bgra8888:
                                            BBColor zClr = BBColor.FromArgb(pdfBitmap.PaletteEntries[bit]);
                                            *(target++) = zClr.B;
                                            *(target++) = zClr.G;
                                            *(target++) = zClr.R;
                                            *(target++) = zClr.A;
                                            break;
                                        default:
                                            BBColor clr = BBColor.FromArgb(pdfBitmap.PaletteEntries[bit]);
                                            *(target++) = clr.R;
                                            *(target++) = clr.G;
                                            *(target++) = clr.B;
                                            *(target++) = clr.A;
                                            break;
                                    }
                                }

                                // After the eighth bit the mask becomes zero, so it resets and the
                                // source moves to the next byte.
                                mask >>= 1;
                                if (mask == 0)
                                {
                                    mask = 0x80;
                                    ++s;
                                }
                            }
                        }
                        break;
                    }
                default:
                    // Unsupported formats throw; the dimensions below are set only when a bitmap
                    // was built.
                    throw new ArgumentOutOfRangeException("pixelFormat", format, null);
            }

            Width = pdfBitmap.Width;
            Height = pdfBitmap.Height;
            Stride = Bitmap.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Reports the flag set by CreateImageMask or InitalizeImageMask; Draw and DrawMask check
        /// it to decide whether to recolour the paint.
        /// </summary>
        public virtual bool IsImageMaskColor => _isDrawableImageMask;

        /// <summary>
        /// Replaces the bitmap with one as large as the bigger of this bitmap and the mask in each
        /// dimension. The current pixels are stretched to fill it, then a DstIn paint keeps each
        /// pixel only in proportion to the mask's alpha there. The mask is scaled to the same size,
        /// so both cover the whole result; a 100x50 image with a 200x200 mask yields a 200x200
        /// bitmap.
        /// </summary>
        public void ApplyImageMask(PDFBitmapSk sMaskPDFBitmap)
        {
            int max_width = Math.Max(this.Width, sMaskPDFBitmap.Width);
            int max_height = Math.Max(this.Height, sMaskPDFBitmap.Height);

            // Held in a local because the holder is replaced inside the try; the finally must
            // release the lock that was entered, not the new holder's.
            ReaderWriterLockSlim wLock = _refCountedSKBitmap.SKBitmapSync;
            wLock.EnterWriteLock();
            try
            {
                SKBitmap final = new SKBitmap(max_width, max_height);
                using (SKCanvas canvas = new SKCanvas(final))
                {
                    canvas.DrawBitmap(Bitmap, SKRect.Create(0, 0, max_width, max_height));
                    using (var sKPaint = new SKPaint())
                    {
                        sKPaint.IsAntialias = true;
                        // DstIn multiplies the drawn image by the shader's alpha, which turns the
                        // mask into transparency.
                        sKPaint.BlendMode = SKBlendMode.DstIn;
                        sKPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp,
                            SKMatrix.CreateScale((float)max_width / (float)sMaskPDFBitmap.Width, (float)max_height / (float)sMaskPDFBitmap.Height));

                        canvas.DrawPaint(sKPaint);
                    }
                }
                // Drops this instance's reference; the old pixels survive if a clone still shares
                // them.
                _refCountedSKBitmap.Dispose();
                _refCountedSKBitmap = new RefCountedSKBitmap(final);
                Width = max_width;
                Height = max_height;
                Stride = final.RowBytes;
                // Marks the result as carrying soft-mask transparency, which TransparencyFlags
                // exposes.
                _transparencyFlags = MaskType.SMask;
            }
            finally
            {
                wLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Like ApplyImageMask, but the mask is placed where pClipRegion lies relative to the unit
        /// square instead of being stretched over the whole bitmap.
        /// </summary>
        public void ApplyImageMaskRegion(PDFBitmapSk sMaskPDFBitmap, BBRectangleF pClipRegion)
        {
            // Maps the unit rectangle onto the clip region; transforming the origin and the two
            // unit axis points gives the region's origin and edge lengths.
            var imageBMatrix = new BBMatrix(BBRectangleF.UnitRect, pClipRegion);
            var newPoints = new[]
            {
                new BBPointF(0, 0),
                new BBPointF(1, 0),
                new BBPointF(0, 1)
            };
            imageBMatrix.TransformPoints(newPoints);
            // xFactor and yFactor are the lengths of the mapped unit axes; if the points map to
            // (0,0), (2,0) and (0,3), they are 2 and 3.
            var xFactor = (float)BBPointF.Distance(newPoints[0], newPoints[1]);
            var yFactor = (float)BBPointF.Distance(newPoints[0], newPoints[2]);

            // The mask's pixel size is scaled by those factors before comparing it with the image;
            // with Width 150, a 100-pixel-wide mask and xFactor 2, max_width is 200.
            int max_width = (int)Math.Round(Math.Max(Width, sMaskPDFBitmap.Width * xFactor));
            int max_height = (int)Math.Round(Math.Max(Height, sMaskPDFBitmap.Height * yFactor));

            ReaderWriterLockSlim wLock = _refCountedSKBitmap.SKBitmapSync;
            wLock.EnterWriteLock();
            try
            {
                SKBitmap final = new SKBitmap(max_width, max_height);
                using (SKCanvas canvas = new SKCanvas(final))
                {
                    canvas.DrawBitmap(Bitmap, SKRect.Create(0, 0, max_width, max_height));
                    // Continuing that example, scaleX is 200 / 2 / 100 = 1, so one mask pixel
                    // covers one result pixel.
                    float scaleX = max_width / xFactor / sMaskPDFBitmap.Width;
                    float scaleY = max_height / yFactor / sMaskPDFBitmap.Height;
                    float transX = newPoints[0].X * sMaskPDFBitmap.Width * scaleX;
                    // Subtracts one scaled mask height, which offsets the vertical flip that
                    // -scaleY produces in the matrix below.
                    float transY = newPoints[0].Y * sMaskPDFBitmap.Height * scaleY - sMaskPDFBitmap.Height * scaleY;

                    // Built as a BBMatrix and converted: -scaleY flips the mask vertically, and
                    // both translations are negated.
                    SKMatrix matrix = PDFGraphicsSkUtil.ToSkMatrix(new BBMatrix(scaleX, 0, 0, -scaleY, -transX, -transY));

                    using (var sKPaint = new SKPaint())
                    {
                        sKPaint.IsAntialias = true;
                        sKPaint.BlendMode = SKBlendMode.DstIn;

                        sKPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp, matrix);
                        canvas.DrawPaint(sKPaint);
                    }
                }
                _refCountedSKBitmap.Dispose();
                _refCountedSKBitmap = new RefCountedSKBitmap(final);
                Width = max_width;
                Height = max_height;
                Stride = final.RowBytes;
                _transparencyFlags = MaskType.SMask;
            }
            finally { wLock.ExitWriteLock(); }

        }

        /// <summary>
        /// Same compositing as ApplyImageMask, but the luma colour filter first turns the mask's
        /// brightness into alpha. White areas of a grayscale soft mask keep the image, and black
        /// areas clear it.
        /// </summary>
        public void ApplySMask(PDFBitmapSk sMaskPDFBitmap)
        {
            int max_width = Math.Max(this.Width, sMaskPDFBitmap.Width);
            int max_height = Math.Max(this.Height, sMaskPDFBitmap.Height);

            ReaderWriterLockSlim wLock = _refCountedSKBitmap.SKBitmapSync;
            wLock.EnterWriteLock();
            try
            {
                SKBitmap final = new SKBitmap(max_width, max_height);
                using (SKCanvas canvas = new SKCanvas(final))
                {
                    canvas.DrawBitmap(Bitmap, SKRect.Create(0, 0, max_width, max_height));
                    using (var sKPaint = new SKPaint())
                    {
                        sKPaint.IsAntialias = true;
                        sKPaint.BlendMode = SKBlendMode.DstIn;
                        sKPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp,
                            SKMatrix.CreateScale((float)max_width / (float)sMaskPDFBitmap.Width, (float)max_height / (float)sMaskPDFBitmap.Height));
                        sKPaint.ColorFilter = SKColorFilter.CreateLumaColor();

                        canvas.DrawPaint(sKPaint);
                    }
                }
                _refCountedSKBitmap.Dispose();
                _refCountedSKBitmap = new RefCountedSKBitmap(final);
                // Taken from the new bitmap, whose size is max_width by max_height.
                Width = final.Width;
                Height = final.Height;
                Stride = final.RowBytes;
                _transparencyFlags = MaskType.SMask;
            }
            finally
            {
                wLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Hands the handler the raw pixel pointer, the row length and the full height under the
        /// write lock. The whole bitmap is treated as one stripe, and nothing else reads or
        /// replaces it during the call; the pointer must not be kept after the handler returns.
        /// </summary>
        public void BuildNextStripeLockBits(StripeBitsHandler pHandler)
        {
            this._refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            try
            {
                pHandler(_refCountedSKBitmap.Bitmap.GetPixels(), Stride, Height);
            }
            finally
            {
                this._refCountedSKBitmap.SKBitmapSync.ExitWriteLock();
            }
        }

        /// <summary>
        /// Passes the matrix elements to the position, which updates the draw points that Draw
        /// later maps the bitmap onto.
        /// </summary>
        public void TransformPoints(float[] pMatrixElements)
        {
            _position.TransformPoints(pMatrixElements);
        }

        public void ResetPoints(BBPointF[] drawPoints) { _position.ResetPoints(drawPoints); }

        public void ResetPoints()
        {
            _position.ResetPoints();
        }

        /// <summary>
        /// Always false here, without looking at any pixels.
        /// </summary>
        public bool CheckImageMaskForTransparency()
        {
            return false;
        }

        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
        {
            return _position.GetPath(pPDFGraphics);
        }

        /// <summary>
        /// Returns null when there are no pixels or the native handle is gone. The write lock
        /// blocks pixel replacement while the holder is shared; the constructor's Increment takes
        /// the read lock inside it, which the recursion-enabled lock allows.
        /// </summary>
        public virtual PDFBitmapSk Clone()
        {
            if (_refCountedSKBitmap == null || _refCountedSKBitmap.Bitmap.Handle == IntPtr.Zero)
                return null;
            this._refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            try { return new PDFBitmapSk(_refCountedSKBitmap); }
            finally { this._refCountedSKBitmap.SKBitmapSync.ExitWriteLock(); }
        }

        /// <summary>
        /// Cancels the token source, then drops this instance's reference and zeros the cached
        /// size. A second call finds the holder null and returns after cancelling, so the shared
        /// count is not decremented twice.
        /// </summary>
        public void Dispose()
        {
            _cts.Cancel();
            // A local copy again, because the field is cleared before the lock is released.
            ReaderWriterLockSlim wLock = _refCountedSKBitmap?.SKBitmapSync;
            if (wLock == null)
                return;
            wLock.EnterWriteLock();
            try
            {
                _refCountedSKBitmap?.Dispose();
                _refCountedSKBitmap = null;
                Width = 0;
                Height = 0;
                Stride = 0;
            }
            finally
            {
                wLock.ExitWriteLock();
            }
        }

        public PDFBitmap GetPDFBitmap()
        {
            // Bitmap.Bytes copies the pixels in the bitmap's own colour type, so bitmaps with
            // fewer than four bytes per pixel are first converted to the platform colour type.
            if (Bitmap.BytesPerPixel == 4)
                return new PDFBitmap(Width, Height, PDFPixelFormat.Format32bppArgb, null, Bitmap.Bytes);
            using (var converted = Bitmap.Copy(SKImageInfo.PlatformColorType))
                return new PDFBitmap(Width, Height, PDFPixelFormat.Format32bppArgb, null, converted.Bytes);
        }

        /// <summary>
        /// The argument is not used; the call only marks the bitmap as a colour-painted mask.
        /// </summary>
        public void InitalizeImageMask(bool pFirstObjDrawn)
        {
            _isDrawableImageMask = true;
        }

        /// <summary>
        /// Always reports no solid colour, with Black as the output value.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor)
        {
            pColor = BBColor.Black;
            return false;
        }

        /// <summary>
        /// Enters the write lock and leaves it held, so every call must be paired with
        /// UnlockBitsByteArr on the same thread. Bitmap.Bytes is a copy, so changes to the returned
        /// array do not reach the pixels.
        /// </summary>
        public byte[] LockBitsByteArr()
        {
            this._refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            return Bitmap.Bytes;
        }

        public void UnlockBitsByteArr()
        {
            this._refCountedSKBitmap.SKBitmapSync.ExitWriteLock();
        }
        /// <summary>
        /// Opens the target path through the utilities file factory and encodes the bitmap at
        /// quality 100 in the requested format.
        /// </summary>
        static void Save(SKBitmap pBitmap, string pStream, PDFImageFormat pImageFormat)
        {
            using (Stream stream = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
            {
                using (var image = SKImage.FromBitmap(pBitmap))
                using (var data = image.Encode(pImageFormat.ToSkImageEncodeFormat(), 100))
                {
                    data.SaveTo(stream);
                }
            }
        }

        /// <summary>
        /// Holds the read lock for the whole encode so the pixels cannot be replaced or freed
        /// meanwhile.
        /// </summary>
        public void Save(string pStream, PDFImageFormat pImageFormat)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                Save(Bitmap, pStream, pImageFormat);
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Writes to the caller's stream without disposing it, so the caller keeps ownership.
        /// </summary>
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                using (var image = SKImage.FromBitmap(Bitmap))
                using (var data = image.Encode(pImageFormat.ToSkImageEncodeFormat(), 100))
                {
                    data.SaveTo(pStream);
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Only the colour is stored; pPrinting is not used. The colour takes effect in Draw and
        /// DrawMask only when IsImageMaskColor is true.
        /// </summary>
        public void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
        {
            _imageMaskColor = pFillColor.ToSKColor();
        }

        /// <summary>
        /// Opaque white, because the three-argument SKColor has alpha 255, so a mask drawn with it
        /// gives full white coverage.
        /// </summary>
        public void SetLayerMaskColor()
        {
            _imageMaskColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        /// <summary>
        /// Moves the first three draw points into device space with the canvas's total matrix, and
        /// snaps them to pixels. It then replaces the canvas matrix with one that maps the
        /// rectangle (0, 1, 1, -1) onto those points, so the unit square covers the target
        /// parallelogram. The returned vector holds the two edge lengths in device pixels.
        /// </summary>
        private BBPointF ApplyDrawPointsTransform(SKCanvas pCanvas, PixelSnapMode pSnapMode)
        {
            var newTransform = pCanvas.TotalMatrix.ToBBMatrix();
            var newDrawPoints = new[] { DrawPoints[0], DrawPoints[1], DrawPoints[2] };
            newTransform.TransformPoints(newDrawPoints);
            newDrawPoints = PDFRectangle.PixelSnap_ScreenPoints(newDrawPoints, pSnapMode);
            var newMatrix = new BBMatrix(new BBRectangle(0, 1, 1, -1), newDrawPoints);
            pCanvas.SetMatrix(PDFGraphicsSkUtil.ToSkMatrix(newMatrix));
            return new BBPointF(BBPointF.Distance(newDrawPoints[0], newDrawPoints[1]), BBPointF.Distance(newDrawPoints[0], newDrawPoints[2]));
        }

        /// <summary>
        /// Draws under the read lock, and SKAutoCanvasRestore undoes the matrix change when the
        /// block ends. A caller's paint is used directly, so its Color (for masks) and
        /// FilterQuality are overwritten; a paint created here is disposed before returning.
        /// </summary>
        public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null , PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint pPaint = null)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                using (new SKAutoCanvasRestore(pCanvas))
                {
                    SKPaint paint = pPaint;
                    if (IsImageMaskColor)
                    {
                        paint = paint ?? new SKPaint();
                        paint.Color = _imageMaskColor;
                    }

                    BBPointF scaleVector = ApplyDrawPointsTransform(pCanvas, pSnapMode);

                    // A zero edge means the snapped target has no area, so nothing is drawn.
                    if (scaleVector.X == 0 || scaleVector.Y == 0)
                    {
                        if (paint != pPaint)
                            paint.Dispose();
                        return;
                    }

                    var bitmapToDraw = GetBitmapToDraw(scaleVector, ref paint);

                    // The bitmap goes into the unit rectangle that the matrix set above maps onto
                    // the draw points.
                    if (bitmapToDraw != null)
                        pCanvas.DrawBitmap(bitmapToDraw, new SKRect(0, 0, 1, 1), paint);
                    if (paint != pPaint)
                        paint.Dispose();
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Picks the filter from the ratio of image pixels to device pixels and always returns the
        /// current bitmap. A 400x300 image drawn 1000 by 750 pixels gives a scale of 0.4, so
        /// filtering is switched off; the same image drawn 200 by 150 gives 2 and uses Medium.
        /// </summary>
        private SKBitmap GetBitmapToDraw(BBPointF scaleVector, ref SKPaint paint)
        {
            // Images under 8 pixels on either side are never filtered.
            bool smallImage = this.Width < 8 || this.Height < 8;
            float scale = Math.Max(this.Width / scaleVector.X, this.Height / scaleVector.Y);
            // Creates a paint when none was given; callers detect the new object by comparing it
            // with their own and dispose it.
            paint = paint ?? new SKPaint();

            if (smallImage || scale <= .5)
            {
                paint.FilterQuality = SKFilterQuality.None;
            }
            else
            {
                paint.FilterQuality = SKFilterQuality.Medium;
            }

            return Bitmap;
        }

        /// <summary>
        /// Like Draw, but fills the unit rectangle with a shader made from the bitmap instead of
        /// drawing the bitmap. It always snaps with Grow and does not skip zero-size targets.
        /// </summary>
        public void DrawMask(SKCanvas pCanvas, SKPaint paint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                using (new SKAutoCanvasRestore(pCanvas))
                {
                    SKPaint paint1 = paint;
                    if (IsImageMaskColor)
                    {
                        paint1 = paint1 ?? new SKPaint();
                        paint1.Color = _imageMaskColor;
                    }

                    BBPointF scaleVector = ApplyDrawPointsTransform(pCanvas, PixelSnapMode.Grow);
                    var bitmap = GetBitmapToDraw(scaleVector, ref paint1);

                    if (bitmap != null)
                    {
                        using (SKImage image = SKImage.FromBitmap(bitmap))
                        using (SKShader shader = image.ToShader())
                        {
                            // The shader replaces any shader already set on paint1, including one
                            // on a caller's paint.
                            paint1.Shader = shader;
                            pCanvas.DrawRect(SKRect.Create(1, 1), paint1);
                        }
                    }
                    if (paint1 != paint)
                        paint1.Dispose();
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Chooses the Skia layout for a PDF format. Indexed formats become Grayscale only when the
        /// palette is black-and-white (1-bit) or grayscale (8-bit); otherwise they become RGBA.
        /// </summary>
        internal static SkiaPixelFormat ConvertPixelFormatToSkia(PDFPixelFormat pPixelFormat, int[] paletteEntries)
        {
            switch (pPixelFormat)
            {
                case PDFPixelFormat.Format24bppRgb:
                    return SkiaPixelFormat.RGB;
                case PDFPixelFormat.Format32bppArgb:
                    return SkiaPixelFormat.RGBA;
                case PDFPixelFormat.Format1bppIndexed:
                    if (PDFBitmap.IsBlackAndWhite(PDFPixelFormat.Format1bppIndexed, paletteEntries))
                        return SkiaPixelFormat.Grayscale;
                    else
                        return SkiaPixelFormat.RGBA;
                case PDFPixelFormat.Format8bppIndexed:
                    if (PDFBitmap.IsGrayScale(PDFPixelFormat.Format8bppIndexed, paletteEntries))
                        return SkiaPixelFormat.Grayscale;
                    else
                        return SkiaPixelFormat.RGBA;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pPixelFormat), pPixelFormat, null);
            }
        }

        /// <summary>
        /// The explicit interface version forwards to the public Clone, so callers through
        /// IRenderableBitmap get the same shared-pixel copy.
        /// </summary>
        IRenderableBitmap IRenderableBitmap.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Allocates one entry per possible index: 2 for 1-bit and 256 for 8-bit data. Other
        /// formats have no palette and get null.
        /// </summary>
        public static int[] BuildPaletteArray(PDFPixelFormat pFormat)
        {
            switch (pFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    return new int[2];
                case PDFPixelFormat.Format8bppIndexed:
                    return new int[256];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lets several PDFBitmapSk instances share one SKBitmap and one lock. The count starts at
        /// one for the creator; each Increment adds an owner and each Dispose removes one, and the
        /// bitmap is disposed when the count reaches zero.
        /// </summary>
        private class RefCountedSKBitmap : IDisposable
        {
            public SKBitmap Bitmap { get; }
            /// <summary>
            /// Recursion is allowed because Increment and Dispose enter the read lock while callers
            /// such as Clone, the Apply* methods and PDFBitmapSk.Dispose already hold the write
            /// lock.
            /// </summary>
            public ReaderWriterLockSlim SKBitmapSync { get; } = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            private int _count;

            public RefCountedSKBitmap(SKBitmap pBitmap)
            {
                Bitmap = pBitmap;
                _count = 1;
            }

            public void Increment()
            {
                SKBitmapSync.EnterReadLock();
                try
                {
                    _count++;
                }
                finally
                {
                    SKBitmapSync.ExitReadLock();
                }
            }

            public void Dispose()
            {
                SKBitmapSync.EnterReadLock();
                try
                {
                    _count--;
                    if (_count == 0)
                    {
                        Bitmap?.Dispose();
                    }
                }
                finally
                {
                    SKBitmapSync.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Builds the bitmap from a cache file written by SaveCache and wraps it with a count of
        /// one.
        /// </summary>
        public static PDFBitmapSk FromCacheFile(IFileSource cachedFileSource)
        {
            return new PDFBitmapSk(SKBitmapFromCache(cachedFileSource));
        }
        
        /// <summary>
        /// Holds the read lock so the pixels stay alive and unchanged while they are written.
        /// </summary>
        public void SaveCache(IFileSource cachedFileSource)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                SaveToCache(Bitmap, cachedFileSource);
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Writes a header of width and height as 32-bit integers, then the colour type and alpha
        /// type as one byte each. Every row of RowBytes bytes follows in order, including any row
        /// padding.
        /// </summary>
        private unsafe void SaveToCache(SKBitmap bitmap, IFileSource source)
        {
            using var stream = source.CreateFile();
            {
                using var fileCache = new System.IO.BinaryWriter(stream);
                {
                    fileCache.Write(bitmap.Width);
                    fileCache.Write(bitmap.Height);
                    fileCache.Write((byte)bitmap.ColorType);
                    fileCache.Write((byte)bitmap.AlphaType);

                    var bitmapPixelsPointer = (byte*)bitmap.GetPixels();
                    var bitmapPixels = new byte[bitmap.RowBytes];
                    var rowNum = bitmap.Height;
                    var rowBytes = bitmap.RowBytes;

                    for (int row = 0; row < rowNum; ++row)
                    {
                        // One row-sized buffer is reused: each row is copied from native memory
                        // into it and then written.
                        System.Runtime.InteropServices.Marshal.Copy(new IntPtr(bitmapPixelsPointer), bitmapPixels, 0, rowBytes);
                        fileCache.Write(bitmapPixels);
                        bitmapPixelsPointer += rowBytes;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the layout written by SaveToCache, allocates a matching bitmap and copies each row
        /// straight into its pixel memory. The header fields must come first and in the same order,
        /// since nothing else identifies them.
        /// </summary>
        internal static unsafe SKBitmap SKBitmapFromCache(IFileSource source)
        {
            using var stream = source.OpenFile(BBFileMode.Open);
            {
                using var fileCache = new System.IO.BinaryReader(stream);
                {
                    int width = fileCache.ReadInt32();
                    int height = fileCache.ReadInt32();
                    int tewest = (byte)fileCache.ReadByte();
                    SKColorType colorType = (SKColorType)tewest;
                    SKAlphaType alphaType = (SKAlphaType)(byte)fileCache.ReadByte();

                    SKImageInfo info = new SKImageInfo(width, height, colorType, alphaType);

                    SKBitmap bitmap = new SKBitmap(info);

                    var bitmapPixelsPointer = (byte*)bitmap.GetPixels();
                    int rowNum = height;
                    // The row length comes from the SKImageInfo built from the header, so each
                    // read takes exactly that many bytes per row.
                    int rowBytes = info.RowBytes;

                    for (int row = 0; row < rowNum; ++row)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(fileCache.ReadBytes(rowBytes), 0, new IntPtr(bitmapPixelsPointer), rowBytes);
                        bitmapPixelsPointer += rowBytes;
                    }
                    return bitmap;
                }
            }
        }
    }
}
