/*
 * Draws a source raster, given as m_oData with row length m_iStride, into a locked 32-bit
 * destination bitmap, turned a quarter turn and sampled by nearest neighbour. There is one method
 * per source depth (1, 8, 24 and 32 bit), mask variants for 1 and 8 bit that go through
 * APDFGraphics.ProcessMask, and "Flip" versions that read source rows in reverse order. Each
 * method first builds a table that maps every destination column to the start of a source row. It
 * then walks destination rows from the bottom up, stepping one scaled source column per row.
 * Pixels are written directly when fill opacity is 255, blend mode is 0, there is no dimming and
 * no soft mask; otherwise each pixel is combined with the existing one through
 * APDFGraphics.ProcessColor. A last method decides from the image size and its 1-bit content
 * whether an image mask counts as transparent.
 */
using SysIO = System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

using PixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {

#region Rotations

#region 1bit color depth

        /// <summary>
        /// Renders 1-bit indexed data. Destination column x reads source row (int)((offsetY + x) *
        /// yScale), and destination row y reads source column (int)(dX * xScale + offsetX), where
        /// dX counts rows from the bottom. Palette entries 0 and 1 give the two colours. The
        /// destination is treated as 32 bits per pixel, so stride is the byte length of a
        /// destination row and pByte[x] is one whole pixel.
        /// </summary>
        protected unsafe void Loop270_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            DimParams pDimParams, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {

            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The soft mask from the graphics state is ignored when this image's own transparency
            // flag is SMask. Every later branch tests smask for null to pick the simpler
            // ProcessColor overload.
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            // The table has one entry per destination column because, under the quarter turn,
            // destination columns walk down the source rows. Building it once keeps the float
            // multiply out of the inner loop.
            int[] offsets = new int[width];


            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                // Multiplication binds tighter than <<, so this is (row * m_iStride) << 3, the bit
                // index where the row starts. Example: offsetY 2, yScale 1.5, m_iStride 10 gives
                // rows 3, 4, 6 and bit offsets 240, 320, 480 for i = 0, 1, 2.
                offsets[i] = (int)(newY++ * yScale) * m_iStride << 3;
            }

            // dX counts destination rows already done, starting at the bottom row (y = height -
            // 1). The bottom row therefore samples source column offsetX, and each row above it
            // moves xScale columns further.
            int dX = 0;

            int idxOffset;

            // With one bit per pixel, bit value 0 selects colorOff and bit value 1 selects
            // colorOn. The non-direct branches replace both with entries from the adjusted
            // palette.
            int colorOff = m_oPaletteEntries[0];
            int colorOn = m_oPaletteEntries[1];
            byte[] rawData = m_oData;

            int* pByte;

            if (fillOpacity == 255)
            {
                // Direct copy is used only when nothing can change the palette colour: full
                // opacity, blend mode 0, no dimming, no soft mask and transparency flags 0.
                if (blendMode == 0 && pDimParams.IsNone && smask == null && (int)m_eTransparencyFlags == 0)
                {
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Scan0 plus y * stride is the first byte of destination row y,
                        // reinterpreted as 32-bit pixels.
                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        // The cast truncates. Example: xScale 2 and offsetX 1.5 give source
                        // columns 1, 3, 5 for the bottom three destination rows. With one bit per
                        // pixel, the column is also the bit offset within the row.
                        tmp = (int)(dX++ * xScale + offsetX);

                        for (int x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            // idxOffset >> 3 picks the byte, and ~idxOffset & 7 equals 7 -
                            // (idxOffset & 7), so bits are read from the most significant bit
                            // first. Example: idxOffset 10 reads byte 1 with mask 0x20, which is
                            // its third pixel.
                            pByte[x] = (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn;
                        }
                    }
                }
                else
                {
                    int x;
                    int backgroundOffset;

            // The two colours come from a palette built from the fill opacity and dim parameters.
            // pDimParams is used only here, which is why the soft-mask call below passes
            // DimParams.None.
            int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
            colorOff = tempPalette[0];
            colorOn = tempPalette[1];

            for (int y = height - 1; y >= 0; y--)
                    {
                        // The soft mask holds one byte per pixel of the background rectangle,
                        // stored row by row. This is the index of the first byte for destination
                        // row y, shifted by the bitmap rectangle's position.
                        backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX);

                        for (x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            if (smask == null)
                            {
                                // Without a soft mask, the source colour is combined with the
                                // existing destination pixel using only the blend mode.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode);
                            }
                            else
                            {
                                // With a soft mask, the byte for this destination pixel goes to
                                // ProcessColor together with the chosen colour.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                    (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
            else
            {
                int x;
                int backgroundOffset;

                // When the fill opacity is below 255, no direct copy is possible. The adjusted
                // palette supplies the two colours and the steps match the full-opacity fallback
                // above.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                colorOff = tempPalette[0];
                colorOn = tempPalette[1];

                for (int y = height - 1; y >= 0; y--)
                {
                    backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    for (x = 0; x < width; x++)
                    {
                        idxOffset = tmp + offsets[x];

                        if (smask == null)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode);
                        }
                        else
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mask variant of the 1-bit loop. It uses the same rotation and bit addressing, but each
        /// palette colour goes to APDFGraphics.ProcessMask with the destination pixel. Opacity,
        /// blend mode, dimming and the soft mask play no part here.
        /// </summary>
        protected unsafe void Loop270_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int newY;

            int[] offsets = new int[width];

            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                // Same bit offsets as the colour loop: (row * m_iStride) << 3.
                offsets[i] = (int)(newY++ * yScale) * m_iStride << 3;
            }

            int dX = 0;

            int tmp;
            int idxOffset;

            int colorOff = m_oPaletteEntries[0];
            int colorOn = m_oPaletteEntries[1];
            byte[] rawData = m_oData;

            int* pByte;

            for (int y = height - 1; y >= 0; y--)
            {
                pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                tmp = (int)(dX++ * xScale + offsetX);

                for (int x = 0; x < width; x++)
                {
                    idxOffset = tmp + offsets[x];

                    // The chosen palette colour is applied as a mask to the existing destination
                    // pixel.
                    pByte[x] = APDFGraphics.ProcessMask(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn);
                }
            }
        }
#endregion 1bit color depth

#region 8bit color depth

        /// <summary>
        /// Renders 8-bit indexed data with the same rotation as the 1-bit loop. Each source byte is
        /// an index into the palette, or into the adjusted palette when the direct path is not
        /// taken.
        /// </summary>
        protected unsafe void Loop270_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            int[] offsets = new int[width];

            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                // One byte per pixel, so the row start stays a byte offset and needs no shift.
                offsets[i] = (int)(newY++ * yScale) * m_iStride;
            }

            int dX = 0;

            int[] pPalette = m_oPaletteEntries;
            byte[] rawData = m_oData;

            int* pByte;

            // The direct path needs the same five conditions as the 1-bit loop. Here they are
            // tested together in one test.
            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null && (int)m_eTransparencyFlags == 0)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    for (int x = 0; x < width; x++)
                    {
                        // The source byte indexes the palette directly, so the palette must have
                        // an entry for every byte value that appears in the data.
                        pByte[x] = pPalette[rawData[tmp + offsets[x]]];
                    }
                }
            }
            else
            {
                int x;
                int backgroundOffset;

                // Every pixel in the fallback reads its colour from this palette built from fill
                // opacity and dim parameters. Dimming is therefore not passed to ProcessColor
                // again.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);

                for (int y = height - 1; y >= 0; y--)
                {
                    backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    // smask does not change inside the method, so the test is made once per row
                    // instead of once per pixel.
                    if (smask == null)
                    {
                        for (x = 0; x < width; x++)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], tempPalette[rawData[tmp + offsets[x]]],
                                blendMode);
                        }
                    }
                    else
                    {
                        for (x = 0; x < width; x++)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                tempPalette[rawData[tmp + offsets[x]]],
                                blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mask variant of the 8-bit loop. Each palette colour is applied to the destination with
        /// ProcessMask, and no opacity, blend mode or soft-mask handling takes place.
        /// </summary>
        protected unsafe void Loop270_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int newY;

            int[] offsets = new int[width];

            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY++ * yScale) * m_iStride;
            }

            int dX = 0;

            int tmp;


            int[] pPalette = m_oPaletteEntries;
            byte[] rawData = m_oData;

            int* pByte;


            for (int y = height - 1; y >= 0; y--)
            {
                pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                tmp = (int)(dX++ * xScale + offsetX);

                for (int x = 0; x < width; x++)
                {
                    // The palette lookup matches the direct path of Loop270_8Bit_NN, but the
                    // result goes to ProcessMask.
                    pByte[x] = APDFGraphics.ProcessMask(pByte[x], pPalette[rawData[tmp + offsets[x]]]);
                }
            }
        }

#endregion 8bit color depth

#region 24bit color depth

        /// <summary>
        /// Renders 24-bit data, three bytes per pixel with the last byte being the most significant
        /// colour byte. Opacity, blending, dimming and the soft mask are handled per pixel, with no
        /// palette.
        /// </summary>
        protected unsafe void Loop270_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int x;
            int backgroundOffset;
            int tmp;

            int fillOpacity = pPDFGraphics.FillOpacity;
            // The image's SMask flag turns off the graphics-state soft mask, as in the other
            // colour loops.
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int newY;

            int[] offsets = new int[width];

            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY++ * yScale) * m_iStride;
            }

            int dX = 0;

            byte[] rawData = m_oData;

            int* pByte;

            // Unlike the indexed loops, this direct-path condition does not test the transparency
            // flags.
            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    // Times 3 turns a pixel column into a byte offset within the row. Example:
                    // source column 5 begins at byte 15.
                    tmp = (int)(dX++ * xScale + offsetX) * 3;

                    for (x = 0; x < width; x++)
                    {
                        // Bytes are packed with an opaque alpha. Example: source bytes 0x10, 0x20,
                        // 0x30 become 0xFF302010, so the third byte lands in the top colour
                        // position.
                        pByte[x] = (int)(0xFF000000 |
                            (rawData[tmp + offsets[x] + 2] * 256 |
                            rawData[tmp + offsets[x] + 1]) * 256 |
                            rawData[tmp + offsets[x]]);

                    }
                }
            }
            else
            {
                if (pDimParams.IsNone && smask == null)
                {
                    // The opacity becomes the alpha byte, so later code only needs to OR in the
                    // colour bytes. Example: opacity 128 becomes 0x80000000, which is negative as
                    // an int but has the intended bit pattern.
                    fillOpacity = fillOpacity << 24;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 3;

                        for (x = 0; x < width; x++)
                        {
                            // No dimming and no soft mask, so only the blend mode takes part in
                            // combining with the destination.
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], fillOpacity |
                                (rawData[tmp + offsets[x] + 2] * 256 |
                                rawData[tmp + offsets[x] + 1]) * 256 |
                                rawData[tmp + offsets[x]],
                                blendMode);
                        }
                    }
                }
                else
                {
                    fillOpacity = fillOpacity << 24;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Needed only for the soft mask. It is also computed in the dim-only case,
                        // where the mask value passed is 255.
                        backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 3;

                        for (x = 0; x < width; x++)
                        {
                            // When smask is null, this branch was reached because dimming is set,
                            // so a neutral mask value of 255 goes in along with pDimParams.
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                fillOpacity |
                                (rawData[tmp + offsets[x] + 2] * 256 |
                                rawData[tmp + offsets[x] + 1]) * 256 |
                                rawData[tmp + offsets[x]],
                                blendMode, pDimParams);
                        }
                    }
                }
            }
        }
#endregion 24bit color depth

#region 32bit color depth

        /// <summary>
        /// Renders 32-bit data, four bytes per pixel with the fourth byte as source alpha. The
        /// result depends on both the source alpha and the fill opacity, with separate handling for
        /// fully opaque source pixels.
        /// </summary>
        protected unsafe void Loop270_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            int[] offsets = new int[width];

            newY = offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY++ * yScale) * m_iStride;
            }

            int dX = 0;

            int idxOffset;

            byte[] rawData = m_oData;

            int* pByte;

            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)pBmpData.Scan0 + (y * stride));
                    // Times 4 gives the byte offset of the source column within its row.
                    tmp = (int)(dX++ * xScale + offsetX) * 4;

                    for (int x = 0; x < width; x++)
                    {
                        idxOffset = tmp + offsets[x];

                        // A fully opaque source pixel, with nothing else to apply, can be written
                        // over the destination without blending.
                        if (rawData[idxOffset + 3] == 255)
                        {
                            pByte[x] = (int)(0xFF000000 |
                                (rawData[idxOffset + 2] * 256
                                    | rawData[idxOffset + 1]) * 256 |
                                rawData[idxOffset]);
                        }
                        else
                        {
                            // A translucent source pixel is combined with the destination through
                            // ProcessColor, using its own alpha byte in the top position.
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(((((rawData[idxOffset + 3] << 8) |
                            rawData[idxOffset + 2]) << 8) |
                            rawData[idxOffset + 1]) << 8) |
                            rawData[idxOffset],
                            blendMode);
                        }

                    }
                }
            }
            else
            {

                if (pDimParams.IsNone && smask == null)
                {
                    // Shifting by 16 instead of 24 leaves room for the product with the source
                    // alpha below. The opaque case adds another << 8 instead.
                    fillOpacity = fillOpacity << 16;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        pByte = (int*)((byte*)pBmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 4;

                        for (int x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            // 0xFF0000 means opacity 255. This branch is reached with full opacity
                            // only when the blend mode is non-zero, so the source alpha is used
                            // unchanged.
                            if (fillOpacity == 0xFF0000)
                            {
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(((((rawData[idxOffset + 3] << 8) |
                                    rawData[idxOffset + 2]) << 8) |
                                    rawData[idxOffset + 1]) << 8) |
                                    rawData[idxOffset],
                                    blendMode);
                            }
                            else if (rawData[idxOffset + 3] == 255)
                            {
                                // For an opaque source pixel, the fill opacity itself becomes the
                                // alpha: (opacity << 16) << 8 puts it in the top byte.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(fillOpacity << 8 |
                                    (rawData[idxOffset + 2] << 8 |
                                    rawData[idxOffset + 1]) << 8) |
                                    rawData[idxOffset],
                                    blendMode);
                            }
                            else
                            {
                                // Both factors are at most 255, so alpha * (opacity << 16) stays
                                // below 1 << 32, and the mask keeps (alpha * opacity) >> 8 as the
                                // new alpha. Example: alpha 128 and opacity 128 give 0x40000000,
                                // which is alpha 64.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)((rawData[idxOffset + 3] * fillOpacity) & 0xFF000000 |
                                    (rawData[idxOffset + 2] << 8 |
                                    rawData[idxOffset + 1]) << 8 |
                                    rawData[idxOffset]),
                                    blendMode);
                            }
                        }
                    }
                }
                else
                {
                    // Reached when dimming is set but there is neither a soft mask nor reduced
                    // opacity. The source alpha is used unchanged and pDimParams goes to
                    // ProcessColor.
                    if (fillOpacity == 255 && smask == null)
                    {
                        for (int y = height - 1; y >= 0; y--)
                        {
                            pByte = (int*)((byte*)pBmpData.Scan0 + (y * stride));
                            tmp = (int)(dX++ * xScale + offsetX) * 4;


                            for (int x = 0; x < width; x++)
                            {
                                idxOffset = tmp + offsets[x];

                                // The neutral mask value 255 stands in for the absent soft mask.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (byte)255,
                                    (((rawData[idxOffset + 3] << 8 | rawData[idxOffset + 2]) << 8 | rawData[idxOffset + 1]) << 8 | rawData[idxOffset]),
                                    blendMode, pDimParams);
                            }
                        }
                    }
                    else
                    {
                        int backgroundOffset;

                        // This covers the soft-mask cases and the case of dimming with reduced
                        // opacity. The alpha uses the same (alpha * opacity) >> 8 product as
                        // above.
                        fillOpacity = fillOpacity << 16;

                        for (int y = height - 1; y >= 0; y--)
                        {
                            backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                            pByte = (int*)((byte*)pBmpData.Scan0 + (y * stride));
                            tmp = (int)(dX++ * xScale + offsetX) * 4;

                            for (int x = 0; x < width; x++)
                            {
                                idxOffset = tmp + offsets[x];

                                // With fill opacity 255 the product reduces to alpha - 1 for alpha
                                // above 0, because (alpha * 255) >> 8 truncates. Example: alpha
                                // 200 gives 199.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                    (int)((rawData[idxOffset + 3] * fillOpacity) & 0xFF000000 |
                                    (rawData[idxOffset + 2] << 8 | rawData[idxOffset + 1]) << 8 | rawData[idxOffset]),
                                    blendMode, pDimParams);
                            }
                        }
                    }
                }
            }
        }
#endregion 32bit color depth

#endregion Rotations

#region bit depth functions flipped

#region 1bit color depth

        /// <summary>
        /// Mirrored form of Loop270_1Bit_NN. Destination columns read source rows in falling order,
        /// starting near width - 1 - offsetY. Everything else (bit addressing, the palette, the
        /// fallback through ProcessColor) matches the unmirrored loop.
        /// </summary>
        protected unsafe void Loop270Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            int[] offsets = new int[width];

            // Example: width 4 and offsetY 0 give rows 3, 2, 1, 0 before scaling. This reverses
            // the order of the unmirrored table.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                // The row is decremented after each use, and (row * m_iStride) << 3 is again a bit
                // offset.
                offsets[i] = (int)(newY-- * yScale) * m_iStride << 3;
            }

            int dX = 0;

            int idxOffset;

            int colorOff = m_oPaletteEntries[0];
            int colorOn = m_oPaletteEntries[1];
            byte[] rawData = m_oData;

            int* pByte;

            if (fillOpacity == 255)
            {
                // Same direct-copy conditions as the unmirrored 1-bit loop.
                if (blendMode == 0 && pDimParams.IsNone && smask == null && (int)m_eTransparencyFlags == 0)
                {
                    for (int y = height - 1; y >= 0; y--)
                    {
                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX);

                        for (int x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            // Bits are read most significant first, as in Loop270_1Bit_NN.
                            pByte[x] = (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn;
                        }
                    }
                }
                else
                {
                    int x;
                    int backgroundOffset;

            // Adjusted palette built from fill opacity and dim parameters, exactly as in the
            // unmirrored loop.
            int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
            colorOff = tempPalette[0];
            colorOn = tempPalette[1];

            for (int y = height - 1; y >= 0; y--)
                    {
                        backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX);

                        for (x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            if (smask == null)
                            {
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode);
                            }
                            else
                            {
                                // Soft-mask path. Dimming is already in the palette, so
                                // DimParams.None is passed.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                    (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
            else
            {
                int x;
                int backgroundOffset;

                // Opacity below 255: the palette colours are always replaced by the adjusted ones.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);
                colorOff = tempPalette[0];
                colorOn = tempPalette[1];

                for (int y = height - 1; y >= 0; y--)
                {
                    backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    for (x = 0; x < width; x++)
                    {
                        idxOffset = tmp + offsets[x];

                        if (smask == null)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode);
                        }
                        else
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn, blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored mask variant for 1-bit data. It differs from Loop270_Mask_1Bit_NN only in
        /// reading source rows in reverse order.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int newY;

            int[] offsets = new int[width];

            // Reverse start row, as in Loop270Flip_1Bit_NN.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY-- * yScale) * m_iStride << 3;
            }

            int dX = 0;

            int tmp;
            int idxOffset;

            int colorOff = m_oPaletteEntries[0];
            int colorOn = m_oPaletteEntries[1];
            byte[] rawData = m_oData;

            int* pByte;

            for (int y = height - 1; y >= 0; y--)
            {
                pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                tmp = (int)(dX++ * xScale + offsetX);

                for (int x = 0; x < width; x++)
                {
                    idxOffset = tmp + offsets[x];

                    // The chosen palette colour goes to ProcessMask with no opacity or blending.
                    pByte[x] = APDFGraphics.ProcessMask(pByte[x], (rawData[idxOffset >> 3] & (1 << (~idxOffset & 7))) == 0 ? colorOff : colorOn);
                }
            }
        }
#endregion 1bit color depth

#region 8bit color depth

        /// <summary>
        /// Mirrored form of Loop270_8Bit_NN. The reversed row table is the only difference.
        /// </summary>
        protected unsafe void Loop270Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            int[] offsets = new int[width];

            // Rows count down from width - 1 - offsetY, and each row start is a byte offset.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY-- * yScale) * m_iStride;
            }

            int dX = 0;

            int[] pPalette = m_oPaletteEntries;
            byte[] rawData = m_oData;

            int* pByte;

            // Direct palette lookup under the same five conditions as the unmirrored 8-bit loop.
            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null && (int)m_eTransparencyFlags == 0)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    for (int x = 0; x < width; x++)
                    {
                        pByte[x] = pPalette[rawData[tmp + offsets[x]]];
                    }
                }
            }
            else
            {
                int x;
                int backgroundOffset;

                // Palette adjusted for fill opacity and dimming, used by both fallback loops
                // below.
                int[] tempPalette = BuildTempPalette(fillOpacity, pDimParams);

                for (int y = height - 1; y >= 0; y--)
                {
                    backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX);

                    // Tested once per row because smask is fixed for the whole call.
                    if (smask == null)
                    {
                        for (x = 0; x < width; x++)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], tempPalette[rawData[tmp + offsets[x]]],
                                blendMode);
                        }
                    }
                    else
                    {
                        for (x = 0; x < width; x++)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                tempPalette[rawData[tmp + offsets[x]]],
                                blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored mask variant for 8-bit data, with palette colours applied through ProcessMask.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int newY;

            int[] offsets = new int[width];

            // Reverse start row. With yScale 1, width 3 and offsetY 0, the rows read are 2, 1, 0.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY-- * yScale) * m_iStride;
            }

            int dX = 0;

            int tmp;


            int[] pPalette = m_oPaletteEntries;
            byte[] rawData = m_oData;

            int* pByte;


            for (int y = height - 1; y >= 0; y--)
            {
                pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                tmp = (int)(dX++ * xScale + offsetX);

                for (int x = 0; x < width; x++)
                {
                    pByte[x] = APDFGraphics.ProcessMask(pByte[x], pPalette[rawData[tmp + offsets[x]]]);
                }
            }
        }

#endregion 8bit color depth

#region 24bit color depth

        /// <summary>
        /// Mirrored form of Loop270_24Bit_NN. It uses the same three-byte packing and the same
        /// branches for opacity, blend mode, dimming and soft mask.
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int x;
            int backgroundOffset;
            int tmp;

            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int newY;

            int[] offsets = new int[width];

            // Reverse row order. Each entry is row * m_iStride in bytes, and the column offset
            // times 3 is added per destination row.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY-- * yScale) * m_iStride;
            }

            int dX = 0;

            byte[] rawData = m_oData;

            int* pByte;

            // Direct path. As in the unmirrored 24-bit loop, the transparency flags are not part
            // of this test.
            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX) * 3;

                    for (x = 0; x < width; x++)
                    {
                        // Packed as opaque ARGB, with the third source byte as the top colour
                        // byte.
                        pByte[x] = (int)(0xFF000000 |
                            (rawData[tmp + offsets[x] + 2] * 256 |
                            rawData[tmp + offsets[x] + 1]) * 256 |
                            rawData[tmp + offsets[x]]);

                    }
                }
            }
            else
            {
                if (pDimParams.IsNone && smask == null)
                {
                    // The fill opacity moves into the alpha byte before the colour bytes are ORed
                    // in.
                    fillOpacity = fillOpacity << 24;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 3;

                        for (x = 0; x < width; x++)
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], fillOpacity |
                                (rawData[tmp + offsets[x] + 2] * 256 |
                                rawData[tmp + offsets[x] + 1]) * 256 |
                                rawData[tmp + offsets[x]],
                                blendMode);
                        }
                    }
                }
                else
                {
                    fillOpacity = fillOpacity << 24;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Soft-mask index for this destination row, within the background
                        // rectangle.
                        backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 3;

                        for (x = 0; x < width; x++)
                        {
                            // When smask is null, 255 is passed as a neutral mask value with the
                            // dim parameters.
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                fillOpacity |
                                (rawData[tmp + offsets[x] + 2] * 256 |
                                rawData[tmp + offsets[x] + 1]) * 256 |
                                rawData[tmp + offsets[x]],
                                blendMode, pDimParams);
                        }
                    }
                }
            }
        }
#endregion 24bit color depth

#region 32bit color depth

        /// <summary>
        /// Mirrored form of Loop270_32Bit_NN. Source alpha and fill opacity are combined the same
        /// way, but source rows are read in reverse.
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int tmp;

            int newY;

            int[] offsets = new int[width];

            // Source rows count down from width - 1 - offsetY, scaled by yScale and multiplied by
            // m_iStride.
            newY = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                offsets[i] = (int)(newY-- * yScale) * m_iStride;
            }

            int dX = 0;

            int idxOffset;

            byte[] rawData = m_oData;

            int* pByte;

            if (fillOpacity == 255 && blendMode == 0 && pDimParams.IsNone && smask == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                    tmp = (int)(dX++ * xScale + offsetX) * 4;

                    for (int x = 0; x < width; x++)
                    {
                        idxOffset = tmp + offsets[x];

                        // Opaque source pixels are written directly, and translucent ones go
                        // through ProcessColor.
                        if (rawData[idxOffset + 3] == 255)
                        {
                            pByte[x] = (int)(0xFF000000 |
                                (rawData[idxOffset + 2] * 256
                                    | rawData[idxOffset + 1]) * 256 |
                                rawData[idxOffset]);
                        }
                        else
                        {
                            pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(((((rawData[idxOffset + 3] << 8) |
                            rawData[idxOffset + 2]) << 8) |
                            rawData[idxOffset + 1]) << 8) |
                            rawData[idxOffset],
                            blendMode);
                        }

                    }
                }
            }
            else
            {

                if (pDimParams.IsNone && smask == null)
                {
                    // Shifted by 16 so the product with the source alpha, masked to the top byte,
                    // gives (alpha * opacity) >> 8.
                    fillOpacity = fillOpacity << 16;

                    for (int y = height - 1; y >= 0; y--)
                    {
                        pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                        tmp = (int)(dX++ * xScale + offsetX) * 4;

                        for (int x = 0; x < width; x++)
                        {
                            idxOffset = tmp + offsets[x];

                            // Opacity 255 with a non-zero blend mode keeps the source alpha
                            // unchanged.
                            if (fillOpacity == 0xFF0000)
                            {
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(((((rawData[idxOffset + 3] << 8) |
                                    rawData[idxOffset + 2]) << 8) |
                                    rawData[idxOffset + 1]) << 8) |
                                    rawData[idxOffset],
                                    blendMode);
                            }
                            else if (rawData[idxOffset + 3] == 255)
                            {
                                // Opaque source pixel: the fill opacity becomes the alpha byte
                                // through the extra << 8.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)(fillOpacity << 8 |
                                    (rawData[idxOffset + 2] << 8 |
                                    rawData[idxOffset + 1]) << 8) |
                                    rawData[idxOffset],
                                    blendMode);
                            }
                            else
                            {
                                // Example: alpha 255 and opacity 100 would give alpha 99 here.
                                // This case is taken only when the source alpha is below 255,
                                // otherwise the branch above applies.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (int)((rawData[idxOffset + 3] * fillOpacity) & 0xFF000000 |
                                    (rawData[idxOffset + 2] << 8 |
                                    rawData[idxOffset + 1]) << 8 |
                                    rawData[idxOffset]),
                                    blendMode);
                            }
                        }
                    }
                }
                else
                {
                    // Dimming without a soft mask and at full opacity keeps the source alpha
                    // unchanged.
                    if (fillOpacity == 255 && smask == null)
                    {
                        for (int y = height - 1; y >= 0; y--)
                        {
                            pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                            tmp = (int)(dX++ * xScale + offsetX) * 4;


                            for (int x = 0; x < width; x++)
                            {
                                idxOffset = tmp + offsets[x];

                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], (byte)255,
                                    (((rawData[idxOffset + 3] << 8 | rawData[idxOffset + 2]) << 8 | rawData[idxOffset + 1]) << 8 | rawData[idxOffset]),
                                    blendMode, pDimParams);
                            }
                        }
                    }
                    else
                    {
                        int backgroundOffset;

                        // Soft-mask or reduced-opacity case with dimming possible. The alpha is
                        // scaled by opacity as in the unmirrored loop.
                        fillOpacity = fillOpacity << 16;

                        for (int y = height - 1; y >= 0; y--)
                        {
                            backgroundOffset = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                            pByte = (int*)((byte*)bmpData.Scan0 + (y * stride));
                            tmp = (int)(dX++ * xScale + offsetX) * 4;

                            for (int x = 0; x < width; x++)
                            {
                                idxOffset = tmp + offsets[x];

                                // When smask is null, 255 stands in for the mask value.
                                pByte[x] = APDFGraphics.ProcessColor(pByte[x], smask != null ? smask[backgroundOffset + x] : (byte)255,
                                    (int)((rawData[idxOffset + 3] * fillOpacity) & 0xFF000000 |
                                    (rawData[idxOffset + 2] << 8 | rawData[idxOffset + 1]) << 8 | rawData[idxOffset]),
                                    blendMode, pDimParams);
                            }
                        }
                    }
                }
            }
        }
#endregion 32bit color depth

#endregion bit depth functions flipped

        //handles the logic to determine if we need to render a transparency group before drawing the object
        public bool CheckImageMaskForTransparency()
        {
            //if we have an image above a certain size then we will just say it is transparent so we skip over some code
            if (m_iWidth * m_iHeight > 1024)
            {
                // Example: 32 by 32 is 1024 pixels and goes on to the content check, while 33 by
                // 32 is 1056 and returns here.
                return (true);
            }

            // Only 1-bit indexed data is examined. Every other format falls through to true.
            if (this.m_ePDFPixelFormat == PixelFormat.Format1bppIndexed)
            {
                // Any non-zero byte means at least one pixel has bit value 1.
                foreach (byte value in this.m_oData)
                {
                    if (value != 0)
                    {
                        return (true);
                    }
                }
                // Reached only if every byte is zero, which includes data with no bytes at all.
                return (false);
            }

            // For formats other than 1-bit indexed, the answer is always true without looking at
            // the data.
            return (true);
        }
    }
}
