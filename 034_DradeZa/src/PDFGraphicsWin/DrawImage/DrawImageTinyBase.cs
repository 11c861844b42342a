/*
 * Draws a source raster into a locked destination bitmap with nearest-neighbour sampling, turned
 * 90 degrees, turned 90 degrees and flipped, or turned 180 degrees, for 1-, 8-, 24- and 32-bit
 * sources plus mask variants. Each method reads the shared source fields m_oData, m_iStride and
 * m_oPaletteEntries and first fills a per-column table of source offsets. It then walks
 * destination rows from the bottom up and writes one int per pixel through a pointer taken from
 * Scan0. The colour methods use a plain copy when fill opacity is 255, blend mode is 0, dim is -1
 * and no soft mask applies; otherwise they composite through APDFGraphics.ProcessColor. The mask
 * methods pass each source colour to APDFGraphics.ProcessMask instead, and writes through the
 * pointer are unchecked, so width, height and stride must fit the locked bitmap.
 */
using System;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI

    {
        #region Methods

        /// <summary>
        /// Draws a 1 bit image masked rotated 90 degrees
        /// </summary>
        protected unsafe void Loop90_Mask_1Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Destination column j samples source row width - 1 - offsetY - j, so columns run
            // backwards through the source rows; with width 4 and offsetY 0 the rows are 3, 2, 1,
            // 0 before scaling.
            var iY = width - 1 - offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                // Start of each sampled row as a bit offset: the truncated scaled row times
                // m_iStride bytes, then shifted left by 3, since multiplication binds before the
                // shift. E.g. row 2, yScale 1.5, stride 10 gives 3 * 10 = 30 bytes, 240 bits.
                arrCalcOffsetY[i] = (int)(iY-- * yScale) * m_iStride << 3;
            }
            // Read once outside the loops because a 1-bit source can only ever select entry 0 or
            // entry 1.
            var iColor0 = m_oPaletteEntries[0];
            var iColor1 = m_oPaletteEntries[1];
            var arr = m_oData;

            // Destination rows are filled from the bottom up; each destination pixel is read and
            // written only once, so the row order does not change the result.
            for (int i = height - 1; i >= 0; i--)
            {
                // Start of destination row i; stride is the row length in bytes and each pixel is
                // one int, so up[j] is column j.
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                // Destination row i samples source column i * xScale + offsetX, truncated toward
                // zero; for 1-bit data this column is also the bit index within the row. E.g. i 3,
                // xScale 0.5, offsetX 0.25 gives column 1.
                var iOffsetX = (int)(i * xScale + offsetX);

                for (int j = 0; j < width; j++)
                {
                    // Bit position of the sampled pixel inside m_oData: column bit index plus row
                    // start bits.
                    var iBitOffset = iOffsetX + arrCalcOffsetY[j];
                    // Bits are read most significant first, because ~iBitOffset & 7 equals 7 -
                    // (iBitOffset & 7); bit offset 10 reads byte 1 with mask 1 << 5. A clear bit
                    // picks entry 0, a set bit entry 1, and ProcessMask's result replaces the
                    // destination pixel.
                    up[j] = APDFGraphics.ProcessMask(up[j],
                        (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1);
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit image rotated 90 degrees
        /// </summary>
        protected unsafe void Loop90_8Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Fill opacity from the graphics state; only the value 255 allows the plain copy
            // below.
            var bOpacity = pPDFGraphics.FillOpacity;

            // When this image's own transparency flag is SMask, the graphics-state soft mask is
            // set aside and every branch below treats it as absent.
            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;
            // Same reversed row walk as the other unflipped 90 degree methods: column j samples
            // source row width - 1 - offsetY - j.
            var iY = width - 1 - offsetY;

            var arrCalcOffsetY = new Int32[width];

            int j;
            for (j = 0; j < width; j++)
            {
                // Byte offset of each sampled source row; one byte per pixel, so no depth factor
                // or bit shift is needed.
                arrCalcOffsetY[j] = (int)(iY-- * yScale) * m_iStride;
            }
            var arr = m_oData;

            int i;
            // Plain copy path: full opacity, blend mode 0, dim -1, no soft mask and no
            // transparency flag. Each source byte indexes m_oPaletteEntries directly and the
            // destination pixel is overwritten without compositing.
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null &&
                m_eTransparencyFlags == MaskType.None)
            {
                for (i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX);

                    for (j = 0; j < width; j++)
                    {
                        up[j] = m_oPaletteEntries[arr[iOffsetX + arrCalcOffsetY[j]]];
                    }
                }
                return;
            }
                
            // Any other state uses a temporary palette built from fill opacity and dim, so each
            // pixel costs one lookup plus one ProcessColor call.
            int[] arrPalette = BuildTempPalette(bOpacity, pDimValue);

            for (i = height - 1; i >= 0; i--)
            {
                // Index of this row's first pixel in the soft-mask buffer, which holds one byte
                // per pixel row-major across BackgroundRectangle.Width, offset by pBmpRect. E.g. Y
                // 5, row 2, background width 100, X 10 gives 7 * 100 + 10 = 710.
                var iOffset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                var iOffsetX = (int)(i * xScale + offsetX);

                // The soft-mask test is made once per row, so the loop without a mask calls the
                // three-argument ProcessColor for every pixel.
                if (pSMaskData == null)
                {
                    for (j = 0; j < width; j++)
                    {
                        up[j] = APDFGraphics.ProcessColor(up[j], arrPalette[arr[iOffsetX + arrCalcOffsetY[j]]], pBlend);
                    }
                }
                else
                {
                    for (j = 0; j < width; j++)
                    {
                        // With a soft mask each pixel also passes its mask byte; dim is given as
                        // -1 because pDimValue was already handed to BuildTempPalette.
                        up[j] = APDFGraphics.ProcessColor(up[j], (pSMaskData != null) ? pSMaskData[iOffset + j] : (byte)255,
                            arrPalette[arr[iOffsetX + arrCalcOffsetY[j]]], pBlend, -1);
                    }
                }
            }
        }

        /// <summary>
        ///Draws an 8-bit image masked rotated 90 degrees
        /// </summary>
        protected unsafe void Loop90_Mask_8Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Reversed row walk as in Loop90_Mask_1Bit_NN, but offsets stay in bytes since each
            // source pixel is one palette index.
            var iY = width - 1 - offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetY[i] = (int)(iY-- * yScale) * m_iStride;
            }
            var arr = m_oData;

            for (int i = height - 1; i >= 0; i--)
            {
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                var iOffsetX = (int)(i * xScale + offsetX);

                for (int j = 0; j < width; j++)
                {
                    // Mask output ignores opacity, blend mode, soft mask and dim; only the palette
                    // colour and the current pixel go to ProcessMask.
                    up[j] = APDFGraphics.ProcessMask(up[j],
                        m_oPaletteEntries[arr[iOffsetX + arrCalcOffsetY[j]]]);
                }
            }
        }

        /// <summary>
        /// Draws a 24-bit image rotated 90 degrees
        /// </summary>
        protected unsafe void Loop90_24Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Kept as int because it is shifted into the top byte further down.
            int bOpacity = pPDFGraphics.FillOpacity;

            // As in Loop90_8Bit_NN, an image flagged SMask makes the graphics-state soft mask
            // count as absent.
            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;

            var iY = width - 1 - offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetY[i] = (int)(iY-- * yScale) * m_iStride;
            }
            var arr = m_oData;

            // Plain copy path; unlike the palette-based methods, this test does not look at
            // m_eTransparencyFlags.
            if (bOpacity == 255 && eBlendMode == 0 && pDimValue == -1 && pSMaskData == null)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    // Three bytes per source pixel, so the sampled column is multiplied by 3 to
                    // get its byte offset within the row.
                    var iOffsetX = (int)(i * xScale + offsetX) * 3;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        // Packs the three source bytes into an opaque int with byte 0 lowest:
                        // bytes 0x10, 0x20, 0x30 become 0xFF302010.
                        up[j] = unchecked((int)0xFF000000) | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset];
                    }
                }
                return;
            }

            // Moves fill opacity into the top byte, e.g. 128 becomes 0x80000000; both remaining
            // paths use it as the alpha of every source pixel.
            bOpacity <<= 24;
            // Opacity or blend mode differs from the plain case but there is no dim and no soft
            // mask, so the three-argument ProcessColor is enough.
            if (pDimValue == -1 && pSMaskData == null)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 3;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        up[j] = APDFGraphics.ProcessColor(up[j], (int)(bOpacity | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset]),
                            eBlendMode);
                    }
                }
                return;
            }

            // Blindly process everything
            for (var i = height - 1; i >= 0; i--)
            {
                // General path for dim, a soft mask or both; with no soft mask the mask byte is
                // 255, and pDimValue goes straight to ProcessColor since no palette is built here.
                var iOffset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                var iOffsetX = (int)(i * xScale + offsetX) * 3;

                for (var j = 0; j < width; j++)
                {
                    int iOffset2 = iOffsetX + arrCalcOffsetY[j];
                    up[j] = APDFGraphics.ProcessColor(up[j], (pSMaskData != null) ? pSMaskData[iOffset + j] : (byte)255,
                        (int)(bOpacity | (((arr[iOffset2 + 2] << 8) | arr[iOffset2 + 1]) << 8) |
                                  arr[iOffset2]), eBlendMode, pDimValue);
                }
            }
        }

        /// <summary>
        /// Draws a 32-bit image rotated 90 degrees
        /// </summary>
        protected unsafe void Loop90_32Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Kept as int because the later paths shift it by 16.
            int bOpacity = pPDFGraphics.FillOpacity;

            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var eBlendMode = pPDFGraphics.BlendMode;

            var iY = width - 1 - offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetY[i] = (int)(iY-- * yScale) * m_iStride;
            }

            var arr = m_oData;

            int j;
            // Plain path: source pixels whose alpha byte is 255 are copied as opaque; any other
            // pixel goes to ProcessColor with all four bytes packed and byte 3 on top.
            if (bOpacity == 255 && eBlendMode == 0 && pDimValue == -1 && pSMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    // Four bytes per source pixel; byte 3 is the alpha byte tested below.
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (j = 0; j < width; j++)
                    {
                        var iOffset = iOffsetX + arrCalcOffsetY[j];
                        if (arr[iOffset + 3] == 255)
                        {
                            // Opaque source: alpha forced to 0xFF and the other three bytes packed
                            // as in the 24-bit path; multiplying by 256 equals shifting by 8.
                            up[j] = unchecked((int)0xFF000000) | ((arr[iOffset + 2] * 256) | arr[iOffset + 1]) * 256 | arr[iOffset];
                        }
                        else
                        {
                            up[j] = APDFGraphics.ProcessColor(up[j], ((((arr[iOffset + 3] << 8) | arr[iOffset + 2]) << 8) | arr[iOffset + 1]) << 8 | arr[iOffset], eBlendMode);
                        }
                    }
                }
                return;
            }

            if (pDimValue == -1 && pSMaskData == null)
            {
                // Shifted by 16, not 24: 255 becomes 16711680 (0xFF0000), which serves as an exact
                // test for full opacity and as a factor whose product with a source alpha lands in
                // the top byte.
                bOpacity <<= 16;
                for (var i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (j = 0; j < width; j++)
                    {
                        var iOffset = iOffsetX + arrCalcOffsetY[j];
                        if (bOpacity == 16711680) // 255 masked opacity, only care about the alpha channel
                        {
                            up[j] = APDFGraphics.ProcessColor(up[j], (((((arr[iOffset + 3] << 8) | arr[iOffset + 2]) << 8) | arr[iOffset + 1]) << 8) | arr[iOffset], eBlendMode);
                        }
                        else if (arr[iOffset + 3] == 255)
                        {
                            // Opaque source: one more 8-bit shift puts fill opacity in the top
                            // byte, e.g. 128 << 16 << 8 = 0x80000000.
                            up[j] = APDFGraphics.ProcessColor(up[j], (bOpacity << 8) | ((arr[iOffset + 2] * 256) | arr[iOffset + 1]) * 256 | arr[iOffset], eBlendMode);
                        }
                        else
                        {
                            // Partly transparent source: source alpha times the shifted opacity,
                            // masked to the top byte, leaves floor(alpha * opacity / 256). E.g.
                            // 128 * 128 = 16384, shifted gives 0x40000000, alpha 64.
                            up[j] = APDFGraphics.ProcessColor(up[j], (int)((arr[iOffset + 3] * bOpacity) & 0xFF000000) | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset], eBlendMode);
                        }
                    }
                }
                return;
            }
            // image opacity = 255 and no smask, but we have a dim
            else if (bOpacity == 255 && pSMaskData == null)
            {
                // Reached only when dim is not -1, because the previous branch took every case
                // with no dim and no soft mask; bOpacity is still unshifted because only that
                // branch shifted it.
                for (var i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        // Source alpha is passed unchanged, with mask byte 255 and the dim value.
                        up[j] = APDFGraphics.ProcessColor(up[j],
                            (byte)(255),
                            (int)(((((arr[iOffset + 3] << 8) | arr[iOffset + 2]) << 8) | arr[iOffset + 1]) << 8 | arr[iOffset]),
                            eBlendMode, pDimValue);
                    }
                }
                return;
            }
           
            // Remaining cases: a soft mask is present, or dim is set with fill opacity below 255.
            bOpacity <<= 16;
            int iOffsetMask;
            // Blindly process everything
            for (var i = height - 1; i >= 0; i--)
            {
                // Soft-mask row start in background coordinates, as in Loop90_8Bit_NN.
                iOffsetMask = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                var iOffsetX = (int)(i * xScale + offsetX) * 4;
  
                for (j = 0; j < width; j++)
                {
                    var iOffset = iOffsetX + arrCalcOffsetY[j];
                    // Alpha is scaled by fill opacity for every pixel here, e.g. source alpha 200
                    // at opacity 128 gives 25600 / 256 = 100.
                    up[j] = APDFGraphics.ProcessColor(up[j], (pSMaskData != null) ? pSMaskData[iOffsetMask + j] : (byte)255, (int)((arr[iOffset + 3] * bOpacity) & 0xFF000000) | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset], eBlendMode, pDimValue);
                }
            }
        }

        #region FLIP 90

        /// <summary>
        /// Draws a 1 bit image rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_1Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Fill opacity as a byte, passed unchanged to BuildTempPalette.
            byte bOpacity = pPDFGraphics.FillOpacity;
            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;

            // Flipped variant: column j samples source row offsetY + j, counting upward; with
            // offsetY 0, width 4 and scales of 1 the rows are 0, 1, 2, 3, so destination (i, j)
            // reads source (j, i).
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                // Bit offset of each row start, computed as in Loop90_Mask_1Bit_NN.
                arrCalcOffsetY[i] = (int)(iY++ * yScale) * m_iStride << 3;
            }
            var iColor0 = m_oPaletteEntries[0];
            var iColor1 = m_oPaletteEntries[1];
            var arr = m_oData;


            // Plain copy writes palette entry 0 or 1 directly, with the same
            // most-significant-first bit test as the other 1-bit methods.
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                    var iOffsetX = (int)(i * xScale + offsetX);

                    for (int j = 0; j < width; j++)
                    {
                        var iBitOffset = iOffsetX + arrCalcOffsetY[j];
                        up[j] = (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1;
                    }
                }
                return;
            }

            // Entries 0 and 1 are now taken from the palette built with opacity and dim, replacing
            // the raw entries read above.
            var arrPalette = BuildTempPalette(bOpacity, pDimValue);

            iColor0 = arrPalette[0];
            iColor1 = arrPalette[1];

            // Blindly process everything
            for (var j = height - 1; j >= 0; j--)
            {
                // Soft-mask row start; in this loop j is the destination row and i the column, the
                // reverse of the plain path above.
                int iOffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + j * stride);

                var iOffsetX = (int)(j * xScale + offsetX);

                for (var i = 0; i < width; i++)
                {
                    var iBitOffset = iOffsetX + arrCalcOffsetY[i];
                    // The soft-mask test is made per pixel; with a mask, dim is -1 because it
                    // already went into the palette.
                    if (pSMaskData == null)
                    {
                        // get the input color for the pixel
                        up[i] = APDFGraphics.ProcessColor(up[i],
                            (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1,
                            pBlend);
                    }
                    else
                    {
                        up[i] = APDFGraphics.ProcessColor(up[i],
                            (pSMaskData != null) ? pSMaskData[iOffset + i] : (byte)255,
                            (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1,
                            pBlend, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1 bit image masked rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_Mask_1Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Upward row walk as in Loop90Flip_1Bit_NN; the mask output ignores opacity, blend
            // mode, soft mask and dim.
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int j = 0; j < width; j++)
            {
                arrCalcOffsetY[j] = (int)(iY++ * yScale) * m_iStride << 3;
            }
            var iColor0 = m_oPaletteEntries[0];
            var iColor1 = m_oPaletteEntries[1];
            var arr = m_oData;

            for (int i = height - 1; i >= 0; i--)
            {
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                var iOffsetX = (int)(i * xScale + offsetX);

                for (int j = 0; j < width; j++)
                {
                    var iBitOffset = iOffsetX + arrCalcOffsetY[j];
                    // Clear bit selects entry 0, set bit entry 1; ProcessMask's result replaces
                    // the destination pixel.
                    up[j] = APDFGraphics.ProcessMask(up[j],
                        (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1);
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit image rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_8Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            var bOpacity = pPDFGraphics.FillOpacity;

            // An image flagged SMask makes the graphics-state soft mask count as absent.
            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;
            // Upward row walk: column j samples source row offsetY + j.
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];

            int j;
            for (j = 0; j < width; j++)
            {
                arrCalcOffsetY[j] = (int)(iY++ * yScale) * m_iStride;
            }
            var arr = m_oData;

            int i;
            // Simply blit the colors - No luma transform, no dimming, no opacity
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null &&
                m_eTransparencyFlags == MaskType.None)
            {
                for (i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX);

                    for (j = 0; j < width; j++)
                    {
                        up[j] = m_oPaletteEntries[arr[iOffsetX + arrCalcOffsetY[j]]];
                    }
                }
                return;
            }

            // Build color palette
            int[] arrPalette = BuildTempPalette(bOpacity, pDimValue);

            for (i = height - 1; i >= 0; i--)
            {
                // Soft-mask row start in background coordinates, as in Loop90_8Bit_NN.
                var iOffset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                // Blindly process everything
                var iOffsetX = (int)(i * xScale + offsetX);

                // The soft-mask test is made once per row; with a mask, dim is -1 because
                // pDimValue went into the palette.
                if (pSMaskData == null)
                {
                    for (j = 0; j < width; j++)
                    {
                        up[j] = APDFGraphics.ProcessColor(up[j], arrPalette[arr[iOffsetX + arrCalcOffsetY[j]]], pBlend);
                    }
                }
                else
                {
                    for (j = 0; j < width; j++)
                    {
                        up[j] = APDFGraphics.ProcessColor(up[j], (pSMaskData != null) ? pSMaskData[iOffset + j] : (byte)255,
                            arrPalette[arr[iOffsetX + arrCalcOffsetY[j]]], pBlend, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit image masked rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_Mask_8Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Upward row walk with byte offsets; each source byte is a palette index sent to
            // ProcessMask.
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int j = 0; j < width; j++)
            {
                arrCalcOffsetY[j] = (int)(iY++ * yScale) * m_iStride;
            }

            var arr = m_oData;

            for (int i = height - 1; i >= 0; i--)
            {
                var up = (int*)((byte*)bmpData.Scan0 + i * stride);

                var iOffsetX = (int)(i * xScale + offsetX);

                for (int j = 0; j < width; j++)
                {
                    up[j] = APDFGraphics.ProcessMask(up[j],
                        m_oPaletteEntries[arr[iOffsetX + arrCalcOffsetY[j]]]);
                }
            }
        }

        /// <summary>
        /// Draws an 24-bit image rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_24Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Kept as int because it is shifted into the top byte on the non-plain paths.
            int bOpacity = pPDFGraphics.FillOpacity;

            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetY[i] = (int)(iY++ * yScale) * m_iStride;
            }
            var arr = m_oData;

            // Simply blit the colors - No luma transform, no dimming, no opacity
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    // Three bytes per source pixel, packed with byte 0 lowest as in
                    // Loop90_24Bit_NN.
                    var iOffsetX = (int)(i * xScale + offsetX) * 3;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        up[j] = unchecked((int)0xFF000000) | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset];
                    }
                }
                return;
            }

            if (pDimValue == -1 && pSMaskData == null)
            {
                // Opacity is moved into the top byte only on this path; the general path shifts it
                // separately, so exactly one shift applies whichever path runs.
                bOpacity <<= 24;
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 3;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        up[j] = APDFGraphics.ProcessColor(up[j],
                            (int)(bOpacity | (((arr[iOffset + 2] << 8) | arr[iOffset + 1]) << 8) | arr[iOffset]),
                            pBlend);
                    }
                }
                return;
            }

            // Blindly process everything
            bOpacity <<= 24;
            // Here j counts destination rows and i columns; the soft-mask index uses background
            // coordinates as in Loop90_24Bit_NN.
            for (var j = height - 1; j >= 0; j--)
            {
                var iOffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + j * stride);
                var iOffsetX = (int)(j * xScale + offsetX) * 3;

                for (var i = 0; i < width; i++)
                {
                    int iOffset2 = iOffsetX + arrCalcOffsetY[i];
                    // With no soft mask the mask byte is 255; dim goes straight to ProcessColor
                    // since no palette is built.
                    up[i] = APDFGraphics.ProcessColor(up[i], (pSMaskData != null) ? pSMaskData[iOffset + i] : (byte)255,
                        (int)(bOpacity | (((arr[iOffset2 + 2] << 8) | arr[iOffset2 + 1]) << 8) | arr[iOffset2]),
                        pBlend, pDimValue);
                }
            }
        }

        /// <summary>
        /// Draws an 32-bit image rotated 90 degrees and flipped
        /// </summary>
        protected unsafe void Loop90Flip_32Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, int pDimValue,
            float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            // Kept as int because the later paths shift it by 16.
            int bOpacity = pPDFGraphics.FillOpacity;

            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;
            var iY = offsetY;

            var arrCalcOffsetY = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetY[i] = (int)(iY++ * yScale) * m_iStride;
            }

            var arrData = m_oData;

            // Simply blit the colors - No luma transform, no dimming, no opacity
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];
                        // Opaque source pixels are copied with alpha 0xFF; others go to
                        // ProcessColor with byte 3 as the top byte.
                        if (arrData[iOffset + 3] == 255)
                        {
                            up[j] = unchecked((int)0xFF000000) | ((arrData[iOffset + 2] * 256) | arrData[iOffset + 1]) * 256 | arrData[iOffset];
                        }
                        else
                        {
                            up[j] = APDFGraphics.ProcessColor(up[j],
                                ((((arrData[iOffset + 3] << 8) | arrData[iOffset + 2]) << 8) | arrData[iOffset + 1]) << 8 | arrData[iOffset], pBlend);
                        }
                    }
                }
                return;
            }

            if (pDimValue == -1 && pSMaskData == null)
            {
                // 255 becomes 16711680 (0xFF0000), used both as the full-opacity test and as the
                // alpha scaling factor.
                bOpacity <<= 16;
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];

                        if (bOpacity == 16711680) // 255 masked opacity, only care about the alpha channel
                        {
                            up[j] = APDFGraphics.ProcessColor(up[j],
                                (((((arrData[iOffset + 3] << 8) | arrData[iOffset + 2]) << 8) | arrData[iOffset + 1]) << 8) | arrData[iOffset], pBlend);
                        }
                        else if (arrData[iOffset + 3] == 255)
                        {
                            // Opaque source: fill opacity moved to the top byte, e.g. 128 gives
                            // alpha 0x80.
                            up[j] = APDFGraphics.ProcessColor(up[j],
                                (int)(bOpacity << 8) |
                                        ((arrData[iOffset + 2] * 256) | arrData[iOffset + 1]) * 256 | arrData[iOffset], pBlend);
                        }
                        else
                        {
                            // Partly transparent source: alpha becomes floor(source alpha *
                            // opacity / 256), e.g. 128 and 128 give 64.
                            up[j] = APDFGraphics.ProcessColor(up[j],
                                (int)((arrData[iOffset + 3] * bOpacity) & 0xFF000000) |
                                        (((arrData[iOffset + 2] << 8) | arrData[iOffset + 1]) << 8) | arrData[iOffset], pBlend);
                        }
                    }
                }
                return;
            }

            // Handle 255 case without a smask, with dim
            if (bOpacity == 255 && pSMaskData == null)
            {
                // Reached only when dim is set, since the previous branch took all no-dim, no-mask
                // cases; bOpacity is still unshifted here.
                for (int i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)pBmpData.Scan0 + i * stride);
                    var iOffsetX = (int)(i * xScale + offsetX) * 4;

                    for (int j = 0; j < width; j++)
                    {
                        int iOffset = iOffsetX + arrCalcOffsetY[j];

                        up[j] = APDFGraphics.ProcessColor(up[j],
                            (byte)(255),
                            ((((arrData[iOffset + 3] << 8) | arrData[iOffset + 2]) << 8) | arrData[iOffset + 1]) << 8 | arrData[iOffset],
                            pBlend, pDimValue);
                    }
                }
                return;
            }

            // Remaining cases: a soft mask, or dim with opacity below 255; alpha is scaled for
            // every pixel, e.g. 200 at opacity 128 gives 100.
            bOpacity <<= 16;
            // Blindly process everything
            for (var j = height - 1; j >= 0; j--)
            {
                // Soft-mask row start; j is the destination row and i the column in this loop.
                var iOffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)pBmpData.Scan0 + j * stride);
                var iOffsetX = (int)(j * xScale + offsetX) * 4;
                int iOffset2;
  
                for (var i = 0; i < width; i++)
                {
                    iOffset2 = iOffsetX + arrCalcOffsetY[i];
                    up[i] = APDFGraphics.ProcessColor(up[i],
                        (pSMaskData != null) ? pSMaskData[iOffset + i] : (byte)255,
                        (int)((arrData[iOffset2 + 3] * bOpacity) & 0xFF000000) | (((arrData[iOffset2 + 2] << 8) | arrData[iOffset2 + 1]) << 8) | arrData[iOffset2],
                        pBlend, pDimValue);
                }
            }
        }
        #endregion flip 90

        #region ROT 180

        /// <summary>
        /// Draws a 1 bit image rotated 180 degrees
        /// </summary>
        protected unsafe void Loop180_1Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue,
            float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Fill opacity as a byte, passed unchanged to BuildTempPalette.
            var bOpacity = pPDFGraphics.FillOpacity;

            var pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var pBlend = pPDFGraphics.BlendMode;
            // Horizontal reversal: column i samples source column width - 1 - offsetX - i; with
            // width 4, offsetX 0 and xScale 1 the table is 3, 2, 1, 0. For 1-bit data a column is
            // also its bit index, so no shift is applied.
            var iX = width - 1 - offsetX;

            var arrCalcOffsetX = new Int32[width];
            for (var i = 0; i < width; i++)
            {
                arrCalcOffsetX[i] = (int)(iX-- * xScale);
            }
            // Counts sampled source rows upward while destination rows run down from height - 1,
            // so the bottom row reads source row offsetY; with the reversed columns this turns the
            // image 180 degrees, and it depends on the bottom-up loop order.
            var y = 0;

            var iColor0 = m_oPaletteEntries[0];
            var iColor1 = m_oPaletteEntries[1];
            var arr = m_oData;

            int iBitOffset;
            // Simply blit the colors - No luma transform, no dimming, no opacity
            if (bOpacity == 255 && pBlend == 0 && pDimValue == -1 && pSMaskData == null &&
                m_eTransparencyFlags == MaskType.None)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    var up = (int*)((byte*)bmpData.Scan0 + i * stride);
                    // Row start in bits: (int)(offsetY + y * yScale) rows of m_iStride bytes,
                    // times 8. E.g. offsetY 0.5, y 3, yScale 2 gives row 6.
                    var iOffsetY = (int)(offsetY + y++ * yScale) * m_iStride << 3;

                    for (var j = 0; j < width; j++)
                    {
                        iBitOffset = iOffsetY + arrCalcOffsetX[j];
                        up[j] = (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1;
                    }
                }
                return;
            }

            // Entries 0 and 1 are replaced by the palette built with opacity and dim; y is still 0
            // because the plain path returns before using it.
            var arrPalette = BuildTempPalette(bOpacity, pDimValue);

            iColor0 = arrPalette[0];
            iColor1 = arrPalette[1];
            int iOffset;
            // Blindly process everything
            for (var j = height - 1; j >= 0; j--)
            {
                // Soft-mask row start in background coordinates; j is the destination row and i
                // the column here.
                iOffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                var up = (int*)((byte*)bmpData.Scan0 + j * stride);
                var iOffsetY = (int)(offsetY + y++ * yScale) * m_iStride << 3;

                for (var i = 0; i < width; i++)
                {
                    iBitOffset = iOffsetY + arrCalcOffsetX[i];
                    // The soft-mask test is made per pixel; with a mask, dim is -1 because it went
                    // into the palette.
                    if (pSMaskData == null)
                    {
                        // get the input color for the pixel
                        up[i] = APDFGraphics.ProcessColor(up[i],
                            (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1,
                            pBlend);
                    }
                    else
                    {
                        up[i] = APDFGraphics.ProcessColor(up[i],
                            (pSMaskData != null) ? pSMaskData[iOffset + i] : (byte)255,
                            (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1,
                            pBlend, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1 bit image masked rotated 180 degrees
        /// </summary>
        protected unsafe void Loop180_Mask_1Bit_NN(
            APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Reversed column table as in Loop180_1Bit_NN; the mask output ignores opacity, blend
            // mode, soft mask and dim.
            var iX = width - 1 - offsetX;

            var arrCalcOffsetX = new Int32[width];
            for (int i = 0; i < width; i++)
            {
                arrCalcOffsetX[i] = (int)(iX-- * xScale);
            }
            // Source row counter that rises as destination rows fall, giving the vertical half of
            // the 180 degree turn.
            var y = 0;

            var iColor0 = m_oPaletteEntries[0];
            var iColor1 = m_oPaletteEntries[1];
            var arr = m_oData;

            for (var j = height - 1; j >= 0; j--)
            {
                var up = (int*)((byte*)bmpData.Scan0 + j * stride);
                var iOffsetY = (int)(offsetY + y++ * yScale) * m_iStride << 3;

                for (var i = 0; i < width; i++)
                {
                    var iBitOffset = iOffsetY + arrCalcOffsetX[i];
                    // Clear bit selects entry 0, set bit entry 1; ProcessMask's result replaces
                    // the destination pixel.
                    up[i] = APDFGraphics.ProcessMask(up[i],
                    (arr[iBitOffset >> 3] & (1 << (~iBitOffset & 7))) == 0 ? iColor0 : iColor1);
                }
            }
        }
  
        #endregion
        #endregion
    }
}
