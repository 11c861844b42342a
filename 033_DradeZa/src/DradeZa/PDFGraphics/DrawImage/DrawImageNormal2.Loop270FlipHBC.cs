using System.Drawing;
using System.Drawing.Imaging;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Raw;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        // Full-matrix 270° image flip-and-rotate with alpha
        protected unsafe void Loop270Flip_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        #region drastically indented
        {

            // Graphics variables
            byte fillOpacity = pPDFGraphics.FillOpacity; // This is the only alpha channel emulated for the 8 bpp.
            // The soft mask is read from the graphics state unless this image is itself an SMask,
            // so a mask image never masks itself.
            byte[] maskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            // Bitmap variables
            int srcWidth = pPDFGraphics.BackgroundRectangle.Width;
            int bitmapPos;

            // Set up the color type.
            ColorType colorType = ColorType.Simple;

            // Order matters: a mask forces Full even when opacity is 255 and the blend is Normal,
            // because each pixel needs its own mask byte.
            if (maskData != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                colorType = ColorType.Mid;
            }

            // Expand the beizer if it is small so no pixels are skipped.
            float vertScale = (yScale < 1) ? 1 : yScale;
            float horzScale = (xScale < 1) ? 1 : xScale;
            // Reciprocal of the footprint area, used to turn weighted sums back into 0-255
            // channels; with xScale 2.5 and yScale 2 it is 1/5 = 0.2.
            float scale = 1 / (horzScale * vertScale);

            // Calculate the intersecting area of each x position per row and each y position and slide position per column.
            int[] vertBottomPosition = new int[width];
            int[] vertTopPosition = new int[width];
            float[] vertBottomWeight = new float[width];
            float[] vertTopWeight = new float[width];

            // One slot past the last source row so an edge index that lands exactly on m_iHeight
            // is still in range; every slot defaults to full weight 1.
            float[] vertWeights = new float[m_iHeight + 1];
            for (int idx = m_iHeight; idx >= 0; --idx)
            {
                vertWeights[idx] = 1;
            }

            // Same sizing as vertWeights: m_iWidth + 1 slots, so an edge column that lands exactly
            // on m_iWidth is still in range.
            float[] horzWeights = new float[m_iWidth + 1];
            for (int idx = m_iWidth; idx >= 0; --idx)
            {
                horzWeights[idx] = 1;
            }

            
            // Calculate the weighting on the positions across the row.
            float posX;
            // The vertical footprint walks along destination columns, which is what makes this a
            // 90-degree turn; offsetY is scaled into source units first.
            float offPosX = -offsetY * yScale;
            // Filled from the back so destination column 0 maps to the last footprint, which is
            // the flip.
            int bufUpdateIdx = width;

            for (int idx = 0; idx < width; ++idx)
            {
                // Calulate the posX and determine if the pixel is incomplete.
                posX = offPosX + vertScale;

                int posXInt = (int)offPosX;
                int lenXInt = (int)posX;
                // The first source row covers only the part past its floor; at offPosX 2.3 its
                // weight is 0.7.
                vertBottomWeight[--bufUpdateIdx] = 1 - (offPosX - posXInt);
                // A footprint that runs past the last source row is clamped to it at full weight
                // rather than reading outside the image.
                if (lenXInt >= m_iHeight)
                {
                    vertTopWeight[bufUpdateIdx] = 1;
                    lenXInt = m_iHeight - 1;
                }
                else
                {
                    // The partial share of the last row; with posX 4.6 the row at 4 gets weight
                    // 0.6.
                    vertTopWeight[bufUpdateIdx] = posX - lenXInt;
                }

                // Store the positions
                vertBottomPosition[bufUpdateIdx] = posXInt;
                vertTopPosition[bufUpdateIdx] = lenXInt;
                offPosX = posX;
            }

            // Do palette lookup table.
            byte[] pixelData = m_oData;

            // Palette entries are packed 32-bit colours; each colour channel is kept in place in its own
            // table so weighted sums stay in position and are masked back out at the end.
            int[] paletteTable = BuildTempPalette(fillOpacity, pDimValue);

            int[] paletteBTable = new int[256];
            int[] paletteGTable = new int[256];
            int[] paletteRTable = new int[256];
            int[] paletteATable = new int[256];

            for (int idx = 0; idx < paletteTable.Length; idx++)
            {
                int paletteEntry = paletteTable[idx];
                // Red sits in the low byte here and blue in the third, so the stored byte order
                // differs from the 24- and 32-bit loops below.
                paletteRTable[idx] = paletteEntry & 0x00ff;
                paletteGTable[idx] = paletteEntry & 0xff00;
                paletteBTable[idx] = paletteEntry & 0xff0000;
                // Alpha is kept as 0-255, so the sum stays positive; it is shifted into the top
                // byte after scaling.
                paletteATable[idx] = (paletteEntry >> 24) & 0xff;
            }


            // This is prehand for a rotation and start the loop going backwards.
            float nextOffPosX = offsetX;

            // Rows are walked from the bottom up while nextOffPosX grows, so source columns
            // advance opposite to destination rows.
            for (int loopIdxHorz = height - 1; loopIdxHorz >= 0; --loopIdxHorz)
            {
                // Index of this row's first pixel in the full-page mask array, which is
                // BackgroundRectangle.Width wide.
                bitmapPos = (pBmpRect.Y + loopIdxHorz) * srcWidth + pBmpRect.X;
                int* pBufferXY = (int*)((byte*)bmpData.Scan0 + (long)loopIdxHorz * (long)stride);

                // Calculate the posX and determine if the pixel is incomplete.
                float nextPosX = nextOffPosX + horzScale;
                int posXInt = (int)nextOffPosX;
                int nextPosXInt = (int)nextPosX;
                // These two writes modify shared horzWeights; earlier rows' edge weights remain in
                // slots this row does not touch, which only work out because footprints move
                // strictly forward.
                horzWeights[posXInt] = 1 - (nextOffPosX - posXInt);
                horzWeights[nextPosXInt] = nextPosX - nextPosXInt;

                // The clamp happens after the weight write, so index m_iWidth can be written,
                // which is why horzWeights has m_iWidth + 1 slots.
                if (nextPosXInt >= m_iWidth)
                {
                    nextPosXInt = m_iWidth - 1;
                }

                nextOffPosX = nextPosX;

                
                // Start out columns at 0
                for (int pixelIdx = 0; pixelIdx < width; ++pixelIdx)
                {

                    float red = 0;
                    float green = 0;
                    float blue = 0;

                    float srcA = 0;
                    float weight;

                    // Get the position of the pixel in the memory array.
                    int vertPosInt = vertBottomPosition[pixelIdx];
                    int posXIntOffset = vertPosInt * m_iStride;

                    // Calculate the end of the position for intersection
                    int lenXInt = vertTopPosition[pixelIdx];

                    // Slide is based of the first position.
                    vertWeights[vertPosInt] = vertBottomWeight[pixelIdx];
                    // If bottom and top are the same row, this second write wins and the first
                    // row's partial weight is replaced.
                    vertWeights[lenXInt] = vertTopWeight[pixelIdx];

                    for (int xPos = vertPosInt; xPos <= lenXInt; ++xPos)
                    {
                        // One byte per source pixel in 8 bpp, so the column index is the byte
                        // offset.
                        int temp = posXIntOffset + posXInt;
                        for (int yPos = posXInt; yPos <= nextPosXInt; ++yPos)
                        {
                            weight = horzWeights[yPos] * vertWeights[xPos];

                            // Get indexed red value.
                            red += paletteRTable[pixelData[temp]] * weight;

                            // Get indexed green value.
                            green += paletteGTable[pixelData[temp]] * weight;

                            // Get indexed blue value.
                            blue += paletteBTable[pixelData[temp]] * weight;

                            // Get alpha value
                            if (colorType != ColorType.Simple)
                            {
                                // Alpha is summed only when it will be used; Simple writes a
                                // forced opaque top byte instead.
                                srcA += paletteATable[pixelData[temp]] * weight;
                            }

                            ++temp;
                        }
                        posXIntOffset += m_iStride;
                    }

                    
                    // Final check for alpha values
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            {
                                // Each channel is masked after scaling because the sums carry
                                // their bits in place; a rounding overshoot would spill into the
                                // neighbour otherwise.
                                pBufferXY[pixelIdx] = unchecked((int)0xff000000) | ((int)(blue * scale) & 0xff0000) | ((int)(green * scale) & 0xff00) | ((int)(red * scale) & 0xff);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], ((((int)(srcA * scale)) & 0xff) << 24) | ((int)(blue * scale) & 0xff0000) | ((int)(green * scale) & 0xff00) | ((int)(red * scale) & 0xff), blendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                // Without a page mask the full value 0xff is passed, so every
                                // pixel is treated as unmasked.
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], maskData?[bitmapPos + pixelIdx] ?? 0xff, ((((int)(srcA * scale)) & 0xff) << 24) | ((int)(blue * scale) & 0xff0000) | ((int)(green * scale) & 0xff00) | ((int)(red * scale) & 0xff), blendMode, -1);
                                break;
                            }
                    }
                }
            }
        }
        #endregion


        // Full-matrix 270° image flip-and-rotate with alpha
        protected unsafe void Loop270Flip_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        #region drastically indented
        {

            // Graphics variables
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            // Bitmap variables
            int srcWidth = pPDFGraphics.BackgroundRectangle.Width;
            int bitmapPos;

            // Set up the color type.
            ColorType colorType = ColorType.Simple;

            // Unlike the 8-bit loop, a dim value other than -1 also forces Full, since only that
            // overload takes pDimValue.
            if (pDimValue != -1 || maskData != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                colorType = ColorType.Mid;
            }

            // Moved to the alpha byte once here so every pixel can OR it in; 24 bpp has no alpha
            // of its own.
            fillOpacity <<= 24;

            // Expand the beizer if it is small so no pixels are skipped.
            float vertScale = (yScale < 1) ? 1 : yScale;
            float horzScale = (xScale < 1) ? 1 : xScale;
            float scale = 1 / (horzScale * vertScale);

            // Calculate the intersecting area of each x position per row and each y position and slide position per column.
            int[] vertBottomPosition = new int[width];
            int[] vertTopPosition = new int[width];
            float[] vertBottomWeight = new float[width];
            float[] vertTopWeight = new float[width];

            float[] vertWeights = new float[m_iHeight + 1];
            for (int idx = m_iHeight; idx >= 0; --idx)
            {
                vertWeights[idx] = 1;
            }

            float[] horzWeights = new float[m_iWidth + 1];
            for (int idx = m_iWidth; idx >= 0; --idx)
            {
                horzWeights[idx] = 1;
            }


            // Calculate the weighting on the positions across the row.
            float posX;
            float offPosX = -offsetY * yScale;
            int bufUpdateIdx = width;

            for (int idx = 0; idx < width; ++idx)
            {
                // Calulate the posX and determine if the pixel is incomplete.
                posX = offPosX + vertScale;

                int posXInt = (int)offPosX;
                int lenXInt = (int)posX;
                vertBottomWeight[--bufUpdateIdx] = 1 - (offPosX - posXInt);
                if (lenXInt >= m_iHeight)
                {
                    vertTopWeight[bufUpdateIdx] = 1;
                    lenXInt = m_iHeight - 1;
                }
                else
                {
                    vertTopWeight[bufUpdateIdx] = posX - lenXInt;
                }

                // Store the positions
                vertBottomPosition[bufUpdateIdx] = posXInt;
                vertTopPosition[bufUpdateIdx] = lenXInt;
                offPosX = posX;
            }


            byte[] pixelData = m_oData;


            // This is prehand for a rotation and start the loop going backwards.
            float nextOffPosX = offsetX;

            for (int loopIdxHorz = height - 1; loopIdxHorz >= 0; --loopIdxHorz)
            {
                bitmapPos = (pBmpRect.Y + loopIdxHorz) * srcWidth + pBmpRect.X;
                int* pBufferXY = (int*)((byte*)bmpData.Scan0 + (long)loopIdxHorz * (long)stride);

                // Calculate the posX and determine if the pixel is incomplete.
                float nextPosX = nextOffPosX + horzScale;
                int posXInt = (int)nextOffPosX;
                int nextPosXInt = (int)nextPosX;
                horzWeights[posXInt] = 1 - (nextOffPosX - posXInt);
                horzWeights[nextPosXInt] = nextPosX - nextPosXInt;

                if (nextPosXInt >= m_iWidth)
                {
                    nextPosXInt = m_iWidth - 1;
                }

                nextOffPosX = nextPosX;

                
                // Start out columns at 0
                for (int pixelIdx = 0; pixelIdx < width; ++pixelIdx)
                {

                    float red = 0;
                    float green = 0;
                    float blue = 0;

                    float weight;
                    int dataIdx;

                    // Get the position of the pixel in the memory array.
                    int vertPosInt = vertBottomPosition[pixelIdx];
                    int posXIntOffset = vertPosInt * m_iStride;

                    // Calculate the end of the position for intersection
                    int lenXInt = vertTopPosition[pixelIdx];

                    // Slide is based of the first position.
                    vertWeights[vertPosInt] = vertBottomWeight[pixelIdx];
                    vertWeights[lenXInt] = vertTopWeight[pixelIdx];

                    for (int xPos = vertPosInt; xPos <= lenXInt; ++xPos)
                    {
                        // Three bytes per source pixel, stored blue, green, red.
                        int temp = posXIntOffset + posXInt * 3;
                        for (int yPos = posXInt; yPos <= nextPosXInt; ++yPos)
                        {
                            weight = horzWeights[yPos] * vertWeights[xPos];

                            // Get indexed blue value.
                            dataIdx = temp;
                            blue += pixelData[dataIdx] * weight;

                            // Get indexed green value.
                            green += pixelData[dataIdx + 1] * weight;

                            // Get indexed red value.
                            red += pixelData[dataIdx + 2] * weight;

                            temp += 3;
                        }
                        posXIntOffset += m_iStride;
                    }


                    // Final check for alpha values
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            {
                                // Channels are nested by multiplying by 256 rather than masked, so
                                // a scaled value above 255 would carry into the next channel.
                                pBufferXY[pixelIdx] = fillOpacity | ((int)(red * scale) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], fillOpacity | ((int)(red * scale) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale), blendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], maskData?[bitmapPos + pixelIdx] ?? 0xff, fillOpacity | ((int)(red * scale) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale), blendMode, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
        #endregion


        // Full-matrix 270° image flip-and-rotate with alpha
        protected unsafe void Loop270Flip_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        #region drastically indented
        {

            // Graphics variables
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            // Bitmap variables
            int srcWidth = pPDFGraphics.BackgroundRectangle.Width;
            int bitmapPos;
            ColorType colorType = ColorType.Simple;

            // The 32-bit path ignores m_eTransparencyFlags when choosing Mid, since source alpha
            // already drives blending.
            if (pDimValue != -1 || maskData != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || blendMode != BlendModeEnum.Normal)
            {
                colorType = ColorType.Mid;
            }

            // Expand the beizer if it is small so no pixels are skipped.
            float vertScale = (yScale < 1) ? 1 : yScale;
            float horzScale = (xScale < 1) ? 1 : xScale;
            float scale = 1 / (horzScale * vertScale);

            // Calculate the intersecting area of each x position per row and each y position and slide position per column.
            int[] vertBottomPosition = new int[width];
            int[] vertTopPosition = new int[width];
            float[] vertBottomWeight = new float[width];
            float[] vertTopWeight = new float[width];

            float[] vertWeights = new float[m_iHeight + 1];
            for (int idx = m_iHeight; idx >= 0; --idx)
            {
                vertWeights[idx] = 1;
            }

            float[] horzWeights = new float[m_iWidth + 1];
            for (int idx = m_iWidth; idx >= 0; --idx)
            {
                horzWeights[idx] = 1;
            }


            // Calculate the weighting on the positions across the row.
            float posX;
            float offPosX = -offsetY * yScale;
            int bufUpdateIdx = width;

            for (int idx = 0; idx < width; ++idx)
            {
                // Calulate the posX and determine if the pixel is incomplete.
                posX = offPosX + vertScale;

                int posXInt = (int)offPosX;
                int lenXInt = (int)posX;
                vertBottomWeight[--bufUpdateIdx] = 1 - (offPosX - posXInt);
                if (lenXInt >= m_iHeight)
                {
                    vertTopWeight[bufUpdateIdx] = 1;
                    lenXInt = m_iHeight - 1;
                }
                else
                {
                    vertTopWeight[bufUpdateIdx] = posX - lenXInt;
                }

                // Store the positions
                vertBottomPosition[bufUpdateIdx] = posXInt;
                vertTopPosition[bufUpdateIdx] = lenXInt;
                offPosX = posX;
            }


            byte[] pixelData = m_oData;


            // This is prehand for a rotation and start the loop going backwards.
            float nextOffPosX = offsetX;

            for (int loopIdxHorz = height - 1; loopIdxHorz >= 0; --loopIdxHorz)
            {
                bitmapPos = (pBmpRect.Y + loopIdxHorz) * srcWidth + pBmpRect.X;
                int* pBufferXY = (int*)((byte*)bmpData.Scan0 + (long)loopIdxHorz * (long)stride);

                // Calculate the posX and determine if the pixel is incomplete.
                float nextPosX = nextOffPosX + horzScale;
                int posXInt = (int)nextOffPosX;
                int nextPosXInt = (int)nextPosX;
                horzWeights[posXInt] = 1 - (nextOffPosX - posXInt);
                horzWeights[nextPosXInt] = nextPosX - nextPosXInt;

                if (nextPosXInt >= m_iWidth)
                {
                    nextPosXInt = m_iWidth - 1;
                }

                nextOffPosX = nextPosX;

                
                // Start out columns at 0
                for (int pixelIdx = 0; pixelIdx < width; ++pixelIdx)
                {

                    float red = 0;
                    float green = 0;
                    float blue = 0;
                    float srcA = 0;

                    int blendedAlpha;
                    float weight;
                    int dataIdx;

                    // Get the position of the pixel in the memory array.
                    int vertPosInt = vertBottomPosition[pixelIdx];
                    int posXIntOffset = vertPosInt * m_iStride;

                    // Calculate the end of the position for intersection
                    int lenXInt = vertTopPosition[pixelIdx];

                    // Slide is based of the first position.
                    vertWeights[vertPosInt] = vertBottomWeight[pixelIdx];
                    vertWeights[lenXInt] = vertTopWeight[pixelIdx];

                    for (int xPos = vertPosInt; xPos <= lenXInt; ++xPos)
                    {
                        // Four bytes per source pixel, stored blue, green, red, alpha.
                        int temp = posXIntOffset + posXInt * 4;
                        for (int yPos = posXInt; yPos <= nextPosXInt; ++yPos)
                        {
                            weight = horzWeights[yPos] * vertWeights[xPos];

                            // Get indexed blue value.
                            dataIdx = temp;
                            blue += pixelData[dataIdx] * weight;

                            // Get indexed green value.
                            green += pixelData[dataIdx + 1] * weight;

                            // Get indexed red value.
                            red += pixelData[dataIdx + 2] * weight;

                            // Get alpha value
                            srcA += pixelData[dataIdx + 3] * weight;

                            temp += 4;
                        }
                        posXIntOffset += m_iStride;
                    }


                    // Final alpha test.
                    if (fillOpacity == 0)
                    {
                        // Fully transparent fill leaves the destination untouched, before any mode
                        // is considered.
                        continue;
                    }

                    if (fillOpacity == 255)
                    {
                        // blendedAlpha is kept shifted one byte (times 256) so that the two later
                        // shifts in the pack put it in the top byte.
                        blendedAlpha = ((byte)(srcA * scale + 0.5f)) * 256;
                    }
                    else
                    {
                        // Rounded to nearest before the byte cast; a weighted alpha of 127.6
                        // becomes 128.
                        blendedAlpha = (byte)(srcA * scale + 0.5f);
                        if (blendedAlpha == 0)
                        {
                            continue;
                        }

                        if (blendedAlpha != 255)
                        {
                            // Product of two 0-255 values keeps its high byte, roughly a*b/256,
                            // already in the shifted position; 128 and 128 give 0x4000.
                            blendedAlpha = blendedAlpha * fillOpacity & 0xff00;
                        }
                        else
                        {
                            // An opaque pixel takes the fill opacity directly instead of the
                            // approximate product.
                            blendedAlpha = fillOpacity * 256;
                        }
                    }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            {
                                // 0xff00 is full alpha in its pre-shift form; only then can the
                                // blend call be skipped.
                                if (blendedAlpha == 0xff00)
                                {
                                    pBufferXY[pixelIdx] = unchecked((int)(0xff000000 | ((int)(red * scale) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale)));
                                }
                                else
                                {
                                    pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], ((blendedAlpha | (int)(red * scale)) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale), blendMode);
                                }
                                break;
                            }
                        case ColorType.Mid:
                            {
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], ((blendedAlpha | (int)(red * scale)) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale), blendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                pBufferXY[pixelIdx] = PDFGraphicsGDIBuffered.BlendImage(pBufferXY[pixelIdx], maskData?[bitmapPos + pixelIdx] ?? 0xff, ((blendedAlpha | (int)(red * scale)) * 256 | (int)(green * scale)) * 256 | (int)(blue * scale), blendMode, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
        #endregion

    }

}
