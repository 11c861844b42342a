/*
 * Draws a source image held in m_oData into a locked destination bitmap using nearest-neighbour
 * sampling. Source rows are m_iStride bytes apart, pixels are 1, 8, 24 or 32 bits wide, and the 1-
 * and 8-bit kinds take their colours from m_oPaletteEntries. Each routine first fills an indices
 * array that maps every destination column to a source offset. It then walks destination rows from
 * bottom to top and maps each row to a source offset, so no per-pixel float math remains. With
 * neutral opacity, Normal blend, no dim value and no soft mask, source colours are written
 * straight into the destination (for 32-bit data, only pixels whose own alpha is 255); otherwise
 * each pixel goes through APDFGraphics.ProcessColor together with the current destination pixel.
 * Mask variants feed each sampled colour to APDFGraphics.ProcessMask instead, Flip variants take
 * source rows in reverse vertical order, and the 90 variant swaps the roles of source rows and
 * columns.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny
    {
        /// <summary>
        /// Draws a 1-bit image without rotation. A clear source bit selects palette entry 0 and a
        /// set bit selects entry 1. The neutral branch stores that colour and returns; the other
        /// branch composites it over the existing destination pixel.
        /// </summary>
        protected unsafe void Loop0_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Opacity, soft mask and blend mode are read once from the graphics state. They choose
            // the branch below and are then passed unchanged into every ProcessColor call.
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // When the image's own transparency kind is SMask, the graphics' SMaskData is ignored
            // and smask stays null, so only the three-argument ProcessColor is used below.
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            // indices[i] is the source column for destination column i, computed as (int)((offsetX
            // + i) * xScale), truncated toward zero. With one bit per pixel it is also the bit
            // offset inside a source row. Example: offsetX 3 and xScale 0.5 give 1, 2, 2, 3 for i
            // = 0..3.
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int pIndex, pIndexValue;
            int* pBmpData;

            int Y;
            int X;

            // Palette entry 0 serves clear bits and entry 1 serves set bits, so m_oPaletteEntries
            // must hold at least two entries.
            int pPalette1 = m_oPaletteEntries[0];
            int pPalette2 = m_oPaletteEntries[1];
            byte[] data = m_oData;

            // The direct-write branch needs every compositing setting at its neutral value and no
            // transparency kind on the image. Only then can the palette colour replace the
            // destination pixel without reading it.
            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null && m_eTransparencyFlags == MaskType.None)
            {
                /* Can speed up loop */
                for (Y = height - 1; Y >= 0; --Y)
                {
                    // Destination row Y starts Y * stride bytes after Scan0. It is then viewed as
                    // ints, one 32-bit pixel each, so X counts pixels, not bytes.
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    // The source row is (int)(offsetY + Y * yScale). The multiply by m_iStride
                    // happens before << 3, giving the row's byte offset times 8, which is its bit
                    // offset. Example: row 2 with m_iStride 5 gives bit 80.
                    pIndex = (int)(offsetY + Y * yScale) * m_iStride << 3;

                    for (X = 0; X < width; X++)
                    {
                        pIndexValue = pIndex + indices[X];
                        // pIndexValue >> 3 selects the byte, and ~pIndexValue & 7 equals 7 -
                        // (pIndexValue & 7), so bits are read most significant first. Example: bit
                        // offset 10 reads byte 1 with mask 1 << 5 (0x20), the third bit from the
                        // left.
                        pBmpData[X] = (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2;
                    }
                }
                return;
            }
            else
            {
                /* Create a temp palette so we don't have to call ProcessColor for every pixel */
                var tempPalette = BuildTempPalette(fillOpacity, pDimValue);
                // Entries 0 and 1 of the palette that BuildTempPalette builds from fillOpacity and
                // pDimValue replace the raw palette colours for the composited path.
                pPalette1 = tempPalette[0];
                pPalette2 = tempPalette[1];

                /* slow path, must call ProcessColor for every pixel */
                int isForm = 0;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    // isForm is the soft-mask index of this row's first pixel. SMaskData is read
                    // as a row-major byte array that is BackgroundRectangle.Width wide, and
                    // pBmpRect places this bitmap inside it. Example: pBmpRect at (10, 5), width
                    // 100 and Y 2 give 7 * 100 + 10 = 710, so pixel X 3 reads smask[713].
                    isForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    // The source row uses the same bit-offset mapping as the direct-write branch;
                    // it is independent of pBmpRect.
                    pIndex = (int)(offsetY + Y * yScale) * m_iStride << 3;

                    for (X = 0; X < width; X++)
                    {
                        pIndexValue = pIndex + indices[X];
                        if (smask == null)
                        {
                            // Without a soft mask, ProcessColor combines the prepared palette
                            // colour with the current destination pixel under blendMode.
                            pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2, blendMode);
                        }
                        else
                        {
                            // With a soft mask, the mask byte for this destination position is
                            // passed as well. The dim argument is -1 here; pDimValue has gone only
                            // to BuildTempPalette.
                            pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], smask != null ? smask[isForm + X] : (byte)255, (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2, blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mask variant of the 1-bit routine: it samples the same way, but every pixel becomes
        /// ProcessMask of the destination pixel and palette entry 0 or 1. It has no opacity, blend,
        /// dim or soft-mask handling and no direct-write branch.
        /// </summary>
        protected unsafe void Loop0_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int pIndex, pIndexValue;
            int* pBmpData;

            int Y;
            int X;

            int pPalette1 = m_oPaletteEntries[0];
            int pPalette2 = m_oPaletteEntries[1];
            byte[] data = m_oData;

            for (Y = height - 1; Y >= 0; --Y)
            {
                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                // The row's bit offset is derived exactly as in Loop0_1Bit_NN, so both variants
                // sample identical source bits.
                pIndex = (int)(offsetY + Y * yScale) * m_iStride << 3;

                for (X = 0; X < width; X++)
                {
                    pIndexValue = pIndex + indices[X];
                    pBmpData[X] = APDFGraphics.ProcessMask(pBmpData[X], (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2);
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit image without rotation. Each source byte is an index into a palette, and
        /// the branches follow the same rules as the 1-bit routine.
        /// </summary>
        protected unsafe void Loop0_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The soft mask is skipped when the image's transparency kind is SMask, exactly as in
            // the 1-bit routine.
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            // For 8-bit data the source column is also the byte offset inside the row, so indices
            // is not scaled.
            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int Y;
            int X;

            int* pBmpData;
            int isForm;
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null && m_eTransparencyFlags == MaskType.None)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    // isForm is the byte offset of the source row, so data[isForm + indices[X]] is
                    // the palette index. m_oPaletteEntries must be longer than the largest index
                    // byte present, or the lookup throws.
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; X++)
                        pBmpData[X] = m_oPaletteEntries[data[isForm + indices[X]]];
                }
            }
            else
            {
                int yoffsetForm;
                int p;

                // The temporary palette is indexed by the same source bytes, so it needs as many
                // entries as the indices that occur.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);

                for (Y = height - 1; Y >= 0; --Y)
                {
                    // yoffsetForm is this row's soft-mask index, built from pBmpRect and
                    // BackgroundRectangle.Width as in the 1-bit routine. It follows the
                    // destination row, not the source row.
                    yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop

                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    // The soft-mask test runs once per row and picks one of two tight inner loops.
                    if (smask == null)
                    {
                        for (p = 0; p < width; ++p)
                            pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], tempPalette[data[isForm + indices[p]]], blendMode);
                    }
                    else
                    {
                        for (p = 0; p < width; ++p)
                            pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], smask != null ? smask[yoffsetForm + p] : (byte)255, tempPalette[data[isForm + indices[p]]], blendMode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Mask variant of the 8-bit routine: each sampled palette colour is merged into the
        /// destination through ProcessMask, with no opacity, blend or soft-mask handling.
        /// </summary>
        protected unsafe void Loop0_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int Y;
            int X;

            int* pBmpData;
            int isForm;
            byte[] data = m_oData;

            for (Y = height - 1; Y >= 0; --Y)
            {
                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                // The row mapping matches Loop0_8Bit_NN, so the index bytes sampled are the same.
                isForm = (int)(offsetY + Y * yScale) * m_iStride;

                for (X = 0; X < width; X++)
                    pBmpData[X] = APDFGraphics.ProcessMask(pBmpData[X], m_oPaletteEntries[data[isForm + indices[X]]]);
            }
        }

        /// <summary>
        /// Draws a 24-bit image without rotation: three bytes per source pixel and no palette. It
        /// has three branches: direct write, opacity/blend only, and dim or soft mask.
        /// </summary>
        protected unsafe void Loop0_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale) * 3;

            int Y;
            int X;

            int* pBmpData;
            int isForm;
            byte[] data = m_oData;

            // The direct-write branch needs neutral opacity, Normal blend, no dim and no soft
            // mask. m_eTransparencyFlags takes part only through smask.
            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; X++)
                        pBmpData[X] = unchecked((int)0xff000000) | ((data[isForm + indices[X] + 2] << 8 | data[isForm + indices[X] + 1]) << 8 | data[isForm + indices[X]]);
                }
            }
            else if (pDimValue == -1 && smask == null)
            {
                // fillOpacity moves into the alpha byte so it can be ORed onto every packed
                // colour. Example: 128 becomes 0x80000000, a negative int whose bits still OR
                // correctly.
                fillOpacity = fillOpacity << 24;

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                        pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], fillOpacity | ((data[isForm + indices[X] + 2] << 8 | data[isForm + indices[X] + 1]) << 8 | data[isForm + indices[X]]), blendMode);
                }
            }
            else
            {
                int yoffsetForm;
                int p;

                fillOpacity = fillOpacity << 24;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    // The soft-mask index follows the destination row and pBmpRect, as in the
                    // palette routines.
                    yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    // The mask byte is 255 when no soft mask exists, which is the case when only
                    // pDimValue sent control here. The colour's alpha is the fill opacity.
                    for (p = 0; p < width; ++p)
                        pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], smask != null ? smask[yoffsetForm + p] : (byte)255, fillOpacity | ((data[isForm + indices[p] + 2] << 8 | data[isForm + indices[p] + 1]) << 8 | data[isForm + indices[p]]), blendMode, pDimValue);
                }
            }
        }

        /// <summary>
        /// Draws a 32-bit image without rotation: four bytes per source pixel, with byte 3 as the
        /// source alpha. In this method pBmpData is the BitmapData and pData is the row pointer.
        /// </summary>
        protected unsafe void Loop0_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale) * 4;

            int Y;
            int X;

            int* pData;
            int isForm, pIndexValue;
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // Even in the neutral branch, only pixels with source alpha 255 are
                        // written directly. Translucent pixels are blended by ProcessColor using
                        // their own alpha in bits 24-31.
                        if (data[pIndexValue + 3] == 255)
                            pData[X] = unchecked((int)0xff000000) | ((data[pIndexValue + 2] * 256 | data[pIndexValue + 1]) * 256 | data[pIndexValue]);
                        else
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && smask == null)
            {
                // The shift is 16, not 24, so multiplying by an alpha byte places the product's
                // high byte in bits 24-31. After the shift, 0xff0000 means opacity 255.
                fillOpacity = fillOpacity << 16;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // Opacity 255 here means only the blend mode is non-neutral, so the source
                        // ARGB value goes through unchanged.
                        if (fillOpacity == 0xff0000)
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode);
                        else if (data[pIndexValue + 3] == 255)
                            pData[X] = APDFGraphics.ProcessColor(pData[X], fillOpacity << 8 | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode);
                        else
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] * fillOpacity) & unchecked((int)0xff000000)) | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode);
                    }
                }
            }
            else if (fillOpacity == 255 && smask == null)
            {
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;
                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // The mask byte is fixed at 255 and the source alpha is kept as is; only
                        // pDimValue and blendMode alter the colour.
                        pData[X] = APDFGraphics.ProcessColor(pData[X], (byte)255, ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode, pDimValue);
                    }
                }
            }
            else
            {
                int yoffsetForm;
                // This is the same 16-bit shift as the opacity branch, so the alpha scaling below
                // works identically.
                fillOpacity = fillOpacity << 16;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + Y * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // Combines all of it: the scaled alpha, the soft-mask byte (or 255 without
                        // a mask) and pDimValue.
                        pData[X] = APDFGraphics.ProcessColor(pData[X], smask != null ? smask[yoffsetForm + X] : (byte)255, ((data[pIndexValue + 3] * fillOpacity) & unchecked((int)0xff000000)) | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Flipped 1-bit routine: it is identical to Loop0_1Bit_NN except that source rows are
        /// taken in reverse vertical order.
        /// </summary>
        protected unsafe void Loop0Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int pIndex, pIndexValue;
            int* pBmpData;

            // form_Y starts at 0 for the bottom destination row and rises as Y falls, which
            // mirrors the image vertically. Example: height 3, offsetY 0 and yScale 1 make rows Y
            // 2, 1, 0 read source rows 0, 1, 2.
            int form_Y = 0;
            int Y;
            int X;

            int pPalette1 = m_oPaletteEntries[0];
            int pPalette2 = m_oPaletteEntries[1];
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null && m_eTransparencyFlags == MaskType.None)
            {
                /* Can speed up loop */
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    pIndex = (int)(offsetY + form_Y++ * yScale) * m_iStride << 3;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = pIndex + indices[X];
                        pBmpData[X] = (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2;
                    }
                }
                return;
            }

            /* Create a temp palette so we don't have to call ProcessColor for every pixel */
            var tempPalette = BuildTempPalette(fillOpacity, pDimValue);
            pPalette1 = tempPalette[0];
            pPalette2 = tempPalette[1];

            /* slow path, must call ProcessColor for every pixel */
            int isForm = 0;
            for (Y = height - 1; Y >= 0; --Y)
            {
                // The soft-mask index still follows the destination row Y, not form_Y, so the mask
                // is not flipped.
                isForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                pIndex = (int)(offsetY + form_Y++ * yScale) * m_iStride << 3;

                for (X = 0; X < width; ++X)
                {
                    pIndexValue = pIndex + indices[X];
                    if (smask == null)
                    {
                        pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2, blendMode);
                    }
                    else
                    {
                        // The mask byte comes from the destination position and the dim argument
                        // is -1, as in the unflipped routine.
                        pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], smask != null ? smask[isForm + X] : (byte)255, (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2, blendMode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Flipped mask variant for 1-bit data: it uses the form_Y row reversal plus ProcessMask
        /// with palette entry 0 or 1.
        /// </summary>
        protected unsafe void Loop0Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int pIndex, pIndexValue;
            int* pBmpData;

            int form_Y = 0;
            int Y;
            int X;

            int pPalette1 = m_oPaletteEntries[0];
            int pPalette2 = m_oPaletteEntries[1];
            byte[] data = m_oData;

            for (Y = height - 1; Y >= 0; --Y)
            {
                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                pIndex = (int)(offsetY + form_Y++ * yScale) * m_iStride << 3;

                for (X = 0; X < width; ++X)
                {
                    pIndexValue = pIndex + indices[X];
                    pBmpData[X] = APDFGraphics.ProcessMask(pBmpData[X], (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2);
                }
            }
        }

        /// <summary>
        /// Flipped 8-bit routine: it uses the form_Y row reversal with the same palette-index
        /// lookup and branch rules as Loop0_8Bit_NN.
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale);

            int form_Y = 0;
            int Y;
            int X;

            int* pBmpData;
            int isForm, yoffsetForm;
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null && m_eTransparencyFlags == MaskType.None)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                        pBmpData[X] = m_oPaletteEntries[data[isForm + indices[X]]];
                }
                return;
            }

            int p;
            var tempPalette = BuildTempPalette(fillOpacity, pDimValue);

            for (Y = height - 1; Y >= 0; --Y)
            {
                // The mask index is taken from destination row Y while the source row comes from
                // form_Y.
                yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop

                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                if (smask == null)
                {
                    for (p = 0; p < width; ++p)
                        pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], tempPalette[data[isForm + indices[p]]], blendMode);
                }
                else
                {
                    for (p = 0; p < width; ++p)
                        pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], smask != null ? smask[yoffsetForm + p] : (byte)255, tempPalette[data[isForm + indices[p]]], blendMode, -1);
                }
            }
        }

        /// <summary>
        /// Flipped mask variant for 8-bit data: each sampled palette colour goes to ProcessMask,
        /// with source rows taken in reverse order.
        /// </summary>
        protected unsafe void Loop0Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tempX = offsetX;
            int[] indices = new int[width];

            for (int X = 0; X < width; ++X)
                indices[X] = (int)(tempX++ * xScale);

            int* pBmpData;
            int isForm;
            int[] oPaletteEntries = m_oPaletteEntries;
            int form_Y = 0;
            byte[] data = m_oData;

            for (int Y = height - 1; Y >= 0; --Y)
            {
                pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                for (int X = 0; X < width; X++)
                    pBmpData[X] = APDFGraphics.ProcessMask(pBmpData[X], oPaletteEntries[data[isForm + indices[X]]]);
            }
        }

        /// <summary>
        /// Flipped 24-bit routine: it has the same three branches and pixel packing as
        /// Loop0_24Bit_NN, with source rows taken through form_Y.
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale) * 3;

            int form_Y = 0;
            int Y;
            int X;

            int* pBmpData;
            int isForm;
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; X++)
                        pBmpData[X] = unchecked((int)0xff000000) | ((data[isForm + indices[X] + 2] << 8 | data[isForm + indices[X] + 1]) << 8 | data[isForm + indices[X]]);
                }
            }
            else if (pDimValue == -1 && smask == null)
            {
                // The fill opacity becomes the alpha byte for the opacity/blend-only branch.
                fillOpacity = fillOpacity << 24;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                        pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], fillOpacity | ((data[isForm + indices[X] + 2] << 8 | data[isForm + indices[X] + 1]) << 8 | data[isForm + indices[X]]), blendMode);
                }
            }
            else
            {
                int yoffsetForm;
                int p;

                fillOpacity = fillOpacity << 24;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    // The soft-mask index follows destination row Y; only the source row is
                    // reversed.
                    yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (p = 0; p < width; ++p)
                        pBmpData[p] = APDFGraphics.ProcessColor(pBmpData[p], smask != null ? smask[yoffsetForm + p] : (byte)255, fillOpacity | ((data[isForm + indices[p] + 2] << 8 | data[isForm + indices[p] + 1]) << 8 | data[isForm + indices[p]]), blendMode, pDimValue);
                }
            }
        }

        /// <summary>
        /// Flipped 32-bit routine: it has the same four branches and alpha arithmetic as
        /// Loop0_32Bit_NN, with source rows taken through form_Y.
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            int tempX = offsetX;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempX++ * xScale) * 4;

            int form_Y = 0;
            int Y;
            int X;

            int* pData;
            int isForm, pIndexValue;
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null)
            {
                /* can speed up loop */

                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        if (data[pIndexValue + 3] == 255)
                            pData[X] = unchecked((int)0xff000000) | ((data[pIndexValue + 2] * 256 | data[pIndexValue + 1]) * 256 | data[pIndexValue]);
                        else
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && smask == null)
            {
                // Shifting by 16 sets up the alpha multiply; 0xff0000 again signals opacity 255.
                fillOpacity = fillOpacity << 16;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        if (fillOpacity == 0xff0000)
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode);
                        else if (data[pIndexValue + 3] == 255)
                            pData[X] = APDFGraphics.ProcessColor(pData[X], fillOpacity << 8 | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode);
                        else
                            pData[X] = APDFGraphics.ProcessColor(pData[X], ((data[pIndexValue + 3] * fillOpacity) & unchecked((int)0xff000000)) | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode);
                    }
                }
            }
            else if (fillOpacity == 255 && smask == null)
            {
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;
                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // This branch is reached only with a dim value and no soft mask, so the
                        // mask byte is 255.
                        pData[X] = APDFGraphics.ProcessColor(pData[X], (byte)255, ((data[pIndexValue + 3] << 8 | data[pIndexValue + 2]) << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue], blendMode, pDimValue);
                    }
                }
            }
            else
            {
                int yoffsetForm;
                fillOpacity = fillOpacity << 16;
                for (Y = height - 1; Y >= 0; --Y)
                {
                    yoffsetForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X; //do this calculation outside of loop
                    pData = (int*)((byte*)(void*)pBmpData.Scan0 + Y * stride);
                    isForm = (int)(offsetY + form_Y++ * yScale) * m_iStride;

                    for (X = 0; X < width; ++X)
                    {
                        pIndexValue = isForm + indices[X];
                        // The mask index comes from destination row Y, the source bytes from row
                        // form_Y, and pDimValue is passed through.
                        pData[X] = APDFGraphics.ProcessColor(pData[X], smask != null ? smask[yoffsetForm + X] : (byte)255, ((data[pIndexValue + 3] * fillOpacity) & unchecked((int)0xff000000)) | ((data[pIndexValue + 2] << 8 | data[pIndexValue + 1]) << 8 | data[pIndexValue]), blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// 1-bit routine for a 90-degree turn: destination columns select source rows and
        /// destination rows select source columns. Here offsetX is a float and offsetY an int, the
        /// reverse of the Loop0 routines.
        /// </summary>
        protected unsafe void Loop90_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            var smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;

            // indices[i] is the bit offset of source row (int)((width - 1 - offsetY - i) *
            // yScale), so column 0 takes the highest row. Example: width 4, offsetY 0, yScale 1
            // and m_iStride 2 give 48, 32, 16, 0.
            int tempStart = width - 1 - offsetY;
            int[] indices = new int[width];

            for (int i = 0; i < width; ++i)
                indices[i] = (int)(tempStart-- * yScale) * m_iStride << 3;

            int pIndex, pIndexValue;
            int* pBmpData;

            int Y;
            int X;

            int pPalette1 = m_oPaletteEntries[0];
            int pPalette2 = m_oPaletteEntries[1];
            byte[] data = m_oData;

            if (fillOpacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && smask == null && m_eTransparencyFlags == MaskType.None)
            {
                /* Can speed up loop */
                for (Y = height - 1; Y >= 0; --Y)
                {
                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    // Destination row Y selects source column (int)(Y * xScale + offsetX), which
                    // is also the bit offset inside the source row. Continuing the example, with Y
                    // 1, xScale 1 and offsetX 0, X 0 reads bit 49: byte 6, mask 0x40.
                    pIndex = (int)(Y * xScale + offsetX);
                    for (X = 0; X < width; X++)
                    {
                        pIndexValue = pIndex + indices[X];
                        pBmpData[X] = (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2;
                    }
                }
                return;
            }
            else
            {
                /* Create a temp palette so we don't have to call ProcessColor for every pixel */
                var tempPalette = BuildTempPalette(fillOpacity, pDimValue);
                // Prepared palette entries from fillOpacity and pDimValue replace the raw colours,
                // as in the unrotated routine.
                pPalette1 = tempPalette[0];
                pPalette2 = tempPalette[1];

                /* slow path, must call ProcessColor for every pixel */
                for (Y = height - 1; Y >= 0; --Y)
                {
                    /* do this calculation outside of loop */
                    int isForm = (pBmpRect.Y + Y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                    pBmpData = (int*)((byte*)(void*)bmpData.Scan0 + Y * stride);
                    // The source column depends only on Y, so it is computed once per row and
                    // added to each column's row offset.
                    pIndex = (int)(Y * xScale + offsetX);

                    for (X = 0; X < width; X++)
                    {
                        pIndexValue = pIndex + indices[X];
                        if (smask == null)
                        {
                            pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], ((data[pIndexValue >> 3] & (1 << (~pIndexValue & 7)))) == 0 ? pPalette1 : pPalette2, blendMode);
                        }
                        else
                        {
                            // The mask byte is indexed by destination position through pBmpRect
                            // and BackgroundRectangle.Width, unaffected by the rotation, and the
                            // dim argument is -1.
                            pBmpData[X] = APDFGraphics.ProcessColor(pBmpData[X], smask != null ? smask[isForm + X] : (byte)255, (data[pIndexValue >> 3] & (1 << (~pIndexValue & 7))) == 0 ? pPalette1 : pPalette2, blendMode, -1);
                        }
                    }
                }
            }
        }
    }
}
