/*
 * Copies an image's source samples into a 32-bit destination BitmapData buffer with
 * nearest-neighbour sampling. The Loop180Flip routines mirror the image left to right, and the
 * Loop270 routines swap axes so that destination columns walk source rows. Each routine first
 * builds a table of source offsets, one entry per destination column. It then fills each
 * destination row from m_oData, either storing the packed colour directly or passing it to
 * APDFGraphics.ProcessColor or ProcessMask. Those calls also receive the current fill opacity,
 * blend mode, dim value and soft-mask byte. Which path runs is decided from that graphics state
 * before the pixel loops start; 1-bit and 8-bit palette samples and 24-bit and 32-bit colour
 * samples are handled.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Holds one image's sample bytes and palette for the copy loops below. Callers supply the
    /// locked destination, its stride, scale factors and source offsets. Every source index is
    /// built from m_iStride, so it must equal the byte length of one source row in m_oData.
    /// </summary>
    public class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Packed colour ints indexed by a sample value and written straight into destination
        /// pixels. The 1-bit loops read only entry 0 (bit clear) and entry 1 (bit set), and the
        /// 8-bit loops index it by the sample byte.
        /// </summary>
        protected int[] m_oPaletteEntries;
        /// <summary>
        /// Source samples, row after row, m_iStride bytes apart. The loops take byte 0 of a pixel
        /// as the lowest byte of the packed int, then byte 1 and byte 2 above it, and for 32-bit
        /// data byte 3 as alpha.
        /// </summary>
        protected byte[] m_oData;

        /// <summary>
        /// Fills width by height destination pixels from 24-bit source data, mirrored horizontally.
        /// offsetX shifts the mirrored column range and offsetY is added to the scaled row before
        /// truncation.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                     int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int iFillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is used only when this image's own transparency flag
            // is not MaskType.SMask; otherwise oSMask stays null and no mask byte is read.
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            // Column 0 takes the rightmost source column, and each later column steps one left,
            // which produces the mirror.
            int backgroundOffsetX = width - 1 - offsetX;
            int[] xPixelCache = new int[width];
            for (int Col = 0; Col < width; Col++)
            {
                // Byte offset of the source pixel inside a row, three bytes per pixel. Example:
                // width 4, offsetX 0, xScale 2 gives source x 6, 4, 2, 0, so the cache holds 18,
                // 12, 6, 0.
                xPixelCache[Col] = (int)(backgroundOffsetX-- * xScale) * 3;
            }

            int iPos;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            int Row;
            int Col2;
            // Fast path, taken only for full opacity, the blend mode's zero value, no dim (-1) and
            // no soft mask; the pixel is stored with alpha forced to 0xFF and no blending with
            // what is already there.
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null))
            {
                for (Row = height - 1; Row >= 0; Row--)
                {
                    // Row pointer computed from stride, not width, because destination rows may be
                    // padded; each int is one pixel.
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row * stride);

                    // Source row is the truncated value of offsetY + Row * yScale, so visiting
                    // rows bottom-up does not flip the image vertically.
                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        // Packs byte+2 into bits 16-23, byte+1 into bits 8-15 and byte+0 into bits
                        // 0-7, under an opaque alpha.
                        pPtrToPixel[Col2] = unchecked((int)(0xFF000000U | (uint)((oData[iPos + xPixelCache[Col2] + 2] << 16) | (oData[iPos + xPixelCache[Col2] + 1] << 8) | oData[iPos + xPixelCache[Col2]])));
                    }
                }
            }
            else if ((pDimValue == -1) && (oSMask == null))
            {
                // Moves the 0-255 opacity into the alpha byte so it can be ORed onto the 24-bit
                // colour; example 128 becomes 0x80000000.
                iFillOpacity <<= 24;
                for (Row = height - 1; Row >= 0; Row--)
                {
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        // The existing destination pixel is blended with the source colour, whose
                        // alpha is the fill opacity.
                        pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], iFillOpacity | ((oData[iPos + xPixelCache[Col2] + 2] << 16) | (oData[iPos + xPixelCache[Col2] + 1] << 8) | oData[iPos + xPixelCache[Col2]]), iBlendMode);
                    }
                }
            }
            else
            {
                iFillOpacity <<= 24;
                for (Row = height - 1; Row >= 0; Row--)
                {
                    // Soft-mask bytes form one plane as wide as BackgroundRectangle, so this row's
                    // first mask byte sits at (pBmpRect.Y + Row) * that width + pBmpRect.X.
                    int oSMaskOffset = ((pBmpRect.Y + Row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        // When oSMask is null, 255 is passed as the mask byte, so only opacity,
                        // blend and dim shape the result.
                        pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], oSMask != null ? oSMask[oSMaskOffset + Col2] : (byte)255, iFillOpacity | ((oData[iPos + xPixelCache[Col2] + 2] << 16) | (oData[iPos + xPixelCache[Col2] + 1] << 8) | oData[iPos + xPixelCache[Col2]]), iBlendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored copy for 32-bit source data with per-pixel alpha in byte 3; the source alpha is
        /// combined with the fill opacity in the paths below.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride,
            int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            int backgroundOffsetX = width - 1 - offsetX;
            int[] xPixelCache = new int[width];
            for (int Col = 0; Col < width; Col++)
            {
                // Same mirrored column mapping as the 24-bit loop, scaled by four bytes per pixel.
                xPixelCache[Col] = (int)(backgroundOffsetX-- * xScale) * 4;
            }

            int iPos, oSMaskOffset;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            int Row;
            int Col2, Col3;
            // Fill-opacity, blend, dim and mask state here match the 24-bit fast path, but source
            // alpha can still vary per pixel.
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null))
            {
                for (Row = height - 1; Row >= 0; Row--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        Col3 = iPos + xPixelCache[Col2];
                        // Opaque source pixels are stored directly; translucent ones go through
                        // ProcessColor so the destination shows through.
                        if (oData[Col3 + 3] == 255)
                        {
                            pPtrToPixel[Col2] = unchecked((int)(0xFF000000U | (uint)((oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3])));
                        }
                        else
                        {
                            // Source alpha goes in the top byte unchanged, because fill opacity is
                            // 255 here.
                            pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], (oData[Col3 + 3] << 24) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode);
                        }
                    }
                }
            }
            else if ((pDimValue == -1) && (oSMask == null))
            {
                // Opacity moves to bits 16-23 so that multiplying by an 8-bit alpha lands the
                // scaled result in the top byte; opacity 255 becomes 0x00FF0000.
                iFillOpacity <<= 16;
                for (Row = height - 1; Row >= 0; Row--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        Col3 = iPos + xPixelCache[Col2];
                        // Full fill opacity: source alpha is used as it is.
                        if (iFillOpacity == 0x00FF0000)
                        {
                            pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], (oData[Col3 + 3] << 24) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode);
                        }
                        else if (oData[Col3 + 3] == 255)
                        {
                            // Opaque source pixel: shifting opacity up eight more bits makes it
                            // the alpha byte.
                            pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], (iFillOpacity << 8) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode);
                        }
                        else
                        {
                            // The product's top byte is alpha * opacity / 256. Example: alpha 128
                            // and opacity 128 give 16384 << 16 = 0x40000000, so alpha becomes 64.
                            pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], (oData[Col3 + 3] * iFillOpacity & unchecked((int)0xFF000000U)) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode);
                        }
                    }
                }
            }
            else if ((iFillOpacity == 255) && (oSMask == null))
            {
                for (Row = height - 1; Row >= 0; Row--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        Col3 = iPos + xPixelCache[Col2];
                        // Mask byte 255 leaves source alpha and the dim value to drive the result.
                        pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], (byte)255, (oData[Col3 + 3] << 24) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode, pDimValue);
                    }
                }
            }
            else
            {
                // General case: any soft mask, or a dim value combined with partial opacity; alpha
                // is scaled as in the partial-opacity branch above.
                iFillOpacity <<= 16;
                for (Row = height - 1; Row >= 0; Row--)
                {
                    oSMaskOffset = ((pBmpRect.Y + Row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row * stride);

                    iPos = (int)(offsetY + Row * yScale) * this.m_iStride;
                    for (Col2 = 0; Col2 < width; Col2++)
                    {
                        Col3 = iPos + xPixelCache[Col2];
                        // Unlike the 24-bit loop, source alpha is kept and scaled by opacity
                        // instead of being replaced by it.
                        pPtrToPixel[Col2] = APDFGraphics.ProcessColor(pPtrToPixel[Col2], oSMask != null ? oSMask[oSMaskOffset + Col2] : (byte)255, (oData[Col3 + 3] * iFillOpacity & unchecked((int)0xFF000000U)) | (oData[Col3 + 2] << 16) | (oData[Col3 + 1] << 8) | oData[Col3], iBlendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Rotated copy of 1-bit palette data. Destination column Col reads source row offsetY +
        /// Col, and destination rows, visited bottom-up with the counter row rising from 0, read
        /// source columns offsetX, offsetX + xScale and so on; bits are read most significant
        /// first.
        /// </summary>
        protected unsafe void Loop270_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                   int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                // Bit offset where each source row starts: the row number times m_iStride bytes,
                // then << 3 turns bytes into bits. Example: m_iStride 10, yScale 1, offsetY 2
                // gives 160, 240, and so on.
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride << 3;
            }

            int iPos;
            int row = 0;
            // Entry 0 is used for a clear bit and entry 1 for a set bit.
            int iBkColor = this.m_oPaletteEntries[0];
            int iFgColor = this.m_oPaletteEntries[1];

            // Besides the usual fast-path state, this path also needs the image's transparency
            // flag to be the zero value before it stores palette colours without compositing.
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null) && (this.m_eTransparencyFlags == (MaskType)0))
            {
                int* pPtrToPixel;
                byte[] oData = this.m_oData;
                int Row;
                int Col;
                for (Row = height - 1; Row >= 0; Row--)
                {
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row * stride);
                    // The source column advances with each destination row, so the bottom
                    // destination row reads source column offsetX.
                    iPos = (int)(row++ * xScale + offsetX);

                    for (Col = 0; Col < width; Col++)
                    {
                        int Temp = iPos + yTable[Col];
                        // Temp >> 3 picks the byte and 1 << (~Temp & 7) picks bit 7 - (Temp & 7).
                        // Example: Temp 10 reads byte 1 with mask 0x20.
                        pPtrToPixel[Col] = ((oData[Temp >> 3] & 1 << (~Temp & 7)) != 0) ? iFgColor : iBkColor;
                    }
                }
            }
            else
            {
                int Col;
                int Row;
                int oSMaskOffset;
                // Fill opacity and dim are passed to BuildTempPalette, and the ProcessColor calls
                // below receive only the blend mode and, with a soft mask, -1 as dim.
                int[] oPaletteEntries = this.BuildTempPalette(iFillOpacity, pDimValue);
                iBkColor = oPaletteEntries[0];
                iFgColor = oPaletteEntries[1];

                for (Row = height - 1; Row >= 0; Row--)
                {
                    oSMaskOffset = ((pBmpRect.Y + Row) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row * stride);
                    iPos = (int)(row++ * xScale + offsetX);

                    byte[] oData = this.m_oData;
                    for (Col = 0; Col < width; Col++)
                    {
                        int Temp = iPos + yTable[Col];
                        if (oSMask == null)
                        {
                            // Without a soft mask, the three-argument ProcessColor blends the
                            // chosen palette colour using the blend mode.
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], ((oData[Temp >> 3] & 1 << (~Temp & 7)) != 0) ? iFgColor : iBkColor, iBlendMode);
                        }
                        else
                        {
                            // The soft-mask byte for this pixel comes from the row offset computed
                            // above plus Col.
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], oSMask != null ? oSMask[oSMaskOffset + Col] : (byte)255, ((oData[Temp >> 3] & 1 << (~Temp & 7)) != 0) ? iFgColor : iBkColor, iBlendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotated 1-bit copy with the same addressing as Loop270_1Bit_NN, where ProcessMask
        /// combines the chosen palette colour with each destination pixel; opacity, blend and dim
        /// are not consulted.
        /// </summary>
        protected unsafe void Loop270_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                        float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride << 3;
            }

            int iPos;
            int row = 0;
            int iBkColor = this.m_oPaletteEntries[0];
            int iFgColor = this.m_oPaletteEntries[1];

            int Row1, Col;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            for (Row1 = height - 1; Row1 >= 0; Row1--)
            {
                pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                iPos = (int)(row++ * xScale + offsetX);

                for (Col = 0; Col < width; Col++)
                {
                    int Temp = iPos + yTable[Col];
                    // Same MSB-first bit test as the other 1-bit loop.
                    pPtrToPixel[Col] = APDFGraphics.ProcessMask(pPtrToPixel[Col], ((oData[Temp >> 3] & 1 << (~Temp & 7)) != 0) ? iFgColor : iBkColor);
                }
            }
        }

        /// <summary>
        /// Rotated copy of 8-bit palette data, one byte per sample, using the same axis mapping as
        /// the 1-bit version.
        /// </summary>
        protected unsafe void Loop270_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                      int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                // Byte offset of each source row; no << 3 here, because samples are whole bytes.
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride;
            }

            int iPos;
            int row = 0;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            int Col, Row1;
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null) && (this.m_eTransparencyFlags == (MaskType)0))
            {
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX);

                    for (Col = 0; Col < width; Col++)
                    {
                        // The sample byte indexes the palette directly, so the palette needs an
                        // entry for every byte value that occurs in m_oData.
                        pPtrToPixel[Col] = this.m_oPaletteEntries[oData[iPos + yTable[Col]]];
                    }
                }
            }
            else
            {
                int oSMaskOffset;
                // As in the 1-bit loop, opacity and dim go into the temporary palette, and only
                // the blend mode and soft mask are applied per pixel.
                int[] oPaletteEntries = this.BuildTempPalette(iFillOpacity, pDimValue);

                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    oSMaskOffset = ((pBmpRect.Y + Row1) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX);

                    if (oSMask == null)
                    {
                        for (Col = 0; Col < width; Col++)
                        {
                            // The null check on oSMask is done once per row, so each inner loop
                            // runs without it.
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], oPaletteEntries[oData[iPos + yTable[Col]]], iBlendMode);
                        }
                    }
                    else
                    {
                        for (Col = 0; Col < width; Col++)
                        {
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], oSMask != null ? oSMask[oSMaskOffset + Col] : (byte)255, oPaletteEntries[oData[iPos + yTable[Col]]], iBlendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotated 8-bit copy in which each palette colour is combined with the destination through
        /// ProcessMask, with no opacity, blend or dim.
        /// </summary>
        protected unsafe void Loop270_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                        float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride;
            }

            int iPos;
            int row = 0;

            int Row1, Col;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            for (Row1 = height - 1; Row1 >= 0; Row1--)
            {
                pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                iPos = (int)(row++ * xScale + offsetX);

                for (Col = 0; Col < width; Col++)
                {
                    // Row and column addressing is the same as in Loop270_8Bit_NN.
                    pPtrToPixel[Col] = APDFGraphics.ProcessMask(pPtrToPixel[Col], this.m_oPaletteEntries[oData[iPos + yTable[Col]]]);
                }
            }
        }

        /// <summary>
        /// Rotated copy of 24-bit colour data, with the column mapping of the other Loop270
        /// routines and the compositing paths of the 24-bit mirrored loop.
        /// </summary>
        protected unsafe void Loop270_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
                      int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride;
            }

            int iPos;
            int row = 0;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            int Col, Row1;
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null))
            {
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                    // The scaled source column is multiplied by 3 here, while yTable already holds
                    // byte offsets of source rows.
                    iPos = (int)(row++ * xScale + offsetX) * 3;

                    for (Col = 0; Col < width; Col++)
                    {
                        // Same opaque packing as the mirrored 24-bit fast path: byte+2 in bits
                        // 16-23, byte+1 in bits 8-15, byte+0 in bits 0-7.
                        pPtrToPixel[Col] = unchecked(
                                                (int)(
                                                    0xFF000000U |
                                                    (uint)(
                                                    (oData[iPos + yTable[Col] + 2] << 16)
                                                    | (oData[iPos + yTable[Col] + 1] << 8)
                                                    | oData[iPos + yTable[Col]]
                                                    )
                                                )
                                            );
                    }
                }
            }
            else if ((pDimValue == -1) && (oSMask == null))
            {
                // Fill opacity becomes the alpha byte of every source pixel.
                iFillOpacity <<= 24;
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX) * 3;

                    for (Col = 0; Col < width; Col++)
                    {
                        pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col],
                                            iFillOpacity | ((oData[iPos + yTable[Col] + 2] << 16) | (oData[iPos + yTable[Col] + 1] << 8) | oData[iPos + yTable[Col]]), iBlendMode);
                    }
                }
            }
            else
            {
                iFillOpacity <<= 24;
                int oSMaskOffset;
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    // Mask offset follows the destination row, not the source row, because the
                    // soft mask is laid out in background coordinates.
                    oSMaskOffset = ((pBmpRect.Y + Row1) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    pPtrToPixel = (int*)((byte*)bmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX) * 3;

                    for (Col = 0; Col < width; Col++)
                    {
                        pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], oSMask != null ? oSMask[oSMaskOffset + Col] : (byte)255,
                                            iFillOpacity | ((oData[iPos + yTable[Col] + 2] << 16) | (oData[iPos + yTable[Col] + 1] << 8) | oData[iPos + yTable[Col]]), iBlendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Rotated copy of 32-bit data with per-pixel alpha; the four branches mirror those of
        /// Loop180Flip_32Bit_NN.
        /// </summary>
        protected unsafe void Loop270_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride,
            int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int iFillOpacity = pPDFGraphics.FillOpacity;
            byte[] oSMask = this.m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum iBlendMode = pPDFGraphics.BlendMode;

            int yTableOffset = offsetY;
            int[] yTable = new int[width];
            for (int Row = 0; Row < width; Row++)
            {
                yTable[Row] = (int)(yTableOffset++ * yScale) * this.m_iStride;
            }

            int iPos, Temp;
            int row = 0;
            int* pPtrToPixel;
            byte[] oData = this.m_oData;

            int Col, Row1;
            if ((iFillOpacity == 255) && (iBlendMode == 0) && (pDimValue == -1) && (oSMask == null))
            {
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row1 * stride);
                    // Four bytes per source pixel, and byte 3 of each is alpha.
                    iPos = (int)(row++ * xScale + offsetX) * 4;

                    for (Col = 0; Col < width; Col++)
                    {
                        Temp = iPos + yTable[Col];
                        // Opaque source pixels skip compositing; translucent ones are blended
                        // using their own alpha.
                        if (oData[Temp + 3] == 255)
                        {
                            pPtrToPixel[Col] = unchecked((int)(0xFF000000U | (uint)((oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp])));
                        }
                        else
                        {
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], (oData[Temp + 3] << 24) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode);
                        }
                    }
                }
            }
            else if ((pDimValue == -1) && (oSMask == null))
            {
                iFillOpacity <<= 16;
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX) * 4;

                    for (Col = 0; Col < width; Col++)
                    {
                        Temp = iPos + yTable[Col];
                        // The test is against 0x00FF0000 because opacity has just been shifted
                        // left 16 bits.
                        if (iFillOpacity == 0x00FF0000)
                        {
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], (oData[Temp + 3] << 24) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode);
                        }
                        else if (oData[Temp + 3] == 255)
                        {
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], (iFillOpacity << 8) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode);
                        }
                        else
                        {
                            pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], (oData[Temp + 3] * iFillOpacity & unchecked((int)0xFF000000U)) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode);
                        }
                    }
                }
            }
            else if ((iFillOpacity == 255) && (oSMask == null))
            {
                // Reached with a dim value at full opacity and no soft mask, where mask byte 255
                // is passed.
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX) * 4;

                    for (Col = 0; Col < width; Col++)
                    {
                        Temp = iPos + yTable[Col];
                        pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], (byte)255, (oData[Temp + 3] << 24) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode, pDimValue);
                    }
                }
            }
            else
            {
                // General case: source alpha scaled by opacity as alpha * opacity / 256, plus the
                // per-pixel soft-mask byte and dim value.
                iFillOpacity <<= 16;
                int oSMaskOffset;
                for (Row1 = height - 1; Row1 >= 0; Row1--)
                {
                    oSMaskOffset = ((pBmpRect.Y + Row1) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    pPtrToPixel = (int*)((byte*)pBmpData.Scan0 + Row1 * stride);
                    iPos = (int)(row++ * xScale + offsetX) * 4;

                    for (Col = 0; Col < width; Col++)
                    {
                        Temp = iPos + yTable[Col];
                        pPtrToPixel[Col] = APDFGraphics.ProcessColor(pPtrToPixel[Col], oSMask != null ? oSMask[oSMaskOffset + Col] : (byte)255, (oData[Temp + 3] * iFillOpacity & unchecked((int)0xFF000000U)) | (oData[Temp + 2] << 16) | (oData[Temp + 1] << 8) | oData[Temp], iBlendMode, pDimValue);
                    }
                }
            }
        }
    }
}
