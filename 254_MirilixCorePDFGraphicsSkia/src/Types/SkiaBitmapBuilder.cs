/*
 * Builds Skia bitmaps from PDF image streams, with GetImage as the entry point. GetImage checks
 * the dimensions, then sends indexed color spaces to BuildImageIndexed, one-bit gray images to
 * BuildMonoImage or BuildMonoImageMask, and all other images to BuildImage. Each path creates a
 * decoder and hands BuildBitmap a callback that fills raw pixel memory. BuildBitmap either splits
 * large unmasked images into stripes, which the large-image drawer may draw early, or builds one
 * bitmap, applies its masks, and moves it to the disk cache when the tracker declines it. Masks
 * are built by child builders with striping off, and the caller reads the result through Bitmap.
 */
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters;
using Mirilix.Core.Graphics;
using System;
using System.IO;
using System.Threading;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    public class SkiaBitmapBuilder : IRenderableBitmapBuilder
    {
        /// <summary>
        /// Set by BuildBitmap or BuildMonoImageMask; it stays unchanged when BuildMonoImage returns
        /// early because both mono colors are transparent.
        /// </summary>
        private IRenderableBitmapSk _bitmap;
        private readonly IImageCache _imageCache;
        private readonly ILargeBitmapDiskCache _diskCache;
        private readonly ILargeImageTracker _tracker;
        private readonly ILargeImageDrawer _LID;
        private readonly CancellationToken _cancel;
        /// <summary>
        /// Not readonly because BuildMonoImage clears it when the image has a mask.
        /// </summary>
        private bool _allowStriping;
        /// <summary>
        /// Passed to every PDFBitmapSk and to the format conversion; in GetImage it also turns
        /// one-bit gray images into image masks with flipped polarity.
        /// </summary>
        private bool _isMask;
		/// <summary>
		/// Part of the image cache key used in ApplySMask, together with the document and stream
		/// pointer.
		/// </summary>
		private PDFGraphicsFactorySkia _graphicsFactory = PDFGraphicsFactorySkia.Instance;

		/// <summary>
		/// imageCache, tracker and lid may be null, and each use checks for that; child mask
		/// builders pass null for the cache or the drawer.
		/// </summary>
		public SkiaBitmapBuilder(IImageCache imageCache, ILargeBitmapDiskCache diskCache, ILargeImageTracker tracker, ILargeImageDrawer lid, CancellationToken cancel, bool allowStriping, bool isMask = false)
        {
            _imageCache = imageCache;
            _diskCache = diskCache;
            _tracker = tracker;
            _LID = lid;
            _allowStriping = allowStriping;
            _cancel = cancel;
            _isMask = isMask;
        }


        #region IBitmapBuilder Members

        /// <summary>
        /// Null until a build method has run through GetImage.
        /// </summary>
        public IRenderableBitmap Bitmap { get { return _bitmap; } }

        /// <summary>
        /// pLockBitsHandler receives a pixel pointer, a row stride and a row count, and fills those
        /// rows. It is called once per stripe, or once for the whole bitmap, so it must keep
        /// reading the stream from where the last call stopped.
        /// </summary>
        private void BuildBitmap(int pWidth, int pHeight, SkiaPixelFormat pFormat, bool pInterpolate, MaskData pMaskData, StripeBitsHandler pLockBitsHandler)
        {
            // Total pixel count; GetImage has already rejected products above int.MaxValue, so
            // this cannot overflow.
            int stripePixels = pWidth * pHeight;

            // Per-pixel size reported to the tracker; formats not listed keep the factor 1.
            float pixelByteFactor = 1;
            switch (pFormat)
            {
                case SkiaPixelFormat.RGBA:
                    pixelByteFactor = 3.0f;
                    break;
                case SkiaPixelFormat.RGB:
                    pixelByteFactor = 4.0f;
                    break;
            }

            // split into stripes only when allowed, without mask and for large bitmaps
            if (_allowStriping &&
                !pMaskData.HasMask &&  // disable striping when mask is present until multiple stripes can apply them
                stripePixels > 12500000)
            {
                // One disk-cache key is shared by every stripe, and the stripe index tells their
                // cache files apart. Striping needs more than 12,500,000 pixels: 5000x3000
                // (15,000,000) is striped, 4000x3000 (12,000,000) is not.
                int cacheKey = _diskCache.IncrementCount();

                int stripeIndex = 0;
                var stripes = StripedBitmap<IRenderableBitmapSk>.GetBitmapStripes(pWidth, pHeight, stripePixels);
                // Created before any stripe has a bitmap, so TryEarlyDraw can draw the stripes
                // that are already filled while later ones are still decoding.
                StripedBitmapSk masterBitmap = new StripedBitmapSk(stripes, pWidth, pHeight);

                foreach (Stripe<IRenderableBitmapSk> stripe in stripes)
                {
                    // Each stripe gets its own bitmap sized to the stripe, and ResetPoints places
                    // it within the full image.
                    PDFBitmapSk stripeBitmap = new PDFBitmapSk(stripe.Width, stripe.Height, pFormat, pInterpolate, _isMask);
                    stripeBitmap.ResetPoints(stripe.DrawPoints);
                    bool drew = false;

                    // The finally block runs even if decoding throws, so the stripe still gets a
                    // bitmap and an early draw is tried before the exception propagates.
                    try
                    {
                        stripeBitmap.BuildNextStripeLockBits(pLockBitsHandler);
                        stripeBitmap.StartMips();
                    }
                    finally
                    {
                        // With no tracker, every stripe stays in memory; a false answer from
                        // LargeImageAdded sends the stripe to the disk cache.
                        if (_tracker != null &&  // no tracker, no large bitmap checking
                            _tracker.LargeImageAdded(stripe.Width * stripe.Height * pixelByteFactor) == false) // use disk cache instead of memory
                        {
                            stripe.Bitmap = new CachingBitmapSk(stripeBitmap, _diskCache.GetFileSource(cacheKey, stripeIndex));
                        }
                        else
                        {
                            stripe.Bitmap = stripeBitmap;
                        }

                        // The early draw comes before Save so the cached stripe knows whether it
                        // has already been drawn.
                        drew = TryEarlyDraw(masterBitmap, stripeIndex);

                        var cachingStripe = stripe.Bitmap as CachingBitmapSk;
                        if (cachingStripe != null)
                            cachingStripe.Save(drew);
                    }

                    stripeIndex++;
                }

                _bitmap = masterBitmap;
            }
            else // otherwise, don't split into stripes
            {
                // Masks are applied before any caching decision, so a cached copy already contains
                // them.
                PDFBitmapSk bmp = new PDFBitmapSk(pWidth, pHeight, pFormat, pInterpolate, _isMask);
                bmp.BuildNextStripeLockBits(pLockBitsHandler);
                ApplyMasks(bmp, pMaskData);

                // Only images above 4,000,000 pixels are offered to the tracker; a 2000x2000 image
                // is exactly 4,000,000 and stays in memory without asking.
                if (stripePixels > 4000000 &&
                    _tracker != null &&  // no tracker, no large bitmap checking
                    _tracker.LargeImageAdded(pWidth * pHeight * pixelByteFactor) == false) // use disk cache instead of memory
                {
					int hashcode = _diskCache.IncrementCount();
					CachingBitmapSk cachingBitmap = new CachingBitmapSk(bmp, _diskCache.GetFileSource(hashcode));
					cachingBitmap.Save();

					_bitmap = cachingBitmap;
				}
                else
                {
                    _bitmap = bmp;
                }
                // Called on the in-memory bitmap in both branches, including when it is wrapped by
                // the caching bitmap.
                bmp.StartMips();
            }
        }

        /// <summary>
        /// Returns true only when the drawer drew this stripe and no cancellation was seen either
        /// before or after the draw.
        /// </summary>
        private bool TryEarlyDraw(StripedBitmapSk stripedBitmap, int stripeIndex)
        {
            // If edit canceled, abort.
            if (_cancel.IsCancellationRequested)
                return false;

            // Try early draw.
            if (_LID != null && _LID.DrawLid(stripedBitmap, stripeIndex))
            {
                if (_cancel.IsCancellationRequested)
                    return false;
                // Progress is reported only after a successful early draw.
                _LID.ProgressUpdateDraw(_LID.DrawProgress, true);
                return true;
            }

            return false;
        }

        private unsafe void BuildImage(Stream pStream, IColorConverter pConverter, MaskData pMaskData,
            int pWidth, int pHeight, bool pInterpolate)
        {
            // Called before OutputFormat is read, because the format chosen below depends on it.
            pConverter.ForceIncludeAlphaChannel();
            int[] paletteEntries = null;
            if (pConverter.OutputFormat == PDFPixelFormat.Indexed)
            {
                // A palette is built only for indexed output and is passed to the Skia format
                // conversion.
                paletteEntries = PDFBitmapSk.BuildPaletteArray(pConverter.OutputFormat);
                pConverter.FillPaletteEntries(paletteEntries);
            }

            SkiaPixelFormat format = PDFBitmapSk.ConvertPixelFormatToSkia(pConverter.OutputFormat, paletteEntries, _isMask);
            // Overwrite converter if output format is not supported
            if (pConverter.OutputFormat == PDFPixelFormat.Indexed && format == SkiaPixelFormat.RGBA)
            {
                pConverter = new IndexedExpanderColorConverter(pConverter, paletteEntries);
            }
            
            // Created once outside the callback, so every stripe's call continues from the same
            // stream position.
            IComponentStreamDecoder decoder = new ComponentStreamDecoder(pStream, pConverter, pWidth);

            BuildBitmap(pWidth, pHeight, format, pInterpolate, pMaskData,
                (dataPtr, imgStride, imgHeight) => { decoder.Decode((byte*)dataPtr, pWidth, imgHeight, imgStride); });
        }

        /// <summary>
        /// The palette is always filled from pLookup. A grayscale palette decodes to 8-bit gray;
        /// any other palette is expanded into 32-bit RGBA.
        /// </summary>
        private unsafe void BuildImageIndexed(Stream pStream, IColorConverter pConverter, MaskData pMaskData,
            int pWidth, int pHeight, int pBitsPerComponent, byte[] pLookup, bool pInterpolateImage)
        {
            int[] paletteEntries = PDFBitmapSk.BuildPaletteArray(PDFPixelFormat.Indexed);
            pConverter.FillPaletteEntries(paletteEntries, pLookup);

            IComponentStreamDecoder decoder;
            SkiaPixelFormat format;

            if (PDFBitmap.IsGrayScale(PDFPixelFormat.Indexed, paletteEntries) == true)
            {
                decoder = new Indexed8bppComponentStreamDecoder(pStream, pBitsPerComponent, pWidth);
                format = SkiaPixelFormat.Grayscale;
            }
            else
            {
                decoder = new Indexed8bppTo32bppComponentStreamDecoder(pStream, pBitsPerComponent, pWidth, paletteEntries);
                format = SkiaPixelFormat.RGBA;
            }

            BuildBitmap(pWidth, pHeight, format, pInterpolateImage, pMaskData,
                (dataPtr, imgStride, imgHeight) =>
                {
                    decoder.Decode((byte*)dataPtr, pWidth, imgHeight, imgStride);
                });

        }

        /// <summary>
        /// Turns packed 1-bit rows into one byte per pixel (0xFF or 0x00). With a color mask, the
        /// output becomes an alpha mask tinted by matteColor.
        /// </summary>
        public unsafe void BuildMonoImage(Stream pStream, MaskData pMaskData, bool pInverted,
                                          int pWidth, int pHeight, bool pInterpolate)
        {
            // MonBitmaps don't yet support mask rendering, so disable striping until they do (this is only for back-compat with C# builder)
            _allowStriping = _allowStriping && !pMaskData.HasMask;

            var strongBlack = BBColor.Black;
            var strongWhite = BBColor.White;
            var transparent = BBColor.Transparent;
            SkiaPixelFormat format = SkiaPixelFormat.Grayscale;
            // The bit value that becomes 0xFF in the output.
            int onValue = 1;
            BBColor? matteColor = null;

            // we are not supporting anything other than alpha mask rendering right now
            // actual mask objects (no coloring) are handled with the other overloaded BuildMonoImage
            if (pMaskData.ColorMask != null)
            {
                format = SkiaPixelFormat.AlphaMask;

                // Index 0 holds the color for bit 0 and index 1 the color for bit 1. Each color
                // becomes transparent when ColorMask selects it, with the test reversed for
                // inverted images. For example, a non-inverted image with ColorMask [0,0] makes
                // bit 0 transparent, so matteColor is white and onValue is 1.
                BBColor[] colorMaskChoices = { strongBlack, strongWhite };
                if (pInverted)
                {
                    if (pMaskData.ColorMask[0] == 1)
                        colorMaskChoices[0] = transparent;
                    if (pMaskData.ColorMask[1] == 0)
                        colorMaskChoices[1] = transparent;
                }
                else
                {
                    if (pMaskData.ColorMask[0] == 0)
                        colorMaskChoices[0] = transparent;
                    if (pMaskData.ColorMask[1] == 1)
                        colorMaskChoices[1] = transparent;
                }

                // Both colors are masked, so nothing is built; when neither is masked, matteColor
                // stays null and onValue stays 1.
                if (colorMaskChoices[0] == transparent &&
                    colorMaskChoices[1] == transparent)
                {
                    return;
                }
                else if (colorMaskChoices[0] == transparent)
                {
                    matteColor = colorMaskChoices[1];
                    onValue = 1;
                }
                else if (colorMaskChoices[1] == transparent)
                {
                    matteColor = colorMaskChoices[0];
                    onValue = 0;
                }
            }

            // Bytes per packed row, rounded up: a width of 10 needs 2 bytes.
            int columnBytes = pWidth / 8 + (pWidth % 8 == 0 ? 0 : 1);

            BuildBitmap(pWidth, pHeight, format, pInterpolate, pMaskData,
                (dataPtr, imgStride, imgHeight) =>
                {
                    byte* dataDepth1 = (byte*)dataPtr;
                    // Allocated once per callback call, so once per stripe.
                    var monochromeLineBuffer = new byte[columnBytes];

                    for (int y = 0; y < imgHeight; y++)
                    {
                        AImageStream.ReadImageLine(pStream, monochromeLineBuffer);

                        byte* dataBytePtr = dataDepth1 + y * imgStride;

                        if (pInverted)
                        {
                            int x = 0;
                            for (int column = 0; column < columnBytes; column++)
                            {
                                // XOR with 0xff flips every bit of inverted images before testing.
                                var lineByte = (byte)(monochromeLineBuffer[column] ^ 0xff);

                                // The x bound stops at pWidth, so padding bits in the last byte
                                // are skipped; index always equals x.
                                for (int bit = 0; bit < 8 && x < pWidth; x++, bit++)
                                {
                                    int index = (column * 8) + bit;
                                    // Bits are read from the most significant bit first, and the
                                    // byte is shifted left after each pixel.
                                    dataBytePtr[index] = (byte)((lineByte & 0x80) >> 7 == onValue ? 0xFF : 0x0);
                                    lineByte <<= 1;
                                }
                            }
                        }
                        else
                        {
                            int x = 0;
                            for (int column = 0; column < columnBytes; column++)
                            {
                                var lineByte = (byte)monochromeLineBuffer[column];

                                for (int bit = 0; bit < 8 && x < pWidth; x++, bit++)
                                {
                                    int index = (column * 8) + bit;
                                    dataBytePtr[index] = (byte)((lineByte & 0x80) >> 7 == onValue ? 0xFF : 0x0);
                                    lineByte <<= 1;
                                }
                            }
                        }
                    }
                });

            // Applied to whatever Bitmap holds, whether striped, cached or plain.
            if (matteColor != null)
            {
                Bitmap.SetImageMaskColor((BBColor)matteColor);
            }
        }

        /// <summary>
        /// Never stripes. A set bit becomes 0x00 and a clear bit 0xFF, so with pInverted false,
        /// clear bits are opaque.
        /// </summary>
        private unsafe void BuildMonoImageMask(Stream pStream, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate)
        {
			int stripePixels = pWidth * pHeight;
            int columnBytes = pWidth / 8 + (pWidth % 8 == 0 ? 0 : 1);

            // The bitmap is created through CreateImageMask rather than a format chosen from the
            // image.
            PDFBitmapSk bmp = PDFBitmapSk.CreateImageMask(pWidth, pHeight, pInterpolate);
            bmp.BuildNextStripeLockBits(
                (dataPtr, imgStride, imgHeight) =>
                {
                    byte* dataDepth1 = (byte*)dataPtr;
                    var monochromeLineBuffer = new byte[columnBytes];

                    for (int y = 0; y < imgHeight; y++)
                    {
                        AImageStream.ReadImageLine(pStream, monochromeLineBuffer);

                        byte* dataBytePtr = dataDepth1 + y * imgStride;

                        if (pInverted)
                        {
                            int x = 0;
                            for (int column = 0; column < columnBytes; column++)
                            {
                                var lineByte = (byte)(monochromeLineBuffer[column] ^ 0xff);

                                for (int bit = 0; bit < 8 && x < pWidth; x++, bit++)
                                {
                                    int index = (column * 8) + bit;
                                    dataBytePtr[index] = (byte)((lineByte & 0x80) > 0 ? 0x0 : 0xFF);
                                    lineByte <<= 1;
                                }
                            }
                        }
                        else
                        {
                            int x = 0;
                            for (int column = 0; column < columnBytes; column++)
                            {
                                var lineByte = (byte)monochromeLineBuffer[column];

                                for (int bit = 0; bit < 8 && x < pWidth; x++, bit++)
                                {
                                    int index = (column * 8) + bit;
                                    dataBytePtr[index] = (byte)((lineByte & 0x80) > 0 ? 0x0 : 0xFF);
                                    lineByte <<= 1;
                                }
                            }
                        }
                    }
                });

            // Masks are applied before the caching decision, as in BuildBitmap.
            ApplyMasks(bmp, pMaskData);

			// no tracker, no large bitmap checking
			if (stripePixels > 4000000 &&
				_tracker != null &&  
				_tracker.LargeImageAdded(stripePixels) == false) // use disk cache instead of memory
			{	
				int hashcode = _diskCache.IncrementCount();
				CachingBitmapSk cachingBitmap = new CachingBitmapSk(bmp, _diskCache.GetFileSource(hashcode));
				cachingBitmap.Save();
				_bitmap = cachingBitmap;
			}
			else
			{
				_bitmap = bmp;
			}
			// Called on the in-memory bitmap, even when it is wrapped for caching.
			bmp.StartMips();
		}

        #region Mask accessors

        /// <summary>
        /// The image mask is applied first, then the soft mask; a missing matte color defaults to
        /// white.
        /// </summary>
        private void ApplyMasks(PDFBitmapSk pdfBmp, MaskData maskData)
        {
            if (maskData.ImageMask != null)
            {
                ApplyImageMask(pdfBmp, maskData.ImageMask);
            }
            if (maskData.SMask != null)
            {
                ApplySMask(pdfBmp, maskData.SMask, maskData.MatteColor ?? BBColor.White);
            }
        }

        private void ApplyImageMask(PDFBitmapSk pdfBmp, IBitmapSource maskSource)
        {
            // The child builder has no image cache, no drawer, no cancellation and no striping,
            // and its mask flag is set, so its result is a plain or a caching bitmap.
            SkiaBitmapBuilder maskBuilder = new SkiaBitmapBuilder(null, _diskCache, _tracker, null, CancellationToken.None, false, true);
            maskSource.GetImage(maskBuilder);
            IRenderableBitmap mask = maskBuilder.Bitmap;

            if (mask is PDFBitmapSk)
            {
                PDFBitmapSk bmp = mask as PDFBitmapSk;

                pdfBmp.ApplyImageMask(bmp);
            }
            else if (mask is CachingBitmapSk)
            {
                CachingBitmapSk bmp = mask as CachingBitmapSk;
                // The pixels are loaded only for the duration of the apply and released when the
                // using block ends.
                using (var uncachedBmp = bmp.GetUncachedBitmap(true))
                {
                    pdfBmp.ApplyImageMask(uncachedBmp.Bitmap);
                }
                // Saves the mask back to disk if loading it left it unsaved.
                if (!bmp.IsSaved)
                    bmp.Save(true);
            }
        }

        private void ApplySMask(PDFBitmapSk pdfBmp, IBitmapSource sMaskSource, BBColor matteColor)
        {
            // retrieve image from cache if there
            IRenderableBitmap maskGDI = _imageCache?.GetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory);

            // bitmap cache doesn't exist or bitmap cache doesn't have image
            if (maskGDI == null)
            {
                // Unlike the image-mask builder, this child builder gets the image cache, so
                // nested lookups can hit it.
                SkiaBitmapBuilder maskBuilder = new SkiaBitmapBuilder(
                    _imageCache, _diskCache, _tracker, null, CancellationToken.None, false, true);
                sMaskSource.GetImage(maskBuilder);
                maskGDI = maskBuilder.Bitmap;

                _imageCache?.SetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory, maskGDI);
            }

            if (maskGDI != null) // should never happen, but just in case
            {
                if (maskGDI is PDFBitmapSk)
                {
                    PDFBitmapSk bmp = maskGDI as PDFBitmapSk;
                    pdfBmp.ApplySMask(bmp);
                }
                else if (maskGDI is CachingBitmapSk)
                {
                    CachingBitmapSk bmp = maskGDI as CachingBitmapSk;
                    using (var uncachedBmp = bmp.GetUncachedBitmap(true))
                    {
                        // The uncached bitmap is cast directly to PDFBitmapSk.
                        PDFBitmapSk skiaBmp = (PDFBitmapSk)uncachedBmp.Bitmap;
                        pdfBmp.ApplySMask(skiaBmp);
                    }
                    if (!bmp.IsSaved)
                        bmp.Save(true);
                }
            }
        }
        #endregion

        #endregion

        #region IBitmapSource Members

        /// <summary>
        /// The routing decision is made here, and the result is left in Bitmap.
        /// </summary>
        public void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData,
            int width, int height, bool interpolate, bool imageMask)
        {
            // The product is computed as a long so it cannot overflow: 50000x50000 (2.5e9) throws.
            // The exception names width when width is negative, or when height is valid and width
            // >= height; otherwise it names height.
            if (width < 0 || height < 0 || (long)width * height > int.MaxValue)
                throw new ArgumentOutOfRangeException(width < 0 || (height >= 0 && width >= height) ? nameof(width) : nameof(height), "Image dimensions are out of range.");

            if (colorspace is Indexed)
            {
                Indexed indexedSpace = (Indexed)colorspace;

                float[] decodeArray = interpolator.DecodeArray;
                // A Decode array of [1,0] or [255,0] reverses the shared lookup table in place.
                if (decodeArray != null && decodeArray.Length == 2)
                {
                    float v1 = decodeArray[0];
                    float v2 = decodeArray[1];

                    if (v1 == 1 || v1 == 0xff)
                    {
                        if (v2 == 0)
                        {
                            indexedSpace.RevserseLookupTable();
                        }
                    }
                }

                byte[] pLookup = indexedSpace.LookupTable;
                colorspace = indexedSpace.AlternateColorSpace;
                // The alternate color space's default decode replaces the indexed one, keeping the
                // original bits per component.
                interpolator = new ComponentInterpolator(colorspace.DEFAULT_DECODE_ARRAY, interpolator.BitsPerComponent, colorspace.ComponentCount, colorspace.CanBeSimple);
                IColorConverter converter = colorspace.GetConverter(interpolator, maskData, true);
                BuildImageIndexed(imageStream, converter, maskData, width, height, interpolator.BitsPerComponent, pLookup, interpolate);
            }
            else
            {
                IColorConverter converter = colorspace.GetConverter(interpolator, maskData, true);
                var inputConverter = converter.ColorSpace as DeviceGray;

                if (inputConverter != null && converter.InputBitsPerComponent == 1)
                {
                    // The image counts as inverted when sample 0 decodes to a non-zero byte.
                    bool inverted = AColorSpace.NormalizedComponentToByte(interpolator.Interpolate(0, (byte)0)) != 0;

                    if (imageMask == true)
                    {
                        BuildMonoImageMask(imageStream, maskData, inverted, width, height, interpolate);
                    }
                    else if (_isMask)
                    {
                        // A mask builder flips the polarity and returns straight away.
                        BuildMonoImageMask(imageStream, maskData, !inverted, width, height, interpolate);
                        return;
                    }
                    else
                    {
                        BuildMonoImage(imageStream, maskData, inverted, width, height, interpolate);
                    }
                }
                else
                {
                    BuildImage(imageStream, converter, maskData, width, height, interpolate);
                }
            }
        }

        #endregion
    }
}
