/*
 * Resamples the source image in m_oData into rows of a locked bitmap that is written as 32-bit
 * pixels, using a box filter: each destination pixel averages the source cells its footprint
 * covers, and the two edge cells on each axis get fractional weights. The three LoopOther methods
 * map every destination pixel through the six-entry matrix cm and size the box from the target
 * edge lengths in pPoints; they handle 8-bit palette indices, 3-byte pixels and 4-byte pixels. The
 * two Loop0 methods handle an axis-aligned scale and work out the column spans once before the row
 * loop; they handle a 1-bit mask and 8-bit palette indices. Each method chooses one of three modes
 * before its loops. Simple stores the result directly, except for a partly transparent 4-byte
 * source. Mid hands the current destination pixel and the new colour to APDFGraphics.ProcessColor,
 * and Full also passes a soft-mask byte.
 */
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;

    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Loop For DeviceRGB Encoded Bitmap APDFGraphics pixelFormat = PixelFormat.Format24bppRgb
        /// <summary>
        /// Fills width by height destination pixels from 8-bit palette indices in m_oData. Each
        /// destination pixel is mapped through cm into the source image, and the palette colours
        /// under a footprint sized from pPoints are box-averaged. The distance from pPoints[0] to
        /// pPoints[1] is the target length of the image's width edge, and the distance to
        /// pPoints[2] is the target length of its height edge. Destination pixels whose mapped
        /// centre falls outside the image are left unchanged. Row y of bmpData pairs with row
        /// pBmpRect.Y + y of the soft mask.
        /// </summary>
        unsafe protected void LoopOther_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, 
            BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, 
            int height,BBPointF[] pPoints, DimParams pDimParams)
        {
            byte iFillOpacity = pPDFGraphics.FillOpacity;
            // The soft mask comes from the graphics state only when the image's own transparency
            // flag is not SMask. Otherwise it stays null, and in this method Full mode is then
            // never chosen.
            byte[] oSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;
            
            // The soft mask is addressed as one byte per pixel across the background rectangle, so
            // that rectangle's width serves as the mask's row stride.
            int backgroundBitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int backgroundIndex;

            // Target lengths of the image's two edges, both measured from the first corner point.
            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
            float columnLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            // Any fill opacity other than 255, a non-zero blend mode or any transparency flag is
            // enough for Mid, and a soft mask takes precedence as Full. The alpha sums are
            // gathered only for Mid and Full, because Simple forces the alpha byte to 0xFF.
            ColorType eColorType = ColorType.Simple;
            if (oSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iFillOpacity != 255 || eBlendMode != 0 || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            // fScaleX and fScaleY are source pixels per target pixel along each edge. fRecipWidth
            // is taken from the full sizes before they are halved, so it is the reciprocal of the
            // box area. For example, a 400 by 300 image drawn with edges of 100 and 150 gives
            // scales of 4 and 2, an fRecipWidth of 1/8 and half-sizes of 2 and 1, so each box
            // spans 4 by 2 source pixels.
            float fScaleX = m_iWidth / lineLength;
            float fScaleY = m_iHeight / columnLength;
            float fRecipWidth = 1.0f / (fScaleY * fScaleX);
            fScaleY = 0.5f * fScaleY;
            fScaleX = 0.5f * fScaleX;

            // scanLine holds one weight per source row and sampleLine one per source column. Only
            // the two edge cells of the current box differ from 1.0, and each sampled pixel sets
            // them back to 1.0 before the next one.
            var scanLine = new float[m_iHeight + 2];
            var sampleLine = new float[m_iWidth + 2];

            // The colour channels are kept in their packed bit positions, for example green 0x80 is
            // stored as 0x8000. The weighted sum then divided by the area lands back in place, and
            // the mask strips the fraction bits that spill into lower channels.
            var tempPalette = BuildTempPalette(iFillOpacity, pDimParams);
            // Alpha4 keeps alpha in the low byte, so its average is masked and then shifted into
            // bits 24 to 31, while the colour tables already hold their channels in place. Table
            // entries past tempPalette.Length stay zero, so source indices beyond the palette add
            // nothing to the sums.
            var Alpha4 = new int[256];
            var Red4 = new int[256];
            var Green4 = new int[256];
            var Blue4 = new int[256];

            // For a palette entry 0x80FF4020, Blue4 gets 0x20, Green4 0x4000, Red4 0xFF0000 and
            // Alpha4 0x80. The & 0xFF after the arithmetic shift keeps alpha positive for entries
            // whose top bit is set.
            for (int temp = 0; temp < tempPalette.Length; temp++)
            {  // DeviceRGB
                int color4 = tempPalette[temp];
                Blue4[temp] = (color4 & 0xFF);
                Green4[temp] = (color4 & 0xFF00);
                Red4[temp] = (color4 & 0xFF0000);
                Alpha4[temp] = (color4 >> 24) & 0xFF;
            }

            // clear array
            for (int y = m_iHeight; y >= 0; y--)
            {
                scanLine[y] = 1.0f;
            }

            for (int ux = m_iWidth; ux >= 0; ux--)
            {
                sampleLine[ux] = 1.0f;
            }

            // isClipped is shared by all pixels. The unclipped path leaves it false and the
            // clipped path clears it after use, so it is only true for the pixel that set it.
            bool isClipped = false;

            // A destination sample (sx, sy) maps to source coordinates as inPixelX = cm[0]*sx +
            // cm[2]*sy + cm[4] and inPixelY = cm[1]*sx + cm[3]*sy + cm[5].
            byte[] imgData = m_oData;
            float scaleX   = cm[0];
            float xSkew    = cm[1];
            float ySkew    = cm[2];
            float scaleY   = cm[3];
            float originX  = cm[4];
            float originY  = cm[5];
            // Rows run from the bottom up. The weight arrays are restored after every sampled
            // pixel, so the order of rows does not change the output.
            for (int y = height - 1; y >= 0; y--)
            {
                // Start of this destination row within the soft mask; adding x gives the mask byte
                // for the pixel.
                backgroundIndex = (pBmpRect.Y + y) * backgroundBitmapStride + pBmpRect.X;

                // The destination row is read and written as 32-bit ints whatever the source
                // format, and stride is its pitch in bytes.
                int* pScan0 = (int*)((byte*) bmpData.Scan0 + y * stride);
                float fSampleY = offsetY + y;
                // Starts one step before offsetX because the loop increments before use, so pixel
                // 0 samples at offsetX.
                float fSampleX = offsetX - 1.0f;
                // The terms of the mapping that depend only on the row are computed once per row,
                // which leaves only the x terms inside the pixel loop.
                float baseX = ySkew * fSampleY + originX;
                float baseY = scaleY * fSampleY + originY;

                // Loop on Row pixel.
                for (int x = 0; x < width; ++x)
                {
                    fSampleX = fSampleX + 1.0f;
                    float inPixelX = scaleX * fSampleX + baseX;
                    float inPixelY = xSkew * fSampleX + baseY;
                    // Only the box centre has to lie inside the image. The box around it may still
                    // run past an edge, and it is clamped below.
                    if (inPixelX >= 0 && inPixelY >= 0 && inPixelX < m_iWidth && inPixelY < m_iHeight)
                    {
                        // The box runs from the centre minus the half-size to the centre plus the
                        // half-size, and truncation gives the first and last source rows it
                        // touches.
                        float rowFinal1 = inPixelY - fScaleY;
                        float rowFinal2 = inPixelY + fScaleY;
                        int rowIndex1 = (int)rowFinal1;
                        int rowIndex2 = (int)rowFinal2;
                        // Only the two edge cells get fractional weights, such as 1-(2.3-2)=0.7 at
                        // the start and 5.3-5=0.3 at the end. A box that reaches or passes an
                        // image edge is clamped, and isClipped switches the pixel to sum-normalised
                        // averaging.
                        if (rowIndex1 > 0)
                        {
                            scanLine[rowIndex1] = 1.0f - (rowFinal1 - rowIndex1);
                        }
                        else
                        {
                            rowIndex1 = 0;
                            isClipped = true;
                        }
                        if (rowIndex2 < m_iHeight)
                        {
                            scanLine[rowIndex2] = rowFinal2 - rowIndex2;
                        }
                        else
                        {
                            rowIndex2 = m_iHeight - 1;
                            isClipped = true;
                        }
                        // Byte offset of the box's first source row; the sums advance it by
                        // m_iStride for each row.
                        int stride_loop = rowIndex1 * m_iStride;

                        float colFinal1 = inPixelX - fScaleX;
                        float colFinal2 = inPixelX + fScaleX;
                        int colIndex1 = (int)colFinal1;
                        int colIndex2 = (int)colFinal2;
                        if (colIndex1 > 0)//the index is valid
                        {
                            sampleLine[colIndex1] = 1.0f - (colFinal1 - colIndex1);
                        }
                        else
                        {
                            colIndex1 = 0;
                            isClipped = true;
                        }
                        if (colIndex2 < m_iWidth)//the index is valid
                        {
                            sampleLine[colIndex2] = colFinal2 - colIndex2;
                        }
                        else
                        {
                            colIndex2 = m_iWidth - 1;
                            isClipped = true;
                        }

                        float flagBlue = 0.0f;
                        float flagGreen = 0.0f;
                        float flagRed = 0.0f;
                        float flagAlpha = 0.0f;
                        float area;
                        // In an unclipped box the weights on each axis add up to the box length,
                        // so multiplying by fRecipWidth gives the average. For example, rows from
                        // 2.3 to 5.3 get weights 0.7, 1, 1 and 0.3, which add up to 3, the box
                        // height.
                        if (!isClipped)
                        {
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    area = sampleLine[j] * scanLine[i];
                                    // Each source byte indexes the packed tables, so every sum
                                    // builds its channel at that channel's bit position.
                                    flagBlue += Blue4[(int)imgData[stride_loop + j]] * area;
                                    flagGreen += Green4[(int)imgData[stride_loop + j]] * area;
                                    flagRed += Red4[(int)imgData[stride_loop + j]] * area;
                                    if (eColorType != ColorType.Simple)
                                    {
                                        flagAlpha += Alpha4[(int)imgData[stride_loop + j]] * area;
                                    }
                                }
                                stride_loop += m_iStride;
                            }
                            switch (eColorType)
                            {
                                case ColorType.Simple:
                                    // The alpha byte is set to 0xFF, and each channel's average is
                                    // masked to its own byte before the channels are ORed
                                    // together.
                                    pScan0[x] = -16777216 | ((int)(flagRed * fRecipWidth) & 0xFF0000) | ((int)(flagGreen * fRecipWidth) & 0xFF00) | ((int)(flagBlue * fRecipWidth) & 0xFF);
                                    break;
                                case ColorType.Mid:
                                    // The alpha average is masked to a byte and shifted into the
                                    // top byte. ProcessColor receives the current destination
                                    // pixel, the new colour and eBlendMode, and its result
                                    // replaces the pixel.
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((((int)(flagAlpha * fRecipWidth)) & 0xFF) << 24) | ((int)(flagRed * fRecipWidth) & 0xFF0000) | ((int)(flagGreen * fRecipWidth) & 0xFF00) | ((int)(flagBlue * fRecipWidth) & 0xFF), eBlendMode);
                                    break;
                                case ColorType.Full:
                                    // Full passes this pixel's soft-mask byte, or 255 when there
                                    // is no mask. pDimParams was already given to
                                    // BuildTempPalette, so DimParams.None is passed here.
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, ((((int)(flagAlpha * fRecipWidth)) & 0xFF) << 24) | ((int)(flagRed * fRecipWidth) & 0xFF0000) | ((int)(flagGreen * fRecipWidth) & 0xFF00) | ((int)(flagBlue * fRecipWidth)) & 0xFF, eBlendMode, DimParams.None);
                                    break;
                          
                            }
                            // The edge cells are set back to 1.0 so the next box starts from
                            // all-ones arrays; a clamped end just rewrites a cell that was already
                            // 1.0.
                            sampleLine[colIndex1] = 1.0f;
                            sampleLine[colIndex2] = 1.0f;
                            scanLine[rowIndex1] = 1.0f;
                            scanLine[rowIndex2] = 1.0f;
                        }
                        else
                        {
                            // isClipped is reset here so that only boxes that really clip take the
                            // slower path.
                            isClipped = false;
                            // A clipped box loses part of its area, so the sum of the weights
                            // actually used, a, replaces fRecipWidth as the divisor. For example,
                            // a one-column box clamped to rows 0 and 1, with weights 1 and 0.4,
                            // divides by 1.4.
                            float a = 0.0f;
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    a += area = sampleLine[j] * scanLine[i];
                                    flagBlue += Blue4[(int)imgData[stride_loop + j]] * area;
                                    flagGreen += Green4[(int)imgData[stride_loop + j]] * area;
                                    flagRed += Red4[(int)imgData[stride_loop + j]] * area;
                                    if (eColorType != ColorType.Simple)
                                    {
                                        flagAlpha += Alpha4[(int)imgData[stride_loop + j]] * area;
                                    }
                                }
                                stride_loop += m_iStride;
                            }
                            switch (eColorType)
                            {
                                case ColorType.Simple:
                                    pScan0[x] = -16777216 | ((int)(flagRed / a) & 0xFF0000) | ((int)(flagGreen / a) & 0xFF00) | ((int)(flagBlue / a) & 0xFF);
                                    break;
                                case ColorType.Mid:
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((((int)(flagAlpha / a)) & 0xFF) << 24) | ((int)(flagRed / a) & 0xFF0000) | ((int)(flagGreen / a) & 0xFF00) | ((int)(flagBlue / a) & 0xFF), eBlendMode);
                                    break;
                                case ColorType.Full:
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, ((((int)(flagAlpha / a)) & 0xFF) << 24) | ((int)(flagRed / a) & 0xFF0000) | ((int)(flagGreen / a) & 0xFF00) | ((int)(flagBlue / a) & 0xFF), eBlendMode, DimParams.None);
                                    break;
                            }
                            sampleLine[colIndex1] = 1.0f;
                            sampleLine[colIndex2] = 1.0f;
                            scanLine[rowIndex1] = 1.0f;
                            scanLine[rowIndex2] = 1.0f;
                        }
                    }
                }
            }
        }
        #endregion

        #region Loop For DeviceRGB Encoded Bitmap APDFGraphics pixelFormat = PixelFormat.Format32bppRgb
        /// <summary>
        /// Uses the same mapped box filter as LoopOther_8Bit_HBC, but reads three bytes per source
        /// pixel, in blue, green, red order, straight from m_oData without a palette. In every mode
        /// the output alpha is the fill opacity, and Full mode passes pDimParams on to
        /// ProcessColor.
        /// </summary>
        unsafe protected void LoopOther_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, 
            BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, 
            int height, BBPointF[] pPoints, DimParams pDimParams)
        {
            int alpha1 = pPDFGraphics.FillOpacity;
            byte[] oSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;
            int backgroundBitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int backgroundIndex;

            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
            float columnLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            ColorType eColorType = ColorType.Simple;
            // A pDimParams other than None also forces Full here, because this path has no palette
            // to carry it and ProcessColor receives it instead.
            if (!pDimParams.IsNone || oSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (alpha1 != 0xFF || eBlendMode != 0 || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }
            
            // The fill opacity is moved into the alpha byte once, so each packed result is alpha1
            // ORed with the colour. Simple is chosen only when the opacity is 0xFF, which makes
            // alpha1 0xFF000000 in that mode.
            alpha1 <<= 24;

            float fScaleX = m_iWidth / lineLength;
            float fScaleY = m_iHeight / columnLength;
            float fRecipWidth = 1.0f / (fScaleY * fScaleX);
            fScaleY = 0.5f * fScaleY;
            fScaleX = 0.5f * fScaleX;

            // One weight per source row and per source column, reset to 1.0 around each box as in
            // the 8-bit path.
            var scanLine = new float[m_iHeight + 2];
            var sampleLine = new float[m_iWidth + 2];

            // Clear array
            for (int y = m_iHeight; y >= 0; y--) {
                scanLine[y] = 1;
            }
            for (int ux = m_iWidth; ux >= 0; ux--) {
                sampleLine[ux] = 1;
            }

            bool isClipped = false;

            byte[] imgData = m_oData;
            float scaleX   = cm[0];
            float xSkew    = cm[1];
            float ySkew    = cm[2];
            float scaleY   = cm[3];
            float originX  = cm[4];
            float originY  = cm[5];
            for (int y = height - 1; y >= 0; y--)
            {
                backgroundIndex = (pBmpRect.Y + y) * backgroundBitmapStride + pBmpRect.X;

                int* pScan0 = (int*)((byte*)bmpData.Scan0 + y * stride);
                float sampleY = offsetY + y;
                float sampleX = offsetX - 1.0f;
                float baseX = ySkew * sampleY + originX;
                float baseY = scaleY * sampleY + originY;
                for (int x = 0; x < width; ++x)
                {
                    sampleX = sampleX + 1.0f;
                    float inPixelX = scaleX * sampleX + baseX;
                    float inPixelY = xSkew * sampleX + baseY;
                    if (inPixelX >= 0 && inPixelY >= 0 && inPixelX < m_iWidth && inPixelY < m_iHeight)
                    {
                        float rowFinal1 = inPixelY - fScaleY;
                        float rowFinal2 = inPixelY + fScaleY;
                        int rowIndex1 = (int)rowFinal1;
                        int rowIndex2 = (int)rowFinal2;
                        // Clamping follows the 8-bit path: a start index of 0 or less, or an end
                        // index at or past the image size, marks the box as clipped.
                        if (rowIndex1 > 0)
                        {
                            scanLine[rowIndex1] = 1.0f - (rowFinal1 - rowIndex1);
                        }
                        else
                        {
                            isClipped = true;
                            rowIndex1 = 0;
                        }
                        if (rowIndex2 < m_iHeight)
                        {
                            scanLine[rowIndex2] = rowFinal2 - rowIndex2;
                        }
                        else
                        {
                            rowIndex2 = m_iHeight - 1;
                            isClipped = true;
                        }
                        // Offsets are in bytes: each source row is m_iStride bytes long and each
                        // pixel is three bytes wide, at j * 3.
                        int stride_loop = rowIndex1 * m_iStride;

                        float colFinal1 = inPixelX - fScaleX;
                        float colFinal2 = inPixelX + fScaleX;
                        int colIndex1 = (int)colFinal1;
                        int colIndex2 = (int)colFinal2;
                        if (colIndex1 > 0)//the index is valid
                        {
                            sampleLine[colIndex1] = 1.0f - (colFinal1 - colIndex1);
                        }
                        else
                        {
                            colIndex1 = 0;
                            isClipped = true;
                        }
                        if (colIndex2 < m_iWidth)//the index is valid
                        {
                            sampleLine[colIndex2] = colFinal2 - colIndex2;
                        }
                        else
                        {
                            colIndex2 = m_iWidth - 1;
                            isClipped = true;
                        }

                        float flagBlue = 0.0f;
                        float flagGreen = 0.0f;
                        float flagRed = 0.0f;
                        float area;
                        // Unclipped boxes divide by fRecipWidth, and clipped boxes divide by the
                        // weight sum gathered in the else branch.
                        if (!isClipped)
                        {
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    area = sampleLine[j] * scanLine[i];
                                    int pixelOffset = stride_loop + j * 3; // 3 Bytes per pixel 
                                    // Within a pixel the bytes run blue, green, red.
                                    flagBlue += imgData[pixelOffset] * area;
                                    flagGreen += imgData[pixelOffset + 1] * area;
                                    flagRed += imgData[pixelOffset + 2] * area;
                                }
                                stride_loop += m_iStride;
                            }
                            switch (eColorType)
                            {
                                case ColorType.Simple:
                                    // Multiplying by 0x100 shifts left one byte, so (R * 0x100 |
                                    // G) * 0x100 | B puts red, green and blue in bits 16 to 23, 8
                                    // to 15 and 0 to 7. Unlike the 8-bit path, the averages are
                                    // not masked, so each one has to stay within 0 to 255.
                                    pScan0[x] = alpha1 | (((int)(flagRed * fRecipWidth) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100) | (int)(flagBlue * fRecipWidth);
                                    break;
                                case ColorType.Mid:
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], alpha1 | (((int)(flagRed * fRecipWidth) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100) | (int)(flagBlue * fRecipWidth), eBlendMode);
                                    break;
                                case ColorType.Full:
                                    // The soft-mask byte, or 255, is passed first, and pDimParams
                                    // is passed on unchanged.
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, alpha1 | (((int)(flagRed * fRecipWidth) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100) | (int)(flagBlue * fRecipWidth), eBlendMode, pDimParams);
                                    break;
                            }
                            sampleLine[colIndex1] = 1.0f;
                            sampleLine[colIndex2] = 1.0f;
                            scanLine[rowIndex1] = 1.0f;
                            scanLine[rowIndex2] = 1.0f;
                        }
                        else
                        {
                            // flagAlpha here holds the sum of the weights used, not an alpha
                            // value, and serves as the divisor for the clipped average.
                            float flagAlpha = 0.0f;
                            isClipped = false;
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    flagAlpha += area = sampleLine[j] * scanLine[i];
                                    int pixelOffset = stride_loop + j * 3; // 3 Bytes per pixel 
                                    flagBlue += imgData[pixelOffset] * area;
                                    flagGreen += imgData[pixelOffset + 1] * area;
                                    flagRed += imgData[pixelOffset + 2] * area;
                                }
                                stride_loop += m_iStride;
                            }
                            switch (eColorType)
                            {
                                case ColorType.Simple:
                                    pScan0[x] = alpha1 | (((int)(flagRed / flagAlpha) * 0x100 | (int)(flagGreen / flagAlpha)) * 0x100) | (int)(flagBlue / flagAlpha);
                                    break;
                                case ColorType.Mid:
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], alpha1 | (((int)(flagRed / flagAlpha) * 0x100 | (int)(flagGreen / flagAlpha)) * 0x100) | (int)(flagBlue / flagAlpha), eBlendMode);
                                    break;
                                case ColorType.Full:
                                    pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, alpha1 | (((int)(flagRed / flagAlpha) * 0x100 | (int)(flagGreen / flagAlpha)) * 0x100) | (int)(flagBlue / flagAlpha), eBlendMode, pDimParams);
                                    break;
                            }
                            sampleLine[colIndex1] = 1.0f;
                            sampleLine[colIndex2] = 1.0f;
                            scanLine[rowIndex1] = 1.0f;
                            scanLine[rowIndex2] = 1.0f;
                        }
                    }
                }
            }
        }
        #endregion
#region Loop For DeviceRGB Encoded Bitmap APDFGraphics pixelFormat = PixelFormat.Format32bppRgb
        /// <summary>
        /// Mapped box filter for four-byte source pixels in blue, green, red, alpha order. The
        /// averaged source alpha is combined with the fill opacity. If the combined alpha is zero,
        /// the pixel is skipped. A fully opaque result in Simple mode is stored directly. imageRect
        /// is not read by this method.
        /// </summary>
        unsafe protected void LoopOther_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, 
            BitmapData bmpData, int stride, float[] cm, BBRectangle imageRect, float offsetX, float offsetY, 
            int width, int height, BBPointF[] pPoints, DimParams pDimParams)
        {

            int alpha1 = pPDFGraphics.FillOpacity;
            byte[] oSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;
            int backgroundBitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int backgroundIndex;

            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
            float columnLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            ColorType eColorType = ColorType.Simple;
            if (!pDimParams.IsNone || oSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (alpha1 != 0xFF || eBlendMode != 0)
            {
                eColorType = ColorType.Mid;
            }

            float fScaleX = m_iWidth / lineLength;
            float fScaleY = m_iHeight / columnLength;
            float fRecipWidth = 1.0f / (fScaleY * fScaleX);
            fScaleY = 0.5f * fScaleY;
            fScaleX = 0.5f * fScaleX;

            var scanLine = new float[m_iHeight + 2];
            var sampleLine = new float[m_iWidth + 2];
            for (int y = m_iHeight; y >= 0; y--)
            {
                scanLine[y] = 1;
            }
            for (int ux = m_iWidth; ux >= 0; ux--)
            {
                sampleLine[ux] = 1;
            }

            bool isClipped = false;

            byte[] imgData = m_oData;
            float scaleX = cm[0];
            float xSkew = cm[1];
            float ySkew = cm[2];
            float scaleY = cm[3];
            float originX = cm[4];
            float originY = cm[5];
            for (int y = height - 1; y >= 0; y--)
            {
                backgroundIndex = (pBmpRect.Y + y) * backgroundBitmapStride + pBmpRect.X;

                int* pScan0 = (int*)((byte*)bmpData.Scan0 + y * stride);
                float sampleY = offsetY + y;
                float sampleX = offsetX - 1.0f;
                float baseX = ySkew * sampleY + originX;
                float baseY = scaleY * sampleY + originY;

                // Loop on Row pixel.
                for (int x = 0; x < width; ++x)
                {
                    sampleX = sampleX + 1.0f;
                    float inPixelX = scaleX * sampleX + baseX;
                    float inPixelY = xSkew * sampleX + baseY;
                    
                    if (inPixelX >= 0 && inPixelY >= 0 && inPixelX < m_iWidth && inPixelY < m_iHeight)
                    {
                        float sampleY1 = inPixelY - fScaleY;
                        float sampleY2 = inPixelY + fScaleY;
                        int rowIndex1 = (int)sampleY1;
                        int rowIndex2 = (int)sampleY2;
                        if (rowIndex1 > 0)
                        {
                            scanLine[rowIndex1] = 1.0f - (sampleY1 - rowIndex1);
                        }
                        else
                        {
                            rowIndex1 = 0;
                            isClipped = true;
                        }
                        if (rowIndex2 < m_iHeight)
                        {
                            scanLine[rowIndex2] = sampleY2 - rowIndex2;
                        }
                        else
                        {
                            rowIndex2 = m_iHeight - 1;
                            isClipped = true;
                        }
                        int stride_loop = rowIndex1 * m_iStride;

                        float sampleX1 = inPixelX - fScaleX;
                        float sampleX2 = inPixelX + fScaleX;
                        int colIndex1 = (int)sampleX1;
                        int colIndex2 = (int)sampleX2;
                        if (colIndex1 > 0)//the index is valid
                        {
                            sampleLine[colIndex1] = 1.0f - (sampleX1 - colIndex1);
                        }
                        else
                        {
                            colIndex1 = 0;
                            isClipped = true;
                        }
                        if (colIndex2 < m_iWidth)//the index is valid
                        {
                            sampleLine[colIndex2] = sampleX2 - colIndex2;
                        }
                        else
                        {
                            colIndex2 = m_iWidth - 1;
                            isClipped = true;
                        }
                        float flagAlpha = 0.0f;
                        float flagBlue = 0.0f;
                        float flagGreen = 0.0f;
                        float flagRed = 0.0f;
                        float area;
                        if (!isClipped)
                        {
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    area = sampleLine[j] * scanLine[i];
                                    // Offset of the pixel's first byte: four bytes per pixel, with
                                    // alpha last.
                                    int sSize = stride_loop + j * 4; // 4 Bytes per pixel
                                    flagBlue += imgData[sSize] * area;
                                    flagGreen += imgData[sSize + 1] * area;
                                    flagRed += imgData[sSize + 2] * area;
                                    flagAlpha += imgData[sSize + 3] * area;
                                }
                                stride_loop += m_iStride;
                            }
                            // With a fill opacity of zero the destination pixel is not written.
                            if (alpha1 != 0)
                            {
                                int alpha2;
                                // At full fill opacity the averaged source alpha is used as it is,
                                // moved into bits 8 to 15 so the packing below lifts it into the
                                // top byte.
                                if (alpha1 == 0xFF)
                                {
                                    alpha2 = (byte)(flagAlpha * fRecipWidth) * 0x100;
                                }
                                else
                                {
                                    // Otherwise the two opacities are multiplied and the high byte
                                    // of the product is kept. For example, source alpha 128 with
                                    // fill opacity 200 gives 25600, or 0x6400, so the result alpha
                                    // is 0x64. A source alpha of 255 takes the fill opacity
                                    // unchanged.
                                    alpha2 = (byte)(flagAlpha * fRecipWidth);
                                    // A fully transparent average skips the pixel. The edge
                                    // weights are restored first, because continue jumps past the
                                    // restore at the end.
                                    if (alpha2 == 0)
                                    {
                                        sampleLine[colIndex1] = 1.0f;
                                        sampleLine[colIndex2] = 1.0f;
                                        scanLine[rowIndex1] = 1.0f;
                                        scanLine[rowIndex2] = 1.0f;
                                        continue;
                                    }
                                    if (alpha2 == 0xFF)
                                    {
                                        alpha2 = alpha1 * 0x100;
                                    }
                                    else
                                    {
                                        alpha2 *= alpha1;
                                        alpha2 &= 0xFF00;
                                    }
                                }
                                switch (eColorType)
                                {
                                    case ColorType.Simple:
                                        // Only a result alpha of 0xFF, held as 0xFF00 before
                                        // packing, is written straight to the destination. Any
                                        // other alpha goes through ProcessColor even in Simple
                                        // mode.
                                        if (alpha2 == 0xFF00)
                                        {
                                            pScan0[x] = -16777216 | (((int)(flagRed * fRecipWidth) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100) | (int)(flagBlue * fRecipWidth);
                                        }
                                        else
                                        {
                                            // In ((alpha2 | R) * 0x100 | G) * 0x100 | B, alpha2
                                            // already sits in bits 8 to 15, so the two byte shifts
                                            // leave alpha on top with red, green and blue below
                                            // it.
                                            pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((alpha2 | (int)(flagRed * fRecipWidth)) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100 | (int)(flagBlue * fRecipWidth), eBlendMode);
                                        }
                                        break;
                                    case ColorType.Mid:
                                        pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((alpha2 | (int)(flagRed * fRecipWidth)) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100 | (int)(flagBlue * fRecipWidth), eBlendMode);
                                        break;
                                    case ColorType.Full:
                                        pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, ((alpha2 | (int)(flagRed * fRecipWidth)) * 0x100 | (int)(flagGreen * fRecipWidth)) * 0x100 | (int)(flagBlue * fRecipWidth), eBlendMode, pDimParams);
                                        break;
                                }
                                sampleLine[colIndex1] = 1.0f;
                                sampleLine[colIndex2] = 1.0f;
                                scanLine[rowIndex1] = 1.0f;
                                scanLine[rowIndex2] = 1.0f;
                            }
                        }
                        else
                        {
                            // a collects the weights actually used, so the clipped average divides
                            // by the area the box covers inside the image.
                            float a = 0.0f;
                            isClipped = false;
                            int alpha2;
                            for (int i = rowIndex1; i <= rowIndex2; ++i)
                            {
                                for (int j = colIndex1; j <= colIndex2; ++j)
                                {
                                    a += area = sampleLine[j] * scanLine[i];
                                    int sSize = stride_loop + j * 4; // 4 Bytes per pixel
                                    flagBlue += imgData[sSize] * area;
                                    flagGreen += imgData[sSize + 1] * area;
                                    flagRed += imgData[sSize + 2] * area;
                                    flagAlpha += imgData[sSize + 3] * area;
                                }
                                stride_loop += m_iStride;
                            }
                            if (alpha1 != 0)
                            {
                                if (alpha1 == 0xFF)
                                {
                                    alpha2 = (byte)(flagAlpha / a) * 0x100;
                                }
                                else
                                {
                                    alpha2 = (byte)(flagAlpha / a);
                                    // Same alpha rules as the unclipped branch, with every average
                                    // taken over a instead of the full area.
                                    if (alpha2 == 0)
                                    {
                                        sampleLine[colIndex1] = 1.0f;
                                        sampleLine[colIndex2] = 1.0f;
                                        scanLine[rowIndex1] = 1.0f;
                                        scanLine[rowIndex2] = 1.0f;
                                        continue;
                                    }
                                    if (alpha2 == 255)
                                    {
                                        alpha2 = alpha1 * 0x100;
                                    }
                                    else
                                    {
                                        alpha2 *= alpha1;
                                        alpha2 &= 0xFF00;
                                    }
                                }
                                switch (eColorType)
                                {
                                    case ColorType.Simple:
                                        if (alpha2 == 65280)
                                        {
                                            pScan0[x] = -16777216 | (((int)(flagRed / a) * 0x100 | (int)(flagGreen / a)) * 0x100) | (int)(flagBlue / a);
                                        }
                                        else
                                        {
                                            pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((alpha2 | (int)(flagRed / a)) * 0x100 | (int)(flagGreen / a)) * 0x100 | (int)(flagBlue / a), eBlendMode);
                                        }
                                        break;
                                    case ColorType.Mid:
                                        pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], ((alpha2 | (int)(flagRed / a)) * 0x100 | (int)(flagGreen / a)) * 0x100 | (int)(flagBlue / a), eBlendMode);
                                        break;
                                    case ColorType.Full:
                                        pScan0[x] = APDFGraphics.ProcessColor(pScan0[x], (oSMaskData != null) ? oSMaskData[backgroundIndex + x] : (byte)255, ((alpha2 | (int)(flagRed / a)) * 0x100 | (int)(flagGreen / a)) * 0x100 | (int)(flagBlue / a), eBlendMode, pDimParams);
                                        break;
                                }
                                sampleLine[colIndex1] = 1.0f;
                                sampleLine[colIndex2] = 1.0f;
                                scanLine[rowIndex1] = 1.0f;
                                scanLine[rowIndex2] = 1.0f;
                            }
                        }
                    }
                }
            }
        }
        #endregion

#region Loop For 1BitPerComp Encoded Bitmap APDFGraphics pixelFormat = PixelFormat.Format8bppIndexed
        /// <summary>
        /// Resamples a 1-bit mask with an axis-aligned scale. Each destination pixel covers fX by
        /// fY source cells, starting at offsetX * xScale across and offsetY down. The weighted
        /// share of set bits under it becomes an index into m_oAlaisPalette, and that entry is
        /// stored or blended. Column spans are worked out once for all rows, and row spans are
        /// worked out per row as yPosition advances.
        /// </summary>
        protected unsafe void Loop0_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, 
            BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, 
            int offsetX, int offsetY, int width, int height)
        {
            byte iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;
            int backgroundBitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int backgroundIndex;

            ColorType eColorType = ColorType.Simple;
            if (oSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iFillOpacity != 255 || eBlendMode != 0 || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }
            
            // A scale below 1 is raised to 1, so every box covers at least one cell's worth of
            // area. The per-pixel advance uses the same raised value.
            var fY = (yScale >= 1.0f) ? yScale : 1.0f;
            var fX = (xScale >= 1.0f) ? xScale : 1.0f;
            // recipWidth is 0x64 divided by the box area. A box whose cells are all set has opct
            // equal to fX * fY and so gives palette index 0x64, and a box with no set bits gives
            // index 0.
            float recipWidth = 0x64 / (fX * fY);

            // For each destination column these hold the first and last source column and the
            // weights of those two edge cells. They do not depend on the row, so they are filled
            // once.
            int[] column  = new int[width];
            int[] column2 = new int[width];
            var column3 = new float[width];
            var column4 = new float[width];

            var SteeP = new float[m_iHeight + 1];
            var Shallow = new float[m_iWidth + 1];

            // Clear array
            for (int y = m_iHeight; y >= 0; y--) {
                SteeP[y] = 1.0f;
            }
            for (int x = m_iWidth; x >= 0; x--) {
                Shallow[x] = 1.0f;
            }

            // Initialize vertical coordinate
            float xPosition = offsetX * xScale;
            for (int x = 0; x < width; ++x)
            {
                //Get Shallow rectilinear coordinate
                float xLeftPtr = xPosition + fX;
                int xTargetLeft = (int)xPosition;
                int xTargetRight = (int)xLeftPtr;
                // The left weight is the part of the first cell that lies inside the box. For
                // example, a box from 2.5 to 4.5 gives 0.5 for cell 2, 1.0 for cell 3 and 0.5 for
                // cell 4.
                column3[x] = 1.0f - (xPosition - xTargetLeft);
                // A right end at or past the image width is clamped to the last column, which then
                // gets the full weight of 1.0.
                if (xTargetRight >= m_iWidth)
                {
                    column4[x] = 1.0f;
                    xTargetRight = m_iWidth - 1;
                }
                else
                {
                    column4[x] = xLeftPtr - xTargetRight;
                }
                column[x] = xTargetLeft;
                column2[x] = xTargetRight;
                // Boxes are contiguous: each column's box starts where the previous one ended.
                xPosition = xLeftPtr;
            }
            // Get horizontal coordinate
            float yPosition = offsetY;

            // The mask holds one bit per source pixel, packed into rows of m_iStride bytes.
            byte[] oMask1BitData = m_oData;

            for (int i1 = 0; i1 < height; ++i1)
            {
                // Start of this destination row within the soft mask.
                backgroundIndex = (pBmpRect.Y + i1) * backgroundBitmapStride + pBmpRect.X;

                int* pScan0 = (int*)((byte*)bmpData.Scan0 + i1 * stride);
                float yBottomPtr = yPosition + fY;
                int yTargetTop = (int)yPosition;
                int yTargetBottom = (int)yBottomPtr;
                // Row weights are written but never reset. Each row's top cell is the previous
                // row's unclamped bottom cell, so the old bottom weight is overwritten before it
                // is read, and the rows above are not read again.
                SteeP[yTargetTop] = 1.0f - (yPosition - yTargetTop);
                SteeP[yTargetBottom] = yBottomPtr - yTargetBottom;
                if (yTargetBottom >= m_iHeight)
                {
                    yTargetBottom = m_iHeight - 1;
                }
                yPosition = yBottomPtr;
                // Byte offset of the box's top source row within the mask.
                int targetTop_Stride = yTargetTop * m_iStride;

                for (int i2 = 0; i2 < width; ++i2)
                {
                    int xTargetLeft = column[i2];
                    int xTargetRight = column2[i2];
                    // Edge weights for this column. Interior cells keep 1.0 because box edges only
                    // move rightward, so no interior cell of one box is an edge of another.
                    Shallow[xTargetLeft] = column3[i2];
                    Shallow[xTargetRight] = column4[i2];
                    int targetLeft_Stride = targetTop_Stride;

                    float opct = 0.0f;
                    for (int i3 = yTargetTop; i3 <= yTargetBottom; ++i3)
                    {
                        for (int i4 = xTargetLeft; i4 <= xTargetRight; ++i4)
                        {
                            // Bits are read most significant first: column i4 lives in byte i4 >>
                            // 3 at bit 7 - (i4 & 7), which is what ~i4 & 7 gives. For example,
                            // column 10 is bit 5 of byte 1. Only set bits add their weight to
                            // opct.
                            if ((oMask1BitData[targetLeft_Stride + (i4 >> 3)] & 1 << (~i4 & 7)) > 0 /*Is its not a transparent Bit*/)
                            {
                                opct += Shallow[i4] * SteeP[i3];
                            }
                        }
                        targetLeft_Stride += m_iStride;
                    }

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Simple stores the palette entry as it is, with no blending against
                            // the destination.
                            pScan0[i2] = m_oAlaisPalette[(int)(opct * recipWidth)];
                            break;
                        case ColorType.Mid:
                            {
                                pScan0[i2] = APDFGraphics.ProcessColor(pScan0[i2], m_oAlaisPalette[(int)(opct * recipWidth)], eBlendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                // Full passes this pixel's soft-mask byte, or 255 without a mask,
                                // together with DimParams.None.
                                pScan0[i2] = APDFGraphics.ProcessColor(pScan0[i2], (oSMaskData != null) ? oSMaskData[backgroundIndex + i2] : (byte)255, m_oAlaisPalette[(int)(opct * recipWidth)], eBlendMode, DimParams.None);
                                break;
                            }
                    }
                }
            }
        }
        #endregion

        #region Loop For 1BitPerComp Encoded Bitmap APDFGraphics pixelFormat = PixelFormat.Format32bppRgb
        /// <summary>
        /// Axis-aligned box filter over 8-bit palette indices. It combines the column-span
        /// precomputation of Loop0_1Bit_HBC with the packed palette tables of LoopOther_8Bit_HBC.
        /// Each destination pixel averages the palette colours of the fX by fY source cells under
        /// it, then stores or blends the packed result.
        /// </summary>
        unsafe protected void Loop0_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, 
            BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, 
            int offsetX, int offsetY, int width, int height)
        {
            byte iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;
            int backgroundBitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int backgroundIndex;

            ColorType eColorType = ColorType.Simple;
            if (oSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iFillOpacity != 255 || eBlendMode != 0 || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            float fY = (yScale >= 1.0f) ? yScale : 1.0f;
            float fX = (xScale >= 1.0f) ? xScale : 1.0f;
            // Here recipWidth is the plain reciprocal of the box area, so the weighted sums become
            // channel averages.
            float recipWidth = 1.0f / (fX * fY);
            // column and column2 hold each destination column's first and last source column, and
            // column3 and column4 hold the weights of those two cells. spanStop holds the row
            // weights and spanFlag the column weights.
            var column          = new int[width];
            var column2         = new int[width];
            var column3         = new float[width];
            var column4         = new float[width];
            var spanStop        = new float[m_iHeight + 1];
            var spanFlag        = new float[m_iWidth + 1];

            // Clear array
            for (int y = m_iHeight; y >= 0; y--) {
                spanStop[y] = 1.0f;
            }
            for (int x = m_iWidth; x >= 0; x--) {
                spanFlag[x] = 1.0f;
            }

            // Initialize vertical coordinate
            float xRaster = offsetX * xScale;
            for (int x = 0; x < width; ++x)
            {
                //Get Left rectilinear coordinate
                float span1  = xRaster + fX;
                int xIndex1 = (int)xRaster;
                int xIndex2 = (int)span1;
                // For example, a box from 1.25 to 3.75 gives 0.75 for cell 1, 1.0 for cell 2 and
                // 0.75 for cell 3, adding up to an fX of 2.5.
                column3[x] = 1.0f - (xRaster - xIndex1);
                // Past the image width the box is cut at the last column, which then counts fully.
                if (xIndex2 >= m_iWidth)
                {
                    column4[x] = 1.0f;
                    xIndex2 = m_iWidth - 1;
                }
                else
                {
                    column4[x] = span1 - xIndex2;
                }
                column[x]  = xIndex1;
                column2[x] = xIndex2;
                xRaster = span1;
            }
            // Initialize horizontal coordinate
            float yRaster = offsetY;
            // One palette index per source pixel, in rows of m_iStride bytes.
            byte[] oScanLineData = m_oData;

            // The colour channels are stored in their packed positions so that the weighted sums can be
            // masked straight into 0xAARRGGBB. Alpha is summed only when the result is blended.
            int[] tempPalette = BuildTempPalette(iFillOpacity, pDimParams);
            // Same table layout as in LoopOther_8Bit_HBC; color4 holds alpha in its low byte.
            var color4 = new int[256];
            var Red4 = new int[256];
            var Green4 = new int[256];
            var Blue4 = new int[256];

            for (int temp = 0; temp < tempPalette.Length; temp++)
            {  // DeviceRGB
                int color = tempPalette[temp];
                Blue4[temp] = (color & 0xFF);
                Green4[temp] = (color & 0xFF00);
                Red4[temp] = (color & 0xFF0000);
                color4[temp] = (color >> 24) & 0xFF;
            }

            for (int i1 = 0; i1 < height; ++i1)
            {
                backgroundIndex = (pBmpRect.Y + i1) * backgroundBitmapStride + pBmpRect.X;

                int* pScan0 = (int*)((byte*)bmpData.Scan0 + i1 * stride);
                float span2 = yRaster + fY;
                int span3 = (int)yRaster;
                int span4 = (int)span2;
                // As in Loop0_1Bit_HBC, these row weights are overwritten by the next row rather
                // than reset, because the next row's top cell is this row's unclamped bottom cell.
                spanStop[span3] = 1.0f - (yRaster - span3);
                spanStop[span4] = span2 - span4;
                if (span4 >= m_iHeight)
                {
                    span4 = m_iHeight - 1;
                }
                yRaster = span2;
                // Byte offset of the box's top source row.
                int intermediateIndex = span3 * m_iStride;

                for (int i2 = 0; i2 < width; ++i2)
                {
                    int targetIndex1 = column[i2];
                    int targetIndex2 = column2[i2];
                    // Column edge weights are rewritten for each pixel, while the interior cells
                    // keep 1.0.
                    spanFlag[targetIndex1] = column3[i2];
                    spanFlag[targetIndex2] = column4[i2];
                    int intermediateCell = intermediateIndex;
                    float result01 = 0.0f;
                    float result02 = 0.0f;
                    float result03 = 0.0f;
                    float result04 = 0.0f;
                    for (int i3 = span3; i3 <= span4; ++i3)
                    {
                        for (int i4 = targetIndex1; i4 <= targetIndex2; ++i4)
                        {
                            // coefficient is the product of the column and row weights, the share
                            // of that cell that lies inside the box.
                            float coefficient = spanFlag[i4] * spanStop[i3];
                            result01 += Blue4[(int)oScanLineData[intermediateCell + i4]] * coefficient;
                            result02 += Green4[(int)oScanLineData[intermediateCell + i4]] * coefficient;
                            result03 += Red4[(int)oScanLineData[intermediateCell + i4]] * coefficient;
                            if (eColorType != ColorType.Simple)
                            {
                                result04 += color4[(int)oScanLineData[intermediateCell + i4]] * coefficient;
                            }
                        }
                        intermediateCell += m_iStride;
                    }
                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // The top byte is set to 0xFF, and each channel's average is masked
                            // into its own byte.
                            pScan0[i2] = -16777216 | ((int)(result03 * recipWidth) & 0xFF0000) | ((int)(result02 * recipWidth) & 0xFF00) | ((int)(result01 * recipWidth) & 0xFF);
                            break;
                        case ColorType.Mid:
                            pScan0[i2] = APDFGraphics.ProcessColor(pScan0[i2], ((((int)(result04 * recipWidth)) & 0xFF) << 24) | ((int)(result03 * recipWidth) & 0xFF0000) | ((int)(result02 * recipWidth) & 0xFF00) | ((int)(result01 * recipWidth) & 0xFF), eBlendMode);
                            break;
                        case ColorType.Full:
                            // pDimParams already went to BuildTempPalette, so ProcessColor
                            // receives DimParams.None along with the soft-mask byte, or 255 when
                            // there is no mask.
                            pScan0[i2] = APDFGraphics.ProcessColor(pScan0[i2], (oSMaskData != null) ? oSMaskData[backgroundIndex + i2] : (byte)255, ((((int)(result04 * recipWidth)) & 0xFF) << 24) | ((int)(result03 * recipWidth) & 0xFF0000) | ((int)(result02 * recipWidth) & 0xFF00) | ((int)(result01 * recipWidth) & 0xFF), eBlendMode, DimParams.None);
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
