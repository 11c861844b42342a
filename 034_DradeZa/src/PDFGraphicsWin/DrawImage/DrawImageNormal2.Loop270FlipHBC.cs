/*
 * Resamples a source image held in m_oData into a 32-bit destination bitmap with a box filter.
 * Destination columns map to source rows in reverse order and destination lines map to source
 * columns, so the image comes out turned and mirrored. Each method first computes, for every
 * destination column, the span of source rows and its edge weights. Then, for each destination
 * line, it takes a span of source columns, sums weighted channels over the rectangle, scales by
 * the inverse box area and writes or blends the pixel. The 24-bit method reads three bytes per
 * source pixel, and the 32-bit method also reads alpha and combines it with the fill opacity.
 */
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Fills width by height destination pixels from 3-byte source pixels, read in blue, green,
        /// red byte order. offsetX is the source column for the bottom destination line, and
        /// offsetY, scaled by yScale and negated, gives the source row for the rightmost
        /// destination column.
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_HBC(
            DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            Mirilix.Core.Graphics.BBRectangle pBmpRect,
            System.Drawing.Imaging.BitmapData bmpData,
            int stride,
            int pDimValue,
            float xScale,
            float yScale,
            int offsetX,
            int offsetY,
            int width,
            int height) {
            int fillOpacity = pPDFGraphics.FillOpacity;
            // When the image's own transparency type is SMask, the graphics-state soft mask is not
            // used.
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            // Full goes through the ProcessColor overload that takes a mask byte and a dim value,
            // Mid blends with the existing pixel, and Simple overwrites it. A dim value of -1 is
            // treated as no dim value.
            if (pDimValue != -1 || sMaskData != null) {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) {
                colorType = ColorType.Mid;
            }
            // Moves the opacity into the top byte, so ORing it onto a packed 0x00RRGGBB value sets
            // the alpha.
            fillOpacity <<= 24;
            // Steps below 1 are raised to 1. When scaling up, each destination pixel still
            // averages a one-pixel box, which spans at most two source pixels per axis.
            float yStep = yScale >= 1f ? yScale : 1f;
            float xStep = xScale >= 1f ? xScale : 1f;
            // The weights over a full span add up to xStep*yStep, so multiplying by this turns
            // sums into averages. For example, with xStep 2 and sourceX 0.5, columns 0, 1 and 2
            // get weights 0.5, 1 and 0.5, which sum to 2.
            float normalizer = 1f / (xStep * yStep);
            int[] firstRows = new int[width];
            int[] lastRows = new int[width];
            float[] firstRowWeights = new float[width];
            float[] lastRowWeights = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            // The extra slot at m_iWidth takes the end weight written when nextX reaches the
            // width, before lastColumn is clamped below.
            float[] columnWeights = new float[m_iWidth + 1];
            // Every weight starts at 1, and the loops below overwrite only the entries at a span's
            // two ends.
            for (int row = m_iHeight; row >= 0; row--) {
                rowWeights[row] = 1f;
            }
            for (int column = m_iWidth; column >= 0; column--) {
                columnWeights[column] = 1f;
            }
            float sourceY = -offsetY * yScale;
            // Spans are stored from the last destination column backwards, so column width-1 gets
            // the first source rows, which mirrors the output horizontally.
            int index = width;
            for (int count = 0; count < width; count++) {
                float nextY = sourceY + yStep;
                int firstRow = (int)sourceY;
                int lastRow = (int)nextY;
                index--;
                // The first row counts only for the part of it inside the span: sourceY 2.25 gives
                // weight 0.75.
                firstRowWeights[index] = 1f - (sourceY - firstRow);
                // Past the bottom of the source, the span is cut to the last row, and that row
                // counts fully. When the first and last rows coincide, the last-row weight written
                // later replaces the first-row one.
                if (lastRow >= m_iHeight) {
                    lastRowWeights[index] = 1f;
                    lastRow = m_iHeight - 1;
                }
                else {
                    lastRowWeights[index] = nextY - lastRow;
                }
                firstRows[index] = firstRow;
                lastRows[index] = lastRow;
                sourceY = nextY;
            }
            // The column span starts at offsetX and advances by xStep per destination line,
            // beginning with the bottom line.
            float sourceX = offsetX;
            byte[] oData = m_oData;
            for (int line = height - 1; line >= 0; line--) {
                // Index of this line's first pixel in a mask laid out at background width, shifted
                // by the bitmap rectangle's position.
                int maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
                // Each destination pixel in this row is read and written as one 32-bit int.
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + line * stride);
                float nextX = sourceX + xStep;
                int firstColumn = (int)sourceX;
                int lastColumn = (int)nextX;
                // Column end weights are set once per line, so every pixel on the line shares the
                // same column span.
                columnWeights[firstColumn] = 1f - (sourceX - firstColumn);
                columnWeights[lastColumn] = nextX - lastColumn;
                if (lastColumn >= m_iWidth) {
                    lastColumn = m_iWidth - 1;
                }
                sourceX = nextX;
                for (int x = 0; x < width; x++) {
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    int firstRow = firstRows[x];
                    int rowOffset = firstRow * m_iStride;
                    int lastRow = lastRows[x];
                    // This column's row end weights go into the shared array just before the inner
                    // loops read them.
                    rowWeights[firstRow] = firstRowWeights[x];
                    rowWeights[lastRow] = lastRowWeights[x];
                    for (int y = firstRow; y <= lastRow; y++) {
                        for (int z = firstColumn; z <= lastColumn; z++) {
                            float weight = columnWeights[z] * rowWeights[y];
                            int dataIndex = rowOffset + z * 3;
                            blue += oData[dataIndex] * weight;
                            green += oData[dataIndex + 1] * weight;
                            red += oData[dataIndex + 2] * weight;
                        }
                        rowOffset += m_iStride;
                    }
                    switch (colorType) {
                    case ColorType.Simple:
                        // Channels are truncated, not rounded, and packed as ARGB. With opacity
                        // 255 and averages r=16, g=32, b=48, this gives 0xFF102030.
                        ptr[x] = fillOpacity | ((int)(red * normalizer) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer);
                        break;
                    case ColorType.Mid:
                        ptr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], fillOpacity | ((int)(red * normalizer) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer), blendMode);
                        break;
                    case ColorType.Full:
                        // The mask byte for this pixel comes from the soft mask, or is 255 when
                        // there is none.
                        ptr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], (sMaskData == null) ? byte.MaxValue : sMaskData[maskOffset + x], fillOpacity | ((int)(red * normalizer) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer), blendMode, pDimValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same resampling as the 24-bit method, but for 4-byte source pixels, with an extra
        /// weighted alpha sum. Here fillOpacity stays a plain byte value instead of being shifted.
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_HBC(
            DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            Mirilix.Core.Graphics.BBRectangle pBmpRect,
            System.Drawing.Imaging.BitmapData bmpData,
            int stride,
            int pDimValue,
            float xScale,
            float yScale,
            int offsetX,
            int offsetY,
            int width,
            int height) {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (pDimValue != -1 || sMaskData != null) {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || blendMode != 0) {
                colorType = ColorType.Mid;
            }
            float yStep = yScale >= 1f ? yScale : 1f;
            float xStep = xScale >= 1f ? xScale : 1f;
            float normalizer = 1f / (xStep * yStep);
            int[] firstRows = new int[width];
            int[] lastRows = new int[width];
            float[] firstRowWeights = new float[width];
            float[] lastRowWeights = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] columnWeights = new float[m_iWidth + 1];
            for (int row = m_iHeight; row >= 0; row--) {
                rowWeights[row] = 1f;
            }
            for (int column = m_iWidth; column >= 0; column--) {
                columnWeights[column] = 1f;
            }
            float sourceY = -offsetY * yScale;
            int index = width;
            for (int count = 0; count < width; count++) {
                float nextY = sourceY + yStep;
                int firstRow = (int)sourceY;
                int lastRow = (int)nextY;
                index--;
                firstRowWeights[index] = 1f - (sourceY - firstRow);
                if (lastRow >= m_iHeight) {
                    lastRowWeights[index] = 1f;
                    lastRow = m_iHeight - 1;
                }
                else {
                    lastRowWeights[index] = nextY - lastRow;
                }
                firstRows[index] = firstRow;
                lastRows[index] = lastRow;
                sourceY = nextY;
            }
            float sourceX = offsetX;
            byte[] oData = m_oData;
            for (int line = height - 1; line >= 0; line--) {
                int maskOffset = (pBmpRect.Y + line) * backgroundWidth + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + line * stride);
                float nextX = sourceX + xStep;
                int firstColumn = (int)sourceX;
                int lastColumn = (int)nextX;
                columnWeights[firstColumn] = 1f - (sourceX - firstColumn);
                columnWeights[lastColumn] = nextX - lastColumn;
                if (lastColumn >= m_iWidth) {
                    lastColumn = m_iWidth - 1;
                }
                sourceX = nextX;
                for (int x = 0; x < width; x++) {
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    float alphaSum = 0f;
                    int firstRow = firstRows[x];
                    int rowOffset = firstRow * m_iStride;
                    int lastRow = lastRows[x];
                    rowWeights[firstRow] = firstRowWeights[x];
                    rowWeights[lastRow] = lastRowWeights[x];
                    for (int y = firstRow; y <= lastRow; y++) {
                        for (int z = firstColumn; z <= lastColumn; z++) {
                            float weight = columnWeights[z] * rowWeights[y];
                            int dataIndex = rowOffset + z * 4;
                            blue += oData[dataIndex] * weight;
                            green += oData[dataIndex + 1] * weight;
                            red += oData[dataIndex + 2] * weight;
                            alphaSum += oData[dataIndex + 3] * weight;
                        }
                        rowOffset += m_iStride;
                    }
                    // With zero fill opacity nothing is written, and every destination pixel keeps
                    // its value.
                    if (fillOpacity != 0) {
                        int alpha;
                        // alpha is kept in bits 8 to 15 so that the packing below, which shifts
                        // twice by 8, lands it in the top byte. An average alpha of 200 gives
                        // 0xC800 and a final 0xC8RRGGBB.
                        if (fillOpacity == 255) {
                            alpha = (byte)(alphaSum * normalizer + 0.5f) * 256;
                        }
                        else {
                            alpha = (byte)(alphaSum * normalizer + 0.5f);
                            // A fully transparent average leaves the destination pixel untouched.
                            if (alpha == 0) {
                                continue;
                            }
                            if (alpha == 255) {
                                alpha = fillOpacity * 256;
                            }
                            else {
                                // Multiplies the source alpha by the fill opacity and keeps bits 8
                                // to 15, roughly the product over 256. For example, 128 and 128
                                // give 0x4000, which becomes a final alpha of 64.
                                alpha = alpha * fillOpacity & 0xFF00;
                            }
                        }
                        switch (colorType) {
                        case ColorType.Simple:
                            // Only a fully opaque result is written directly; any other alpha is
                            // blended, even in the simple case.
                            if (alpha == 0xFF00) {
                                ptr[x] = unchecked((int)0xFF000000) | ((int)(red * normalizer) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer);
                            }
                            else {
                                ptr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], ((alpha | (int)(red * normalizer)) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer), blendMode);
                            }
                            break;
                        case ColorType.Mid:
                            ptr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], ((alpha | (int)(red * normalizer)) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer), blendMode);
                            break;
                        case ColorType.Full:
                            // Uses the same mask lookup and dim value as the 24-bit Full case,
                            // with the per-pixel alpha already packed into the color.
                            ptr[x] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], (sMaskData == null) ? byte.MaxValue : sMaskData[maskOffset + x], ((alpha | (int)(red * normalizer)) * 256 | (int)(green * normalizer)) * 256 | (int)(blue * normalizer), blendMode, pDimValue);
                            break;
                        }
                    }
                }
            }
        }
    }
}
