/*
 * Draws a source image held in m_oData into a locked output bitmap of 4-byte pixels. There is one
 * routine for each source depth (1, 8, 24 and 32 bits per pixel) and each orientation, and every
 * routine mixes four neighbouring source pixels by their fractional distance. Each routine first
 * picks a compositing path from the graphics state: a direct write, ProcessColor with the blend
 * mode, or ProcessColor with a soft-mask byte and dim value. It then precomputes a source position
 * for every output column, clamps neighbours that would pass the image edge, and walks output rows
 * from the bottom up. The 180 routines read columns right to left, and the 270 routines swap axes
 * so that output columns walk source rows. All routines read the fields m_oData, m_iWidth,
 * m_iHeight, m_iStride and m_eTransparencyFlags; the 1-bit routines also use m_oAlaisPalette and
 * the 8-bit routines use BuildTempPalette.
 */
using System;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Draws a 4-byte-per-pixel source turned half a turn: output columns read source columns
        /// in reverse order, and through the sy counter the bottom output row reads the first
        /// sampled source row. Source byte 0 of each pixel lands in the low byte of the output int,
        /// bytes 1 and 2 go above it, and byte 3 is interpolated as the pixel's own alpha.
        /// </summary>
        protected unsafe void Loop180_32Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            int iOpacity = pPDFGraphics.FillOpacity; //透明度
            // The graphics state's soft mask is dropped when the image's own transparency flag is
            // SMask; a null mask reads as 255 wherever the Full path needs a mask byte.
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            // Row length of the soft mask, which holds one byte for each pixel of the background
            // rectangle.
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            // Simple writes pixels directly, Mid blends through ProcessColor with the blend mode
            // only, and Full also passes a soft-mask byte and pDimValue. Any dim value other than
            // -1, or any soft mask, forces Full; otherwise an opacity below 255 or a blend mode
            // other than Normal gives Mid.
            ColorType eColorType = ColorType.Simple;
            if (pDimValue != -1 || pSMask != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                eColorType = ColorType.Mid;
            }
            // Opacity moves to bits 8-15 so it lines up with the 8.8 fixed-point alpha sums below;
            // full opacity becomes 255 << 8 = 65280, the value tested in the pixel loop.
            iOpacity <<= 8;

            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            int[] piCurPos_W = new int[width];
            // Calculate the starting offset, each iter reduces by one
            int offSetXFix = (width - 1) - offsetX;

            // Output column i samples source column (width - 1 - offsetX - i) * xScale, so columns
            // run right to left. With width 4, offsetX 0 and xScale 2 the columns are 6, 4, 2 and
            // 0; a position of 2.75 gives offsets 8 and 12 with fraction 12.
            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetXFix--) * xScale);
                piCurPos1_sRow[i] = ((int)temp) * 4;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + 4;
                // The fraction is truncated to sixteenths, so the two horizontal weights r2 and 16
                // - r2 always add up to 16.
                piCurPos_W[i] = (byte)((temp - (int)temp) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = 0; i < width && piCurPos2_sRow[i] >= m_iWidth * 4; i++)
            {
                // Source columns fall as i grows, so only the leading entries can have a right
                // neighbour past the last source pixel. The loop stops at the first entry in range
                // and points each earlier entry back at its own column with zero weight. For
                // m_iWidth 10, column 9 gives offset 40, which equals 10 * 4 and is clamped.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_W[i] = 0;
            }

            // This counts the rows already drawn. Because y runs downward, the bottom output row
            // samples source row offsetY, and this flips the image vertically.
            int sy = 0;
            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                // Start of this output row inside the soft mask, indexed with the background
                // rectangle's width.
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                // Output pixels are read and written as 4-byte ints, with stride bytes per row.
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                float piCurPos_H = offsetY + (sy++) * yScale;
                // Calculate sample positions.
                int iRow1 = (int)piCurPos_H;
                int iRow2 = iRow1 + 1; //next row

                // The last source row is clamped by reusing it as its own lower neighbour.
                if (iRow2 == m_iHeight)
                {
                    iRow2 = iRow1;
                }

                // Vertical fraction in sixteenths: iBottom weights the lower row iRow2 and iTop
                // weights the upper row iRow1.
                int iBottom = (int)((piCurPos_H - iRow1) * 16);
                int iTop = 16 - iBottom;

                // From here on, row numbers are byte offsets into m_oData.
                iRow1 *= m_iStride;
                iRow2 *= m_iStride;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    // The four weights are products of sixteenths and always total 256. wt_br goes
                    // with the sample at (iRow1, Row1), wt_bl with (iRow2, Row1), wt_tr with
                    // (iRow1, Row2) and wt_tl with (iRow2, Row2). With r2 4 and iBottom 8 the
                    // weights are 96, 96, 32 and 32.
                    int r2 = (byte)piCurPos_W[ox];
                    int wt_tl = r2 * iBottom;
                    int wt_tr = r2 * iTop;
                    int r1 = 16 - r2;
                    int wt_bl = r1 * iBottom;
                    int wt_br = r1 * iTop;
                    int Row1 = piCurPos1_sRow[ox];
                    int Row2 = piCurPos2_sRow[ox];

                    // Each weighted sum is at most 255 * 256 = 65280, so masking with 0xFF00 keeps
                    // the 8-bit result shifted left by 8. Channel 0 shifts down to bits 0-7,
                    // channel 1 stays at bits 8-15 and channel 2 moves up to bits 16-23. For
                    // samples 100, 100, 200 and 200 with weights 96, 96, 32 and 32, the sum is
                    // 32000 (0x7D00), which gives 125.
                    int cR = ((m_pData[iRow1 + Row1] * wt_br) + (m_pData[iRow2 + Row1] * wt_bl) + (m_pData[iRow1 + Row2] * wt_tr) + (m_pData[iRow2 + Row2] * wt_tl) & 0xFF00) >> 8;
                    int cG = (m_pData[iRow1 + Row1 + 1] * wt_br) + (m_pData[iRow2 + Row1 + 1] * wt_bl) + (m_pData[iRow1 + Row2 + 1] * wt_tr) + (m_pData[iRow2 + Row2 + 1] * wt_tl) & 0xFF00;
                    int cB = ((m_pData[iRow1 + Row1 + 2] * wt_br) + (m_pData[iRow2 + Row1 + 2] * wt_bl) + (m_pData[iRow1 + Row2 + 2] * wt_tr) + (m_pData[iRow2 + Row2 + 2] * wt_tl) & 0xFF00) * 256;

                    // With zero fill opacity no pixel of the row is written.
                    if (iOpacity != 0)
                    {
                        int iImgOpacity;
                        // At full fill opacity the interpolated source alpha moves unchanged from
                        // bits 8-15 to bits 24-31.
                        if (iOpacity == 65280)
                        {
                            iImgOpacity = ((m_pData[iRow1 + Row1 + 3] * wt_br) + (m_pData[iRow2 + Row1 + 3] * wt_bl) + (m_pData[iRow1 + Row2 + 3] * wt_tr) + (m_pData[iRow2 + Row2 + 3] * wt_tl) & 0xFF00) << 16;
                        }
                        else
                        {
                            // At any other opacity the interpolated alpha stays at bits 8-15 so
                            // that it can be scaled by the shifted opacity.
                            iImgOpacity = (m_pData[iRow1 + Row1 + 3] * wt_br) + (m_pData[iRow2 + Row1 + 3] * wt_bl) + (m_pData[iRow1 + Row2 + 3] * wt_tr) + (m_pData[iRow2 + Row2 + 3] * wt_tl) & 0xFF00;
                            if (0 == iImgOpacity)
                            {
                                // A fully transparent sample leaves the destination pixel as it
                                // is.
                                continue;
                            }
                            else if (65280 == iImgOpacity)
                            {
                                // For an opaque sample the result alpha is the fill opacity alone,
                                // moved to bits 24-31.
                                iImgOpacity = iOpacity << 16;
                            }
                            else
                            {
                                // (alpha << 8) * (opacity << 8) places alpha * opacity from bit 16
                                // upward, and the mask keeps its top byte, which is about alpha *
                                // opacity / 256. For example, alpha 128 with opacity 128 gives
                                // 0x40000000, an alpha of 64.
                                iImgOpacity = (iImgOpacity * iOpacity) & unchecked((int)0xFF000000);
                            }
                        }

                        switch (eColorType)
                        {
                            case ColorType.Simple:
                                // Simple is chosen only at opacity 255, so iImgOpacity came from
                                // the full-opacity branch. A fully opaque sample is stored
                                // directly, and anything less opaque goes through ProcessColor.
                                if (iImgOpacity == unchecked((int)0xff000000)) //iImgOpacity == 255 && iOpacity == 255
                                {
                                    pStart[ox] = unchecked((int)(0xff000000 | cR | cG | cB));
                                }
                                else
                                {
                                    pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iImgOpacity | cR | cG | cB, eBlendMode);
                                }
                                break;
                            case ColorType.Mid:
                                pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iImgOpacity | cR | cG | cB, eBlendMode);
                                break;
                            case ColorType.Full:
                                // The Full path passes this pixel's soft-mask byte, or 255 when
                                // Full was chosen only because of pDimValue.
                                pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, iImgOpacity | cR | cG | cB, eBlendMode, pDimValue);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-bit source mirrored left to right. It uses the same reversed column walk as
        /// the 32-bit routine, but row y reads source row offsetY + y * yScale, so the rows are not
        /// flipped. The floating-point coverage of set bits picks an entry of m_oAlaisPalette.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            byte iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            // Only a soft mask selects Full here, because pDimValue is not consulted and -1 is
            // always passed as the dim value. Mid also covers any nonzero m_eTransparencyFlags.
            if (null != pSMask)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            float[] pfCurPos_w = new float[width];
            // Calculate the starting offset, each iter reduces by one
            int offSetXFix = (width - 1) - offsetX;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = (float)((offSetXFix--) * xScale);
                piCurPos1_sRow[i] = (int)temp;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + 1;
                pfCurPos_w[i] = (float)(temp - piCurPos1_sRow[i]);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = 0; i < width && piCurPos2_sRow[i] >= m_iWidth; i++)
            {
                // The clamp compares against m_iWidth in pixels and, as in the other 180 routines,
                // affects only leading columns.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                pfCurPos_w[i] = 0f;
            }

            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // Row y maps straight to a source position, so output rows keep the source's
                // top-to-bottom order.
                float fCurPos_H = offsetY + (y * yScale);
                // Calculate sample positions.
                int iRow1 = (int)fCurPos_H;
                int iRow2 = iRow1 + 1;//next row

                if (iRow2 == m_iHeight)
                {
                    iRow2 = iRow1;
                }

                // fY2 weights the lower row iRow2 and fY1 weights the upper row; the four products
                // of fX and fY sum to 1.
                float fY2 = (fCurPos_H - iRow1);
                float fY1 = 1f - fY2;
                iRow1 *= m_iStride;
                iRow2 *= m_iStride;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    float fX2 = pfCurPos_w[ox];
                    float fX1 = 1f - fX2;

                    int wRow1 = piCurPos1_sRow[ox];
                    int wRow2 = piCurPos2_sRow[ox];

                    // Pixels are packed most significant bit first: 1 << (~col & 7) equals 0x80 >>
                    // (col & 7), and col >> 3 is the byte within the row. Column 10, for example,
                    // tests mask 0x20 in byte 1.
                    int b1 = 1 << (~wRow1 & 7);
                    int b2 = 1 << (~wRow2 & 7);
                    wRow1 >>= 3;
                    wRow2 >>= 3;

                    // Alpha is the summed weight of the neighbours whose bit is set, from 0 to 1;
                    // when all four bits are set the sum is 1.
                    float Alpha = (((m_pData[iRow1 + wRow1] & b1) == 0) ? 0f : fX1 * fY1) + //left-up
                        (((m_pData[iRow2 + wRow1] & b1) == 0) ? 0f : fX1 * fY2) +          //left-low
                        (((m_pData[iRow1 + wRow2] & b2) == 0) ? 0f : fX2 * fY1) +          //right-up
                        (((m_pData[iRow2 + wRow2] & b2) == 0) ? 0f : fX2 * fY2);           //right-low
                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Alpha * 100 truncates to a palette index from 0 to 100, so a
                            // coverage of 0.37 uses entry 37.
                            pStart[ox] = m_oAlaisPalette[(int)(Alpha * 100f)];
                            break;
                        case ColorType.Mid:
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], m_oAlaisPalette[(int)(Alpha * 100f)], eBlendMode);
                            break;
                        case ColorType.Full:
                            // The Full path passes the soft-mask byte (or 255) and a fixed dim
                            // value of -1.
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, m_oAlaisPalette[(int)(Alpha * 100f)], eBlendMode, -1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed source mirrored left to right. Each of the four neighbouring
        /// index bytes is looked up in the palette from BuildTempPalette, and the looked-up colours
        /// are interpolated channel by channel in sixteenths.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            byte iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            if (null != pSMask)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            // Opacity and pDimValue are handed to BuildTempPalette once instead of being applied
            // per pixel; the Full path below passes -1 as the dim value.
            int[] piPalette = BuildTempPalette(iOpacity, pDimValue);

            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            // Byte offsets equal pixel columns for an 8-bit source, and the fractions are
            // sixteenths.
            int[] piCurPos_w = new int[width];
            // Calculate the starting offset, each iter reduces by one
            int offSetXFix = (width - 1) - offsetX;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetXFix--) * xScale);
                piCurPos1_sRow[i] = (int)temp;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + 1;
                // A position of 3.25 gives columns 3 and 4 with weight 4 on column 4.
                piCurPos_w[i] = (byte)((temp - piCurPos1_sRow[i]) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = 0; i < width && piCurPos2_sRow[i] >= m_iWidth; i++)
            {
                // This is the same leading-column clamp as in the other 180 routines, compared
                // against m_iWidth because one byte is one pixel.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_w[i] = 0;
            }

            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // The row position comes straight from y, so only the columns are mirrored.
                float piCurPos_H = offsetY + (y * yScale);
                // Calculate sample positions.
                int iRow1 = (int)piCurPos_H;
                int iRow2 = iRow1 + 1;//next row

                if (iRow2 == m_iHeight)
                {
                    iRow2 = iRow1;
                }

                int iBottom = (int)((piCurPos_H - iRow1) * 16);
                int iTop = 16 - iBottom;

                iRow1 *= m_iStride;
                iRow2 *= m_iStride;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    // The weights are formed as in the 32-bit routine and total 256: wt_br goes
                    // with Color1, wt_bl with Color3, wt_tr with Color2 and wt_tl with Color4.
                    int r2 = (byte)piCurPos_w[ox];
                    int wt_tl = r2 * iBottom;
                    int wt_tr = r2 * iTop;
                    int r1 = 16 - r2;
                    int wt_bl = r1 * iBottom;
                    int wt_br = r1 * iTop;
                    int Row1 = piCurPos1_sRow[ox];
                    int Row2 = piCurPos2_sRow[ox];

                    // Color1 and Color2 come from the upper row iRow1, at the left and right
                    // columns; Color3 and Color4 come from the lower row iRow2.
                    int Color1 = piPalette[m_pData[iRow1 + Row1]];
                    int Color2 = piPalette[m_pData[iRow1 + Row2]];
                    int Color3 = piPalette[m_pData[iRow2 + Row1]];
                    int Color4 = piPalette[m_pData[iRow2 + Row2]];

                    // Each channel is masked in place before weighting. The low byte gives cR at
                    // bits 0-7, and the second byte's sum (up to 0xFF0000) is masked and shifted
                    // to bits 8-15. The third byte's sum can reach 0xFF000000 and go negative as
                    // an int, so the right shift sign-extends and the 0xFF0000 mask applied after
                    // it clears those bits.
                    int cR = ((Color1 & 0xFF) * wt_br + (Color3 & 0xFF) * wt_bl + (Color2 & 0xFF) * wt_tr + (Color4 & 0xFF) * wt_tl & 0xFF00) >> 8;
                    int cG = ((Color1 & 0xFF00) * wt_br + (Color3 & 0xFF00) * wt_bl + (Color2 & 0xFF00) * wt_tr + (Color4 & 0xFF00) * wt_tl & 0xFF0000) >> 8; ;
                    int cB = (Color1 & 0xFF0000) * wt_br + (Color3 & 0xFF0000) * wt_bl + (Color2 & 0xFF0000) * wt_tr + (Color4 & 0xFF0000) * wt_tl >> 8 & 0xFF0000; ;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // The Simple path forces full alpha and ignores the palette entries'
                            // top byte.
                            pStart[ox] = unchecked((int)(0xff000000 | cG | cB | cR));
                            break;
                        case ColorType.Mid:
                            // Color >> 8 & 0xFF0000 brings palette alpha to bits 16-23, so its
                            // weighted sum lands in bits 24-31. The value is computed only on the
                            // paths that pass it to ProcessColor.
                            int cA = (Color1 >> 8 & 0xFF0000) * wt_br + (Color3 >> 8 & 0xFF0000) * wt_bl + (Color2 >> 8 & 0xFF0000) * wt_tr + (Color4 >> 8 & 0xFF0000) * wt_tl & unchecked((int)0xFF000000);
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], cA | cG | cB | cR, eBlendMode);
                            break;
                        case ColorType.Full:
                            cA = (Color1 >> 8 & 0xFF0000) * wt_br + (Color3 >> 8 & 0xFF0000) * wt_bl + (Color2 >> 8 & 0xFF0000) * wt_tr + (Color4 >> 8 & 0xFF0000) * wt_tl & unchecked((int)0xFF000000);
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, cA | cG | cB | cR, eBlendMode, -1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 3-byte-per-pixel source mirrored left to right, with the same channel packing as
        /// the 32-bit routines; the alpha of every pixel comes from the fill opacity, not from the
        /// image.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            int iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            // Full is chosen when a dim value or soft mask is present; otherwise Mid also covers
            // any nonzero m_eTransparencyFlags.
            if (pDimValue != -1 || pSMask != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            // Opacity moves to the alpha byte, bits 24-31, and is ORed unchanged into every pixel
            // passed to ProcessColor.
            iOpacity <<= 24;
            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            int[] piCurPos_w = new int[width];
            // Calculate the starting offset, each iter reduces by one
            int offSetXFix = (width - 1) - offsetX;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetXFix--) * xScale);
                // Offsets step by 3 bytes per source pixel, so a position of 5.5 gives offsets 15
                // and 18 with fraction 8.
                piCurPos1_sRow[i] = ((int)temp) * 3;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + 3;
                piCurPos_w[i] = (byte)((temp - (int)temp) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = 0; i < width && piCurPos2_sRow[i] >= m_iWidth * 3; i++)
            {
                // A right neighbour at or past m_iWidth * 3 bytes is folded back onto its own
                // column with zero weight.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_w[i] = 0;
            }

            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // The row position comes straight from y, so only the columns are mirrored.
                float fCurPos_H = offsetY + (y * yScale);
                // Calculate sample positions.
                int iRow1 = (int)fCurPos_H;
                int iRow2 = iRow1 + 1;//next row

                if (iRow2 == m_iHeight)
                {
                    iRow2 = iRow1;
                }

                // Vertical fraction in sixteenths, split between iRow2 (iBottom) and iRow1 (iTop).
                int iBottom = (int)((fCurPos_H - iRow1) * 16);
                int iTop = 16 - iBottom;

                iRow1 *= m_iStride;
                iRow2 *= m_iStride;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    int r2 = (byte)piCurPos_w[ox];
                    int wt_tl = r2 * iBottom;
                    int wt_tr = r2 * iTop;
                    int r1 = 16 - r2;
                    int wt_bl = r1 * iBottom;
                    int wt_br = r1 * iTop;
                    int Row1 = piCurPos1_sRow[ox];
                    int Row2 = piCurPos2_sRow[ox];

                    // Weighting and packing match the 32-bit routines: channel 0 goes to bits 0-7,
                    // channel 1 to bits 8-15 and channel 2 to bits 16-23.
                    int cR = ((m_pData[iRow1 + Row1] * wt_br) + (m_pData[iRow2 + Row1] * wt_bl) + (m_pData[iRow1 + Row2] * wt_tr) + (m_pData[iRow2 + Row2] * wt_tl) & 0xFF00) >> 8;
                    int cG = (m_pData[iRow1 + Row1 + 1] * wt_br) + (m_pData[iRow2 + Row1 + 1] * wt_bl) + (m_pData[iRow1 + Row2 + 1] * wt_tr) + (m_pData[iRow2 + Row2 + 1] * wt_tl) & 0xFF00;
                    int cB = ((m_pData[iRow1 + Row1 + 2] * wt_br) + (m_pData[iRow2 + Row1 + 2] * wt_bl) + (m_pData[iRow1 + Row2 + 2] * wt_tr) + (m_pData[iRow2 + Row2 + 2] * wt_tl) & 0xFF00) * 256;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Simple writes the interpolated colour fully opaque.
                            pStart[ox] = unchecked((int)(0xff000000 | cR | cG | cB));
                            break;
                        case ColorType.Mid:
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iOpacity | cR | cG | cB, eBlendMode);
                            break;
                        case ColorType.Full:
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, iOpacity | cR | cG | cB, eBlendMode, pDimValue);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sampling, alpha handling and compositing are the same as in Loop180_32Bit_BiL, except
        /// that row y reads source row offsetY + y * yScale, so only the columns are mirrored.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            int iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            if (pDimValue != -1 || pSMask != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                eColorType = ColorType.Mid;
            }
            // Full opacity becomes 65280, which selects the branch that copies the image alpha
            // directly.
            iOpacity <<= 8;

            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            int[] piCurPos_W = new int[width];
            // Calculate the starting offset, each iter reduces by one
            int offSetXFix = (width - 1) - offsetX;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetXFix--) * xScale);
                piCurPos1_sRow[i] = ((int)temp) * 4;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + 4;
                piCurPos_W[i] = (byte)((temp - (int)temp) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = 0; i < width && piCurPos2_sRow[i] >= m_iWidth * 4; i++)
            {
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_W[i] = 0;
            }

            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // The row position comes straight from y, unlike the sy counter of
                // Loop180_32Bit_BiL.
                float piCurPos_H = offsetY + (y * yScale);
                // Calculate sample positions.
                int iRow1 = (int)piCurPos_H;
                int iRow2 = iRow1 + 1;//next row

                if (iRow2 == m_iHeight)
                {
                    iRow2 = iRow1;
                }

                int iBottom = (int)((piCurPos_H - iRow1) * 16);
                int iTop = 16 - iBottom;

                iRow1 *= m_iStride;
                iRow2 *= m_iStride;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    int r2 = (byte)piCurPos_W[ox];
                    int wt_tl = r2 * iBottom;
                    int wt_tr = r2 * iTop;
                    int r1 = 16 - r2;
                    int wt_bl = r1 * iBottom;
                    int wt_br = r1 * iTop;
                    int Row1 = piCurPos1_sRow[ox];
                    int Row2 = piCurPos2_sRow[ox];

                    int cR = ((m_pData[iRow1 + Row1] * wt_br) + (m_pData[iRow2 + Row1] * wt_bl) + (m_pData[iRow1 + Row2] * wt_tr) + (m_pData[iRow2 + Row2] * wt_tl) & 0xFF00) >> 8;
                    int cG = (m_pData[iRow1 + Row1 + 1] * wt_br) + (m_pData[iRow2 + Row1 + 1] * wt_bl) + (m_pData[iRow1 + Row2 + 1] * wt_tr) + (m_pData[iRow2 + Row2 + 1] * wt_tl) & 0xFF00;
                    int cB = ((m_pData[iRow1 + Row1 + 2] * wt_br) + (m_pData[iRow2 + Row1 + 2] * wt_bl) + (m_pData[iRow1 + Row2 + 2] * wt_tr) + (m_pData[iRow2 + Row2 + 2] * wt_tl) & 0xFF00) * 256;

                    // At zero opacity every pixel of the row is skipped.
                    if (iOpacity != 0)
                    {
                        int iResult;
                        if (iOpacity == 65280)
                        {
                            iResult = ((m_pData[iRow1 + Row1 + 3] * wt_br) + (m_pData[iRow2 + Row1 + 3] * wt_bl) + (m_pData[iRow1 + Row2 + 3] * wt_tr) + (m_pData[iRow2 + Row2 + 3] * wt_tl) & 0xFF00) << 16;
                        }
                        else
                        {
                            iResult = (m_pData[iRow1 + Row1 + 3] * wt_br) + (m_pData[iRow2 + Row1 + 3] * wt_bl) + (m_pData[iRow1 + Row2 + 3] * wt_tr) + (m_pData[iRow2 + Row2 + 3] * wt_tl) & 0xFF00;
                            // A fully transparent sample is skipped and the destination pixel
                            // stays unchanged.
                            if (0 == iResult)
                            {
                                continue;
                            }
                            else if (65280 == iResult)
                            {
                                iResult = iOpacity << 16;
                            }
                            else
                            {
                                // The top byte of the shifted product is about alpha * opacity /
                                // 256.
                                iResult = (iResult * iOpacity) & unchecked((int)0xFF000000);
                            }
                        }

                        switch (eColorType)
                        {
                            case ColorType.Simple:
                                // Reachable only at opacity 255, where an opaque sample is written
                                // without blending.
                                if (iResult == unchecked((int)0xff000000)) //iImgOpicity == 255 && iOpicity == 255
                                {
                                    pStart[ox] = unchecked((int)(0xff000000 | cR | cG | cB));
                                }
                                else
                                {
                                    pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iResult | cR | cG | cB, eBlendMode);
                                }
                                break;
                            case ColorType.Mid:
                                pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iResult | cR | cG | cB, eBlendMode);
                                break;
                            case ColorType.Full:
                                // The Full path passes the mask byte, or 255 when no soft mask is
                                // active.
                                pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, iResult | cR | cG | cB, eBlendMode, pDimValue);
                                break;
                            default:
                                break;

                        }
                    }
                }
            }
        }

        // new added AA loops for rotate270
        protected unsafe void Loop270_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            byte iOpacity = pPDFGraphics.FillOpacity; //透明度
            // Axes are swapped here: output column ox reads source row (offsetY + ox) * yScale,
            // and each output row reads one source column. As in the other routines, the state's
            // soft mask is dropped when the image's own flag is SMask.
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            // Only a soft mask selects Full; Mid also covers any nonzero m_eTransparencyFlags.
            ColorType eColorType = ColorType.Simple;
            if (null != pSMask)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            // For each output column these hold the byte offset of the upper source row, the
            // offset of the row below it, and the vertical fraction as a float.
            float[] pfCurPos_h = new float[width];
            // Calculate the starting offset, each iter increases by one
            int offSetYFix = offsetY;

            // Rows increase with i: offsetY 2 with yScale 1.5 gives rows 3, 4.5 and 6, that is
            // offsets 3, 4 and 6 times m_iStride with fractions 0, 0.5 and 0.
            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = (float)((offSetYFix++) * yScale);
                piCurPos1_sRow[i] = (int)temp * (m_iStride);
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + (m_iStride);
                pfCurPos_h[i] = (float)(temp - (int)temp);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = width - 1; i > -1 && piCurPos2_sRow[i] >= m_oData.Length; i--)
            {
                // Because rows grow with i, only trailing entries can have a lower neighbour at or
                // beyond the end of m_oData. The loop therefore runs backwards, stops at the first
                // entry in range, and folds each lower neighbour onto its own row with zero
                // weight.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                pfCurPos_h[i] = 0;
            }

            int sy = 0;
            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // sy counts up while y counts down, so the bottom output row samples source column
                // offsetX, and each row above moves xScale columns further.
                float fCurPos_W = (sy++ * xScale) + offsetX;

                int wRow1 = (int)fCurPos_W;
                int wRow2 = wRow1 + 1;

                // The last source column is clamped by reusing it as its own right neighbour.
                if (wRow2 == m_iWidth)
                {
                    wRow2 = wRow1;
                }

                float fX2 = fCurPos_W - wRow1;
                float fX1 = 1f - fX2;

                // The bit masks and byte offsets of the two columns stay fixed for the whole
                // output row, so they are computed once here: most significant bit first, eight
                // pixels per byte.
                int b1 = 1 << (~wRow1 & 7);
                int b2 = 1 << (~wRow2 & 7);
                wRow1 >>= 3;
                wRow2 >>= 3;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    // ft weights the lower row iRow2 and ft2 weights the upper row iRow1.
                    float ft = pfCurPos_h[ox];
                    float ft2 = 1f - ft;

                    int iRow1 = piCurPos1_sRow[ox];
                    int iRow2 = piCurPos2_sRow[ox];

                    // The weights of the set bits sum to a coverage between 0 and 1.
                    float Alpha = (((m_pData[iRow1 + wRow1] & b1) == 0) ? 0f : fX1 * ft2) + //left-up
                        (((m_pData[iRow2 + wRow1] & b1) == 0) ? 0f : fX1 * ft) +          //left-low
                        (((m_pData[iRow1 + wRow2] & b2) == 0) ? 0f : fX2 * ft2) +         //right-up
                        (((m_pData[iRow2 + wRow2] & b2) == 0) ? 0f : fX2 * ft);           //right-low
                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Coverage times 100, truncated, picks the palette entry from 0 to
                            // 100.
                            pStart[ox] = m_oAlaisPalette[(int)(Alpha * 100f)];
                            break;
                        case ColorType.Mid:
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], m_oAlaisPalette[(int)(Alpha * 100f)], eBlendMode);
                            break;
                        case ColorType.Full:
                            // The Full path passes the mask byte and a fixed dim value of -1.
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, m_oAlaisPalette[(int)(Alpha * 100f)], eBlendMode, -1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed source with swapped axes. For each output column the source rows
        /// come from the precomputed tables, and each output row uses one pair of source columns.
        /// Colours come from the BuildTempPalette result.
        /// </summary>
        protected unsafe void Loop270_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            byte iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            if (null != pSMask)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            // Opacity and pDimValue enter only through this palette and the ColorType choice.
            int[] piPalette = BuildTempPalette(iOpacity, pDimValue);

            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            int[] piCurPos_h = new int[width];
            // Calculate the starting offset, each iter increases by one
            int offSetYFix = offsetY;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetYFix++) * yScale);
                piCurPos1_sRow[i] = (int)temp * (m_iStride);
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + (m_iStride);
                // Fraction in sixteenths, kept as the lower-row weight.
                piCurPos_h[i] = (byte)((temp - (int)temp) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = width - 1; i > -1 && piCurPos2_sRow[i] >= m_oData.Length; i--)
            {
                // Trailing entries whose lower row would pass the end of m_oData fall back to
                // their own row with zero weight.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_h[i] = 0;
            }

            int sy = 0;
            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // The bottom output row reads source column offsetX, and the column advances by
                // xScale for each row drawn.
                float piCurPos_W = (sy++ * xScale) + offsetX;
                // Calculate sample positions.
                int wRow1 = (int)piCurPos_W;
                int wRow2 = wRow1 + 1;//next column

                if (wRow2 == m_iWidth)
                {
                    wRow2 = wRow1;
                }

                // r2 weights the right column wRow2 and r1 the left column; both stay fixed for
                // the whole output row.
                int r2 = (int)((piCurPos_W - wRow1) * 16);
                int r1 = 16 - r2;

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    // v is the lower-row weight and 16 - v the upper-row weight. wt_bl goes with
                    // Color1 (upper left), wt_br with Color2 (upper right), wt_tl with Color3
                    // (lower left) and wt_tr with Color4 (lower right), and together they total
                    // 256.
                    int v = (byte)piCurPos_h[ox];
                    int wt_tl = r1 * v;
                    int wt_tr = r2 * v;
                    v = 16 - v;
                    int wt_bl = r1 * v;
                    int wt_br = r2 * v;

                    int iRow1 = piCurPos1_sRow[ox];
                    int iRow2 = piCurPos2_sRow[ox];
                    int Color1 = piPalette[m_pData[iRow1 + wRow1]];
                    int Color2 = piPalette[m_pData[iRow1 + wRow2]];
                    int Color3 = piPalette[m_pData[iRow2 + wRow1]];
                    int Color4 = piPalette[m_pData[iRow2 + wRow2]];

                    // Channel extraction is the same as in Loop180Flip_8Bit_BiL, including the
                    // mask after the shift that clears sign-extended bits of the third channel.
                    int cR = ((Color1 & 0xFF) * wt_bl + (Color3 & 0xFF) * wt_tl + (Color2 & 0xFF) * wt_br + (Color4 & 0xFF) * wt_tr & 0xFF00) >> 8;
                    int cG = ((Color1 & 0xFF00) * wt_bl + (Color3 & 0xFF00) * wt_tl + (Color2 & 0xFF00) * wt_br + (Color4 & 0xFF00) * wt_tr & 0xFF0000) >> 8; ;
                    int cB = (Color1 & 0xFF0000) * wt_bl + (Color3 & 0xFF0000) * wt_tl + (Color2 & 0xFF0000) * wt_br + (Color4 & 0xFF0000) * wt_tr >> 8 & 0xFF0000;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            pStart[ox] = unchecked((int)(0xff000000 | cB | cG | cR));
                            break;
                        case ColorType.Mid:
                            // Interpolated palette alpha lands in bits 24-31 and is computed only
                            // for the ProcessColor paths.
                            int cA = (Color1 >> 8 & 0xFF0000) * wt_bl + (Color3 >> 8 & 0xFF0000) * wt_tl + (Color2 >> 8 & 0xFF0000) * wt_br + (Color4 >> 8 & 0xFF0000) * wt_tr & unchecked((int)0xFF000000);
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], cA | cG | cB | cR, eBlendMode);
                            break;
                        case ColorType.Full:
                            cA = (Color1 >> 8 & 0xFF0000) * wt_bl + (Color3 >> 8 & 0xFF0000) * wt_tl + (Color2 >> 8 & 0xFF0000) * wt_br + (Color4 >> 8 & 0xFF0000) * wt_tr & unchecked((int)0xFF000000);
                            // The Full path passes the mask byte and -1 as the dim value.
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, cA | cG | cB | cR, eBlendMode, -1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 3-byte-per-pixel source with swapped axes; as in Loop180Flip_24Bit_BiL, the
        /// alpha comes from the fill opacity.
        /// </summary>
        protected unsafe void Loop270_24Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, Single xScale, Single yScale, int offsetX, int offsetY, int width, int height)
        {
            //解析参数
            int iOpacity = pPDFGraphics.FillOpacity; //透明度
            byte[] pSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //SMask Data
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode; //Blend Mode
            int iBmpWidth = pPDFGraphics.BackgroundRectangle.Width; //位图宽度
            int index;

            ColorType eColorType = ColorType.Simple;
            // Full is chosen for a dim value or soft mask; otherwise Mid also covers any nonzero
            // m_eTransparencyFlags.
            if (pDimValue != -1 || pSMask != null)
            {
                eColorType = ColorType.Full;
            }
            else if (iOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != 0)
            {
                eColorType = ColorType.Mid;
            }

            // Opacity moves to bits 24-31 for the ProcessColor paths.
            iOpacity <<= 24;
            //定义变量
            int[] piCurPos1_sRow = new int[width];
            int[] piCurPos2_sRow = new int[width];
            int[] piCurPos_h = new int[width];
            // Calculate the starting offset, each iter increases by one
            int offSetYFix = offsetY;

            for (int i = 0; i < width; i++)
            {
                float temp;
                temp = ((offSetYFix++) * yScale);
                // Row offsets in bytes: row 4.5 with m_iStride 30 gives offsets 120 and 150 with
                // fraction 8.
                piCurPos1_sRow[i] = ((int)temp) * m_iStride;
                piCurPos2_sRow[i] = piCurPos1_sRow[i] + m_iStride;
                piCurPos_h[i] = (byte)((temp - (int)temp) * 16);
            }

            //修复最后一个像素会跳到最后一行第一个像素的问题.
            for (int i = width - 1; i > -1 && piCurPos2_sRow[i] >= m_oData.Length; i--)
            {
                // Trailing rows whose lower neighbour would pass the end of m_oData fold onto
                // themselves with zero weight.
                piCurPos2_sRow[i] = piCurPos1_sRow[i];
                piCurPos_h[i] = 0;
            }

            int sy = 0;
            byte[] m_pData = m_oData;

            //采样
            for (int y = height - 1; y >= 0; y--)
            {
                index = (pBmpRect.Y + y) * iBmpWidth + pBmpRect.X;
                int* pStart = (int*)((byte*)bmpData.Scan0 + y * stride); //RGBA
                // The bottom output row reads source column offsetX, and each row above moves
                // xScale further.
                float fCurPos_W = sy++ * xScale + offsetX;
                // Calculate sample positions.
                int wRow1 = (int)fCurPos_W;
                int wRow2 = wRow1 + 1;//next column

                if (wRow2 == m_iWidth)
                {
                    wRow2 = wRow1;
                }

                // iRow is the right-column weight in sixteenths and wRow the left-column weight;
                // the column numbers then become byte offsets at 3 bytes per pixel.
                int iRow = (int)((fCurPos_W - wRow1) * 16);
                int wRow = 16 - iRow;
                wRow1 *= 3; //RGB
                wRow2 *= 3; //RGB

                // Apply to output line.
                for (int ox = 0; ox < width; ox++)
                {
                    // v weights the lower row and v2 the upper row, so wt_bl pairs with index1,
                    // wt_br with index2, wt_tl with index3 and wt_tr with index4, totalling 256.
                    int v = (byte)piCurPos_h[ox];
                    int v2 = 16 - v;
                    int wt_tr = iRow * v;
                    int wt_tl = iRow * v2;
                    int wt_br = wRow * v;
                    int wt_bl = wRow * v2;

                    int iRow1 = piCurPos1_sRow[ox];
                    int iRow2 = piCurPos2_sRow[ox];

                    // index1 is the upper-left sample, index2 the lower left, index3 the upper
                    // right and index4 the lower right; each points at the first of three channel
                    // bytes.
                    int index1 = iRow1 + wRow1;
                    int index2 = iRow2 + wRow1;
                    int index3 = iRow1 + wRow2;
                    int index4 = iRow2 + wRow2;

                    // As in the other 3- and 4-byte routines, channel 0 goes to bits 0-7, channel
                    // 1 to bits 8-15 and channel 2 to bits 16-23.
                    int cR = (m_pData[index1] * wt_bl + m_pData[index2] * wt_br + m_pData[index3] * wt_tl + m_pData[index4] * wt_tr & 0xFF00) >> 8;
                    int cG = m_pData[index1 + 1] * wt_bl + m_pData[index2 + 1] * wt_br + m_pData[index3 + 1] * wt_tl + m_pData[index4 + 1] * wt_tr & 0xFF00;
                    int cB = (m_pData[index1 + 2] * wt_bl + m_pData[index2 + 2] * wt_br + m_pData[index3 + 2] * wt_tl + m_pData[index4 + 2] * wt_tr & 0xFF00) * 256;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Simple writes the interpolated colour fully opaque.
                            pStart[ox] = unchecked((int)(0xff000000 | cB | cG | cR));
                            break;
                        case ColorType.Mid:
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], iOpacity | cB | cG | cR, eBlendMode);
                            break;
                        case ColorType.Full:
                            // The Full path passes the mask byte, or 255 when Full comes only from
                            // pDimValue.
                            pStart[ox] = DradeZa.PDFGraphics.Rendering.APDFGraphics.ProcessColor(pStart[ox], null != pSMask ? pSMask[index + ox] : (byte)255, iOpacity | cB | cG | cR, eBlendMode, pDimValue);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
