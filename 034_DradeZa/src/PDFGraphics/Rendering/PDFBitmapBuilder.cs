/*
 * Builds a PDFBitmap from a PDF image sample stream and then applies that image's masks to it.
 * GetImage chooses one of three builders. Indexed color spaces go to a palette bitmap filled from
 * the lookup table, 1-bit DeviceGray goes to a direct 1bpp copy, and everything else goes through
 * a converter and component decoder. Each builder pins the bitmap's byte array while it decodes
 * into it. Each builder then stores the result in Bitmap before calling ApplyMasks, because the
 * mask steps read and may replace Bitmap.
 */
using System.IO;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters;


namespace DradeZa.PDFGraphics.Rendering
{
    public class PDFBitmapBuilder : IPDFBitmapBuilder, IBitmapBuilder
    {
        #region Properties (1)
        /// <summary>
        /// Holds the most recent result. ApplySMask can swap it for the bitmap returned by
        /// PDFBitmap.ApplySMask.
        /// </summary>
        public PDFBitmap Bitmap { get; private set; }

        #endregion Properties

        #region Methods (7)

        public void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData,
            int width, int height, bool interpolate, bool imageMask)
        {
            // For Indexed images the samples are palette indices. The decode array is therefore
            // handled by reordering the lookup table, and conversion runs in the alternate color
            // space.
            if (colorspace is Indexed)
            {
                var indexed = colorspace as Indexed;
                var decode = interpolator.DecodeArray;
                if (decode != null && decode.Length == 2)
                {
                    var min = decode[0];
                    var max = decode[1];
                    // A decode array of [1 0] or [255 0] maps index values in descending order, so
                    // the table is reversed once to match. Any other pair leaves it unchanged.
                    if (min == 1 || min == 255)
                    {
                        if (max == 0) indexed.RevserseLookupTable();
                    }
                }

                var lookup = indexed.LookupTable;
                colorspace = indexed.AlternateColorSpace;

                // The rebuilt interpolator keeps the sample bit depth but takes the alternate
                // space's default decode array and component count. The converter uses it to fill
                // palette entries from the lookup table.
                interpolator = new ComponentInterpolator(colorspace.DEFAULT_DECODE_ARRAY, interpolator.BitsPerComponent,
                    colorspace.ComponentCount, colorspace.CanBeSimple);
                var converter = colorspace.GetConverter(interpolator, maskData, false);
                BuildImageIndexed(imageStream, converter, maskData, width, height, interpolator.BitsPerComponent, lookup, interpolate,
                    imageMask);
            }
            else
            {
                var converter = colorspace.GetConverter(interpolator, maskData, false);
                if (converter.ColorSpace is DeviceGray && converter.InputBitsPerComponent == 1)
                {
                    // If Interpolate(0, 0) converts to a nonzero byte, the 1-bit data is flipped
                    // while copying. This covers, for example, a [1 0] decode array.
                    var iMask = AColorSpace.NormalizedComponentToByte(interpolator.Interpolate(0, 0)) != 0;
                    BuildMonoImage(imageStream, converter, maskData, iMask, width, height, interpolate, imageMask);
                }
                else
                {
                    BuildImage(imageStream, converter, maskData, width, height, interpolate, imageMask);
                }
            }
        }

        /// <summary>
        /// Allocates a bitmap in the converter's output format. The decoder writes pWidth by
        /// pHeight pixels row by row, stepping by Stride.
        /// </summary>
        public unsafe void BuildImage(Stream pStream, IColorConverter pConverter, MaskData pMaskData, int pWidth, int pHeight, bool pInterpolate, bool pImageMask)
        {
            var oBitmap = new PDFBitmap(pWidth, pHeight, pConverter.OutputFormat);
            var decoder = new ComponentStreamDecoder(pStream, pConverter, pWidth);
            // Only indexed output formats carry a palette, and it must be filled before the pixels
            // are meaningful.
            if (pConverter.OutputFormat == PDFPixelFormat.Format1bppIndexed || pConverter.OutputFormat == PDFPixelFormat.Format8bppIndexed)
            {
                var paletteEntries = oBitmap.PaletteEntriesReset();
                pConverter.FillPaletteEntries(paletteEntries);
                oBitmap.PaletteEntries = paletteEntries;
            }

            // Pinning keeps the array from moving while the decoder writes through the raw
            // pointer.
            fixed(byte* data = oBitmap.GetBytes())
                decoder.Decode(data, pWidth, pHeight, oBitmap.Stride);

            Bitmap = oBitmap;
            ApplyMasks(pMaskData, pConverter);
        }

        public unsafe void BuildImageIndexed(Stream pStream, IColorConverter pConverter, MaskData pMaskData, int pWidth, int pHeight, int pBitsPerComponent,
            byte[] pLookup, bool pInterpolateImage, bool pImageMask)
        {
            // Bit depth 1 gives a 1bpp indexed bitmap. Every other depth gives an 8bpp indexed
            // bitmap, with IndexedComponentStreamDecoder reading pBitsPerComponent-bit indices.
            var pf = pBitsPerComponent == 1 ? PDFPixelFormat.Format1bppIndexed : PDFPixelFormat.Format8bppIndexed;
            var oBitmap = new PDFBitmap(pWidth, pHeight, pf);
            var paletteEntries = oBitmap.PaletteEntriesReset();
            // Each palette entry comes from the lookup table through the alternate color space
            // converter.
            pConverter.FillPaletteEntries(paletteEntries, pLookup);
            oBitmap.PaletteEntries = paletteEntries;

            var decoder = new IndexedComponentStreamDecoder(pStream, pBitsPerComponent, pWidth);
            
            fixed(byte* data = oBitmap.GetBytes())
                decoder.Decode(data, pWidth, pHeight, oBitmap.Stride);

            Bitmap = oBitmap;
            ApplyMasks(pMaskData, pConverter);
        }

        public unsafe void BuildMonoImage(Stream pStream, IColorConverter pConverter, MaskData pMaskData, bool pInverted, int pWidth, int pHeight, bool pInterpolate, bool pImageMask)
        {
            // Bytes per packed row, rounded up. For example, 10 pixels need 10 / 8 = 1 byte plus 1
            // for the remainder, giving 2.
            int width = pWidth / 8 + (pWidth % 8 != 0 ? 1 : 0);
            var oBitmap = new PDFBitmap(pWidth, pHeight, PDFPixelFormat.Format1bppIndexed);

            // For 1-bit data the color mask is done in the palette. Entry 0 is cleared when
            // ColorMask[0] is 0, and entry 1 is cleared when ColorMask[1] is 1. In the inverted
            // branch the tests swap, because each stored bit is the complement of its source bit.
            if(pMaskData.ColorMask != null)
            {
                if(pInverted)
                {
                    if (pMaskData.ColorMask[0] == 1) oBitmap.PaletteEntries[0] = 0x00FFFFFF;
                    if (pMaskData.ColorMask[1] == 0) oBitmap.PaletteEntries[1] = 0x00FFFFFF;
                }
                else
                {
                    if (pMaskData.ColorMask[0] == 0) oBitmap.PaletteEntries[0] = 0x00FFFFFF;
                    if (pMaskData.ColorMask[1] == 1) oBitmap.PaletteEntries[1] = 0x00FFFFFF;
                }
                // Marks the bitmap so the color mask is recorded as already handled.
                oBitmap.ColorMaskHasBeenApplied();
            }

            fixed (byte* oData = oBitmap.GetBytes())
            {
                // One row buffer is reused for every line. Each row is read in full and then
                // copied to that row's scanline offset, so source rows need no stride padding.
                var oLine = new byte[width];
                if (pInverted)
                {
                    for (var i = 0; i < pHeight; i++)
                    {
                        AImageStream.ReadImageLine(pStream, oLine);
                        var oDest = oData + oBitmap.GetScanLinePosition(i);
                        for (var j = 0; j < width; j++)
                        {
                            // XOR with 0xFF flips all eight bits of each byte, including any
                            // padding bits in the last byte of the row.
                            oDest[j] = (byte)(oLine[j] ^ 0xFF);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < pHeight; i++)
                    {
                        AImageStream.ReadImageLine(pStream, oLine);
                        var oDest = oData + oBitmap.GetScanLinePosition(i);
                        for (var j = 0; j < width; j++)
                        {
                            oDest[j] = oLine[j];
                        }
                    }
                }
            }
            Bitmap = oBitmap;
            ApplyMasks(pMaskData, pConverter);
        }

        /// <summary>
        /// Runs in a fixed order: the converter's color-mask flag first, then the hard image mask,
        /// then the soft mask. Matte defaults to white when the mask data gives none.
        /// </summary>
        void ApplyMasks(MaskData maskData, IColorConverter pConverter)
        {
            if (pConverter.ColorMaskWasApplied)
            {
                Bitmap.ColorMaskHasBeenApplied();
            }

            if (maskData.ImageMask != null)
            {
                ApplyImageMask(maskData.ImageMask);
            }

            if (maskData.SMask != null)
            {
                ApplySMask(maskData.SMask, maskData.MatteColor ?? Mirilix.Core.Graphics.BBColor.White);
            }
        }

        /// <summary>
        /// Builds the mask image with a separate builder so this builder's Bitmap is not
        /// overwritten. It applies the mask only if a bitmap was produced.
        /// </summary>
        void ApplyImageMask(IBitmapSource maskSource)
        {
            var imageBuilder = new PDFBitmapBuilder();
            maskSource.GetImage(imageBuilder);
            var bitmap = imageBuilder.Bitmap;
            if (bitmap != null)
            {
                Bitmap?.ApplyImageMask(bitmap, Mirilix.Core.Graphics.BBColor.Black);
            }
        }

        /// <summary>
        /// Takes a PDFBitmap from the mask source's cache when there is one. Otherwise it builds
        /// the mask once and stores it back in the cache, so later images sharing the soft mask
        /// skip decoding.
        /// </summary>
        void ApplySMask(IBitmapSource sMaskSource, Mirilix.Core.Graphics.BBColor matteColor)
        {
            PDFBitmap sBitmap = null;
            if (sMaskSource.PDFBitmapCache != null)
            {
                if (sMaskSource.PDFBitmapCache is PDFBitmap bitmap)
                    sBitmap = bitmap;
            }
            if (sBitmap == null)
            {
                var sImageBuilder = new PDFBitmapBuilder();
                sMaskSource.GetImage(sImageBuilder);
                sBitmap = sImageBuilder.Bitmap;
                sMaskSource.PDFBitmapCache = sBitmap;
            }

            if (sBitmap != null)
            {
                //instead of ApplySMask we use this. The mask turns out to be an image mask in most cases (B&W)
                //For the slight performance hit we get much more compact rendering system.
                if (sBitmap.IsBlackAndWhite())
                {
                    Bitmap.ApplyImageMask(sBitmap, Mirilix.Core.Graphics.BBColor.White);
                }
                else
                {
                    // A non-black-and-white soft mask goes through ApplySMask with the matte
                    // color, and the bitmap it returns replaces Bitmap.
                    Bitmap = Bitmap?.ApplySMask(sBitmap, matteColor);
                }
            }
        }
        #endregion Methods
    }
}
