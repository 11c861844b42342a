using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary>
        /// Draws a 1-bit image, choosing between palette entries 0 and 1, reversed both
        /// horizontally and vertically. stride is the destination row pitch in bytes and m_iStride
        /// is the source row pitch in bytes; offsetX is taken off the first source column before
        /// scaling, and offsetY is added to the scaled source row before it is truncated.
        /// </summary>
        protected unsafe void Loop180_1Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // When the image carries its own SMask transparency, the graphics state's soft mask is
            // dropped here, so only the later branches can apply a mask from pPDFGraphics.
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            // Source columns run backwards from width - 1 - offsetX. For example, width 4, offsetX
            // 0 and xScale 1.5 give 4, 3, 1, 0, because 3 * 1.5 = 4.5 and 1 * 1.5 = 1.5 are
            // truncated. For 1-bit data these values are bit offsets within a source row.
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            // Counts destination rows already drawn. Because y starts at height - 1, the bottom
            // destination row reads source row offsetY, and rows higher up read source rows
            // further down.
            int rowCounter = 0;
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            byte[] oData = this.m_oData;
            // Fast path: nothing in the graphics state changes the colours, so palette colours can
            // overwrite the destination without reading it first.
            if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null) && this.m_eTransparencyFlags == DrawImageTiny.MaskType.None)
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    // Each destination pixel is one 32-bit int, so stride must be at least width *
                    // 4 bytes.
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // The row is truncated before it is multiplied by the byte pitch, and the
                    // result is shifted left by 3 to turn bytes into bits. With offsetY 0, yScale
                    // 2 and m_iStride 10, the third row drawn reads bits from 40 * 8 = 320.
                    int rowBitOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride << 3;
                    for (int x = 0; x < width; ++x)
                    {
                        int bitIndex = rowBitOffset + columnOffsets[x];
                        // Bits are read most significant first: bitIndex 10 selects byte 1 and
                        // mask 1 << (~10 & 7) = 0x20. A clear bit picks palette entry 0 and a set
                        // bit picks entry 1.
                        row[x] = ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? color0 : color1;
                    }
                }
            }
            else
            {
                // BuildTempPalette receives the fill opacity and the dim settings, and every pixel
                // on this path takes its colour from that table instead of m_oPaletteEntries. That
                // is why the masked ProcessColor call below is given DimParams.None rather than
                // pDimParams.
                int[] tempPalette = DrawImageTiny.BuildTempPalette(fillOpacity, pDimParams);
                int tempColor0 = tempPalette[0];
                int tempColor1 = tempPalette[1];
                for (int y = height - 1; y >= 0; --y)
                {
                    // Index of this destination row's first pixel in the soft mask, which is laid
                    // out with the width of pPDFGraphics.BackgroundRectangle and offset by the
                    // top-left corner of pBmpRect.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowBitOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride << 3;
                    for (int x = 0; x < width; ++x)
                    {
                        int bitIndex = rowBitOffset + columnOffsets[x];
                        // Without a soft mask, the three-argument ProcessColor blends the palette
                        // colour over the existing pixel. With a mask, the per-pixel mask byte at
                        // maskOffset + x is passed as well.
                        if (sMaskData == null)
                            row[x] = APDFGraphics.ProcessColor(row[x], ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? tempColor0 : tempColor1, blendMode);
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? tempColor0 : tempColor1, blendMode, DimParams.None);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a 1-bit image as a mask over the existing destination pixels, reversed both
        /// ways. Each sample picks palette entry 0 or 1, and APDFGraphics.ProcessMask combines that
        /// value with the current pixel. Opacity, blend mode and soft mask are not consulted, and
        /// pBmpRect is not read.
        /// </summary>
        protected unsafe void Loop180_Mask_1Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            // Same backward column table as the 1-bit colour loop: bit offsets that start at
            // (width - 1 - offsetX) * xScale and fall as x rises.
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            int rowCounter = 0;
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            byte[] oData = this.m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                // Source rows rise as destination rows fall, so the result is turned upside down
                // as well as mirrored.
                int rowBitOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride << 3;
                for (int x = 0; x < width; ++x)
                {
                    // Bit addressing matches Loop180_1Bit_NN: byte bitIndex >> 3, bit 7 -
                    // (bitIndex & 7).
                    int bitIndex = rowBitOffset + columnOffsets[x];
                    row[x] = APDFGraphics.ProcessMask(row[x], ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? color0 : color1);
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed image reversed both ways. Each source byte indexes
        /// m_oPaletteEntries on the fast path, or the temporary palette otherwise, so either table
        /// needs an entry for every byte value that occurs in m_oData.
        /// </summary>
        protected unsafe void Loop180_8Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            // Here the column table holds byte offsets, one byte per source pixel.
            int column;
            for (column = 0; column < width; ++column)
                columnOffsets[column] = (int)((double)(srcX--) * (double)xScale);
            int rowCounter = 0;
            byte[] oData = this.m_oData;
            // Same fast-path test as the 1-bit loop, including the requirement that the image has
            // no transparency of its own.
            if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null) && this.m_eTransparencyFlags == DrawImageTiny.MaskType.None)
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // Byte offset of the sampled source row; truncation happens before the
                    // multiplication by m_iStride, so a fractional offsetY only moves the sample
                    // by whole rows.
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                        row[x] = this.m_oPaletteEntries[(int)oData[rowOffset + columnOffsets[x]]];
                }
            }
            else
            {
                // The temporary palette replaces m_oPaletteEntries for every pixel on this path,
                // and it is built once per call, not once per row.
                int[] tempPalette = DrawImageTiny.BuildTempPalette(fillOpacity, pDimParams);
                for (int y = height - 1; y >= 0; --y)
                {
                    // Row start in the soft mask, in BackgroundRectangle.Width units; it is
                    // computed even on rows where no mask is present.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    // The check is made per row, but sMaskData never changes inside the call, so
                    // every row takes the same branch.
                    if (sMaskData == null)
                    {
                        int x = 0;
                        while (x < width)
                        {
                            row[x] = APDFGraphics.ProcessColor(row[x], tempPalette[(int)oData[rowOffset + columnOffsets[x]]], blendMode);
                            ++x;
                        }
                    }
                    else
                    {
                        int x = 0;
                        while (x < width)
                        {
                            // Masked blend: the mask byte for this destination pixel, the palette
                            // colour, the blend mode and DimParams.None, because dimming is
                            // already handled through the temporary palette.
                            row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, tempPalette[(int)oData[rowOffset + columnOffsets[x]]], blendMode, DimParams.None);
                            ++x;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Masks the destination with an 8-bit indexed image reversed both ways, looking each
        /// source byte up in m_oPaletteEntries and combining it with the existing pixel through
        /// ProcessMask. No opacity, blend or soft-mask state is used.
        /// </summary>
        protected unsafe void Loop180_Mask_8Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            // Byte offsets of the source columns, from (width - 1 - offsetX) * xScale down towards
            // zero.
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            int rowCounter = 0;
            byte[] oData = this.m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                // rowCounter moves the source row forward as y moves the destination row up, which
                // gives the vertical reversal.
                int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                for (int x = 0; x < width; ++x)
                    row[x] = APDFGraphics.ProcessMask(row[x], this.m_oPaletteEntries[(int)oData[rowOffset + columnOffsets[x]]]);
            }
        }

        /// <summary>
        /// Draws a 24-bit, three-bytes-per-pixel image reversed both ways, with three paths: direct
        /// opaque writes, uniform fill opacity with blending, or blending that also needs dimming
        /// or a soft mask. Unlike the indexed loops, m_eTransparencyFlags affects only whether the
        /// soft mask is dropped; it is not part of the fast-path test.
        /// </summary>
        protected unsafe void Loop180_24Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale) * 3;
            int rowCounter = 0;
            byte[] oData = this.m_oData;
            if (fillOpacity == (int)byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null))
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    // Packs the three source bytes into one int with full alpha. -16777216 is
                    // 0xFF000000, byte +2 goes to bits 16 to 23, byte +1 to bits 8 to 15 and byte
                    // +0 to the low byte.
                    for (int x = 0; x < width; ++x)
                        row[x] = -16777216 | ((int)oData[rowOffset + columnOffsets[x] + 2] * 256 | (int)oData[rowOffset + columnOffsets[x] + 1]) * 256 | (int)oData[rowOffset + columnOffsets[x]];
                }
            }
            else if (pDimParams.IsNone && sMaskData == null)
            {
                // The fill opacity becomes the alpha byte of every pixel. For example, opacity 128
                // gives 0x80000000, which is negative as an int but keeps the right bits.
                int alpha = fillOpacity << 24;
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                        row[x] = APDFGraphics.ProcessColor(row[x], alpha | ((int)oData[rowOffset + columnOffsets[x] + 2] << 8 | (int)oData[rowOffset + columnOffsets[x] + 1]) << 8 | (int)oData[rowOffset + columnOffsets[x]], blendMode);
                }
            }
            else
            {
                int alpha = fillOpacity << 24;
                for (int y = height - 1; y >= 0; --y)
                {
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    // This path passes pDimParams itself, since no temporary palette holds the dim
                    // settings for direct colour data.
                    for (int x = 0; x < width; ++x)
                        row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, alpha | ((int)oData[rowOffset + columnOffsets[x] + 2] << 8 | (int)oData[rowOffset + columnOffsets[x] + 1]) << 8 | (int)oData[rowOffset + columnOffsets[x]], blendMode, pDimParams);
                }
            }
        }

        /// <summary>
        /// Draws a 32-bit, four-bytes-per-pixel image reversed both ways. Byte +3 is treated as the
        /// source alpha and bytes +2, +1, +0 as the upper-to-lower colour bytes. There are four
        /// paths, depending on opacity, blend mode, dimming and soft mask.
        /// </summary>
        protected unsafe void Loop180_32Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData pBmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale) * 4;
            int rowCounter = 0;
            byte[] oData = this.m_oData;
            if (fillOpacity == (int)byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null))
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        // Fully opaque source pixels are written straight into the destination.
                        // Other pixels keep their own alpha and are blended with ProcessColor, so
                        // even the fast path reads the destination for translucent pixels.
                        if ((int)oData[pixel + 3] == (int)byte.MaxValue)
                            row[x] = -16777216 | ((int)oData[pixel + 2] * 256 | (int)oData[pixel + 1]) * 256 | (int)oData[pixel];
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                    }
                }
            }
            else if (pDimParams.IsNone && sMaskData == null)
            {
                // The opacity is moved to bits 16 to 23 so it can be multiplied by an alpha byte
                // and masked to the top byte. From here on, full opacity is the value 16711680
                // (255 << 16).
                fillOpacity <<= 16;
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        // Full opacity on this path means only the blend mode differs from Normal,
                        // so the source ARGB is passed unchanged.
                        if (fillOpacity == 16711680)
                            row[x] = APDFGraphics.ProcessColor(row[x], (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                        else if ((int)oData[pixel + 3] == (int)byte.MaxValue)
                            row[x] = APDFGraphics.ProcessColor(row[x], fillOpacity << 8 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], (int)oData[pixel + 3] * fillOpacity & -16777216 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                    }
                }
            }
            else if ((int)fillOpacity == (int)byte.MaxValue && sMaskData == null)
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        // A constant mask value of 255 stands in for the absent soft mask, and the
                        // source ARGB is passed unchanged together with pDimParams.
                        row[x] = APDFGraphics.ProcessColor(row[x], byte.MaxValue, (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode, pDimParams);
                    }
                }
            }
            else
            {
                // Last path: a soft mask is present, or dimming applies with partial opacity. The
                // source alpha is always scaled by the shifted opacity, and the mask value falls
                // back to 255 when sMaskData is null.
                fillOpacity <<= 16;
                for (int y = height - 1; y >= 0; --y)
                {
                    // Soft-mask row start for this destination row, indexed with the width of
                    // BackgroundRectangle.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)rowCounter++ * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, (int)oData[pixel + 3] * fillOpacity & -16777216 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode, pDimParams);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-bit image with palette entries 0 and 1, mirrored left to right only. The
        /// source row comes straight from the destination row y instead of a running counter, so
        /// top stays at top.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            // Backward source bit offsets, built exactly as in Loop180_1Bit_NN.
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            byte[] oData = this.m_oData;
            if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null) && this.m_eTransparencyFlags == DrawImageTiny.MaskType.None)
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // Source row offsetY + y * yScale, truncated, multiplied by m_iStride and
                    // turned into bits. With offsetY 0 and yScale 2, destination row 2 reads
                    // source row 4 and row 0 reads source row 0.
                    int rowBitOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride << 3;
                    for (int x = 0; x < width; ++x)
                    {
                        int bitIndex = rowBitOffset + columnOffsets[x];
                        // MSB-first bit test; a clear bit writes color0 and a set bit writes
                        // color1, replacing whatever the destination held.
                        row[x] = ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? color0 : color1;
                    }
                }
            }
            else
            {
                // Colours come from the temporary palette built from fill opacity and pDimParams,
                // so the masked call below passes DimParams.None.
                int[] tempPalette = DrawImageTiny.BuildTempPalette(fillOpacity, pDimParams);
                int tempColor0 = tempPalette[0];
                int tempColor1 = tempPalette[1];
                for (int y = height - 1; y >= 0; --y)
                {
                    // Mask row index for destination row y, offset by pBmpRect and laid out with
                    // BackgroundRectangle.Width.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowBitOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride << 3;
                    for (int x = 0; x < width; ++x)
                    {
                        int bitIndex = rowBitOffset + columnOffsets[x];
                        // Without a soft mask the colour is blended by blend mode alone; with one,
                        // the mask byte for this pixel is added.
                        if (sMaskData == null)
                            row[x] = APDFGraphics.ProcessColor(row[x], ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? tempColor0 : tempColor1, blendMode);
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? tempColor0 : tempColor1, blendMode, DimParams.None);
                    }
                }
            }
        }

        /// <summary>
        /// Combines a 1-bit image with the destination through ProcessMask, mirrored horizontally
        /// only, with source rows taken in the same vertical order as destination rows.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_1Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            byte[] oData = this.m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                // Source row follows destination row y directly, unlike the counter used by the
                // non-Flip mask loop.
                int rowBitOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride << 3;
                for (int x = 0; x < width; ++x)
                {
                    int bitIndex = rowBitOffset + columnOffsets[x];
                    row[x] = APDFGraphics.ProcessMask(row[x], ((int)oData[bitIndex >> 3] & 1 << (~bitIndex & 7)) == 0 ? color0 : color1);
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed image mirrored horizontally only. Each source byte indexes
        /// m_oPaletteEntries on the fast path, or the opacity- and dim-adjusted temporary palette
        /// otherwise.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            int column;
            for (column = 0; column < width; ++column)
                columnOffsets[column] = (int)((double)(srcX--) * (double)xScale);
            byte[] oData = this.m_oData;
            int y;
            int x;
            // Fast path: full opacity, Normal blend, no dimming, no soft mask and no transparency
            // of the image's own.
            if (fillOpacity == byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null) && this.m_eTransparencyFlags == DrawImageTiny.MaskType.None)
            {
                for (y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // Byte offset of source row offsetY + y * yScale after truncation; the rows
                    // are not reversed.
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    x = 0;
                    while (x < width)
                    {
                        row[x] = this.m_oPaletteEntries[(int)oData[rowOffset + columnOffsets[x]]];
                        ++x;
                    }
                }
            }
            else
            {
                // Built once per call from fillOpacity and pDimParams, and indexed by the same
                // source bytes as m_oPaletteEntries.
                int[] tempPalette = DrawImageTiny.BuildTempPalette(fillOpacity, pDimParams);
                for (y = height - 1; y >= 0; --y)
                {
                    // Index of this row's first pixel in the soft mask; it is used only on the
                    // masked branch.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    if (sMaskData == null)
                    {
                        x = 0;
                        while (x < width)
                        {
                            row[x] = APDFGraphics.ProcessColor(row[x], tempPalette[(int)oData[rowOffset + columnOffsets[x]]], blendMode);
                            ++x;
                        }
                    }
                    else
                    {
                        x = 0;
                        while (x < width)
                        {
                            // The mask byte at maskOffset + x, the temporary-palette colour and
                            // DimParams.None go to ProcessColor, since dimming is already in the
                            // palette.
                            row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, tempPalette[(int)oData[rowOffset + columnOffsets[x]]], blendMode, DimParams.None);
                            ++x;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Masks the destination with an 8-bit indexed image mirrored horizontally only; every
        /// pixel goes through ProcessMask with its palette colour.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_8Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale);
            byte[] oData = this.m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                // Source row taken from destination row y, so vertical order is kept.
                int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                for (int x = 0; x < width; ++x)
                    row[x] = APDFGraphics.ProcessMask(row[x], this.m_oPaletteEntries[(int)oData[rowOffset + columnOffsets[x]]]);
            }
        }

        /// <summary>
        /// Draws a 24-bit image mirrored horizontally only, with the same three paths as
        /// Loop180_24Bit_NN: opaque direct write, uniform opacity with blending, and dimming or
        /// soft mask.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale) * 3;
            byte[] oData = this.m_oData;
            if (fillOpacity == (int)byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null))
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // Source row offsetY + y * yScale; destination row y reads the matching source
                    // row rather than the opposite one.
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                        row[x] = -16777216 | ((int)oData[rowOffset + columnOffsets[x] + 2] * 256 | (int)oData[rowOffset + columnOffsets[x] + 1]) * 256 | (int)oData[rowOffset + columnOffsets[x]];
                }
            }
            else if (pDimParams.IsNone && sMaskData == null)
            {
                // Fill opacity placed in the alpha byte of every blended pixel.
                int alpha = fillOpacity << 24;
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                        row[x] = APDFGraphics.ProcessColor(row[x], alpha | ((int)oData[rowOffset + columnOffsets[x] + 2] << 8 | (int)oData[rowOffset + columnOffsets[x] + 1]) << 8 | (int)oData[rowOffset + columnOffsets[x]], blendMode);
                }
            }
            else
            {
                // On this path a null sMaskData means only dimming applies, and the mask value
                // then falls back to 255.
                int alpha = fillOpacity << 24;
                for (int y = height - 1; y >= 0; --y)
                {
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                        row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, alpha | ((int)oData[rowOffset + columnOffsets[x] + 2] << 8 | (int)oData[rowOffset + columnOffsets[x] + 1]) << 8 | (int)oData[rowOffset + columnOffsets[x]], blendMode, pDimParams);
                }
            }
        }

        /// <summary>
        /// Draws a 32-bit image with per-pixel alpha in byte +3, mirrored horizontally only,
        /// choosing one of the four opacity, blend, dim and mask paths described for
        /// Loop180_32Bit_NN.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_NN(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData pBmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          float offsetY,
          int width,
          int height)
        {
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] sMaskData = this.m_eTransparencyFlags == DrawImageTiny.MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int index = 0; index < width; ++index)
                columnOffsets[index] = (int)((double)(srcX--) * (double)xScale) * 4;
            byte[] oData = this.m_oData;
            if (fillOpacity == (int)byte.MaxValue && blendMode == GraphicsUtil.BlendModeEnum.Normal && (pDimParams.IsNone && sMaskData == null))
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        // An opaque source pixel is copied directly; a translucent one is blended
                        // with its own alpha.
                        if ((int)oData[pixel + 3] == (int)byte.MaxValue)
                            row[x] = -16777216 | ((int)oData[pixel + 2] * 256 | (int)oData[pixel + 1]) * 256 | (int)oData[pixel];
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                    }
                }
            }
            else if (pDimParams.IsNone && sMaskData == null)
            {
                // After this shift, 255 opacity reads as 16711680, and multiplying by an alpha
                // byte leaves (alpha * opacity) >> 8 in the top byte once masked with 0xFF000000.
                fillOpacity <<= 16;
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        if (fillOpacity == 16711680)
                            row[x] = APDFGraphics.ProcessColor(row[x], (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                        else if ((int)oData[pixel + 3] == (int)byte.MaxValue)
                            row[x] = APDFGraphics.ProcessColor(row[x], fillOpacity << 8 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                        else
                            row[x] = APDFGraphics.ProcessColor(row[x], (int)oData[pixel + 3] * fillOpacity & -16777216 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode);
                    }
                }
            }
            else if ((int)fillOpacity == (int)byte.MaxValue && sMaskData == null)
            {
                for (int y = height - 1; y >= 0; --y)
                {
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        row[x] = APDFGraphics.ProcessColor(row[x], byte.MaxValue, (((int)oData[pixel + 3] << 8 | (int)oData[pixel + 2]) << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode, pDimParams);
                    }
                }
            }
            else
            {
                // Soft mask or dimming with partial opacity: alpha is scaled by the opacity, and
                // the mask falls back to 255 when sMaskData is null.
                fillOpacity <<= 16;
                for (int y = height - 1; y >= 0; --y)
                {
                    // Soft-mask offset of the row's first pixel, using the same layout as the
                    // other masked loops.
                    int maskOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    int* row = (int*)((byte*)(void*)pBmpData.Scan0 + y * stride);
                    int rowOffset = (int)((double)offsetY + (double)y * (double)yScale) * this.m_iStride;
                    for (int x = 0; x < width; ++x)
                    {
                        int pixel = rowOffset + columnOffsets[x];
                        row[x] = APDFGraphics.ProcessColor(row[x], sMaskData != null ? sMaskData[maskOffset + x] : byte.MaxValue, (int)oData[pixel + 3] * fillOpacity & -16777216 | ((int)oData[pixel + 2] << 8 | (int)oData[pixel + 1]) << 8 | (int)oData[pixel], blendMode, pDimParams);
                    }
                }
            }
        }
    }
}
