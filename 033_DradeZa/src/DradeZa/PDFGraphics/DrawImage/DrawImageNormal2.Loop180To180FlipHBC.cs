/*
 * Resamples a source image held in m_oData (rows of m_iStride bytes, m_iWidth by m_iHeight pixels)
 * into a 32-bit destination bitmap by weighted box averaging, writing destination columns in
 * reverse order. Each method first builds per-column source spans and edge weights once, then
 * walks destination rows, sets the row weights, sums each box and packs the average into an int
 * pixel. That pixel is either written directly or combined with the existing pixel through
 * APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal or _Full, according to a ColorType chosen from
 * fill opacity, blend mode, soft mask and dim value. The variants differ by source layout (1-bit,
 * 8-bit palette, 24-bit, 32-bit) and by row order: Loop180_32Bit_HBC fills rows from the bottom
 * up. The weight arrays are shared across columns and rows, so endpoint weights must be rewritten
 * before every sum.
 */
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Reads four bytes per source pixel and reverses both axes: destination rows are filled
        /// from height-1 down to 0 while the source y advances from offsetY, and destination
        /// columns are filled from the last one back. Source alpha is averaged, scaled by the fill
        /// opacity and packed into the top byte.
        /// </summary>
        protected unsafe void Loop180_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] array;
            // The graphics state's mask is used only when this image's own transparency is not an
            // SMask; otherwise array2 stays null and Full mode can come only from pDimValue.
            if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
            {
                array = pPDFGraphics.SMaskData;
            }
            else
            {
                array = null;
            }
            byte[] array2 = array;
            BlendModeEnum eBlendModeFlags = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            int num12;
            ColorType destColorParaFlags = ColorType.Simple;
            // Full is needed when a dim value or a mask must reach the blend function; Mid when
            // opacity is below 255 or the blend mode is non-zero. Simple remains only for fully
            // opaque normal drawing, which allows a direct write of opaque pixels.
            if (pDimValue != -1 || array2 != null)
            {
                destColorParaFlags = ColorType.Full;
            }
            else if (fillOpacity != 255 || eBlendModeFlags != 0)
            {
                destColorParaFlags = ColorType.Mid;
            }
            float num;
            // A scale below 1 is raised to 1, so each box spans at least one source pixel and the
            // source position advances by at least one pixel per destination pixel.
            if (!(yScale < 1f))
            {
                num = yScale;
            }
            else
            {
                num = 1f;
            }
            float num2 = num;
            float num13;
            if (!(xScale < 1f))
            {
                num13 = xScale;
            }
            else
            {
                num13 = 1f;
            }
            float num3 = num13;
            // Reciprocal of the box area, used to turn weighted sums into averages. With xScale 2
            // and yScale 2 it is 0.25; the row and column weights of each box then add to 2, so a
            // box of four full pixels averages to their mean.
            float num4 = 1f / (num3 * num2);
            // array3 and array4 hold the first and last source column of each destination column,
            // and array5 and array6 the weights of those two edge columns. They are the same for
            // every row, so they are built once here.
            int[] array3 = new int[width];
            int[] array4 = new int[width];
            float[] array5 = new float[width];
            float[] array6 = new float[width];
            // Per-source-row and per-source-column weights start at 1 because interior pixels of a
            // span are never rewritten; only span endpoints get partial weights. array7 has a slot
            // past the last row because the end weight is stored before the row index is clamped.
            float[] array7 = new float[m_iHeight + 1];
            float[] array8 = new float[m_iWidth + 1];
            int num5 = m_iHeight;
            for (; num5 >= 0; num5--)
            {
                array7[num5] = 1f;
            }
            int num6 = m_iWidth;
            for (; num6 >= 0; num6--)
            {
                array8[num6] = 1f;
            }
            // The horizontal start is -offsetX times the raw xScale, while the vertical start
            // below is offsetY unchanged.
            float num7 = -offsetX * xScale;
            int num17 = width;
            int num18 = 0;
            for (; num18 < width; num18++)
            {
                float num14 = num7 + num3;
                int num15 = (int)num7;
                int num16 = (int)num14;
                float[] array9 = array5;
                // Decrementing before use fills the tables from the last destination column
                // backwards, so destination column width-1 receives the leftmost source span.
                num17--;
                // The first column counts only the part not already passed. With xScale 1.5,
                // column spans are 0..1.5 (column 0 weight 1, column 1 weight 0.5) and then 1.5..3
                // (column 1 weight 0.5, column 2 weight 1, column 3 weight 0).
                array9[num17] = 1f - (num7 - num15);
                // A span running past the right edge is cut at the last source column, which is
                // then counted at full weight.
                if (num16 >= m_iWidth)
                {
                    array6[num17] = 1f;
                    num16 = m_iWidth - 1;
                }
                else
                {
                    array6[num17] = num14 - num16;
                }
                array3[num17] = num15;
                array4[num17] = num16;
                // The next span starts where this one ended, so neighbouring spans share one
                // endpoint column and never overlap otherwise.
                num7 = num14;
            }
            float num8 = offsetY;
            byte[] oData = m_oData;
            // Destination rows run bottom-up while num8 moves down the source, which reverses the
            // image vertically.
            int num19 = height - 1;
            for (; num19 >= 0; num19--)
            {
                // Index of this row's first pixel in the mask, which is laid out with the
                // background rectangle's width per row.
                num12 = (pBmpRect.Y + num19) * width2 + pBmpRect.X;
                unsafe
                {
                    // Row start in the locked destination bitmap; the long cast keeps row times
                    // stride from overflowing int.
                    int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)num19 * stride);
                    float num26 = num8 + num2;
                    int num27 = (int)num8;
                    int num28 = (int)num26;
                    // Edge weights for the source rows this destination row covers, set in the
                    // same way as the column weights.
                    array7[num27] = 1f - (num8 - num27);
                    array7[num28] = num26 - num28;
                    if (num28 >= m_iHeight)
                    {
                        num28 = m_iHeight - 1;
                    }
                    num8 = num26;
                    // Byte offset of the first source row in the box.
                    int num29 = num27 * m_iStride;
                    num18 = 0;
                    while (num18 < width)
                    {
                        int num30 = array3[num18];
                        int num31 = array4[num18];
                        // Neighbouring columns share an endpoint with different weights (column 1
                        // in the 1.5 example is 0.5 for both, but in general the values differ),
                        // so both edge weights are rewritten here before each sum; reusing them
                        // from the previous column would misweight the box.
                        array8[num30] = array5[num18];
                        array8[num31] = array6[num18];
                        int num32 = num29;
                        float r = 0f;
                        float g = 0f;
                        float b = 0f;
                        float a = 0f;
                        int num37 = num27;
                        while (num37 <= num28)
                        {
                            int num38 = num30;
                            while (num38 <= num31)
                            {
                                // Weight of one source pixel is its column weight times its row
                                // weight; each source pixel occupies four consecutive bytes.
                                float num35 = array8[num38] * array7[num37];
                                int num34 = num32 + num38 * 4;
                                r += (float)(int)oData[num34] * num35;
                                g += (float)(int)oData[num34 + 1] * num35;
                                b += (float)(int)oData[num34 + 2] * num35;
                                a += (float)(int)oData[num34 + 3] * num35;
                                num38++;
                            }
                            num32 = num32 + m_iStride;
                            num37++;
                        }
                        // A fill opacity of zero leaves the destination pixel unchanged.
                        if (fillOpacity != 0)
                        {
                            // Rounded average alpha of the box, 0..255.
                            int alpha = (byte)(a * num4 + 0.5f);
                            // With partial opacity, a box that averages to zero alpha is skipped.
                            if (fillOpacity == 255 || alpha != 0)
                            {
                                if (fillOpacity == 255)
                                {
                                    // Alpha is placed in bits 8-15; the packing expression below
                                    // multiplies twice more by 256, moving it to bits 24-31.
                                    alpha *= 256;
                                }
                                else if (alpha == 255)
                                {
                                    // Opaque source alpha takes the fill opacity exactly; the
                                    // general product would lose one step, since 255 × 128 &
                                    // 0xFF00 gives 0x7F00 (127) instead of 128.
                                    alpha = fillOpacity * 256;
                                }
                                else
                                {
                                    // Product of alpha and opacity divided by 256, kept in bits
                                    // 8-15. Example: alpha 128 and opacity 128 give 16384, which
                                    // is 0x4000, so alpha 64.
                                    alpha = alpha * fillOpacity & 0xFF00;
                                }
                                switch (destColorParaFlags)
                                {
                                    case ColorType.Simple:
                                        // In Simple mode the fill opacity is 255, so alpha is just
                                        // the rounded source alpha; an opaque result is written
                                        // without blending.
                                        if (alpha == 0xFF00)
                                        {
                                            // Source byte 0 goes to the low byte, byte 1 to bits
                                            // 8-15 and byte 2 to bits 16-23, so the source byte
                                            // order is kept in the packed int.
                                            ptr[num18] = -16777216 | ((int)(b * num4) * 256 | (int)(g * num4)) * 256 | (int)(r * num4);
                                        }
                                        else
                                        {
                                            ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num18], ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags);
                                        }
                                        break;
                                    case ColorType.Mid:
                                        ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num18], ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags);
                                        break;
                                    case ColorType.Full:
                                        // The mask byte for this pixel is passed, or 255 when
                                        // there is no mask and Full was chosen for the dim value.
                                        ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Full(ptr[num18], (array2 != null) ? array2[num12 + num18] : byte.MaxValue, ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags, pDimValue);
                                        break;
                                }
                            }
                        }
                        num18++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one bit per source pixel, most significant bit first, fills destination rows
        /// top-down and reverses the columns. The weighted share of set bits in each box becomes an
        /// index from 0 to 100 into the fwk table, whose entry is the pixel.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // In this method fillOpacity only selects the mode; it is not applied to the pixel.
            byte fillOpacity = (byte)pPDFGraphics.FillOpacity;
            byte[] array;
            if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
            {
                array = pPDFGraphics.SMaskData;
            }
            else
            {
                array = null;
            }
            byte[] array2 = array;
            BlendModeEnum eBlendModeFlags = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            int num10;
            ColorType destColorParaFlags = ColorType.Simple;
            // Full is chosen only for a mask; pDimValue is not considered. Any non-zero
            // transparency flag on the image also forces blending.
            if (array2 != null)
            {
                destColorParaFlags = ColorType.Full;
            }
            else if (fillOpacity != byte.MaxValue || eBlendModeFlags != 0 || m_eTransparencyFlags != 0)
            {
                destColorParaFlags = ColorType.Mid;
            }
            float num;
            if (!(yScale < 1f))
            {
                num = yScale;
            }
            else
            {
                num = 1f;
            }
            float num2 = num;
            float num11;
            if (!(xScale < 1f))
            {
                num11 = xScale;
            }
            else
            {
                num11 = 1f;
            }
            float num3 = num11;
            // Scales the covered area to a 0..100 index. With a 2 by 2 box, num4 is 25.
            float num4 = 100f / (num3 * num2);
            int[] array3 = new int[width];
            int[] array4 = new int[width];
            float[] array5 = new float[width];
            float[] array6 = new float[width];
            float[] array7 = new float[m_iHeight + 1];
            float[] array8 = new float[m_iWidth + 1];
            int num5 = m_iHeight;
            for (; num5 >= 0; num5--)
            {
                array7[num5] = 1f;
            }
            int num6 = m_iWidth;
            for (; num6 >= 0; num6--)
            {
                array8[num6] = 1f;
            }
            float num7 = -offsetX * xScale;
            int num20 = width;
            int num21 = 0;
            for (; num21 < width; num21++)
            {
                float num12 = num7 + num3;
                int num13 = (int)num7;
                int num14 = (int)num12;
                float[] array9 = array5;
                // As in the other variants, tables are filled from the last destination column
                // backwards.
                int num15 = --num20;
                array9[num15] = 1f - (num7 - num13);
                if (num14 >= m_iWidth)
                {
                    array6[num15] = 1f;
                    num14 = m_iWidth - 1;
                }
                else
                {
                    array6[num15] = num12 - num14;
                }
                array3[num15] = num13;
                array4[num15] = num14;
                num7 = num12;
            }
            float num8 = offsetY;
            byte[] oData = m_oData;
            // Rows run top-down, so unlike Loop180_32Bit_HBC there is no vertical reversal.
            for (int i = 0; i < height; i++)
            {
                num10 = (pBmpRect.Y + i) * width2 + pBmpRect.X;
                int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)i * stride);
                float num19 = num8 + num2;
                int num17 = (int)num8;
                int num18 = (int)num19;
                // The end weight is stored before the row index is clamped, using the spare slot
                // of array7.
                array7[num17] = 1f - (num8 - num17);
                array7[num18] = num19 - num18;
                if (num18 >= m_iHeight)
                {
                    num18 = m_iHeight - 1;
                }
                num8 = num19;
                int num22 = num17 * m_iStride;
                num21 = 0;
                while (num21 < width)
                {
                    int num23 = array3[num21];
                    int num24 = array4[num21];
                    array8[num23] = array5[num21];
                    array8[num24] = array6[num21];
                    int num25 = num22;
                    float num28 = 0f;
                    int j = num17;
                    while (j <= num18)
                    {
                        int num26 = num23;
                        while (num26 <= num24)
                        {
                            // Tests the bit for column num26 in its byte, high bit first. For
                            // column 10 that is byte 1, mask 1 << 5 = 0x20.
                            if ((oData[num25 + (num26 >> 3)] & (1 << (7 - (num26 & 7)))) > 0)
                            {
                                // Only set bits add their weight, so num28 is the weighted area of
                                // set pixels in the box.
                                num28 += array8[num26] * array7[j];
                            }
                            num26++;
                        }
                        num25 += m_iStride;
                        j++;
                    }
                    switch (destColorParaFlags)
                    {
                        case ColorType.Simple:
                            // The index is truncated. In a 2 by 2 box with three set pixels of
                            // weight 1, 3 × 25 = 75 selects fwk[75].
                            ptr[num21] = fwk[(int)(num28 * num4)];
                            break;
                        case ColorType.Mid:
                            ptr[num21] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num21], fwk[(int)(num28 * num4)], eBlendModeFlags);
                            break;
                        case ColorType.Full:
                            // A dim value of -1 is always passed here.
                            ptr[num21] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Full(ptr[num21], (array2 != null) ? array2[num10 + num21] : byte.MaxValue, fwk[(int)(num28 * num4)], eBlendModeFlags, -1);
                            break;
                    }
                    num21++;
                }
            }
        }

        /// <summary>
        /// Reads one byte per source pixel as a palette index, fills rows top-down and reverses the
        /// columns. Each channel is averaged through a separate per-channel table, so palette
        /// colours are blended in place.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = (byte)pPDFGraphics.FillOpacity;
            byte[] array;
            if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
            {
                array = pPDFGraphics.SMaskData;
            }
            else
            {
                array = null;
            }
            byte[] array2 = array;
            BlendModeEnum eBlendModeFlags = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            int num14;
            ColorType destColorParaFlags = ColorType.Simple;
            // Mode selection matches the 1-bit variant; pDimValue does not affect it.
            if (array2 != null)
            {
                destColorParaFlags = ColorType.Full;
            }
            else if (fillOpacity != byte.MaxValue || eBlendModeFlags != 0 || m_eTransparencyFlags != 0)
            {
                destColorParaFlags = ColorType.Mid;
            }
            float num;
            if (!(yScale < 1f))
            {
                num = yScale;
            }
            else
            {
                num = 1f;
            }
            float num2 = num;
            float num15;
            if (!(xScale < 1f))
            {
                num15 = xScale;
            }
            else
            {
                num15 = 1f;
            }
            float num3 = num15;
            // Reciprocal of the box area, applied to each channel sum.
            float num4 = 1f / (num3 * num2);
            int[] array3 = new int[width];
            int[] array4 = new int[width];
            float[] array5 = new float[width];
            float[] array6 = new float[width];
            float[] array7 = new float[m_iHeight + 1];
            float[] array8 = new float[m_iWidth + 1];
            int num5 = m_iHeight;
            for (; num5 >= 0; num5--)
            {
                array7[num5] = 1f;
            }
            int num6 = m_iWidth;
            for (; num6 >= 0; num6--)
            {
                array8[num6] = 1f;
            }
            float num7 = -offsetX * xScale;
            int num20 = width;
            int num21 = 0;
            for (; num21 < width; num21++)
            {
                float num16 = num7 + num3;
                int num17 = (int)num7;
                int num18 = (int)num16;
                float[] array9 = array5;
                int num19 = --num20;
                array9[num19] = 1f - (num7 - num17);
                if (num18 >= m_iWidth)
                {
                    array6[num19] = 1f;
                    num18 = m_iWidth - 1;
                }
                else
                {
                    array6[num19] = num16 - num18;
                }
                array3[num19] = num17;
                array4[num19] = num18;
                num7 = num16;
            }
            float num8 = offsetY;
            // The palette is built with the fill opacity and dim value. pDimValue is used only
            // here in this method; the Full blend below receives -1.
            int[] tempPalette = BuildTempPalette(fillOpacity, pDimValue);
            // One 256-entry table per channel, indexed by the source byte.
            int[] array10 = new int[256];
            int[] array11 = new int[256];
            int[] array12 = new int[256];
            int[] array13 = new int[256];
            // Each colour channel is kept at its original bit position. Sums of the blue table
            // therefore stay in bits 16-23 after normalizing, and masking extracts them without
            // shifting. Alpha is kept as 0..255 and shifted back into the top byte.
            for (int i = 0; i < tempPalette.Length; i++)
            {
                int num22 = tempPalette[i];
                array12[i] = num22 & 0xFF;
                array11[i] = num22 & 0xFF00;
                array10[i] = num22 & 0xFF0000;
                array13[i] = (int)((uint)num22 >> 24);
            }
            byte[] oData = m_oData;
            for (int j = 0; j < height; j++)
            {
                num14 = (pBmpRect.Y + j) * width2 + pBmpRect.X;
                unsafe
                {
                    int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)j * stride);
                    float num24 = num8 + num2;
                    int num27 = (int)num8;
                    int num28 = (int)num24;
                    array7[num27] = 1f - (num8 - num27);
                    array7[num28] = num24 - num28;
                    if (num28 >= m_iHeight)
                    {
                        num28 = m_iHeight - 1;
                    }
                    num8 = num24;
                    int num29 = num27 * m_iStride;
                    num21 = 0;
                    while (num21 < width)
                    {
                        int num30 = array3[num21];
                        int num31 = array4[num21];
                        array8[num30] = array5[num21];
                        array8[num31] = array6[num21];
                        int num32 = num29;
                        float r = 0f;
                        float g = 0f;
                        float b = 0f;
                        float a = 0f;
                        int num37 = num27;
                        while (num37 <= num28)
                        {
                            int num38 = num30;
                            while (num38 <= num31)
                            {
                                float num35 = array8[num38] * array7[num37];
                                // Each source byte is looked up in all channel tables and weighted
                                // by the box weight.
                                r += (float)array12[oData[num32 + num38]] * num35;
                                g += (float)array11[oData[num32 + num38]] * num35;
                                b += (float)array10[oData[num32 + num38]] * num35;
                                // Alpha is summed only when it will be used; Simple writes opaque
                                // pixels.
                                if (destColorParaFlags != ColorType.Simple)
                                {
                                    a += (float)array13[oData[num32 + num38]] * num35;
                                }
                                num38++;
                            }
                            num32 += m_iStride;
                            num37++;
                        }
                        switch (destColorParaFlags)
                        {
                            case ColorType.Simple:
                                // Simple mode forces alpha to 0xFF and ignores the palette's alpha
                                // byte.
                                ptr[num21] = -16777216 | ((int)(b * num4) & 0xFF0000) | ((int)(g * num4) & 0xFF00) | ((int)(r * num4) & 0xFF);
                                break;
                            case ColorType.Mid:
                                // Averaged palette alpha is shifted back into the top byte and
                                // combined with the masked channels.
                                ptr[num21] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num21], (int)(a * num4) << 24 | ((int)(b * num4) & 0xFF0000) | ((int)(g * num4) & 0xFF00) | ((int)(r * num4) & 0xFF), eBlendModeFlags);
                                break;
                            case ColorType.Full:
                                // The mask byte for this pixel is passed; in this method Full
                                // occurs only when a mask exists.
                                ptr[num21] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Full(ptr[num21], (array2 != null) ? array2[num14 + num21] : byte.MaxValue, (int)(a * num4) << 24 | ((int)(b * num4) & 0xFF0000) | ((int)(g * num4) & 0xFF00) | ((int)(r * num4) & 0xFF), eBlendModeFlags, -1);
                                break;
                        }
                        num21++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads three bytes per source pixel with no source alpha. Every pixel's alpha comes from
        /// the fill opacity; rows are filled top-down and columns reversed.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] array;
            if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
            {
                array = pPDFGraphics.SMaskData;
            }
            else
            {
                array = null;
            }
            byte[] array2 = array;
            BlendModeEnum eBlendModeFlags = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            int num12;
            ColorType destColorParaFlags = ColorType.Simple;
            // Both the dim value and a mask select Full; a non-zero transparency flag on the image
            // also forces blending.
            if (pDimValue != -1 || array2 != null)
            {
                destColorParaFlags = ColorType.Full;
            }
            else if (fillOpacity != 255 || eBlendModeFlags != 0 || m_eTransparencyFlags != 0)
            {
                destColorParaFlags = ColorType.Mid;
            }
            // The shift comes after the mode checks, which compare fillOpacity with 255. From here
            // on it is an alpha byte ready to OR in; 128 becomes 0x80000000.
            fillOpacity <<= 24;
            float num;
            if (!(yScale < 1f))
            {
                num = yScale;
            }
            else
            {
                num = 1f;
            }
            float num2 = num;
            float num13;
            if (!(xScale < 1f))
            {
                num13 = xScale;
            }
            else
            {
                num13 = 1f;
            }
            float num3 = num13;
            float num4 = 1f / (num3 * num2);
            int[] array3 = new int[width];
            int[] array4 = new int[width];
            float[] array5 = new float[width];
            float[] array6 = new float[width];
            float[] array7 = new float[m_iHeight + 1];
            float[] array8 = new float[m_iWidth + 1];
            int num5 = m_iHeight;
            for (; num5 >= 0; num5--)
            {
                array7[num5] = 1f;
            }
            int num6 = m_iWidth;
            for (; num6 >= 0; num6--)
            {
                array8[num6] = 1f;
            }
            float num7 = -offsetX * xScale;
            int num18 = width;
            int num19 = 0;
            for (; num19 < width; num19++)
            {
                float num14 = num7 + num3;
                int num15 = (int)num7;
                int num16 = (int)num14;
                float[] array9 = array5;
                int num17 = --num18;
                array9[num17] = 1f - (num7 - num15);
                if (num16 >= m_iWidth)
                {
                    array6[num17] = 1f;
                    num16 = m_iWidth - 1;
                }
                else
                {
                    array6[num17] = num14 - num16;
                }
                array3[num17] = num15;
                array4[num17] = num16;
                num7 = num14;
            }
            float num8 = offsetY;
            byte[] oData = m_oData;
            int num20 = 0;
            while (num20 < height)
            {
                num12 = (pBmpRect.Y + num20) * width2 + pBmpRect.X;
                unsafe
                {
                    int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)num20 * stride);
                    float num23 = num8 + num2;
                    int num25 = (int)num8;
                    int num26 = (int)num23;
                    array7[num25] = 1f - (num8 - num25);
                    array7[num26] = num23 - num26;
                    if (num26 >= m_iHeight)
                    {
                        num26 = m_iHeight - 1;
                    }
                    num8 = num23;
                    int num27 = num25 * m_iStride;
                    num19 = 0;
                    while (num19 < width)
                    {
                        int num28 = array3[num19];
                        int num29 = array4[num19];
                        array8[num28] = array5[num19];
                        array8[num29] = array6[num19];
                        int num30 = num27;
                        float r = 0f;
                        float g = 0f;
                        float b = 0f;
                        int num34 = num25;
                        while (num34 <= num26)
                        {
                            int num35 = num28;
                            while (num35 <= num29)
                            {
                                float num32 = array8[num35] * array7[num34];
                                // Each source pixel occupies three consecutive bytes.
                                int num31 = num30 + num35 * 3;
                                r += (float)(int)oData[num31] * num32;
                                g += (float)(int)oData[num31 + 1] * num32;
                                b += (float)(int)oData[num31 + 2] * num32;
                                num35++;
                            }
                            num30 = num30 + m_iStride;
                            num34++;
                        }
                        switch (destColorParaFlags)
                        {
                            case ColorType.Simple:
                                // In Simple mode fillOpacity is 255 << 24, so the pixel is written
                                // opaque with byte 0 in the low byte.
                                ptr[num19] = fillOpacity | (((int)(b * num4) * 256 | (int)(g * num4)) * 256 | (int)(r * num4));
                                break;
                            case ColorType.Mid:
                                ptr[num19] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num19], fillOpacity | (((int)(b * num4) * 256 | (int)(g * num4)) * 256 | (int)(r * num4)), eBlendModeFlags);
                                break;
                            case ColorType.Full:
                                // Unlike the 1-bit and 8-bit variants, the real dim value is
                                // passed to the blend.
                                ptr[num19] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Full(ptr[num19], (array2 != null) ? array2[num12 + num19] : byte.MaxValue, fillOpacity | (((int)(b * num4) * 256 | (int)(g * num4)) * 256 | (int)(r * num4)), eBlendModeFlags, pDimValue);
                                break;
                        }
                        num19++;
                    }
                }
                num20++;
            }
        }

        /// <summary>
        /// Uses the same four-byte averaging and opacity handling as Loop180_32Bit_HBC, but fills
        /// destination rows top-down, so only the column order is reversed. As there, the image's
        /// transparency flag does not affect mode selection.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_HBC(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] array;
            if (m_eTransparencyFlags != ADrawImage.MaskType.SMask)
            {
                array = pPDFGraphics.SMaskData;
            }
            else
            {
                array = null;
            }
            byte[] array2 = array;
            BlendModeEnum eBlendModeFlags = pPDFGraphics.BlendMode;
            int width2 = pPDFGraphics.BackgroundRectangle.Width;
            int num12;
            ColorType destColorParaFlags = ColorType.Simple;
            if (pDimValue != -1 || array2 != null)
            {
                destColorParaFlags = ColorType.Full;
            }
            else if (fillOpacity != 255 || eBlendModeFlags != 0)
            {
                destColorParaFlags = ColorType.Mid;
            }
            float num;
            if (!(yScale < 1f))
            {
                num = yScale;
            }
            else
            {
                num = 1f;
            }
            float num2 = num;
            float num13;
            if (!(xScale < 1f))
            {
                num13 = xScale;
            }
            else
            {
                num13 = 1f;
            }
            float num3 = num13;
            float num4 = 1f / (num3 * num2);
            int[] array3 = new int[width];
            int[] array4 = new int[width];
            float[] array5 = new float[width];
            float[] array6 = new float[width];
            float[] array7 = new float[m_iHeight + 1];
            float[] array8 = new float[m_iWidth + 1];
            int num5 = m_iHeight;
            for (; num5 >= 0; num5--)
            {
                array7[num5] = 1f;
            }
            int num6 = m_iWidth;
            for (; num6 >= 0; num6--)
            {
                array8[num6] = 1f;
            }
            float num7 = -offsetX * xScale;
            int num17 = width;
            int num18 = 0;
            for (; num18 < width; num18++)
            {
                float num14 = num7 + num3;
                int num15 = (int)num7;
                int num16 = (int)num14;
                float[] array9 = array5;
                // The destination column index counts down, so the leftmost source span lands in
                // the rightmost column.
                int columnIndex = --num17;
                array9[columnIndex] = 1f - (num7 - num15);
                if (num16 >= m_iWidth)
                {
                    array6[columnIndex] = 1f;
                    num16 = m_iWidth - 1;
                }
                else
                {
                    array6[columnIndex] = num14 - num16;
                }
                array3[columnIndex] = num15;
                array4[columnIndex] = num16;
                num7 = num14;
            }
            float num8 = offsetY;
            byte[] oData = m_oData;
            int num19 = 0;
            // Top-down row order; the mask index and row pointer follow the same destination row.
            while (num19 < height)
            {
                num12 = (pBmpRect.Y + num19) * width2 + pBmpRect.X;
                unsafe
                {
                    int* ptr = (int*)((byte*)bmpData.Scan0.ToPointer() + (long)num19 * stride);
                    float num23 = num8 + num2;
                    int num26 = (int)num8;
                    int num27 = (int)num23;
                    array7[num26] = 1f - (num8 - num26);
                    array7[num27] = num23 - num27;
                    // The end-row clamp happens after array7 has been written, as in the other
                    // variants.
                    if (num27 >= m_iHeight)
                    {
                        num27 = m_iHeight - 1;
                    }
                    num8 = num23;
                    int num28 = num26 * m_iStride;
                    num18 = 0;
                    while (num18 < width)
                    {
                        int num30 = array3[num18];
                        int num31 = array4[num18];
                        // Both edge weights are rewritten before summing, because the previous
                        // column left its own values at the shared endpoint.
                        array8[num30] = array5[num18];
                        array8[num31] = array6[num18];
                        int num32 = num28;
                        float r = 0f;
                        float g = 0f;
                        float b = 0f;
                        float a = 0f;
                        int num37 = num26;
                        while (num37 <= num27)
                        {
                            int num38 = num30;
                            while (num38 <= num31)
                            {
                                float num35 = array8[num38] * array7[num37];
                                int num34 = num32 + num38 * 4;
                                r += (float)(int)oData[num34] * num35;
                                g += (float)(int)oData[num34 + 1] * num35;
                                b += (float)(int)oData[num34 + 2] * num35;
                                a += (float)(int)oData[num34 + 3] * num35;
                                num38++;
                            }
                            num32 = num32 + m_iStride;
                            num37++;
                        }
                        // Zero fill opacity skips the pixel, and a zero averaged alpha is skipped
                        // when opacity is partial.
                        if (fillOpacity != 0)
                        {
                            int alpha = (byte)(a * num4 + 0.5f);
                            if (fillOpacity == 255 || alpha != 0)
                            {
                                if (fillOpacity == 255)
                                {
                                    alpha *= 256;
                                }
                                else if (alpha == 255)
                                {
                                    alpha = fillOpacity * 256;
                                }
                                else
                                {
                                    // Keeps (alpha × fillOpacity) / 256 in bits 8-15, ready for
                                    // the packing shifts.
                                    alpha = alpha * fillOpacity & 0xFF00;
                                }
                                switch (destColorParaFlags)
                                {
                                    case ColorType.Simple:
                                        // 0xFF00 means fully opaque after scaling; only then is
                                        // the pixel written without blending.
                                        if (alpha == 0xFF00)
                                        {
                                            ptr[num18] = -16777216 | ((int)(b * num4) * 256 | (int)(g * num4)) * 256 | (int)(r * num4);
                                        }
                                        else
                                        {
                                            ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num18], ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags);
                                        }
                                        break;
                                    case ColorType.Mid:
                                        ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Normal(ptr[num18], ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags);
                                        break;
                                    case ColorType.Full:
                                        // The mask byte or 255 goes to the Full blend together
                                        // with pDimValue.
                                        ptr[num18] = APDFGraphics.ContextAwareBlendFunc_8_8_8_Full(ptr[num18], (array2 != null) ? array2[num12 + num18] : byte.MaxValue, ((alpha | (int)(b * num4)) * 256 | (int)(g * num4)) * 256 | (int)(r * num4), eBlendModeFlags, pDimValue);
                                        break;
                                }
                            }
                        }
                        num18++;
                    }
                }
                num19++;
            }
        }
    }
}
