/*
 * Resamples the bitmap held in m_oData, whose rows are m_iStride bytes apart, into a 32-bit
 * destination BitmapData by area averaging: each output pixel is the weighted mean of the source
 * pixels its box covers, with fractional weights on the box edges. The methods differ by source
 * format (1, 8, 24 or 32 bits per pixel), by writing output rows bottom-up (Flip), and by a
 * 90-degree mapping in which source rows feed output columns. Each method first picks a write mode
 * from fill opacity, blend mode, transparency flags, dimming and soft mask. It then precomputes
 * the source span and edge weights of every output column, and walks the output rows while
 * updating row and column weight tables that all pixels share. Simple mode stores the packed pixel
 * directly; Mid and Full pass the existing destination pixel and the new color to
 * APDFGraphics.ProcessColor, and Full adds a soft-mask byte.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Imaging;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Has methods for rendering images with color conversion.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// 24 Bits version of the horizontal loop (also used for Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0_24Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The fill opacity is moved into bits 24-31 once, so every output pixel can OR it in
            // as its alpha byte.
            int OpacityShift = (int)pPDFGraphics.FillOpacity << 24;
            // When m_eTransparencyFlags equals MaskType.SMask, the graphics' soft mask is set
            // aside and SMaskData is null here; otherwise it is whatever pPDFGraphics.SMaskData
            // holds, which may itself be null.
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            // The write mode is chosen once per call. Full applies when dimming is active or a
            // soft mask exists. Mid applies when opacity is below 255, the blend mode is not
            // Normal or any transparency flag is set. Otherwise Simple stores pixels without
            // reading the destination.
            ColorType colorType = ColorType.Simple;
            bool noDimming = pDimParams.IsNone;
            if (!noDimming || SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)pPDFGraphics.FillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            // rowSpan and colSpan are how many source pixels one output pixel covers vertically and
            // horizontally. They are clamped to at least 1 so that when enlarging, each output
            // pixel still reads one whole source pixel.
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            // sumScale turns the weighted sum into an average. With xScale 2.5 and yScale 2, one
            // output pixel covers 5 source pixels, so sumScale is 0.2.
            float sumScale = 1f / (colSpan * rowSpan);
            // For each output column, spanStarts and spanEnds hold the first and last source
            // column it covers. startWeights and endWeights hold how much of those two edge columns
            // falls inside it.
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            // Both weight tables start at 1 in every entry, and the loops below overwrite only the
            // entries at span edges. Consecutive spans meet only at a shared edge index, so the
            // interior rows and columns of a span keep full weight.
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            // The horizontal start is offsetX scaled into source units, while the vertical start
            // further down uses offsetY as it stands.
            float srcX = (float)offsetX * xScale;
            // Example with colSpan 2.5 and srcX 2.5: nextSrcX is 5.0, so the span is columns 2 to
            // 5 with start weight 0.5 and end weight 0.0. Columns 2, 3, 4 and 5 then weigh 0.5, 1,
            // 1 and 0, which total 2.5.
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                // A span that reaches past the last source column is cut back to m_iWidth - 1, and
                // that column then counts with weight 1.
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                // Each span begins at the floor of where the previous one ended, so the spans tile
                // the source row left to right with no gap.
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            byte[] data = this.m_oData;
            for (int outRow = 0; outRow < height; ++outRow)
            {
                // This is the soft-mask index of this output row's first pixel. The mask is laid
                // out at the background's width and offset by pBmpRect, and adding outCol gives
                // each pixel's mask byte.
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                // The destination is addressed as 4 bytes per pixel, and each row starts stride
                // bytes after the previous one rather than at width times 4.
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                // firstRow is never clamped, so the caller's offsetY, yScale and height must keep
                // srcY below m_iHeight for this index and the row reads to stay inside the data.
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                // This is stored before lastRow is clamped, which is why rowWeights has m_iHeight + 1
                // entries.
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                // After clamping, the entry at m_iHeight - 1 keeps the weight it already has. That
                // is 1 unless it is also this span's first row, so a bottom row cut short still
                // counts fully, like a clamped column.
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                // This is the byte offset of the span's first source row; the summing loop moves
                // down from it by m_iStride per source row.
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    // These two stores set the edge weights for this output column just before
                    // summing. If clamping made spanEnd equal to spanStart, the second store wins
                    // and that column weighs as endWeights says.
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float blueSum = 0.0f;
                    float greenSum = 0.0f;
                    float redSum = 0.0f;
                    // The box is summed row by row: each source pixel adds each channel byte times
                    // its column weight times its row weight. Pixels are 3 bytes, read as blue,
                    // green, red.
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            float weight = colWeights[srcCol] * rowWeights[srcRow];
                            int pixelOffset = rowOffset + srcCol * 3;
                            float newBlueSum = blueSum + (float)data[pixelOffset] * weight;
                            float newGreenSum = greenSum + (float)data[pixelOffset + 1] * weight;
                            float newRedSum = redSum + (float)data[pixelOffset + 2] * weight;
                            blueSum = newBlueSum;
                            greenSum = newGreenSum;
                            redSum = newRedSum;
                        }
                        rowOffset += this.m_iStride;
                    }
                    // Each channel average is its sum times sumScale, truncated toward zero. The
                    // channels are ORed together without masking, so each average has to stay
                    // within 0 to 255 to keep out of its neighbour's byte.
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The three averaged channels are packed as (redSum << 16) | (greenSum <<
                            // 8) | blueSum, under the fill opacity in the top byte.
                            destRow[outCol] = OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale));
                            break;
                        case ColorType.Mid:
                            // Mid passes the current destination pixel and the new packed color,
                            // with the blend mode, to APDFGraphics.ProcessColor and stores what it
                            // returns.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale)), blendMode);
                            break;
                        case ColorType.Full:
                            // Full also passes this pixel's soft-mask byte, or 255 when there is
                            // no mask, together with pDimParams.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale)), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 32 Bits version of the horizontal loop
        /// </summary>
        protected unsafe void Loop0_32Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The opacity is kept as a plain 0 to 255 value, because here it scales each pixel's
            // own alpha instead of becoming the alpha byte.
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            // Unlike the 24-bit loop, the transparency flags take no part in choosing Mid here.
            if (!pDimParams.IsNone || SMaskData != null)
                colorType = ColorType.Full;
            else if (fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            // As in the 24-bit loop, sumScale is the reciprocal of the box area, so the weighted
            // sums below become averages.
            float sumScale = 1f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            // The spans and edge weights of the output columns are built exactly as in the 24-bit
            // loop.
            float srcX = (float)offsetX * xScale;
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            byte[] data = this.m_oData;
            for (int outRow = 0; outRow < height; ++outRow)
            {
                // The mask row index follows the output row, with the soft mask laid out at the
                // background width.
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                // The first and last rows of this output row's box get their fractional weights in
                // the shared table. The last entry is written before clamping, which can land on
                // index m_iHeight.
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    // This column's precomputed span edges are loaded, and their weights are
                    // written into colWeights before the box is summed.
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float blueSum = 0.0f;
                    float greenSum = 0.0f;
                    float redSum = 0.0f;
                    // Pixels here are 4 bytes (blue, green, red, alpha), and alpha is averaged
                    // with the same weights as the colors.
                    float alphaSum = 0.0f;
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            float weight = colWeights[srcCol] * rowWeights[srcRow];
                            int pixelOffset = rowOffset + srcCol * 4;
                            float newBlueSum = blueSum + (float)data[pixelOffset] * weight;
                            float newGreenSum = greenSum + (float)data[pixelOffset + 1] * weight;
                            float newRedSum = redSum + (float)data[pixelOffset + 2] * weight;
                            float newAlphaSum = alphaSum + (float)data[pixelOffset + 3] * weight;
                            blueSum = newBlueSum;
                            greenSum = newGreenSum;
                            redSum = newRedSum;
                            alphaSum = newAlphaSum;
                        }
                        rowOffset += this.m_iStride;
                    }
                    // With a fill opacity of 0 nothing is written, and every destination pixel
                    // stays as it was.
                    if (fillOpacity != 0)
                    {
                        int alphaBits;
                        // alphaBits holds the output alpha in bits 8-15; the two later shifts by 8
                        // move it into bits 24-31. At full opacity the averaged alpha is rounded
                        // by adding 0.5 before the byte cast, so an average of 199.6 becomes 200
                        // and alphaBits becomes 51200. A zero alpha is not skipped on this path.
                        if (fillOpacity == (int)byte.MaxValue)
                        {
                            alphaBits = (byte)((double)alphaSum * (double)sumScale + 0.5) * 256;
                        }
                        else
                        {
                            // At partial opacity a rounded alpha of 0 skips the pixel, and 255
                            // takes the fill opacity as it stands. Any other value is multiplied
                            // by the opacity and masked to bits 8-15, which amounts to dividing by
                            // 256: alpha 128 with opacity 128 gives 16384, which is alpha 64.
                            alphaBits = (byte)((double)alphaSum * (double)sumScale + 0.5);
                            if (alphaBits == 0)
                                continue;
                            if (alphaBits == (int)byte.MaxValue)
                                alphaBits = fillOpacity * 256;
                            else
                                alphaBits = alphaBits * fillOpacity & 65280;
                        }
                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // Simple mode implies opacity 255, so alphaBits came from the
                                // first branch. A value of 65280 means alpha 255, and such a pixel
                                // is written directly with 0xFF000000 in the top byte, without
                                // ProcessColor.
                                if (alphaBits == 65280)
                                {
                                    destRow[outCol] = -16777216 | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale));
                                    break;
                                }
                                // A pixel that is not fully opaque goes through ProcessColor even
                                // in Simple mode, so the existing destination pixel is taken into
                                // account.
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode);
                                break;
                            case ColorType.Mid:
                                // Mid passes the packed color, with its scaled alpha, to
                                // ProcessColor together with the existing destination pixel and
                                // the blend mode.
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode);
                                break;
                            case ColorType.Full:
                                // Full also passes the soft-mask byte, or 255 without a mask, and
                                // pDimParams.
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1 Bit version of the flipped horizontal loop 
        /// </summary>
        protected unsafe void Loop0Flip_1Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // Only a soft mask selects Full here; dimming plays no part in the choice, and Full
            // passes DimParams.None.
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            // sumScale is 100 over the box area, so a fully set box gives coverage times sumScale
            // of 100, and the result indexes m_oAlaisPalette. Example with xScale and yScale 2: a
            // box with three set pixels of weight 1 has coverage 3, sumScale 25 and palette index
            // 75.
            float sumScale = 100f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            // The column spans are built as in the 24-bit loops, but here spanStart and spanEnd
            // are pixel indices that the bit test turns into byte and bit positions.
            float srcX = (float)offsetX * xScale;
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            byte[] data = this.m_oData;
            // Output rows run bottom-up while srcY rises, so the first source rows land in the
            // last output row and the image comes out vertically flipped.
            for (int outRow = height - 1; outRow >= 0; --outRow)
            {
                // The mask offset follows outRow, so the soft mask is read at the destination
                // position and is not flipped with the source.
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                // A source row is m_iStride bytes and holds 8 pixels per byte, so this is the byte
                // where the box's first row begins.
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float coverage = 0.0f;
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            // The bit for srcCol is in byte srcCol >> 3 at position 7 - (srcCol &
                            // 7), so the leftmost pixel is the high bit; srcCol 10 reads byte 1
                            // with mask 0x20. Only set bits add their weight to coverage.
                            if (((int)data[rowOffset + (srcCol >> 3)] & 1 << (~srcCol & 7)) > 0)
                                coverage += colWeights[srcCol] * rowWeights[srcRow];
                        }
                        rowOffset += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple stores the palette entry for the coverage level directly.
                            destRow[outCol] = this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)];
                            break;
                        case ColorType.Mid:
                            // Mid hands the palette color and the existing destination pixel to
                            // ProcessColor with the blend mode.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)], blendMode);
                            break;
                        case ColorType.Full:
                            // Full adds the soft-mask byte, or 255 without a mask, and passes
                            // DimParams.None rather than pDimParams.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 8 Bits version of the flipped horizontal loop (also used for 4 Bits Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The mode is chosen as in the 1-bit loop: a soft mask gives Full, and opacity, blend
            // mode or transparency flags give Mid.
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            float sumScale = 1f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            float srcX = (float)offsetX * xScale;
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            // BuildTempPalette builds the palette from the fill opacity and pDimParams, and each
            // source byte is an index into it.
            int[] palette = this.BuildTempPalette(fillOpacity, pDimParams);
            // The four parts tables have 256 entries, so any source byte is a valid index, and
            // entries past palette.Length stay 0. The filling loop requires palette.Length to be
            // at most 256.
            int[] redParts = new int[256];
            int[] greenParts = new int[256];
            int[] blueParts = new int[256];
            int[] alphaParts = new int[256];
            for (int paletteIndex = 0; paletteIndex < palette.Length; ++paletteIndex)
            {
                int paletteColor = palette[paletteIndex];
                // Blue, green and red stay at their own bit positions (green in bits 8-15, red in
                // bits 16-23), so their sums can be masked back into place later without shifting.
                // Only alpha is moved down to 0 to 255.
                blueParts[paletteIndex] = paletteColor & (int)byte.MaxValue;
                greenParts[paletteIndex] = paletteColor & 65280;
                redParts[paletteIndex] = paletteColor & 16711680;
                alphaParts[paletteIndex] = (paletteColor >> 24) & (int)byte.MaxValue;
            }
            byte[] data = this.m_oData;
            for (int outRow = height - 1; outRow >= 0; --outRow)
            {
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                // The row spans advance as in the other flipped loops, while the output rows are
                // written from the bottom up.
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float blueSum = 0.0f;
                    float greenSum = 0.0f;
                    float redSum = 0.0f;
                    float alphaSum = 0.0f;
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            float weight = colWeights[srcCol] * rowWeights[srcRow];
                            // Each source byte is a palette index, and it is that entry's color
                            // parts that get weighted, not the byte itself.
                            int colorIndex = (int)data[rowOffset + srcCol];
                            float newBlueSum = blueSum + (float)blueParts[colorIndex] * weight;
                            float newGreenSum = greenSum + (float)greenParts[colorIndex] * weight;
                            float newRedSum = redSum + (float)redParts[colorIndex] * weight;
                            // Alpha is summed only when the color will go through ProcessColor;
                            // Simple writes the pixel with a fixed opaque alpha.
                            if (colorType != ColorType.Simple)
                            {
                                float newAlphaSum = alphaSum + (float)alphaParts[colorIndex] * weight;
                                alphaSum = newAlphaSum;
                            }
                            blueSum = newBlueSum;
                            greenSum = newGreenSum;
                            redSum = newRedSum;
                        }
                        rowOffset += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // After scaling, masking each channel drops the fraction that spills
                            // into the bits below it. A green average of 127.5 is 32640, and
                            // masking with 0xFF00 leaves 0x7F00, which is green 127. The alpha
                            // byte is forced to 0xFF.
                            destRow[outCol] = -16777216 | (int)((double)redSum * (double)sumScale) & 16711680 | (int)((double)greenSum * (double)sumScale) & 65280 | (int)((double)blueSum * (double)sumScale) & (int)byte.MaxValue;
                            break;
                        case ColorType.Mid:
                            // Mid rebuilds the alpha from its average, masks it to one byte and
                            // places it in bits 24-31 before calling ProcessColor with the blend
                            // mode.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], ((int)((double)alphaSum * (double)sumScale) & (int)byte.MaxValue) << 24 | (int)((double)redSum * (double)sumScale) & 16711680 | (int)((double)greenSum * (double)sumScale) & 65280 | (int)((double)blueSum * (double)sumScale) & (int)byte.MaxValue, blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes the soft-mask byte, or 255 without a mask, and
                            // DimParams.None to ProcessColor.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, ((int)((double)alphaSum * (double)sumScale) & (int)byte.MaxValue) << 24 | (int)((double)redSum * (double)sumScale) & 16711680 | (int)((double)greenSum * (double)sumScale) & 65280 | (int)((double)blueSum * (double)sumScale) & (int)byte.MaxValue, blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 24 Bits version of the flipped horizontal loop (also used for Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The color setup, spans, summing and packing match Loop0_24Bit_HBC; only the order of
            // output rows differs.
            int OpacityShift = (int)pPDFGraphics.FillOpacity << 24;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            bool noDimming = pDimParams.IsNone;
            // As in the non-flipped 24-bit loop, dimming or a soft mask selects Full, and opacity,
            // blend mode or transparency flags select Mid.
            if (!noDimming || SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)pPDFGraphics.FillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            float sumScale = 1f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            float srcX = (float)offsetX * xScale;
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            byte[] data = this.m_oData;
            // Output rows are filled from the bottom while the source rows are read from the top,
            // which flips the image vertically.
            for (int outRow = height - 1; outRow >= 0; --outRow)
            {
                // The mask index uses outRow, so it matches the destination pixel, not the source
                // row being read.
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float blueSum = 0.0f;
                    float greenSum = 0.0f;
                    float redSum = 0.0f;
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            // Each source pixel is weighted by the product of its column and row
                            // weights, and its 3 bytes are read as blue, green, red.
                            float weight = colWeights[srcCol] * rowWeights[srcRow];
                            int pixelOffset = rowOffset + srcCol * 3;
                            float newBlueSum = blueSum + (float)data[pixelOffset] * weight;
                            float newGreenSum = greenSum + (float)data[pixelOffset + 1] * weight;
                            float newRedSum = redSum + (float)data[pixelOffset + 2] * weight;
                            blueSum = newBlueSum;
                            greenSum = newGreenSum;
                            redSum = newRedSum;
                        }
                        rowOffset += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The channels are packed under the fill opacity byte exactly as in
                            // the non-flipped 24-bit loop.
                            destRow[outCol] = OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale));
                            break;
                        case ColorType.Mid:
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale)), blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes the soft-mask byte, or 255, and pDimParams on to
                            // ProcessColor.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, OpacityShift | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale)), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 32 Bits version of the flipped horizontal loop
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The alpha handling and mode choice match Loop0_32Bit_HBC, where the transparency
            // flags do not affect Mid; rows are written bottom-up.
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || SMaskData != null)
                colorType = ColorType.Full;
            else if (fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            float sumScale = 1f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            float srcX = (float)offsetX * xScale;
            for (int outCol = 0; outCol < width; ++outCol)
            {
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                startWeights[outCol] = 1f - (srcX - (float)firstCol);
                if (lastCol >= this.m_iWidth)
                {
                    endWeights[outCol] = 1f;
                    lastCol = this.m_iWidth - 1;
                }
                else
                    endWeights[outCol] = nextSrcX - (float)lastCol;
                spanStarts[outCol] = firstCol;
                spanEnds[outCol] = lastCol;
                srcX = nextSrcX;
            }
            float srcY = (float)offsetY;
            byte[] data = this.m_oData;
            // Descending output rows with ascending source rows give the vertical flip.
            for (int outRow = height - 1; outRow >= 0; --outRow)
            {
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                // The edge weights of this row span go into the shared table, with the last entry
                // written before clamping.
                rowWeights[firstRow] = 1f - (srcY - (float)firstRow);
                rowWeights[lastRow] = nextSrcY - (float)lastRow;
                if (lastRow >= this.m_iHeight)
                    lastRow = this.m_iHeight - 1;
                srcY = nextSrcY;
                int firstRowOffset = firstRow * this.m_iStride;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    colWeights[spanStart] = startWeights[outCol];
                    colWeights[spanEnd] = endWeights[outCol];
                    int rowOffset = firstRowOffset;
                    float blueSum = 0.0f;
                    float greenSum = 0.0f;
                    float redSum = 0.0f;
                    float alphaSum = 0.0f;
                    for (int srcRow = firstRow; srcRow <= lastRow; ++srcRow)
                    {
                        for (int srcCol = spanStart; srcCol <= spanEnd; ++srcCol)
                        {
                            float weight = colWeights[srcCol] * rowWeights[srcRow];
                            int pixelOffset = rowOffset + srcCol * 4;
                            float newBlueSum = blueSum + (float)data[pixelOffset] * weight;
                            float newGreenSum = greenSum + (float)data[pixelOffset + 1] * weight;
                            float newRedSum = redSum + (float)data[pixelOffset + 2] * weight;
                            float newAlphaSum = alphaSum + (float)data[pixelOffset + 3] * weight;
                            blueSum = newBlueSum;
                            greenSum = newGreenSum;
                            redSum = newRedSum;
                            alphaSum = newAlphaSum;
                        }
                        rowOffset += this.m_iStride;
                    }
                    // A zero fill opacity leaves the destination untouched for every pixel.
                    if (fillOpacity != 0)
                    {
                        int alphaBits;
                        if (fillOpacity == (int)byte.MaxValue)
                        {
                            alphaBits = (byte)((double)alphaSum * (double)sumScale + 0.5) * 256;
                        }
                        else
                        {
                            // At partial opacity the rounded alpha decides: 0 skips the pixel, 255
                            // takes the opacity directly, and other values are scaled by the
                            // opacity into bits 8-15.
                            alphaBits = (byte)((double)alphaSum * (double)sumScale + 0.5);
                            if (alphaBits == 0)
                                continue;
                            if (alphaBits == (int)byte.MaxValue)
                                alphaBits = fillOpacity * 256;
                            else
                                alphaBits = alphaBits * fillOpacity & 65280;
                        }
                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // A fully opaque pixel in Simple mode bypasses ProcessColor and is
                                // stored with alpha 0xFF.
                                if (alphaBits == 65280)
                                {
                                    destRow[outCol] = -16777216 | (((int)((double)redSum * (double)sumScale) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale));
                                    break;
                                }
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode);
                                break;
                            case ColorType.Mid:
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode);
                                break;
                            case ColorType.Full:
                                // Full passes the mask byte, or 255, and pDimParams.
                                destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, ((alphaBits | (int)((double)redSum * (double)sumScale)) << 8 | (int)((double)greenSum * (double)sumScale)) << 8 | (int)((double)blueSum * (double)sumScale), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1 Bit version of the 90 degrees loop
        /// </summary>
        protected unsafe void Loop90_1Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The mode is chosen as in the other 1-bit loop, and Full again passes DimParams.None.
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float rawYScale = yScale;
            float rowSpan = rawYScale >= 1.0 ? rawYScale : 1f;
            float rawXScale = xScale;
            float colSpan = rawXScale >= 1.0 ? rawXScale : 1f;
            // Coverage is scaled so that a fully set box maps to palette index 100.
            float sumScale = 100f / (colSpan * rowSpan);
            int[] spanStarts = new int[width];
            int[] spanEnds = new int[width];
            float[] startWeights = new float[width];
            float[] endWeights = new float[width];
            float[] rowWeights = new float[this.m_iHeight + 1];
            // In this loop colWeights is also written at an unclamped index, so both tables need
            // their extra entry.
            float[] colWeights = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                rowWeights[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                colWeights[index] = 1f;
            // Source rows feed output columns here. srcY starts at -offsetY * yScale and advances
            // by rowSpan for each output column.
            float srcY = (float)(-offsetY * yScale);
            // targetCol counts down from width, so the first source rows fill the rightmost output
            // column and later rows move left. This, with source columns feeding output rows,
            // gives the quarter-turn mapping.
            int targetCol = width;
            for (int spanIndex = 0; spanIndex < width; ++spanIndex)
            {
                float nextSrcY = srcY + rowSpan;
                int firstRow = (int)srcY;
                int lastRow = (int)nextSrcY;
                startWeights[--targetCol] = 1f - (srcY - (float)firstRow);
                // A row span that runs past the last source row is cut back to m_iHeight - 1, and
                // that row gets weight 1.
                if (lastRow >= this.m_iHeight)
                {
                    endWeights[targetCol] = 1f;
                    lastRow = this.m_iHeight - 1;
                }
                else
                    endWeights[targetCol] = nextSrcY - (float)lastRow;
                spanStarts[targetCol] = firstRow;
                spanEnds[targetCol] = lastRow;
                srcY = nextSrcY;
            }
            // Source columns feed output rows, starting at offsetX unscaled and advancing by
            // colSpan for each output row.
            float srcX = (float)offsetX;
            byte[] data = this.m_oData;
            for (int outRow = 0; outRow < height; ++outRow)
            {
                int maskOffset = (pBmpRect.Y + outRow) * backgroundWidth + pBmpRect.X;
                int* destRow = (int*)((IntPtr)bmpData.Scan0 + outRow * stride);
                float nextSrcX = srcX + colSpan;
                int firstCol = (int)srcX;
                int lastCol = (int)nextSrcX;
                // The column edge weights depend only on the output row, so they are set once per
                // row. The last one is stored before lastCol is clamped and can land on index
                // m_iWidth.
                colWeights[firstCol] = 1f - (srcX - (float)firstCol);
                colWeights[lastCol] = nextSrcX - (float)lastCol;
                if (lastCol >= this.m_iWidth)
                    lastCol = this.m_iWidth - 1;
                srcX = nextSrcX;
                for (int outCol = 0; outCol < width; ++outCol)
                {
                    int spanStart = spanStarts[outCol];
                    int spanEnd = spanEnds[outCol];
                    // The row edge weights depend on the output column, so they are loaded from
                    // the precomputed spans for every pixel.
                    rowWeights[spanStart] = startWeights[outCol];
                    rowWeights[spanEnd] = endWeights[outCol];
                    // The box starts at the byte offset of its first source row and moves down by
                    // m_iStride per row.
                    int rowOffset = spanStart * this.m_iStride;
                    float coverage = 0.0f;
                    for (int srcRow = spanStart; srcRow <= spanEnd; ++srcRow)
                    {
                        for (int srcCol = firstCol; srcCol <= lastCol; ++srcCol)
                        {
                            // The bit test matches the flipped 1-bit loop: byte srcCol >> 3, high
                            // bit first. Only set bits add their combined weight.
                            if (((int)data[rowOffset + (srcCol >> 3)] & 1 << (~srcCol & 7)) > 0)
                                coverage += colWeights[srcCol] * rowWeights[srcRow];
                        }
                        rowOffset += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple stores the palette color for the scaled coverage directly.
                            destRow[outCol] = this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)];
                            break;
                        case ColorType.Mid:
                            // Mid passes the existing destination pixel and the palette color to
                            // ProcessColor with the blend mode.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)], blendMode);
                            break;
                        case ColorType.Full:
                            // Full passes the soft-mask byte for this destination pixel, or 255
                            // without a mask, and DimParams.None.
                            destRow[outCol] = APDFGraphics.ProcessColor(destRow[outCol], SMaskData != null ? SMaskData[maskOffset + outCol] : byte.MaxValue, this.m_oAlaisPalette[(int)((double)coverage * (double)sumScale)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }
    }
}
