using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// This class builds 32 bit ARGB bitmap data.
    /// </summary>
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
		#region Private methods

        /// <summary>
        /// Renders a 1-bit image where each destination pixel takes palette entry 0 or 1, depending
        /// on the sampled bit. The source row for destination row y is (int)(offsetY + y * yScale),
        /// so offsetY counts source rows, while the source column is (int)((offsetX + x) * xScale),
        /// so offsetX counts destination columns. Bitmap row y starts at Scan0 + y * stride, so
        /// width must fit the locked bitmap and every sampled bit must lie inside m_oData.
        /// </summary>
        protected unsafe void Loop0_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Logic moved out of loop (compiler optimization)
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // With the SMask transparency flag, the graphics state's soft mask bytes are not used
            // here. In every other case SMaskData may still be null, and a null value is what lets
            // the simpler paths below be chosen.
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int lineOffset;
            int bitPos;
            
            int transparency_offsetX = offsetX;

            // offsetXs[i] holds the source bit column for destination column i and is worked out
            // once instead of once per row. For example, offsetX 2 and xScale 1.5 give columns 3,
            // 4 and 6 for i = 0, 1 and 2.
            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }


            // Colours for a clear bit and a set bit. On the general path they are replaced by the
            // adjusted palette.
            int color0 = m_oPaletteEntries[0];
            int color1 = m_oPaletteEntries[1];
            
            // To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
            // Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null, maskData is null and transparency is None, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null && m_eTransparencyFlags == MaskType.None)
            {
                // Loop
                for (int y = height - 1; y >= 0; y--)
                {
                    // Destination row pointer. Rows are filled from the bottom upward, but in this
                    // method each row is independent of the others.
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // Bit offset of the start of the source row. m_iStride counts bytes, so it is
                    // multiplied by 8.
                    lineOffset = (int)(offsetY + (y * yScale)) * m_iStride * 8;
                    
                    for (int x = 0; x < width; ++x)
                    {
                        bitPos = lineOffset + offsetXs[x];
                        // bitPos >> 3 picks the byte, and ~bitPos & 7 equals 7 - (bitPos & 7), so
                        // bits are read most significant first. For example, bitPos 10 reads byte
                        // 1 with mask 1 << 5, which is 0x20. The colour replaces whatever the
                        // bitmap held.
                        pixel[x] = (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1;
                    } // for
                } // for
            }
            else
            {
                // The general path uses colours built by BuildTempPalette from fillOpacity and
                // pDimParams, so that work is done once per palette entry instead of once per
                // pixel. This is why the masked call below passes DimParams.None rather than
                // pDimParams.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                color0 = tempPalette[0];
                color1 = tempPalette[1];

                // Loop
                int maskOffset, maskX;
                for (int y = height - 1; y >= 0; y--)
                {
                    // Soft mask bytes are laid out one per pixel of the background rectangle, row
                    // by row, so this is the index of the byte for (pBmpRect.X, pBmpRect.Y + y);
                    // maskX is added for each column. It uses the destination row y, not the
                    // source row.
                    maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    lineOffset = (int)(offsetY + (y * yScale)) * m_iStride * 8;

                    for (maskX = 0; maskX < width; ++maskX)
                    {
                        bitPos = lineOffset + offsetXs[maskX];
                        // Without mask data, the overload that takes only the two colours and the
                        // blend mode is used. With mask data, this pixel's mask byte is passed as
                        // well.
                        if (maskData == null)
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1, blendMode);
                        else
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], maskData != null ? maskData[maskOffset + maskX] : (byte)255, (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1, blendMode, DimParams.None);
                    } // for
                } // for
            }

        } // Loop0_1Bit_NN()

        /// <summary>
        /// Uses the same sampling as Loop0_1Bit_NN, but each sample, taken from the unadjusted
        /// palette, is combined with the existing pixel through APDFGraphics.ProcessMask. Fill
        /// opacity, blend mode, DimParams and soft mask data play no part here, and pPDFGraphics
        /// and pBmpRect are not read.
        /// </summary>
        protected unsafe void Loop0_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Logic moved out of loop (compiler optimization)
            int lineOffset;
            int bitPos;
            
            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

            int color0 = m_oPaletteEntries[0]; 
            int color1 = m_oPaletteEntries[1]; 
            
            byte[] dataArray = m_oData;
            
            // Loop
            for (int y = height - 1; y >= 0; y--)
            {
                int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                // Bit offset of the source row, as in Loop0_1Bit_NN. The bit test below picks
                // entry 0 for a clear bit and entry 1 for a set bit.
                lineOffset = (int)(offsetY + (y * yScale)) * m_iStride * 8;
                
                                
                for (int x = 0; x < width; ++x)
                {
                    bitPos = lineOffset + offsetXs[x];
                    // ProcessMask receives the current bitmap pixel and the chosen colour, and its
                    // result overwrites that pixel.
                    pixel[x] = APDFGraphics.ProcessMask(pixel[x], (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1);
                } // for
            } // for
        } // Loop0_Mask_1Bit_NN()

        /// <summary>
        /// Renders an 8-bit indexed image in which each sampled byte indexes the palette, so the
        /// palette needs an entry for every byte value present. The fast path also requires
        /// m_eTransparencyFlags to be None, so any transparency flag sends the image through
        /// ProcessColor even when there is no mask data.
        /// </summary>
        protected unsafe void Loop0_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Logic moved out of loop (compiler optimization)
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int index;

            int transparency_offsetX = offsetX;

            // Source columns are already byte offsets here, because one source pixel is one byte,
            // so no multiplier is applied.
            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

            // To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
            // Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null, maskData is null and transparency is None, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null && m_eTransparencyFlags == MaskType.None)
            {
                // Loop
                for (int y = height - 1; y >= 0; y--)
                {
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // Byte index of the start of the source row; offsetXs[x] is added for each
                    // column.
                    index = (int)(offsetY + (y * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
                        // The palette colour is stored as is, overwriting the bitmap pixel.
                        pixel[x] = m_oPaletteEntries[dataArray[index + offsetXs[x]]];
                    } // for
                } // for
            }
            else
            {
                int maskOffset, maskX;
                // The adjusted palette is indexed by the same source bytes as m_oPaletteEntries,
                // so it must cover every index those bytes hold.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                for (int y = height - 1; y >= 0; y--)
                {
                    // Same per-row soft mask index as in the 1-bit method: background width times
                    // the destination row, plus pBmpRect.X.
                    maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (y * yScale)) * m_iStride;

                    // Unlike in the 1-bit method, the mask test is taken out of the column loop,
                    // so each row runs one of two tight loops.
                    if (maskData == null)
                    {
                        for (maskX = 0; maskX < width; ++maskX)
                        {
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], tempPalette[dataArray[index + offsetXs[maskX]]], blendMode);
                        } // for
                    }
                    else
                    {
                        for (maskX = 0; maskX < width; ++maskX)
                        {
                            // DimParams.None is passed because these colours come from the palette
                            // built with pDimParams.
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], maskData != null ? maskData[maskOffset + maskX] : (byte)255, tempPalette[dataArray[index + offsetXs[maskX]]], blendMode, DimParams.None);
                        } // for
                    }
                } // for
            }

        } // Loop0_8Bit_NN()

        /// <summary>
        /// 8-bit counterpart of Loop0_Mask_1Bit_NN. Each sampled byte indexes m_oPaletteEntries,
        /// and that colour goes to ProcessMask with the existing pixel; no opacity, blend mode or
        /// soft mask data is used.
        /// </summary>
        protected unsafe void Loop0_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Logic moved out of loop (compiler optimization)
            int index;

            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

            // To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
            // Loop
            for (int y = height - 1; y >= 0; y--)
            {
                int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                // Source row index: (int)(offsetY + y * yScale) rows of m_iStride bytes each.
                index = (int)(offsetY + (y * yScale)) * m_iStride;

                for (int maskX = 0; maskX < width; ++maskX)
                {
                    pixel[maskX] = APDFGraphics.ProcessMask(pixel[maskX], m_oPaletteEntries[dataArray[index + offsetXs[maskX]]]);
                } // for
            } // for
        } // Loop0_Mask_8Bit_NN()

        /// <summary>
        /// Renders 3-byte pixels without a palette. Byte 0 becomes the lowest byte of the ARGB int
        /// (blue), byte 1 the next and byte 2 the third, and alpha is added on top. Unlike the
        /// palette methods, the fast path here does not look at m_eTransparencyFlags.
        /// </summary>
        protected unsafe void Loop0_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Use pPDFGraphics.FillOpacity for now, but if we need specific mask opacity.
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int index;
            
            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Source columns are multiplied by 3 to give byte offsets. For example, source
                // column 5 starts at byte 15 of the row.
                offsetXs[i] = (int)(transparency_offsetX++ * xScale) * 3;
            }

            // To help loops, caching these guys.
            byte[] dataArray = m_oData;

            // Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null and maskData is null, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null)
            {
                // Loop
                for (int y = height - 1; y >= 0; y--)
                {
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (y * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
                        // -16777216 is 0xFF000000 as an int, so the pixel is fully opaque. For
                        // example, bytes 0x10, 0x20 and 0x30 give 0xFF302010.
                        pixel[x] = -16777216 | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]);
                    } // for
                } // for
            }
            else
            {
                // Reached when the opacity is below 255 or the blend mode is not Normal, while
                // there is neither mask data nor DimParams. The opacity then becomes the alpha of
                // every pixel.
                if (pDimParams.IsNone && maskData == null)
                {
                    // Moves the opacity into the alpha byte. For example, 128 becomes 0x80000000,
                    // which is negative as an int but still ORs into place correctly.
                    fillOpacity <<= 24;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (y * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
                            pixel[x] = APDFGraphics.ProcessColor(pixel[x], fillOpacity | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]), blendMode);
                        } // for
                    } // for
                }
                else
                {
                    // Here mask data or DimParams is present. The opacity still forms the alpha, a
                    // missing mask counts as 255, and pDimParams goes to ProcessColor because
                    // there is no palette to carry it.
                    fillOpacity <<= 24;

                    // Loop
                    int maskOffset;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Computed for every row even when maskData is null; in that case only the
                        // 255 fallback is used.
                        maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (y * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
                            pixel[x] = APDFGraphics.ProcessColor(pixel[x], maskData != null ? maskData[maskOffset + x] : (byte)255, fillOpacity | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]), blendMode, pDimParams);
                        } // for
                    } // for
                }
            }

        } // Loop0_24Bit_NN()

        /// <summary>
        /// Renders 4-byte pixels, where byte 3 is alpha and bytes 0 to 2 fill the low three bytes
        /// of the ARGB int. The source alpha has to be combined with the fill opacity, so there are
        /// four paths: direct copy, opacity only, DimParams with full opacity and no mask, and the
        /// full case.
        /// </summary>
        protected unsafe void Loop0_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Logic moved out of loop (compiler optimization)
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int index, tempIndex;

            // Logic moved out of loop (compiler optimization)
            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Byte offsets at 4 bytes per source pixel.
                offsetXs[i] = (int)(transparency_offsetX++ * xScale) * 4;
            }

            // To help loops, caching these guys.
            byte[] dataArray = m_oData;

            // Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null and maskData is null, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (y * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
                        tempIndex = index + offsetXs[x];
                        // Opaque source pixels skip ProcessColor and are copied with alpha 0xFF.
                        // All other pixels are blended with the existing pixel using their own
                        // alpha.
                        if (dataArray[tempIndex + 3] == 255)
                        {
                            // Multiplying by 256 equals << 8 here, so the bytes land where they do
                            // in the 24-bit method.
                            pixel[x] = -16777216 | (dataArray[tempIndex + 2] * 256 | dataArray[tempIndex + 1]) * 256 | dataArray[tempIndex];
                        }
                        else
                        {
                            pixel[x] = APDFGraphics.ProcessColor(pixel[x], ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
                        }
                    } // for
                } // for
            }
            else
            {
                if (pDimParams.IsNone && maskData == null)
                {
                    // The opacity is shifted by 16, not 24, so that multiplying it by an alpha
                    // byte and keeping the top byte scales the alpha in one step. The later << 8
                    // completes the move into the alpha byte.
                    fillOpacity <<= 16;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (y * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
                            tempIndex = index + offsetXs[x];
                            // 0xFF0000 means the opacity was 255, so only the blend mode chose
                            // this path and the source ARGB passes through unchanged. The test
                            // gives the same result for every pixel.
                            if (fillOpacity == 0xFF0000)
                            {
                                pixel[x] = APDFGraphics.ProcessColor(pixel[x], ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
                            }
                            else
                            {
                                if (dataArray[tempIndex + 3] == 255)
                                {
                                    // For an opaque source, the alpha is simply the opacity;
                                    // fillOpacity << 8 completes the shift into bits 24 to 31.
                                    pixel[x] = APDFGraphics.ProcessColor(pixel[x], fillOpacity << 8 | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
                                }
                                else
                                {
                                    // Multiplying the alpha by (opacity << 16) and keeping bits 24
                                    // to 31 gives (alpha * opacity) / 256 rounded down. For
                                    // example, 128 and 128 give 0x40, and 255 and 255 give 254.
                                    // The product can pass int.MaxValue, but unchecked wrapping
                                    // keeps the low 32 bits, so the masked byte is unaffected.
                                    pixel[x] = APDFGraphics.ProcessColor(pixel[x], dataArray[tempIndex + 3] * fillOpacity & unchecked((int)0xFF000000) | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
                                }
                            } // else
                        } // for
                    } // for
                }
                else
                {
                    // DimParams with full opacity and no mask: the source ARGB goes untouched to
                    // ProcessColor with mask value 255 and pDimParams. fillOpacity has not been
                    // shifted on this branch, so the comparison with 255 holds.
                    if (fillOpacity == 255 && maskData == null)
                    {
                        for (int y = height - 1; y >= 0; y--)
                        {
                            int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                            index = (int)(offsetY + (y * yScale)) * m_iStride;

                            for (int x = 0; x < width; ++x)
                            {
                                tempIndex = index + offsetXs[x];
                                pixel[x] = APDFGraphics.ProcessColor(pixel[x], (byte)255, ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode, pDimParams);
                            } // for
                        } // for
                    }
                    else
                    {
                        // Full case: the opacity is shifted and combined with the source alpha as
                        // on the opacity-only path. The mask byte (255 when there is none) and
                        // pDimParams then go to ProcessColor.
                        fillOpacity <<= 16;

                        // Loop
                        int maskOffset;
                        for (int y = height - 1; y >= 0; y--)
                        {
                            maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                            int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                            index = (int)(offsetY + (y * yScale)) * m_iStride;

                            for (int x = 0; x < width; ++x)
                            {
                                tempIndex = index + offsetXs[x];
                                pixel[x] = APDFGraphics.ProcessColor(pixel[x], maskData != null ? maskData[maskOffset + x] : (byte)255, dataArray[tempIndex + 3] * fillOpacity & unchecked((int)0xFF000000) | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode, pDimParams);
                            } // for
                        } // for
                    }
                }
            }

        } // Loop0_32Bit_NN()

		/// <summary>
		/// Same as Loop0_1Bit_NN except for the source row. currentLine starts at 0 and rises while
		/// y falls, so destination row height - 1 reads source row offsetY and row 0 reads offsetY
		/// + (height - 1) * yScale, which mirrors the image vertically.
		/// </summary>
		protected unsafe void Loop0Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int lineOffset;
            int bitPos;

            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

			// The row counter depends on the loop order; running y upward instead would undo the
			// mirroring.
			int currentLine = 0;
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];

            // To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
            // Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null, maskData is null and transparency is None, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                	int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);

                    // The bit offset is built as in the unmirrored method, but from currentLine
                    // instead of y.
                    lineOffset = (int)(offsetY + (currentLine++ * yScale)) * m_iStride * 8;
                    
                    for (int x = 0; x < width; ++x)
                    {
                        bitPos = lineOffset + offsetXs[x];
                        pixel[x] = (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1;
                    } // for
                } // for           
            }
            else
            {
				// Same adjusted colours as in Loop0_1Bit_NN, so the masked call below passes
				// DimParams.None.
				int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                color0 = tempPalette[0];
                color1 = tempPalette[1];

                // Loop
                int maskOffset, maskX;
                for (int y = height - 1; y >= 0; y--)
                {
                    // The soft mask index still uses the destination row y, so the mask is not
                    // mirrored along with the image.
                    maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    lineOffset = (int)(offsetY + (currentLine++ * yScale)) * m_iStride * 8;

                    for (maskX = 0; maskX < width; ++maskX)
                    {
                        bitPos = lineOffset + offsetXs[maskX];
                        if (maskData == null)
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1, blendMode);
                        else
                        	pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], maskData != null ? maskData[maskOffset + maskX] : (byte)255, (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1, blendMode, DimParams.None);
                    } // for
                } // for
            }

		} // Loop0Flip_1Bit_NN()
		
		/// <summary>
		/// Mirrored counterpart of Loop0_Mask_1Bit_NN. Source rows come from the rising currentLine
		/// counter, and each sample is combined through ProcessMask.
		/// </summary>
		protected unsafe void Loop0Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
			int lineOffset;
            int bitPos;

            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

			int currentLine = 0;
			int color0 = m_oPaletteEntries[0];
			int color1 = m_oPaletteEntries[1];
			
            // To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
			for (int y = height - 1; y >= 0; y--)
            {
            	int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);

                // For example, height 3, offsetY 0 and yScale 2 map destination rows 2, 1 and 0 to
                // source rows 0, 2 and 4.
                lineOffset = (int)(offsetY + (currentLine++ * yScale)) * m_iStride * 8;
                
                for (int x = 0; x < width; ++x)
                {
                    bitPos = lineOffset + offsetXs[x];
                    pixel[x] = APDFGraphics.ProcessMask(pixel[x], (dataArray[bitPos >> 3 /* div 8 */] & (1 << (~bitPos & /*0x7*/0b_111))) == 0 ? color0 : color1);
                } // for
            } // for	
		} // Loop0Flip_Mask_1Bit_NN()
		
		/// <summary>
		/// Mirrored counterpart of Loop0_8Bit_NN. The fast path likewise needs m_eTransparencyFlags
		/// to be None, and the general path uses the colours from BuildTempPalette.
		/// </summary>
		protected unsafe void Loop0Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

			int index;

            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }
			
			int currentLine = 0;
			
			// To help loops, caching these guys.
            byte[] dataArray = m_oData;
			
			// Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null, maskData is null and transparency is None, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                	int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // The source row comes from currentLine, so the last destination row reads
                    // source row offsetY.
                    index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
                        pixel[x] = m_oPaletteEntries[dataArray[index + offsetXs[x]]];
                    } // for
                } // for
            }
            else
            {
                int maskOffset, maskX;
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                for (int y = height - 1; y >= 0; y--)
                {
                    // Destination row y, not currentLine, selects the mask row.
                    maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                    if (maskData == null)
                    {
                        for (maskX = 0; maskX < width; ++maskX)
                        {
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], tempPalette[dataArray[index + offsetXs[maskX]]], blendMode);
                        } // for
                    }
                    else
                    {
                        for (maskX = 0; maskX < width; ++maskX)
                        {
                            // DimParams.None, because pDimParams is already applied through
                            // tempPalette.
                            pixel[maskX] = APDFGraphics.ProcessColor(pixel[maskX], maskData != null ? maskData[maskOffset + maskX] : (byte)255, tempPalette[dataArray[index + offsetXs[maskX]]], blendMode, DimParams.None);
                        } // for
                    }
                } // for
            }

		} // Loop0Flip_8Bit_NN()
		
		/// <summary>
		/// Mirrored counterpart of Loop0_Mask_8Bit_NN: palette colours are combined with the
		/// existing pixels through ProcessMask, with no opacity, blend mode or soft mask data.
		/// </summary>
		protected unsafe void Loop0Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                offsetXs[i] = (int)(transparency_offsetX++ * xScale);
            }

			// Local reference to the palette, read once per pixel in the loop below.
			int[] paletteEntries = m_oPaletteEntries;
			int index;
			
			int currentLine = 0;
			
			// To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
			for (int y = height - 1; y >= 0; y--)
            {
            	int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                for (int maskX = 0; maskX < width; ++maskX)
                {
                    pixel[maskX] = APDFGraphics.ProcessMask(pixel[maskX], paletteEntries[dataArray[index + offsetXs[maskX]]]);
                } // for
            } // for				
		} // Loop0Flip_Mask_8Bit_NN()
		
		/// <summary>
		/// Mirrored counterpart of Loop0_24Bit_NN, with the same three paths and the same byte
		/// order, taking source rows from the rising currentLine counter.
		/// </summary>
		protected unsafe void Loop0Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            
            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Three bytes per source pixel.
                offsetXs[i] = (int)(transparency_offsetX++ * xScale) * 3;
            }

			int index;
			
			int currentLine = 0;
			
			// To help loops, caching these guys.
            byte[] dataArray = m_oData;
			
			// Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null and maskData is null, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                	int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
                        pixel[x] = -16777216 | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]);
                    } // for
                } // for
            }
            else
            {
                // Opacity below 255 or a blend mode other than Normal, with no mask and no
                // DimParams: the shifted opacity becomes the alpha.
                if (pDimParams.IsNone && maskData == null)
                {
                    fillOpacity <<= 24;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
                            pixel[x] = APDFGraphics.ProcessColor(pixel[x], fillOpacity | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]), blendMode);
                        } // for
                    } // for
                }
                else
                {
                    // Mask data or DimParams present: a missing mask counts as 255, and pDimParams
                    // is passed on.
                    fillOpacity <<= 24;
                    
                    // Loop
                    int maskOffset;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // The mask row follows destination row y and is not mirrored.
                        maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pixel = (int*)((byte*)bmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
                            pixel[x] = APDFGraphics.ProcessColor(pixel[x], maskData != null ? maskData[maskOffset + x] : (byte)255, fillOpacity | ((dataArray[index + offsetXs[x] + 2] << 8 | dataArray[index + offsetXs[x] + 1]) << 8 | dataArray[index + offsetXs[x]]), blendMode, pDimParams);
                        } // for
                    } // for
                }
            }

		} // Loop0Flip_24Bit_NN()
		
		/// <summary>
		/// Mirrored counterpart of Loop0_32Bit_NN, with the same four paths for combining source
		/// alpha and fill opacity, taking source rows from currentLine.
		/// </summary>
		protected unsafe void Loop0Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
		{
			// Logic moved out of loop (compiler optimization)
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int transparency_offsetX = offsetX;

            int[] offsetXs = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Four bytes per source pixel.
                offsetXs[i] = (int)(transparency_offsetX++ * xScale) * 4;
            }

			int index, tempIndex;
			
			int currentLine = 0;

			// To help loops, caching these guys.
            byte[] dataArray = m_oData;
            
			// Optimize, if the fillOpacity = 255, blendmode is normal, dimParams is null and maskData is null, call a simpler method with less if checks.
            if (fillOpacity == 255 && blendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal && pDimParams.IsNone && maskData == null)
			{
				for (int y = height - 1; y >= 0; y--)
                {
                    int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                    for (int x = 0; x < width; ++x)
                    {
						tempIndex = index + offsetXs[x];
						// An opaque source is copied directly; any other alpha goes through
						// ProcessColor with the source's own ARGB.
						if (dataArray[tempIndex + 3] == 255)
						{
							pixel[x] = -16777216 | (dataArray[tempIndex + 2] * 256 | dataArray[tempIndex + 1]) * 256 | dataArray[tempIndex];
						}
						else
						{
							pixel[x] = APDFGraphics.ProcessColor(pixel[x], ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
						}
                    } // for
                } // for
			}
			else
			{
                if (pDimParams.IsNone && maskData == null)
					{    
					// Shift by 16 so that alpha * opacity can be masked to its top byte; e.g.
					// alpha 200 and opacity 128 give 100.
					fillOpacity <<= 16;
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                        index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                        for (int x = 0; x < width; ++x)
                        {
							tempIndex = index + offsetXs[x];
							// Opacity was 255, so only the blend mode chose this path and the
							// source ARGB is used unchanged.
							if (fillOpacity == 0xFF0000)
							{
								pixel[x] = APDFGraphics.ProcessColor(pixel[x], ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
							}
							else
							{
							    if (dataArray[tempIndex + 3] == 255)
							    {
							        pixel[x] = APDFGraphics.ProcessColor(pixel[x], fillOpacity << 8 | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
							    }
							    else
							    {
							        // Alpha becomes (source alpha * opacity) / 256 rounded down;
							        // the unchecked product may wrap, but the masked top byte
							        // stays right.
							        pixel[x] = APDFGraphics.ProcessColor(pixel[x], dataArray[tempIndex + 3] * fillOpacity & unchecked((int)0xFF000000) | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode);
							    }
							} // else
                        } // for
                    } // for
                }
                else
                {
                    // The opacity is still unshifted here; this case has DimParams and full
                    // opacity, with no mask data.
                    if (fillOpacity == 255 && maskData == null)
                    {
                        for (int y = height - 1; y >= 0; y--)
                        {
                            int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                            index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                            for (int x = 0; x < width; ++x)
                            {
                                tempIndex = index + offsetXs[x];
                                pixel[x] = APDFGraphics.ProcessColor(pixel[x], (byte)255, ((dataArray[tempIndex + 3] << 8 | dataArray[tempIndex + 2]) << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode, pDimParams);
                            } // for
                        } // for
                    }
                    else
                    {
                        // Full case with mask data or reduced opacity: the combined alpha, the
                        // mask byte or 255, and pDimParams all go to ProcessColor.
                        fillOpacity <<= 16;
                        
                        // Loop
                        int maskOffset;
                        for (int y = height - 1; y >= 0; y--)
                        {
                            maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                            int* pixel = (int*)((byte*)pBmpData.Scan0 + y * stride);
                            index = (int)(offsetY + (currentLine++ * yScale)) * m_iStride;

                            for (int x = 0; x < width; ++x)
                            {
                                tempIndex = index + offsetXs[x];
                                pixel[x] = APDFGraphics.ProcessColor(pixel[x], maskData != null ? maskData[maskOffset + x] : (byte)255, dataArray[tempIndex + 3] * fillOpacity & unchecked((int)0xFF000000) | (dataArray[tempIndex + 2] << 8 | dataArray[tempIndex + 1]) << 8 | dataArray[tempIndex], blendMode, pDimParams);
                            } // for
                        } // for
                    }
                }
			} // else

		} // Loop0Flip_32Bit_NN()

        #endregion Private methods
    }
}
