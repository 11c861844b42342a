/*
 * Renders a source image into a destination bitmap by box-filter downsampling: each destination
 * pixel averages every source pixel its footprint covers, and partial pixels at the footprint
 * edges count by the fraction covered. The four flip variants read 1-bit, 8-bit palette, 24-bit
 * and 32-bit source rows from m_oData with row pitch m_iStride. They fill destination rows from
 * the bottom up, so the output is flipped vertically, and a fifth variant handles 1-bit data
 * turned by 90 degrees. Each method picks a write path from the graphics state, builds per-column
 * source spans and edge weights once, then walks the destination rows using coverage arrays whose
 * interior entries stay at 1.0. A result is either stored directly or passed to
 * APDFGraphics.ProcessColor together with the existing destination pixel.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        // HiqhxBetterChoice1 methods
        protected unsafe void Loop0Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte alpha = pPDFGraphics.FillOpacity;
            // The graphics' soft mask is used only when the image's own transparency flag is not
            // SMask; otherwise smask stays null and the Full path cannot be chosen.
            byte[] smask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum mode = pPDFGraphics.BlendMode;
            // The width of the background rectangle is the row pitch of the soft mask, which holds
            // one byte per background pixel.
            int bitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            // Simple stores the result straight into the bitmap, Mid passes it through
            // ProcessColor with the current pixel and blend mode, and Full also passes the
            // soft-mask byte. A soft mask takes precedence over opacity, blend mode and
            // transparency flags.
            ColorType eColor = ColorType.Simple;
            {
                if (smask != null)
                {
                    eColor = ColorType.Full;
                }
                else if (alpha != 255 || mode != 0 || m_eTransparencyFlags != 0)
                {
                    eColor = ColorType.Mid;
                }
            }

            // Scales below 1 are raised to 1, so a footprint always spans at least one source
            // pixel width, even when the image is enlarged.
            float vscale = yScale < 1F ? 1F : yScale;
            float hscale = xScale < 1F ? 1F : xScale;
            // This is 100 divided by the footprint area. A footprint whose bits are all set sums
            // to about the area and gives an index near 100; an empty footprint gives 0.
            float invArea = 100 / (hscale * vscale);

            // For each destination column these hold the first and last source column of its
            // footprint (xIndex, xIndex2) and the weights of those two edge columns (lastX,
            // lastX2). They depend only on x, so they are computed once for all rows.
            int[] xIndex = new int[width];
            int[] xIndex2 = new int[width];
            float[] lastX = new float[width];
            float[] lastX2 = new float[width];
            // Coverage weights indexed by source row and column. Interior entries stay 1.0, and
            // only the two edge entries of the current footprint are overwritten. The extra slot
            // takes an edge index equal to the image size, because the row edge weight is written
            // before its index is clamped.
            float[] yCoverage = new float[m_iHeight + 1];
            float[] xCoverage = new float[m_iWidth + 1];

            for (int yy = m_iHeight; yy >= 0; yy--)
                yCoverage[yy] = 1.0f;

            for (int xx = m_iWidth; xx >= 0; xx--)
                xCoverage[xx] = 1.0f;

            // The starting source column is the destination offset converted into source units.
            float curX = offsetX * xScale;
            float firstX;
            int ix, ix2;
            for (int x = 0; x < width; x++)
            {
                // Worked example: curX = 2.5 and hscale = 2 give firstX = 4.5, ix = 2, ix2 = 4 and
                // weights 0.5, 1, 0.5, which add up to hscale. Because hscale is at least 1, ix2
                // is always greater than ix before clamping.
                firstX = curX + hscale;
                ix = (int) curX;
                ix2 = (int) firstX;
                lastX[x] = 1F - (curX - ix);
                // A footprint that runs past the right edge is cut at the last column, and that
                // column then counts with full weight.
                if (ix2 >= m_iWidth)
                {
                    lastX2[x] = 1F;
                    ix2 = m_iWidth - 1;
                }
                else
                {
                    lastX2[x] = firstX - ix2;
                }

                xIndex[x] = ix;
                xIndex2[x] = ix2;
                // The next footprint starts exactly where this one ends. Adjacent columns
                // therefore share an edge index, and an interior index never becomes the edge of
                // another footprint.
                curX = firstX;
            }

            byte[] imageData = m_oData;
            float curY = offsetY;
            float firstY;
            int iy, iy2, iy3, iy4, iy5;
            int rowOffset;
            float fSum;
            float temp;
            // Destination rows are filled from the bottom up while the source position moves down
            // the image, which flips the result vertically.
            for (int y = height - 1; y >= 0; y--)
            {
                // Index of this destination row's first pixel in the soft mask, found from the
                // drawing rectangle's position inside the background.
                i = (pBmpRect.Y + y) * bitmapStride + pBmpRect.X;

                // Pointer to the start of destination row y. stride is the bitmap's byte pitch,
                // and each pixel is one 32-bit int.
                int* iRGB = (int*) ((byte*) bmpData.Scan0 + y * stride);

                firstY = curY + vscale;
                iy = (int) curY;
                iy2 = (int) firstY;
                // These row edge weights are set before iy2 is clamped, so yCoverage can be
                // written at index m_iHeight; that is why the array has one extra slot.
                yCoverage[iy] = 1F - (curY - iy);
                yCoverage[iy2] = firstY - iy2;

                // Clamping after the weights are set keeps the summation loop inside the source
                // rows.
                if (iy2 >= m_iHeight)
                    iy2 = m_iHeight - 1;

                curY = firstY;
                // Byte offset of the footprint's first source row; the inner loop moves it on by
                // m_iStride for each further row.
                rowOffset = iy * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    ix = xIndex[x];
                    ix2 = xIndex2[x];
                    // The left weight is written first and the right one second. When both indices
                    // are the same after clamping, the right edge weight is the one used.
                    xCoverage[ix] = lastX[x];
                    xCoverage[ix2] = lastX2[x];

                    fSum = 0.0f;
                    iy3 = rowOffset;

                    for (iy4 = iy; iy4 <= iy2; iy4++)
                    {
                        iy5 = ix;
                        for (; iy5 <= ix2; iy5++)
                        {
                            // Bits are packed most significant first: column 0 tests mask 0x80 of
                            // byte 0, and column 5 tests 0x04.
                            if ((imageData[iy3 + (iy5 >> 3)] & (1 << (~iy5 & 0x07))) > 0)
                            {
                                fSum += xCoverage[iy5] * yCoverage[iy4];
                            }
                        }
                        iy3 += m_iStride;
                    }
                    temp = fSum * invArea;

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            iRGB[x] = jt[(int)temp];
                            break;
                        case ColorType.Mid:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], jt[(int)temp], mode);
                            break;
                        case ColorType.Full:
                            // smask is not null on this path, since Full is chosen only when it is
                            // set. The mask byte is read at the pixel's position in the
                            // background.
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (smask == null ? (byte) 255 : smask[i + x]), jt[(int)temp], mode, -1);
                            break;
                    }

                }

            }
        }

        /// <summary>
        /// Downsamples 8-bit palette indices with a vertical flip. It averages the palette colors
        /// of the covered indices, not the index values themselves, and the footprint arithmetic is
        /// the same as in the 1-bit method.
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte alpha = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum mode = pPDFGraphics.BlendMode;
            int bitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType eColor = ColorType.Simple;
            {
                if (smask != null)
                {
                    eColor = ColorType.Full;
                }
                else if (alpha != 255 || mode != 0 || m_eTransparencyFlags != 0)
                {
                    eColor = ColorType.Mid;
                }
            }

            float vscale = yScale < 1F ? 1F : yScale;
            float hscale = xScale < 1F ? 1F : xScale;
            // The reciprocal of the footprint area turns weighted sums into averages.
            float invArea = 1F / (hscale * vscale);

            int[] xIndex = new int[width];
            int[] xIndex2 = new int[width];
            float[] lastX = new float[width];
            float[] lastX2 = new float[width];
            float[] yCoverage = new float[m_iHeight + 1];
            float[] xCoverage = new float[m_iWidth + 1];

            for (int yy = m_iHeight; yy >= 0; yy--)
                yCoverage[yy] = 1.0f;

            for (int xx = m_iWidth; xx >= 0; xx--)
                xCoverage[xx] = 1.0f;

            float curX = offsetX * xScale;
            float firstX;
            int ix, ix2;
            for (int x = 0; x < width; x++)
            {
                firstX = curX + hscale;
                ix = (int) curX;
                ix2 = (int) firstX;
                lastX[x] = 1F - (curX - ix);
                if (ix2 >= m_iWidth)
                {
                    lastX2[x] = 1F;
                    ix2 = m_iWidth - 1;
                }
                else
                {
                    lastX2[x] = firstX - ix2;
                }

                xIndex[x] = ix;
                xIndex2[x] = ix2;
                curX = firstX;
            }

            float curY = offsetY;
            float firstY;
            int iy, iy2, sy;
            int rowOffset;
            float fRed, fGreen, fBlue, fAlpha;
            float rCoverage;
            int template;

            // Temp Palette BEGIN
            int[] tempPaletteTable = BuildTempPalette(alpha, pDimValue);
            // Each channel is kept at its own bit position rather than shifted down, so an
            // averaged sum only needs masking to fall back into place. Example: red 0x80 is stored
            // as 0x800000, and averaging it with 0x400000 gives 0x600000, which is red 0x60.
            // Fractions below the channel's byte, as from averaging 0x81 and 0x80 into 0x808000,
            // are removed by the mask.
            int[] storedRed = new int[256];
            int[] storedGreen = new int[256];
            int[] storedBlue = new int[256];
            int[] storedAlpha = new int[256];
            int tempInt;
            for (int s = 0; s < tempPaletteTable.Length; s++)
            {
                tempInt = tempPaletteTable[s];
                storedBlue[s] = tempInt & 0xFF;
                storedGreen[s] = tempInt & 0xFF00;
                storedRed[s] = tempInt & 0xFF0000;
                // The alpha mask is cast unchecked because 0xFF000000 is larger than int.MaxValue,
                // so entries with alpha 0x80 or more become negative ints.
                storedAlpha[s] = tempInt & unchecked((int) 0xFF000000);
            }
            // Temp Palette END

            byte[] imageData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                i = (pBmpRect.Y + y) * bitmapStride + pBmpRect.X;

                int* iRGB = (int*) ((byte*) bmpData.Scan0 + y * stride);

                firstY = curY + vscale;
                iy = (int) curY;
                iy2 = (int) firstY;
                yCoverage[iy] = 1F - (curY - iy);
                yCoverage[iy2] = firstY - iy2;

                if (iy2 >= m_iHeight)
                    iy2 = m_iHeight - 1;

                curY = firstY;
                rowOffset = iy * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    ix = xIndex[x];
                    ix2 = xIndex2[x];
                    xCoverage[ix] = lastX[x];
                    xCoverage[ix2] = lastX2[x];

                    sy = rowOffset;
                    
                    fRed = fGreen = fBlue = fAlpha = 0.0f;

                    for (template = iy; template <= iy2; template++)
                    {
                        for (int j = ix; j <= ix2; j++)
                        {
                            rCoverage = xCoverage[j] * yCoverage[template];
                            fRed += storedRed[imageData[sy + j]] * rCoverage;
                            fGreen += storedGreen[imageData[sy + j]] * rCoverage;
                            fBlue += storedBlue[imageData[sy + j]] * rCoverage;
                            // Alpha is summed only when eColor is non-zero; the Simple branch
                            // below ignores fAlpha and writes an opaque top byte.
                            if (eColor != 0)
                            {
                                fAlpha += storedAlpha[imageData[sy + j]] * rCoverage;
                            }
                        }
                        sy += m_iStride;
                    }

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            // Each channel's average is truncated to an int and masked to its own
                            // byte, and the top byte is forced to 0xFF.
                            iRGB[x] = unchecked((int) 0xFF000000) | (((int) (fRed*invArea)) & 0xFF0000) | (((int) (fGreen*invArea)) & 0xFF00) | ((int) (fBlue*invArea) & 0xFF);
                            break;
                        case ColorType.Mid:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], ((int) (fAlpha*invArea)) & unchecked((int) 0xFF000000) | (((int) (fRed*invArea)) & 0xFF0000) | (((int) (fGreen*invArea)) & 0xFF00) |((int) (fBlue*invArea) & 0xFF), mode);
                            break;
                        case ColorType.Full:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (smask == null ? (byte) 255 : smask[i + x]), ((int) (fAlpha*invArea)) & unchecked((int) 0xFF000000) | (((int) (fRed*invArea)) & 0xFF0000) | (((int) (fGreen*invArea)) & 0xFF00) | ((int) (fBlue*invArea) & 0xFF), mode, -1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Downsamples 24-bit pixels of three bytes each with a vertical flip, and packs the
        /// averages with the fill opacity as the top byte. Unlike the 1-bit and 8-bit methods, any
        /// dim value other than -1 selects the Full path, which passes pDimValue to ProcessColor.
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int alpha = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum mode = pPDFGraphics.BlendMode;
            int bitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType eColor = ColorType.Simple;
            {
                // Full is also chosen when only pDimValue is set, so smask can be null on that
                // path.
                if (pDimValue != -1 || smask != null )
                {
                    eColor = ColorType.Full;
                }
                else if (alpha != 255 || mode != 0 || m_eTransparencyFlags != 0)
                {
                    eColor = ColorType.Mid;
                }
            }
            // The shift comes after the path choice, which compares the unshifted opacity with
            // 255. From here on, alpha is the ready top byte of every output pixel.
            alpha = alpha << 24;

            float vscale = yScale < 1F ? 1F : yScale;
            float hscale = xScale < 1F ? 1F : xScale;
            float invArea = 1F / (hscale * vscale);

            int[] xIndex = new int[width];
            int[] xIndex2 = new int[width];
            float[] lastX = new float[width];
            float[] lastX2 = new float[width];
            float[] yCoverage = new float[m_iHeight + 1];
            float[] xCoverage = new float[m_iWidth + 1];

            for (int yy = m_iHeight; yy >= 0; yy--)
                yCoverage[yy] = 1.0f;

            for (int xx = m_iWidth; xx >= 0; xx--)
                xCoverage[xx] = 1.0f;

            float curX = offsetX * xScale;
            float firstX;
            int ix, ix2;
            for (int x = 0; x < width; x++)
            {
                firstX = curX + hscale;
                ix = (int)curX;
                ix2 = (int)firstX;
                lastX[x] = 1F - (curX - ix);
                if (ix2 >= m_iWidth)
                {
                    lastX2[x] = 1F;
                    ix2 = m_iWidth - 1;
                }
                else
                {
                    lastX2[x] = firstX - ix2;
                }

                xIndex[x] = ix;
                xIndex2[x] = ix2;
                curX = firstX;
            }

            float curY = offsetY;
            float firstY;
            int iy, iy2, sy;
            int rowOffset;
            float fRed, fGreen, fBlue;
            float rCoverage;
            int template, round;

            byte[] imageData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                i = (pBmpRect.Y + y) * bitmapStride + pBmpRect.X;

                int* iRGB = (int*) ((byte*) bmpData.Scan0 + y * stride);

                firstY = curY + vscale;
                iy = (int) curY;
                iy2 = (int) firstY;
                yCoverage[iy] = 1F - (curY - iy);
                yCoverage[iy2] = firstY - iy2;

                if (iy2 >= m_iHeight)
                    iy2 = m_iHeight - 1;

                curY = firstY;
                rowOffset = iy * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    ix = xIndex[x];
                    ix2 = xIndex2[x];
                    xCoverage[ix] = lastX[x];
                    xCoverage[ix2] = lastX2[x];

                    sy = rowOffset;
                    fRed = fGreen = fBlue = 0.0f;

                    for (template = iy; template <= iy2; template++)
                    {
                        for (int j = ix; j <= ix2; j++)
                        {
                            rCoverage = xCoverage[j] * yCoverage[template];
                            // Byte offset of source pixel j in the current row, at three bytes per
                            // pixel.
                            round = (sy + (j * 3));

                            // Byte 0 is summed as red, and the packing below places it in the
                            // lowest byte of the int.
                            fRed += imageData[round] * rCoverage;
                            fGreen += imageData[round + 1] * rCoverage;
                            fBlue += imageData[round + 2] * rCoverage;
                        }
                        sy += m_iStride;
                    }

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            // The packing is ((blue * 256 | green) * 256) | red under the alpha
                            // byte. For example, blue 0x10, green 0x20 and red 0x30 at opacity 255
                            // give 0xFF102030.
                            iRGB[x] = alpha | (((((int) (fBlue*invArea)*256 ) | (int) (fGreen*invArea))*256) | (int) (fRed*invArea));
                            break;
                        case ColorType.Mid:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], alpha | (((((int)(fBlue * invArea) * 256) | (int)(fGreen * invArea)) * 256) | (int)(fRed * invArea)), mode);
                            break;
                        case ColorType.Full:
                            // The soft-mask byte falls back to 255 when smask is null, which
                            // happens when Full was chosen for pDimValue alone.
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (smask == null ? (byte) 255 : smask[i + x]), alpha | (((((int) (fBlue*invArea)*256) | (int) (fGreen*invArea))*256) | (int) (fRed*invArea)), mode, pDimValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Downsamples 32-bit pixels of four bytes each with a vertical flip. Besides the color
        /// channels it averages the source alpha, combines that with the fill opacity, and skips
        /// any pixel whose resulting alpha is zero.
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale,int offsetX, int offsetY, int width, int height)
        {
            int alpha = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum mode = pPDFGraphics.BlendMode;
            int bitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType eColor = ColorType.Simple;
            {
                // Unlike the other methods, the image's transparency flags do not select Mid here.
                // The per-pixel alpha below decides instead whether a Simple pixel is blended.
                if (pDimValue != -1 || smask != null)
                {
                    eColor = ColorType.Full;
                }
                else if (alpha != 255 || mode != 0)
                {
                    eColor = ColorType.Mid;
                }
            }

            float vscale = yScale < 1F ? 1F : yScale;
            float hscale = xScale < 1F ? 1F : xScale;
            float invArea = 1F / (hscale * vscale);

            int[] xIndex = new int[width];
            int[] xIndex2 = new int[width];
            float[] lastX = new float[width];
            float[] lastX2 = new float[width];
            float[] yCoverage = new float[m_iHeight + 1];
            float[] xCoverage = new float[m_iWidth + 1];

            for (int yy = m_iHeight; yy >= 0; yy--)
                yCoverage[yy] = 1.0f;

            for (int xx = m_iWidth; xx >= 0; xx--)
                xCoverage[xx] = 1.0f;

            float curX = offsetX * xScale;
            float firstX;
            int ix, ix2;
            for (int x = 0; x < width; x++)
            {
                firstX = curX + hscale;
                ix = (int) curX;
                ix2 = (int) firstX;
                lastX[x] = 1F - (curX - ix);
                if (ix2 >= m_iWidth)
                {
                    lastX2[x] = 1F;
                    ix2 = m_iWidth - 1;
                }
                else
                {
                    lastX2[x] = firstX - ix2;
                }

                xIndex[x] = ix;
                xIndex2[x] = ix2;
                curX = firstX;
            }

            float curY = offsetY;
            float firstY;
            int iy, iy2, sy;
            int rowOffset;
            float fRed, fGreen, fBlue, fAlpha;
            float rCoverage;
            int template, round;
            int newAlpha;

            byte[] imageData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                i = (pBmpRect.Y + y) * bitmapStride + pBmpRect.X;

                int* iRGB = (int*) ((byte*) bmpData.Scan0 + y * stride);

                firstY = curY + vscale;
                iy = (int) curY;
                iy2 = (int) firstY;
                yCoverage[iy] = 1F - (curY - iy);
                yCoverage[iy2] = firstY - iy2;

                if (iy2 >= m_iHeight)
                    iy2 = m_iHeight - 1;

                curY = firstY;
                rowOffset = iy * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    ix = xIndex[x];
                    ix2 = xIndex2[x];
                    xCoverage[ix] = lastX[x];
                    xCoverage[ix2] = lastX2[x];

                    sy = rowOffset;
                    fRed = fGreen = fBlue = fAlpha = 0.0f;

                    for (template = iy; template <= iy2; template++)
                    {
                        for (int k = ix; k <= ix2; k++)
                        {
                            rCoverage = xCoverage[k] * yCoverage[template];
                            // Byte offset of source pixel k, at four bytes per pixel; the fourth
                            // byte is alpha.
                            round = (sy + (k * 4));

                            fRed += imageData[round] * rCoverage;
                            fGreen += imageData[round + 1] * rCoverage;
                            fBlue += imageData[round + 2] * rCoverage;
                            fAlpha += imageData[round + 3] * rCoverage;
                        }
                        sy += m_iStride;
                    }

                    // newAlpha is prepared in bits 8-15, because the packing below shifts it left
                    // by another 16 bits into the top byte.
                    switch (alpha)
                    {
                        case 0:
                            // A fill opacity of 0 leaves the destination pixel untouched. This
                            // continue moves on to the next x, not just out of the switch.
                            continue;
                        case 255:
                            // The averaged image alpha is rounded by adding 0.5 before the byte
                            // cast.
                            newAlpha = (((byte) ( ( fAlpha * invArea ) + 0.5F )) * 256); 
                            break;
                        default:
                            newAlpha = ((byte) ((fAlpha * invArea) + 0.5F));
                            switch (newAlpha)
                            {
                                case 0:
                                    // An averaged image alpha of 0 also skips the pixel and leaves
                                    // the destination as it was.
                                    continue;
                                case 255:
                                    newAlpha = alpha * 256;
                                    break;
                                default:
                                    // Multiplying two bytes and keeping bits 8-15 gives the
                                    // product divided by 256, already in position. Example: image
                                    // alpha 128 and opacity 200 give 25600 = 0x6400, so the pixel
                                    // alpha is 0x64, which is 100.
                                    newAlpha = (newAlpha * alpha) & 0xFF00;
                                    break;
                            }
                            break;
                    }

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            // Only a fully opaque result, newAlpha 0xFF00, is written directly.
                            // Any partial alpha is blended through ProcessColor, even on the
                            // Simple path.
                            if (newAlpha == 0xFF00)
                                iRGB[x] = unchecked((int) 0xFF000000) | (((((int) (fBlue * invArea) * 256) | (int) (fGreen * invArea)) * 256) | (int) (fRed * invArea));
                            else
                                iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (((newAlpha | (int) (fBlue * invArea)) * 256) | (int)(fGreen * invArea)) * 256 | (int)(fRed * invArea), mode);
                            break;
                        case ColorType.Mid:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (((newAlpha | (int) (fBlue * invArea)) * 256)| (int)(fGreen * invArea)) * 256 | (int)(fRed * invArea), mode);
                            break;
                        case ColorType.Full:
                            // The soft-mask byte falls back to 255 when smask is null, which
                            // happens when Full was chosen only because pDimValue is set.
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (smask == null ? (byte) 255 : smask[i + x]), (((newAlpha | (int) (fBlue * invArea))*256) | (int) (fGreen*invArea))*256 | (int) (fRed*invArea), mode, pDimValue);
                            break;
                    }
                }
            }
        }

        // Rotation90 methods
        protected unsafe void Loop90_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte alpha = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags != ADrawImage.MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum mode = pPDFGraphics.BlendMode;
            int bitmapStride = pPDFGraphics.BackgroundRectangle.Width;
            int i;
            ColorType eColor = ColorType.Simple;
            {
                if (smask != null)
                {
                    eColor = ColorType.Full;
                }
                else if (alpha != 255 || mode != 0 || m_eTransparencyFlags != 0)
                {
                    eColor = ColorType.Mid;
                }
            }

            float vscale = yScale < 1F ? 1F : yScale;
            float hscale = xScale < 1F ? 1F : xScale;
            float invArea = 100 / (hscale * vscale);

            int[] xIndex = new int[width];
            int[] xIndex2 = new int[width];
            float[] lastX = new float[width];
            float[] lastX2 = new float[width];
            float[] yCoverage = new float[m_iHeight + 1];
            float[] xCoverage = new float[m_iWidth + 1];

            for (int yy = m_iHeight; yy >= 0; yy--)
                yCoverage[yy] = 1.0f;

            for (int xx = m_iWidth; xx >= 0; xx--)
                xCoverage[xx] = 1.0f;

            // In this rotated variant the per-column tables hold source rows: destination column x
            // maps to a vertical span of source rows and its edge weights, stored in the xIndex
            // and lastX arrays. The start is the negated y offset converted into source units.
            float curY = -offsetY * yScale;
            float firstY;
            int iy, iy2;
            // The table is filled from the last destination column backward, so the first source
            // rows land in the rightmost column. Together with destination rows mapping to source
            // columns below, this turns the image by 90 degrees.
            for (int x = width, y = 0; y < width; )
            {
                firstY = curY + vscale;
                iy = (int) curY;
                iy2 = (int) firstY;
                // The edge-weight rule is the same as in the flip loops. Example: curY = 0.25 and
                // vscale = 1.5 give iy = 0, iy2 = 1 and weights 0.75 and 0.75, which add up to
                // vscale.
                lastX[--x] = 1F - (curY - iy);
                if (iy2 >= m_iHeight)
                {
                    lastX2[x] = 1F;
                    iy2 = m_iHeight - 1;
                }
                else
                {
                    lastX2[x] = firstY - iy2;
                }

                xIndex[x] = iy;
                xIndex2[x] = iy2;
                curY = firstY;
                y++;
            }

            float curX = offsetX;
            float firstX;
            int ix, ix2, iy3, iy4;
            int iy5;
            float fSum;
            float temp;
            byte[] imageData = m_oData;
            // Each destination row covers a horizontal span of source columns, moving on by hscale
            // per row from offsetX; here rows are written from top to bottom.
            for (int y = 0; y < height; y++)
            {
                i = (pBmpRect.Y + y) * bitmapStride + pBmpRect.X;

                int* iRGB = (int*) ((byte*) bmpData.Scan0 + y * stride);

                firstX = curX + hscale;
                ix = (int) curX;
                ix2 = (int) firstX;
                // These column edge weights are written before ix2 is clamped, so xCoverage can be
                // written at index m_iWidth, which its extra slot covers.
                xCoverage[ix] = 1F - (curX - ix);
                xCoverage[ix2] = firstX - ix2;

                if (ix2 >= m_iWidth)
                    ix2 = m_iWidth - 1;

                curX = firstX;

                for (int x = 0; x < width; x++)
                {
                    iy = xIndex[x];
                    iy2 = xIndex2[x];
                    // The left edge weight goes in before the right one, so when both indices are
                    // the same after clamping, the right weight is the one used.
                    yCoverage[iy] = lastX[x];
                    yCoverage[iy2] = lastX2[x];

                    // Byte offset of the first source row in this column's span.
                    iy3 = iy * m_iStride;
                    fSum = 0.0f;

                    for (iy4 = iy; iy4 <= iy2; iy4++)
                    {
                        iy5 = ix;
                        for (; iy5 <= ix2; iy5++)
                        {
                            // This uses the same most-significant-first bit test as the flip
                            // variant.
                            if ((imageData[iy3 + (iy5 >> 3)] & (1 << (~iy5 & 0x07))) > 0)
                            {
                                fSum += xCoverage[iy5] * yCoverage[iy4];
                            }
                        }
                        iy3 += m_iStride;
                    }
                    temp = fSum*invArea;

                    switch (eColor)
                    {
                        case ColorType.Simple:
                            iRGB[x] = jt[(int)temp];
                            break;
                        case ColorType.Mid:
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], jt[(int)temp], mode);
                            break;
                        case ColorType.Full:
                            // smask is set whenever this path is chosen. The mask byte comes from
                            // this pixel's position in the background.
                            iRGB[x] = APDFGraphics.ProcessColor(iRGB[x], (smask == null ? (byte) 255 : smask[i + x]), jt[(int)temp], mode, -1);
                            break;
                    }
                }
            }
        }
    }
}
