/*
 * Resamples a source image held in m_oData (m_iWidth by m_iHeight pixels, m_iStride bytes per row)
 * into a 32-bit destination bitmap with the axes swapped. Each destination row walks one span of
 * source columns, and each destination column walks one span of source rows. Every destination
 * pixel is a box-filtered average of the source cells its spans cover, with fractional weights on
 * the edge rows and columns. The result is either written directly or merged with the existing
 * pixel through APDFGraphics.ProcessColor. The Loop90 methods fill their per-column row spans from
 * the last column backward, while the Loop90Flip methods fill them forward; each method reads one
 * source layout: palette indices, packed blue-green-red, blue-green-red-alpha, or one bit per
 * pixel.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Draws an 8-bit palette-indexed source by averaging palette colours through per-channel
        /// lookup tables. pDimValue reaches only BuildTempPalette, and ProcessColor is given -1.
        /// </summary>
        protected unsafe void Loop90_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            var opacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is ignored when this image's own flag is SMask. A
            // null here keeps the Full path from being chosen because of a mask.
            var sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskOffset;
            var myDrawType = ColorType.Simple;
            // Full is the only branch that reads a per-pixel mask byte, Mid blends without one,
            // and Simple writes opaque pixels directly. In this method Simple is kept only at
            // opacity 255, the Normal blend mode and the Mask transparency flag.
            if (sMask != null)
            {
                myDrawType = ColorType.Full;
            }
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.Mask)
            {
                myDrawType = ColorType.Mid;
            }

            // Steps below 1 are raised to 1, so the walk never advances by less than one source
            // pixel per destination pixel.
            var rowStep = (yScale >= 1 ? yScale : 1);
            var colStep = (xScale >= 1 ? xScale : 1);

            // This is the reciprocal of the box area. The weights of a span sum to colStep across
            // and rowStep down, so multiplying by norm turns the weighted sum into an average.
            // Example: steps 2.5 and 2 give an area of 5 and a norm of 0.2.
            var norm = 1 / (colStep * rowStep);

            var firstRows = new int[width];
            var lastRows = new int[width];
            var firstRowWeights = new float[width];
            var lastRowWeights = new float[width];

            // These are per-source-index weights, one entry longer than the image so that an index
            // equal to m_iHeight or m_iWidth can be stored. All entries start at 1, the weight of
            // every interior row or column of a span, and only the two end entries are written
            // before each use.
            var rowWeights = new float[m_iHeight + 1];
            var colWeights = new float[m_iWidth + 1];

            for (var index = m_iHeight; index >= 0; index--)
                rowWeights[index] = 1;
                
            for (var index = m_iWidth; index >= 0; index--) 
                colWeights[index] = 1;

            // Row spans are computed once for all destination columns because they are the same on
            // every destination row. Example: srcY 2.3 with rowStep 2.5 gives nextY 4.8, rows 2 to
            // 4, a first weight of 0.7, a last weight of 0.8, and row 3 at 1, which sums to 2.5.
            var srcY = -offsetY * yScale;
            float nextY;
            int firstRow, lastRow;

            // target counts down from width, so the span computed first goes to the last
            // destination column, reversing the order of the source rows across the destination.
            var target = width;
            for (var column = 0; column < width; column++)
            {
                nextY = srcY + rowStep;
                firstRow = (int)srcY;
                lastRow = (int)nextY;

                firstRowWeights[--target] = 1 - (srcY - firstRow);
                // A span that reaches past the bottom of the image is cut at the last row, and
                // that row takes full weight.
                if (lastRow >= m_iHeight)
                {
                    lastRowWeights[target] = 1;
                    lastRow = m_iHeight - 1;
                }
                else
                    lastRowWeights[target] = nextY - lastRow;

                firstRows[target] = firstRow;
                lastRows[target] = lastRow;
                srcY = nextY;
            }

            int srcRow, rowOffset, srcCol;
            int* pBmpPixel;
            float weight, blue, green, red, alpha;
            var data = m_oData;
            // The palette is built from the opacity and the dim value. Its entries are split into
            // channel tables that keep each channel at its original bit position, so weighted sums
            // can be masked back into place without shifting.
            var palette = BuildTempPalette(opacity, pDimValue);
            var redTable = new int[256];
            var greenTable = new int[256];
            var blueTable = new int[256];
            var alphaTable = new int[256];

            int entry;
            for (var paletteIndex = 0; paletteIndex < palette.Length; paletteIndex++)
            {
                entry = palette[paletteIndex];
                // Example: entry 0x80402010 gives blue 0x10, green 0x4000, red 0x800000, and alpha
                // 0x80000000 as a negative int.
                blueTable[paletteIndex] = (entry & 0xFF);
                greenTable[paletteIndex] = (entry & 0xFF00);
                redTable[paletteIndex] = (entry & 0xFF0000);
                alphaTable[paletteIndex] = (entry & unchecked((int)0xFF000000));
            }

            float srcX = offsetX;
            float nextX;
            int firstCol;
            int lastCol;

            for (var row = 0; row < height; row++)
            {
                // This is the start of this destination row inside the soft-mask array, which
                // spans the whole background rectangle; the column is added when the mask byte is
                // read.
                maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
                // stride is counted in bytes, so the address is advanced in bytes before it is
                // cast to 32-bit pixels.
                pBmpPixel = (int*)((long)bmpData.Scan0 + row * stride);

                // Each destination row consumes the next span of source columns, colStep wide.
                nextX = srcX + colStep;
                firstCol = (int)srcX;
                lastCol = (int)nextX;

                // The previous row's lastCol equals this firstCol, so its stale weight is replaced
                // here. Both edge weights are stored before the clamp, and colWeights has room for
                // index m_iWidth. When firstCol equals lastCol, the second store wins.
                colWeights[firstCol] = 1 - (srcX - firstCol);
                colWeights[lastCol] = nextX - lastCol;

                // Only the loop range is clamped, because the source has no column m_iWidth.
                if (lastCol >= m_iWidth)
                    lastCol = m_iWidth - 1;

                srcX = nextX;

                for (var column = 0; column < width; column++)
                {
                    blue = 0; green = 0; red = 0; alpha = 0;

                    firstRow = firstRows[column];
                    rowOffset = firstRow * m_iStride;
                    lastRow = lastRows[column];
                    
                    // Consecutive spans share only their boundary row, so rows strictly between
                    // firstRow and lastRow still hold 1. Only these two entries need rewriting for
                    // each column, and if they coincide, the last-row weight replaces the first.
                    rowWeights[firstRow] = firstRowWeights[column];
                    rowWeights[lastRow] = lastRowWeights[column];

                    // Box sum: every source cell in the span rectangle adds its palette channels
                    // times the product of its row weight and column weight.
                    for (srcRow = firstRow; srcRow <= lastRow; srcRow++)
                    {
                        for (srcCol = firstCol; srcCol <= lastCol; srcCol++)
                        {
                            weight = colWeights[srcCol] * rowWeights[srcRow];
                            blue += blueTable[data[rowOffset + srcCol]] * weight;
                            green += greenTable[data[rowOffset + srcCol]] * weight;
                            red += redTable[data[rowOffset + srcCol]] * weight;
                            // Alpha is summed only when it is used, because Simple writes a fixed
                            // opaque alpha.
                            if (myDrawType != ColorType.Simple)
                                alpha += alphaTable[data[rowOffset + srcCol]] * weight;
                        }
                        rowOffset += m_iStride;
                    }

                    switch (myDrawType)
                    {
                        case ColorType.Simple:
                            // Multiplying by norm averages each channel in place. The masks drop
                            // fractional bits that spilled into the byte below, and alpha is
                            // forced to 0xFF.
                            pBmpPixel[column] = unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF);
                            break;
                        case ColorType.Mid:
                            // The averaged ARGB value is combined with the existing destination
                            // pixel under the blend mode.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], (int)(alpha * norm) & unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF), blendMode);
                            break;
                        case ColorType.Full:
                            // The mask byte comes from the background position of this pixel, or
                            // is 255 when no mask is present. The dim value is passed as -1
                            // because it already went into the palette.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], sMask == null ? (byte)255 : sMask[maskOffset + column], (int)(alpha * norm) & unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF), blendMode, -1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a packed 3-byte source read as blue, green and red at srcCol * 3. The fill opacity
        /// supplies the alpha of every pixel.
        /// </summary>
        protected unsafe void Loop90_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            var sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskOffset;
            var myDrawType = ColorType.Simple;
            // Unlike the palette methods, a dim value other than -1 also selects Full, which is
            // the only branch that passes pDimValue on.
            if (pDimValue != -1 || sMask != null)
            {
                myDrawType = ColorType.Full;
            }
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.Mask)
            {
                myDrawType = ColorType.Mid;
            }

            // Opacity is moved into the top byte once so each pixel can simply OR it in. Simple is
            // reached only at opacity 255, so it yields 0xFF000000 there.
            opacity = opacity << 24;
            var rowStep = (yScale >= 1 ? yScale : 1);
            var colStep = (xScale >= 1 ? xScale : 1);

            var norm = 1 / (colStep * rowStep);

            var firstRows = new int[width];
            var lastRows = new int[width];
            var firstRowWeights = new float[width];
            var lastRowWeights = new float[width];

            var rowWeights = new float[m_iHeight + 1];
            var colWeights = new float[m_iWidth + 1];

            for (var index = m_iHeight; index >= 0; index--) 
                rowWeights[index] = 1;

            for (var index = m_iWidth; index >= 0; index--) 
                colWeights[index] = 1;

            // The same reversed per-column row spans are built as in the 8-bit method.
            var srcY = -offsetY * yScale;
            float nextY;
            int firstRow, lastRow;

            var target = width;
            for (var column = 0; column < width; column++)
            {
                nextY = srcY + rowStep;
                firstRow = (int)srcY;
                lastRow = (int)nextY;

                firstRowWeights[--target] = 1 - (srcY - firstRow);
                if (lastRow >= m_iHeight)
                {
                    lastRowWeights[target] = 1;
                    lastRow = m_iHeight - 1;
                }
                else
                    lastRowWeights[target] = nextY - lastRow;

                firstRows[target] = firstRow;
                lastRows[target] = lastRow;
                srcY = nextY;
            }

            int srcRow, rowOffset, srcCol;
            int* pBmpPixel;
            float weight, blue, green, red;

            float srcX = offsetX;
            float nextX;
            int firstCol;
            int lastCol;

            var data = m_oData;

            for (var row = 0; row < height; row++)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
                pBmpPixel = (int*)((long)bmpData.Scan0 + row * stride);

                nextX = srcX + colStep;
                firstCol = (int)srcX;
                lastCol = (int)nextX;

                // Column edge weights are stored before lastCol is clamped, exactly as in the
                // 8-bit method.
                colWeights[firstCol] = 1 - (srcX - firstCol);
                colWeights[lastCol] = nextX - lastCol;

                if (lastCol >= m_iWidth) 
                    lastCol = m_iWidth - 1;

                srcX = nextX;

                for (var column = 0; column < width; column++)
                {
                    blue = 0; green = 0; red = 0;
                    firstRow = firstRows[column];
                    rowOffset = firstRow * m_iStride;
                    lastRow = lastRows[column];

                    rowWeights[firstRow] = firstRowWeights[column];
                    rowWeights[lastRow] = lastRowWeights[column];

                    for (srcRow = firstRow; srcRow <= lastRow; srcRow++)
                    {
                        for (srcCol = firstCol; srcCol <= lastCol; srcCol++)
                        {
                            weight = colWeights[srcCol] * rowWeights[srcRow];
                            // Raw channel bytes are weighted directly, so after norm each average
                            // falls between 0 and 255.
                            blue += data[rowOffset + srcCol * 3] * weight;
                            green += data[rowOffset + srcCol * 3 + 1] * weight;
                            red += data[rowOffset + srcCol * 3 + 2] * weight;
                        }
                        rowOffset += m_iStride;
                    }

                    switch (myDrawType)
                    {
                        case ColorType.Simple:
                            // Red and green are shifted up one byte at a time, so each average
                            // must stay within a byte to avoid overlapping its neighbour. Example:
                            // red 0x12, green 0x34 and blue 0x56 give 0x123456, which is then ORed
                            // with the opacity byte.
                            pBmpPixel[column] = opacity | (((int)(red * norm) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm));
                            break;
                        case ColorType.Mid:
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], opacity | (((int)(red * norm) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm)), blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes pDimValue through, so ProcessColor applies the dim value
                            // here.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], sMask == null ? (byte)255 : sMask[maskOffset + column], opacity | (((int)(red * norm) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm)), blendMode, pDimValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 4-byte source read as blue, green, red and alpha at srcCol * 4, and combines the
        /// averaged alpha of each pixel with the fill opacity.
        /// </summary>
        protected unsafe void Loop90_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            var sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskOffset;
            var myDrawType = ColorType.Simple;
            if (pDimValue != -1 || sMask != null)
            {
                myDrawType = ColorType.Full;
            }
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal)
            {
                myDrawType = ColorType.Mid;
            }

            var rowStep = (yScale >= 1 ? yScale : 1);
            var colStep = (xScale >= 1 ? xScale : 1);

            var norm = 1 / (colStep * rowStep);

            var firstRows = new int[width];
            var lastRows = new int[width];
            var firstRowWeights = new float[width];
            var lastRowWeights = new float[width];

            var rowWeights = new float[m_iHeight + 1];
            var colWeights = new float[m_iWidth + 1];

            for (var index = m_iHeight; index >= 0; index--) 
                rowWeights[index] = 1;

            for (var index = m_iWidth; index >= 0; index--) 
                colWeights[index] = 1;

            var srcY = -offsetY * yScale;
            float nextY;
            int firstRow, lastRow;

            var target = width;
            for (var column = 0; column < width; column++)
            {
                nextY = srcY + rowStep;
                firstRow = (int)srcY;
                lastRow = (int)nextY;

                firstRowWeights[--target] = 1 - (srcY - firstRow);
                if (lastRow >= m_iHeight)
                {
                    lastRowWeights[target] = 1;
                    lastRow = m_iHeight - 1;
                }
                else
                    lastRowWeights[target] = nextY - lastRow;

                firstRows[target] = firstRow;
                lastRows[target] = lastRow;
                srcY = nextY;
            }

            int srcRow, rowOffset;
            int* pBmpPixel;
            float weight, blue, green, red, alpha;
            int alphaValue;

            float srcX = offsetX;
            float nextX;
            int firstCol, lastCol;

            var data = m_oData;

            for (var row = 0; row < height; row++)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
                pBmpPixel = (int*)((long)bmpData.Scan0 + row * stride);

                nextX = srcX + colStep;
                firstCol = (int)srcX;
                lastCol = (int)nextX;

                colWeights[firstCol] = 1 - (srcX - firstCol);
                colWeights[lastCol] = nextX - lastCol;

                if (lastCol >= m_iWidth) 
                    lastCol = m_iWidth - 1;

                srcX = nextX;

                for (var column = 0; column < width; column++)
                {
                    blue = 0; green = 0; red = 0; alpha = 0;

                    firstRow = firstRows[column];
                    rowOffset = firstRow * m_iStride;
                    lastRow = lastRows[column];

                    rowWeights[firstRow] = firstRowWeights[column];
                    rowWeights[lastRow] = lastRowWeights[column];

                    for (srcRow = firstRow; srcRow <= lastRow; srcRow++)
                    {
                        for (var srcCol = firstCol; srcCol <= lastCol; srcCol++)
                        {
                            weight = colWeights[srcCol] * rowWeights[srcRow];
                            blue += data[rowOffset + srcCol * 4] * weight;
                            green += data[rowOffset + srcCol * 4 + 1] * weight;
                            red += data[rowOffset + srcCol * 4 + 2] * weight;
                            alpha += data[rowOffset + srcCol * 4 + 3] * weight;
                        }
                        rowOffset += m_iStride;
                    }

                    // The alpha is computed already shifted into bits 8 to 15, so the two later
                    // multiplications by 0x100 move it to the top byte. At opacity 0 the continue
                    // skips to the next column and leaves the destination pixel unchanged.
                    switch (opacity)
                    {
                        case 0:
                            continue;
                        case 255:
                            // The average alpha is rounded to the nearest integer before the byte
                            // cast.
                            alphaValue = (byte)(alpha * norm + 0.5f) * 0x100;
                            break;
                        default:
                            // With partial opacity, fully transparent pixels are skipped, fully
                            // opaque ones take the opacity, and all others keep the high byte of
                            // alpha times opacity. Example: alpha 128 and opacity 128 give 16384,
                            // masked to 0x4000, which is an alpha of 64.
                            alphaValue = (byte)(alpha * norm + 0.5f);

                            if (alphaValue == 0)
                                continue;
                            else if (alphaValue == 255)
                                alphaValue = opacity * 0x100;
                            else
                                alphaValue = alphaValue * opacity & 0xFF00;

                            break;
                    }

                    switch (myDrawType)
                    {
                        case ColorType.Simple:
                            // Simple writes directly only when the combined alpha is 0xFF. Any
                            // partial alpha still goes through ProcessColor so it blends with the
                            // destination.
                            if (alphaValue == 0xFF00)
                                pBmpPixel[column] = unchecked((int)0xFF000000) | (((int)(red * norm) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm));
                            else
                                pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], (((alphaValue | (int)(red * norm)) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm)), blendMode);
                            break;
                        case ColorType.Mid:
                            // alphaValue sits just above red, so after the two shifts the packed
                            // value is alpha, red, green, blue from the top byte down.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], (((alphaValue | (int)(red * norm)) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm)), blendMode);
                            break;
                        case ColorType.Full:
                            // Full adds the mask byte and passes pDimValue on, matching the 24-bit
                            // method.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], sMask == null ? (byte)255 : sMask[maskOffset + column], (((alphaValue | (int)(red * norm)) * 0x100 | (int)(green * norm)) * 0x100 | (int)(blue * norm)), blendMode, pDimValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-bit source in which each set bit counts as covered. The weighted coverage
        /// becomes an index into jt instead of a colour average.
        /// </summary>
        protected unsafe void Loop90Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            var opacity = pPDFGraphics.FillOpacity;
            var sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskOffset;
            var myDrawType = ColorType.Simple;
            if (sMask != null)
            {
                myDrawType = ColorType.Full;
            }
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.Mask)
            {
                myDrawType = ColorType.Mid;
            }

            var rowStep = (yScale >= 1 ? yScale : 1);
            var colStep = (xScale >= 1 ? xScale : 1);

            // The factor of 100 makes a fully covered box give 100 and an empty one 0. Example: 3
            // set cells out of 6 unit cells give 50.
            var norm = 100 / (colStep * rowStep);

            var firstRows = new int[width];
            var lastRows = new int[width];
            var firstRowWeights = new float[width];
            var lastRowWeights = new float[width];

            var rowWeights = new float[m_iHeight + 1];
            var colWeights = new float[m_iWidth + 1];

            for (var index = m_iHeight; index >= 0; index--) 
                rowWeights[index] = 1;

            for (var index = m_iWidth; index >= 0; index--) 
                colWeights[index] = 1;

            // The Flip variants start at +offsetY and fill the span arrays forward, so destination
            // column c takes the c-th span of source rows.
            var srcY = offsetY * yScale;
            float nextY;
            int firstRow, lastRow;

            for (var column = 0; column < width; column++)
            {
                nextY = srcY + rowStep;
                firstRow = (int)srcY;
                lastRow = (int)nextY;

                firstRowWeights[column] = 1 - (srcY - firstRow);
                // As in the other methods, a span running off the bottom is cut at the last row,
                // which takes weight 1.
                if (lastRow >= m_iHeight)
                {
                    lastRowWeights[column] = 1;
                    lastRow = m_iHeight - 1;
                }
                else
                    lastRowWeights[column] = nextY - lastRow;

                firstRows[column] = firstRow;
                lastRows[column] = lastRow;
                srcY = nextY;
            }

            int rowOffset;
            int* pBmpPixel;
            float coverage;

            var srcX = (float)offsetX;
            float nextX;
            int firstCol;
            int lastCol;

            var data = m_oData;

            for (var row = 0; row < height; row++)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
                pBmpPixel = (int*)((long)bmpData.Scan0 + row * stride);

                nextX = srcX + colStep;
                firstCol = (int)srcX;
                lastCol = (int)nextX;

                // The weight of the shared boundary column is refreshed here; colWeights holds an
                // extra entry for an unclamped lastCol of m_iWidth.
                colWeights[firstCol] = 1 - (srcX - firstCol);
                colWeights[lastCol] = nextX - lastCol;

                if (lastCol >= m_iWidth) 
                    lastCol = m_iWidth - 1;

                srcX = nextX;

                for (var column = 0; column < width; column++)
                {
                    firstRow = firstRows[column];
                    lastRow = lastRows[column];

                    // Only the two end rows of this span need new weights; interior rows keep 1.
                    rowWeights[firstRow] = firstRowWeights[column];
                    rowWeights[lastRow] = lastRowWeights[column];

                    rowOffset = firstRow * m_iStride;
                    coverage = 0;
                    for (var srcRow = firstRow; srcRow <= lastRow; srcRow++)
                    {
                        for (var srcCol = firstCol; srcCol <= lastCol; srcCol++)
                        {
                            // Bits are read most significant first. Example: srcCol 10 is in byte
                            // 1, and ~10 & 7 is 5, giving mask 0x20.
                            if ((data[rowOffset + (srcCol >> 3)] & 1 << (~srcCol & 7)) > 0)
                                coverage += colWeights[srcCol] * rowWeights[srcRow];
                        }
                        rowOffset += m_iStride;
                    }

                    switch (myDrawType)
                    {
                        case ColorType.Simple:
                            // Coverage times norm is truncated to an integer index into jt.
                            pBmpPixel[column] = jt[(int)(coverage * norm)];
                            break;
                        case ColorType.Mid:
                            // The value looked up for this coverage is blended with the existing
                            // pixel under the blend mode.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], jt[(int)(coverage * norm)], blendMode);
                            break;
                        case ColorType.Full:
                            // The dim value is passed as -1, and the mask byte defaults to 255
                            // when there is no mask.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], sMask == null ? (byte)255 : sMask[maskOffset + column], jt[(int)(coverage * norm)], blendMode, -1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Averages an 8-bit palette-indexed source as Loop90_8Bit_HBC does, but with the row spans
        /// filled forward from +offsetY.
        /// </summary>
        protected unsafe void Loop90Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            var opacity = pPDFGraphics.FillOpacity;
            var sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskOffset;
            var myDrawType = ColorType.Simple;
            if (sMask != null)
            {
                myDrawType = ColorType.Full;
            }
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.Mask)
            {
                myDrawType = ColorType.Mid;
            }

            var rowStep = (yScale >= 1 ? yScale : 1);
            var colStep = (xScale >= 1 ? xScale : 1);

            var norm = 1 / (colStep * rowStep);

            var firstRows = new int[width];
            var lastRows = new int[width];
            var firstRowWeights = new float[width];
            var lastRowWeights = new float[width];

            var rowWeights = new float[m_iHeight + 1];
            var colWeights = new float[m_iWidth + 1];

            for (var index = m_iHeight; index >= 0; index--)
                rowWeights[index] = 1;

            for (var index = m_iWidth; index >= 0; index--)
                colWeights[index] = 1;

            // Column c gets the c-th span of source rows, starting at offsetY * yScale rather than
            // its negation.
            var srcY = offsetY * yScale;
            float nextY;
            int firstRow, lastRow;

            for (var column = 0; column < width; column++)
            {
                nextY = srcY + rowStep;
                firstRow = (int)srcY;
                lastRow = (int)nextY;

                firstRowWeights[column] = 1 - (srcY - firstRow);
                if (lastRow >= m_iHeight)
                {
                    lastRowWeights[column] = 1;
                    lastRow = m_iHeight - 1;
                }
                else
                    lastRowWeights[column] = nextY - lastRow;

                firstRows[column] = firstRow;
                lastRows[column] = lastRow;
                srcY = nextY;
            }

            int srcRow, rowOffset;
            int* pBmpPixel;
            float weight, blue, green, red, alpha;

            var srcX = (float)offsetX;
            float nextX;
            int firstCol;
            int lastCol;

            var data = m_oData;
            // The channel tables come from BuildTempPalette with the opacity and the dim value, so
            // ProcessColor below receives -1 for the dim.
            var palette = BuildTempPalette(opacity, pDimValue);

            var redTable = new int[256];
            var greenTable = new int[256];
            var blueTable = new int[256];
            var alphaTable = new int[256];

            int entry;
            for (var paletteIndex = 0; paletteIndex < palette.Length; paletteIndex++)
            {
                entry = palette[paletteIndex];
                blueTable[paletteIndex] = (entry & 0xFF);
                greenTable[paletteIndex] = (entry & 0xFF00);
                redTable[paletteIndex] = (entry & 0xFF0000);
                alphaTable[paletteIndex] = (entry & unchecked((int)0xFF000000));
            }

            for (var row = 0; row < height; row++)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X;
                pBmpPixel = (int*)((long)bmpData.Scan0 + row * stride);

                nextX = srcX + colStep;
                firstCol = (int)srcX;
                lastCol = (int)nextX;

                // The boundary column shared with the previous row gets its new first-column
                // weight before the clamp.
                colWeights[firstCol] = 1 - (srcX - firstCol);
                colWeights[lastCol] = nextX - lastCol;

                if (lastCol >= m_iWidth)
                    lastCol = m_iWidth - 1;

                srcX = nextX;

                for (var column = 0; column < width; column++)
                {
                    blue = 0; green = 0; red = 0; alpha = 0;

                    firstRow = firstRows[column];
                    rowOffset = firstRow * m_iStride;
                    lastRow = lastRows[column];

                    // Writing the last-row weight second makes it take precedence when the span
                    // sits inside one row.
                    rowWeights[firstRow] = firstRowWeights[column];
                    rowWeights[lastRow] = lastRowWeights[column];

                    for (srcRow = firstRow; srcRow <= lastRow; srcRow++)
                    {
                        for (var srcCol = firstCol; srcCol <= lastCol; srcCol++)
                        {
                            weight = colWeights[srcCol] * rowWeights[srcRow];
                            blue += blueTable[data[rowOffset + srcCol]] * weight;
                            green += greenTable[data[rowOffset + srcCol]] * weight;
                            red += redTable[data[rowOffset + srcCol]] * weight;
                            // Simple never reads alpha, so it is not summed in that case.
                            if (myDrawType != ColorType.Simple)
                                alpha += alphaTable[data[rowOffset + srcCol]] * weight;
                        }
                        rowOffset += m_iStride;
                    }

                    switch (myDrawType)
                    {
                        case ColorType.Simple:
                            // Masks keep each averaged channel in its own byte, with alpha fixed
                            // opaque.
                            pBmpPixel[column] = unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF);
                            break;
                        case ColorType.Mid:
                            // Mid packs the averaged alpha and colour the same way and blends it
                            // with the destination pixel.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], (int)(alpha * norm) & unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF), blendMode);
                            break;
                        case ColorType.Full:
                            // Full adds the mask byte of this background position, or 255 when no
                            // mask is present.
                            pBmpPixel[column] = APDFGraphics.ProcessColor(pBmpPixel[column], sMask == null ? (byte)255 : sMask[maskOffset + column], (int)(alpha * norm) & unchecked((int)0xFF000000) | ((int)(red * norm) & 0xFF0000) | ((int)(green * norm) & 0xFF00) | ((int)(blue * norm) & 0xFF), blendMode, -1);
                            break;
                    }
                }
            }
        }
    }
}
