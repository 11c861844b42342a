/*
 * Resamples the source image in m_oData (m_iWidth by m_iHeight pixels, m_iStride bytes per row)
 * into a locked 32-bit-per-pixel destination bitmap, and mirrors it as it goes. The Loop180
 * methods mirror both axes by filling destination rows bottom-up, and the Loop180Flip methods
 * mirror only horizontally by filling rows top-down. Each method first picks a ColorType from the
 * graphics state and builds per-column tables of source spans and edge weights. Then, row by row,
 * it sets the row edge weights and takes a weighted area average of the source pixels each
 * destination pixel covers. The result is stored directly or passed to APDFGraphics.ProcessColor
 * to be combined with the existing destination pixel, in some cases with a soft-mask byte and a
 * dim value. The 1-bit variants turn bit coverage into an index of m_oAlaisPalette, the 8-bit ones
 * look up a palette from BuildTempPalette, and the 24- and 32-bit ones read packed channel bytes.
 */
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.CMap;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFObject;
using DradeZa.PDFObject.Filter;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Each loop below reads m_oData, m_iWidth, m_iHeight and m_iStride without changing them, and
    /// writes only into the caller's locked BitmapData.
    /// </summary>
    public class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Packed colour lookup for the 1-bit loops, indexed by the percentage of a destination
        /// pixel's source area whose bits are set: 0 when none are set, 100 when every covered bit
        /// is set with full weight, so it needs at least 101 entries.
        /// </summary>
        private int[] m_oAlaisPalette;

        /// <summary>
        /// Mirrors a 1-bit-per-pixel source on both axes while area-averaging it; xScale and yScale
        /// are source pixels per destination pixel, width and height are the destination size, and
        /// pBmpRect places the destination inside the background so the soft mask can be indexed.
        /// </summary>
        protected unsafe void Loop180_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is dropped when the image's own flag is SMask; with
            // it null, Full cannot be chosen in this method.
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            // Simple overwrites the destination pixel, Mid blends the new colour into the existing
            // pixel through ProcessColor, and Full also feeds a soft-mask byte; a mask forces
            // Full, and any non-opaque fill, non-Normal blend mode or known transparency flag
            // forces at least Mid.
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            if (SMaskData != null)
            {
                ct = ColorType.Full;
            }
            else if (((fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            // Steps below 1 are raised to 1, so each destination pixel's span covers at least one
            // source pixel in each direction.
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            // The weights summed for one span add up to about xStep * yStep, so this factor maps
            // full coverage to 100; for example, with xStep 2 and yStep 2 an all-set 2x2 block
            // sums to 4, and 4 * 25 = 100.
            float weightScale = 100f / (xStep * yStep);
            // Per-destination-column tables: the first and last source column a span touches, and
            // the fraction of each edge column inside the span; columns strictly between them
            // count fully.
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            // One slot more than there are rows, because lastRow can equal m_iHeight when its
            // weight is written, which happens before it is clamped.
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            // Every weight starts at 1 so that columns and rows strictly inside a span count
            // fully; only the two edge entries are rewritten per span, just before they are read.
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            // The horizontal start is converted to source units by xScale, while the vertical
            // start below uses offsetY as it is.
            float srcX = -offsetX * xScale;
            // Spans are computed in increasing source order but stored from the last destination
            // column down, which mirrors the row: the leftmost source columns land at the right
            // end.
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                // Example with xStep 2.5: the span 0 to 2.5 gives index 0, endIndex 2, start
                // weight 1 and end weight 0.5, so columns 0, 1 and 2 weigh 1, 1 and 0.5 for a
                // total of 2.5; the next span, 2.5 to 5, gives index 2, endIndex 5 and weights
                // 0.5, 1, 1, 0.
                startWeightX[--column] = 1f - (srcX - index);
                // A span reaching the right edge is cut at the last column, and that column then
                // counts fully, so reads never go past m_iWidth - 1.
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            byte[] oData = m_oData;
            // Destination rows are filled from the bottom up while the source is read top to
            // bottom; together with the reversed columns, this turns the image by 180 degrees.
            for (int j = height - 1; j >= 0; j--)
            {
                // Start of this destination row in the soft mask, which holds one byte per
                // background pixel with backgroundWidth bytes per row, shifted by the image
                // rectangle's position; adding k selects the column.
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                // The destination is addressed as one int per pixel, so the byte stride is applied
                // to Scan0 before the cast.
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                // Example with srcY 1.5 and yStep 2: nextSrcY is 3.5, so rows 1 to 3 weigh 0.5, 1
                // and 0.5. When nextSrcY falls exactly on a row boundary, lastRow gets weight 0
                // and is read without contributing.
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                // A span crossing the bottom edge stops at the last source row, so the read loop
                // stays inside m_oData.
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                // Byte offset of firstRow in m_oData; the row loop adds m_iStride for each
                // following row.
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    // The edge weights must be set again for every pixel, because neighbouring
                    // spans share an edge column and each one leaves its own fraction there.
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float coverage = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            // Eight pixels are packed per byte, most significant bit first: column
                            // col is in byte col >> 3 at bit 7 - (col & 7), which is what ~col & 7
                            // gives.
                            if ((oData[dataOffset + (col >> 3)] & (1 << (~col & 0x7))) > 0)
                            {
                                // Only set bits add weight, so coverage is the set area inside the
                                // span, measured in source pixels.
                                coverage += colWeights[col] * rowWeights[row];
                            }
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // The cast truncates, so a coverage of 99.7 percent selects entry 99.
                            scan[k] = m_oAlaisPalette[(int)(coverage * weightScale)];
                            break;
                        case ColorType.Mid:
                            scan[k] = APDFGraphics.ProcessColor(scan[k], m_oAlaisPalette[(int)(coverage * weightScale)], blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // The mask byte is read at the destination position rather than
                                // the source position, and the dim argument is fixed at -1.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, m_oAlaisPalette[(int)(coverage * weightScale)], blendMode, -1);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Same mirrored area averaging as Loop180_1Bit_HBC, but each source byte is an index into
        /// a palette, so colour channels are averaged rather than bit coverage.
        /// </summary>
        protected unsafe void Loop180_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // As in the 1-bit loop, an image with its own SMask flag ignores the graphics state's
            // mask.
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            if (SMaskData != null)
            {
                ct = ColorType.Full;
            }
            else if (((fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            // Here the factor is the plain reciprocal of the span area, which turns weighted
            // channel sums into averages; for example, with xStep 3 and yStep 2, six full-weight
            // pixels are summed and multiplied by 1/6.
            float weightScale = 1f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            // Span tables are built in reversed column order exactly as in the 1-bit loop, giving
            // the horizontal mirror.
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            // pDimValue reaches the output only through this palette; the Full call below passes
            // -1 instead.
            int[] palette = BuildTempPalette(fillOpacity, pDimValue);
            // Fixed at 256 entries so any byte value is a valid index even if the palette is
            // shorter; entries it does not fill stay 0 in every channel.
            int[] paletteRed = new int[0x100];
            int[] paletteGreen = new int[0x100];
            int[] paletteBlue = new int[0x100];
            int[] paletteAlpha = new int[0x100];
            // Each colour channel is kept at its own bit position, so the weighted sums can be masked
            // straight back into place after scaling without shifting.
            for (int n = 0; n < palette.Length; n++)
            {
                int entry = palette[n];
                paletteBlue[n] = entry & 0xff;
                paletteGreen[n] = entry & 0xff00;
                paletteRed[n] = entry & 0xff0000;
                // Alpha is shifted down to 0..255 instead of being kept at bits 24-31, where it
                // would be a negative int; it is shifted back after averaging.
                paletteAlpha[n] = (entry >> 24) & 0xff;
            }
            byte[] oData = m_oData;
            // Bottom-up destination rows against top-down source rows, as in Loop180_1Bit_HBC.
            for (int j = height - 1; j >= 0; j--)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    float alphaSum = 0f;
                    // The same palette index is looked up once per channel; each channel's
                    // weighted sum stays at that channel's bit position.
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            float weight = colWeights[col] * rowWeights[row];
                            blue += paletteBlue[oData[dataOffset + col]] * weight;
                            green += paletteGreen[oData[dataOffset + col]] * weight;
                            red += paletteRed[oData[dataOffset + col]] * weight;
                            // Alpha is summed only when the result is blended; Simple writes a
                            // fixed opaque alpha and never reads it.
                            if (ct != ColorType.Simple)
                            {
                                alphaSum += paletteAlpha[oData[dataOffset + col]] * weight;
                            }
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // -16777216 is 0xFF000000, a fully opaque top byte. Masking each
                            // scaled sum discards fractions that spill into lower bits; for
                            // example, a red average of 0x7F8000 keeps 0x7F0000.
                            scan[k] = ((int)-16777216) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00)) | (((int)(blue * weightScale)) & 0xff);
                            break;
                        case ColorType.Mid:
                            // The averaged alpha is moved back into bits 24-31 before the colour
                            // is blended into the existing pixel.
                            scan[k] = APDFGraphics.ProcessColor(scan[k], (((((int)(alphaSum * weightScale)) & 0xff) << 24) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00))) | (((int)(blue * weightScale)) & 0xff), blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // Full uses the same rebuilt colour as Mid, plus the mask byte at
                                // this destination position.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, (((((int)(alphaSum * weightScale)) & 0xff) << 24) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00))) | (((int)(blue * weightScale)) & 0xff), blendMode, -1);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Source pixels are three bytes each, blue first, then green, then red; the output alpha
        /// comes from the fill opacity rather than from the image.
        /// </summary>
        protected unsafe void Loop180_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int alpha = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            // Unlike the palette loops, a dim value other than -1 also forces Full, because here
            // it is handed to ProcessColor.
            if ((pDimValue != -1) || (SMaskData != null))
            {
                ct = ColorType.Full;
            }
            else if (((alpha != 0xff) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            // The fill opacity is moved into bits 24-31 once and then ORed into every output
            // pixel.
            alpha = alpha << 0x18;
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            // Reciprocal of the span area, so the weighted byte sums become channel averages in
            // 0..255.
            float weightScale = 1f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            byte[] oData = m_oData;
            // Rows run bottom-up, so the image is mirrored vertically as well as horizontally.
            for (int j = height - 1; j >= 0; j--)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            float weight = colWeights[col] * rowWeights[row];
                            // Three bytes per pixel, so column col starts at col * 3 within the
                            // source row.
                            int pixelOffset = dataOffset + (col * 3);
                            blue += oData[pixelOffset] * weight;
                            green += oData[pixelOffset + 1] * weight;
                            red += oData[pixelOffset + 2] * weight;
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // Channels are packed by multiplying by 0x100 twice, which puts red at
                            // bits 16-23, green at 8-15 and blue at 0-7; for example, red 0x12,
                            // green 0x34 and blue 0x56 give 0x123456 before the alpha is ORed in.
                            scan[k] = alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale));
                            break;
                        case ColorType.Mid:
                            // Mid blends the opacity-tagged colour into the destination pixel with
                            // the current blend mode.
                            scan[k] = APDFGraphics.ProcessColor(scan[k], alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // pDimValue is passed straight to ProcessColor here, along with
                                // the mask byte for this destination pixel.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Four bytes per source pixel, blue, green, red and alpha; the image alpha is averaged
        /// like the colours and combined with the fill opacity, and pixels whose result is
        /// transparent leave the destination untouched.
        /// </summary>
        protected unsafe void Loop180_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int maskRowOffset;
            int alpha = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType ct = ColorType.Simple;
            if ((pDimValue != -1) || (SMaskData != null))
            {
                ct = ColorType.Full;
            }
            else if ((alpha != 0xff) || (blendMode != GraphicsUtil.BlendModeEnum.Normal))
            {
                ct = ColorType.Mid;
            }
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            float weightScale = 1f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            byte[] oData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    float alphaSum = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            float weight = colWeights[col] * rowWeights[row];
                            // Four bytes per pixel, so column col starts at col << 2 within the
                            // source row.
                            int pixelOffset = dataOffset + (col << 2);
                            blue += oData[pixelOffset] * weight;
                            green += oData[pixelOffset + 1] * weight;
                            red += oData[pixelOffset + 2] * weight;
                            alphaSum += oData[pixelOffset + 3] * weight;
                        }
                        dataOffset += m_iStride;
                    }
                    // A fill opacity of 0 skips every pixel, leaving the destination as it was.
                    if (alpha != 0)
                    {
                        int pixelAlpha;
                        // At full opacity, the averaged alpha is rounded (add 0.5, then truncate)
                        // and placed at bit 8; the two later multiplications by 0x100 move it on
                        // to bits 24-31.
                        if (alpha == 0xff)
                        {
                            pixelAlpha = (int)(((byte)((alphaSum * weightScale) + 0.5f)) << 8);
                        }
                        else
                        {
                            pixelAlpha = (int)((byte)((alphaSum * weightScale) + 0.5f));
                            // A rounded image alpha of 0 skips this pixel, so nothing is drawn
                            // where the image is transparent.
                            if (pixelAlpha == 0)
                            {
                                continue;
                            }
                            // A fully opaque image pixel simply takes the fill opacity as its
                            // alpha.
                            if (pixelAlpha == 0xff)
                            {
                                pixelAlpha = alpha << 8;
                            }
                            else
                            {
                                // The product of two bytes has a high byte of about their product
                                // divided by 256, already at bit 8; for example, 128 * 128 =
                                // 0x4000, so the alpha becomes 0x40, which is 64.
                                pixelAlpha = (pixelAlpha * alpha) & 0xff00;
                            }
                        }
                        switch (ct)
                        {
                            case ColorType.Simple:
                                // Only a fully opaque result is written directly; anything less is
                                // blended, even though ct is Simple.
                                if (pixelAlpha == 0xff00)
                                {
                                    scan[k] = ((int)-16777216) | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale));
                                }
                                else
                                {
                                    scan[k] = APDFGraphics.ProcessColor(scan[k], ((((pixelAlpha | ((int)(red * weightScale))) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode);
                                }
                                break;
                            case ColorType.Mid:
                                // pixelAlpha is ORed with red before the shifts, so alpha and red
                                // move up together into bits 24-31 and 16-23.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], ((((pixelAlpha | ((int)(red * weightScale))) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode);
                                break;
                            case ColorType.Full:
                                {
                                    // Full passes the destination-space mask byte and pDimValue
                                    // along with the combined colour.
                                    scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, ((((pixelAlpha | ((int)(red * weightScale))) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode, pDimValue);
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as Loop180_1Bit_HBC except that destination rows are filled top-down, so only left
        /// and right are mirrored.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            if (SMaskData != null)
            {
                ct = ColorType.Full;
            }
            else if (((fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            // Scaled to 100 so that full coverage indexes the last used entry of m_oAlaisPalette,
            // as in the non-flipped loop.
            float weightScale = 100f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                // Filling the tables from the last column down is what mirrors this variant
                // horizontally.
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            byte[] oData = m_oData;
            // Destination rows advance top-down in step with the source rows, so the image keeps
            // its vertical order.
            for (int j = 0; j < height; j++)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                // Row edge weights are set per destination row; rows inside the span keep the
                // weight 1 they were given at the start.
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float coverage = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            // Same most-significant-bit-first bit test as the non-flipped 1-bit
                            // loop.
                            if ((oData[dataOffset + (col >> 3)] & (1 << (~col & 0x7))) > 0)
                            {
                                coverage += colWeights[col] * rowWeights[row];
                            }
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // The coverage percentage selects a ready-made colour; the cast
                            // truncates toward the lower entry.
                            scan[k] = m_oAlaisPalette[(int)(coverage * weightScale)];
                            break;
                        case ColorType.Mid:
                            scan[k] = APDFGraphics.ProcessColor(scan[k], m_oAlaisPalette[(int)(coverage * weightScale)], blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // The mask is read at this destination pixel, and the dim argument
                                // is fixed at -1.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, m_oAlaisPalette[(int)(coverage * weightScale)], blendMode, -1);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Same as Loop180_8Bit_HBC except that destination rows are filled top-down, so only left
        /// and right are mirrored.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            if (SMaskData != null)
            {
                ct = ColorType.Full;
            }
            else if (((fillOpacity != 255) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            // Reciprocal span area, turning the weighted palette channel sums into averages.
            float weightScale = 1f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            // pDimValue and fillOpacity reach the output through this palette; the Full call below
            // passes -1 as the dim value.
            int[] palette = BuildTempPalette(fillOpacity, pDimValue);
            int[] paletteRed = new int[0x100];
            int[] paletteGreen = new int[0x100];
            int[] paletteBlue = new int[0x100];
            int[] paletteAlpha = new int[0x100];
            // Channels are split at their own bit positions, with alpha shifted down to 0..255, as
            // in Loop180_8Bit_HBC.
            for (int n = 0; n < palette.Length; n++)
            {
                int entry = palette[n];
                paletteBlue[n] = entry & 0xff;
                paletteGreen[n] = entry & 0xff00;
                paletteRed[n] = entry & 0xff0000;
                paletteAlpha[n] = (entry >> 24) & 0xff;
            }
            byte[] oData = m_oData;
            // Top-down destination rows keep the source's vertical order.
            for (int j = 0; j < height; j++)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    // Both edge weights are rewritten for each pixel, because adjacent spans share
                    // their boundary column.
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    float alphaSum = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            float weight = colWeights[col] * rowWeights[row];
                            blue += paletteBlue[oData[dataOffset + col]] * weight;
                            green += paletteGreen[oData[dataOffset + col]] * weight;
                            red += paletteRed[oData[dataOffset + col]] * weight;
                            // Alpha is accumulated only for the Mid and Full paths.
                            if (ct != ColorType.Simple)
                            {
                                alphaSum += paletteAlpha[oData[dataOffset + col]] * weight;
                            }
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // Simple writes an opaque pixel built from the masked channel
                            // averages.
                            scan[k] = ((int)-16777216) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00)) | (((int)(blue * weightScale)) & 0xff);
                            break;
                        case ColorType.Mid:
                            scan[k] = APDFGraphics.ProcessColor(scan[k], (((((int)(alphaSum * weightScale)) & 0xff) << 24) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00))) | (((int)(blue * weightScale)) & 0xff), blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // Full uses the averaged alpha in the top byte, the mask byte at
                                // this destination pixel, and a dim value of -1.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, (((((int)(alphaSum * weightScale)) & 0xff) << 24) | ((((int)(red * weightScale)) & 0xff0000) | (((int)(green * weightScale)) & 0xff00))) | (((int)(blue * weightScale)) & 0xff), blendMode, -1);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Same as Loop180_24Bit_HBC except that destination rows are filled top-down, so only left
        /// and right are mirrored.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int alpha = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            int maskRowOffset;
            ColorType ct = ColorType.Simple;
            // A dim value other than -1 or a soft mask selects Full; otherwise any non-opaque
            // fill, non-Normal blend or known transparency flag selects Mid.
            if ((pDimValue != -1) || (SMaskData != null))
            {
                ct = ColorType.Full;
            }
            else if (((alpha != 0xff) || (blendMode != GraphicsUtil.BlendModeEnum.Normal)) || (m_eTransparencyFlags != MaskType.Unknown))
            {
                ct = ColorType.Mid;
            }
            // The fill opacity is placed in the top byte once for every output pixel.
            alpha = alpha << 0x18;
            float yStep = (yScale >= 1f) ? yScale : 1f;
            float xStep = (xScale >= 1f) ? xScale : 1f;
            float weightScale = 1f / (xStep * yStep);
            int[] srcStartX = new int[width];
            int[] srcEndX = new int[width];
            float[] startWeightX = new float[width];
            float[] endWeightX = new float[width];
            float[] rowWeights = new float[m_iHeight + 1];
            float[] colWeights = new float[m_iWidth + 1];
            for (int k = m_iHeight; k >= 0; k--)
            {
                rowWeights[k] = 1f;
            }
            for (int m = m_iWidth; m >= 0; m--)
            {
                colWeights[m] = 1f;
            }
            // Span tables are built in reversed column order, which gives the horizontal mirror.
            float srcX = -offsetX * xScale;
            int column = width;
            for (int i = 0; i < width; i++)
            {
                float nextSrcX = srcX + xStep;
                int index = (int)srcX;
                int endIndex = (int)nextSrcX;
                startWeightX[--column] = 1f - (srcX - index);
                if (endIndex >= m_iWidth)
                {
                    endWeightX[column] = 1f;
                    endIndex = m_iWidth - 1;
                }
                else
                {
                    endWeightX[column] = nextSrcX - endIndex;
                }
                srcStartX[column] = index;
                srcEndX[column] = endIndex;
                srcX = nextSrcX;
            }
            float srcY = offsetY;
            byte[] oData = m_oData;
            // Rows advance top-down with the source, so there is no vertical mirror in this
            // variant.
            for (int j = 0; j < height; j++)
            {
                maskRowOffset = ((pBmpRect.Y + j) * backgroundWidth) + pBmpRect.X;
                int* scan = (int*)(((byte*)bmpData.Scan0) + (j * stride));
                float nextSrcY = srcY + yStep;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - firstRow);
                // The lastRow weight is stored before clamping; the extra slot in rowWeights
                // covers lastRow equal to m_iHeight.
                rowWeights[lastRow] = nextSrcY - lastRow;
                if (lastRow >= m_iHeight)
                {
                    lastRow = m_iHeight - 1;
                }
                srcY = nextSrcY;
                int rowOffset = firstRow * m_iStride;
                for (int k = 0; k < width; k++)
                {
                    int index = srcStartX[k];
                    int endIndex = srcEndX[k];
                    colWeights[index] = startWeightX[k];
                    colWeights[endIndex] = endWeightX[k];
                    int dataOffset = rowOffset;
                    float blue = 0f;
                    float green = 0f;
                    float red = 0f;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        for (int col = index; col <= endIndex; col++)
                        {
                            float weight = colWeights[col] * rowWeights[row];
                            // Three bytes per pixel, blue at the lowest offset.
                            int pixelOffset = dataOffset + (col * 3);
                            blue += oData[pixelOffset] * weight;
                            green += oData[pixelOffset + 1] * weight;
                            red += oData[pixelOffset + 2] * weight;
                        }
                        dataOffset += m_iStride;
                    }
                    switch (ct)
                    {
                        case ColorType.Simple:
                            // Red, green and blue averages are packed with two multiplications by
                            // 0x100 and the fill opacity is ORed into the top byte.
                            scan[k] = alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale));
                            break;
                        case ColorType.Mid:
                            scan[k] = APDFGraphics.ProcessColor(scan[k], alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode);
                            break;
                        case ColorType.Full:
                            {
                                // pDimValue and the destination-space mask byte go to ProcessColor
                                // together with the packed colour.
                                scan[k] = APDFGraphics.ProcessColor(scan[k], (SMaskData != null) ? SMaskData[maskRowOffset + k] : (byte)255, alpha | (((((int)(red * weightScale)) * 0x100) | ((int)(green * weightScale))) * 0x100) | ((int)(blue * weightScale)), blendMode, pDimValue);
                                break;
                            }
                    }
                }
            }
        }

    }
}
