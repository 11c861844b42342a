/*
 * Wraps a Skia bitmap for PDF rendering. It converts PDF pixel buffers (1bpp and 8bpp indexed,
 * 24bpp RGB, 32bpp ARGB) into Skia pixel layouts, applies image masks and soft masks, and draws
 * the result onto an SKCanvas placed by three draw points. It can also save the pixels as an
 * encoded image or in a raw cache format. Pixels live in a nested reference-counted holder that
 * clones share, and that holder's ReaderWriterLockSlim guards most pixel access: drawing and
 * saving take the read lock, while mask application, stripe building, cloning and disposal take
 * the write lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.Skia;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    public class PDFBitmapSk : IRenderableBitmapSk, IRenderableBitmap, IDisposable, ISkBitmapWriter
    {
        /// <summary>
        /// Shared pixel holder. Clones point at the same instance, and the SKBitmap is freed only
        /// when the last owner disposes it. Mask operations swap in a new holder.
        /// </summary>
        private PDFBitmapSk.RefCountedSKBitmap _refCountedSKBitmap;

        /// <summary>
        /// Holds the draw points that place the bitmap's unit square on the page. Every constructor
        /// creates a fresh one, so clones do not inherit placement.
        /// </summary>
        private readonly BitmapPosition _position;

        /// <summary>
        /// Set by CreateImageMask and InitalizeImageMask. When true, Draw and DrawMask paint with
        /// _imageMaskColor instead of the caller's paint colour.
        /// </summary>
        private bool _isDrawableImageMask;

        /// <summary>
        /// Starts as default(SKColor), which is transparent black, until SetImageMaskColor or
        /// SetLayerMaskColor assigns it.
        /// </summary>
        private SKColor _imageMaskColor;

        /// <summary>
        /// Changes only to MaskType.SMask, after ApplyImageMask or ApplySMask replaces the pixels.
        /// </summary>
        private MaskType _transparencyFlags;

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Matches the default snap mode of Draw and the fixed mode DrawMask uses.
        /// </summary>
        public const PixelSnapMode MASK_PIXEL_SNAP_MODE = PixelSnapMode.Grow;

        public SKBitmap Bitmap => _refCountedSKBitmap?.Bitmap;

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// Bytes per row of the Skia bitmap, which can exceed Width times bytes per pixel when rows
        /// are padded.
        /// </summary>
        public int Stride { get; private set; }

        public BBSize Size => new BBSize(Width, Height);

        /// <summary>
        /// Multiplies in int before widening to long. For example, a 100-pixel-wide 4-byte bitmap
        /// has Stride 400, so with Height 50 the result is 20000.
        /// </summary>
        public long GetByteSize() => Stride * Height;

        public bool Interpolate { get; set; }

        public bool IsDisposable { get; set; }

        public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactorySkia.Instance;

        public BBPointF[] DrawPoints
        {
            // Draw and DrawMask read the first three entries, so a setter value needs at least
            // three points.
            get => _position.DrawPoints;
            set => _position.ResetPoints(value);
        }

        public MaskType TransparencyFlags => _transparencyFlags;

        /// <summary>
        /// Used by Clone: shares an existing holder and raises its count, so both wrappers must be
        /// disposed before the pixels are freed.
        /// </summary>
        private PDFBitmapSk(PDFBitmapSk.RefCountedSKBitmap pBmp)
        {
            _refCountedSKBitmap = pBmp;
            _refCountedSKBitmap.Increment();
            SKImageInfo info = Bitmap.Info;
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Takes ownership of the bitmap through a new holder whose count starts at 1.
        /// </summary>
        private PDFBitmapSk(SKBitmap pBmp)
        {
            _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(pBmp);
            SKImageInfo info = Bitmap.Info;
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Records dimensions only and creates no pixel storage, so Bitmap returns null for an
        /// instance built this way.
        /// </summary>
        internal PDFBitmapSk(SKImageInfo info)
        {
            Width = info.Width;
            Height = info.Height;
            Stride = info.RowBytes;
            _position = new BitmapPosition();
        }

        /// <summary>
        /// Alpha8 storage holds coverage only. The drawable-mask flag makes Draw tint that coverage
        /// with _imageMaskColor.
        /// </summary>
        public static PDFBitmapSk CreateImageMask(
          int width,
          int height,
          bool pInterpolate)
        {
            return new PDFBitmapSk(new SKBitmap(new SKImageInfo(width, height, SKColorType.Alpha8)))
            {
                Interpolate = pInterpolate,
                _isDrawableImageMask = true
            };
        }

        public PDFBitmapSk(
          int pWidth,
          int pHeight,
          SkiaPixelFormat pPixelFormat,
          bool pInterpolate)
        {
            // RGBA and RGB both use the platform colour type and differ only in alpha type
            // (premultiplied or opaque). AlphaMask and Grayscale use one byte per pixel.
            switch (pPixelFormat)
            {
                case SkiaPixelFormat.RGBA:
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(
                      new SKBitmap(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
                    break;
                case SkiaPixelFormat.RGB:
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(
                      new SKBitmap(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
                    break;
                case SkiaPixelFormat.AlphaMask:
                    SKImageInfo info1 = new SKImageInfo(pWidth, pHeight, SKColorType.Alpha8, SKAlphaType.Opaque);
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(new SKBitmap(info1));
                    break;
                case SkiaPixelFormat.Grayscale:
                    SKImageInfo info2 = new SKImageInfo(pWidth, pHeight, SKColorType.Gray8, SKAlphaType.Opaque);
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(new SKBitmap(info2));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pPixelFormat), (object)pPixelFormat, (string)null);
            }
            Width = pWidth;
            Height = pHeight;
            // Stride comes from Skia's row size, not from pWidth, so any padding is included.
            Stride = Bitmap.RowBytes;
            _position = new BitmapPosition();
            Interpolate = pInterpolate;
        }

        public unsafe PDFBitmapSk(PDFBitmap pdfBitmap)
        {
            // Each branch allocates a Skia bitmap for the source format, then copies pixels row by
            // row. Source rows start at pdfBitmap.Stride multiples and destination rows at
            // Bitmap.RowBytes multiples, so padding on either side is skipped.
            switch (pdfBitmap.PDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    // A black-and-white palette goes to Gray8, one byte per pixel. Any other
                    // two-colour palette is expanded to four-byte colour through PaletteEntries.
                    bool isBlackAndWhite = pdfBitmap.IsBlackAndWhite();
                    if (isBlackAndWhite)
                        _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(
                          new SKBitmap(new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKColorType.Gray8, SKAlphaType.Opaque)));
                    else
                        _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(
                          new SKBitmap(new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul)));
                    IntPtr pixels1 = Bitmap.GetPixels();
                    byte[] bytes1 = pdfBitmap.GetBytes();
                    for (int index = 0; index < pdfBitmap.Height; ++index)
                    {
                        // Destination row start is the pixel base plus index times RowBytes.
                        // Widening to long keeps the address arithmetic in 64 bits.
                        byte* numPtr = (byte*)((void*)(IntPtr)((long)pixels1 + (long)(index * Bitmap.RowBytes)));
                        int num = pdfBitmap.Stride * index;
                        // Bits are read most-significant first. Mask 128 selects the first pixel
                        // of each source byte, and the mask moves right once per pixel.
                        byte num2 = 128;
                        for (int index2 = 0; index2 < pdfBitmap.Width; ++index2)
                        {
                            // Reduces the selected bit to palette index 0 or 1. For example,
                            // source byte 0xA0 yields indices 1,0,1,0,0,0,0,0 for eight
                            // consecutive pixels.
                            byte index3 = (bytes1[num] & num2) > (byte)0 ? (byte)1 : (byte)0;
                            if (isBlackAndWhite)
                            {
                                *numPtr++ = (byte)((uint)index3 * (uint)byte.MaxValue);
                            }
                            else
                            {
                                // Byte order follows the platform colour type: B,G,R,A for
                                // Bgra8888, otherwise R,G,B,A. Palette colours are written
                                // unpremultiplied.
                                if (SKImageInfo.PlatformColorType == SKColorType.Bgra8888)
                                {
                                    BBColor bbColor = BBColor.FromArgb(pdfBitmap.PaletteEntries[(int)index3]);
                                    *numPtr++ = bbColor.B;
                                    *numPtr++ = bbColor.G;
                                    *numPtr++ = bbColor.R;
                                    *numPtr++ = bbColor.A;
                                }
                                else
                                {
                                    BBColor bbColor = BBColor.FromArgb(pdfBitmap.PaletteEntries[(int)index3]);
                                    *numPtr++ = bbColor.R;
                                    *numPtr++ = bbColor.G;
                                    *numPtr++ = bbColor.B;
                                    *numPtr++ = bbColor.A;
                                }
                            }
                            num2 >>= 1;
                            // After eight pixels the mask reaches zero, so it resets to 128 and
                            // the source index moves to the next byte.
                            if (num2 == (byte)0)
                            {
                                num2 = 128;
                                ++num;
                            }
                        }
                    }
                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    // The bitmap is premultiplied only if some palette entry has alpha below 255;
                    // otherwise it is marked opaque.
                    bool imageAlpha = ((IEnumerable<int>)pdfBitmap.PaletteEntries).Any<int>((Func<int, bool>)(c => BBColor.FromArgb(c).A < byte.MaxValue));
                    SKImageInfo info = new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, imageAlpha ? SKAlphaType.Premul : SKAlphaType.Opaque);
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(new SKBitmap(info));
                    IntPtr pixels2 = Bitmap.GetPixels();
                    byte[] bytes2 = pdfBitmap.GetBytes();
                    byte* numPtr1 = (byte*)((void*)pixels2);
                    int rowBytes1 = Bitmap.RowBytes;
                    for (int index1 = 0; index1 < pdfBitmap.Height; ++index1)
                    {
                        for (int index4 = 0; index4 < pdfBitmap.Width; ++index4)
                        {
                            // Source holds one palette index byte per pixel. Destination holds
                            // four bytes per pixel, so the offset is row times RowBytes plus
                            // column times 4.
                            int index5 = index1 * pdfBitmap.Stride + index4;
                            int index6 = index1 * rowBytes1 + index4 * 4;
                            byte index7 = bytes2[index5];
                            BBColor bbColor = BBColor.FromArgb(pdfBitmap.PaletteEntries[(int)index7]);
                            // Colour channels are premultiplied by alpha and truncated. For
                            // example, R=200 with A=128 gives 200 times about 0.502, stored as
                            // 100.
                            float num2 = (float)bbColor.A / (float)byte.MaxValue;
                            switch (SKImageInfo.PlatformColorType)
                            {
                                case SKColorType.Rgba8888:
                                    numPtr1[index6] = (byte)((float)bbColor.R * num2);
                                    numPtr1[index6 + 1] = (byte)((float)bbColor.G * num2);
                                    numPtr1[index6 + 2] = (byte)((float)bbColor.B * num2);
                                    numPtr1[index6 + 3] = bbColor.A;
                                    continue;
                                case SKColorType.Bgra8888:
                                    numPtr1[index6] = (byte)((float)bbColor.B * num2);
                                    numPtr1[index6 + 1] = (byte)((float)bbColor.G * num2);
                                    numPtr1[index6 + 2] = (byte)((float)bbColor.R * num2);
                                    numPtr1[index6 + 3] = bbColor.A;
                                    continue;
                                default:
                                    continue;
                            }
                        }
                    }
                    break;
                case PDFPixelFormat.Format24bppRgb:
                    // Three source bytes per pixel are copied in their source order, and the
                    // fourth destination byte is set to 255.
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
                    IntPtr pixels3 = Bitmap.GetPixels();
                    byte[] bytes3 = pdfBitmap.GetBytes();
                    SKImageInfo info1 = Bitmap.Info;
                    byte* numPtr2 = (byte*)((void*)pixels3);
                    for (int row = 0; row < info1.Height; ++row)
                    {
                        // Recomputed per row so destination padding after each row is skipped.
                        numPtr2 = (byte*)((void*)pixels3) + row * info1.RowBytes;
                        int srcIndex = row * pdfBitmap.Stride;
                        for (int index8 = 0; index8 < pdfBitmap.Width; ++index8)
                        {
                            *numPtr2++ = bytes3[srcIndex++];
                            *numPtr2++ = bytes3[srcIndex++];
                            *numPtr2++ = bytes3[srcIndex++];
                            *numPtr2++ = byte.MaxValue;
                        }
                    }
                    break;
                case PDFPixelFormat.Format32bppArgb:
                    // The fourth source byte of each pixel is taken as alpha and scales the three
                    // bytes before it.
                    _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
                    IntPtr pixels4 = Bitmap.GetPixels();
                    byte[] bytes4 = pdfBitmap.GetBytes();
                    SKImageInfo info2 = Bitmap.Info;
                    byte* numPtr3 = (byte*)((void*)pixels4);
                    for (int row = 0; row < info2.Height; ++row)
                    {
                        numPtr3 = (byte*)((void*)pixels4) + row * info2.RowBytes;
                        int srcIndex = row * pdfBitmap.Stride;
                        for (int index9 = 0; index9 < pdfBitmap.Width; ++index9)
                        {
                            // Alpha is read before srcIndex advances, so it is the fourth byte of
                            // the current pixel.
                            float num2 = (float)bytes4[srcIndex + 3] / (float)byte.MaxValue;
                            *numPtr3 = (byte)((float)bytes4[srcIndex++] * num2);
                            numPtr3[1] = (byte)((float)bytes4[srcIndex++] * num2);
                            numPtr3[2] = (byte)((float)bytes4[srcIndex++] * num2);
                            numPtr3[3] = bytes4[srcIndex++];
                            numPtr3 += 4;
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("pixelFormat", (object)pdfBitmap.PDFPixelFormat, (string)null);
            }
            Width = pdfBitmap.Width;
            Height = pdfBitmap.Height;
            // Stride is taken from the allocated Skia bitmap, not from pdfBitmap.Stride.
            Stride = Bitmap.RowBytes;
            _position = new BitmapPosition();
        }

        public virtual bool IsImageMaskColor => _isDrawableImageMask;

        public void ApplyImageMask(PDFBitmapSk sMaskPDFBitmap)
        {
            // The result covers the larger of the two sizes in each direction. For example, a
            // 100x50 image with a 200x200 mask becomes 200x200, with the image stretched to fill
            // it and the mask at scale 1.
            int width = Math.Max(Width, sMaskPDFBitmap.Width);
            int height = Math.Max(Height, sMaskPDFBitmap.Height);
            // The lock is captured in a local because _refCountedSKBitmap is replaced inside the
            // try; the finally must release the same lock it entered.
            ReaderWriterLockSlim readerWriterLockSlim = _refCountedSKBitmap.SKBitmapSync;
            readerWriterLockSlim.EnterWriteLock();
            try
            {
                // The third argument false makes the new bitmap non-opaque, so DstIn can store
                // reduced alpha.
                SKBitmap pBmp = new SKBitmap(width, height, false);
                using (SKCanvas sKCanvas = new SKCanvas(pBmp))
                {
                    sKCanvas.DrawBitmap(Bitmap, SKRect.Create(0.0f, 0.0f, (float)width, (float)height));
                    using (SKPaint skPaint = new SKPaint())
                    {
                        skPaint.IsAntialias = true;
                        // DstIn keeps the destination pixels already drawn, scaled by the mask's
                        // alpha at each point.
                        skPaint.BlendMode = SKBlendMode.DstIn;
                        // The shader scale stretches the mask to the result size. Clamp repeats
                        // edge pixels for any sampling outside the mask.
                        skPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp, SKMatrix.CreateScale((float)width / (float)sMaskPDFBitmap.Width, (float)height / (float)sMaskPDFBitmap.Height));
                        sKCanvas.DrawPaint(skPaint);
                    }
                }
                // Releases this wrapper's share of the old pixels. A clone still holding the old
                // holder keeps those pixels alive.
                _refCountedSKBitmap.Dispose();
                _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(pBmp);
                Width = width;
                Height = height;
                Stride = pBmp.RowBytes;
                _transparencyFlags = MaskType.SMask;
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// Same steps as ApplyImageMask, except that a luma colour filter turns the mask's
        /// brightness into alpha, so white keeps the image and black removes it.
        /// </summary>
        public void ApplySMask(PDFBitmapSk sMaskPDFBitmap)
        {
            int width = Math.Max(Width, sMaskPDFBitmap.Width);
            int height = Math.Max(Height, sMaskPDFBitmap.Height);
            ReaderWriterLockSlim readerWriterLockSlim = _refCountedSKBitmap.SKBitmapSync;
            readerWriterLockSlim.EnterWriteLock();
            try
            {
                SKBitmap pBmp = new SKBitmap(width, height, false);
                using (SKCanvas sKCanvas = new SKCanvas(pBmp))
                {
                    sKCanvas.DrawBitmap(Bitmap, SKRect.Create(0.0f, 0.0f, (float)width, (float)height));
                    using (SKPaint skPaint = new SKPaint())
                    {
                        skPaint.IsAntialias = true;
                        skPaint.BlendMode = SKBlendMode.DstIn;
                        skPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp, SKMatrix.CreateScale((float)width / (float)sMaskPDFBitmap.Width, (float)height / (float)sMaskPDFBitmap.Height));
                        // The luma filter converts the mask colour to alpha before DstIn applies
                        // it.
                        skPaint.ColorFilter = SKColorFilter.CreateLumaColor();
                        sKCanvas.DrawPaint(skPaint);
                    }
                }
                _refCountedSKBitmap.Dispose();
                _refCountedSKBitmap = new PDFBitmapSk.RefCountedSKBitmap(pBmp);
                Width = pBmp.Width;
                Height = pBmp.Height;
                Stride = pBmp.RowBytes;
                _transparencyFlags = MaskType.SMask;
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// The handler receives the native pixel pointer, the stride and the height of the whole
        /// bitmap under the write lock. It must not keep the pointer after it returns, because mask
        /// operations or Dispose can free it.
        /// </summary>
        public void BuildNextStripeLockBits(StripeBitsHandler pHandler)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            try
            {
                pHandler(Bitmap.GetPixels(), Stride, Height);
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitWriteLock();
            }
        }

        public void TransformPoints(float[] pMatrixElements) => _position.TransformPoints(pMatrixElements);

        public void ResetPoints(BBPointF[] drawPoints) => _position.ResetPoints(drawPoints);

        public void ResetPoints() => _position.ResetPoints();

        public bool CheckImageMaskForTransparency()
        {
            return false;
        }

        /// <summary>
        /// Builds the path from the stored draw points.
        /// </summary>
        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics) => _position.GetPath(pPDFGraphics);

        /// <summary>
        /// Produces a new wrapper over the same pixels, with the holder count raised by one. No
        /// pixels are copied. Draw points, Interpolate and mask flags start at their defaults in
        /// the clone.
        /// </summary>
        public virtual PDFBitmapSk Clone()
        {
            // Returns null when this wrapper has been disposed or the native bitmap has no handle.
            if (_refCountedSKBitmap == null || Bitmap.Handle == IntPtr.Zero)
            {
                return null;
            }
            _refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            try
            {
                // Increment takes the read lock while this thread holds the write lock. That works
                // only because the holder's lock supports recursion.
                return new PDFBitmapSk(_refCountedSKBitmap);
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitWriteLock();
            }
        }

        /// <summary>
        /// Can be called more than once: after the first call the holder is null and later calls
        /// return after cancelling the token.
        /// </summary>
        public void Dispose()
        {
            this._cts.Cancel();
            if (_refCountedSKBitmap == null)
                return;
            // The lock is captured before the holder is cleared, so the finally can still release
            // it.
            ReaderWriterLockSlim readerWriterLockSlim = _refCountedSKBitmap.SKBitmapSync;
            readerWriterLockSlim.EnterWriteLock();
            try
            {
                if (_refCountedSKBitmap != null)
                {
                    _refCountedSKBitmap.Dispose();
                }
                _refCountedSKBitmap = null;
                Width = 0;
                Height = 0;
                Stride = 0;
            }
            finally
            {
                readerWriterLockSlim.ExitWriteLock();
            }
        }

        public PDFBitmap GetPDFBitmap()
        {
            // Bitmaps with fewer than four bytes per pixel are first converted to the platform
            // colour type, so the bytes match the 32bpp ARGB label.
            if (Bitmap.BytesPerPixel == 4)
                return new PDFBitmap(Width, Height, PDFPixelFormat.Format32bppArgb, null, Bitmap.Bytes);
            // The converted copy is disposed after its bytes have been handed to the new
            // PDFBitmap.
            using (var converted = Bitmap.Copy(SKImageInfo.PlatformColorType))
                return new PDFBitmap(Width, Height, PDFPixelFormat.Format32bppArgb, null, converted.Bytes);
        }

        /// <summary>
        /// Marks the bitmap as a drawable image mask whatever the value of pFirstObjDrawn.
        /// </summary>
        public void InitalizeImageMask(bool pFirstObjDrawn) => _isDrawableImageMask = true;

        /// <summary>
        /// Reports no solid colour: the result is always false, with Black in pColor.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor)
        {
            pColor = BBColor.Black;
            return false;
        }

        /// <summary>
        /// Enters the write lock and leaves it held on return. Every call must be paired with
        /// UnlockBitsByteArr on the same thread, or other readers and writers block.
        /// </summary>
        public byte[] LockBitsByteArr()
        {
            _refCountedSKBitmap.SKBitmapSync.EnterWriteLock();
            return Bitmap.Bytes;
        }

        public void UnlockBitsByteArr() => _refCountedSKBitmap.SKBitmapSync.ExitWriteLock();

        /// <summary>
        /// Opens the target through the utilities file factory, encodes the bitmap in the requested
        /// format at quality 100, and writes the encoded data to the file.
        /// </summary>
        private static void Save(SKBitmap pBitmap, string pStream, PDFImageFormat pImageFormat)
        {
            using (Stream file = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
            {
                using (SKImage skImage = SKImage.FromBitmap(pBitmap))
                {
                    using (SKData skData = skImage.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
                        skData.SaveTo(file);
                }
            }
        }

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
        /// Writes to the caller's stream and leaves it open, since only the SKImage and SKData are
        /// disposed here.
        /// </summary>
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();
            try
            {
                using (SKImage skImage = SKImage.FromBitmap(Bitmap))
                {
                    using (SKData skData = skImage.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
                        skData.SaveTo(pStream);
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// pPrinting does not affect the colour stored.
        /// </summary>
        public void SetImageMaskColor(BBColor pFillColor, bool pPrinting) => _imageMaskColor = PDFGraphicsSkUtil.ToSKColor(pFillColor);

        public void SetLayerMaskColor()
        {
            // The three-argument SKColor constructor gives opaque white.
            _imageMaskColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        /// <summary>
        /// Maps the first three draw points through the canvas's current total matrix into device
        /// space and snaps them to pixels. It then replaces the canvas matrix with one built from
        /// the unit rectangle and those three points, so drawing the rectangle 0,0 to 1,1 lands on
        /// them. The return value holds the two edge lengths in device pixels, from point 0 to
        /// point 1 and from point 0 to point 2.
        /// </summary>
        private BBPointF ApplyDrawPointsTransform(SKCanvas pCanvas, PixelSnapMode pSnapMode)
        {
            BBMatrix transformMatrix = PDFGraphicsSkUtil.ToBBMatrix(pCanvas.TotalMatrix);
            BBPointF[] pointFArray = new BBPointF[3]
            {
        DrawPoints[0],
        DrawPoints[1],
        DrawPoints[2]
            };
            transformMatrix.TransformPoints(pointFArray);
            pointFArray = PDFRectangle.PixelSnap_ScreenPoints(pointFArray, pSnapMode);

            // The rectangle has origin (0,1) and height -1, which flips the unit square vertically
            // relative to the points.
            SKMatrix finalMatrix = PDFGraphicsSkUtil.ToSkMatrix(new BBMatrix((BBRectangleF)new BBRectangle(0, 1, 1, -1), pointFArray));

            pCanvas.SetMatrix(finalMatrix);

            return new BBPointF(BBPointF.Distance(pointFArray[0], pointFArray[1]),
                BBPointF.Distance(pointFArray[0], pointFArray[2]));
        }

        public void Draw(
          SKCanvas pCanvas,
          Action pProgressUpdate = null,
          CancellationToken? pCancel = null,
          PixelSnapMode pSnapMode = PixelSnapMode.Grow,
          SKPaint pPaint = null)
        {
            // The read lock lets several draws run together while blocking mask replacement and
            // disposal.
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();

            try
            {
                // The auto-restore undoes the SetMatrix call in ApplyDrawPointsTransform when
                // drawing ends.
                using (new SKAutoCanvasRestore(pCanvas, true))
                {
                    var paint = pPaint;
                    if (IsImageMaskColor)
                    {
                        // For image masks a caller-supplied paint has its colour overwritten.
                        // Otherwise a new paint is created here.
                        paint = paint ?? new SKPaint();
                        paint.Color = _imageMaskColor;
                    }

                    BBPointF scaleVector = ApplyDrawPointsTransform(pCanvas, pSnapMode);
                    // A zero-length edge means nothing would be visible, so drawing stops early.
                    // Only a paint created here is disposed, never the caller's.
                    if (scaleVector.X == 0 || scaleVector.Y == 0)
                    {
                        if (paint != pPaint)
                            paint.Dispose();
                        return;
                    }

                    // May create a paint when none was given, which is why disposal compares
                    // against pPaint again afterwards.
                    SKBitmap bmp = GetBitmapToDraw(scaleVector, ref paint);
                    if (bmp != null)
                    {
                        // The destination is the unit rectangle, because the canvas matrix already
                        // maps it onto the draw points.
                        pCanvas.DrawBitmap(bmp, new SKRect(0, 0, 1, 1), paint);
                    }
                    if (paint != pPaint)
                        paint.Dispose();
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        private SKBitmap GetBitmapToDraw(BBPointF scaleVector, ref SKPaint paint)
        {
            // Bitmaps narrower or shorter than 8 pixels are always drawn without filtering.
            var shouldFilter = Width < 8 || Height < 8;

            // Source pixels per device pixel along the more shrunk edge. For example, a 1000x500
            // image drawn to 250x250 gives max(4,2)=4 and uses Medium. A 100x100 image drawn at
            // 400x400 gives 0.25 and uses None.
            float scale = Math.Max(Width / scaleVector.X, Height / scaleVector.Y);
            paint = paint ?? new SKPaint();
            if (shouldFilter || scale <= 0.5)
                paint.FilterQuality = SKFilterQuality.None;
            else
                paint.FilterQuality = SKFilterQuality.Medium;

            // Always returns the current bitmap. Only the paint's filter quality depends on scale.
            return Bitmap;
        }

        /// <summary>
        /// Fills the unit rectangle with a clamped shader of the bitmap using the supplied paint,
        /// so that paint's blend mode decides how the bitmap combines with the canvas. Unlike Draw,
        /// it always snaps with Grow and does not stop on a zero-length edge.
        /// </summary>
        public void DrawMask(
            SKCanvas pCanvas, SKPaint paint,
          Action pProgressUpdate = null,
          CancellationToken? pCancel = null)
        {
            _refCountedSKBitmap.SKBitmapSync.EnterReadLock();

            try
            {
                using (new SKAutoCanvasRestore(pCanvas, true))
                {
                    SKPaint callerPaint = paint;
                    if (IsImageMaskColor)
                    {
                        paint = paint ?? new SKPaint();
                        paint.Color = _imageMaskColor;
                    }

                    BBPointF scaleVector = ApplyDrawPointsTransform(pCanvas, PixelSnapMode.Grow);

                    SKBitmap bmp = GetBitmapToDraw(scaleVector, ref paint);
                    if (bmp != null)
                    {
                        using (SKImage image = SKImage.FromBitmap(bmp))
                        using (SKShader shader = image.ToShader(SKShaderTileMode.Clamp, SKShaderTileMode.Clamp))
                        {
                            // The shader is assigned to the paint and disposed when the using
                            // block ends, including on a caller-supplied paint.
                            paint.Shader = shader;
                            pCanvas.DrawRect(SKRect.Create(1, 1), paint);
                        }
                    }
                    if (paint != callerPaint)
                        paint.Dispose();
                }
            }
            finally
            {
                _refCountedSKBitmap.SKBitmapSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Chooses the Skia layout for a PDF format. A 1bpp black-and-white palette or an 8bpp
        /// greyscale palette maps to Grayscale, and any other indexed palette maps to RGBA. Unknown
        /// formats throw.
        /// </summary>
        internal static SkiaPixelFormat ConvertPixelFormatToSkia(PDFPixelFormat pPixelFormat, int[] paletteEntries)
        {
            switch (pPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    if (PDFBitmap.IsBlackAndWhite(pPixelFormat, paletteEntries))
                    {
                        return SkiaPixelFormat.Grayscale;
                    }
                    return SkiaPixelFormat.RGBA;
                case PDFPixelFormat.Format8bppIndexed:
                    if (PDFBitmap.IsGrayScale(pPixelFormat, paletteEntries))
                    {
                        return SkiaPixelFormat.Grayscale;
                    }
                    else
                    {
                        return SkiaPixelFormat.RGBA;
                    }
                case PDFPixelFormat.Format24bppRgb:
                    return SkiaPixelFormat.RGB;
                case PDFPixelFormat.Format32bppArgb:
                    return SkiaPixelFormat.RGBA;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pPixelFormat), pPixelFormat, null);
            }
        }

        IRenderableBitmap IRenderableBitmap.Clone() => Clone();

        /// <summary>
        /// Returns an empty palette sized to the index range: 2 entries for 1bpp, 256 for 8bpp, and
        /// null for formats without a palette.
        /// </summary>
        public static int[] BuildPaletteArray(PDFPixelFormat pFormat)
        {
            switch (pFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    return new int[2];
                case PDFPixelFormat.Format8bppIndexed:
                    return new int[byte.MaxValue + 1];
                default:
                    return null;
            }
        }

        /// <summary>
        /// The loaded bitmap gets a new holder with count 1, and placement starts at its defaults.
        /// </summary>
        public static PDFBitmapSk FromCacheFile(IFileSource cachedFileSource)
        {
            return new PDFBitmapSk(SKBitmapFromCache(cachedFileSource));
        }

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
        /// Cache layout: width and height as Int32, then colour type and alpha type as one byte
        /// each, then Height rows of RowBytes bytes copied from native memory through one reused
        /// row buffer.
        /// </summary>
        private unsafe void SaveToCache(SKBitmap bitmap, IFileSource source)
        {
            using (var stream = source.CreateFile())
            using (BinaryWriter binaryWriter = new BinaryWriter(stream))
            {
                binaryWriter.Write(bitmap.Width);
                binaryWriter.Write(bitmap.Height);
                binaryWriter.Write((byte)bitmap.ColorType);
                binaryWriter.Write((byte)bitmap.AlphaType);

                byte* pixelData = (byte*)bitmap.GetPixels();
                byte[] rowData = new byte[bitmap.RowBytes];
                int height = bitmap.Height;
                int stride = bitmap.RowBytes;

                for (int y = 0; y < height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)pixelData, rowData, 0, stride);
                    binaryWriter.Write(rowData);
                    pixelData += stride;
                }
            }
        }

        /// <summary>
        /// Reads the layout written by SaveToCache. Row length comes from the rebuilt SKImageInfo,
        /// so the file is read correctly only when its rows were written at that same row size. The
        /// caller owns the returned bitmap.
        /// </summary>
        internal static unsafe SKBitmap SKBitmapFromCache(IFileSource source)
        {
            using (Stream fileStream = source.OpenFile(BBFileMode.Read_SeqSC))
            using (BinaryReader reader = new BinaryReader(fileStream))
            {
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                SKColorType colorType = (SKColorType)reader.ReadByte();
                SKAlphaType alphaType = (SKAlphaType)reader.ReadByte();

                var bmpInfo = new SKImageInfo(width, height, colorType, alphaType);
                SKBitmap bitmap = new SKBitmap(bmpInfo);

                byte* pixelData = (byte*)bitmap.GetPixels();
                for (int y = 0; y < height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(
                        reader.ReadBytes((int)(bmpInfo.RowBytes)), 0, (IntPtr)pixelData, (int)(bmpInfo.RowBytes));
                    pixelData += bmpInfo.RowBytes;
                }

                return bitmap;
            }
        }

        /// <summary>
        /// Pairs an SKBitmap with its share count and the lock that guards its pixels. The count
        /// starts at 1, Increment raises it, and Dispose lowers it and frees the bitmap at zero.
        /// </summary>
        private class RefCountedSKBitmap : IDisposable
        {
            private int _count;

            public SKBitmap Bitmap { get; }

            /// <summary>
            /// Recursion is allowed because callers holding the write lock, such as Clone,
            /// ApplyImageMask, ApplySMask and the outer Dispose, call Increment or Dispose, which
            /// take the read lock again.
            /// </summary>
            public ReaderWriterLockSlim SKBitmapSync { get; } =
                new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            public RefCountedSKBitmap(SKBitmap pBitmap)
            {
                this.Bitmap = pBitmap;
                this._count = 1;
            }

            public void Increment()
            {
                this.SKBitmapSync.EnterReadLock();
                try
                {
                    ++this._count;
                }
                finally
                {
                    this.SKBitmapSync.ExitReadLock();
                }
            }

            public void Dispose()
            {
                this.SKBitmapSync.EnterReadLock();
                try
                {
                    --this._count;
                    // Any remaining owner keeps the bitmap alive; only the call that brings the
                    // count to zero disposes it.
                    if (this._count != 0)
                        return;
                    SKBitmap bitmap = this.Bitmap;
                    if (bitmap == null)
                        return;
                    bitmap.Dispose();
                }
                finally
                {
                    this.SKBitmapSync.ExitReadLock();
                }
            }
        }
    }
}
