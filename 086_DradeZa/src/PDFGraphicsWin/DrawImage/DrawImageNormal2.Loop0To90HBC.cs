using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Imaging;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Has methods for rendering images with color conversion.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// 24 Bits version of the horizontal loop (also used for Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0_24Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // The fill opacity goes into the alpha byte (bits 24 to 31) of every packed pixel this
            // method builds.
            int OpacityShift = (int)pPDFGraphics.FillOpacity << 24;
            // The graphics-state soft mask is read only when the image is not itself flagged as an
            // SMask. Otherwise this stays null and the Full path uses 255 for every pixel.
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            // Background width is the row pitch of the soft-mask buffer. A pixel's mask byte is at
            // (row * width + column) in background coordinates.
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            bool flag = pDimParams.IsNone;
            // Simple writes pixels directly. Mid needs compositing with the destination. Full also
            // needs the soft mask or dimming, so it takes the most expensive ProcessColor
            // overload.
            if (!flag || SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)pPDFGraphics.FillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            // num3 and num5 are how many source pixels one output pixel covers vertically and
            // horizontally. They are clamped to at least 1 so that when enlarging, each output
            // pixel still reads one whole source pixel.
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            // num6 turns the weighted sum into an average. With xScale 2.5 and yScale 2, one
            // output pixel covers 5 source pixels, so num6 is 0.2.
            float num6 = 1f / (num5 * num3);
            // For each output column, numArray1 and numArray2 hold the first and last source
            // column it covers. numArray3 and numArray4 hold how much of those two edge columns
            // falls inside it.
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            // The weight arrays have one more entry than there are pixels, because the end index
            // is written before it is clamped and can equal m_iHeight or m_iWidth.
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            // Every weight starts at 1. Later only the two edge entries of each footprint are
            // overwritten, so columns and rows strictly inside a footprint count fully.
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            // This is the source x where the first output column starts. Each column's footprint
            // begins exactly where the previous one ended, so partial edge pixels are split
            // between neighbours and not counted twice.
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                // Example: a footprint from 2.5 to 5.0 gives column 2 weight 0.5, columns 3 and 4
                // weight 1, and column 5 weight 0.0, which totals 2.5.
                numArray3[index1] = 1f - (num7 - (float)num9);
                // A footprint that runs past the right edge is cut back to the last column, and
                // that column is given full weight.
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            byte[] data = this.m_oData;
            for (int index1 = 0; index1 < height; ++index1)
            {
                // Offset of this output row's first pixel in the soft-mask buffer.
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                // Points at the 32-bit destination row. stride is the byte pitch of the locked
                // bitmap.
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                // The vertical edge weights are set once per output row and hold for every column
                // of that row.
                numArray5[index2] = 1f - (num11 - (float)index2);
                // This is stored before num10 is clamped, which is why numArray5 has m_iHeight + 1
                // entries.
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    // The end weight is written after the start weight, so a footprint whose first
                    // and last column are the same uses the end weight.
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    float num13 = 0.0f;
                    float num14 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            float num15 = numArray6[index9] * numArray5[index8];
                            // Three bytes per source pixel. The byte at offset 0 goes into the low
                            // byte of the result and the byte at offset 2 into bits 16 to 23,
                            // matching the layout of a 32-bit destination pixel.
                            int index10 = index7 + index9 * 3;
                            float num16 = num12 + (float)data[index10] * num15;
                            float num17 = num13 + (float)data[index10 + 1] * num15;
                            float num18 = num14 + (float)data[index10 + 2] * num15;
                            num12 = num16;
                            num13 = num17;
                            num14 = num18;
                        }
                        index7 += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The three averaged channels are packed as (num14 << 16) | (num13 <<
                            // 8) | num12, under the fill opacity in the top byte.
                            numPtr[index4] = OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6));
                            break;
                        case ColorType.Mid:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6)), blendMode);
                            break;
                        case ColorType.Full:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6)), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 32 Bits version of the horizontal loop
        /// </summary>
        protected unsafe void Loop0_32Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            // 0 draws nothing, and 255 lets the source alpha through unchanged.
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            // Unlike the 24-bit path, m_eTransparencyFlags does not push this path to Mid, because
            // the source carries its own alpha.
            if (!pDimParams.IsNone || SMaskData != null)
                colorType = ColorType.Full;
            else if (fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            float num6 = 1f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            byte[] data = this.m_oData;
            for (int index1 = 0; index1 < height; ++index1)
            {
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                numArray5[index2] = 1f - (num11 - (float)index2);
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    float num13 = 0.0f;
                    float num14 = 0.0f;
                    float num15 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            float num16 = numArray6[index9] * numArray5[index8];
                            // Four bytes per source pixel. The fourth byte is the alpha, averaged
                            // the same way as the colours.
                            int index10 = index7 + index9 * 4;
                            float num17 = num12 + (float)data[index10] * num16;
                            float num18 = num13 + (float)data[index10 + 1] * num16;
                            float num19 = num14 + (float)data[index10 + 2] * num16;
                            float num20 = num15 + (float)data[index10 + 3] * num16;
                            num12 = num17;
                            num13 = num18;
                            num14 = num19;
                            num15 = num20;
                        }
                        index7 += this.m_iStride;
                    }
                    if (fillOpacity != 0)
                    {
                        int num16;
                        if (fillOpacity == (int)byte.MaxValue)
                        {
                            // The averaged alpha is rounded and placed in bits 8 to 15. The two
                            // later shifts by 8 move it into bits 24 to 31.
                            num16 = (byte)((double)num15 * (double)num6 + 0.5) * 256;
                        }
                        else
                        {
                            // Source alpha is scaled by the fill opacity. Example: alpha 128 and
                            // opacity 128 give 16384 & 0xFF00 = 0x4000, which ends up as alpha 64.
                            num16 = (byte)((double)num15 * (double)num6 + 0.5);
                            if (num16 == 0)
                                continue;
                            if (num16 == (int)byte.MaxValue)
                                num16 = fillOpacity * 256;
                            else
                                num16 = num16 * fillOpacity & 65280;
                        }
                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // 65280 means alpha 255, so the pixel is opaque and can be written
                                // without blending.
                                if (num16 == 65280)
                                {
                                    numPtr[index4] = -16777216 | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6));
                                    break;
                                }
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode);
                                break;
                            case ColorType.Mid:
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode);
                                break;
                            case ColorType.Full:
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1 Bit version of the flipped horizontal loop 
        /// </summary>
        protected unsafe void Loop0Flip_1Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            // With 100 in place of 1, the averaged coverage of set bits becomes a palette index
            // from 0 (no bits set) to 100 (all bits set).
            float num6 = 100f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            byte[] data = this.m_oData;
            // Output rows are filled bottom-up while the source row position still advances
            // forward, so source row 0 ends up on the last output row.
            for (int index1 = height - 1; index1 >= 0; --index1)
            {
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                numArray5[index2] = 1f - (num11 - (float)index2);
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            // Bits are packed most significant first: column 0 tests bit 7 of its
                            // byte and column 7 tests bit 0.
                            if (((int)data[index7 + (index9 >> 3)] & 1 << (~index9 & 7)) > 0)
                                num12 += numArray6[index9] * numArray5[index8];
                        }
                        index7 += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // m_oAlaisPalette maps coverage to a finished packed colour, so no
                            // per-channel arithmetic is needed.
                            numPtr[index4] = this.m_oAlaisPalette[(int)((double)num12 * (double)num6)];
                            break;
                        case ColorType.Mid:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], this.m_oAlaisPalette[(int)((double)num12 * (double)num6)], blendMode);
                            break;
                        case ColorType.Full:
                            // Dimming is never applied to 1-bit images. pDimParams does not affect
                            // colorType here, and DimParams.None is passed.
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, this.m_oAlaisPalette[(int)((double)num12 * (double)num6)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 8 Bits version of the flipped horizontal loop (also used for 4 Bits Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            float num6 = 1f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            // The temporary palette already includes fill opacity and dimming. Splitting it into
            // channel masks lets each channel be averaged as its shifted value and then masked
            // back into place.
            int[] numArray7 = this.BuildTempPalette(fillOpacity, pDimParams);
            int[] numArray8 = new int[256];
            int[] numArray9 = new int[256];
            int[] numArray10 = new int[256];
            int[] numArray11 = new int[256];
            for (int index1 = 0; index1 < numArray7.Length; ++index1)
            {
                int num8 = numArray7[index1];
                numArray10[index1] = num8 & (int)byte.MaxValue;
                numArray9[index1] = num8 & 65280;
                numArray8[index1] = num8 & 16711680;
                numArray11[index1] = (num8 >> 24) & (int)byte.MaxValue;
            }
            byte[] data = this.m_oData;
            for (int index1 = height - 1; index1 >= 0; --index1)
            {
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                numArray5[index2] = 1f - (num11 - (float)index2);
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    float num13 = 0.0f;
                    float num14 = 0.0f;
                    float num15 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            float num16 = numArray6[index9] * numArray5[index8];
                            int index10 = (int)data[index7 + index9];
                            float num17 = num12 + (float)numArray10[index10] * num16;
                            float num18 = num13 + (float)numArray9[index10] * num16;
                            float num19 = num14 + (float)numArray8[index10] * num16;
                            // The alpha sum is only needed when the result is composited. Simple
                            // output is always written fully opaque.
                            if (colorType != ColorType.Simple)
                            {
                                float num20 = num15 + (float)numArray11[index10] * num16;
                                num15 = num20;
                            }
                            num12 = num17;
                            num13 = num18;
                            num14 = num19;
                        }
                        index7 += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // After scaling, each channel sum is masked to its own byte so that
                            // rounding spill does not leak into the neighbouring channel.
                            numPtr[index4] = -16777216 | (int)((double)num14 * (double)num6) & 16711680 | (int)((double)num13 * (double)num6) & 65280 | (int)((double)num12 * (double)num6) & (int)byte.MaxValue;
                            break;
                        case ColorType.Mid:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], ((int)((double)num15 * (double)num6) & (int)byte.MaxValue) << 24 | (int)((double)num14 * (double)num6) & 16711680 | (int)((double)num13 * (double)num6) & 65280 | (int)((double)num12 * (double)num6) & (int)byte.MaxValue, blendMode);
                            break;
                        case ColorType.Full:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, ((int)((double)num15 * (double)num6) & (int)byte.MaxValue) << 24 | (int)((double)num14 * (double)num6) & 16711680 | (int)((double)num13 * (double)num6) & 65280 | (int)((double)num12 * (double)num6) & (int)byte.MaxValue, blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 24 Bits version of the flipped horizontal loop (also used for Gray bitmaps)
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            int OpacityShift = (int)pPDFGraphics.FillOpacity << 24;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            bool flag = pDimParams.IsNone;
            if (!flag || SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)pPDFGraphics.FillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            float num6 = 1f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            byte[] data = this.m_oData;
            for (int index1 = height - 1; index1 >= 0; --index1)
            {
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                numArray5[index2] = 1f - (num11 - (float)index2);
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    float num13 = 0.0f;
                    float num14 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            float num15 = numArray6[index9] * numArray5[index8];
                            int index10 = index7 + index9 * 3;
                            float num16 = num12 + (float)data[index10] * num15;
                            float num17 = num13 + (float)data[index10 + 1] * num15;
                            float num18 = num14 + (float)data[index10 + 2] * num15;
                            num12 = num16;
                            num13 = num17;
                            num14 = num18;
                        }
                        index7 += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            numPtr[index4] = OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6));
                            break;
                        case ColorType.Mid:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6)), blendMode);
                            break;
                        case ColorType.Full:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, OpacityShift | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6)), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 32 Bits version of the flipped horizontal loop
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            int fillOpacity = (int)pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || SMaskData != null)
                colorType = ColorType.Full;
            else if (fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            float num6 = 1f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            float num7 = (float)offsetX * xScale;
            for (int index1 = 0; index1 < width; ++index1)
            {
                float num8 = num7 + num5;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iWidth)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iWidth - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetY;
            byte[] data = this.m_oData;
            for (int index1 = height - 1; index1 >= 0; --index1)
            {
                int num8 = (pBmpRect.Y + index1) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index1 * stride);
                float num9 = num11 + num3;
                int index2 = (int)num11;
                int num10 = (int)num9;
                numArray5[index2] = 1f - (num11 - (float)index2);
                numArray5[num10] = num9 - (float)num10;
                if (num10 >= this.m_iHeight)
                    num10 = this.m_iHeight - 1;
                num11 = num9;
                int index3 = index2 * this.m_iStride;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray6[index5] = numArray3[index4];
                    numArray6[index6] = numArray4[index4];
                    int index7 = index3;
                    float num12 = 0.0f;
                    float num13 = 0.0f;
                    float num14 = 0.0f;
                    float num15 = 0.0f;
                    for (int index8 = index2; index8 <= num10; ++index8)
                    {
                        for (int index9 = index5; index9 <= index6; ++index9)
                        {
                            float num16 = numArray6[index9] * numArray5[index8];
                            int index10 = index7 + index9 * 4;
                            float num17 = num12 + (float)data[index10] * num16;
                            float num18 = num13 + (float)data[index10 + 1] * num16;
                            float num19 = num14 + (float)data[index10 + 2] * num16;
                            float num20 = num15 + (float)data[index10 + 3] * num16;
                            num12 = num17;
                            num13 = num18;
                            num14 = num19;
                            num15 = num20;
                        }
                        index7 += this.m_iStride;
                    }
                    if (fillOpacity != 0)
                    {
                        int num16;
                        if (fillOpacity == (int)byte.MaxValue)
                        {
                            num16 = (byte)((double)num15 * (double)num6 + 0.5) * 256;
                        }
                        else
                        {
                            num16 = (byte)((double)num15 * (double)num6 + 0.5);
                            if (num16 == 0)
                                continue;
                            if (num16 == (int)byte.MaxValue)
                                num16 = fillOpacity * 256;
                            else
                                num16 = num16 * fillOpacity & 65280;
                        }
                        switch (colorType)
                        {
                            case ColorType.Simple:
                                if (num16 == 65280)
                                {
                                    numPtr[index4] = -16777216 | (((int)((double)num14 * (double)num6) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6));
                                    break;
                                }
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode);
                                break;
                            case ColorType.Mid:
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode);
                                break;
                            case ColorType.Full:
                                numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, ((num16 | (int)((double)num14 * (double)num6)) << 8 | (int)((double)num13 * (double)num6)) << 8 | (int)((double)num12 * (double)num6), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1 Bit version of the 90 degrees loop
        /// </summary>
        protected unsafe void Loop90_1Bit_HBC(
          APDFGraphics pPDFGraphics,
          BBRectangle pBmpRect,
          BitmapData bmpData,
          int stride,
          DimParams pDimParams,
          float xScale,
          float yScale,
          int offsetX,
          int offsetY,
          int width,
          int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (int)this.m_eTransparencyFlags == (int)MaskType.SMask ? (byte[])null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int num1 = pPDFGraphics.BackgroundRectangle.Width;
            ColorType colorType = ColorType.Simple;
            if (SMaskData != null)
                colorType = ColorType.Full;
            else if ((int)fillOpacity != (int)byte.MaxValue || blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || (int)this.m_eTransparencyFlags != 0)
                colorType = ColorType.Mid;
            float num2 = yScale;
            float num3 = num2 >= 1.0 ? num2 : 1f;
            float num4 = xScale;
            float num5 = num4 >= 1.0 ? num4 : 1f;
            float num6 = 100f / (num5 * num3);
            int[] numArray1 = new int[width];
            int[] numArray2 = new int[width];
            float[] numArray3 = new float[width];
            float[] numArray4 = new float[width];
            float[] numArray5 = new float[this.m_iHeight + 1];
            float[] numArray6 = new float[this.m_iWidth + 1];
            for (int index = this.m_iHeight; index >= 0; --index)
                numArray5[index] = 1f;
            for (int index = this.m_iWidth; index >= 0; --index)
                numArray6[index] = 1f;
            // In the 90 degree layout, output columns walk source rows and output rows walk source
            // columns.
            float num7 = (float)(-offsetY * yScale);
            // Footprints are stored from the last output column backwards, so the first source row
            // lands on the rightmost column.
            int index1 = width;
            for (int index2 = 0; index2 < width; ++index2)
            {
                float num8 = num7 + num3;
                int num9 = (int)num7;
                int num10 = (int)num8;
                numArray3[--index1] = 1f - (num7 - (float)num9);
                if (num10 >= this.m_iHeight)
                {
                    numArray4[index1] = 1f;
                    num10 = this.m_iHeight - 1;
                }
                else
                    numArray4[index1] = num8 - (float)num10;
                numArray1[index1] = num9;
                numArray2[index1] = num10;
                num7 = num8;
            }
            float num11 = (float)offsetX;
            byte[] data = this.m_oData;
            for (int index2 = 0; index2 < height; ++index2)
            {
                int num8 = (pBmpRect.Y + index2) * num1 + pBmpRect.X;
                int* numPtr = (int*)((IntPtr)bmpData.Scan0 + index2 * stride);
                float num9 = num11 + num5;
                int index3 = (int)num11;
                int num10 = (int)num9;
                // Here the horizontal source weights change once per output row, and the vertical
                // ones change per output column.
                numArray6[index3] = 1f - (num11 - (float)index3);
                numArray6[num10] = num9 - (float)num10;
                if (num10 >= this.m_iWidth)
                    num10 = this.m_iWidth - 1;
                num11 = num9;
                for (int index4 = 0; index4 < width; ++index4)
                {
                    int index5 = numArray1[index4];
                    int index6 = numArray2[index4];
                    numArray5[index5] = numArray3[index4];
                    numArray5[index6] = numArray4[index4];
                    // Each output pixel restarts at the first source row of its own footprint,
                    // because consecutive columns move through different source rows.
                    int index7 = index5 * this.m_iStride;
                    float num12 = 0.0f;
                    for (int index8 = index5; index8 <= index6; ++index8)
                    {
                        for (int index9 = index3; index9 <= num10; ++index9)
                        {
                            if (((int)data[index7 + (index9 >> 3)] & 1 << (~index9 & 7)) > 0)
                                num12 += numArray6[index9] * numArray5[index8];
                        }
                        index7 += this.m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            numPtr[index4] = this.m_oAlaisPalette[(int)((double)num12 * (double)num6)];
                            break;
                        case ColorType.Mid:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], this.m_oAlaisPalette[(int)((double)num12 * (double)num6)], blendMode);
                            break;
                        case ColorType.Full:
                            numPtr[index4] = APDFGraphics.ProcessColor(numPtr[index4], SMaskData != null ? SMaskData[num8 + index4] : byte.MaxValue, this.m_oAlaisPalette[(int)((double)num12 * (double)num6)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }
    }
}
