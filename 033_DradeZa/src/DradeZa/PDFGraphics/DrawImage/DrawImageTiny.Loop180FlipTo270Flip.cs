using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;


namespace DradeZa.PDFGraphics.DrawImage
{
    /// <summary>
    /// Implements the internals of the general-purpose ADrawImage object by representing the
    /// image as a small array of data, expressed with a simple int in a bit array.
    /// </summary>
    public partial class DrawImageTiny : ADrawImage
    {
        #region Protected Methods

        #region Loop180Flip

        /// <summary>
        /// Draws a 180-degree image-swapped 32-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pBmpData">The bitmapdata that will be filled with the image binary data.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">X-translation of image in pixel coordinates.</param>
        /// <param name="offsetY">Y-translation of image in pixel coordinates.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop180Flip_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride,
            int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] globalSoftMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // Destination column 0 reads the last source column (width - 1 - offsetX), and each
            // later column steps one source column back, which gives the horizontal mirror. Each
            // entry is already multiplied by 4 bytes per pixel, so the inner loop adds it straight
            // to the row start.
            int curX = width - 1 - offsetX;
            for (int i = 0; i < width; i++)
                pWidthArray[i] = (int)(curX-- * xScale) * 4;

            int leftIndex;
            int index;
            int* lIdx;
            byte[] pixelData = m_oData;

            // This fast path holds only with full fill opacity, Normal blend, no dimming (-1) and
            // no soft mask. Any one of these failing sends drawing to a slower branch that calls
            // BlendPixel for every pixel.
            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSoftMask == null)
            {    //This will speed up drawing when it is totally opaque.
                // Destination rows are walked bottom to top. The source row comes from curY *
                // yScale + offsetY, so the vertical sense is set by yScale rather than by the loop
                // direction.
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    // Each destination row begins at Scan0 + curY * stride bytes and is then read
                    // as 32-bit ints, one per pixel. This assumes the target bitmap is 32 bits per
                    // pixel.
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    // The source row index is truncated toward zero before it is multiplied by
                    // m_iStride. That truncation is the nearest-neighbour pick for the row.
                    leftIndex = (int)(curY * yScale + offsetY) * m_iStride;
                    for (int curX2 = 0; curX2 < width; curX2++)
                    {
                        index = leftIndex + pWidthArray[curX2];
                        // A source alpha of 255 is copied straight through with the alpha forced
                        // to 0xFF, which skips BlendPixel. Any lower alpha still has to blend with
                        // what is already in the bitmap.
                        if (pixelData[index + 3] == 255)
                            lIdx[curX2] = unchecked((int)0xff000000) | (pixelData[index + 2] << 16 |
                                pixelData[index + 1] << 8 | pixelData[index]);
                        else
                            lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2],
                                (int)((uint)(pixelData[index + 3] << 24 | pixelData[index + 2] << 16 | pixelData[index + 1] << 8 | pixelData[index])),
                                blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && globalSoftMask == null)
            {
                // Fill opacity is moved up 16 bits so that alpha * opacity lands in bits 24..31.
                // For example, alpha 128 and opacity 200 give 128*200 = 25600 = 0x6400, and 0x6400
                // << 16 = 0x64000000, so the masked alpha is 0x64 (100), roughly 128*200/256.
                opacity = opacity << 16;

                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(curY * yScale + offsetY) * m_iStride;
                    for (int curX2 = 0; curX2 < width; curX2++)
                    {
                        index = leftIndex + pWidthArray[curX2];
                        // opacity here equals 255 << 16, so fill opacity is full and the pixel's
                        // own alpha is passed through unscaled.
                        if (opacity == 0x0ff0000)//full opacity without fillopacity
                            lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2], pixelData[index + 3] << 24 |
                                (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                        else if (pixelData[index + 3] == 255)
                            lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2], opacity << 8 |
                                (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                        else
                            lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2], ((pixelData[index + 3] * opacity) & unchecked((int)0xff000000)) |
                                (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                    }
                }
            }
            else if (opacity == 255 && globalSoftMask == null)
            {
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(curY * yScale + offsetY) * m_iStride;
                    for (int curX2 = 0; curX2 < width; curX2++)
                    {
                        index = leftIndex + pWidthArray[curX2];
                        lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2], (byte)255,
                            (pixelData[index + 3] << 24 | pixelData[index + 2] << 16 | pixelData[index + 1] << 8 | pixelData[index]), blendMode, pDimValue);
                    }
                }
            }
            else
            {
                // Same scaling as the earlier branch: alpha * (opacity << 16), masked to the top
                // byte, gives roughly alpha * opacity / 256.
                opacity = opacity << 16;

                int backgroundIndex;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    // The soft mask holds one byte per pixel of the background rectangle. Row
                    // (pBmpRect.Y + curY), column pBmpRect.X + curX2 index into it with
                    // BackgroundRectangle.Width as the row length.
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(curY * yScale + offsetY) * m_iStride;
                    for (int curX2 = 0; curX2 < width; curX2++)
                    {
                        index = leftIndex + pWidthArray[curX2];
                        // When there is no soft mask, 255 stands in for the mask value, so only
                        // opacity and dimming affect the result.
                        lIdx[curX2] = APDFGraphics.BlendPixel(lIdx[curX2], globalSoftMask == null ? (byte)255 : globalSoftMask[backgroundIndex = backgroundIndexY + curX2],
                            (pixelData[index + 3] * opacity & unchecked((int)0xff000000)) | (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode, pDimValue);
                    }
                }
            }
        }

        #endregion Loop180

        #region Loop270

        /// <summary>
        /// Draws a 270-degree image-swapped 1-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            // While a soft mask is being built (SMask), the current soft mask is not applied a
            // second time.
            byte[] globalSaveMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // For 270 degrees, destination columns walk source rows. Entry i holds the bit offset
            // of source row (offsetY + i) * yScale, because m_iStride bytes << 3 gives bits.
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride << 3;

            int index;
            int leftIndex = 0;
            int rowIndex = 0;
            int color1 = m_oPaletteEntries[0];
            int color2 = m_oPaletteEntries[1];
            int* lIdx;
            byte[] pixelData = m_oData;

            // The fast path also needs m_eTransparencyFlags == Default, so mask-type images always
            // go through the palette that BuildTempPalette produces.
            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSaveMask == null && m_eTransparencyFlags == MaskType.Default)
            {//This will speed up 270-degree when it is totally opaque.
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    // Destination rows walk source columns. rowIndex counts up while curY counts
                    // down, so the bottom destination row reads source column offsetX, and that
                    // produces the 270-degree turn.
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        // index is a bit offset. index >> 3 picks the byte, and ~index & 7 picks
                        // the bit from the most significant end, so bit offset 0 tests 0x80. A set
                        // bit maps to palette entry 1, a clear bit to entry 0.
                        lIdx[curX] = ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1;
                    }
                }
            }
            else
            {
                // The two palette colours are rebuilt with fill opacity and dimming already
                // applied, so the per-pixel work only needs the blend.
                int[] pDimmedTable = BuildTempPalette(opacity, pDimValue);

                color1 = pDimmedTable[0];
                color2 = pDimmedTable[1];

                int backgroundIndex;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        // Without a soft mask, the plain blend overload is used. Dimming is
                        // already inside the palette, which is why the masked overload passes -1.
                        if (globalSaveMask == null)
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1, blendMode);
                        else
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], globalSaveMask == null ? (byte)255 : globalSaveMask[backgroundIndex = backgroundIndexY + curX],
                                ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1, blendMode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree image-swapped 1-bit bitmapdata-type image to graphics... used ONLY for SoftMask creation.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Same bit-offset table as Loop270_1Bit_NN. This mask variant leaves out opacity,
            // blend mode and dimming, and blends the raw palette colours.
            int[] pWidthArray = new int[width];
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride << 3;

            int index;
            int lIdx2 = 0;
            int rowIndex = 0;
            int color1 = m_oPaletteEntries[0];
            int color2 = m_oPaletteEntries[1];
            int* lIdx;
            byte[] pixelData = m_oData;

            for (int curY2 = height - 1; curY2 >= 0; curY2--)
            {
                lIdx = (int*)((byte*)bmpData.Scan0 + curY2 * stride);
                lIdx2 = (int)(rowIndex++ * xScale + offsetX);
                for (int curX = 0; curX < width; curX++)
                {
                    index = lIdx2 + pWidthArray[curX];
                    // Every pixel goes through the two-argument BlendPixel, with no fast path and
                    // no soft mask lookup.
                    lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1);
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree image-swapped 8-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] globalSaveMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // For 8-bit data one byte is one pixel, so the offsets stay in bytes and are not
            // shifted to bits.
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride;

            int index;
            int leftIndex = 0;
            int rowIndex = 0;
            int* lIdx;
            byte[] pixelData = m_oData;

            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSaveMask == null && m_eTransparencyFlags == MaskType.Default)
            {
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        // Each source byte is a palette index, so the palette must have an entry
                        // for every value that appears in m_oData.
                        lIdx[curX] = m_oPaletteEntries[pixelData[index]];//m_oPaletteEntries will map with BPC.
                    }
                }
            }
            else
            {
                // Opacity and dimming are built into a temporary palette, so the loops below look
                // up pDimmedTable rather than m_oPaletteEntries.
                int[] pDimmedTable = BuildTempPalette(opacity, pDimValue);

                int backgroundIndex;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    // The soft-mask check is made once per row instead of per pixel, so each inner
                    // loop calls a single BlendPixel overload.
                    if (globalSaveMask == null)
                    {
                        for (int curX = 0; curX < width; curX++)
                        {
                            index = leftIndex + pWidthArray[curX];
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], pDimmedTable[pixelData[index]], blendMode);
                        }
                    }
                    else
                    {
                        for (int curX = 0; curX < width; curX++)
                        {
                            index = leftIndex + pWidthArray[curX];
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], globalSaveMask == null ? (byte)255 : globalSaveMask[backgroundIndex = backgroundIndexY + curX],
                                pDimmedTable[pixelData[index]], blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree image-swapped 8-bit bitmapdata-type image to graphics... used ONLY for SoftMask creation.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // The mask variant builds the same byte-offset table as Loop270_8Bit_NN and uses the
            // unmodified palette.
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride;

            int index;
            int leftIndex = 0;
            int rowIndex = 0;
            int* lIdx;
            byte[] pixelData = m_oData;

            for (int curY = height - 1; curY >= 0; curY--)
            {
                lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                leftIndex = (int)(rowIndex++ * xScale + offsetX);
                for (int curX = 0; curX < width; curX++)
                {
                    index = leftIndex + pWidthArray[curX];
                    lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], m_oPaletteEntries[pixelData[index]]);//m_oPaletteEntries will map with BPC.
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree image-swapped 24-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_24Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] globalSoftMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // The row offsets are in bytes. The column offset below is multiplied by 3 because
            // each 24-bit pixel is three bytes, stored blue, green, red.
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride;

            int leftIndex;
            int rowIndex = 0;
            int index;
            int* lIdx;
            byte[] pixelData = m_oData;

            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSoftMask == null)
            {    //This will speed up 270-degree when it is totally opaque.
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 3;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        // 24-bit sources carry no alpha, so the fast path always writes fully
                        // opaque pixels.
                        lIdx[curX] = unchecked((int)0xff000000) | (pixelData[index + 0 + 2] << 16 |
                            pixelData[index + 0 + 1] << 8 | pixelData[index + 0]);
                    }
                }
            }
            else if (pDimValue == -1 && globalSoftMask == null)
            {
                // With no source alpha, the fill opacity becomes the alpha directly: opacity << 24
                // puts it in bits 24..31.
                opacity = opacity << 24;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 3;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX],
                            (opacity | (((pixelData[index + 0 + 2] << 8 | pixelData[index + 0 + 1]) << 8) | pixelData[index + 0])), blendMode);
                    }
                }
            }
            else
            {
                opacity = opacity << 24;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 3;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        // Without a soft mask, 255 is passed as the mask value. Dimming goes
                        // through pDimValue, and the fill opacity is already in the alpha byte.
                        lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], globalSoftMask == null ? (byte)255 : globalSoftMask[backgroundIndexY + curX],
                            (opacity | (pixelData[index + 0 + 2] << 8 | pixelData[index + 0 + 1]) << 8 | pixelData[index + 0]), blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree image-swapped 32-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="pBmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270_32Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData pBmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] globalSoftMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            for (int i = 0, curY = offsetY; i < width; i++)
                pWidthArray[i] = (int)(curY++ * yScale) * m_iStride;

            int leftIndex;
            int rowIndex = 0;
            int index;
            int* lIdx;
            byte[] pixelData = m_oData;

            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSoftMask == null)
            {    //This will speed up 270-degree when it is totally opaque.
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    // The column offset is multiplied by 4 for 32-bit pixels stored blue, green,
                    // red, alpha.
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 4;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        if (pixelData[index + 3] == 255)//fast path: opaque pixel
                            lIdx[curX] = unchecked((int)0xff000000) | (pixelData[index + 2] << 16 |
                                pixelData[index + 1] << 8 | pixelData[index]);
                        else
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX],
                                (int)((uint)(pixelData[index + 3] << 24 | pixelData[index + 2] << 16 | pixelData[index + 1] << 8 | pixelData[index])),
                                blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && globalSoftMask == null)
            {
                // The alpha scaling matches Loop180Flip_32Bit_NN: the top byte of alpha * (opacity
                // << 16) is roughly alpha * opacity / 256.
                opacity = opacity << 16;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 4;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        if (opacity == unchecked((int)0x0ff0000))//full opacity without fillopacity
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], pixelData[index + 3] << 24 | (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                        else if (pixelData[index + 3] == 255)
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], opacity << 8 |
                                (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                        else
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], ((pixelData[index + 3] * opacity) & unchecked((int)0xff000000)) | (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode);
                    }
                }
            }
            else if (opacity == 255 && globalSoftMask == null)
            {
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 4;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], (byte)255,
                            (pixelData[index + 3] << 24 | pixelData[index + 2] << 16 | pixelData[index + 1] << 8 | pixelData[index]), blendMode, pDimValue);
                    }
                }
            }
            else
            {
                // Scaling is the same as the branch above, with the soft mask looked up per
                // background pixel when one is present.
                opacity = opacity << 16;
                int backgroundIndex;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)pBmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX) * 4;
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], globalSoftMask == null ? (byte)255 : globalSoftMask[backgroundIndex = backgroundIndexY + curX],
                            (pixelData[index + 3] * opacity & unchecked((int)0xff000000)) | (pixelData[index + 2] << 8 | pixelData[index + 1]) << 8 | pixelData[index], blendMode, pDimValue);
                    }
                }
            }
        }

        #endregion Loop270

        #region Loop270Flip

        /// <summary>
        /// Draws a 270-degree x-flip, image-swapped 1-bit bitmapdata-type image to graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="pDimValue">Whether the DimmerValue has been set above Luminosity 255 (overrides Fill Opacity).</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270Flip_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] globalSaveMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Don't apply the smask AGAIN during smask creation.
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            // The flip starts from the opposite end: destination column 0 reads source row (width
            // - 1 - offsetY), and each later column steps one row back.
            int curY2 = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
                pWidthArray[i] = (int)(curY2-- * yScale) * m_iStride << 3;

            int leftIndex = 0;
            int rowIndex = 0;
            int index;
            int color1 = m_oPaletteEntries[0];
            int color2 = m_oPaletteEntries[1];
            int* lIdx;
            byte[] pixelData = m_oData;

            if (opacity == 255 && blendMode == BlendModeEnum.Normal && pDimValue == -1 && globalSaveMask == null && m_eTransparencyFlags == MaskType.Default)
            {//This will speed up 270-degree when it is totally opaque.
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        lIdx[curX] = ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1;
                    }
                }
            }
            else
            {
                // The palette is rebuilt with opacity and dimming, the same as in the non-flipped
                // 1-bit routine.
                int[] pDimmedTable = BuildTempPalette(opacity, pDimValue);

                color1 = pDimmedTable[0];
                color2 = pDimmedTable[1];

                int backgroundIndex;
                for (int curY = height - 1; curY >= 0; curY--)
                {
                    int backgroundIndexY = (pBmpRect.Y + curY) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                    leftIndex = (int)(rowIndex++ * xScale + offsetX);
                    for (int curX = 0; curX < width; curX++)
                    {
                        index = leftIndex + pWidthArray[curX];
                        if (globalSaveMask == null)
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1, blendMode);
                        else
                            lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], globalSaveMask == null ? (byte)255 : globalSaveMask[backgroundIndex = backgroundIndexY + curX],
                                ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1, blendMode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 270-degree x-flip, image-swapped 1-bit bitmapdata-type image to graphics ... used only by SoftMask.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics engine object.</param>
        /// <param name="pBmpRect">Bounding rectangle of image on graphics as int.</param>
        /// <param name="bmpData">BitmapData object representing the image.</param>
        /// <param name="stride">Size of each line of pBmpData.</param>
        /// <param name="xScale">Pixel offset of boundary points in x direction.</param>
        /// <param name="yScale">Pixel offset of boundary points in y direction.</param>
        /// <param name="offsetX">Pixel distance of the top left corner of the image.</param>
        /// <param name="offsetY">Pixel distance of the top left corner of the image.</param>
        /// <param name="width">Width of bounding rectangle.</param>
        /// <param name="height">Height of bounding rectangle.</param>
        protected unsafe void Loop270Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // The mask variant uses the mirrored row order of Loop270Flip_1Bit_NN, and the offsets
            // are in bits for 1-bit data.
            int curY2 = width - 1 - offsetY;

            //Get indexer arrays seperately.
            int[] pWidthArray = new int[width];
            for (int i = 0; i < width; i++)
                pWidthArray[i] = (int)(curY2-- * yScale) * m_iStride << 3;

            int lIdx2 = 0;
            int rowIndex = 0;
            int index;
            int color1 = m_oPaletteEntries[0];
            int color2 = m_oPaletteEntries[1];
            int* lIdx;
            byte[] pixelData = m_oData;

            for (int curY = height - 1; curY >= 0; curY--)
            {
                lIdx = (int*)((byte*)bmpData.Scan0 + curY * stride);
                lIdx2 = (int)(rowIndex++ * xScale + offsetX);
                for (int curX = 0; curX < width; curX++)
                {
                    index = lIdx2 + pWidthArray[curX];
                    // Same bit test as the other 1-bit routines: the most significant bit of each
                    // byte is the first pixel.
                    lIdx[curX] = APDFGraphics.BlendPixel(lIdx[curX], ((pixelData[index >> 3] & (1 << (~index & 7))) != 0) ? color2 : color1);
                }
            }
        }

        #endregion Loop270Flip

        #endregion Protected Methods
    }
}
