/*
 * Bilinearly resamples a source image held in m_oData (1, 8, 24 or 32 bits per pixel) into the
 * 32-bit rows of a destination BitmapData. The LoopOther methods map each destination pixel
 * through a six-value affine matrix and skip pixels that land outside the source. The Loop0
 * methods use separate x and y scales and precompute per-column source indices and weights; they
 * do no bounds test. Colour for 1-bit data comes from the cached alias palette, which these loops
 * read but do not build. Colour for 8-bit data comes from BuildTempPalette. Each pixel is written
 * directly, composited with the existing pixel through ProcessColor, or composited with a
 * soft-mask byte as well.
 */
using System;
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Clears the alias palette cache. With the palette null, the cache test in
        /// BuildAliasPalette cannot pass, so the next call rebuilds the palette for whatever alpha
        /// and dim parameters it is given.
        /// </summary>
        internal override void ResetAliasPalette()
        {
            m_iAlaisPaletteLastAlpha = -1;
            m_oAlaisPaletteLastDimParams = new DimParams();
            m_oAlaisPalette = null;
        }

        /// <summary>
        /// Builds a 101-entry ramp from palette entry 0 to palette entry 1 for 1-bit images. The
        /// 1-bit loops index it with (int)(coverage * 100), where coverage is the bilinear share of
        /// set bits in the range 0 to 1. The result is cached against the alpha and dim parameters
        /// that produced it.
        /// </summary>
        private void BuildAliasPalette(int pAlpha, DimParams pDimParams)
        {
            // Reuses the existing ramp only when it exists and both the alpha and the dim
            // parameters match the ones it was built with.
            if (m_oAlaisPalette != null &&
                pAlpha == m_iAlaisPaletteLastAlpha &&
                pDimParams.Equals(m_oAlaisPaletteLastDimParams))
                return;

            int i;
            // With 100 steps there are entries 0 through 100, so a coverage of exactly 1.0 gives
            // index 100 and stays in range.
            int iSteps = 100;
            int[] iaPalatte = new int[iSteps + 1];
            byte b0, b1, b2, b3, b4, b5, b6, b7;
            int iDifA, iDifR, iDifG, iDifB;

            //Initial palatte
            iaPalatte[0] = i = APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[0], pAlpha, pDimParams);
            // Splits the processed start colour into its four bytes. b3 is the low byte and b0 is
            // the top byte.
            b3 = (byte)(i & 0xFF);
            b2 = (byte)((i >>= 8) & 0xFF);
            b1 = (byte)((i >>= 8) & 0xFF);
            b0 = (byte)(i >> 8);

            // The end colour fills entries 98, 99 and 100. Any coverage of 0.98 or more, such as
            // 0.985 giving index 98, therefore maps exactly to the second colour.
            iaPalatte[iSteps] = i = APDFGraphics.ProcessColorAlphaGray(m_oPaletteEntries[1], pAlpha, pDimParams);
            iaPalatte[iSteps - 1] = i;
            iaPalatte[iSteps - 2] = i;
            // Splits the end colour with a different letter order: b6 is the low byte, then b5 and
            // b4, and b7 is the top byte.
            b6 = (byte)(i & 0xFF);
            b5 = (byte)((i >>= 8) & 0xFF);
            b4 = (byte)((i >>= 8) & 0xFF);
            b7 = (byte)(i >> 8);

            // Each difference subtracts the same byte lane of the two colours: low (b6-b3), second
            // (b5-b2), third (b4-b1) and top (b7-b0). The loop below adds each difference to the
            // start byte of the same lane.
            iDifA = b6 - b3;
            iDifR = b5 - b2;
            iDifG = b4 - b1;
            iDifB = b7 - b0;

            // Fills entries 1 to 97 by linear interpolation at x/100, truncating each channel. For
            // example, at x = 50 a top byte going from 255 to 0 becomes (int)(255 - 127.5) = 127.
            for (int x = 1; x < iSteps - 2; ++x)
            {
                float fPos = (float)x / (float)iSteps;
                int iA = (int)(b0 + (iDifB * fPos));
                int iR = (int)(b1 + (iDifG * fPos));
                int iG = (int)(b2 + (iDifR * fPos));
                int iB = (int)(b3 + (iDifA * fPos));
                // Repacks the four bytes, with iA as the top byte and iB as the low byte, into the
                // order they were unpacked from.
                iaPalatte[x] = (((((iA << 8) | iR) << 8) | iG) << 8) | iB;
            }

            // The ramp and both cache keys are stored together, so the next call with the same
            // inputs returns at the first test.
            m_oAlaisPalette = iaPalatte;
            m_iAlaisPaletteLastAlpha = pAlpha;
            m_oAlaisPaletteLastDimParams = pDimParams;
        }

        /// <summary>
        /// Resamples a 1-bit image through the affine matrix cm. Each destination pixel's coverage
        /// picks an entry of the alias palette, which must already be built.
        /// </summary>
        protected unsafe void LoopOther_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            byte iAlpha = pPDFGraphics.FillOpacity;
            // When the transparency flag is SMask, the graphics' soft-mask bytes are not used
            // here, so the Full path is not taken.
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            // The mask is laid out row by row over the background rectangle, so its row length is
            // that rectangle's width. Rows and columns are offset by the bitmap rectangle's
            // position inside it.
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            // Simple writes opaque palette colours directly. Mid composites with the existing
            // pixel for opacity, blend mode or transparency. Full also applies the per-pixel mask
            // byte; dimming is already in the alias palette.
            if (baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            float xPhase, yPhase;
            float xWeight, yWeight, gray;
            float xPos1, yPos1;
            int x1, yPtr;
            int xPos0, yPos0;

            int* pScanLine;
            byte[] baData = m_oData;

            float m0 = cm[0];
            float m1 = cm[1];
            float m2 = cm[2];
            float m3 = cm[3];
            float m4 = cm[4];
            float m5 = cm[5];

            // Rows are walked from the last to the first. Each row computes its own scanline
            // pointer and mask offset, so nothing carries over between rows.
            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                // Points at the start of destination row yIndex, using the destination stride in
                // bytes and treating each pixel as one 32-bit int.
                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                yPhase = offsetY + yIndex;
                // Starts one below offsetX because xPhase is incremented before it is first used,
                // so the first column samples at offsetX.
                xPhase = offsetX - 1;

                // The parts of the mapping that depend only on the row are computed once per row.
                // Source x is m0*x + m2*y + m4 and source y is m1*x + m3*y + m5.
                float ym2ponm4 = m2 * yPhase + m4;
                float ym3ponm5 = m3 * yPhase + m5;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    xPhase += 1;

                    // The integer part is kept in xPos0 and the exact position in xPos1. Because
                    // the test below rejects negative positions, truncation here equals flooring.
                    xPos0 = (int)(xPos1 = m0 * xPhase + ym2ponm4);
                    yPos0 = (int)(yPos1 = m1 * xPhase + ym3ponm5);


                    // Destination pixels that map outside the source are skipped and keep their
                    // existing colour.
                    if (xPos1 >= 0 && yPos1 >= 0 && xPos1 < m_iWidth && yPos1 < m_iHeight)
                    {
                        // The lower neighbour row is clamped to the same row at the bottom edge.
                        // Its weight then samples the same row, so the edge does not bleed or go
                        // out of range.
                        yPtr = yPos0 + 1;

                        if (yPtr == m_iHeight)
                        {
                            yPtr = yPos0;
                        }

                        // yWeight is the fractional share of the lower row. gray is the share of
                        // the upper row, and the two sum to 1.
                        yWeight = yPos1 - yPos0;
                        gray = 1f - yWeight;

                        // Row numbers become byte offsets into m_oData using the source stride.
                        yPos0 *= m_iStride;
                        yPtr *= m_iStride;

                        x1 = xPos0 + 1;

                        if (x1 == m_iWidth)
                        {
                            x1 = xPos0;
                        }

                        xWeight = xPos1 - xPos0;
                        float gray2 = 1f - xWeight;

                        // Bits are stored most significant first: ~x & 7 equals 7 - (x % 8). For
                        // example, x = 10 gives mask 0x20 in byte 1, and x = 0 gives 0x80.
                        int iBit0 = 1 << (~xPos0 & 0x7);
                        int iBit1 = 1 << (~x1 & 0x7);
                        xPos0 >>= 3;
                        x1 >>= 3;

                        // Coverage is the sum of the bilinear weights of the neighbours whose bit
                        // is set. For example, with xWeight 0.25 and yWeight 0.5 and only the
                        // top-left bit set, the result is 0.75 * 0.5 = 0.375, which selects
                        // palette entry 37.
                        float pixel = (((baData[yPos0 + xPos0] & iBit0) == 0) ? 0 : gray2 * gray) +
                                       (((baData[yPtr + xPos0] & iBit0) == 0) ? 0 : gray2 * yWeight) +
                                       (((baData[yPos0 + x1] & iBit1) == 0) ? 0 : xWeight * gray) +
                                       (((baData[yPtr + x1] & iBit1) == 0) ? 0 : xWeight * yWeight);

                        switch (eColor)
                        {
                            case ColorType.Simple:
                                // Copies the ramp entry directly. This path is taken only with
                                // full opacity, no blend mode, no transparency flags and no mask.
                                pScanLine[xIndex] = m_oAlaisPalette[(int)(pixel * 100)];
                                break;
                            case ColorType.Mid:
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                                                              m_oAlaisPalette[(int)(pixel * 100)], eBlendMode);
                                break;
                            case ColorType.Full:
                                // Adds the soft-mask byte for this destination pixel. Dimming is
                                // already in the alias palette, so DimParams.None is passed.
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                       (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                       m_oAlaisPalette[(int)(pixel * 100)], eBlendMode, DimParams.None);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resamples an 8-bit indexed image through the affine matrix cm. It looks up four palette
        /// colours and blends them channel by channel with integer weights.
        /// </summary>
        protected unsafe void LoopOther_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            byte iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            if (baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            // The temporary palette is built with the fill opacity and the dim parameters. That is
            // why the Full path below passes DimParams.None.
            int[] iaPalette = BuildTempPalette(iAlpha, pDimParams);

            float xPhase, yPhase;
            float xWeight, yWeight;
            float xPos1, yPos1;
            int x1, yPtr;
            int xPos0, yPos0;

            int* pScanLine;
            byte[] baData = m_oData;

            float m0 = cm[0];
            float m1 = cm[1];
            float m2 = cm[2];
            float m3 = cm[3];
            float m4 = cm[4];
            float m5 = cm[5];

            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                yPhase = offsetY + yIndex;
                xPhase = offsetX - 1;

                float ym2ponm4 = m2 * yPhase + m4;
                float ym3ponm5 = m3 * yPhase + m5;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    xPhase += 1;

                    xPos0 = (int)(xPos1 = m0 * xPhase + ym2ponm4);
                    yPos0 = (int)(yPos1 = m1 * xPhase + ym3ponm5);

                    if (xPos1 >= 0 && yPos1 >= 0 && xPos1 < m_iWidth && yPos1 < m_iHeight)
                    {
                        // Begin the interpolation processing
                        yPtr = yPos0 + 1;

                        if (yPtr == m_iHeight)
                        {
                            yPtr = yPos0;
                        }

                        x1 = xPos0 + 1;

                        if (x1 == m_iWidth)
                        {
                            x1 = xPos0;
                        }

                        // Fractions are scaled to sixteenths and truncated. For example, an x
                        // fraction of 0.3 gives 4.8, and its integer part 4 is the weight of
                        // column x1.
                        yWeight = (yPos1 - yPos0) * 16f;
                        xWeight = (xPos1 - xPos0) * 16f;

                        int wy0 = 16 - (int)yWeight;
                        int wy1 = 16 - wy0;
                        int wx0 = 16 - (int)xWeight;
                        int wx1 = 16 - wx0;
                        // The four products always sum to 256. For example, wx0 = 12, wx1 = 4 and
                        // wy0 = wy1 = 8 give 96, 96, 32 and 32. Each channel sum is therefore the
                        // colour times 256.
                        int m11 = wx0 * wy0;
                        int m12 = wx0 * wy1;
                        int m21 = wx1 * wy0;
                        int m22 = wx1 * wy1;

                        // Rows become byte offsets. The columns need no scaling because each 8-bit
                        // pixel is one byte.
                        yPos0 *= m_iStride;
                        yPtr *= m_iStride;

                        //Setup the four valies to be used for interpolation
                        int c00 = iaPalette[(int)baData[yPos0 + xPos0]];
                        int c01 = iaPalette[(int)baData[yPos0 + x1]];
                        int c10 = iaPalette[(int)baData[yPtr + xPos0]];
                        int c11 = iaPalette[(int)baData[yPtr + x1]];

                        // The blue sum is at most 255 * 256 = 0xFF00. Masking with 0xFF00 and
                        // shifting right by 8 divides by 256 and leaves blue in the low byte.
                        int B = (((c00 & 0xFF) * m11) + ((c10 & 0xFF) * m12) + ((c01 & 0xFF) * m21) + ((c11 & 0xFF) * m22) & 0xFF00) >> 8;
                        // Green is scaled in place at bits 8 to 15. The sum is at most 0xFF0000,
                        // and after the mask the shift by 8 returns it to the green byte.
                        int G = (((c00 & 0xFF00) * m11) + ((c10 & 0xFF00) * m12) + ((c01 & 0xFF00) * m21) + ((c11 & 0xFF00) * m22) & 0xFF0000) >> 8;
                        // The red sum can pass int.MaxValue and turn negative. Shifting and then
                        // masking with 0xFF0000 keeps only the byte that holds red divided by 256,
                        // so the sign does not reach the result.
                        int R = ((c00 & 0xFF0000) * m11) + ((c10 & 0xFF0000) * m12) + ((c01 & 0xFF0000) * m21) + ((c11 & 0xFF0000) * m22) >> 8 & 0xFF0000;

                        //Here we calculate the alpha separately so we can preserve the signs
                        int A = (((c00 >> 8 & 0xFF0000) * m11) + ((c10 >> 8 & 0xFF0000) * m12) + ((c01 >> 8 & 0xFF0000) * m21) + ((c11 >> 8 & 0xFF0000) * m22)) & unchecked((int)0xFF000000);

                        // The Simple path forces the alpha to 0xFF and ignores the interpolated A.
                        // The Mid and Full paths pass A on for compositing.
                        switch (eColor)
                        {
                            case ColorType.Simple:
                                pScanLine[xIndex] = unchecked((int)0xFF000000) | R | G | B;
                                break;
                            case ColorType.Mid:
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], A | R | G | B, eBlendMode);
                                break;
                            case ColorType.Full:
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                       (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                       A | R | G | B, eBlendMode, DimParams.None);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resamples a 24-bit image, three bytes per pixel, through the affine matrix cm. There is
        /// no palette, so dimming is applied by ProcessColor on the Full path.
        /// </summary>
        protected unsafe void LoopOther_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            int iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset = 0;
            ColorType eColor = ColorType.Simple;

            // Any dimming sends pixels down the Full path, because only that ProcessColor overload
            // takes the dim parameters.
            if (!pDimParams.IsNone || baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            // Moves the fill opacity into the top byte. For example, 128 becomes 0x80000000, which
            // is ORed into every composited pixel.
            iAlpha = iAlpha << (8 + 8 + 8);

            float xPhase, yPhase;
            float xWeight, yWeight;
            float xPos1, yPos1;
            int x1, yPtr;
            int xPos0, yPos0;

            int* pScanLine;
            byte[] baData = m_oData;

            float m0 = cm[0];
            float m1 = cm[1];
            float m2 = cm[2];
            float m3 = cm[3];
            float m4 = cm[4];
            float m5 = cm[5];

            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                yPhase = offsetY + yIndex;
                xPhase = offsetX - 1;

                float ym2ponm4 = m2 * yPhase + m4;
                float ym3ponm5 = m3 * yPhase + m5;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    xPhase += 1;

                    xPos0 = (int)(xPos1 = m0 * xPhase + ym2ponm4);
                    yPos0 = (int)(yPos1 = m1 * xPhase + ym3ponm5);

                    if (xPos1 >= 0 && yPos1 >= 0 && xPos1 < m_iWidth && yPos1 < m_iHeight)
                    {
                        // Begin the interpolation processing
                        yPtr = yPos0 + 1;

                        if (yPtr == m_iHeight)
                        {
                            yPtr = yPos0;
                        }

                        x1 = xPos0 + 1;

                        if (x1 == m_iWidth)
                        {
                            x1 = xPos0;
                        }

                        yWeight = (yPos1 - yPos0) * 16f;
                        xWeight = (xPos1 - xPos0) * 16f;

                        int wy0 = 16 - (int)yWeight;
                        int wy1 = 16 - wy0;
                        int wx0 = 16 - (int)xWeight;
                        int wx1 = 16 - wx0;
                        int m11 = wx0 * wy0;
                        int m12 = wx0 * wy1;
                        int m21 = wx1 * wy0;
                        int m22 = wx1 * wy1;

                        yPos0 *= m_iStride;
                        yPtr *= m_iStride;
                        // Pixel columns become byte offsets at three bytes per pixel. The source
                        // bytes are read as blue, green and red at offsets 0, 1 and 2.
                        xPos0 *= 3;
                        x1 *= 3;

                        int o00, o10, o01, o11;
                        // Blue: the weighted sum divided by 256 lands in the low byte. The four
                        // neighbour offsets are captured here for the green and red sums.
                        int B = (baData[o00 = yPos0 + xPos0] * m11 + baData[o10 = yPtr + xPos0] * m12 + baData[o01 = yPos0 + x1] * m21 + baData[o11 = yPtr + x1] * m22 & 0xFF00) >> 8;
                        // Green's sum divided by 256 already sits in bits 8 to 15, so masking
                        // alone places it.
                        int G = baData[o00 + 1] * m11 + baData[o10 + 1] * m12 + baData[o01 + 1] * m21 + baData[o11 + 1] * m22 & 0xFF00;
                        // Red's sum is masked to bits 8 to 15 and then multiplied by 256 to move
                        // it into bits 16 to 23.
                        int R = (baData[o00 + 2] * m11 + baData[o10 + 2] * m12 + baData[o01 + 2] * m21 + baData[o11 + 2] * m22 & 0xFF00) * 256;

                        switch (eColor)
                        {
                            case ColorType.Simple:
                                pScanLine[xIndex] = unchecked((int)0xFF000000) | R | G | B;
                                break;
                            case ColorType.Mid:
                                // The source has no alpha channel, so the only alpha given to
                                // ProcessColor is the fill opacity.
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], iAlpha | R | G | B, eBlendMode);
                                break;
                            case ColorType.Full:
                                // Full can be chosen for dimming alone with no mask. In that case
                                // an opaque mask byte of 255 is passed.
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                       (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                       iAlpha | R | G | B, eBlendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resamples a 32-bit image with its own alpha through the affine matrix cm. The
        /// interpolated alpha is combined with the fill opacity before compositing.
        /// </summary>
        protected unsafe void LoopOther_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            int iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            // Unlike the other formats, the Mid test here does not look at the transparency flags,
            // because the source alpha is handled per pixel below.
            if (!pDimParams.IsNone || baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None)
                eColor = ColorType.Mid;

            // Opacity is pre-scaled by 256 to match the weighted sums. For example, 255 becomes
            // 0xFF00, the value tested below for full opacity.
            iAlpha = iAlpha << 8;

            int* pScanLine;
            byte[] baData = m_oData;

            float xPhase, yPhase, xWeight, yWeight;
            float xPos1, yPos1;
            int xPos0, yPos0, xPtr, yPtr, A, R, G, B;
            float m0 = cm[0];
            float m1 = cm[1];
            float m2 = cm[2];
            float m3 = cm[3];
            float m4 = cm[4];
            float m5 = cm[5];

            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = (pBmpRect.Y + yIndex) * iMaskStride + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                yPhase = offsetY + yIndex;
                xPhase = offsetX - 1;

                float ym2ponm4 = m2 * yPhase + m4;
                float ym3ponm5 = m3 * yPhase + m5;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    xPhase += 1;

                    xPos0 = (int)(xPos1 = m0 * xPhase + ym2ponm4);
                    yPos0 = (int)(yPos1 = m1 * xPhase + ym3ponm5);

                    if (xPos1 >= 0 && yPos1 >= 0 && xPos1 < m_iWidth && yPos1 < m_iHeight)
                    {
                        // Begin the interpolation processing
                        yWeight = (yPos1 - yPos0) * 16;
                        yPtr = yPos0 + 1;

                        if (yPtr == m_iHeight)
                        {
                            yPtr = yPos0;
                        }

                        xWeight = (xPos1 - xPos0) * 16;
                        xPtr = xPos0 + 1;
                        if (xPtr == m_iWidth)
                        {
                            xPtr = xPos0;
                        }

                        // These are the same sixteenth-based weights as in the other formats, and
                        // they sum to 256. xM0 weights the top-left, xM1 the bottom-left, xM2 the
                        // top-right and xM3 the bottom-right neighbour.
                        int xM0 = (16 - (int)xWeight) * (16 - (int)yWeight);
                        int xM1 = (16 - (int)xWeight) * (int)yWeight;
                        int xM2 = (int)xWeight * (16 - (int)yWeight);
                        int xM3 = (int)xWeight * (int)yWeight;

                        yPos0 *= m_iStride;
                        yPtr *= m_iStride;
                        // Pixel columns become byte offsets at four bytes per pixel. Blue, green,
                        // red and alpha are read at offsets 0 to 3.
                        xPos0 *= 4;
                        xPtr *= 4;

                        int o00, o10, o01, o11;
                        B = (baData[o00 = yPos0 + xPos0] * xM0 + baData[o10 = yPtr + xPos0] * xM1 + baData[o01 = yPos0 + xPtr] * xM2 + baData[o11 = yPtr + xPtr] * xM3 & 0xFF00) >> 8;
                        G = baData[o00 + 1] * xM0 + baData[o10 + 1] * xM1 + baData[o01 + 1] * xM2 + baData[o11 + 1] * xM3 & 0xFF00;
                        R = (baData[o00 + 2] * xM0 + baData[o10 + 2] * xM1 + baData[o01 + 2] * xM2 + baData[o11 + 2] * xM3 & 0xFF00) * 256;

                        // A fill opacity of zero leaves every destination pixel unchanged.
                        if (iAlpha == 0)
                            continue;
                        else if (iAlpha == 0xFF00)
                        {
                            // At full opacity, the interpolated source alpha goes straight into
                            // the top byte.
                            A = (baData[o00 + 3] * xM0 + baData[o10 + 3] * xM1 + baData[o01 + 3] * xM2 + baData[o11 + 3] * xM3 & 0xFF00) << 16;
                        }
                        else
                        {
                            // Below full opacity, the interpolated alpha is kept as alpha * 256 so
                            // it can be tested and scaled.
                            A = baData[o00 + 3] * xM0 + baData[o10 + 3] * xM1 + baData[o01 + 3] * xM2 + baData[o11 + 3] * xM3 & 0xFF00;

                            if (A == 0)
                                continue;
                            else if (A == 0xff00)
                            {
                                // A fully opaque source pixel takes the fill opacity as its alpha.
                                // A fully transparent one was skipped just above.
                                A = iAlpha << 16;
                            }
                            else
                            {
                                // (a << 8) * (opacity << 8) puts (a * opacity) >> 8 in the top
                                // byte. For example, a = 128 and opacity = 128 give 0x40000000,
                                // which is alpha 64.
                                A = A * iAlpha & unchecked((int)0xff000000);
                            }
                        }

                        switch (eColor)
                        {
                            case ColorType.Simple:
                                // Even on the Simple path, a pixel whose combined alpha is below
                                // 0xFF is composited rather than overwritten.
                                if (A == unchecked((int)0xFF000000))
                                    pScanLine[xIndex] = unchecked((int)0xFF000000) | R | G | B;
                                else
                                    pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], A | R | G | B, eBlendMode);
                                break;
                            case ColorType.Mid:
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], A | R | G | B, eBlendMode);
                                break;
                            case ColorType.Full:
                                // The Full path also applies the mask byte and the dim parameters.
                                pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                                                              (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                                                              A | R | G | B, eBlendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }
        #region Bilinear interpolation
        /// <summary>
        /// Bilinear interpolation for 1 bit per pixel images
        /// </summary>
        protected unsafe void Loop0_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Resamples a 1-bit image with separate x and y scales and no bounds test, so every
            // sampled row and column must lie inside the source. Coverage selects an entry of the
            // alias palette, which must already be built.
            byte iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            if (baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            // Per-column tables are filled once and reused for every row: source column, right
            // neighbour and that neighbour's weight.
            int[] xIndexOffsets = new int[width];
            int[] xIndexOffsets1 = new int[width];
            float[] x0Weights = new float[width];

            int o0;
            float x0Weight, x1Weight, y0Weight, y1Weight, fTemp;
            int x0, x1, y0, y1, xPixelOffset0, xPixelOffset1;
            float pixel;

            int xStart = offsetX;
            for (int xI = 0; xI < width; xI++)
            {
                // Source x is (offsetX + xI) * xScale. For example, offsetX = 2, xI = 1 and xScale
                // = 1.5 give 4.5, so column 4 with weight 0.5 for column 5.
                fTemp = xStart++ * xScale;

                xIndexOffsets[xI] = o0 = (int)fTemp;
                xIndexOffsets1[xI] = o0 + 1;
                x0Weights[xI] = fTemp - o0;
            }

            int xI1 = width - 1; //to speedup next loop
            // Walks back from the right end, pointing each neighbour that falls at or past the
            // source width back at its own column with weight 0. It stops at the first column that
            // is in range, which relies on source columns not decreasing from left to right.
            while (xI1 > -1 && xIndexOffsets1[xI1] >= m_iWidth)
            {
                xIndexOffsets1[xI1] = xIndexOffsets[xI1];
                x0Weights[xI1] = 0;
                xI1--;
            }

            int* pScanLine;

            //Loop Height
            byte[] baData = m_oData;
            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                // Source y is offsetY plus yIndex * yScale. Only the neighbour row is clamped, at
                // the bottom edge.
                fTemp = offsetY + yIndex * yScale;
                y0 = (int)fTemp;
                y1 = y0 + 1;

                if (y1 == m_iHeight)
                    y1 = y0;

                // y1Weight is the fraction toward the next row, and y0Weight is the rest, so
                // together they sum to 1.
                y1Weight = fTemp - y0;
                y0Weight = 1f - y1Weight;

                y0 *= m_iStride;
                y1 *= m_iStride;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    x1Weight = x0Weights[xIndex];
                    x0Weight = 1f - x1Weight;
                    x0 = xIndexOffsets[xIndex];
                    x1 = xIndexOffsets1[xIndex];

                    // These are most-significant-first bit masks as in the affine 1-bit loop,
                    // computed before the columns become byte indices.
                    xPixelOffset0 = 1 << (~x0 & (7));
                    xPixelOffset1 = 1 << (~x1 & (7));
                    x0 >>= 3;
                    x1 >>= 3;

                    // Coverage between 0 and 1 is built from the weights of the set bits and
                    // selects one of the 101 ramp entries below.
                    pixel = (((baData[y0 + x0] & xPixelOffset0) == 0) ? 0 : x0Weight * y0Weight) +
                            (((baData[y1 + x0] & xPixelOffset0) == 0) ? 0 : x0Weight * y1Weight) +
                            (((baData[y0 + x1] & xPixelOffset1) == 0) ? 0 : x1Weight * y0Weight) +
                            (((baData[y1 + x1] & xPixelOffset1) == 0) ? 0 : x1Weight * y1Weight);

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            pScanLine[xIndex] = m_oAlaisPalette[(int)(pixel * 100)];
                            break;
                        case ColorType.Mid:
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                                                          m_oAlaisPalette[(int)(pixel * 100)], eBlendMode);
                            break;
                        case ColorType.Full:
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                    (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                    m_oAlaisPalette[(int)(pixel * 100)], eBlendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear interpolation for 8 bpp indexed image
        /// </summary>
        protected unsafe void Loop0_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Resamples an 8-bit indexed image with separate x and y scales and integer sixteenth
            // weights. As with the other Loop0 methods, no bounds test is made.
            byte iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            if (baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            // The temporary palette carries the opacity and dimming, so the Full path passes
            // DimParams.None.
            int[] temppalette = BuildTempPalette(iAlpha, pDimParams);

            int[] xIndexOffsets = new int[width];
            int[] xIndexOffsets1 = new int[width];
            int[] x0Weights = new int[width];

            int xOffset1;
            int x0Value, x1Value, y0Value, y1Value;
            float fTemp;
            int xPos0, xPos1, yPos0, yPos1;

            int xStart = offsetX;
            for (xPos0 = 0; xPos0 < width; xPos0++)
            {
                fTemp = xStart++ * xScale;

                xIndexOffsets[xPos0] = xPos1 = (int)fTemp;
                xIndexOffsets1[xPos0] = xPos1 + 1;
                // The fraction toward the next column is stored as 0 to 15 sixteenths. For
                // example, 4.8 gives 12.
                x0Weights[xPos0] = (byte)((fTemp - xPos1) * 16);
            }

            xOffset1 = width - 1; //to speedup next loop
            // Clamps right-edge neighbours in the same way as the 1-bit table, zeroing their
            // weight.
            while (xOffset1 > -1 && xIndexOffsets1[xOffset1] >= m_iWidth)
            {
                xIndexOffsets1[xOffset1] = xIndexOffsets[xOffset1];
                x0Weights[xOffset1] = 0;
                xOffset1--;
            }

            int* pScanLine;

            //Loop Height
            byte[] baData = m_oData;
            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                fTemp = offsetY + yIndex * yScale;
                yPos0 = (int)fTemp;
                yPos1 = yPos0 + 1;

                if (yPos1 == m_iHeight)
                    yPos1 = yPos0;

                // The row fraction is truncated to sixteenths, so y0Value + y1Value = 16.
                y1Value = (int)((fTemp - yPos0) * 16);
                y0Value = 16 - y1Value;

                yPos0 *= m_iStride;
                yPos1 *= m_iStride;

                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    x1Value = x0Weights[xIndex];
                    // m11 and m12 weight the right column (upper and lower rows). m21 and m22
                    // weight the left column, and the sums below apply them in that way.
                    int m11 = x1Value * y0Value;
                    int m12 = x1Value * y1Value;
                    x0Value = 16 - x1Value;
                    int m21 = x0Value * y0Value;
                    int m22 = x0Value * y1Value;

                    xPos0 = xIndexOffsets[xIndex];
                    xPos1 = xIndexOffsets1[xIndex];

                    //Setup the four valies to be used for interpolation
                    int c00 = temppalette[(int)baData[yPos0 + xPos0]];
                    int c01 = temppalette[(int)baData[yPos0 + xPos1]];
                    int c10 = temppalette[(int)baData[yPos1 + xPos0]];
                    int c11 = temppalette[(int)baData[yPos1 + xPos1]];

                    // Channel sums are divided by 256 and placed with the same masks and shifts as
                    // the affine 8-bit loop, including the red overflow handling.
                    int B = (((c00 & 0xFF) * m21) + ((c10 & 0xFF) * m22) + ((c01 & 0xFF) * m11) + ((c11 & 0xFF) * m12) & 0xFF00) >> 8;
                    int G = (((c00 & 0xFF00) * m21) + ((c10 & 0xFF00) * m22) + ((c01 & 0xFF00) * m11) + ((c11 & 0xFF00) * m12) & 0xFF0000) >> 8;
                    int R = ((c00 & 0xFF0000) * m21) + ((c10 & 0xFF0000) * m22) + ((c01 & 0xFF0000) * m11) + ((c11 & 0xFF0000) * m12) >> 8 & 0xFF0000;

                    //Here we calculate the alpha separately so we can preserve the signs
                    int A = (((c00 >> 8 & 0xFF0000) * m21) + ((c10 >> 8 & 0xFF0000) * m22) + ((c01 >> 8 & 0xFF0000) * m11) + ((c11 >> 8 & 0xFF0000) * m12)) & unchecked((int)0xFF000000);

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            // The Simple path writes an opaque pixel and drops the interpolated
                            // alpha.
                            pScanLine[xIndex] = unchecked((int)0xFF000000) | R | G | B;
                            break;
                        case ColorType.Mid:
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], A | R | G | B, eBlendMode);
                            break;
                        case ColorType.Full:
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                                                          (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                                                          A | R | G | B, eBlendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resamples a 24-bit image with separate x and y scales. The column tables hold byte
        /// offsets rather than pixel numbers, and no bounds test is made.
        /// </summary>
        protected unsafe void Loop0_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int iAlpha = pPDFGraphics.FillOpacity;
            byte[] baMask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            int iMaskStride = pPDFGraphics.BackgroundRectangle.Width;
            int iMaskOffset;
            ColorType eColor = ColorType.Simple;

            if (!pDimParams.IsNone || baMask != null)
                eColor = ColorType.Full;
            else if (iAlpha != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None || m_eTransparencyFlags != MaskType.None)
                eColor = ColorType.Mid;

            // Places the fill opacity in the top byte for the Mid and Full paths.
            iAlpha <<= 24;

            int[] xIndexOffsets = new int[width];
            int[] xIndexOffsets1 = new int[width];
            int[] x0Weights = new int[width];

            int x0Value, x1Value, y0Value, y1Value;
            float fTemp;
            int xPos0, xPos1, yPos0, yPos1;

            int xStart = offsetX;
            for (xPos0 = 0; xPos0 < width; xPos0++)
            {
                fTemp = xStart++ * xScale;

                // Stores byte offsets: column times 3, with the neighbour 3 bytes further on.
                xIndexOffsets[xPos0] = xPos1 = (int)(fTemp) * 3;
                xIndexOffsets1[xPos0] = xPos1 + 3;
                x0Weights[xPos0] = (byte)((fTemp - (int)(fTemp)) * 16);
            }

            xPos0 = width - 1; //to speedup next loop
            // The right-edge test compares byte offsets, so the source width is also multiplied by
            // 3.
            while (xPos0 > -1 && xIndexOffsets1[xPos0] >= m_iWidth * 3)
            {
                xIndexOffsets1[xPos0] = xIndexOffsets[xPos0];
                x0Weights[xPos0] = 0;
                xPos0--;
            }

            int* pScanLine;
            byte[] baData = m_oData;

            int o00, o10, o01, o11;

            //Loop Height
            for (int yIndex = height - 1; yIndex >= 0; --yIndex)
            {
                iMaskOffset = ((pBmpRect.Y + yIndex) * iMaskStride) + pBmpRect.X;

                pScanLine = (int*)((byte*)bmpData.Scan0 + yIndex * stride);

                fTemp = offsetY + yIndex * yScale;
                yPos0 = (int)fTemp;
                yPos1 = yPos0 + 1;

                if (yPos1 == m_iHeight)
                    yPos1 = yPos0;

                // The row fraction is truncated to sixteenths, so the four products built from it
                // sum to 256.
                y1Value = (int)((fTemp - yPos0) * 16);
                y0Value = 16 - y1Value;

                yPos0 *= m_iStride;
                yPos1 *= m_iStride;


                for (int xIndex = 0; xIndex < width; ++xIndex)
                {
                    x1Value = x0Weights[xIndex];
                    int m11 = x1Value * y0Value;
                    int m12 = x1Value * y1Value;
                    x0Value = 16 - x1Value;
                    int m21 = x0Value * y0Value;
                    int m22 = x0Value * y1Value;

                    xPos0 = xIndexOffsets[xIndex];
                    xPos1 = xIndexOffsets1[xIndex];

                    // Blue, green and red are unpacked exactly as in the affine 24-bit loop. The
                    // m21/m22 pair weights the left column and the m11/m12 pair the right.
                    int B = (baData[o00 = yPos0 + xPos0] * m21 + baData[o10 = yPos1 + xPos0] * m22 + baData[o01 = yPos0 + xPos1] * m11 + baData[o11 = yPos1 + xPos1] * m12 & 0xFF00) >> 8;
                    int G = baData[o00 + 1] * m21 + baData[o10 + 1] * m22 + baData[o01 + 1] * m11 + baData[o11 + 1] * m12 & 0xFF00;
                    int R = (baData[o00 + 2] * m21 + baData[o10 + 2] * m22 + baData[o01 + 2] * m11 + baData[o11 + 2] * m12 & 0xFF00) * 256;

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            pScanLine[xIndex] = unchecked((int)0xFF000000) | R | G | B;
                            break;
                        case ColorType.Mid:
                            // The source has no alpha, so the fill opacity is the only alpha used
                            // for compositing.
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex], iAlpha | R | G | B, eBlendMode);
                            break;
                        case ColorType.Full:
                            pScanLine[xIndex] = APDFGraphics.ProcessColor(pScanLine[xIndex],
                                                                          (baMask != null) ? baMask[iMaskOffset + xIndex] : (byte)255,
                                                                          iAlpha | R | G | B, eBlendMode, pDimParams);
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
