/*
 * Draws a decoded image's raw pixel buffer m_oData into a locked 32-bit destination BitmapData,
 * one output row at a time through an int pointer. The 270 routines handle quarter-turn placement.
 * Each output row reads one source column, stepping right as rows go from bottom to top. Each
 * output column reads one source row, ascending, or descending in the Flip variants, and
 * neighbouring rows and columns are blended with 4-bit fixed-point or float weights. The HBC
 * routine handles an arbitrary affine placement of a 1-bit image by averaging a box of source
 * bits. Every routine picks a Simple, Mid or Full write path, and the latter two composite through
 * APDFGraphics.ProcessColor with what is already in the destination.
 */
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    using PDFGraphics;
    using PDFGraphics.Rendering;
    using Mirilix.Core.Graphics;
    using System.Drawing.Imaging;
    using Util;

    /// <summary>
    /// No Smooth, proper bicubic
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region 270

        /// <summary>
        /// Rotating 270 32bpp
        /// </summary>
        protected unsafe void Loop270_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fill = pPDFGraphics.FillOpacity;
            // The graphics state's SMaskData is used only when the image's own transparency is not
            // SMask; when it is null, the Full path passes 255 in its place.
            var mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            // max is the background width, used as the row pitch of the mask array, so p + i
            // addresses the mask entry of destination pixel (pBmpRect.X + i, pBmpRect.Y + j).
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            // Full is needed for dim params or a mask, Mid for partial opacity or a non-zero blend
            // mode, and Simple is left only for opaque drawing with blend mode 0.
            if (!pDimParams.IsNone || mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0)
                type = ColorType.Mid;

            // Shifting puts the opacity on the same 8.8 scale as the interpolated sums below, so
            // opacity 255 becomes 65280 (0xFF00), the value tested for full opacity.
            fill <<= 8;
            // Output column i samples source row offsetY + i scaled by yScale. The byte offsets of
            // that row and the next, and the fraction in sixteenths, are computed once here and
            // reused for every output row.
            var yCoords = new int[width];
            var yCoordsB = new int[width];
            var yRates = new int[width];
            var y = offsetY;
            for (var i = 0; i < width; i++)
            {
                var realY = y++ * yScale;
                yCoords[i] = (int)realY * m_iStride;
                yCoordsB[i] = yCoords[i] + m_iStride;
                // Example: realY = 7.5 gives yCoords = 7 * m_iStride, yCoordsB = 8 * m_iStride and
                // a rate of (byte)(0.5 * 16) = 8.
                yRates[i] = (byte)((realY - (int)realY) * 16);
            }

            // Rows ascend with i, so a next-row offset past the end of m_oData can only occur at
            // the tail. Those entries fall back to their own row with weight 0, so the last source
            // row is sampled alone, and the loop stops at the first in-range entry.
            for (var i = width - 1; i > -1 && yCoordsB[i] >= m_oData.Length; i--)
            {
                yCoordsB[i] = yCoords[i];
                yRates[i] = 0;
            }

            // The four tap weights always total 16 * 16 = 256, so a weighted sum of bytes is at
            // most 255 * 256 = 65280, and bits 8-15 of the sum hold the interpolated byte.
            const int mask8 = 0x00FF00; //65280
            int ratea;
            int realXL, realXR, xEdge, yEdge;
            var iWidth4 = m_iWidth << 2;

            var x = 0;
            var r = 0;
            var b = 0;
            var g = 0;
            var a = 0;
            var data = m_oData;
            // Rows run bottom to top while x counts up, so the bottom row samples source column
            // offsetX and each row above steps xScale further right; this turns source columns
            // into destination rows.
            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                // Start of destination row j; stride is the byte pitch of the locked bitmap.
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var realX = x++ * xScale + offsetX;
                var left = (int)realX;
                var right = left + 1;
                // On the last source column there is no neighbour to the right, so both column
                // taps read the same pixel.
                if (right == m_iWidth) right = left;
                // xEdge is the right column's weight in sixteenths and yEdge the left column's.
                // Example: realX = 10.25 gives left 10, right 11, xEdge 4 and yEdge 12.
                xEdge = (int)((realX - left) * 16);
                yEdge = 16 - xEdge;
                // Four bytes per source pixel, so the column indices become byte offsets within a
                // row.
                left <<= 2;
                right <<= 2;
                for (var i = 0; i < width; i++)
                {
                    ratea = yRates[i];
                    // Tap weights: rate1L is left on row y1, realXR left on row y2, rate1R right
                    // on row y1 and realXL right on row y2. With xEdge 4 and ratea 8 they are 96,
                    // 96, 32 and 32, totalling 256.
                    realXR = yEdge * ratea;
                    realXL = xEdge * ratea;
                    var rateb = 16 - ratea;
                    var rate1L = yEdge * rateb;
                    var rate1R = xEdge * rateb;
                    var y1 = yCoords[i];
                    var y2 = yCoordsB[i];
                    // Bytes 0, 1 and 2 of each source pixel are interpolated and land in bits 0-7,
                    // 8-15 and 16-23 by shifting right 8, keeping the sum in place and multiplying
                    // by 256. Because & binds looser than +, the whole sum is masked.
                    r = ((data[y1 + left] * rate1L + data[y2 + left] * realXR + data[y1 + right] * rate1R +
                          data[y2 + right] * realXL) & mask8) >> 8;
                    g = data[y1 + left + 1] * rate1L + data[y2 + left + 1] * realXR + data[y1 + right + 1] * rate1R +
                        data[y2 + right + 1] * realXL & mask8;
                    b = (data[y1 + left + 2] * rate1L + data[y2 + left + 2] * realXR + data[y1 + right + 2] * rate1R +
                         data[y2 + right + 2] * realXL & mask8) * 256;
                    // With zero opacity no destination pixel is written at all.
                    if (fill != 0)
                    {
                        // At full opacity the interpolated byte 3 is moved straight into bits
                        // 24-31 as the alpha.
                        if (fill == 65280)
                        {
                            a = (data[y1 + left + 3] * rate1L + data[y2 + left + 3] * realXR + data[y1 + right + 3] * rate1R +
                                 data[y2 + right + 3] * realXL & mask8) << 16;
                        }
                        else
                        {
                            // Here the interpolated alpha stays in 8.8 form; a zero alpha leaves
                            // the destination pixel unchanged.
                            a = data[y1 + left + 3] * rate1L + data[y2 + left + 3] * realXR + data[y1 + right + 3] * rate1R +
                                data[y2 + right + 3] * realXL & mask8;
                            if (a == 0) continue;
                            // An opaque sample takes the opacity itself as alpha (fill << 16 puts
                            // it in bits 24-31). Any other sample keeps the top byte of alpha
                            // times fill: alpha 0x8000 with fill 0x8000 gives 0x40000000, alpha
                            // 64.
                            if (a == 65280)
                                a = fill << 16;
                            else
                                a = (a * fill) & -16777216;
                        }

                        switch (type)
                        {
                            case ColorType.Simple:
                                // -16777216 is 0xFF000000, so only a fully opaque result is
                                // written directly; partial alpha still goes through ProcessColor.
                                if (a == -16777216)
                                {
                                    ptr[i] = -16777216 | b | g | r;
                                }
                                else
                                {
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], a | b | g | r, blendMode);
                                }

                                break;
                            case ColorType.Mid:
                                ptr[i] = APDFGraphics.ProcessColor(ptr[i], a | b | g | r, blendMode);
                                break;
                            case ColorType.Full:
                                // The mask entry for this destination pixel, or 255 without a
                                // mask, is passed along with the dim params.
                                ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, a | b | g | r, blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotating 270 bpc of 1 Flip
        /// </summary>
        protected unsafe void Loop270Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Draws a 1-bit image rotated 270 degrees with source rows reversed. A set bit counts
            // as covered, colours come from m_oAlaisPalette, and fill opacity here only helps
            // choose the path.
            var fill = pPDFGraphics.FillOpacity;
            var mask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            // Mid is also chosen when the image carries its own transparency flags, so it is
            // composited rather than overwritten.
            if (mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0 || m_eTransparencyFlags != MaskType.None)
                type = ColorType.Mid;

            var yCoords = new int[width];
            var yCoordsB = new int[width];
            var yRates = new float[width];
            // Flip mapping: output column i samples source row (width - 1 - offsetY - i) * yScale.
            // With width 100 and offsetY 0, column 0 reads row 99 * yScale.
            var y = width - 1 - offsetY;
            for (var i = 0; i < width; i++)
            {
                var realY = y-- * yScale;
                yCoords[i] = (int)realY * m_iStride;
                yCoordsB[i] = yCoords[i] + m_iStride;
                yRates[i] = realY - (int)realY;
            }

            // Rows descend with i here, so out-of-range next rows sit at the head and the fallback
            // loop runs forward, stopping at the first in-range entry.
            for (var i = 0; i < width && yCoordsB[i] >= m_oData.Length; i++)
            {
                yCoordsB[i] = yCoords[i];
                yRates[i] = 0;
            }

            float realXL, realXR;
            int xEdge, yEdge;
            float ratea;

            var x = 0;
            var alpha = 0f; //A
            var data = m_oData;
            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var realX = x++ * xScale + offsetX;
                var left = (int)realX;
                var right = left + 1;
                if (right == m_iWidth) right = left;
                // Column weights are plain floats: realXR is the fraction toward the right column
                // and realXL the rest.
                realXR = realX - left;
                realXL = 1f - realXR;
                // Bits are packed most significant first, and ~n & 7 equals 7 - n % 8, so column
                // 10 tests bit 5 (0x20) of byte 1 after the shift below.
                yEdge = 1 << (~left & 7);
                xEdge = 1 << (~right & 7);
                left >>= 3;
                right >>= 3;
                for (var i = 0; i < width; i++)
                {
                    ratea = yRates[i];
                    var rateb = 1f - ratea;
                    var y1 = yCoords[i];
                    var y2 = yCoordsB[i];
                    // alpha adds the weight of each tap whose bit is set, giving 0 when all are
                    // clear and 1 when all are set. Example: x fraction 0.25, row rate 0, only the
                    // left bit of row y1 set gives 0.75 and palette entry 75.
                    alpha = ((data[y1 + left] & yEdge) == 0 ? 0 : (realXL * rateb)) +
                            ((data[y2 + left] & yEdge) == 0 ? 0 : (realXL * ratea)) +
                            ((data[y1 + right] & xEdge) == 0 ? 0 : (realXR * rateb)) +
                            ((data[y2 + right] & xEdge) == 0 ? 0 : (realXR * ratea));

                    switch (type)
                    {
                        case ColorType.Simple:
                            ptr[i] = m_oAlaisPalette[(int)(alpha * 100)];
                            break;
                        case ColorType.Mid:
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], m_oAlaisPalette[(int)(alpha * 100)], blendMode);
                            break;
                        case ColorType.Full:
                            // No dim params are applied to 1-bit images on this path.
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, m_oAlaisPalette[(int)(alpha * 100)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rotating 270 bpc of 8 Flip
        /// </summary>
        protected unsafe void Loop270Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            var fill = pPDFGraphics.FillOpacity;
            var mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            if (mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0 || m_eTransparencyFlags != MaskType.None)
                type = ColorType.Mid;
            // Each source byte is a palette index. BuildTempPalette, given fill and pDimParams,
            // supplies packed 32-bit colours that are looked up for the four taps and then blended
            // channel by channel.
            var palette = BuildTempPalette(fill, pDimParams);

            var yCoords = new int[width];
            var yCoordsB = new int[width];
            var yRates = new int[width];
            var y = width - 1 - offsetY;
            for (var i = 0; i < width; i++)
            {
                var realY = y-- * yScale;
                yCoords[i] = (int)realY * m_iStride;
                yCoordsB[i] = yCoords[i] + m_iStride;
                yRates[i] = (byte)((realY - (int)realY) * 16);
            }

            for (var i = 0; i < width && yCoordsB[i] >= m_oData.Length; i++)
            {
                yCoordsB[i] = yCoords[i];
                yRates[i] = 0;
            }

            const int mask8 = 0x00FF00; //65280
            const int mask16 = 0xFF0000; //16711680
            const int mask24 = -16777216; //0xFF000000
            int ratea;
            int realXL, realXR, xEdge, yEdge;

            int c1, c2, c3, c4;
            var x = 0;
            int tmp, value, high;
            var data = m_oData;
            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var realX = x++ * xScale + offsetX;
                var left = (int)realX;
                var right = left + 1;
                if (right == m_iWidth) right = left;
                // Without a shift, left and right serve directly as byte offsets, since there is
                // one byte per source pixel.
                xEdge = (int)((realX - left) * 16);
                yEdge = 16 - xEdge;
                for (var i = 0; i < width; i++)
                {
                    ratea = yRates[i];
                    realXR = yEdge * ratea;
                    realXL = xEdge * ratea;
                    var rateb = 16 - ratea;
                    var rate1L = yEdge * rateb;
                    var rate1R = xEdge * rateb;
                    var y1 = yCoords[i];
                    var y2 = yCoordsB[i];
                    // c1 and c2 are the left and right taps on row y1, c3 and c4 on row y2, each
                    // paired with its weight below.
                    c1 = palette[data[y1 + left]];
                    c2 = palette[data[y1 + right]];
                    c3 = palette[data[y2 + left]];
                    c4 = palette[data[y2 + right]];
                    value = ((c1 & 0xFF) * rate1L + (c3 & 0xFF) * realXR + (c2 & 0xFF) * rate1R + (c4 & 0xFF) * realXL & mask8) >> 8;
                    // The channel in bits 8-15 reaches bits 16-23 once weighted, so mask16 keeps
                    // it and >> 8 brings it back to bits 8-15.
                    tmp = ((c1 & mask8) * rate1L + (c3 & mask8) * realXR + (c2 & mask8) * rate1R + (c4 & mask8) * realXL & mask16) >> 8;
                    // The bits 16-23 channel can reach bit 31 once weighted, so the sum is shifted
                    // first and masked after, dropping any sign bits. Example: four taps of
                    // 0xFF0000 sum to 0xFF000000, >> 8 gives 0xFFFF0000, and & mask16 gives
                    // 0xFF0000.
                    high = ((c1 & mask16) * rate1L + (c3 & mask16) * realXR +
                            (c2 & mask16) * rate1R + (c4 & mask16) * realXL) >> 8 & mask16;
                    switch (type)
                    {
                        case ColorType.Simple:
                            // Simple forces alpha 255 and ignores the palette alpha.
                            ptr[i] = -16777216 | high | tmp | value;
                            break;
                        case ColorType.Mid:
                            // c >> 8 is arithmetic, so & mask16 drops the copied sign bits and
                            // leaves the palette alpha in bits 16-23. Weighting lifts it to bits
                            // 24-31, which mask24 keeps.
                            tmp = (((c1 >> 8) & mask16) * rate1L + ((c3 >> 8) & mask16) * realXR +
                                    ((c2 >> 8) & mask16) * rate1R + ((c4 >> 8) & mask16) * realXL & mask24) | high | tmp | value;
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], tmp, blendMode);
                            break;
                        case ColorType.Full:
                            tmp = (((c1 >> 8) & mask16) * rate1L + ((c3 >> 8) & mask16) * realXR +
                                    ((c2 >> 8) & mask16) * rate1R + ((c4 >> 8) & mask16) * realXL & mask24) | high | tmp | value;
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, tmp, blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rotating 270 24bpc Flip
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride,
            DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Draws a 3-byte-per-pixel image rotated 270 degrees with source rows reversed. The
            // source carries no alpha, so opacity supplies it.
            int fill = pPDFGraphics.FillOpacity;
            var mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0 || m_eTransparencyFlags != MaskType.None)
                type = ColorType.Mid;

            // The opacity moves straight into the alpha byte, ready to be ORed into the Mid and
            // Full colours.
            fill <<= 24;
            var yCoords = new int[width];
            var yCoordsB = new int[width];
            var yRates = new int[width];
            var y = width - 1 - offsetY;
            for (var i = 0; i < width; i++)
            {
                var realY = y-- * yScale;
                yCoords[i] = (int)realY * m_iStride;
                yCoordsB[i] = yCoords[i] + m_iStride;
                yRates[i] = (byte)((realY - (int)realY) * 16);
            }

            for (var i = 0; i < width && yCoordsB[i] >= m_oData.Length; i++)
            {
                yCoordsB[i] = yCoords[i];
                yRates[i] = 0;
            }

            const int mask8 = 0x00FF00; //65280
            int realXL, realXR, yEdge, xEdge;
            int x = 0, rate1L, rate1R, rateb;
            int r = 0, ratea, g = 0;

            var data = m_oData;
            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var realX = x++ * xScale + offsetX;
                var left = (int)realX;
                var right = left + 1;
                if (right == m_iWidth) right = left;
                xEdge = (int)((realX - left) * 16);
                yEdge = 16 - xEdge;

                // Three bytes per source pixel, so column indices become byte offsets by
                // multiplying by 3.
                left *= 3;
                right *= 3;
                for (var i = 0; i < width; i++)
                {
                    // The names differ from the other routines, but the weights are the same:
                    // rate1L left on y1, rate1R left on y2, realXR right on y1, realXL right on
                    // y2.
                    ratea = yRates[i];
                    rateb = 16 - ratea;
                    rate1L = yEdge * rateb;
                    rate1R = yEdge * ratea;
                    realXR = xEdge * rateb;
                    realXL = xEdge * ratea;
                    var y1 = yCoords[i];
                    var y2 = yCoordsB[i];
                    r = ((data[y1 + left] * rate1L + data[y2 + left] * rate1R + data[y1 + right] * realXR + data[y2 + right] * realXL) & mask8) >> 8;
                    g = data[y1 + left + 1] * rate1L + data[y2 + left + 1] * rate1R + data[y1 + right + 1] * realXR + data[y2 + right + 1] * realXL & mask8;
                    var b = (data[y1 + left + 2] * rate1L + data[y2 + left + 2] * rate1R + data[y1 + right + 2] * realXR + data[y2 + right + 2] * realXL & mask8) * 256;

                    switch (type)
                    {
                        case ColorType.Simple:
                            // Simple is only chosen at opacity 255, so the pixel is written
                            // opaque.
                            ptr[i] = -16777216 | b | g | r;
                            break;
                        case ColorType.Mid:
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], fill | b | g | r, blendMode);
                            break;
                        case ColorType.Full:
                            ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, fill | b | g | r, blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 270 32BPC Flip
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
            int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Same steps as Loop270_32Bit_BiL except that source rows are read in reverse order,
            // as in the other Flip routines.
            int fill = pPDFGraphics.FillOpacity;
            var mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0)
                type = ColorType.Mid;

            fill <<= 8;
            var yCoords = new int[width];
            var yCoordsB = new int[width];
            var yRates = new int[width];
            // Output column 0 reads the highest source row, and each later column reads one row
            // lower.
            var y = width - 1 - offsetY;
            for (var i = 0; i < width; i++)
            {
                var realY = y-- * yScale;
                yCoords[i] = (int)realY * m_iStride;
                yCoordsB[i] = yCoords[i] + m_iStride;
                yRates[i] = (byte)((realY - (int)realY) * 16);
            }

            // Descending rows put out-of-range next rows at the head, so this fallback runs
            // forward.
            for (var i = 0; i < width && yCoordsB[i] >= m_oData.Length; i++)
            {
                yCoordsB[i] = yCoords[i];
                yRates[i] = 0;
            }

            const int mask8 = 0x00FF00; //65280
            int ratea;
            int realXL, realXR, xEdge, yEdge;

            var x = 0;
            int r = 0, g = 0, b = 0, a = 0;
            var data = m_oData;
            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var realX = x++ * xScale + offsetX;
                var left = (int)realX;
                var right = left + 1;
                if (right == m_iWidth) right = left;
                xEdge = (int)((realX - left) * 16);
                yEdge = 16 - xEdge;

                left <<= 2;
                right <<= 2;
                for (var i = 0; i < width; i++)
                {
                    ratea = yRates[i];
                    realXR = yEdge * ratea;
                    realXL = xEdge * ratea;
                    var rateb = 16 - ratea;
                    var rate1L = yEdge * rateb;
                    var rate1R = xEdge * rateb;
                    var y1 = yCoords[i];
                    var y2 = yCoordsB[i];
                    r = ((data[y1 + left] * rate1L + data[y2 + left] * realXR + data[y1 + right] * rate1R +
                          data[y2 + right] * realXL) & mask8) >> 8;
                    g = data[y1 + left + 1] * rate1L + data[y2 + left + 1] * realXR + data[y1 + right + 1] * rate1R +
                        data[y2 + right + 1] * realXL & mask8;
                    b = (data[y1 + left + 2] * rate1L + data[y2 + left + 2] * realXR + data[y1 + right + 2] * rate1R +
                         data[y2 + right + 2] * realXL & mask8) * 256;
                    if (fill != 0)
                    {
                        if (fill == 65280)
                        {
                            a = (data[y1 + left + 3] * rate1L + data[y2 + left + 3] * realXR + data[y1 + right + 3] * rate1R +
                                 data[y2 + right + 3] * realXL & mask8) << 16;
                        }
                        else
                        {
                            a = data[y1 + left + 3] * rate1L + data[y2 + left + 3] * realXR + data[y1 + right + 3] * rate1R +
                                data[y2 + right + 3] * realXL & mask8;
                            // A zero interpolated alpha skips the pixel, leaving the destination
                            // as it was.
                            if (a == 0) continue;
                            if (a == 65280)
                                a = fill << 16;
                            else
                                a = (a * fill) & -16777216;
                        }
                        switch (type)
                        {
                            case ColorType.Simple:
                                if (a == -16777216)
                                {
                                    ptr[i] = -16777216 | b | g | r;
                                }
                                else
                                {
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], a | b | g | r, blendMode);
                                }

                                break;
                            case ColorType.Mid:
                                ptr[i] = APDFGraphics.ProcessColor(ptr[i], a | b | g | r, blendMode);
                                break;
                            case ColorType.Full:
                                ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, a | b | g | r, blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        #endregion 

        #region Other

        /// <summary>
        /// HBC 1BPC
        /// </summary>
        protected unsafe void LoopOther_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
            int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, DimParams pDimParams)
        {
            // For each destination pixel, finds a source point through the affine coefficients in
            // cm and averages the set bits in a box around it, sized as one destination pixel
            // measured in source pixels.
            var fill = pPDFGraphics.FillOpacity;
            var mask = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendMode = pPDFGraphics.BlendMode;
            var max = pPDFGraphics.BackgroundRectangle.Width;
            int p;
            var type = ColorType.Simple;
            if (mask != null)
                type = ColorType.Full;
            else if (fill != 255 || blendMode != 0 || m_eTransparencyFlags != MaskType.None)
                type = ColorType.Mid;

            // PW and PH are the lengths of the edges from pPoints[0] to pPoints[1] and to
            // pPoints[2]. rateX and rateY are how many source pixels one destination pixel spans
            // along each edge.
            var PW = (float)GraphicUtil.LineLength(pPoints[0], pPoints[1]);
            var PH = (float)GraphicUtil.LineLength(pPoints[0], pPoints[2]);
            var rateX = m_iWidth / PW;
            var rateY = m_iHeight / PH;
            // Before halving, rateX * rateY is the box area in source pixels, so rateDec scales
            // covered area to palette indices 0-100. Example: a 200 x 200 image placed at 100 x
            // 100 gives a 2 x 2 box and rateDec 25, and a fully set box sums to 4, giving 100.
            var rateDec = 100f / (rateY * rateX);
            // From here rateX and rateY are half-extents of the sampling box: rateX runs along
            // source columns (valueX) and rateY along source rows (valueY1).
            rateY = rateY / 2;
            rateX = rateX / 2;
            float realYL, realYR;
            float y = 0;
            float area;
            int yMin, yMax, xMin, xMax;
            int m_iImageY;
            var dataTmp = m_oData;
            // pY and pX hold per-row and per-column coverage weights, kept at 1 between pixels.
            // Only the two edge entries of the current box are set to fractions, and they are
            // reset afterwards.
            var pY = new float[m_iHeight + 2];
            var pX = new float[m_iWidth + 2];
            for (var i = m_iHeight; i >= 0; i--)
                pY[i] = 1;

            for (var i = m_iWidth; i >= 0; i--)
                pX[i] = 1;

            // large marks a box clipped by an image edge; such a box is normalised by the weight
            // actually summed rather than by rateDec.
            var large = false;
            float totalArea = 0;
            // Source column = cm[0]*x + cm[2]*y + cm[4] and source row = cm[1]*x + cm[3]*y +
            // cm[5]; the y terms are computed once per destination row below.
            var cms = cm[0];
            var cmLeft = cm[1];
            var cmTop = cm[2];
            var cmBottom = cm[3];
            var cmsBottom = cm[4];
            var cmRight = cm[5];

            for (var j = height - 1; j >= 0; j--)
            {
                p = (pBmpRect.Y + j) * max + pBmpRect.X;
                var ptr = (int*)((byte*)((bmpData.Scan0)) + j * stride);
                var valueY = offsetY + j;
                // x starts one short because it is incremented at the top of each inner iteration.
                var x = offsetX - 1;
                var valueTopX = cmTop * valueY + cmsBottom;
                var valueLeftX = cmBottom * valueY + cmRight;
                for (var i = 0; i < width; i++)
                {
                    x++;
                    var valueX = cms * x + valueTopX;
                    var valueY1 = cmLeft * x + valueLeftX;
                    // Destination pixels whose source point falls outside the image are skipped
                    // and keep their current value.
                    if (valueX >= 0 && valueY1 >= 0 && valueX < m_iWidth && valueY1 < m_iHeight)
                    {
                        // xLeft and xRight are the first and last source rows the box touches.
                        // Example: valueY1 5.3 with half-height 1 spans 4.3 to 6.3, giving rows 4
                        // to 6 with pY[4] = 0.7 and pY[6] = 0.3.
                        realYL = valueY1 - rateY;
                        realYR = valueY1 + rateY;
                        var xLeft = (int)realYL;
                        var xRight = (int)realYR;
                        // Row 0 also counts as clipped; its weight stays 1.
                        if (xLeft > 0)
                            pY[xLeft] = 1 - (realYL - xLeft);
                        else
                        {
                            xLeft = 0;
                            large = true;
                        }

                        if (xRight < m_iHeight)
                            pY[xRight] = realYR - xRight;
                        else
                        {
                            xRight = m_iHeight - 1;
                            large = true;
                        }

                        // Byte offset of the first source row in the box.
                        int xPixel = xLeft * m_iStride;

                        var nX1 = valueX - rateX;
                        var nX2 = valueX + rateX;
                        // nY1 and nY2 are the first and last source columns, weighted the same way
                        // through pX.
                        var nY1 = (int)nX1;
                        var nY2 = (int)nX2;
                        if (nY1 > 0)
                            pX[nY1] = 1 - (nX1 - nY1);
                        else
                        {
                            nY1 = 0;
                            large = true;
                        }

                        if (nY2 < m_iWidth)
                            pX[nY2] = nX2 - nY2;
                        else
                        {
                            nY2 = m_iWidth - 1;
                            large = true;
                        }


                        // y is reused as the coverage accumulator and must restart at 0 for each
                        // pixel.
                        y = 0;
                        if (!large)
                        {
                            m_iImageY = xLeft;
                            // Unclipped box: adds pX * pY for each set bit over the rows and
                            // columns it spans.
                            while (m_iImageY <= xRight)
                            {
                                var tx1 = nY1;
                                while (tx1 <= nY2)
                                {
                                    // fill mask
                                    if ((dataTmp[xPixel + (tx1 >> 3)] & (1 << (~tx1 & 7))) > 0) y += pX[tx1] * pY[m_iImageY];
                                    tx1++;
                                }

                                xPixel += m_iStride;
                                m_iImageY++;
                            }

                            switch (type)
                            {
                                case ColorType.Simple:
                                    // The summed coverage times rateDec is the palette index.
                                    ptr[i] = m_oAlaisPalette[(int)(y * rateDec)];
                                    break;
                                case ColorType.Mid:
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], m_oAlaisPalette[(int)(y * rateDec)], blendMode);
                                    break;
                                case ColorType.Full:
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, m_oAlaisPalette[(int)(y * rateDec)], blendMode, DimParams.None);
                                    break;
                            }

                            // Restoring the edge weights to 1 keeps the invariant that the next
                            // box relies on.
                            pX[nY1] = 1;
                            pX[nY2] = 1;
                            pY[xLeft] = 1;
                            pY[xRight] = 1;
                        }
                        else
                        {
                            // large is cleared for the next pixel. totalArea sums every visited
                            // weight, so area is the set fraction of the clipped box, between 0
                            // and 1.
                            large = false;
                            totalArea = 0;

                            m_iImageY = xLeft;
                            while (m_iImageY <= xRight)
                            {
                                float realH;
                                var tx1 = nY1;
                                while (tx1 <= nY2)
                                {
                                    totalArea += realH = pX[tx1] * pY[m_iImageY];

                                    // fill mask
                                    if ((dataTmp[xPixel + (tx1 >> 3)] & (1 << (~tx1 & 7))) > 0)
                                        y += realH;

                                    tx1++;
                                }

                                xPixel += m_iStride;
                                m_iImageY++;
                            }

                            area = y / totalArea;
                            switch (type)
                            {
                                case ColorType.Simple:
                                    // The fraction scaled by 100 gives the palette index, matching
                                    // the 0-100 range of the unclipped path.
                                    ptr[i] = m_oAlaisPalette[(int)(area * 100)];
                                    break;
                                case ColorType.Mid:
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], m_oAlaisPalette[(int)(area * 100)], blendMode);
                                    break;
                                case ColorType.Full:
                                    ptr[i] = APDFGraphics.ProcessColor(ptr[i], mask?[p + i] ?? 255, m_oAlaisPalette[(int)(area * 100)], blendMode, DimParams.None);
                                    break;
                            }

                            // The edge weights are reset here too, including any clamped index,
                            // which was already 1.
                            pX[nY1] = 1;
                            pX[nY2] = 1;
                            pY[xLeft] = 1;
                            pY[xRight] = 1;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
