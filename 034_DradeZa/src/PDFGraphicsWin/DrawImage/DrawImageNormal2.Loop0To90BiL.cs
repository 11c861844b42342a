/*
 * Bilinearly resamples the pixel buffer m_oData into a locked 32-bit destination bitmap, with
 * separate unsafe loops for 1-bit, 8-bit palette, 24-bit and 32-bit sources and for three
 * orientations: straight, rows taken in reverse order, or turned a quarter so destination rows
 * walk source columns. Each loop first builds per-column tables holding the byte offset of the
 * left sample, the offset of its neighbour and a fractional weight, and clamps neighbours that
 * fall past the image edge. It then walks destination rows from the bottom up, finds the source
 * row pair and its weight, mixes four samples per pixel and writes or blends the result into the
 * row. Source geometry comes from the shared fields m_iWidth, m_iHeight and m_iStride. Fill
 * opacity, blend mode and soft-mask bytes come from the APDFGraphics argument, and a ColorType
 * chosen once per call selects a direct write, ProcessColor blending, or the ProcessColor overload
 * that also takes a mask byte and the dim value.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphicsWin.DrawImage {
    public partial class DrawImageNormal2 : DrawImageTiny {
        #region Protected Methodes

        /// <summary>
        /// Straight 32-bit source with four bytes per pixel: destination pixel (x, y) samples
        /// source column (x + offsetX) * xScale and row offsetY + y * yScale, with weights
        /// quantised to sixteenths so that all mixing uses integer arithmetic.
        /// </summary>
        protected unsafe void Loop0_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {

            int
                opacity = pPDFGraphics.FillOpacity,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                bmp, alpha,
                Dim;

            // The graphics soft mask is read only when this image's own transparency flag is not
            // SMask; when aData is null, Full mode passes a mask byte of 255 instead.
            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            // The mask array holds one byte per background pixel, so the background width serves
            // as its row stride for indexData below.
            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            int
                indexData;

            ColorType
                mode = ColorType.Simple;

            // Full is chosen when a dim value or mask bytes are present. Mid is chosen for partial
            // opacity or a non-Normal blend mode. Only an opaque, Normal, unmasked, undimmed draw
            // stays Simple.
            if (pDimValue != -1 || aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal) {
                mode = ColorType.Mid;
            }

            // This scales opacity to the same form as the interpolated byte sums below, so 255
            // becomes 0xff00 and the checks against 0 and 0xff00 compare like with like.
            opacity <<= 8;

            int
                xOffsetBefore, xOffsetAhead, xFullOffsetAhead,
                yOffsetAhead, yFullOffsetAhead;

            // These tables are filled once per call so that the inner pixel loop does no float
            // work for the horizontal axis.
            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];

            for (int x = 0; x < width; x++) {
                var value = ((x + offsetX) * xScale);
                // Shifting left by 2 turns a source pixel index into a byte offset for four-byte
                // pixels, and the neighbour sits 4 bytes further on.
                xOffsetValues[x] = ((int)value) << 2;
                xOffsetValuesAhead[x] = xOffsetValues[x] + 4;
                // The fractional part is quantised to 0..15 sixteenths. For example, value 3.4
                // gives offsets 12 and 16 and weight 6, because 0.4 * 16 = 6.4 truncates to 6.
                xFinalOffsetAhead[x] = (byte)((value - (int)value) * 16);
            }

            // Working from the right end, each column whose neighbour would start at or beyond the
            // last pixel of a source row reuses its own sample with weight 0. With a non-negative
            // xScale the offsets do not decrease with x, so the scan stops at the first column
            // still in range.
            for (xOffsetAhead = width - 1; xOffsetAhead > -1; xOffsetAhead--) {
                if (xOffsetValuesAhead[xOffsetAhead] >= m_iWidth << 2) {
                    xOffsetValuesAhead[xOffsetAhead] = xOffsetValues[xOffsetAhead];
                    xFinalOffsetAhead[xOffsetAhead] = 0;
                } else {
                    break;
                }
            }

            byte[]
                aPackData = m_oData;

            int
                aPixelHeight;
            // Destination rows run from the bottom up. Row y samples source row offsetY + y *
            // yScale, so row order is preserved.
            for (int y = height - 1; y >= 0; y--) {
                // indexData is the position of this row's first pixel in the background-sized mask
                // array, offset by the target rectangle's origin.
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                // pRow treats the locked row as 32-bit ints, one per destination pixel, starting
                // at the row's byte offset stride * y.
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                float oY = offsetY + y * yScale;

                yOffsetAhead = (int)oY;
                // The vertical fraction in sixteenths, 0..15, is the weight of the next source
                // row.
                aPixelHeight = (int)((oY - yOffsetAhead) * 16f);

                // yFullOffsetAhead is the byte offset of the floor source row. yOffsetAhead then
                // becomes the next row, clamped back to the floor row when it would equal
                // m_iHeight.
                yFullOffsetAhead = yOffsetAhead * m_iStride;
                yOffsetAhead++;

                if (yOffsetAhead == m_iHeight) {
                    yOffsetAhead--;
                }
                yOffsetAhead *= m_iStride;

                for (int x = 0; x < width; x++) {

                    xOffsetAhead = xFinalOffsetAhead[x];

                    // The four weights always sum to 16 * 16 = 256. For example, a vertical weight
                    // of 4 and a horizontal weight of 6 give 40 and 24 for the next row and 120
                    // and 72 for the floor row.
                    topLeftX = aPixelHeight * (16 - xOffsetAhead);
                    topLeftY = aPixelHeight * xOffsetAhead;

                    bottomLeftX = (16 - aPixelHeight) * (16 - xOffsetAhead);
                    bottomLeftY = (16 - aPixelHeight) * xOffsetAhead;

                    xOffsetBefore = xOffsetValues[x];
                    xFullOffsetAhead = xOffsetValuesAhead[x];

                    // Byte 0 of each sample is weighted. The sum is at most 255 * 256 = 0xff00, so
                    // masking with 0xff00 keeps the integer part, and shifting right by 8 places
                    // it in bits 0-7.
                    bmp = (aPackData[yFullOffsetAhead + xOffsetBefore] * bottomLeftX +
                           aPackData[yFullOffsetAhead + xFullOffsetAhead] * bottomLeftY +
                           aPackData[yOffsetAhead + xOffsetBefore] * topLeftX +
                           aPackData[yOffsetAhead + xFullOffsetAhead] * topLeftY & 0xff00) >> 8;

                    // Byte 1 is mixed the same way and is left in bits 8-15. Despite its name,
                    // this variable carries a colour channel.
                    alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 1] * bottomLeftX +
                            aPackData[yFullOffsetAhead + xFullOffsetAhead + 1] * bottomLeftY +
                            aPackData[yOffsetAhead + xOffsetBefore + 1] * topLeftX +
                            aPackData[yOffsetAhead + xFullOffsetAhead + 1] * topLeftY & 0xff00;

                    // Byte 2 is mixed the same way and shifted into bits 16-23 of the packed
                    // result.
                    Dim = (aPackData[yFullOffsetAhead + xOffsetBefore + 2] * bottomLeftX +
                            aPackData[yFullOffsetAhead + xFullOffsetAhead + 2] * bottomLeftY +
                            aPackData[yOffsetAhead + xOffsetBefore + 2] * topLeftX +
                            aPackData[yOffsetAhead + xFullOffsetAhead + 2

                            ] * topLeftY & 0xff00) << 8;

                    int _alpha;
                    // At zero fill opacity the destination pixel is left as it was.
                    if (opacity == 0) {
                        continue;

                    } else if (opacity != 0xff00) {
                        // With partial opacity, byte 3 of the samples is interpolated as source
                        // alpha in 0xff00 form. Fully transparent results are skipped, and the
                        // rest are scaled by opacity.
                        _alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 3] * bottomLeftX +
                                 aPackData[yFullOffsetAhead + xFullOffsetAhead + 3] * bottomLeftY +
                                 aPackData[yOffsetAhead + xOffsetBefore + 3] * topLeftX +
                                 aPackData[yOffsetAhead + xFullOffsetAhead + 3] * topLeftY & 0xff00;

                        if (_alpha == 0) {
                            continue;
                        } else if (_alpha == 0xff00) {
                            // A fully opaque sample takes the fill opacity as its alpha. Opacity
                            // 128 is 0x8000, and shifting left by 16 gives 0x80000000, so alpha
                            // becomes 0x80.
                            _alpha = opacity << 16;
                        } else {
                            // Both operands are byte values shifted left by 8, so their product is
                            // (a * o) shifted left by 16, and the top byte is a * o / 256. For
                            // example, 0x8000 * 0x8000 = 0x40000000 gives alpha 64. Products above
                            // int.MaxValue wrap in an unchecked context, but their top byte stays
                            // correct.
                            _alpha = (_alpha * opacity) & -16777216;
                        }

                    } else {
                        _alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 3] * bottomLeftX +
                                 aPackData[yFullOffsetAhead + xFullOffsetAhead + 3] * bottomLeftY +
                                 aPackData[yOffsetAhead + xOffsetBefore + 3] * topLeftX +
                                 aPackData[yOffsetAhead + xFullOffsetAhead + 3] * topLeftY & 0xff00;
                        // At full opacity the interpolated alpha moves straight to bits 24-31, so
                        // a fully opaque sample yields 0xFF000000, which is -16777216. A zero
                        // alpha is not skipped on this path.
                        _alpha <<= 16;
                    }

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // Mid blends the packed ARGB sample onto the existing pixel with the
                            // current blend mode and stores ProcessColor's result.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], _alpha | Dim | alpha | bmp, blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            // Full also passes the mask byte for this destination pixel, or 255
                            // without a mask, together with pDimValue.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255, _alpha | Dim | alpha | bmp, blendMode, pDimValue);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple mode implies opacity 255, so _alpha came from the
                            // full-opacity branch. Fully opaque samples are written directly, and
                            // every other alpha goes through ProcessColor.
                            if (_alpha == -16777216) {
                                pRow[x] = -16777216 | Dim | alpha | bmp;
                            } else {
                                pRow[x] = APDFGraphics.ProcessColor(pRow[x], _alpha | Dim | alpha | bmp, blendMode);
                            }
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }

        /// <summary>
        /// 1-bit source with rows taken in reverse order: each source bit is treated as coverage,
        /// the four neighbouring bits are mixed with float weights, and the coverage in hundredths
        /// indexes m_oAlaisPalette to get the colour.
        /// </summary>
        protected unsafe void Loop0Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {
            int
                indexData;

            byte
                opacity = (byte)pPDFGraphics.FillOpacity;

            /*
             * Identify the mask type
             **/
            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            /*
             * Setup the types of draw we are going to be doing (normal normal, normal alpha, or custom alpha)
             **/
            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            ColorType
                mode = ColorType.Simple;

            // Mask bytes force Full. Partial opacity, a non-Normal blend mode or any transparency
            // flag makes the draw Mid. Only the remaining case writes palette colours directly.
            if (aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            int
                xPixelBefore, xPixelAhead,
                topLeftY, bottomLeftY,
                xByteBefore, xByteAhead,
                localWidth;

            int[]
                xOffsetValues = new int[width],
                xOffsetValuesAhead = new int[width];

            float
                xPixelPersent, topLeftX, topLeftY2, bottomLeftX, bottomLeftY2, alpha;

            float[]
                xFinalOffsetAhead = new float[width];

            for (int x = 0; x < width; x++) {
                var value = ((x + offsetX) * xScale);
                // For 1-bit data the tables hold pixel indices, not byte offsets; the byte and bit
                // within it are worked out per pixel below.
                xOffsetValues[x] = (int)value;
                xOffsetValuesAhead[x] = xOffsetValues[x] + 1;
                // The float fraction is kept exactly here, unlike the sixteenths used by the wider
                // formats.
                xFinalOffsetAhead[x] = value - xOffsetValues[x];
            }

            // Trailing columns whose right neighbour would be at or past m_iWidth reuse their own
            // pixel with weight 0, and the scan stops at the first column that is in range.
            for (xPixelAhead = width - 1; xPixelAhead > -1; xPixelAhead--) {
                if (xOffsetValuesAhead[xPixelAhead] >= m_iWidth) {
                    xOffsetValuesAhead[xPixelAhead] = xOffsetValues[xPixelAhead];
                    xFinalOffsetAhead[xPixelAhead] = 0;
                } else {
                    break;
                }
            }
            // It starts at -1 so that the pre-increment below gives 0 for the first destination
            // row processed.
            localWidth = -1;

            byte[] aPackData = m_oData;
            for (int yPixel = height - 1; yPixel >= 0; yPixel--) {
                indexData = (pBmpRect.Y + yPixel) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + yPixel * stride);

                // The bottom destination row (y = height - 1) samples source row offsetY, and each
                // row above it steps yScale further, so destination rows run opposite to source
                // rows.
                float oY = ((offsetY + (++localWidth) * yScale));

                // Here xPixelBefore and xPixelAhead hold the floor source row and the next one,
                // with the next clamped to the floor row at m_iHeight.
                xPixelBefore = (int)oY;
                xPixelAhead = xPixelBefore + 1;
                if (xPixelAhead == m_iHeight) {
                    xPixelAhead = xPixelBefore;
                }
                // topLeftY2 is the weight of the next row and bottomLeftY2 that of the floor row.
                // Together they sum to 1.
                topLeftY2 = oY - xPixelBefore;
                bottomLeftY2 = 1 - topLeftY2;

                // Row indices become byte offsets into the packed bit rows.
                xPixelBefore *= m_iStride;
                xPixelAhead *= m_iStride;
                for (int xPixel = 0; xPixel < width; xPixel++) {
                    xPixelPersent = xFinalOffsetAhead[xPixel];

                    // topLeftX weights the left column and bottomLeftX weights the right one.
                    topLeftX = 1 - xPixelPersent;
                    bottomLeftX = xPixelPersent;

                    xByteBefore = xOffsetValues[xPixel];
                    xByteAhead = xOffsetValuesAhead[xPixel];

                    // These are bit masks, most significant bit first, and ~i & 7 equals 7 - i %
                    // 8. For example, pixel 10 gives mask 1 << 5 = 0x20 in byte 10 >> 3 = 1.
                    topLeftY = (1 << (~xByteBefore & 0x7));
                    bottomLeftY = (1 << (~xByteAhead & 0x7));

                    xByteBefore = xByteBefore >> 3;
                    xByteAhead = xByteAhead >> 3;

                    // Coverage is the sum of the bilinear weights of the set bits. For example,
                    // with a horizontal fraction of 0.25 and a vertical fraction of 0.5, only the
                    // two left bits set gives 0.75 * 0.5 + 0.75 * 0.5 = 0.75, which becomes
                    // palette index 75.
                    alpha =
                        (((aPackData[xPixelBefore + xByteBefore] & topLeftY) == 0 ?
                            0f : topLeftX * bottomLeftY2) +
                        ((aPackData[xPixelAhead + xByteBefore] & topLeftY) == 0 ?
                            0f : topLeftX * topLeftY2) +
                        ((aPackData[xPixelBefore + xByteAhead] & bottomLeftY) == 0 ?
                            0f : bottomLeftX * bottomLeftY2) +
                        ((aPackData[xPixelAhead + xByteAhead] & bottomLeftY) == 0 ?
                            0f : bottomLeftX * topLeftY2));

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // The coverage is scaled to an index 0..100, so the palette needs 101
                            // entries. The chosen colour is then blended onto the existing pixel.
                            pRow[xPixel] = APDFGraphics.ProcessColor(pRow[xPixel], m_oAlaisPalette[((int)(alpha * 100f))], blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:

                            // Full passes the pixel's mask byte, or 255 without a mask, with the
                            // palette colour.
                            pRow[xPixel] = APDFGraphics.ProcessColor(pRow[xPixel], aData != null ? aData[indexData + xPixel] : (byte)255, m_oAlaisPalette[((int)(alpha * 100f))], blendMode, -1);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple replaces the destination pixel with the palette colour
                            // unchanged.
                            pRow[xPixel] = m_oAlaisPalette[((int)(alpha * 100f))];
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }
        /// <summary>
        /// 8-bit indexed source with rows taken in reverse order: each source byte is looked up in
        /// a temporary palette built from the fill opacity and dim value, and the four neighbouring
        /// palette colours are mixed channel by channel in sixteenth-based integer weights.
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {
            int
                pixel, bmp, topPixel, topBmp,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                alpha, pixelAlpha,
                indexData;

            byte
                opacity = (byte)pPDFGraphics.FillOpacity;

            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            // The table is built per call from opacity and pDimValue. Its entries are read as
            // packed ints with colour in bits 0-23 and alpha in bits 24-31.
            int[]
               aColorTable = BuildTempPalette(opacity, pDimValue);

            ColorType
                mode = ColorType.Simple;

            // Opacity and dim value are already folded into the palette, so only mask bytes,
            // partial opacity, blend mode or the transparency flag move the draw off Simple.
            if (aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            int
                xOffsetBefore, xOffsetAhead, xFullOffsetAhead,
                yOffsetAhead, yFullOffsetAhead,
                xPixelPercent, yPixelHeight,
                localWidth;

            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];
            for (int x = 0; x < width; x++) {
                var value = ((x + offsetX) * xScale);
                // With one byte per pixel, the pixel index is also the byte offset within a row.
                xOffsetValues[x] = (int)value;
                xOffsetValuesAhead[x] = xOffsetValues[x] + 1;
                xFinalOffsetAhead[x] = (byte)(((value) - (int)value) * 16);
            }

            // Trailing columns whose right neighbour would reach m_iWidth reuse their own pixel
            // with weight 0.
            for (xOffsetAhead = width - 1; xOffsetAhead > -1; xOffsetAhead--) {
                if (xOffsetValuesAhead[xOffsetAhead] >= m_iWidth) {
                    xOffsetValuesAhead[xOffsetAhead] = xOffsetValues[xOffsetAhead];
                    xFinalOffsetAhead[xOffsetAhead] = 0;
                } else {
                    break;
                }
            }
            localWidth = 0;

            byte[] aPackData = m_oData;
            for (int y = height - 1; y >= 0; y--) {
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                // The row counter rises as y falls, so the bottom destination row reads source row
                // offsetY and rows are taken in reverse order.
                float oY = ((offsetY + (localWidth++) * yScale));

                yOffsetAhead = (int)oY;
                // The vertical fraction in sixteenths, 0..15, weights the next source row, which
                // is clamped to the floor row when it would equal m_iHeight.
                yPixelHeight = (int)((oY - yOffsetAhead) * 16f);

                yFullOffsetAhead = yOffsetAhead * m_iStride;
                yOffsetAhead++;

                if (yOffsetAhead == m_iHeight) {
                    yOffsetAhead--;
                }

                yOffsetAhead *= m_iStride;

                for (int x = 0; x < width; x++) {
                    xOffsetAhead = xFinalOffsetAhead[x];
                    // xPixelPercent is the left column's weight, the complement of the right
                    // column's weight in xOffsetAhead.
                    xPixelPercent = 16 - xOffsetAhead;

                    topLeftX = yPixelHeight * xPixelPercent;
                    topLeftY = yPixelHeight * xOffsetAhead;

                    // bottomLeftY briefly holds the floor-row weight, 16 - yPixelHeight, before
                    // being multiplied into the floor-row, right-column weight. The four weights
                    // again sum to 256.
                    bottomLeftY = (16 - yPixelHeight);
                    bottomLeftX = bottomLeftY * xPixelPercent;
                    bottomLeftY *= xOffsetAhead;

                    xOffsetBefore = xOffsetValues[x];
                    xFullOffsetAhead = xOffsetValuesAhead[x];

                    // These four lookups are the floor row left and right (pixel, bmp) and the
                    // next row left and right (topPixel, topBmp).
                    pixel = aColorTable[aPackData[yFullOffsetAhead + xOffsetBefore]];
                    bmp = aColorTable[aPackData[yFullOffsetAhead + xFullOffsetAhead]];
                    topPixel = aColorTable[aPackData[yOffsetAhead + xOffsetBefore]];
                    topBmp = aColorTable[aPackData[yOffsetAhead + xFullOffsetAhead]];

                    // Each of bits 0-7, 8-15 and 16-23 is mixed separately with its own mask. The
                    // third channel's terms can reach 0xFF000000 and wrap negative, so it is
                    // shifted right before masking, which discards the sign bits that the
                    // arithmetic shift extends.
                    alpha = ((((pixel & 0xff) * bottomLeftX) +
                            ((bmp & 0xff) * bottomLeftY) +
                            ((topPixel & 0xff) * topLeftX) +
                            ((topBmp & 0xff) * topLeftY) & 0xff00) >> 8) |
                          ((((pixel & 0xff00) * bottomLeftX) +
                            ((bmp & 0xff00) * bottomLeftY) +
                            ((topPixel & 0xff00) * topLeftX) +
                            ((topBmp & 0xff00) * topLeftY) & 0xff0000) >> 8) |
                          (((((pixel & 0xff0000) * bottomLeftX) +
                            ((bmp & 0xff0000) * bottomLeftY) +
                            ((topPixel & 0xff0000) * topLeftX) +
                            ((topBmp & 0xff0000) * topLeftY)) >> 8) & 0xff0000);

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:

                            // Shifting right by 8 and masking with 0xff0000 moves palette alpha to
                            // bits 16-23. The weighted sum then reaches at most 0xFF000000, and
                            // the top-byte mask leaves the interpolated alpha in bits 24-31. For
                            // example, four samples with alpha 0x80 give 0x800000 * 256 =
                            // 0x80000000.
                            pixelAlpha = (((pixel >> 8) & 0xff0000) * bottomLeftX +
                                  ((bmp >> 8) & 0xff0000) * bottomLeftY +
                                  ((topPixel >> 8) & 0xff0000) * topLeftX +
                                  ((topBmp >> 8) & 0xff0000) * topLeftY) & -16777216;

                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], pixelAlpha | alpha, blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:

                            pixelAlpha = (((pixel >> 8) & 0xff0000) * bottomLeftX +
                                  ((bmp >> 8) & 0xff0000) * bottomLeftY +
                                  ((topPixel >> 8) & 0xff0000) * topLeftX +
                                  ((topBmp >> 8) & 0xff0000) * topLeftY) & -16777216;
                            // Full blends the interpolated colour and alpha together with the
                            // pixel's mask byte, or 255 without a mask.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255, pixelAlpha | alpha, blendMode, -1);

                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple writes the interpolated colour as fully opaque and does not
                            // read the palette's alpha.
                            pRow[x] = -16777216 | alpha;
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }
        /// <summary>
        /// 24-bit source with three bytes per pixel and rows taken in reverse order. The source
        /// carries no alpha, so the fill opacity becomes the alpha of every written pixel.
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {

            int
                opacity = pPDFGraphics.FillOpacity,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                bmp, alpha,
                Dim;

            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            int
                indexData;

            ColorType
                mode = ColorType.Simple;

            // A dim value or mask bytes force Full, and partial opacity, a non-Normal blend mode
            // or any transparency flag gives Mid.
            if (pDimValue != -1 || aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            // Moving opacity to bits 24-31 lets it be ORed in as the alpha byte, so 255 becomes
            // 0xFF000000.
            opacity <<= 24;

            int
                xOffsetBefore, xOffsetAhead, xFullOffsetAhead,
                yOffsetAhead, yFullOffsetAhead,
                localWidth;

            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];

            for (int x = 0; x < width; x++) {
                var value = ((x + offsetX) * xScale);
                // Multiplying by 3 gives the byte offset of a three-byte pixel, and the neighbour
                // starts 3 bytes later.
                xOffsetValues[x] = ((int)value) * 3;
                xOffsetValuesAhead[x] = xOffsetValues[x] + 3;
                xFinalOffsetAhead[x] = (byte)((value - (int)value) * 16);
            }

            // Trailing columns whose neighbour would start at or past m_iWidth * 3 bytes reuse
            // their own pixel with weight 0.
            for (xOffsetAhead = width - 1; xOffsetAhead > -1; xOffsetAhead--) {
                if (xOffsetValuesAhead[xOffsetAhead] >= m_iWidth * 3) {
                    xOffsetValuesAhead[xOffsetAhead] = xOffsetValues[xOffsetAhead];
                    xFinalOffsetAhead[xOffsetAhead] = 0;
                } else {
                    break;
                }
            }

            localWidth = 0;
            byte[]
                aPackData = m_oData;

            int
                yOffTempPointer;
            for (int y = height - 1; y >= 0; y--) {
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                // The counter starts at 0 for the bottom destination row and rises as y falls, so
                // source rows are read in reverse order.
                float oY = offsetY + (localWidth++) * yScale;

                yOffsetAhead = (int)oY;
                // The vertical weight in sixteenths belongs to the next row, which is clamped to
                // the floor row when it equals m_iHeight.
                yOffTempPointer = (int)((oY - yOffsetAhead) * 16f);
                yFullOffsetAhead = yOffsetAhead * m_iStride;
                yOffsetAhead++;
                if (yOffsetAhead == m_iHeight) {
                    yOffsetAhead--;
                }
                yOffsetAhead *= m_iStride;

                for (int x = 0; x < width; x++) {
                    xOffsetAhead = xFinalOffsetAhead[x];
                    // top* weights are for the next row and bottom* weights for the floor row,
                    // with X meaning the left column and Y the right. Their sum is 256.
                    topLeftX = yOffTempPointer * (16 - xOffsetAhead);
                    topLeftY = yOffTempPointer * xOffsetAhead;

                    bottomLeftX = (16 - yOffTempPointer) * (16 - xOffsetAhead);
                    bottomLeftY = (16 - yOffTempPointer) * xOffsetAhead;

                    xOffsetBefore = xOffsetValues[x];
                    xFullOffsetAhead = xOffsetValuesAhead[x];

                    // Source bytes 0, 1 and 2 are mixed and placed in bits 0-7, 8-15 and 16-23 of
                    // the packed result, following the same scale as the 32-bit loops.
                    bmp = (aPackData[yFullOffsetAhead + xOffsetBefore] * bottomLeftX +
                           aPackData[yFullOffsetAhead + xFullOffsetAhead] * bottomLeftY +
                           aPackData[yOffsetAhead + xOffsetBefore] * topLeftX +
                           aPackData[yOffsetAhead + xFullOffsetAhead] * topLeftY & 0xff00) >> 8;

                    alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 1] * bottomLeftX +
                            aPackData[yFullOffsetAhead + xFullOffsetAhead + 1] * bottomLeftY +
                            aPackData[yOffsetAhead + xOffsetBefore + 1] * topLeftX +
                            aPackData[yOffsetAhead + xFullOffsetAhead + 1] * topLeftY & 0xff00;

                    Dim = (aPackData[yFullOffsetAhead + xOffsetBefore + 2] * bottomLeftX +
                           aPackData[yFullOffsetAhead + xFullOffsetAhead + 2] * bottomLeftY +
                           aPackData[yOffsetAhead + xOffsetBefore + 2] * topLeftX +
                           aPackData[yOffsetAhead + xFullOffsetAhead + 2

                            ] * topLeftY & 0xff00) << 8;

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // Mid blends the opacity-tagged colour onto the existing pixel.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], opacity | Dim | alpha | bmp, blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            // Full adds the mask byte, or 255 without a mask, and pDimValue.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255, opacity | Dim | alpha | bmp, blendMode, pDimValue);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple writes the colour fully opaque, without blending.
                            pRow[x] = -16777216 | Dim | alpha | bmp;
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }

        /// <summary>
        /// 32-bit source with rows taken in reverse order. It uses the same alpha and opacity
        /// handling as Loop0_32Bit_BiL, but the bottom destination row reads source row offsetY and
        /// the weight names are arranged differently.
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {

            int
                opacity = pPDFGraphics.FillOpacity,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                bmp, alpha,
                Dim;

            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            int
                indexData;

            ColorType
                mode = ColorType.Simple;

            // Unlike the other flipped loops, this Mid test does not look at the transparency
            // flag.
            if (pDimValue != -1 || aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal) {
                mode = ColorType.Mid;
            }

            // Opacity is scaled to 0xff00 form so that it can be compared with and multiplied by
            // the interpolated alpha sums.
            opacity <<= 8;

            int
                xOffsetBefore, xOffsetAhead, xFullOffsetAhead,
                yOffsetAhead, yFullOffsetAhead,
                localWidth;

            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];

            for (int x = 0; x < width; x++) {
                var value = ((x + offsetX) * xScale);
                // Shifting left by 2 converts a pixel index into a four-byte offset. The fraction
                // is kept in sixteenths, 0..15.
                xOffsetValues[x] = ((int)value) << 2;
                xOffsetValuesAhead[x] = xOffsetValues[x] + 4;
                xFinalOffsetAhead[x] = (byte)((value - (int)value) * 16);
            }

            // Trailing columns whose neighbour would start at or past m_iWidth * 4 bytes reuse
            // their own pixel with weight 0.
            for (xOffsetAhead = width - 1; xOffsetAhead > -1; xOffsetAhead--) {
                if (xOffsetValuesAhead[xOffsetAhead] >= m_iWidth << 2) {
                    xOffsetValuesAhead[xOffsetAhead] = xOffsetValues[xOffsetAhead];
                    xFinalOffsetAhead[xOffsetAhead] = 0;
                } else {
                    break;
                }
            }

            localWidth = 0;
            byte[]
                aPackData = m_oData;

            int
                yOffTempPointer;
            for (int y = height - 1; y >= 0; y--) {
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                // Each row processed steps one yScale further into the source from offsetY,
                // beginning at the bottom destination row.
                float oY = offsetY + (localWidth++) * yScale;

                yOffsetAhead = (int)oY;
                yOffTempPointer = (int)((oY - yOffsetAhead) * 16f);
                yFullOffsetAhead = yOffsetAhead * m_iStride;
                yOffsetAhead++;
                if (yOffsetAhead == m_iHeight) {
                    yOffsetAhead--;
                }
                yOffsetAhead *= m_iStride;

                for (int x = 0; x < width; x++) {

                    xOffsetAhead = xFinalOffsetAhead[x];
                    // Here the bottom* weights belong to the next row (X for the right column, Y
                    // for the left), and the top* weights to the floor row (X for the left column,
                    // Y for the right). They still sum to 256.
                    bottomLeftX = yOffTempPointer * xOffsetAhead;
                    bottomLeftY = yOffTempPointer * (16 - xOffsetAhead);

                    topLeftY = (16 - yOffTempPointer) * xOffsetAhead;
                    topLeftX = (16 - yOffTempPointer) * (16 - xOffsetAhead);

                    xOffsetBefore = xOffsetValues[x];
                    xFullOffsetAhead = xOffsetValuesAhead[x];

                    // The sample reads pair each offset with the weight of that position, so the
                    // channels land in bits 0-7, 8-15 and 16-23 just as in the straight loop.
                    bmp = (aPackData[yFullOffsetAhead + xOffsetBefore] * topLeftX +
                           aPackData[yFullOffsetAhead + xFullOffsetAhead] * topLeftY +
                           aPackData[yOffsetAhead + xFullOffsetAhead] * bottomLeftX +
                           aPackData[yOffsetAhead + xOffsetBefore] * bottomLeftY & 0xff00) >> 8;

                    alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 1] * topLeftX +
                            aPackData[yFullOffsetAhead + xFullOffsetAhead + 1] * topLeftY +
                            aPackData[yOffsetAhead + xFullOffsetAhead + 1] * bottomLeftX +
                            aPackData[yOffsetAhead + xOffsetBefore + 1] * bottomLeftY & 0xff00;

                    Dim = (aPackData[yFullOffsetAhead + xOffsetBefore + 2] * topLeftX +
                           aPackData[yFullOffsetAhead + xFullOffsetAhead + 2] * topLeftY +
                           aPackData[yOffsetAhead + xFullOffsetAhead + 2] * bottomLeftX +
                           aPackData[yOffsetAhead + xOffsetBefore + 2] * bottomLeftY & 0xff00) << 8;

                    int _alpha;
                    // Zero opacity skips the pixel. Partial opacity interpolates byte 3 as alpha,
                    // skips transparent results and scales the rest by opacity into bits 24-31.
                    if (opacity == 0) {
                        continue;

                    } else if (opacity != 0xff00) {
                        _alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 3] * topLeftX +
                                 aPackData[yFullOffsetAhead + xFullOffsetAhead + 3] * topLeftY +
                                 aPackData[yOffsetAhead + xFullOffsetAhead + 3] * bottomLeftX +
                                 aPackData[yOffsetAhead + xOffsetBefore + 3] * bottomLeftY & 0xff00;

                        if (_alpha == 0) {
                            continue;
                        } else if (_alpha == 0xff00) {
                            _alpha = opacity << 16;
                        } else {
                            // The top byte of the product is alpha * opacity / 256. In an
                            // unchecked context, products above int.MaxValue wrap without changing
                            // that byte.
                            _alpha = (_alpha * opacity) & -16777216;
                        }

                    } else {
                        _alpha = aPackData[yFullOffsetAhead + xOffsetBefore + 3] * topLeftX +
                                 aPackData[yFullOffsetAhead + xFullOffsetAhead + 3] * topLeftY +
                                 aPackData[yOffsetAhead + xFullOffsetAhead + 3] * bottomLeftX +
                                 aPackData[yOffsetAhead + xOffsetBefore + 3] * bottomLeftY & 0xff00;
                        // At full opacity the interpolated alpha moves straight to bits 24-31.
                        _alpha <<= 16;
                    }

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], _alpha | Dim | alpha | bmp, blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255, _alpha | Dim | alpha | bmp, blendMode, pDimValue);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Fully opaque samples are written directly, and every other alpha is
                            // blended through ProcessColor.
                            if (_alpha == -16777216) {
                                pRow[x] = -16777216 | Dim | alpha | bmp;
                            } else {
                                pRow[x] = APDFGraphics.ProcessColor(pRow[x], _alpha | Dim | alpha | bmp, blendMode);
                            }
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }

        /// <summary>
        /// Quarter-turned 1-bit source: destination column x reads source row (width - 1 - offsetY
        /// - x) * yScale, and destination row y reads source column y * xScale + offsetX, mixing
        /// four bits into a coverage that indexes m_oAlaisPalette.
        /// </summary>
        protected unsafe void Loop90_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {
            int
                indexData;

            byte
                opacity = (byte)pPDFGraphics.FillOpacity;

            /*
             * Identify the mask type
             **/
            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            /*
             * Setup the types of draw we are going to be doing (normal normal, normal alpha, or custom alpha)
             **/
            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            ColorType
                mode = ColorType.Simple;

            if (aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            int
                xPixelBefore, xPixelAhead,
                topLeftY, bottomLeftY,
                yOffTempPointer, localWidth;

            int[]
                xOffsetValues = new int[width],
                xOffsetValuesAhead = new int[width];

            float
                xPixelPersent, topLeftX, topLeftY2, bottomLeftY2, alpha;

            float[]
                xFinalOffsetAhead = new float[width];

            // Source rows fall as destination columns rise. For example, width 4, offsetY 0 and
            // yScale 2 give rows 6, 4, 2 and 0, stored as byte offsets row * m_iStride with the
            // next row one stride further.
            int
                localX = width - 1 - offsetY;
            for (int x = 0; x < width; x++) {
                var value = (localX-- * yScale);
                xOffsetValues[x] = (int)value * m_iStride;
                xOffsetValuesAhead[x] = xOffsetValues[x] + m_iStride;
                xFinalOffsetAhead[x] = value - (int)value;
            }

            // The first columns hold the largest rows, so the scan runs forward. Each column whose
            // next row would start at or past the end of m_oData reuses its own row with weight 0,
            // and the scan stops at the first column that fits.
            for (xPixelAhead = 0; xPixelAhead < width; xPixelAhead++) {
                if (xOffsetValuesAhead[xPixelAhead] >= m_oData.Length) {
                    xOffsetValuesAhead[xPixelAhead] = xOffsetValues[xPixelAhead];
                    xFinalOffsetAhead[xPixelAhead] = 0;
                } else {
                    break;
                }
            }

            byte[] aPackData = m_oData;

            for (int yPixel = height - 1; yPixel >= 0; yPixel--) {
                indexData = (pBmpRect.Y + yPixel) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + yPixel * stride);

                // oY is a source column position. It is fixed for the whole destination row, so
                // its two columns, masks and weights are computed once per row.
                float oY = ((yPixel * xScale) + offsetX);

                xPixelBefore = (int)oY;
                xPixelAhead = xPixelBefore + 1;
                // The right column is clamped to the left one when it would equal m_iWidth.
                if (xPixelAhead == m_iWidth) {
                    xPixelAhead = xPixelBefore;
                }
                topLeftY2 = oY - xPixelBefore;
                bottomLeftY2 = 1 - topLeftY2;

                // The bit masks are most significant bit first, 1 << (7 - column % 8).
                // yOffTempPointer holds the left column's mask and localWidth the right column's.
                yOffTempPointer = (1 << (~xPixelBefore & 0x7));
                localWidth = (1 << (~xPixelAhead & 0x7));

                // Shifting right by 3 turns the column numbers into byte indices within a packed
                // row.
                xPixelBefore = xPixelBefore >> 3;
                xPixelAhead = xPixelAhead >> 3;

                for (int xPixel = 0; xPixel < width; xPixel++) {
                    xPixelPersent = xFinalOffsetAhead[xPixel];

                    // topLeftX weights the source row held in the table, and xPixelPersent weights
                    // the row after it.
                    topLeftX = 1 - xPixelPersent;

                    // These two ints hold the byte offsets of the two source rows, not weights.
                    topLeftY = xOffsetValues[xPixel];
                    bottomLeftY = xOffsetValuesAhead[xPixel];

                    // Each set bit adds the product of its row weight and its column weight, where
                    // bottomLeftY2 is the left column's weight and topLeftY2 the right column's,
                    // so full coverage gives 1 and palette index 100.
                    alpha = (((aPackData[topLeftY + xPixelBefore] & yOffTempPointer) == 0 ? 0f : topLeftX * bottomLeftY2) +
                            ((aPackData[bottomLeftY + xPixelBefore] & yOffTempPointer) == 0 ?
                                0f : xPixelPersent * bottomLeftY2) +
                            ((aPackData[topLeftY + xPixelAhead] & localWidth) == 0 ?
                                0f : topLeftX * topLeftY2) +
                            ((aPackData[bottomLeftY + xPixelAhead] & localWidth) == 0 ?
                                0f : xPixelPersent * topLeftY2));

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // Coverage in hundredths, 0..100, picks the palette colour, which is
                            // blended, combined with the mask, or written directly according to
                            // mode.
                            pRow[xPixel] = APDFGraphics.ProcessColor(pRow[xPixel], m_oAlaisPalette[((int)(alpha * 100f))], blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            pRow[xPixel] = APDFGraphics.ProcessColor(pRow[xPixel], aData != null ? aData[indexData + xPixel] : (byte)255, m_oAlaisPalette[((int)(alpha * 100f))], blendMode, -1);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            pRow[xPixel] = m_oAlaisPalette[((int)(alpha * 100f))];
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }

        /// <summary>
        /// Quarter-turned 8-bit indexed source: destination columns walk source rows in reverse and
        /// destination rows walk source columns, with palette colours mixed per channel in
        /// sixteenths as in Loop0Flip_8Bit_BiL.
        /// </summary>
        protected unsafe void Loop90_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {
            int
                pixel, bmp, topPixel, topBmp,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                alpha,
                indexData;

            byte
                opacity = (byte)pPDFGraphics.FillOpacity;

            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];

            // The temporary palette folds opacity and dim value into its entries, so no per-pixel
            // opacity step follows.
            int[]
               aColorTable = BuildTempPalette(opacity, pDimValue);

            ColorType
                mode = ColorType.Simple;

            if (aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            int
                xPixelBefore, xPixelAhead,
                yPixelAhead,
                xPixelPercent, yPixelHeight,
                xOffsetLocalValue, xOffsetLocalValuePlusOne;

            for (int x = 0; x < width; x++) {
                // Destination column x reads source row (width - 1 - offsetY - x) * yScale, stored
                // as the row's byte offset together with the next row and the fraction in
                // sixteenths.
                var value = (((width - 1 - offsetY - x) * yScale));
                xOffsetValues[x] = (int)value * m_iStride;
                xOffsetValuesAhead[x] = xOffsetValues[x] + m_iStride;
                xFinalOffsetAhead[x] = (byte)(((value) - (int)value) * 16);
            }

            // Leading columns, which hold the highest rows, reuse their own row with weight 0 when
            // the next row would start at or past the end of m_oData.
            for (xPixelAhead = 0; xPixelAhead < width; xPixelAhead++) {
                if (xOffsetValuesAhead[xPixelAhead] >= m_oData.Length) {
                    xOffsetValuesAhead[xPixelAhead] = xOffsetValues[xPixelAhead];
                    xFinalOffsetAhead[xPixelAhead] = 0;
                } else {
                    break;
                }
            }

            byte[] aPackData = m_oData;

            for (int y = height - 1; y >= 0; y--) {
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                // Destination row y reads source column y * xScale + offsetX. The right column is
                // clamped to the left one at m_iWidth.
                float oY = ((y * xScale) + offsetX);

                xPixelBefore = (int)oY;
                xPixelAhead = xPixelBefore + 1;

                if (xPixelAhead == m_iWidth) {
                    xPixelAhead = xPixelBefore;
                }
                // xPixelPercent is the right column's weight in sixteenths, and yPixelHeight is
                // the left column's.
                xPixelPercent = (int)((oY - xPixelBefore) * 16f);

                yPixelHeight = 16 - xPixelPercent;
                for (int x = 0; x < width; x++) {

                    // yPixelAhead first holds the next row's weight and is then reused for its
                    // complement. For example, a column weight of 4 and a row weight of 10 give
                    // weights 40, 24, 72 and 120, which sum to 256.
                    yPixelAhead = xFinalOffsetAhead[x];

                    topLeftX = xPixelPercent * yPixelAhead;
                    topLeftY = xPixelPercent * (16 - yPixelAhead);

                    yPixelAhead = 16 - yPixelAhead;
                    bottomLeftX = yPixelHeight * yPixelAhead;
                    bottomLeftY = yPixelHeight * (16 - yPixelAhead);

                    xOffsetLocalValue = xOffsetValues[x];
                    xOffsetLocalValuePlusOne = xOffsetValuesAhead[x];

                    // These are the floor row left (pixel) and right (bmp), then the next row left
                    // (topPixel) and right (topBmp).
                    pixel = (aColorTable[aPackData[xOffsetLocalValue + xPixelBefore]]);
                    bmp = (aColorTable[aPackData[xOffsetLocalValue + xPixelAhead]]);
                    topPixel = (aColorTable[aPackData[xOffsetLocalValuePlusOne + xPixelBefore]]);
                    topBmp = (aColorTable[aPackData[xOffsetLocalValuePlusOne + xPixelAhead]]);

                    // Each of the three colour bytes is weighted by its position. The third
                    // channel can wrap negative and is therefore shifted before masking, as in the
                    // flipped 8-bit loop.
                    alpha = ((((pixel & 0xff) * bottomLeftX) +
                             ((bmp & 0xff) * topLeftY) +
                             ((topPixel & 0xff) * bottomLeftY) +
                             ((topBmp & 0xff) * topLeftX) & 0xff00) >> 8) |
                            ((((pixel & 0xff00) * bottomLeftX) +
                            ((bmp & 0xff00) * topLeftY) +
                            ((topPixel & 0xff00) * bottomLeftY) +
                            ((topBmp & 0xff00) * topLeftX) & 0xff0000) >> 8) |
                           (((((pixel & 0xff0000) * bottomLeftX) +
                            ((bmp & 0xff0000) * topLeftY) +
                            ((topPixel & 0xff0000) * bottomLeftY) +
                            ((topBmp & 0xff0000) * topLeftX)) >> 8) & 0xff0000);

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // Palette alpha is moved down, mixed with the same weights and masked
                            // back to bits 24-31 before blending.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x],
                                                                ((((pixel >> 8) & 0xff0000) * bottomLeftX +
                                                                  ((bmp >> 8) & 0xff0000) * topLeftY +
                                                                  ((topPixel >> 8) & 0xff0000) * bottomLeftY +
                                                                  ((topBmp >> 8) & 0xff0000) * topLeftX) & -16777216) |
                                                                 alpha,
                                                                blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255,
                                ((((pixel >> 8) & 0xff0000) * bottomLeftX +
                                                                  ((bmp >> 8) & 0xff0000) * topLeftY +
                                                                  ((topPixel >> 8) & 0xff0000) * bottomLeftY +
                                                                  ((topBmp >> 8) & 0xff0000) * topLeftX) & -16777216) |
                                                                 alpha, blendMode, -1);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple writes the interpolated colour fully opaque.
                            pRow[x] = -16777216 | alpha;
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }
        /// <summary>
        /// Quarter-turned 24-bit source: the same row and column mapping as the other
        /// quarter-turned loops, with three-byte pixels and the fill opacity as alpha.
        /// </summary>
        protected unsafe void Loop90_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height) {

            int
                opacity = pPDFGraphics.FillOpacity,
                topLeftX, topLeftY,
                bottomLeftX, bottomLeftY,
                bmp, alpha,
                Dim;

            byte[]
                aData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            GraphicsUtil.BlendModeEnum
                blendMode = pPDFGraphics.BlendMode;

            int
                backgroundDataStride = pPDFGraphics.BackgroundRectangle.Width;

            int
                indexData;

            ColorType
                mode = ColorType.Simple;

            // A dim value or mask bytes give Full, and partial opacity, a non-Normal blend mode or
            // any transparency flag gives Mid.
            if (pDimValue != -1 || aData != null) {
                mode = ColorType.Full;
            } else if (opacity != 255 || blendMode != GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None) {
                mode = ColorType.Mid;
            }

            // Opacity is moved to bits 24-31 so that it can be ORed in as the alpha of every
            // written pixel.
            opacity <<= 24;

            int
                xPixelBefore, xPixelAhead,
                xOffsetBefore, xOffsetAhead,
                yOffsetAhead, yFullOffsetAhead,
                localWidth;

            int[]
               xOffsetValues = new int[width],
               xOffsetValuesAhead = new int[width],
               xFinalOffsetAhead = new int[width];

            for (int x = 0; x < width; x++) {
                // Source rows are derived from the destination column in reverse and stored as
                // byte offsets, with the row fraction in sixteenths.
                var value = (((width - 1 - x - offsetY) * yScale));
                xOffsetValues[x] = (int)value * m_iStride;
                xOffsetValuesAhead[x] = xOffsetValues[x] + m_iStride;
                xFinalOffsetAhead[x] = (byte)(((value) - (int)value) * 16);
            }

            // Leading columns whose next row would start at or past the end of m_oData reuse their
            // own row with weight 0.
            for (xOffsetAhead = 0; xOffsetAhead < width; xOffsetAhead++) {
                if (xOffsetValuesAhead[xOffsetAhead] >= m_oData.Length) {
                    xOffsetValuesAhead[xOffsetAhead] = xOffsetValues[xOffsetAhead];
                    xFinalOffsetAhead[xOffsetAhead] = 0;
                } else {
                    break;
                }
            }

            byte[]
                aPackData = m_oData;

            for (int y = height - 1; y >= 0; y--) {
                indexData = (pBmpRect.Y + y) * backgroundDataStride + pBmpRect.X;
                int* pRow = (int*)((byte*)bmpData.Scan0 + y * stride);

                // Destination row y reads source column y * xScale + offsetX, and the right column
                // is clamped to the left one at m_iWidth.
                float oY = y * xScale + offsetX;

                xPixelBefore = (int)oY;
                xPixelAhead = xPixelBefore + 1;
                if (xPixelAhead == m_iWidth) {
                    xPixelAhead = xPixelBefore;
                }
                // yFullOffsetAhead holds the right column's weight in sixteenths and yOffsetAhead
                // the left column's, despite their names.
                yFullOffsetAhead = (int)((oY - xPixelBefore) * 16f);

                yOffsetAhead = (16 - yFullOffsetAhead);
                // Multiplying by 3 gives the byte position of each column within a
                // three-byte-per-pixel row.
                xPixelBefore *= 3;
                xPixelAhead *= 3;
                for (int x = 0; x < width; x++) {
                    // topLeftX first holds the next row's weight and is overwritten at the end
                    // with the right-column, next-row product. The four products sum to 256.
                    topLeftX = xFinalOffsetAhead[x];
                    xOffsetBefore = 16 - topLeftX;
                    bottomLeftX = yOffsetAhead * xOffsetBefore;
                    bottomLeftY = yOffsetAhead * topLeftX;

                    topLeftY = yFullOffsetAhead * xOffsetBefore;
                    topLeftX = yFullOffsetAhead * topLeftX;

                    // localWidth holds the floor row's byte offset, and xOffsetBefore is reused
                    // for the next row's offset.
                    localWidth = xOffsetValues[x];
                    xOffsetBefore = xOffsetValuesAhead[x];

                    // Bytes 0, 1 and 2 of the four samples are mixed and packed into bits 0-7,
                    // 8-15 and 16-23.
                    bmp = (aPackData[localWidth + xPixelBefore] * bottomLeftX +
                           aPackData[xOffsetBefore + xPixelBefore] * bottomLeftY +
                           aPackData[localWidth + xPixelAhead] * topLeftY +
                           aPackData[xOffsetBefore + xPixelAhead] * topLeftX & 0xff00) >> 8;

                    alpha = aPackData[localWidth + xPixelBefore + 1] * bottomLeftX +
                            aPackData[xOffsetBefore + xPixelBefore + 1] * bottomLeftY +
                            aPackData[localWidth + xPixelAhead + 1] * topLeftY +
                            aPackData[xOffsetBefore + xPixelAhead + 1] * topLeftX & 0xff00;

                    Dim = (aPackData[localWidth + xPixelBefore + 2] * bottomLeftX +
                           aPackData[xOffsetBefore + xPixelBefore + 2] * bottomLeftY +
                           aPackData[localWidth + xPixelAhead + 2] * topLeftY +
                           aPackData[xOffsetBefore + xPixelAhead + 2

                            ] * topLeftX & 0xff00) << 8;

                    switch (mode) {

                        #region MiddleAlpha

                        case ColorType.Mid:
                            // Mid blends the opacity-tagged colour onto the destination pixel with
                            // the current blend mode.
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], opacity | Dim | alpha | bmp, blendMode);
                            break;

                        #endregion MiddleAlpha

                        #region FullAlpha
                        case ColorType.Full:
                            pRow[x] = APDFGraphics.ProcessColor(pRow[x], aData != null ? aData[indexData + x] : (byte)255, opacity | Dim | alpha | bmp, blendMode, pDimValue);
                            break;
                        #endregion FullAlpha

                        #region NoAlpha
                        case ColorType.Simple:
                            // Simple writes the mixed colour fully opaque without blending.
                            pRow[x] = -16777216 | Dim | alpha | bmp;
                            break;
                        #endregion NoAlpha
                    }
                }
            }
        }
        #endregion
    }
}
