/*
 * Draws a source raster into a locked 32-bit destination bitmap turned a quarter turn, shrinking
 * it by area averaging. Each destination column covers a run of source rows, and each destination
 * row covers a run of source columns; every covered source pixel adds to the result in proportion
 * to how much of it lies inside that block. Each method first builds per-column row ranges and
 * edge weights. It then walks destination rows from the bottom up, moving the source column block
 * forward once per row, and scales the weighted sum by 1/(x*y). The pixel is either written
 * directly or passed to APDFGraphics.ProcessColor, in a mode chosen once per call from fill
 * opacity, blend mode, soft mask data, transparency flags and dim parameters. The variants differ
 * in source format (1-bit, 8-bit palette, 24-bit, 32-bit) and in which side the column tables fill
 * from; all read the shared state m_oData, m_iStride, m_iWidth, m_iHeight and
 * m_eTransparencyFlags.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using SDImage = System.Drawing.Image;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Averages a 4-byte-per-pixel source into the destination. Destination column 0 takes the
        /// first block of source rows, counted from offsetY*yScale, and the following columns move
        /// down the source. Source alpha is averaged and combined with the fill opacity before the
        /// colour is written or blended.
        /// </summary>
        protected unsafe void Loop270_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Fill opacity in the range 0 to 255. At 0 no destination pixel is touched; at 255 the
            // averaged source alpha is used unchanged.
            int m = pPDFGraphics.FillOpacity;

            // Under SMask transparency no per-pixel mask byte is used here. Otherwise SMaskData
            // supplies one byte per background pixel, or is null.
            byte[] mask_data = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            var blendMode = pPDFGraphics.BlendMode;
            // Background width in pixels, used as the row length when indexing mask_data.
            var backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;

            // Simple can write opaque pixels directly, Mid blends with the existing destination
            // pixel, and Full also applies a mask byte and the dim parameters. The mode is fixed
            // before the loops so the inner loop only switches on it.
            var colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask_data != null)
                colorType = ColorType.Full;
            else if (m != 255 || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            // Scale factors below 1 are raised to 1, so each destination pixel covers at least one
            // whole source pixel per axis. total_multiplier turns the weighted sum into an
            // average; for example x=2 and y=1.5 give 1/3.
            var y = yScale >= 1.0f ? yScale : 1.0f;
            var x = xScale >= 1.0f ? xScale : 1.0f;
            var total_multiplier = 1.0f / (x * y);

            // For each destination column these hold the first and last source row it covers and
            // the weights of those two partial edge rows. They do not depend on the destination
            // row, so they are built once.
            var pixelYA_start = new int[width];
            var pixelYA_end = new int[width];
            var pixelYP = new float[width];
            var pixelYN = new float[width];
            // Weight tables indexed by source row and source column, one entry longer than the
            // image so an edge index equal to its size can still be written. Inner entries stay
            // 1.0; only the two edges of the current block are overwritten before use.
            var yFractionsA = new float[m_iHeight + 1];
            var xFractions = new float[m_iWidth + 1];

            for (var p = m_iHeight; p >= 0; p--)
                yFractionsA[p] = 1.0f;

            for (var j = m_iWidth; j >= 0; j--)
                xFractions[j] = 1.0f;

            // Source row position at the top edge of the first destination column.
            var yBlock = offsetY * yScale;

            // Cuts the source rows into consecutive blocks of height y. Example: yBlock=1.5 and
            // y=2.5 give rows 1 to 4, a first-row weight of 0.5 and a last-row weight of 0.0, so
            // the weights sum to 2.5.
            for (var q = 0; q < width; q++)
            {
                var block_end = yBlock + y;

                var y_start = (int)yBlock;
                var y_end = (int)block_end;

                pixelYP[q] = 1.0f - (yBlock - y_start);

                // A block that runs past the last source row is cut at m_iHeight-1, and that row
                // is counted at full weight.
                if (y_end >= m_iHeight)
                {
                    pixelYN[q] = 1.0f;
                    y_end = m_iHeight - 1;
                }
                else
                    pixelYN[q] = block_end - y_end;

                pixelYA_start[q] = y_start;
                pixelYA_end[q] = y_end;
                yBlock = block_end;
            }

            // Source column position for the bottom destination row. It starts at offsetX without
            // multiplying by xScale.
            float xBlock = offsetX;
            var bPixels = m_oData;

            // Destination rows run from the bottom up, and each step consumes the next block of x
            // source columns.
            for (var g = height - 1; g >= 0; g--)
            {
                // Index into mask_data of this destination row's first pixel, in background
                // coordinates; adding r selects the pixel.
                i = (pBmpRect.Y + g) * backgroundStride + pBmpRect.X;
                // Start of destination row g as 32-bit pixels; stride is in bytes.
                var pointer = (int*)((byte*)bmpData.Scan0 + g * stride);

                var block_end = xBlock + x;
                var x_start = (int)xBlock;
                var x_end = (int)block_end;

                // Edge weights are written before the clamp. When x_end is clamped, the last real
                // column keeps the weight already stored in the table.
                xFractions[x_start] = 1.0f - (xBlock - x_start);
                xFractions[x_end] = block_end - x_end;

                if (x_end >= m_iWidth)
                    x_end = m_iWidth - 1;

                xBlock = block_end;

                for (var r = 0; r < width; r++)
                {
                    float multB = 0;
                    float multG = 0;
                    float multR = 0;
                    float multA = 0;

                    // rowOffset steps through the source one stride per row, starting at the
                    // block's first row.
                    var yStart = pixelYA_start[r];
                    var rowOffset = yStart * m_iStride;
                    var yEnd = pixelYA_end[r];

                    // Both edge weights are rewritten for every column because neighbouring blocks
                    // share an edge row with a different weight on each side. The end is written
                    // second, so if start and end coincide after clamping, the end weight wins.
                    yFractionsA[yStart] = pixelYP[r];
                    yFractionsA[yEnd] = pixelYN[r];

                    for (var row = yStart; row <= yEnd; row++)
                    {
                        for (var col = x_start; col <= x_end; col++)
                        {
                            var fraction = xFractions[col] * yFractionsA[row]; // calc pixels fraction
                            // Source pixels are 4 bytes in B, G, R, A order.
                            var index = rowOffset + col * 4;

                            // sum pixels for destination based on their fraction
                            multB += (bPixels[index] * fraction);
                            multG += (bPixels[index + 1] * fraction);
                            multR += (bPixels[index + 2] * fraction);
                            multA += (bPixels[index + 3] * fraction);
                        }

                        rowOffset += m_iStride;
                    }

                    // alpha is kept in bits 8 to 15, so the two later multiplications by 256 lift
                    // it to bits 24 to 31, above R.
                    int alpha;
                    // With zero fill opacity the pixel is skipped and the destination keeps its
                    // value.
                    if (m != 0)
                    {
                        if (m == 255)
                        {
                            alpha = (byte)((multA * total_multiplier + 0.5f)) * 256;
                        }
                        else
                        {
                            // Rounded average alpha. A result of 0 skips the pixel, and a result
                            // of 255 takes the fill opacity as is.
                            alpha = (byte)((multA * total_multiplier + 0.5f));
                            if (alpha == 0)
                                continue;
                            if (alpha == 255)
                                alpha = m * 256;
                            else
                                alpha = alpha * m & 0x0000FF00;
                        }

                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // Only a fully opaque result bypasses blending, for example m=255
                                // with average alpha rounding to 255.
                                if (alpha == 0xFF00)
                                    pointer[r] = unchecked((int)0xFF000000) | ((((int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier));
                                else
                                    pointer[r] = APDFGraphics.ProcessColor(pointer[r], ((alpha | (int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier), blendMode);
                                break;
                            case ColorType.Mid:
                                pointer[r] = APDFGraphics.ProcessColor(pointer[r], ((alpha | (int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier), blendMode);
                                break;
                            case ColorType.Full:
                                // Uses the mask byte for this background pixel, or 255 when there
                                // is no mask.
                                pointer[r] = APDFGraphics.ProcessColor(pointer[r], mask_data != null ? mask_data[i + r] : (byte)255, ((alpha | (int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Averages a 1-bit-per-pixel source, summing the weights of set bits, and converts that
        /// coverage to a colour through m_oAlaisPalette. Column tables fill from the right edge, so
        /// the source rows appear mirrored compared with Loop270_32Bit_HBC.
        /// </summary>
        protected unsafe void Loop270Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte m = pPDFGraphics.FillOpacity;

            byte[] mask_data = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            var blendMode = pPDFGraphics.BlendMode;
            var backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType colorType = ColorType.Simple;

            // Dim parameters play no part in this choice, and Full passes DimParams.None. Any
            // transparency flag forces at least Mid.
            if (mask_data != null)
                colorType = ColorType.Full;
            else if (m != 255 || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            var y = yScale >= 1.0f ? yScale : 1.0f;
            var x = xScale >= 1.0f ? xScale : 1.0f;
            // Scaling by 100 instead of 1 turns coverage into a palette index: full coverage gives
            // 100 and half coverage gives 50.
            var totalMultiplier = 100.0f / (x * y);

            var pixelYA_start = new int[width];
            var pixelYA_end = new int[width];
            var pixelYP = new float[width];
            var pixelYN = new float[width];
            var yFractionsA = new float[m_iHeight + 1];
            var xFractions = new float[m_iWidth + 1];

            for (var p = m_iHeight; p >= 0; p--)
                yFractionsA[p] = 1.0f;

            for (var j = m_iWidth; j >= 0; j--)
                xFractions[j] = 1.0f;

            // The block walk starts at -offsetY*yScale.
            var yBlock = -offsetY * yScale;
            // destIndex counts down from width, so the first source row block goes to the
            // rightmost destination column and later blocks move left.
            var destIndex = width;

            for (var q = 0; q < width; q++)
            {
                var blockEnd = yBlock + y;
                var yStart = (int)yBlock;
                var yEnd = (int)blockEnd;
                // The pre-decrement makes the first stored index width-1.
                pixelYP[--destIndex] = 1.0f - (yBlock - yStart);

                if (yEnd >= m_iHeight)
                {
                    pixelYN[destIndex] = 1.0f;
                    yEnd = m_iHeight - 1;
                }
                else
                    pixelYN[destIndex] = blockEnd - yEnd;

                pixelYA_start[destIndex] = yStart;
                pixelYA_end[destIndex] = yEnd;
                yBlock = blockEnd;
            }

            float xBlock = offsetX;
            var bPixels = m_oData;

            for (var g = height - 1; g >= 0; g--)
            {
                i = (pBmpRect.Y + g) * backgroundStride + pBmpRect.X;
                var pointer = (int*)((byte*)bmpData.Scan0 + g * stride);

                var xBlockEnd = xBlock + x;
                var xStart = (int)xBlock;
                var xEnd = (int)xBlockEnd;
                xFractions[xStart] = 1.0f - (xBlock - xStart);
                xFractions[xEnd] = xBlockEnd - xEnd;

                if (xEnd >= m_iWidth)
                    xEnd = m_iWidth - 1;

                xBlock = xBlockEnd;

                // Each column sums only the total weight of the set bits.
                for (var r = 0; r < width; r++)
                {
                    var rowStart = pixelYA_start[r];
                    var rowEnd = pixelYA_end[r];

                    yFractionsA[rowStart] = pixelYP[r];
                    yFractionsA[rowEnd] = pixelYN[r];

                    var rowOffset = rowStart * m_iStride;
                    float multA = 0;

                    for (var row = rowStart; row <= rowEnd; row++)
                    {
                        for (var col = xStart; col <= xEnd; col++)
                        {
                            // Bits are read most significant first within each byte. Example: col
                            // 10 reads byte 1, bit 5 (mask 0x20).
                            if ((bPixels[rowOffset + (col >> 3)] & (1 << (~col & 7))) > 0)
                                multA += xFractions[col]*yFractionsA[row];
                        }

                        rowOffset += m_iStride;
                    }

                    int color;
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // A quarter-covered block, for example, gives multA*totalMultiplier =
                            // 25, and the truncated value is the palette index.
                            color = m_oAlaisPalette[(int)(multA * totalMultiplier)];
                            break;
                        case ColorType.Mid:
                            color = APDFGraphics.ProcessColor(pointer[r], m_oAlaisPalette[(int)(multA * totalMultiplier)], blendMode);
                            break;
                        case ColorType.Full:
                            color = APDFGraphics.ProcessColor(pointer[r], mask_data != null ? mask_data[i + r] : (byte)255, m_oAlaisPalette[(int)(multA * totalMultiplier)], blendMode, DimParams.None);
                            break;
                        // Any other mode skips the pixel without writing.
                        default:
                            continue;
                    }

                    pointer[r] = color;
                }
            }
        }

        /// <summary>
        /// Averages an 8-bit palette-indexed source. Colour, fill opacity and dim parameters come
        /// from a temporary palette, and the channels are averaged after lookup, not the indices.
        /// </summary>
        protected unsafe void Loop270Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            var m = (int)pPDFGraphics.FillOpacity;
            // As in the other variants, mask_data is null under SMask transparency and may also be
            // null otherwise.
            var mask_data = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            var blendMode = pPDFGraphics.BlendMode;
            var backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            var colorType = ColorType.Simple;

            // Full is chosen only by mask data; dim parameters are already applied through the
            // palette built below.
            if (mask_data != null)
                colorType = ColorType.Full;
            else if (m != 255 || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            var y = yScale >= 1.0f ? yScale : 1.0f;
            var x = xScale >= 1.0f ? xScale : 1.0f;
            var total_multiplier = 1.0f / (x * y);

            var pixelYA_start = new int[width];
            var pixelYA_end = new int[width];
            var pixelYP = new float[width];
            var pixelYN = new float[width];
            var yFractionA = new float[m_iHeight + 1];
            var xFraction = new float[m_iWidth + 1];

            for (var p = m_iHeight; p >= 0; p--)
                yFractionA[p] = 1.0f;

            for (var j = m_iWidth; j >= 0; j--)
                xFraction[j] = 1.0f;

            // The walk starts at -offsetY*yScale and fills from the last column backward, as in
            // the 1-bit variant.
            var yBlock = -offsetY*yScale;
            var destIndex = width;

            for (var q = 0; q < width; q++)
            {
                var blockEnd = yBlock + y;
                var yStart = (int)yBlock;
                var yEnd = (int)blockEnd;
                pixelYP[--destIndex] = 1.0f - (yBlock - yStart);

                if (yEnd >= m_iHeight)
                {
                    pixelYN[destIndex] = 1.0f;
                    yEnd = m_iHeight - 1;
                }
                else
                    pixelYN[destIndex] = blockEnd - yEnd;

                pixelYA_start[destIndex] = yStart;
                pixelYA_end[destIndex] = yEnd;
                yBlock = blockEnd;
            }

            float xBlock = offsetX;
            var bPixels = m_oData;
            // The palette is built from fill opacity and dim parameters, which is why Full passes
            // DimParams.None later.
            var tempPalette = this.BuildTempPalette((byte)m, pDimParams);
            // Channel tables are indexed by palette index; alpha is shifted down to 0 to 255 so it
            // can be averaged and shifted back.
            var paletteA = new int[256];
            var paletteR = new int[256];
            var paletteG = new int[256];
            var paletteB = new int[256];


            for (var s = 0; s < tempPalette.Length; s++)
            {
                var entry = tempPalette[s];
                // Each colour channel is kept in its final bit position, so a weighted average can be
                // masked straight back into place. R 0x80 is stored as 0x800000.
                paletteR[s] = (entry & 0x00FF0000);
                paletteG[s] = (entry & 0x0000FF00);
                paletteB[s] = (entry & 0x000000FF);
                paletteA[s] = (entry >> 24) & 0xFF;
            }


            for (var g = height - 1; g >= 0; g--)
            {
                i = (pBmpRect.Y + g) * backgroundStride + pBmpRect.X;
                var pointer = (int*)((byte*)bmpData.Scan0 + g * stride);

                var xBlockEnd = xBlock + x;
                var xStart = (int)xBlock;
                var xEnd = (int)xBlockEnd;
                xFraction[xStart] = 1.0f - (xBlock - xStart);
                xFraction[xEnd] = xBlockEnd - xEnd;

                if (xEnd >= m_iWidth)
                    xEnd = m_iWidth - 1;

                xBlock = xBlockEnd;

                for (var r = 0; r < width; r++)
                {
                    float multB = 0;
                    float multG = 0;
                    float multR = 0;
                    float multA = 0;

                    var rowStart = pixelYA_start[r];
                    var rowOffset = m_iStride*rowStart;
                    var rowEnd = pixelYA_end[r];

                    yFractionA[rowStart] = pixelYP[r];
                    yFractionA[rowEnd] = pixelYN[r];

                    for (var row = rowStart; row <= rowEnd; row++)
                    {
                        for (var col = xStart; col <= xEnd; col++)
                        {
                            var fraction = xFraction[col]*yFractionA[row];
                            // One byte per source pixel, used as a palette index.
                            var paletteIndex = bPixels[rowOffset + col];

                            multR += (paletteR[paletteIndex]*fraction);
                            multG += (paletteG[paletteIndex]*fraction);
                            multB += (paletteB[paletteIndex]*fraction);

                            // Alpha is summed only where it is used; Simple writes alpha 0xFF.
                            if (colorType != ColorType.Simple)
                                multA += (paletteA[paletteIndex]*fraction);
                        }

                        rowOffset += m_iStride;
                    }

                    int color;
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Each averaged channel is masked because its fractional part spills
                            // into the bits below it. Example: the average of R 0x800000 and
                            // 0x810000 is 0x808000, which masks back to 0x800000.
                            color = unchecked((int)0xFF000000) | ((int)(multR * total_multiplier) & 0x00FF0000) | ((int)(multG * total_multiplier) & 0x0000FF00) | ((int)(multB * total_multiplier) & 0x000000FF);
                            break;
                        case ColorType.Mid:
                            // Averaged alpha is truncated to a byte and shifted into bits 24 to
                            // 31.
                            color = APDFGraphics.ProcessColor(pointer[r], ((((int)(multA * total_multiplier)) & 0xFF) << 24) | ((int)(multR * total_multiplier) & 0x00FF0000) | ((int)(multG * total_multiplier) & 0x0000FF00) | ((int)(multB * total_multiplier) & 0x000000FF), blendMode);
                            break;
                        case ColorType.Full:
                            color = APDFGraphics.ProcessColor(pointer[r], mask_data != null ? mask_data[i + r] : (byte)255, ((((int)(multA * total_multiplier)) & 0xFF) << 24) | ((int)(multR * total_multiplier) & 0x00FF0000) | ((int)(multG * total_multiplier) & 0x0000FF00) | ((int)(multB * total_multiplier) & 0x000000FF), blendMode, DimParams.None);
                            break;
                        default:
                            continue;
                    }

                    pointer[r] = color;
                }
            }

        }

        /// <summary>
        /// Averages a 3-byte-per-pixel source with no alpha channel. Every output pixel gets the
        /// fill opacity as its alpha, and column tables fill from the right edge.
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int m = (int)pPDFGraphics.FillOpacity;
            byte[] mask_data = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            var blendMode = pPDFGraphics.BlendMode;
            var backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType colorType = ColorType.Simple;

            // Unlike the 1-bit and 8-bit variants, dim parameters here also select Full and are
            // passed to ProcessColor.
            if (!pDimParams.IsNone || mask_data != null)
                colorType = ColorType.Full;
            else if (m != 255 || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            // Fill opacity is moved into the alpha byte, for example 128 becomes 0x80000000.
            // Simple therefore writes opaque pixels, since it is only chosen when m is 255.
            m = m << 24;
            var y = yScale >= 1.0f ? yScale : 1.0f;
            var x = xScale >= 1.0f ? xScale : 1.0f;
            var total_multiplier = 1.0f / (x * y);

            var pixelYA_start = new int[width];
            var pixelYA_end = new int[width];
            var pixelYP = new float[width];
            var pixelYN = new float[width];
            var yFractionsA = new float[m_iHeight + 1];
            var xFractions = new float[m_iWidth + 1];

            for (var p = m_iHeight; p >= 0; p--)
                yFractionsA[p] = 1.0f;

            for (var j = m_iWidth; j >= 0; j--)
                xFractions[j] = 1.0f;

            // The walk starts at -offsetY*yScale and fills the column tables from index width-1
            // down.
            var yBlock = -offsetY * yScale;
            var destIndex = width;

            for (var q = 0; q < width; q++)
            {
                var blockEnd = yBlock + y;
                var yStart = (int)yBlock;
                var yEnd = (int)blockEnd;
                pixelYP[--destIndex] = 1.0f - (yBlock - yStart);

                if (yEnd >= m_iHeight)
                {
                    pixelYN[destIndex] = 1.0f;
                    yEnd = m_iHeight - 1;
                }
                else
                    pixelYN[destIndex] = blockEnd - yEnd;

                pixelYA_start[destIndex] = yStart;
                pixelYA_end[destIndex] = yEnd;
                yBlock = blockEnd;
            }

            float xBlock = offsetX;
            var bPixels = m_oData;

            for (var g = height - 1; g >= 0; g--)
            {
                i = (pBmpRect.Y + g) * backgroundStride + pBmpRect.X;
                var pointer = (int*)((byte*)bmpData.Scan0 + g * stride);

                var xBlockEnd = xBlock + x;
                var xStart = (int)xBlock;
                var xEnd = (int)xBlockEnd;
                xFractions[xStart] = 1.0f - (xBlock - xStart);
                xFractions[xEnd] = xBlockEnd - xEnd;

                if (xEnd >= m_iWidth)
                    xEnd = m_iWidth - 1;

                xBlock = xBlockEnd;

                for (var r = 0; r < width; r++)
                {
                    float multB = 0; // B
                    float multG = 0; // G
                    float multR = 0; // R

                    var rowStart = pixelYA_start[r];
                    var rowOffset = m_iStride * rowStart;
                    var rowEnd = pixelYA_end[r];

                    yFractionsA[rowStart] = pixelYP[r];
                    yFractionsA[rowEnd] = pixelYN[r];

                    for (var row = rowStart; row <= rowEnd; row++)
                    {
                        for (var col = xStart; col <= xEnd; col++)
                        {
                            var fraction = xFractions[col] * yFractionsA[row]; // calc pixels fraction
                            // Source pixels are 3 bytes in B, G, R order; m_iStride gives the row
                            // length in bytes.
                            var index = rowOffset + col * 3;

                            // sum pixels for destination based on their fraction
                            multB += (bPixels[index] * fraction);
                            multG += (bPixels[index + 1] * fraction);
                            multR += (bPixels[index + 2] * fraction);

                        }

                        rowOffset += m_iStride;
                    }

                    int color;
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Packs ((R*256 | G)*256 | B) below the alpha byte held in m; each
                            // averaged channel is truncated to an integer first.
                            color = m | ((((int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier));
                            break;
                        case ColorType.Mid:
                            color = APDFGraphics.ProcessColor(pointer[r], m | ((((int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier)), blendMode);
                            break;
                        case ColorType.Full:
                            color = APDFGraphics.ProcessColor(pointer[r], mask_data != null ? mask_data[i + r] : (byte)255, m | ((((int)(multR*total_multiplier))*256 | (int)(multG*total_multiplier))*256 | (int)(multB*total_multiplier)), blendMode, pDimParams);
                            break;
                        default:
                            continue;
                    }

                    // Reached only after one of the three modes has set color.
                    pointer[r] = color;
                }
            }

        }

        /// <summary>
        /// Same averaging and alpha rules as Loop270_32Bit_HBC, but the column tables fill from the
        /// right edge and the walk starts at -offsetY*yScale. The result is staged in color, and a
        /// mode outside the three cases leaves the pixel unwritten.
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int m = pPDFGraphics.FillOpacity;

            byte[] mask_data = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            
            var blendMode = pPDFGraphics.BlendMode;
            var backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            var colorType = ColorType.Simple;

            if (!pDimParams.IsNone || mask_data != null)
                colorType = ColorType.Full;
            else if (m != 255 || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            var y = yScale >= 1.0f ? yScale : 1.0f;
            var x = xScale >= 1.0f ? xScale : 1.0f;
            var total_multiplier = 1.0f / (x * y);

            var pixelYA_start = new int[width];
            var pixelYA_end = new int[width];
            var pixelYP = new float[width];
            var pixelYN = new float[width];
            var yFractionsA = new float[m_iHeight + 1];
            var xFractions = new float[m_iWidth + 1];

            for (var p = m_iHeight; p >= 0; p--)
                yFractionsA[p] = 1.0f;

            for (var j = m_iWidth; j >= 0; j--)
                xFractions[j] = 1.0f;

            // Negated offsetY, with destIndex counting down so the first source row block lands in
            // column width-1.
            var yBlock = -offsetY * yScale;
            var destIndex = width;

            for (var q = 0; q < width; q++)
            {
                var blockEnd = yBlock + y;
                var yStart = (int)yBlock;
                var yEnd = (int)blockEnd;
                pixelYP[--destIndex] = 1.0f - (yBlock - yStart);

                if (yEnd >= m_iHeight)
                {
                    pixelYN[destIndex] = 1.0f;
                    yEnd = m_iHeight - 1;
                }
                else
                    pixelYN[destIndex] = blockEnd - yEnd;

                pixelYA_start[destIndex] = yStart;
                pixelYA_end[destIndex] = yEnd;
                yBlock = blockEnd;
            }

            float xBlock = offsetX;
            var bPixels = m_oData;

            for (var g = height - 1; g >= 0; g--)
            {
                i = (pBmpRect.Y + g) * backgroundStride + pBmpRect.X;
                var pointer = (int*)((byte*)bmpData.Scan0 + g * stride);

                var xBlockEnd = xBlock + x;
                var xStart = (int)xBlock;
                var xEnd = (int)xBlockEnd;
                xFractions[xStart] = 1.0f - (xBlock - xStart);
                xFractions[xEnd] = xBlockEnd - xEnd;

                if (xEnd >= m_iWidth)
                    xEnd = m_iWidth - 1;

                xBlock = xBlockEnd;

                for (var r = 0; r < width; r++)
                {
                    float multB = 0; // B
                    float multG = 0; // G
                    float multR = 0; // R
                    float multA = 0;

                    var rowStart = pixelYA_start[r];
                    var rowOffset = m_iStride * rowStart;
                    var rowEnd = pixelYA_end[r];

                    // Edge weights are rewritten per column, end last, for the same shared-edge
                    // reason as in the non-mirrored 32-bit variant.
                    yFractionsA[rowStart] = pixelYP[r];
                    yFractionsA[rowEnd] = pixelYN[r];

                    for (var row = rowStart; row <= rowEnd; row++)
                    {
                        for (var col = xStart; col <= xEnd; col++)
                        {
                            var fraction = xFractions[col] * yFractionsA[row]; // calc pixels fraction
                            // Source pixels are 4 bytes in B, G, R, A order.
                            var index = rowOffset + col * 4;

                            // sum pixels for destination based on their fraction
                            multB += (bPixels[index] * fraction);
                            multG += (bPixels[index + 1] * fraction);
                            multR += (bPixels[index + 2] * fraction);
                            multA += (bPixels[index + 3] * fraction);
                        }

                        rowOffset += m_iStride;
                    }

                    int alpha;
                    // With zero fill opacity nothing is written for any pixel.
                    if (m != 0)
                    {
                        if (m == 255)
                        {
                            alpha = (byte)((multA * total_multiplier + 0.5f)) * 256;
                        }
                        else
                        {
                            // Rounded average alpha; 0 skips the pixel, 255 takes m, and other
                            // values take the high byte of alpha*m in bits 8 to 15.
                            alpha = (byte)((multA * total_multiplier + 0.5f));
                            if (alpha == 0)
                                continue;
                            if (alpha == 255)
                                alpha = m * 256;
                            else
                                alpha = alpha * m & 0x0000FF00;
                        }

                        int color;
                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // alpha 0xFF00 means fully opaque, so the pixel is written without
                                // blending.
                                if (alpha == 0xFF00)
                                    color = unchecked((int)0xFF000000) | ((((int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier));
                                else
                                    color = APDFGraphics.ProcessColor(pointer[r], ((alpha | (int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier), blendMode);
                                break;
                            case ColorType.Mid:
                                color = APDFGraphics.ProcessColor(pointer[r], ((alpha | (int)(multR * total_multiplier)) * 256 | (int)(multG * total_multiplier)) * 256 | (int)(multB * total_multiplier), blendMode);
                                break;
                            case ColorType.Full:
                                // Uses the mask byte for this background pixel, or 255 when
                                // mask_data is null, together with the caller's dim parameters.
                                color = APDFGraphics.ProcessColor(pointer[r], mask_data != null ? mask_data[i + r] : (byte)255, ((alpha | (int)(multR*total_multiplier))*256 | (int)(multG*total_multiplier))*256 | (int)(multB*total_multiplier), blendMode, pDimParams);
                                break;
                            default:
                                continue;
                        }

                        pointer[r] = color;
                    }
                }
            }
        }
    }
}
