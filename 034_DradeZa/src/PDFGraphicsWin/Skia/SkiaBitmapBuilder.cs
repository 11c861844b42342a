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

namespace DradeZa.PDFGraphicsWin.Skia
{
	/// <summary>
	/// Builds a drawable bitmap from image stream data. Large images may be split into stripes or
	/// swapped to disk, and masks are applied when present. The result is read from Bitmap once a
	/// Build or GetImage call returns.
	/// </summary>
	public class SkiaBitmapBuilder : IRenderableBitmapBuilder
	{
        public IRenderableBitmap Bitmap { get { return _bitmap; } }           //The built bitmap   

        private IRenderableBitmapSk _bitmap;                        //Where to put the built bitmap when we're done  
        PDFGraphicsFactorySkia _graphicsFactory = PDFGraphicsFactorySkia.Instance;

        private readonly IImageCache _imageCache;                   //A cache of images that have already been rendered        
        private readonly ILargeBitmapDiskCache _diskCache;                //A manager class that handles swapping large images between memory and disk
        private readonly ILargeImageTracker _tracker;               //A simple class that counts large images and determines whether more are allowed
        private readonly ILargeImageDrawer _LID;                    //The drawer used to draw large images in stripes, or null if not drawing
        private readonly CancellationToken _cancel;                 //The surface's cancellation token

        //if the creator of this bitmap builder is drawing to a non-accumulative surface and allows stripes to be
        //drawn before bitmap construction is complete. This allows stripes to leave memory as they are completed.
        private bool _allowStriping;
        private bool _isMask;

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

		private void BuildBitmap(int pWidth, int pHeight, SkiaPixelFormat pFormat, bool pInterpolate, 
				MaskData pMaskData, StripeBitsHandler pLockBitsHandler)
        {
            // int multiplication; dimensions whose product exceeds int.MaxValue overflow here.
            var pixelCount = pWidth * pHeight;
            // Formats other than RGBA and RGB (grayscale, alpha mask) are counted as 1 byte per
            // pixel for the tracker.
            var bytesPerPixel = 1f;

            switch (pFormat)
            {
                // since we only ever take data as byte[], the bpp here is the number of bytes per pixel
                // for all intents and purposes
                case SkiaPixelFormat.RGBA: bytesPerPixel = 4; break;
                case SkiaPixelFormat.RGB: bytesPerPixel = 3; break;
            }

            // Striping applies only above 12,500,000 pixels (about 3536x3536) and never with a
            // mask, because masks are applied to a whole single bitmap.
            if (_allowStriping && !pMaskData.HasMask &&
                 pixelCount > 12500000
                )
			{
				// One disk cache directory is shared by all stripes of this image; the stripe
				// index selects the file inside it.
				var directory = _diskCache.IncrementCount();
				var stripe = 0;

                var stripes = StripedBitmap<IRenderableBitmapSk>.GetBitmapStripes(pWidth, pHeight, pixelCount);

                var surface = new StripedBitmapSk(stripes, pWidth, pHeight);
				foreach (var s in stripes)
				{
					var strip = new PDFBitmapSk(s.Width, s.Height, pFormat, pInterpolate);
					// Each stripe keeps its own draw points so it can be placed within the full
					// image.
					strip.ResetPoints(s.DrawPoints);

					try // to ensure that we send data to an existing striped bitmap, even if the strip processing crashes (i.e. in a malformed animation scenario)
					{
						strip.BuildNextStripeLockBits(pLockBitsHandler);
					}
					finally
					{

						// A stripe is cached to disk only when a tracker exists and refuses it as
						// another large image. With no tracker the stripe stays in memory.
						if (_tracker != null && !_tracker.LargeImageAdded(s.Width * s.Height * bytesPerPixel))
						{
							// CachingBitmapSk wraps the stripe with a file source; saving happens
							// only in SaveIfUnsaved, after a successful draw.
							s.Bitmap = new CachingBitmapSk(strip, _diskCache.GetFileSource(directory, stripe, false));
						}
						else // this shouldn't really happen, but we reserve the option in case we need to process larger than our max setting
						{
							s.Bitmap = strip;
						}

						// Runs in finally, so every stripe is given a bitmap and an early-draw
						// attempt even when decoding throws; the exception still propagates after
						// this.
						var wasDrawn = TryEarlyDraw(surface, stripe);
						// make sure cached bitmaps are removed from memory right away only if the drawing was successful
						// otherwise we risk the images not being able to be removed from memory later, or even cached if
						// the images still need to be drawn as they are referenced from a different place in memory when accessed from disk
						if (s.Bitmap is CachingBitmapSk cached && wasDrawn)
						{
							cached.SaveIfUnsaved();
						}
					}

					stripe++;
				}

				_bitmap = surface;
			}
			else
			{
				var surface = new PDFBitmapSk(pWidth, pHeight, pFormat, pInterpolate);
				// Pixels must be filled before ApplyMasks, which changes the same memory.
				surface.BuildNextStripeLockBits(pLockBitsHandler); // call this before applying masks, since application can destroy memory otherwise

                if (pMaskData.HasMask)
				{
					ApplyMasks(surface, pMaskData);
				}

				// Unstriped images above 4,000,000 pixels are swapped to disk when the tracker
				// refuses them; smaller images always stay in memory.
				if (pixelCount > 4000000 && _tracker != null && !_tracker.LargeImageAdded(pWidth * pHeight * bytesPerPixel))
				{
					var directory = _diskCache.IncrementCount();
					var cachingBitmap = new CachingBitmapSk(surface, _diskCache.GetFileSource(directory, 0, false));

					_bitmap = cachingBitmap;
				}
				else
				{
					_bitmap = surface;
				}
			}
		}

		/// <summary>
		/// Draws stripe pIndex right away through the large image drawer. Returns true only if the
		/// drawer drew it and no cancellation was seen before or after that draw.
		/// </summary>
		bool TryEarlyDraw(IRenderableBitmap pBitmap, int pIndex)
        {
	        if (_cancel.IsCancellationRequested)
	        {
		        return false;
	        }

	        if (_LID != null && _LID.DrawLid(pBitmap, pIndex))
	        {
		        if (_cancel.IsCancellationRequested) // extra safety check before drawing
		        {
			        return false;
		        }

		        _LID.ProgressUpdateDraw(_LID.DrawProgress, true);
		        return true;
	        }

	        return false;
        }

		private unsafe void BuildImage(Stream pStream, IColorConverter pConverter, MaskData pMaskData, int pWidth, int pHeight, bool pInterpolate)
        {
            // Alpha is forced on so a soft mask always has an alpha channel to write into.
            pConverter.ForceIncludeAlphaChannel(); //We always force this here to ensure consistent support for soft masks

            //We've confirmed this can't be an indexed image, so we don't need to worry about matching color spaces
            //or getting a lookup table from an indexed color space
            int[] palette  = null;
            if (pConverter.OutputFormat == PDFPixelFormat.Format8bppIndexed)
            {
                palette = PDFBitmapSk.BuildPaletteArray(pConverter.OutputFormat);
                pConverter.FillPaletteEntries(palette);
            }

            var pFormat = PDFBitmapSk.ConvertPixelFormatToSkia(pConverter.OutputFormat, palette);

            //If we end up with 8 bpp indexed, but Skia doesn't support it, we create a special
            //wrapper converter that will force expansion to 32bpp ARGB support so we don't have to encode
            //the processing code for both paths, which is more difficult here
            if (pConverter.OutputFormat == PDFPixelFormat.Format8bppIndexed && pFormat != SkiaPixelFormat.Grayscale) // an indexed palette Skia cannot hold comes back as RGBA here
            {
                // The wrapper expands indexed pixels through the palette, so BuildBitmap only ever
                // sees a format Skia supports.
                pConverter = new IndexedExpanderColorConverter(pConverter, palette);
            }

            //Create a decoder for the image stream.
            //We need it to decode the image stream data into the device independent format
            var decoder = new ComponentStreamDecoder(pStream, pConverter, pWidth);

            BuildBitmap(pWidth, pHeight, pFormat, pInterpolate, pMaskData, 
                (dataPtr, imgStride, imgHeight) =>
                { 
                    decoder.Decode((byte*)dataPtr, pWidth, imgHeight, imgStride);
                });
			
        }

        private unsafe void BuildImageIndexed(Stream pStream, IColorConverter pConverter, MaskData pMaskData,
			int pWidth, int pHeight, int pBitsPerComponent, byte[] pLookup, bool pInterpolateImage)
        {
            int[] palette = PDFBitmapSk.BuildPaletteArray(PDFPixelFormat.Format8bppIndexed);
            pConverter.FillPaletteEntries(palette, pLookup);

            IComponentStreamDecoder decoder;
            SkiaPixelFormat pixelFormat;

            //Convert the input data to the appropriate bitmap format.
            if (PDFBitmap.IsGrayScale(PDFPixelFormat.Format8bppIndexed, palette))
            {
                decoder = new Indexed8bppComponentStreamDecoder(pStream, pBitsPerComponent, pWidth);
                pixelFormat = SkiaPixelFormat.Grayscale;
            }
            else
            {
                decoder = new Indexed8bppTo32bppComponentStreamDecoder(pStream, pBitsPerComponent, pWidth, palette);
                pixelFormat = SkiaPixelFormat.RGBA;
            }

            BuildBitmap(pWidth, pHeight, pixelFormat, pInterpolateImage, pMaskData,
                (dataPtr, imgStride, imgHeight) =>
                {
                    decoder.Decode((byte*)dataPtr, pWidth, imgHeight, imgStride);
                });
        }

		/// <summary>
		/// Takes a PDF image stream and creates an internal bitmap to represent the image in memory
		/// </summary>
		/// <param name="pStream">The PDF image stream</param>
		/// <param name="pMaskData">Class containing all information about any masks that may be applied to the image stream</param>
		/// <param name="pInverted">Whether or not the image should have decode [1 0]</param>
		/// <param name="pWidth">The width of the image</param>
		/// <param name="pHeight">The height of the image</param>
		/// <param name="pInterpolate">Whether or not to blur the image when it is stretched</param>
		public unsafe void BuildMonoImage(Stream pStream, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate)
        {
            // external masks don't really make sense for mono images
            _allowStriping = _allowStriping && !pMaskData.HasMask;

            var pOffColor = BBColor.Black;
            var pOnColor = BBColor.White;
            BBColor? maskColor = null;

            var format = SkiaPixelFormat.Grayscale;
            var onValue = 1;

            if (pMaskData.ColorMask != null)
            {
                // Index 0 is the colour for bit 0 (black) and index 1 the colour for bit 1
                // (white). A colour-key entry that matches a bit's value, after inversion, makes
                // that colour transparent.
                var colors = new[] { pOffColor, pOnColor };

                if (pInverted)
                {
                    if (pMaskData.ColorMask[0] == 1)
                    {
                        colors[0] = BBColor.Transparent;
                    }

                    if (pMaskData.ColorMask[1] == 0)
                    {
                        colors[1] = BBColor.Transparent;
                    }
                }
                else
                {
                    if (pMaskData.ColorMask[0] == 0)
                    {
                        colors[0] = BBColor.Transparent;
                    }

                    if (pMaskData.ColorMask[1] == 1)
                    {
                        colors[1] = BBColor.Transparent;
                    }
                }

                if (colors[0] == BBColor.Transparent || colors[1] == BBColor.Transparent)
                {
                    format = SkiaPixelFormat.AlphaMask;
                }

                if (colors[0] == BBColor.Transparent && colors[1] == BBColor.Transparent) // entire mask is clear
                {
                    // Both values are keyed out, so nothing is built and Bitmap stays as it was.
                    return;
                }

                if (colors[0] == BBColor.Transparent) // color 0 is clear
                {
                    // skia writes everything opaque by default. If we only have
                    // one maskcolor, we'll just set that as the mask color once the surface is done							
                    maskColor = colors[1];
                    // onValue is the source bit, after inversion, that becomes 255; every other
                    // bit becomes 0.
                    onValue = 1;
                }
                else if (colors[1] == BBColor.Transparent) // color 1 is clear
                {
                    // skia writes everything opaque by default. If we only have
                    // one maskcolor, we'll just set that as the mask color once the surface is done								
                    maskColor = colors[0];
                    onValue = 0;
                }
            }

            // Bytes per source row, rounded up: width 10 gives 2 bytes, 6 bits of which are
            // padding.
            var columnBytes = (pWidth / 8 + (pWidth % 8 != 0 ? 1 : 0));

            BuildBitmap(pWidth, pHeight, format, pInterpolate, pMaskData, (dataPtr, imgStride, imgHeight) =>
            {
                var buffer = (byte*)dataPtr;
                var line = new byte[columnBytes];

				// note: this code assumes 8 pixels per byte. Since it processes a whole byte at a time, 
				// we'll need to make another check for remaining pixels if pixels per byte ever
				// becomes greater than 8

				for (var rowIndex = 0; rowIndex < imgHeight; rowIndex++)
				{
					AImageStream.ReadImageLine(pStream, line);
					var bufferRow = buffer + rowIndex * imgStride;

					if (pInverted)
					{
						var columnIndex = 0;
						for (int byteColumn = 0; byteColumn < columnBytes; byteColumn++)
						{
							var columnData = (byte)~line[byteColumn];
							// The bit loop stops at pWidth, so padding bits in the last byte never
							// reach the row.
							for (var bit = 0; bit < 8 && columnIndex < pWidth; columnIndex++, bit++)
							{
								var next = byteColumn * 8 + bit;
								// The most significant bit is the leftmost pixel; next equals
								// columnIndex because each full byte adds 8.
								bufferRow[next] = (byte)(((columnData & 0b10000000) >> 7) == onValue ? 255 : 0);
								columnData <<= 1;
							}
						}
					}
					else
					{
						var columnIndex = 0;
						for (int byteColumn = 0; byteColumn < columnBytes; byteColumn++)
						{
							var columnData = line[byteColumn];
							for (var bit = 0; bit < 8 && columnIndex < pWidth; columnIndex++, bit++)
							{
								var next = byteColumn * 8 + bit;
								bufferRow[next] = (byte)(((columnData & 0b10000000) >> 7) == onValue ? 255 : 0);
								columnData <<= 1;
							}
						}
					}
				}
			});

			// Bitmap is read here, so it must be set by BuildBitmap above; the early return for a
			// fully clear mask skips this.
			if (maskColor.HasValue)
			{
				Bitmap.SetImageMaskColor(maskColor.Value, false);
			}
		}

        /// <summary>
        /// Takes a PDF image mask stream and creates an internal bitmap to represent the image in memory
        /// </summary>
        /// <param name="pStream">The PDF image mask stream</param>
        /// <param name="pMaskData">Class containing all information about any masks that may be applied to the image stream (probably unused for image masks)</param>
        /// <param name="pInverted">Whether or not the image should have decode [1 0]</param>
        /// <param name="pWidth">The width of the image mask</param>
        /// <param name="pHeight">The height of the image maks</param>
        /// <param name="pInterpolate">Whether or not to blur the image mask when it is stretched</param>
        private unsafe void BuildMonoImageMask(Stream pStream, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate)
        {
            var pixelCount = pWidth * pHeight;

            var columnBytes = (pWidth / 8 + (pWidth % 8 != 0 ? 1 : 0));

            //Always use white on black
            //Specifying the read method here means we'll write directly to memory and never return a temp array that we need to copy to the bitmap later
            var surface = PDFBitmapSk.CreateImageMask(pWidth, pHeight, pInterpolate);
            // Pixels are written straight into the bitmap memory, so no temporary row array has to
            // be copied later.
            surface.BuildNextStripeLockBits((dataPtr, imgStride, imgHeight) =>
            {
                var buffer = (byte*)dataPtr;
                var line = new byte[columnBytes];

                for (var rowIndex = 0; rowIndex < imgHeight; rowIndex++)
                {						
                    AImageStream.ReadImageLine(pStream, line);
                    var bufferRow = buffer + rowIndex * imgStride;

                    if (pInverted)
                    {
                        var columnIndex = 0;
                        for (int byteColumn = 0; byteColumn < columnBytes; byteColumn++)
                        {
                            var columnData = (byte)~line[byteColumn];
                            for (var bit = 0; bit < 8 && columnIndex < pWidth; columnIndex++, bit++)
                            {
                                var next = byteColumn * 8 + bit;
                                // Set bits become 0 and clear bits 255, so this output is the
                                // reverse of what pInverted alone would suggest.
                                bufferRow[next] = (byte)(((columnData & 0b10000000) > 0) ? (byte)0 : (byte)255);
                                columnData <<= 1;
                            }
                        }
                    }
                    else
                    {
                        var columnIndex = 0;
                        for (int byteColumn = 0; byteColumn < columnBytes; byteColumn++)
                        {
                            var columnData = line[byteColumn];
                            for (var bit = 0; bit < 8 && columnIndex < pWidth; columnIndex++, bit++)
                            {
                                var next = byteColumn * 8 + bit;
                                bufferRow[next] = (byte)(((columnData & 0b10000000) > 0) ? (byte)0 : (byte)255);
                                columnData <<= 1;
                            }
                        }
                    }
                }
            });

            if (pMaskData.HasMask)
            {
                ApplyMasks(surface, pMaskData);
            }

            // Unlike BuildBitmap, the tracker is given the plain pixel count, which here is one
            // byte per pixel.
            if (pixelCount > 4000000 && _tracker != null && !_tracker.LargeImageAdded(pixelCount))
            {
                var directory = _diskCache.IncrementCount();
                var cachingBitmap = new CachingBitmapSk(surface, _diskCache.GetFileSource(directory, 0, false));
                _bitmap = cachingBitmap;
            }
            else
            {
                _bitmap = surface;
            }
        }

		/// <summary>
		/// Applies a mask to the generated memory bitmap. There are three different types
		/// of mask that can be present in PDF images, and only one mask is applied here.
		/// </summary>
		/// <param name="pdfBmp">The original image bitmap</param>
		/// <param name="maskData">Information about the masks that may be applied</param>
		private void ApplyMasks(PDFBitmapSk pdfBmp, MaskData maskData)
        {
            // Mask failures are reported silently so the image is still shown without its mask. A
            // soft mask takes priority, so only one mask is applied.
            try
            {
                if (maskData.SMask != null)
                {
                    ApplySMask(pdfBmp, maskData.SMask, maskData.MatteColor ?? BBColor.White);
                }
                else if (maskData.ImageMask != null)
                {
                    ApplyImageMask(pdfBmp, maskData.ImageMask);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }
        }

        /// <summary>
        /// Replaces the alpha channel of the image bitmap with the alpha channel of 
        /// of an image built from a image mask. Any pixels matching the image mask's
        /// draw value are made transparent.  
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="maskSource"></param>
        private void ApplyImageMask(PDFBitmapSk pdfBmp, IBitmapSource maskSource)
        {
            // Built with _isMask set, no cache, no drawer and striping off, so the mask is a
            // single bitmap that can be combined with the image.
            var maskBuilder = new SkiaBitmapBuilder(null, _diskCache, _tracker, null,
                CancellationToken.None, false, true);
            maskSource.GetImage(maskBuilder);

            var maskBmp = maskBuilder.Bitmap;
            if (maskBmp is PDFBitmapSk)
            {
                var maskPdfBmp = maskBmp as PDFBitmapSk;
                pdfBmp.ApplyImageMask(maskPdfBmp);
                // Only the in-memory mask is disposed here; the cached one is released through the
                // using block.
                maskBmp.Dispose();
            }
            else if (maskBmp is CachingBitmapSk)
            {
                using (var uncachedMaskPdfBmp = (maskBmp as CachingBitmapSk).GetUncachedBitmap())
                {
                    pdfBmp.ApplyImageMask(uncachedMaskPdfBmp.Bitmap);
                }
            }

        }

        /// <summary>
        /// Replaces the alpha channel of the image bitmap with the grayscale intensity
        /// of an image built from an soft mask.
        /// </summary>
        /// <param name="pdfBmp"></param>
        /// <param name="sMaskSource"></param>
        /// <param name="matteColor"></param>
        private void ApplySMask(PDFBitmapSk pdfBmp, IBitmapSource sMaskSource, BBColor matteColor)
        {
            // Soft masks go through the image cache because several images can share one; the
            // cached bitmap is not disposed here.
            var sMaskBmp = _imageCache?.GetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory);

            if (sMaskBmp == null)
            {
                var smaskBuilder = new SkiaBitmapBuilder(_imageCache, _diskCache, _tracker, null, 
                    CancellationToken.None, false, false);
                sMaskSource.GetImage(smaskBuilder);
                sMaskBmp = smaskBuilder.Bitmap;
                _imageCache?.SetCachedBitmap(sMaskSource.Document, sMaskSource.StreamPtr, _graphicsFactory, sMaskBmp);
            }


            if (sMaskBmp != null)
            {
                if (sMaskBmp is PDFBitmapSk)
                {
                    var maskPdfBmp = sMaskBmp as PDFBitmapSk;
                    pdfBmp.ApplySMask(maskPdfBmp);

                }
                else if (sMaskBmp is CachingBitmapSk)
                {
                    using (var uncachedSMaskPdfBmp = (sMaskBmp as CachingBitmapSk).GetUncachedBitmap())
                    {
                        var uncachedSMaskBmp = uncachedSMaskPdfBmp.Bitmap;

                        pdfBmp.ApplySMask(uncachedSMaskBmp);
                    }
                }
            }
        }

        /// <summary>
        /// Turns raw image stream data for an image into an internal image surface representation. 
        /// Depending on the colorspace, bits per component and image type of the image stream, either 
        /// indexed, mono, or full color paths are used.  
        /// </summary>
        /// <param name="imageStream">The PDF stream including the image content</param>
        /// <param name="colorspace">The colorspace of the image</param>
        /// <param name="interpolator">Used to control decoding values and act as an interface to the input image data</param>
        /// <param name="maskData">Class containing all information about any masks that may be applied to the image stream</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="interpolate">Whether to blur the image when it is being scaled</param>
        /// <param name="imageMask">Whether or not the image is an image mask (mandatory alpha mask)</param>
        public void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData, int width, int height, bool interpolate, bool imageMask)
        {
            if (colorspace is Indexed)
            {
                var indexed = colorspace as Indexed;
                var decodeArray = interpolator.DecodeArray;
                if(decodeArray != null && decodeArray.Length == 2)
                {
                    var min = decodeArray[0];
                    var max = decodeArray[1];
                    // Decode [1 0] or [255 0] means inverted indices, handled by reversing the
                    // lookup table. Note this changes the colour space object itself.
                    if(min == 1F || min == 255)
                    {
                        if (max == 0)
                        {
                            indexed.RevserseLookupTable();
                        }
                    }

                }
                
                var lookup = indexed.LookupTable;
                colorspace = indexed.AlternateColorSpace;
                // After substituting the base colour space, the decode array is reset to its
                // default, since the original applied to indices.
                interpolator = new ComponentInterpolator(colorspace.DEFAULT_DECODE_ARRAY, interpolator.BitsPerComponent,
                    colorspace.ComponentCount, colorspace.CanBeSimple);

                var converter = colorspace.GetConverter(interpolator, maskData);
                BuildImageIndexed(imageStream, converter, maskData, width, height, interpolator.BitsPerComponent, lookup, interpolate);
            }
            else
            {
                var converter = colorspace.GetConverter(interpolator, maskData);
                if (converter.ColorSpace is DeviceGray && converter.InputBitsPerComponent == 1)
                {
                    // A decode value of 0 at input 0 means the normal order; any other value means
                    // inverted.
                    var setColor = AColorSpace.NormalizedComponentToByte(interpolator.Interpolate(0, 0)) != 0; //denormalize for legacy reasons
                    if (imageMask)  // inverted per the spec, pulled from pdf.js: https://github.com/mozilla/pdf.js/blob/3dc8bd239dbaf58df4a7ff122e93b8f308dfcd6a/src/core/evaluator.js#L585
                    {
                        BuildMonoImageMask(imageStream, maskData, setColor, width, height, interpolate);
                    }
                    else if (_isMask) // inverted per the spec, pulled from pdf.js: https://github.com/mozilla/pdf.js/blob/3dc8bd239dbaf58df4a7ff122e93b8f308dfcd6a/src/core/evaluator.js#L500						
                    {
                        // When the image is used as a mask, the polarity is the reverse of the
                        // image mask case.
                        BuildMonoImageMask(imageStream, maskData, !setColor, width, height, interpolate);
                    }
                    else // assume non-mask data and pass in the area to draw data for onto
                    {
                        BuildMonoImage(imageStream, maskData, setColor, width, height, interpolate);
                    }
                }
                else
                {
                    BuildImage(imageStream, converter, maskData, width, height, interpolate);
                }
            }
		}
	}
}
