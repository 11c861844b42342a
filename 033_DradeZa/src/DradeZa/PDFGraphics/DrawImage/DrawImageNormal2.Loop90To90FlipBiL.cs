/*
 * Renders a source image held in m_oData, with row stride m_iStride, into a 32-bit destination
 * bitmap turned by 90 degrees, with bilinear filtering. There are variants for 1-bit, 8-bit
 * palette, 24-bit and 32-bit sources, plus flipped 1-bit and 8-bit versions. Each method first
 * picks a ColorType: Simple, Mid (ApplyMatte with the blend mode) or Full (ApplyMatte with a
 * SMaskData byte and a dim value). It then precomputes, for every destination column, the byte
 * offsets of the two source rows it samples and the vertical fraction between them. In the pixel
 * loops, each destination row maps to one source column and its right neighbour, while each
 * destination column maps to a source row, which is what turns the image. The flipped variants
 * step source rows upwards from offsetY instead of downwards from width-1-offsetY.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Samples a 1-bit source, stored most significant bit first in each byte, by summing the
        /// bilinear weights of whichever of the four neighbours are set, and turns that coverage
        /// into a colour through fwk. Destination row r reads source column r*xScale+offsetX, and
        /// destination column m reads source row (width-1-offsetY-m)*yScale; width counts
        /// destination columns and height destination rows.
        /// </summary>
        protected unsafe void Loop90_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The soft mask bytes are dropped when this image's own transparency flag is SMask; a
            // non-null array selects the Full path.
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            // Simple writes the colour as it is, Mid blends it with ApplyMatte and the blend mode,
            // and Full also passes a mask byte and the dim value; Simple survives only with no
            // mask, opacity 255, and both blend mode and transparency flag zero.
            ColorType colorType = ColorType.Simple;
            if (maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            // One entry per destination column: the byte offset of the upper source row, the
            // offset of the row below it, and the fraction between the two.
            int[] yTop = new int[width];
            int[] yBottom = new int[width];
            float[] yDelta = new float[width];
            // Unflipped order: destination column 0 samples source row width-1-offsetY and each
            // next column one row higher.
            int num2 = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                int num7 = num2;
                num2 = num7 - 1;
                float num6 = (float)num7 * yScale;
                // Truncation picks the upper row, for example row 7 at yScale 1.5 gives 10.5, so
                // row 10 with yDelta 0.5.
                yTop[i] = (int)num6 * m_iStride;
                yBottom[i] = yTop[i] + m_iStride;
                yDelta[i] = num6 - (float)(int)num6;
            }
            // Rows fall as k rises, so any lower row lying past the end of m_oData is at the start
            // of the arrays; those collapse onto the upper row with zero weight, and the loop
            // stops at the first entry that fits.
            for (int k = 0; k < width && yBottom[k] >= m_oData.Length; k++)
            {
                yBottom[k] = yTop[k];
                yDelta[k] = 0f;
            }
            byte[] oData = m_oData;
            // Each destination row reads one source column and its right neighbour, and the inner
            // loop then walks the precomputed source rows.
            for (int num8 = height - 1; num8 >= 0; num8--)
            {
                // Index of this row's first pixel in the mask, which is laid out row by row with
                // the background rectangle's width.
                int num9 = (pBmpRect.Y + num8) * width2 + pBmpRect.X;
                // The cast to long keeps row*stride from overflowing; ptr then indexes 4-byte
                // destination pixels.
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num8 * (long)stride);
                float num10 = (float)num8 * xScale + (float)offsetX;
                int num11 = (int)num10;
                // The right neighbour falls back to the same column on the last source column, so
                // the read stays inside the row.
                int num12 = ((num11 + 1 == m_iWidth) ? num11 : (num11 + 1));
                float num13 = num10 - (float)num11;
                float num14 = 1f - num13;
                // Masks pick the pixel's bit within its byte, most significant first: column 10
                // gives ~10&7 = 5, mask 0x20, in byte 10>>3 = 1, and column 11 gives mask 0x10 in
                // the same byte.
                int num15 = 1 << (~num11 & 7);
                int num16 = 1 << (~num12 & 7);
                num11 = num11 >> 3;
                num12 = num12 >> 3;
                for (int m = 0; m < width; m++)
                {
                    float num17 = yDelta[m];
                    float num18 = 1f - num17;
                    int num19 = yTop[m];
                    int num20 = yBottom[m];
                    // Coverage runs from 0 to 1: with x fraction 0.25 and yDelta 0.5, if only the
                    // two left pixels are set it is 0.75*0.5 + 0.75*0.5 = 0.75.
                    float coverage = (((oData[num19 + num11] & num15) != 0) ? (num14 * num18) : 0f) + (((oData[num20 + num11] & num15) != 0) ? (num14 * num17) : 0f) + (((oData[num19 + num12] & num16) != 0) ? (num13 * num18) : 0f) + (((oData[num20 + num12] & num16) != 0) ? (num13 * num17) : 0f);
                    // Coverage is scaled to a whole percent from 0 to 100 to index fwk, so 0.75
                    // reads entry 75.
                    int color = fwk[(int)(coverage * 100f)];
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        ptr[m] = color;
                        break;
                    case ColorType.Mid:
                        ptr[m] = APDFGraphics.ApplyMatte(ptr[m], color, _BlendMode);
                        break;
                    case ColorType.Full:
                        {
                            // Mask byte of the background pixel under this destination pixel, or
                            // byte.MaxValue when there is no mask.
                            int index = num9 + m;
                            ptr[m] = APDFGraphics.ApplyMatte(ptr[m], (maskDat != null) ? maskDat[index] : byte.MaxValue, color, _BlendMode, pDimValue);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the 1-bit variant, for 8-bit indices: each of the four neighbours is
        /// looked up in a palette, and the ARGB channels are blended with integer weights in
        /// sixteenths.
        /// </summary>
        protected unsafe void Loop90_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            // Built once per call from opacity and dim value; the Full path below passes -1
            // instead of pDimValue, the value for which the 24- and 32-bit variants do not force
            // Full.
            int[] palette = BuildTempPalette(fillOpacity, pDimValue);
            int[] yTop = new int[width];
            int[] yBottom = new int[width];
            int[] yDelta = new int[width];
            int num2 = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                int num7 = num2;
                num2 = num7 - 1;
                float num6 = (float)num7 * yScale;
                yTop[i] = (int)num6 * m_iStride;
                yBottom[i] = yTop[i] + m_iStride;
                // Vertical fraction in sixteenths, from 0 to 15, so 10.5 gives 8.
                yDelta[i] = (byte)((num6 - (float)(int)num6) * 16f);
            }
            for (int k = 0; k < width && yBottom[k] >= m_oData.Length; k++)
            {
                yBottom[k] = yTop[k];
                yDelta[k] = 0;
            }
            byte[] oData = m_oData;
            for (int num8 = height - 1; num8 >= 0; num8--)
            {
                int num9 = (pBmpRect.Y + num8) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num8 * (long)stride);
                float num10 = (float)num8 * xScale + (float)offsetX;
                int num11 = (int)num10;
                int num12 = ((num11 + 1 == m_iWidth) ? num11 : (num11 + 1));
                // Horizontal fraction in sixteenths and its complement; each of the four weights
                // is a product of one horizontal and one vertical part, so they always sum to
                // 16*16 = 256.
                int num13 = (int)((num10 - (float)num11) * 16f);
                int num14 = 16 - num13;
                for (int m = 0; m < width; m++)
                {
                    int num15 = yDelta[m];
                    // With x fraction 4 and yDelta 8, bottom-left is 12*8 = 96, bottom-right 4*8 =
                    // 32, top-left 12*8 = 96 and top-right 4*8 = 32, totalling 256.
                    int num16 = num14 * num15;
                    int num17 = num13 * num15;
                    int num18 = 16 - num15;
                    int num19 = num14 * num18;
                    int num20 = num13 * num18;
                    int num21 = yTop[m];
                    int num22 = yBottom[m];
                    int num23 = palette[oData[num21 + num11]];
                    int num24 = palette[oData[num21 + num12]];
                    int num25 = palette[oData[num22 + num11]];
                    int num26 = palette[oData[num22 + num12]];
                    // Each channel is weighted in place; the sum is at most 0xFF00 times its
                    // channel position, so masking and shifting right by 8 divides by 256. The red
                    // sum can pass int range and turn negative, but the arithmetic shift and the
                    // 0xFF0000 mask still leave the right byte.
                    int num27 = ((((num23 & 0xFF) * num19) + ((num25 & 0xFF) * num16) + ((num24 & 0xFF) * num20) + ((num26 & 0xFF) * num17)) & 0xFF00) >> 8;
                    int num28 = ((((num23 & 0xFF00) * num19) + ((num25 & 0xFF00) * num16) + ((num24 & 0xFF00) * num20) + ((num26 & 0xFF00) * num17)) & 0xFF0000) >> 8;
                    int num29 = ((num23 & 0xFF0000) * num19 + (num25 & 0xFF0000) * num16 + (num24 & 0xFF0000) * num20 + (num26 & 0xFF0000) * num17) >> 8 & 0xFF0000;
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        // Simple ignores the palette alpha and writes the pixel opaque.
                        ptr[m] = -16777216 | num29 | num28 | num27;
                        break;
                    case ColorType.Mid:
                        {
                            // Alpha is first moved down to the red position, so its weighted sum
                            // lands in the top byte, which the mask then keeps.
                            int matteColor = ((num23 >> 8 & 0xFF0000) * num19 + (num25 >> 8 & 0xFF0000) * num16 + (num24 >> 8 & 0xFF0000) * num20 + (num26 >> 8 & 0xFF0000) * num17) & unchecked((int)0xFF000000);
                            ptr[m] = APDFGraphics.ApplyMatte(ptr[m], matteColor | num29 | num28 | num27, _BlendMode);
                            break;
                        }
                    case ColorType.Full:
                        {
                            int matteColor = ((num23 >> 8 & 0xFF0000) * num19 + (num25 >> 8 & 0xFF0000) * num16 + (num24 >> 8 & 0xFF0000) * num20 + (num26 >> 8 & 0xFF0000) * num17) & unchecked((int)0xFF000000);
                            ptr[m] = APDFGraphics.ApplyMatte(ptr[m], (maskDat != null) ? maskDat[num9 + m] : byte.MaxValue, matteColor | num29 | num28 | num27, _BlendMode, -1);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping for 3-byte source pixels: bytes at offsets 0, 1 and 2 go to bits 0-7, 8-15
        /// and 16-23 of the output, with the fill opacity as alpha.
        /// </summary>
        protected unsafe void Loop90_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            // Unlike the 1- and 8-bit variants, a dim value other than -1 alone also selects Full;
            // maskDat may then be null, and each pixel gets byte.MaxValue as its mask byte.
            if (pDimValue != -1 || maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            // Opacity moves into the alpha byte so it can be ORed straight into the colour, so 255
            // becomes 0xFF000000.
            fillOpacity <<= 24;
            int[] yTop = new int[width];
            int[] yBotton = new int[width];
            int[] yDelta = new int[width];
            int num2 = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                int num8 = num2;
                num2 = num8 - 1;
                float num7 = (float)num8 * yScale;
                yTop[i] = (int)num7 * m_iStride;
                yBotton[i] = yTop[i] + m_iStride;
                yDelta[i] = (byte)((num7 - (float)(int)num7) * 16f);
            }
            for (int k = 0; k < width && yBotton[k] >= m_oData.Length; k++)
            {
                yBotton[k] = yTop[k];
                yDelta[k] = 0;
            }
            byte[] oData = m_oData;
            for (int num9 = height - 1; num9 >= 0; num9--)
            {
                int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num9 * (long)stride);
                float num11 = (float)num9 * xScale + (float)offsetX;
                int num12 = (int)num11;
                int num13 = ((num12 + 1 == m_iWidth) ? num12 : (num12 + 1));
                int num14 = (int)((num11 - (float)num12) * 16f);
                int num15 = 16 - num14;
                // Pixel columns become byte offsets, at 3 bytes per pixel.
                num12 *= 3;
                num13 *= 3;
                for (int m = 0; m < width; m++)
                {
                    int num16 = yDelta[m];
                    int num17 = num15 * (16 - num16);
                    int num18 = num15 * num16;
                    int num19 = num14 * (16 - num16);
                    int num20 = num14 * num16;
                    int num21 = yTop[m];
                    int num22 = yBotton[m];
                    // Each sum carries its blended byte times 256, so the 0xFF00 mask picks that
                    // byte; it is shifted down for bits 0-7, kept for 8-15, and multiplied by 256
                    // for 16-23.
                    int num23 = ((oData[num21 + num12] * num17 + oData[num22 + num12] * num18 + oData[num21 + num13] * num19 + oData[num22 + num13] * num20) & 0xFF00) >> 8;
                    int num24 = oData[num21 + num12 + 1] * num17 + oData[num22 + num12 + 1] * num18 + oData[num21 + num13 + 1] * num19 + oData[num22 + num13 + 1] * num20 & 0xFF00;
                    int num25 = (oData[num21 + num12 + 2] * num17 + oData[num22 + num12 + 2] * num18 + oData[num21 + num13 + 2] * num19 + oData[num22 + num13 + 2] * num20 & 0xFF00) * 256;
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        ptr[m] = -16777216 | num25 | num24 | num23;
                        break;
                    case ColorType.Mid:
                        ptr[m] = APDFGraphics.ApplyMatte(ptr[m], fillOpacity | num25 | num24 | num23, _BlendMode);
                        break;
                    case ColorType.Full:
                        ptr[m] = APDFGraphics.ApplyMatte(ptr[m], (maskDat != null) ? maskDat[num10 + m] : byte.MaxValue, fillOpacity | num25 | num24 | num23, _BlendMode, pDimValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping for 4-byte source pixels: the first three bytes blend as in the 24-bit
        /// variant, and the fourth becomes alpha combined with the fill opacity.
        /// </summary>
        protected unsafe void Loop90_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (pDimValue != -1 || maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0)
            {
                colorType = ColorType.Mid;
            }
            // Opacity is put on the same scale as the blended byte sums, so 255 becomes 0xFF00
            // (65280), the value tested below.
            fillOpacity <<= 8;
            int[] yTop = new int[width];
            int[] yBotton = new int[width];
            int[] yDelta = new int[width];
            int num = width - 1 - offsetY;
            for (int i = 0; i < width; i++)
            {
                int num8 = num;
                num = num8 - 1;
                float num7 = (float)num8 * yScale;
                yTop[i] = (int)num7 * m_iStride;
                yBotton[i] = yTop[i] + m_iStride;
                yDelta[i] = (byte)((num7 - (float)(int)num7) * 16f);
            }
            for (int j = 0; j < width && yBotton[j] >= m_oData.Length; j++)
            {
                yBotton[j] = yTop[j];
                yDelta[j] = 0;
            }
            // Alpha of the current pixel in the top byte; every path that reaches the switch sets
            // it first.
            int runningColor3 = 0;
            byte[] oData = m_oData;
            for (int num9 = height - 1; num9 >= 0; num9--)
            {
                int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num9 * (long)stride);
                float num11 = (float)num9 * xScale + (float)offsetX;
                int num12 = (int)num11;
                // Right-neighbour clamp as in the other variants; the columns are then turned into
                // byte offsets at 4 bytes per pixel.
                int num13 = ((num12 + 1 == m_iWidth) ? num12 : (num12 + 1));
                int num14 = (int)((num11 - (float)num12) * 16f);
                int num15 = 16 - num14;
                num12 *= 4;
                num13 *= 4;
                for (int num17 = 0; num17 < width; num17++)
                {
                    int num18 = yDelta[num17];
                    int num19 = num15 * num18;
                    int num20 = num14 * num18;
                    int num21 = 16 - num18;
                    int num22 = num15 * num21;
                    int num23 = num14 * num21;
                    int num24 = yTop[num17];
                    int num25 = yBotton[num17];
                    int num26 = ((oData[num24 + num12] * num22 + oData[num25 + num12] * num19 + oData[num24 + num13] * num23 + oData[num25 + num13] * num20) & 0xFF00) >> 8;
                    int num27 = oData[num24 + num12 + 1] * num22 + oData[num25 + num12 + 1] * num19 + oData[num24 + num13 + 1] * num23 + oData[num25 + num13 + 1] * num20 & 0xFF00;
                    int num28 = (oData[num24 + num12 + 2] * num22 + oData[num25 + num12 + 2] * num19 + oData[num24 + num13 + 2] * num23 + oData[num25 + num13 + 2] * num20 & 0xFF00) * 256;
                    int num29 = fillOpacity;
                    // Opacity is the same for every pixel, so at zero every pixel is skipped and
                    // the destination stays as it was.
                    if (num29 == 0)
                    {
                        continue;
                    }
                    // At full opacity the blended alpha byte moves straight to bits 24-31.
                    if (num29 == 65280)
                    {
                        runningColor3 = (oData[num24 + num12 + 3] * num22 + oData[num25 + num12 + 3] * num19 + oData[num24 + num13 + 3] * num23 + oData[num25 + num13 + 3] * num20 & 0xFF00) << 16;
                    }
                    else
                    {
                        // At partial opacity, zero alpha leaves the pixel untouched and fully
                        // opaque 0xFF00 uses the opacity alone; otherwise the two multiply, so
                        // alpha 128 (0x8000) times opacity 128 (0x8000) gives 0x40000000, which is
                        // alpha 64.
                        runningColor3 = oData[num24 + num12 + 3] * num22 + oData[num25 + num12 + 3] * num19 + oData[num24 + num13 + 3] * num23 + oData[num25 + num13 + 3] * num20 & 0xFF00;
                        if (runningColor3 == 0)
                        {
                            continue;
                        }
                        runningColor3 = ((runningColor3 != 65280) ? (runningColor3 * fillOpacity & unchecked((int)0xFF000000)) : (fillOpacity << 16));
                    }
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        // Simple still blends when alpha is below full, because the source carries
                        // its own alpha; only fully opaque pixels are written directly.
                        if (runningColor3 == -16777216)
                        {
                            ptr[num17] = -16777216 | num28 | num27 | num26;
                        }
                        else
                        {
                            ptr[num17] = APDFGraphics.ApplyMatte(ptr[num17], runningColor3 | num28 | num27 | num26, _BlendMode);
                        }
                        break;
                    case ColorType.Mid:
                        ptr[num17] = APDFGraphics.ApplyMatte(ptr[num17], runningColor3 | num28 | num27 | num26, _BlendMode);
                        break;
                    case ColorType.Full:
                        ptr[num17] = APDFGraphics.ApplyMatte(ptr[num17], (maskDat != null) ? maskDat[num10 + num17] : byte.MaxValue, runningColor3 | num28 | num27 | num26, _BlendMode, pDimValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the 1-bit variant along the source rows: destination column m samples source
        /// row (offsetY+m)*yScale, so rows increase with m.
        /// </summary>
        protected unsafe void Loop90Flip_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            int[] yTop = new int[width];
            int[] yBottom = new int[width];
            float[] yDelta = new float[width];
            int num2 = offsetY;
            for (int i = 0; i < width; i++)
            {
                int num7 = num2;
                num2 = num7 + 1;
                float num6 = (float)num7 * yScale;
                yTop[i] = (int)num6 * m_iStride;
                yBottom[i] = yTop[i] + m_iStride;
                yDelta[i] = num6 - (float)(int)num6;
            }
            // Rows grow with the index here, so entries whose lower row would pass the end of
            // m_oData sit at the end; the loop walks back from the last entry and stops at the
            // first that fits.
            for (int num8 = width - 1; num8 > -1 && yBottom[num8] >= m_oData.Length; num8--)
            {
                yBottom[num8] = yTop[num8];
                yDelta[num8] = 0f;
            }
            byte[] oData = m_oData;
            for (int num9 = height - 1; num9 >= 0; num9--)
            {
                int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num9 * (long)stride);
                float num11 = (float)num9 * xScale + (float)offsetX;
                int num12 = (int)num11;
                int num13 = ((num12 + 1 == m_iWidth) ? num12 : (num12 + 1));
                float num14 = num11 - (float)num12;
                float num15 = 1f - num14;
                // Same most-significant-first bit masks and byte offsets as in the unflipped 1-bit
                // variant.
                int num16 = 1 << (~num12 & 7);
                int num17 = 1 << (~num13 & 7);
                num12 >>= 3;
                num13 >>= 3;
                for (int j = 0; j < width; j++)
                {
                    float num18 = yDelta[j];
                    float num19 = 1f - num18;
                    int num20 = yTop[j];
                    int num21 = yBottom[j];
                    float coverage = (((oData[num20 + num12] & num16) != 0) ? (num15 * num19) : 0f) + (((oData[num21 + num12] & num16) != 0) ? (num15 * num18) : 0f) + (((oData[num20 + num13] & num17) != 0) ? (num14 * num19) : 0f) + (((oData[num21 + num13] & num17) != 0) ? (num14 * num18) : 0f);
                    int color = fwk[(int)(coverage * 100f)];
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        ptr[j] = color;
                        break;
                    case ColorType.Mid:
                        ptr[j] = APDFGraphics.ApplyMatte(ptr[j], color, _BlendMode);
                        break;
                    case ColorType.Full:
                        {
                            int index = num10 + j;
                            ptr[j] = APDFGraphics.ApplyMatte(ptr[j], (maskDat != null) ? maskDat[index] : byte.MaxValue, color, _BlendMode, pDimValue);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flipped counterpart of the 8-bit variant, with the same palette lookup, sixteenth-step
        /// weights and channel arithmetic.
        /// </summary>
        protected unsafe void Loop90Flip_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] maskDat = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum _BlendMode = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (maskDat != null)
            {
                colorType = ColorType.Full;
            }
            else if (fillOpacity != 255 || _BlendMode != 0 || m_eTransparencyFlags != 0)
            {
                colorType = ColorType.Mid;
            }
            int[] palette = BuildTempPalette(fillOpacity, pDimValue);
            int[] yTop = new int[width];
            int[] yBottom = new int[width];
            int[] yDelta = new int[width];
            int num2 = offsetY;
            for (int i = 0; i < width; i++)
            {
                int num7 = num2;
                num2 = num7 + 1;
                float num6 = (float)num7 * yScale;
                yTop[i] = (int)num6 * m_iStride;
                yBottom[i] = yTop[i] + m_iStride;
                yDelta[i] = (byte)((num6 - (float)(int)num6) * 16f);
            }
            // Same end-of-data clamp as the flipped 1-bit variant, walking back from the last
            // column.
            for (int num8 = width - 1; num8 > -1 && yBottom[num8] >= m_oData.Length; num8--)
            {
                yBottom[num8] = yTop[num8];
                yDelta[num8] = 0;
            }
            byte[] oData = m_oData;
            for (int num9 = height - 1; num9 >= 0; num9--)
            {
                int num10 = (pBmpRect.Y + num9) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)(void*)bmpData.Scan0 + (long)num9 * (long)stride);
                float num11 = (float)num9 * xScale + (float)offsetX;
                int num12 = (int)num11;
                int num13 = ((num12 + 1 == m_iWidth) ? num12 : (num12 + 1));
                int num14 = (int)((num11 - (float)num12) * 16f);
                int num15 = 16 - num14;
                for (int j = 0; j < width; j++)
                {
                    int num16 = yDelta[j];
                    int num17 = num15 * num16;
                    int num18 = num14 * num16;
                    int num19 = 16 - num16;
                    int num20 = num15 * num19;
                    int num21 = num14 * num19;
                    int num22 = yTop[j];
                    int num23 = yBottom[j];
                    int num24 = palette[oData[num22 + num12]];
                    int num25 = palette[oData[num22 + num13]];
                    int num26 = palette[oData[num23 + num12]];
                    int num27 = palette[oData[num23 + num13]];
                    // As in the unflipped 8-bit variant, each masked sum shifted right by 8
                    // divides by the weight total of 256.
                    int num28 = ((((num24 & 0xFF) * num20) + ((num26 & 0xFF) * num17) + ((num25 & 0xFF) * num21) + ((num27 & 0xFF) * num18)) & 0xFF00) >> 8;
                    int num29 = ((((num24 & 0xFF00) * num20) + ((num26 & 0xFF00) * num17) + ((num25 & 0xFF00) * num21) + ((num27 & 0xFF00) * num18)) & 0xFF0000) >> 8;
                    int num30 = ((num24 & 0xFF0000) * num20 + (num26 & 0xFF0000) * num17 + (num25 & 0xFF0000) * num21 + (num27 & 0xFF0000) * num18) >> 8 & 0xFF0000;
                    switch (colorType)
                    {
                    case ColorType.Simple:
                        ptr[j] = -16777216 | num30 | num29 | num28;
                        break;
                    case ColorType.Mid:
                        {
                            int matteColor = ((num24 >> 8 & 0xFF0000) * num20 + (num26 >> 8 & 0xFF0000) * num17 + (num25 >> 8 & 0xFF0000) * num21 + (num27 >> 8 & 0xFF0000) * num18) & unchecked((int)0xFF000000);
                            ptr[j] = APDFGraphics.ApplyMatte(ptr[j], matteColor | num30 | num29 | num28, _BlendMode);
                            break;
                        }
                    case ColorType.Full:
                        {
                            // Palette alpha is blended only for Mid and Full; Simple above writes
                            // the pixel opaque.
                            int matteColor = ((num24 >> 8 & 0xFF0000) * num20 + (num26 >> 8 & 0xFF0000) * num17 + (num25 >> 8 & 0xFF0000) * num21 + (num27 >> 8 & 0xFF0000) * num18) & unchecked((int)0xFF000000);
                            ptr[j] = APDFGraphics.ApplyMatte(ptr[j], (maskDat != null) ? maskDat[num10 + j] : byte.MaxValue, matteColor | num30 | num29 | num28, _BlendMode, -1);
                            break;
                        }
                    }
                }
            }
        }
    }
}
