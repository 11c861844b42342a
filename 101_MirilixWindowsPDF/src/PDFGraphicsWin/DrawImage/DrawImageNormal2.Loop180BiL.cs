/*
 * Draws a source raster held in m_oData into a locked 32-bit destination bitmap with bilinear
 * filtering, with one method for each source layout (1, 8, 24 or 32 bits per pixel) and
 * orientation. The Loop90Flip methods swap the axes, so each output row samples a source column
 * and each output column samples a source row; the Loop180 methods run both axes backwards. Each
 * method first caches source offsets and fractional weights for every output column. It then walks
 * the output rows from the bottom up and mixes the four neighbouring source pixels. The 8, 24 and
 * 32-bit methods use integer weights that sum to 256; the 1-bit method uses float weights. One of
 * three write paths is chosen once per call from fill opacity, blend mode, soft mask, transparency
 * flags and the dim value: write the packed ARGB pixel directly, or pass it with the existing
 * destination pixel to APDFGraphics.ProcessColor.
 */
using DradeZa.PDFGraphics.PBManaged;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

using System.Drawing.Imaging;
using DradeZa.PDFObjects;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        // BiL is Bilinear interpolation.

        protected unsafe void Loop90Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Handles three-byte source pixels. Output column x samples source row (offsetY + x) *
            // yScale and output row y samples source column y * xScale + offsetX, so the image is
            // drawn with its axes swapped. The mask is taken only when m_eTransparencyFlags is not
            // SMask, and opacity, mask and blend are read once for the whole call.
            int fillColor = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            // Full is chosen whenever a dim value is given or a mask exists, because only the Full
            // path passes the mask byte and pDimValue to ProcessColor. Mid covers partial opacity,
            // a non-normal blend or any transparency flag. Simple overwrites pixels without
            // reading the destination.
            if (pDimValue != -1 || maskPtr != null)
                colorType = ColorType.Full;
            else if (fillColor != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            // Moves the 0-255 opacity into the alpha byte (bits 24-31) so it can be ORed straight
            // onto the packed RGB; 255 becomes 0xFF000000.
            fillColor <<= 24;

            int i, startX;
            // Per-column caches: offset1 is the byte start of the upper source row, offset2 the
            // byte start of the row below it, and percentY the vertical fraction in sixteenths
            // (0-15).
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            int[] percentY = new int[width];

            float f;

            startX = offsetY;

            for (i = 0; i < width; i++)
            {
                // Example: with yScale 1.5 and startX 7, f is 10.5, so offset1 is 10 * m_iStride,
                // offset2 is 11 * m_iStride and percentY is 8.
                f = (startX++) * yScale;
                offset1[i] = (int)f * m_iStride;
                offset2[i] = offset1[i] + m_iStride;

                percentY[i] = (byte)(((float)f - (int)f) * 16);
            }

            // Source rows grow with x here, so only the last columns can point past the buffer.
            // Walking back from the end, any column whose next row would start beyond m_oData
            // falls back to its own row with zero weight, and the walk stops at the first column
            // that fits.
            i = width - 1;

            while (i > -1 && offset2[i] >= m_oData.Length)
            {
                offset2[i] = offset1[i];
                percentY[i--] = 0;
            }

            /////////// INTEGER ONLY OPTIMIZED ///////////

            float fCurrX;
            int start, x1, x2, x3, x4, deltaX, deltaY, percent, a1, a2, b1, b2, R, G, B;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            // Each output row samples a single source column, so the horizontal weight and column
            // offsets are computed once per row rather than per pixel.
            for (int y = height - 1; y >= 0; --y)
            {
                // index is the mask offset of this row's first pixel. Mask rows are
                // BackgroundRectangle.Width bytes long, and the drawn area starts at pBmpRect.X,
                // pBmpRect.Y.
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                // Destination rows are stride bytes apart and hold four-byte pixels, which is why
                // the row is addressed as int*.
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                fCurrX = y * xScale + offsetX;

                // a2 is the left source column and a1 its right neighbour. Only when a1 equals
                // m_iWidth is the neighbour clamped to a2, so the last column pairs with itself.
                a2 = (int)fCurrX;
                a1 = a2 + 1;
                if (a1 == m_iWidth)
                    a1 = a2;

                // start is the horizontal fraction in sixteenths and deltaX its complement.
                // Multiplying by 3 turns column numbers into byte offsets within a 24-bit row.
                start = (int)((fCurrX - a2) * 16);
                deltaX = 16 - start;
                a2 *= 3;
                a1 *= 3;

                for (int x = 0; x < width; x++)
                {
                    percent = percentY[x];
                    deltaY = 16 - percent;

                    // The four weights always sum to 256; for example, start 4 and percent 8 give
                    // 96, 96, 32 and 32. A weighted byte sum is therefore at most 0xFF00, and its
                    // high byte is the interpolated value.
                    x1 = deltaX * deltaY;
                    x2 = deltaX * percent;
                    x3 = start * deltaY;
                    x4 = start * percent;

                    b1 = offset1[x];
                    b2 = offset2[x];

                    // Source bytes are read in the order B, G, R. The & masks the whole sum
                    // because + binds tighter. Blue is then shifted down to bits 0-7, green stays
                    // in bits 8-15, and red times 256 moves to bits 16-23. Example: four samples
                    // of 200 sum to 51200 (0xC800), giving 200.
                    B = (m_oLocalData[b1 + a2] * x1 +
                         m_oLocalData[b2 + a2] * x2 +
                         m_oLocalData[b1 + a1] * x3 +
                         m_oLocalData[b2 + a1] * x4 & 0xFF00) >> 8;

                    G = (m_oLocalData[b1 + a2 + 1] * x1 +
                         m_oLocalData[b2 + a2 + 1] * x2 +
                         m_oLocalData[b1 + a1 + 1] * x3 +
                         m_oLocalData[b2 + a1 + 1] * x4 & 0xFF00);

                    R = (m_oLocalData[b1 + a2 + 2] * x1 +
                         m_oLocalData[b2 + a2 + 2] * x2 +
                         m_oLocalData[b1 + a1 + 2] * x3 +
                         m_oLocalData[b2 + a1 + 2] * x4 & 0xFF00) * 256;

                    // Simple forces alpha to 0xFF and overwrites the pixel. Mid blends with the
                    // destination using the fill opacity as alpha. Full also passes this pixel's
                    // mask byte, or 255 when there is no mask, together with pDimValue.
                    switch (colorType)
                    {
                        case (ColorType.Simple):
                            scan0[x] = unchecked((int)0xFF000000) | R | G | B;

                            break;
                        case (ColorType.Mid):
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], (fillColor | R | G | B), blend);

                            break;
                        case (ColorType.Full):
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[(index) + x], fillColor | R | G | B, blend, pDimValue);

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same axis-swapped sampling as the 24-bit method, but for four-byte pixels whose
        /// fourth byte is alpha. The source alpha is interpolated too and combined with the fill
        /// opacity. Any pixel whose combined alpha is zero is skipped, leaving the destination
        /// pixel unchanged.
        /// </summary>
        protected unsafe void Loop90Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            // Transparency flags do not select Mid here. In the Simple path, any pixel whose
            // combined alpha is below full still goes through ProcessColor.
            if (pDimValue != -1 || maskPtr != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            // Opacity is kept in 0xFF00 form so it matches the scale of the interpolated alpha
            // sums; 255 becomes 0xFF00, which the switch below treats as full opacity.
            opacity <<= 8;

            int i, startX;
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            int[] percentY = new int[width];

            float f;

            startX = offsetY;

            for (i = 0; i < width; i++)
            {
                f = (startX++) * yScale;
                offset1[i] = (int)f * m_iStride;
                offset2[i] = offset1[i] + m_iStride;

                percentY[i] = (byte)(((float)f - (int)f) * 16);
            }

            i = width - 1;

            while (i > -1 && offset2[i] >= m_oData.Length)
            {
                offset2[i] = offset1[i];
                percentY[i--] = 0;
            }

            /////////// INTEGER ONLY OPTIMIZED ///////////

            float fCurrX;
            int start, x1, x2, x3, x4, deltaX, deltaY, percent, a1, a2, b1, b2, A = 0, R = 0, G = 0, B = 0;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                fCurrX = y * xScale + offsetX;

                a2 = (int)fCurrX;
                a1 = a2 + 1;
                if (a1 == m_iWidth)
                    a1 = a2;

                start = (int)((fCurrX - a2) * 16);
                deltaX = 16 - start;
                // Shifting left by 2 turns column numbers into byte offsets for four-byte pixels.
                a2 <<= 2;
                a1 <<= 2;

                for (int x = 0; x < width; x++)
                {
                    percent = percentY[x];
                    deltaY = 16 - percent;

                    x1 = deltaX * deltaY;
                    x2 = deltaX * percent;
                    x3 = start * deltaY;
                    x4 = start * percent;

                    b1 = offset1[x];
                    b2 = offset2[x];

                    B = (m_oLocalData[b1 + a2] * x1 +
                         m_oLocalData[b2 + a2] * x2 +
                         m_oLocalData[b1 + a1] * x3 +
                         m_oLocalData[b2 + a1] * x4 & 0xFF00) >> 8;

                    G = (m_oLocalData[b1 + a2 + 1] * x1 +
                         m_oLocalData[b2 + a2 + 1] * x2 +
                         m_oLocalData[b1 + a1 + 1] * x3 +
                         m_oLocalData[b2 + a1 + 1] * x4 & 0xFF00);

                    R = (m_oLocalData[b1 + a2 + 2] * x1 +
                         m_oLocalData[b2 + a2 + 2] * x2 +
                         m_oLocalData[b1 + a1 + 2] * x3 +
                         m_oLocalData[b2 + a1 + 2] * x4 & 0xFF00) * 256;

                    // A continue inside this switch moves on to the next output pixel, so zero
                    // opacity leaves every destination pixel as it was. A is assigned on every
                    // other path, so no value carries over from the previous pixel.
                    switch (opacity)
                    {
                        case 0:
                            continue;
                        case 0xFF00:
                            // At full opacity, the interpolated alpha (held in bits 8-15) is
                            // shifted up to bits 24-31.
                            A = (m_oLocalData[b1 + a2 + 3] * x1 +
                                 m_oLocalData[b2 + a2 + 3] * x2 +
                                 m_oLocalData[b1 + a1 + 3] * x3 +
                                 m_oLocalData[b2 + a1 + 3] * x4 & 0xFF00) << 16;

                            break;
                        default:
                            // Otherwise the interpolated source alpha is combined with the
                            // opacity. Fully transparent samples are skipped, and fully opaque
                            // ones take the opacity alone.
                            A = (m_oLocalData[b1 + a2 + 3] * x1 +
                                 m_oLocalData[b2 + a2 + 3] * x2 +
                                 m_oLocalData[b1 + a1 + 3] * x3 +
                                 m_oLocalData[b2 + a1 + 3] * x4 & 0xFF00);

                            switch (A)
                            {
                                case 0:
                                    continue;
                                case 0xFF00:
                                    A = opacity << 16;

                                    break;
                                default:
                                    // Both factors carry their byte in bits 8-15, so the product
                                    // carries alpha times opacity divided by 256 in bits 24-31.
                                    // For example, 0x8000 times 0x8000 is 0x40000000, which is
                                    // alpha 64. Products beyond int range depend on unchecked
                                    // wraparound keeping the low 32 bits.
                                    A = A * opacity & unchecked((int)0xFF000000);

                                    break;
                            }

                            break;
                    }

                    switch (colorType)
                    {
                        // Only a combined alpha of 0xFF000000 is written directly; anything less
                        // has to be blended with the destination pixel.
                        case ColorType.Simple:
                            if (A == unchecked((int)0xFF000000))
                                scan0[x] = unchecked((int)0xFF000000) | R | G | B;
                            else
                                scan0[x] = APDFGraphics.ProcessColor(scan0[x], A | R | G | B, blend);

                            break;
                        case ColorType.Mid:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], A | R | G | B, blend);

                            break;
                        case ColorType.Full:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[index + x], A | R | G | B, blend, pDimValue);

                            break;
                    }
                }
            }
        }

        
        /// <summary>
        /// Draws a one-bit-per-pixel source with both axes reversed. Output columns read source
        /// columns counting down from width - 1 - offsetX, and output rows, filled bottom up, read
        /// source rows counting up from offsetY. The weights of the four neighbouring bits are
        /// summed as floats into a value from 0 to 1, which indexes jt from 0 to 100.
        /// </summary>
        protected unsafe void Loop180_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillColor = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            // Only a mask selects Full here. pDimValue is passed on in the Full path but does not
            // select it by itself.
            if (maskPtr != null)
                colorType = ColorType.Full;
            else if (fillColor != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            int i, startX;
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            // percentX keeps the horizontal fraction as a float rather than in sixteenths.
            float[] percentX = new float[width];

            float f;
            i = 0;

            // Source columns decrease as x grows, which mirrors the image horizontally.
            startX = width - 1 - offsetX;

            for (i = 0; i < width; i++)
            {
                f = (startX--) * xScale;
                offset1[i] = (int)f;
                offset2[i] = offset1[i] + 1;

                percentX[i] = f - offset1[i];
            }

            // Because source columns shrink as x grows, only the first columns can have a right
            // neighbour at or beyond m_iWidth. The clamp therefore walks forward from 0 and stops
            // at the first column that fits.
            for (i = 0; i < width && offset2[i] >= m_iWidth; ++i)
            {
                offset2[i] = offset1[i];
                percentX[i] = 0;
            }

            int c = 0;
            float fCurrY;
            float fWeightLeft, fWeightRight, rWeightUp, rWeightDown;
            int a1, a2, b1, b2, bitMask1, bitMask2;
            float target;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                // c counts output rows from the bottom. The bottom row samples source row offsetY
                // and each higher row samples further down the source, which flips the image
                // vertically.
                fCurrY = offsetY + c++ * yScale;

                a2 = (int)fCurrY;
                a1 = a2 + 1;
                // a2 is the upper source row and a1 the next one, and the last row pairs with
                // itself. fWeightRight is the vertical fraction toward a1 and fWeightLeft its
                // complement; both rows become byte offsets via m_iStride.
                if (a1 == m_iHeight)
                    a1 = a2;

                fWeightRight = fCurrY - a2;
                fWeightLeft = 1.0f - fWeightRight;
                a2 *= m_iStride;
                a1 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    rWeightUp = percentX[x];
                    rWeightDown = 1.0f - rWeightUp;

                    b1 = offset1[x];
                    b2 = offset2[x];

                    // Bits are packed most significant first. ~b & 7 equals 7 - (b mod 8), so bit
                    // index 0 tests 0x80 in byte 0 and bit index 9 tests 0x40 in byte 1.
                    bitMask1 = 1 << (~b1 & 7);
                    bitMask2 = 1 << (~b2 & 7);

                    b1 >>= 3;
                    b2 >>= 3;

                    // target adds the weight of each set neighbour: 0 when all four bits are clear
                    // and 1 when all are set. For example, a point midway between a set column and
                    // a clear column gives 0.5, which becomes index 50.
                    target = ((m_oLocalData[a2 + b1] & bitMask1) == 0 ? 0 : rWeightDown * fWeightLeft) +
                             ((m_oLocalData[a1 + b1] & bitMask1) == 0 ? 0 : rWeightDown * fWeightRight) +
                             ((m_oLocalData[a2 + b2] & bitMask2) == 0 ? 0 : rWeightUp * fWeightLeft) +
                             ((m_oLocalData[a1 + b2] & bitMask2) == 0 ? 0 : rWeightUp * fWeightRight);

                    // Every path looks up jt at target * 100, which truncates to an index from 0
                    // to 100.
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            scan0[x] = jt[(int)(target * 100)];

                            break;
                        case ColorType.Mid:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], jt[(int)(target * 100)], blend);

                            break;
                        case ColorType.Full:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[index + x], jt[(int)(target * 100)], blend, pDimValue);

                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Draws an eight-bit indexed source with the same reversed-axes mapping as the 1-bit
        /// method, interpolating the four palette colours channel by channel in sixteenths. The
        /// palette is built from the fill opacity and pDimValue. The Full path passes -1 to
        /// ProcessColor rather than pDimValue.
        /// </summary>
        protected unsafe void Loop180_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillColor = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            if (maskPtr != null)
                colorType = ColorType.Full;
            else if (fillColor != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            // Palette entries are used as packed ARGB ints. Bytes 0-2 are mixed as colour, and the
            // top byte is mixed as alpha only in the Mid and Full paths.
            int[] localPalette = BuildTempPalette(fillColor, pDimValue);

            int i, startX, tempColor;
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            int[] percentX = new int[width];

            float f;
            i = 0;

            startX = width - 1 - offsetX;

            for (i = 0; i < width; i++)
            {
                f = (startX--) * xScale;
                offset1[i] = (int)f;
                offset2[i] = offset1[i] + 1;

                percentX[i] = (byte)(((float)f - (int)f) * 16);
            }

            // Source columns fall as x grows, so the clamp walks forward from the first column and
            // stops at the first one whose right neighbour is inside m_iWidth.
            for (i = 0; i < width && offset2[i] >= m_iWidth; ++i)
            {
                offset2[i] = offset1[i];
                percentX[i] = 0;
            }

            /////////// INTEGER ONLY OPTIMIZED ///////////

            int c = 0;

            float fCurrY;
            int start, deltaX, deltaY, a1, a2, b1, b2, color1, color2, color3, color4, R, G, B, i1, i2, i3, i4;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                fCurrY = offsetY + c++ * yScale;

                // b2 is the upper source row and b1 the next one, clamped on the last row; start
                // is the vertical fraction in sixteenths.
                b2 = (int)fCurrY;
                b1 = b2 + 1;
                if (b1 == m_iHeight)
                    b1 = b2;

                start = (int)((fCurrY - b2) * 16);
                deltaY = 16 - start;

                b2 *= m_iStride;
                b1 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    // i1 and i2 weight the right column a1 (upper and lower row), and i3 and i4
                    // weight the left column a2; the four always sum to 256.
                    deltaX = percentX[x];
                    i1 = deltaX * deltaY;
                    i2 = deltaX * start;

                    deltaX = 16 - deltaX;
                    i3 = deltaX * deltaY;
                    i4 = deltaX * start;

                    a2 = offset1[x];
                    a1 = offset2[x];

                    // Each source byte is a palette index; color1 and color3 come from the left
                    // column, color2 and color4 from the right.
                    color1 = localPalette[m_oLocalData[b2 + a2]];
                    color2 = localPalette[m_oLocalData[b2 + a1]];
                    color3 = localPalette[m_oLocalData[b1 + a2]];
                    color4 = localPalette[m_oLocalData[b1 + a1]];

                    // Each channel is masked in place before weighting. Blue sums fit within
                    // 0xFF00 and shift down 8 bits. Green sums fit within 0xFF0000 and shift down
                    // 8 bits into bits 8-15.
                    B = ((color1 & 0xFF) * i3 +
                         (color3 & 0xFF) * i4 +
                         (color2 & 0xFF) * i1 +
                         (color4 & 0xFF) * i2 & 0xFF00) >> 8;

                    G = ((color1 & 0xFF00) * i3 +
                         (color3 & 0xFF00) * i4 +
                         (color2 & 0xFF00) * i1 +
                         (color4 & 0xFF00) * i2 & 0xFF0000) >> 8;

                    // Without parentheses this reads as (sum >> 8) & 0xFF0000, because + binds
                    // tighter than >> and >> tighter than &. A sum can exceed int range and turn
                    // negative, but the sign bits brought in by the shift lie above the mask.
                    R = (color1 & 0xFF0000) * i3 +
                        (color3 & 0xFF0000) * i4 +
                        (color2 & 0xFF0000) * i1 +
                        (color4 & 0xFF0000) * i2 >> 8 & 0xFF0000;

                    switch (colorType)
                    {
                        case (ColorType.Simple):
                            scan0[x] = unchecked((int)0xFF000000) | R | G | B;

                            break;

                        case (ColorType.Mid):
                            // color >> 8 & 0xFF0000 moves the alpha byte down to bits 16-23, so
                            // the weighted sum's top byte is the interpolated alpha.
                            tempColor = (color1 >> 8 & 0xFF0000) * i3 +
                                        (color3 >> 8 & 0xFF0000) * i4 +
                                        (color2 >> 8 & 0xFF0000) * i1 +
                                        (color4 >> 8 & 0xFF0000) * i2 & unchecked((int)0xFF000000);

                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], tempColor | R | G | B, blend);

                            break;
                        case (ColorType.Full):
                            tempColor = (color1 >> 8 & 0xFF0000) * i3 +
                                        (color3 >> 8 & 0xFF0000) * i4 +
                                        (color2 >> 8 & 0xFF0000) * i1 +
                                        (color4 >> 8 & 0xFF0000) * i2 & unchecked((int)0xFF000000);

                            // Passes -1 as the dim value rather than pDimValue.
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[index + x], tempColor | R | G | B, blend, -1);

                            break;
                    }
                }
            }
        }

        
        /// <summary>
        /// Draws a three-byte-per-pixel source with the reversed-axes mapping, interpolating each
        /// byte in sixteenths. Column offsets are cached as byte offsets, so the inner loop adds
        /// them directly to the row offsets.
        /// </summary>
        protected unsafe void Loop180_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillColor = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            if (pDimValue != -1 || maskPtr != null)
                colorType = ColorType.Full;
            else if (fillColor != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            fillColor <<= 24;

            int i, startX;
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            int[] percentX = new int[width];

            float f;

            startX = width - 1 - offsetX;

            for (i = 0; i < width; i++)
            {
                f = (startX--) * xScale;
                // offset1 and offset2 are the byte offsets of the left column and its right
                // neighbour within a row.
                offset1[i] = (int)f * 3;
                offset2[i] = offset1[i] + 3;

                percentX[i] = (byte)(((float)f - (int)f) * 16);
            }

            // The clamp compares byte offsets, so its limit is m_iWidth * 3, and it walks forward
            // because the largest columns come first.
            for (i = 0; i < width && offset2[i] >= m_iWidth * 3; ++i)
            {
                offset2[i] = offset1[i];
                percentX[i] = 0;
            }

            /////////// INTEGER ONLY OPTIMIZED ///////////
            int c = 0;

            float fCurrY;
            int start, deltaX, deltaY, a1, a2, b1, b2, a3, b3, R, G, B, i1, i2;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                fCurrY = offsetY + c++ * yScale;

                b2 = (int)fCurrY;
                b1 = b2 + 1;
                if (b1 == m_iHeight)
                    b1 = b2;

                // start is the vertical fraction in sixteenths, and deltaY weights the upper row
                // b2.
                start = (int)((fCurrY - b2) * 16);
                deltaY = 16 - start;

                b2 *= m_iStride;
                b1 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    deltaX = percentX[x];
                    i1 = deltaX * deltaY;
                    i2 = deltaX * start;

                    deltaX = 16 - deltaX;
                    // a3 and b3 weight the left column (upper and lower row), and i1 and i2 weight
                    // the right column; the four sum to 256.
                    a3 = deltaX * deltaY;
                    b3 = deltaX * start;

                    a2 = offset1[x];
                    a1 = offset2[x];

                    // Byte 0 lands in bits 0-7, byte 1 (held in R) in bits 8-15 and byte 2 (held
                    // in G) in bits 16-23. This is the same packing as the axis-swapped methods.
                    B = (m_oLocalData[b2 + a2] * a3 +
                         m_oLocalData[b1 + a2] * b3 +
                         m_oLocalData[b2 + a1] * i1 +
                         m_oLocalData[b1 + a1] * i2 & 0xFF00) >> 8;

                    R = (m_oLocalData[b2 + a2 + 1] * a3 +
                         m_oLocalData[b1 + a2 + 1] * b3 +
                         m_oLocalData[b2 + a1 + 1] * i1 +
                         m_oLocalData[b1 + a1 + 1] * i2 & 0xFF00);

                    G = (m_oLocalData[b2 + a2 + 2] * a3 +
                         m_oLocalData[b1 + a2 + 2] * b3 +
                         m_oLocalData[b2 + a1 + 2] * i1 +
                         m_oLocalData[b1 + a1 + 2] * i2 & 0xFF00) * 256;

                    // The channels occupy separate bits, so the order of the ORs does not matter;
                    // the write paths are the same as in the other 24-bit method.
                    switch (colorType)
                    {
                        case (ColorType.Simple):
                            scan0[x] = unchecked((int)0xFF000000) | G | R | B;

                            break;
                        case (ColorType.Mid):
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], fillColor | G | R | B, blend);

                            break;
                        case (ColorType.Full):
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[index + x], fillColor | G | R | B, blend, pDimValue);

                            break;
                    }
                }
            }
        }

        
        /// <summary>
        /// Four-byte-per-pixel method for the reversed-axes mapping. Byte 3 is interpolated as
        /// alpha and combined with the fill opacity as in Loop90Flip_32Bit_BiL, and any pixel whose
        /// combined alpha is zero is skipped.
        /// </summary>
        protected unsafe void Loop180_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillColor = pPDFGraphics.FillOpacity;
            byte[] maskPtr = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;
            int index;

            int stoppingWidth = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            // Transparency flags do not select Mid here; partly transparent pixels still reach
            // ProcessColor through the Simple path.
            if (pDimValue != -1 || maskPtr != null)
                colorType = ColorType.Full;
            else if (fillColor != 255 || blend != BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            // Opacity is kept in 0xFF00 form to match the interpolated alpha sums.
            fillColor <<= 8;

            int i, startX;
            int[] offset1 = new int[width];
            int[] offset2 = new int[width];
            int[] percentX = new int[width];

            float f;

            startX = width - 1 - offsetX;

            for (i = 0; i < width; i++)
            {
                f = (startX--) * xScale;
                offset1[i] = (int)f * 4;
                offset2[i] = offset1[i] + 4;

                percentX[i] = (byte)(((float)f - (int)f) * 16);
            }

            // The clamp uses byte offsets with limit m_iWidth * 4 and walks forward, because the
            // largest source columns come first.
            for (i = 0; i < width && offset2[i] >= m_iWidth * 4; ++i)
            {
                offset2[i] = offset1[i];
                percentX[i] = 0;
            }

            /////////// INTEGER ONLY OPTIMIZED ///////////

            int c = 0;

            float fCurrY;
            int start, deltaX, deltaY, a1, a2, b1, b2, a3, b3, i1, i2, A = 0, R = 0, G = 0, B = 0;
            int* scan0;

            byte[] m_oLocalData = m_oData;
            for (int y = height - 1; y >= 0; --y)
            {
                index = (pBmpRect.Y + y) * stoppingWidth + pBmpRect.X;
                scan0 = (int*)(bmpData.Scan0 + y * stride);
                fCurrY = offsetY + c++ * yScale;

                b2 = (int)fCurrY;
                b1 = b2 + 1;
                if (b1 == m_iHeight)
                    b1 = b2;

                // start is the vertical fraction in sixteenths; b2 and b1 are then turned into
                // byte offsets of the two source rows.
                start = (int)((fCurrY - b2) * 16);
                deltaY = 16 - start;

                b2 *= m_iStride;
                b1 *= m_iStride;
                
                for (int x = 0; x < width; x++)
                {
                    deltaX = percentX[x];
                    i1 = deltaX * deltaY;
                    i2 = deltaX * start;

                    deltaX = 16 - deltaX;
                    a3 = deltaX * deltaY;
                    b3 = deltaX * start;

                    a2 = offset1[x];
                    a1 = offset2[x];

                    B = (m_oLocalData[b2 + a2] * a3 +
                         m_oLocalData[b1 + a2] * b3 +
                         m_oLocalData[b2 + a1] * i1 +
                         m_oLocalData[b1 + a1] * i2 & 0xFF00) >> 8;

                    R = (m_oLocalData[b2 + a2 + 1] * a3 +
                         m_oLocalData[b1 + a2 + 1] * b3 +
                         m_oLocalData[b2 + a1 + 1] * i1 +
                         m_oLocalData[b1 + a1 + 1] * i2 & 0xFF00);
                    
                    G = (m_oLocalData[b2 + a2 + 2] * a3 +
                         m_oLocalData[b1 + a2 + 2] * b3 +
                         m_oLocalData[b2 + a1 + 2] * i1 +
                         m_oLocalData[b1 + a1 + 2] * i2 & 0xFF00) * 256;

                    // Zero opacity skips the pixel, 0xFF00 uses the interpolated alpha alone, and
                    // any other value scales the alpha, with zero-alpha samples skipped.
                    switch (fillColor)
                    {
                        case 0:
                            continue;
                        case 0xFF00:
                            A = (m_oLocalData[b2 + a2 + 3] * a3 +
                                 m_oLocalData[b1 + a2 + 3] * b3 +
                                 m_oLocalData[b2 + a1 + 3] * i1 +
                                 m_oLocalData[b1 + a1 + 3] * i2 & 0xFF00) << 16;

                            break;
                        default:
                            A = m_oLocalData[b2 + a2 + 3] * a3 +
                                m_oLocalData[b1 + a2 + 3] * b3 +
                                m_oLocalData[b2 + a1 + 3] * i1 +
                                m_oLocalData[b1 + a1 + 3] * i2 & 0xFF00;

                            switch (A)
                            {
                                case 0:
                                    continue;
                                case 0xFF00:
                                    A = fillColor << 16;

                                    break;
                                default:
                                    // Example: an interpolated alpha of 0x4000 with opacity 0x8000
                                    // gives 0x20000000, which is alpha 32 (64 * 128 / 256).
                                    A = A * fillColor & unchecked((int)0xFF000000);

                                    break;
                            }

                            break;
                    }

                    // Simple writes directly only when the combined alpha is 0xFF000000; Mid and
                    // Full always blend, and Full adds the mask byte and pDimValue.
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            if (A == unchecked((int)0xFF000000))
                                scan0[x] = unchecked((int)0xFF000000) | G | R | B;
                            else
                                scan0[x] = APDFGraphics.ProcessColor(scan0[x], A | G | R | B, blend);

                            break;
                        case ColorType.Mid:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], A | G | R | B, blend);

                            break;
                        case ColorType.Full:
                            scan0[x] = APDFGraphics.ProcessColor(scan0[x], maskPtr == null ? byte.MaxValue : maskPtr[index + x], A | G | R | B, blend, pDimValue);

                            break;
                    }
                }
            }
        }
    }
}
