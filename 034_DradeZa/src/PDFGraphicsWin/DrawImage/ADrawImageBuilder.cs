// ADrawImageBuilder is the GDI (System.Drawing) sibling of Skia/SkiaBitmapBuilder: the same split of the work
// (colour space converter, stream decoders, stripes, disk cache, large image tracker and drawer), building
// DrawImageTiny / StripedBitmapGDI / CachingDrawImage, which keep indexed formats and palettes as PDFBitmapBuilder
// does.
using System;
using System.IO;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Util;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Builds a GDI drawable bitmap from PDF image stream data. Large unmasked images are built in stripes,
    /// large images the tracker refuses are swapped to disk, and masks are applied when present.
    /// </summary>
    public class ADrawImageBuilder : IRenderableBitmapBuilder
    {
        public IRenderableBitmap Bitmap { get { return _bitmap; } }

        private IRenderableBitmapGDI _bitmap;
        private readonly IImageCache _imageCache;
        private readonly ILargeBitmapDiskCache _diskCache;
        private readonly ILargeImageTracker _tracker;
        private readonly ILargeImageDrawer _LID;
        private readonly CancellationToken _cancel;
        private readonly bool _allowStriping;
        private readonly bool _isMask;

        public ADrawImageBuilder(IImageCache imageCache, ILargeBitmapDiskCache diskCache, ILargeImageTracker tracker, ILargeImageDrawer lid, CancellationToken cancel, bool allowStriping, bool isMask = false)
        {
            _imageCache = imageCache;
            _diskCache = diskCache;
            _tracker = tracker;
            _LID = lid;
            _cancel = cancel;
            _allowStriping = allowStriping;
            _isMask = isMask;
        }

        /// <summary>
        /// Indexed images keep their palette (1 bpp for 1 bit per component, 8 bpp otherwise); 1-bit gray images
        /// (and image masks) are 1 bpp with a black/white palette, entry 0 being the painted one; the rest take the
        /// converter's output format.
        /// </summary>
        public unsafe void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData, int width, int height, bool interpolate, bool imageMask)
        {
            if (colorspace is Indexed indexed)
            {
                var decodeArray = interpolator.DecodeArray;
                // Decode [1 0] or [255 0] means inverted indices, handled by reversing the lookup table.
                if (decodeArray != null && decodeArray.Length == 2 && (decodeArray[0] == 1F || decodeArray[0] == 255) && decodeArray[1] == 0)
                    indexed.RevserseLookupTable();

                var lookup = indexed.LookupTable;
                var bitsPerComponent = interpolator.BitsPerComponent;
                colorspace = indexed.AlternateColorSpace;
                interpolator = new ComponentInterpolator(colorspace.DEFAULT_DECODE_ARRAY, bitsPerComponent,
                    colorspace.ComponentCount, colorspace.CanBeSimple);
                var converter = colorspace.GetConverter(interpolator, maskData);

                var format = bitsPerComponent == 1 ? PDFPixelFormat.Format1bppIndexed : PDFPixelFormat.Format8bppIndexed;
                var palette = DrawImageTiny.BuildPaletteArray(format);
                converter.FillPaletteEntries(palette, lookup);
                var decoder = new IndexedComponentStreamDecoder(imageStream, bitsPerComponent, width);
                BuildBitmap(width, height, format, palette, interpolate, maskData, converter, false,
                    (dataPtr, imgStride, imgHeight) => decoder.Decode((byte*)dataPtr, width, imgHeight, imgStride));
            }
            else
            {
                var converter = colorspace.GetConverter(interpolator, maskData);
                if (converter.ColorSpace is DeviceGray && converter.InputBitsPerComponent == 1)
                {
                    // A decode value other than 0 at input 0 means inverted bits (decode [1 0]).
                    var inverted = AColorSpace.NormalizedComponentToByte(interpolator.Interpolate(0, 0)) != 0;
                    if (_isMask && !imageMask) // a mask image not flagged ImageMask has the reverse polarity (as in SkiaBitmapBuilder)
                        inverted = !inverted;
                    BuildMonoImage(imageStream, converter, maskData, inverted, width, height, interpolate);
                }
                else
                {
                    var format = converter.OutputFormat;
                    var palette = DrawImageTiny.BuildPaletteArray(format);
                    if (palette != null)
                        converter.FillPaletteEntries(palette);
                    var decoder = new ComponentStreamDecoder(imageStream, converter, width);
                    BuildBitmap(width, height, format, palette, interpolate, maskData, converter, false,
                        (dataPtr, imgStride, imgHeight) => decoder.Decode((byte*)dataPtr, width, imgHeight, imgStride));
                }
            }
        }

        /// <summary>
        /// 1 bpp rows copied from the stream (inverted when asked); colour-key entries of the mask data make the
        /// matching palette entry transparent, as PDFBitmapBuilder does.
        /// </summary>
        private unsafe void BuildMonoImage(Stream pStream, IColorConverter pConverter, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate)
        {
            var palette = DrawImageTiny.BuildPaletteArray(PDFPixelFormat.Format1bppIndexed);
            var colorMasked = pMaskData.ColorMask != null;
            if (colorMasked)
            {
                if (pMaskData.ColorMask[0] == (pInverted ? 1 : 0)) palette[0] = 0x00FFFFFF;
                if (pMaskData.ColorMask[1] == (pInverted ? 0 : 1)) palette[1] = 0x00FFFFFF;
            }

            var columnBytes = pWidth / 8 + (pWidth % 8 != 0 ? 1 : 0);
            BuildBitmap(pWidth, pHeight, PDFPixelFormat.Format1bppIndexed, palette, pInterpolate, pMaskData, pConverter, colorMasked,
                (dataPtr, imgStride, imgHeight) =>
                {
                    var buffer = (byte*)dataPtr;
                    var line = new byte[columnBytes];
                    for (var rowIndex = 0; rowIndex < imgHeight; rowIndex++)
                    {
                        AImageStream.ReadImageLine(pStream, line);
                        var bufferRow = buffer + rowIndex * imgStride;
                        for (var j = 0; j < columnBytes; j++)
                            bufferRow[j] = pInverted ? (byte)(line[j] ^ 0xFF) : line[j];
                    }
                });
        }

        private static DrawImageTiny NewImage(int pWidth, int pHeight, PDFPixelFormat pFormat, int[] pPalette, bool pInterpolate)
        {
            var image = DrawImageTiny.CreateNew(pWidth, pHeight, pFormat, pInterpolate);
            if (pPalette != null)
                image.PaletteEntries = (int[])pPalette.Clone();
            return image;
        }

        /// <summary>
        /// Same thresholds as SkiaBitmapBuilder: stripes above StripedBitmap.STRIPING_THRESHOLD pixels when striping
        /// is allowed and there is no mask, disk caching above 4,000,000 pixels when the tracker refuses the image.
        /// </summary>
        private void BuildBitmap(int pWidth, int pHeight, PDFPixelFormat pFormat, int[] pPalette, bool pInterpolate,
            MaskData pMaskData, IColorConverter pConverter, bool pColorMasked, StripeBitsHandler pLockBitsHandler)
        {
            var pixelCount = pWidth * pHeight;
            var bytesPerPixel = pFormat == PDFPixelFormat.Format32bppArgb ? 4f : pFormat == PDFPixelFormat.Format24bppRgb ? 3f : 1f;

            if (_allowStriping && !pMaskData.HasMask && pixelCount > StripedBitmap<IRenderableBitmapGDI>.STRIPING_THRESHOLD)
            {
                var directory = _diskCache.IncrementCount();
                var stripe = 0;
                var stripes = StripedBitmap<IRenderableBitmapGDI>.GetBitmapStripes(pWidth, pHeight, pixelCount);
                var surface = new StripedBitmapGDI(stripes, pWidth, pHeight);
                foreach (var s in stripes)
                {
                    var strip = NewImage(s.Width, s.Height, pFormat, pPalette, pInterpolate);
                    strip.ResetPoints(s.DrawPoints);
                    try
                    {
                        strip.BuildNextStripeLockBits(pLockBitsHandler);
                    }
                    finally
                    {
                        // Every stripe gets a bitmap and an early-draw attempt even when decoding throws.
                        if (_tracker != null && !_tracker.LargeImageAdded(s.Width * s.Height * bytesPerPixel))
                            s.Bitmap = new CachingDrawImage(strip, _diskCache.GetFileSource(directory, stripe, pPalette != null));
                        else
                            s.Bitmap = strip;

                        var wasDrawn = TryEarlyDraw(surface, stripe);
                        if (s.Bitmap is CachingDrawImage cached && wasDrawn)
                            cached.SaveIfUnsaved();
                    }
                    stripe++;
                }
                _bitmap = surface;
            }
            else
            {
                var image = NewImage(pWidth, pHeight, pFormat, pPalette, pInterpolate);
                image.BuildNextStripeLockBits(pLockBitsHandler);
                if (pColorMasked || pConverter.ColorMaskWasApplied)
                    image.ColorMaskHasBeenApplied();
                if (pMaskData.SMask != null || pMaskData.ImageMask != null)
                    image = ApplyMasks(image, pMaskData);

                if (pixelCount > 4000000 && _tracker != null && !_tracker.LargeImageAdded(image.GetByteSize()))
                    _bitmap = new CachingDrawImage(image, _diskCache.GetFileSource(_diskCache.IncrementCount(), 0, image.PaletteEntries != null));
                else
                    _bitmap = image;
            }
        }

        /// <summary>
        /// Draws stripe pIndex right away through the large image drawer; true only if it was drawn and no
        /// cancellation was seen.
        /// </summary>
        private bool TryEarlyDraw(IRenderableBitmap pBitmap, int pIndex)
        {
            if (_cancel.IsCancellationRequested)
                return false;

            if (_LID != null && _LID.DrawLid(pBitmap, pIndex))
            {
                if (_cancel.IsCancellationRequested)
                    return false;
                _LID.ProgressUpdateDraw(_LID.DrawProgress, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the soft mask (first) or the image mask; a failure is reported silently and the image is kept
        /// without its mask.
        /// </summary>
        private DrawImageTiny ApplyMasks(DrawImageTiny pImage, MaskData pMaskData)
        {
            try
            {
                if (pMaskData.SMask != null)
                {
                    // Soft masks are shared between images, so they go through the image cache.
                    var sMask = _imageCache?.GetCachedBitmap(pMaskData.SMask.Document, pMaskData.SMask.StreamPtr, PDFGraphicsFactoryGDI.Instance);
                    if (sMask == null)
                    {
                        var builder = new ADrawImageBuilder(_imageCache, _diskCache, _tracker, null, CancellationToken.None, false);
                        pMaskData.SMask.GetImage(builder);
                        sMask = builder.Bitmap;
                        _imageCache?.SetCachedBitmap(pMaskData.SMask.Document, pMaskData.SMask.StreamPtr, PDFGraphicsFactoryGDI.Instance, sMask);
                    }
                    return ApplyAlpha(pImage, sMask, pMaskData.MatteColor ?? BBColor.White, false);
                }

                var maskBuilder = new ADrawImageBuilder(null, _diskCache, _tracker, null, CancellationToken.None, false, true);
                pMaskData.ImageMask.GetImage(maskBuilder);
                return ApplyAlpha(pImage, maskBuilder.Bitmap, BBColor.White, true);
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return pImage;
            }
        }

        /// <summary>
        /// The mask's gray level becomes the image's alpha (DrawImageTiny.ApplySMask). An image mask (1 bpp,
        /// entry 0 = where the image shows) is first given a white/black palette so it reads as opaque/clear.
        /// </summary>
        private DrawImageTiny ApplyAlpha(DrawImageTiny pImage, IRenderableBitmap pMask, BBColor pMatte, bool pImageMask)
        {
            if (pMask is CachingDrawImage cached)
            {
                using (var uncached = cached.GetUncachedBitmap())
                    return ApplyAlpha(pImage, uncached.Bitmap, pMatte, pImageMask);
            }

            if (!(pMask is DrawImageTiny mask))
                return pImage;

            if (pImageMask)
            {
                mask.InitalizeImageMaskDropColor(BBColor.White, BBColor.Black);
                var masked = pImage.ApplySMask(_tracker, mask, pMatte);
                mask.Dispose();
                return masked;
            }
            return pImage.ApplySMask(_tracker, mask, pMatte);
        }
    }
}
