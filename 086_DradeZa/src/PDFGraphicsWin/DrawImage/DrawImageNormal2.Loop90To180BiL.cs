/*
 * Fills a 32-bit destination bitmap from the source image in m_oData by bilinear sampling, with
 * one routine per mapping and source format (1, 8, 24 or 32 bits per pixel). In the Loop90
 * routines each destination column selects a source row and each destination row selects a source
 * column; the Loop180 routines reverse the source column order and give the bottom destination row
 * the first source row. Each routine precomputes per-column source positions and fractions, walks
 * destination rows from height - 1 down to 0, and blends four neighbouring samples. How pixels are
 * written is chosen once per call: Simple stores the colour, Mid passes it through
 * APDFGraphics.ProcessColor with the blend mode, and Full adds a soft-mask byte and dim
 * parameters. bmpData must describe locked 32-bit pixels whose rows are stride bytes apart.
 */
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Optimized (in terms of speed) version of DrawImageNormal
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Bilinear sampling of 32-bit, four-bytes-per-pixel source data: destination column x
        /// reads source rows near (width - 1 - offsetY - x) * yScale, and destination row y reads
        /// source columns near y * xScale + offsetX. offsetY is counted in destination steps before
        /// scaling, offsetX in source columns after scaling. Source bytes 0, 1 and 2 land in bits
        /// 0-7, 8-15 and 16-23 of the destination int, and byte 3 is treated as alpha and scaled by
        /// FillOpacity.
        /// </summary>
        protected unsafe void Loop90_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            // The soft mask is dropped when m_eTransparencyFlags is SMask; otherwise SMaskData is
            // used as given and, when not null, read one byte per destination pixel at dst + x.
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            // Full is chosen when dimming is active or a mask is present, Mid when only opacity or
            // blend mode differ from 255 and Normal, and Simple otherwise; the pixel loop then
            // switches on this fixed value.
            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            // FillOpacity moves into bits 8-15 to line up with the interpolated alpha, which also
            // sits in bits 8-15 after masking with 0xFF00; full opacity 255 becomes the 0xFF00
            // tested below.
            opacity <<= 8;

            // Per-destination-column tables: pLineBeg is the byte offset of the upper source row,
            // pLineEnd that of the row after it, and frac the row fraction in sixteenths.
            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            // Column x samples source row (width - 1 - offsetY - x) * yScale, so rows fall from
            // left to right; with offsetY 0 the last column reads row 0.
            int offsetXstride = width - 1 - offsetY;

            float fj;
            int idx;
            for (int i = 0; i < width; i++)
            {
                fj = (float)offsetXstride-- * yScale;
                // m_iStride is the source row length in bytes, so the truncated row number times
                // m_iStride is where the upper row starts.
                pLineBeg [ i ] = (int)fj * m_iStride;
                pLineEnd [ i ] = pLineBeg [ i ] + m_iStride;
                // The fraction keeps 4 bits: fj = 3.3 gives row offset 3 * m_iStride and frac 0.3
                // * 16 truncated to 4.
                frac [ i ] = (byte)((fj - (int)fj) * 0x10);
            }
            // Columns whose next row would start at or past the end of m_oData reuse the upper row
            // with a zero fraction, so only that row is read. Rows fall as the column index rises
            // here, so the scan starts at index 0 and stops at the first entry that fits.
            for (idx = 0; idx < width && pLineEnd [ idx ] >= m_oData.Length; idx++)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int c1, c2, c3, c4;

            int vbmp_srcpixels_idx1;
            int vbmp_srcpixels_idx2;
            int vbmp_srcpixels_idx3;
            int vbmp_srcpixels_idx4;

            int vbmp_fr1x2_4096_r215;
            int vbmp_sb1_r14_mul_fr3;
            int fr_mul_r_mul_opacity;
            int fr_mul_r;

            byte [ ] data = m_oData;
            // Row y takes its source column from y * xScale + offsetX, shared by every pixel in
            // the row.
            for (int y = height - 1; y >= 0; y--)
            {
                // dst indexes the soft mask, which is laid out with the width of the background
                // rectangle and offset by pBmpRect, not by the destination stride.
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                // Each destination row starts stride bytes after the one before and is read and
                // written as one int per pixel.
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                float fxStride = (float)y * xScale + (float)offsetX;

                int xStride = (int)fxStride;
                int xStrideP1 = xStride + 1;
                // At the last source column the right neighbour is the same column, which keeps
                // the read inside the row.
                if (xStrideP1 == m_iWidth)
                    xStrideP1 = xStride;

                //Fractional part
                int frX = (int)((fxStride - xStride) * 0x10);
                // frX is the column fraction in sixteenths and frX_r its complement, so the two
                // add up to 16.
                int frX_r = 0x10 - frX;

                // Column numbers become byte offsets at four bytes per pixel.
                xStride <<= 2;
                xStrideP1 <<= 2;

                for (int x = 0; x < width; x++)
                {
                    int rem_fr_y = frac [ x ];

                    // The weights are products of column and row fractions in sixteenths and add
                    // up to 256: vbmp_fr1x2_4096_r215 is for the upper-left sample,
                    // fr_mul_r_mul_opacity the lower-left, vbmp_sb1_r14_mul_fr3 the upper-right
                    // and fr_mul_r the lower-right. With frX 4 and frac 8 they are 96, 96, 32 and
                    // 32.
                    fr_mul_r_mul_opacity = frX_r * rem_fr_y;
                    fr_mul_r = frX * rem_fr_y;

                    int rev_rem_fr_y = 0x10 - rem_fr_y;

                    vbmp_fr1x2_4096_r215 = frX_r * rev_rem_fr_y;
                    vbmp_sb1_r14_mul_fr3 = frX * rev_rem_fr_y;

                    int pLineBeg_x = pLineBeg [ x ];
                    int pLineEnd_x = pLineEnd [ x ];

                    // idx1 and idx3 read the upper row, idx2 and idx4 the lower; idx3 and idx4 are
                    // one pixel to the right.
                    vbmp_srcpixels_idx1 = pLineBeg_x + xStride + 0;
                    vbmp_srcpixels_idx2 = pLineEnd_x + xStride + 0;

                    vbmp_srcpixels_idx3 = pLineBeg_x + xStrideP1 + 0;
                    vbmp_srcpixels_idx4 = pLineEnd_x + xStrideP1 + 0;

                    // A weighted sum of four bytes is at most 255 * 256 = 0xFF00, so masking with
                    // 0xFF00 keeps the truncated result in bits 8-15. Bytes 100, 200, 100, 200
                    // with weights 96, 96, 32, 32 give 38400 = 0x9600, and the shift yields 150 in
                    // bits 0-7.
                    c1 = ((data [ vbmp_srcpixels_idx1 ] * vbmp_fr1x2_4096_r215 +
                           data [ vbmp_srcpixels_idx2 ] * fr_mul_r_mul_opacity +
                           data [ vbmp_srcpixels_idx3 ] * vbmp_sb1_r14_mul_fr3 +
                           data [ vbmp_srcpixels_idx4 ] * fr_mul_r) & 0xFF00) >> 8;

                    // Byte 1 stays in bits 8-15, where the mask already puts it.
                    c2 = (data [ vbmp_srcpixels_idx1 + 1 ] * vbmp_fr1x2_4096_r215 +
                          data [ vbmp_srcpixels_idx2 + 1 ] * fr_mul_r_mul_opacity +
                          data [ vbmp_srcpixels_idx3 + 1 ] * vbmp_sb1_r14_mul_fr3 +
                          data [ vbmp_srcpixels_idx4 + 1 ] * fr_mul_r) & 0xFF00;

                    c3 = (data [ vbmp_srcpixels_idx1 + 2 ] * vbmp_fr1x2_4096_r215 +
                          data [ vbmp_srcpixels_idx2 + 2 ] * fr_mul_r_mul_opacity +
                          data [ vbmp_srcpixels_idx3 + 2 ] * vbmp_sb1_r14_mul_fr3 +
                          data [ vbmp_srcpixels_idx4 + 2 ] * fr_mul_r) & 0xFF00;
                    // Multiplying by 0x100 moves byte 2's result from bits 8-15 to bits 16-23.
                    c3 *= 0x100;

                    // With FillOpacity zero every pixel is skipped and the destination keeps its
                    // contents.
                    if (opacity == 0)
                        continue;

                    // At full opacity the interpolated alpha goes straight from bits 8-15 to bits
                    // 24-31; a fully transparent sample is not skipped on this path but goes on
                    // with alpha 0.
                    if (opacity == 0xFF00)
                        c4 = ((data [ vbmp_srcpixels_idx1 + 3 ] * vbmp_fr1x2_4096_r215 +
                               data [ vbmp_srcpixels_idx2 + 3 ] * fr_mul_r_mul_opacity +
                               data [ vbmp_srcpixels_idx3 + 3 ] * vbmp_sb1_r14_mul_fr3 +
                               data [ vbmp_srcpixels_idx4 + 3 ] * fr_mul_r) & 0xFF00) << 16;
                    else
                    {
                        c4 = (data [ vbmp_srcpixels_idx1 + 3 ] * vbmp_fr1x2_4096_r215 +
                              data [ vbmp_srcpixels_idx2 + 3 ] * fr_mul_r_mul_opacity +
                              data [ vbmp_srcpixels_idx3 + 3 ] * vbmp_sb1_r14_mul_fr3 +
                              data [ vbmp_srcpixels_idx4 + 3 ] * fr_mul_r) & 0xFF00;
                        // Below full opacity, a sample whose interpolated alpha is zero leaves the
                        // destination pixel unchanged.
                        if (c4 == 0)
                            continue;

                        // Alpha and opacity both sit in bits 8-15, so their product holds alpha *
                        // opacity / 256 in bits 24-31: 0x8000 times 0x8000 is 0x40000000, alpha
                        // 64. This relies on unchecked integer arithmetic, the C# default, where
                        // the product may wrap past int.MaxValue while bits 24-31 stay right. A
                        // fully opaque sample takes FillOpacity exactly.
                        if (c4 == 0xFF00)
                            c4 = opacity << 16;
                        else
                            c4 = (c4 * opacity) & unchecked((int)0xFF000000);
                    }

                    switch (colorType)
                    {
                        // Simple stores fully opaque results directly and hands partly transparent
                        // ones to ProcessColor to blend with the existing pixel.
                        case ColorType.Simple:
                            if (c4 == unchecked((int)0xFF000000))
                                bmp_pixels [ x ] = unchecked((int)0xFF000000) | c3 | c2 | c1;
                            else
                                bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], c4 | c3 | c2 | c1, blend);
                            break;

                        case ColorType.Mid:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], c4 | c3 | c2 | c1, blend);
                            break;

                        case ColorType.Full:
                            // Full passes the mask byte, or 0xFF when there is no mask, together
                            // with pDimParams.
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, c4 | c3 | c2 | c1, blend, pDimParams);
                            break;
                    }
                }
            }
        }


        #region nonOptimized
        /// <summary>
        /// Bilinear sampling of 1-bit source data, highest bit first: destination column x reads
        /// source rows near (offsetY + x) * yScale and destination row y reads source columns near
        /// y * xScale + offsetX. Coverage from the four neighbouring bits, a float from 0 to 1,
        /// picks a colour from m_oAlaisPalette. FillOpacity only takes part in choosing the write
        /// path, and pDimParams is not used.
        /// </summary>
        protected unsafe void Loop90Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;
            // Full here depends only on the mask; Mid is also chosen when m_eTransparencyFlags is
            // anything but BasedOnOpacity.
            if (mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            float [ ] frac = new float [ width ];
            // The row counter starts at offsetY and rises per column, so source rows grow from
            // left to right.
            int offsetXstride = offsetY;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride++ * yScale;
                pLineBeg [ i ] = (int)j * m_iStride;
                pLineEnd [ i ] = pLineBeg [ i ] + m_iStride;
                // For 1-bit data the row fraction stays a float instead of sixteenths.
                frac [ i ] = j - (int)j;
            }
            // Rows rise with the column index here, so entries whose next row would start at or
            // past the end of m_oData sit at the end; the scan runs backwards, stops at the first
            // entry that fits, and gives the others the upper row with zero weight.
            for (idx = width - 1; idx > -1 && pLineEnd [ idx ] >= m_oData.Length; idx--)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            float fracY1, fr1_mul_s0, s0_mul_fracY1, fracX1, acc;
            int s0, xStride, xStrideP1, xStrideP1Div8Plus10;
            int line1, line2;

            byte [ ] data = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                float fxStride = (float)y * xScale + (float)offsetX;

                xStrideP1 = xStride = (int)fxStride;
                if (++xStrideP1 == m_iWidth)
                    xStrideP1 = xStride;

                //Fractional part
                fracX1 = fxStride - xStride;

                fr1_mul_s0 = 1.0f - fracX1;
                // Bit masks for the column's pixel within its byte, highest bit first: ~column & 7
                // is 7 minus the low three bits, so column 0 gives 0x80, column 3 gives 0x10 and
                // column 7 gives 0x01.
                s0 = 1 << (7 & (~xStride));
                xStrideP1Div8Plus10 = 1 << (7 & (~xStrideP1));

                //xStride / 8
                xStrideP1 >>= 3;
                // Column numbers turn into byte indices, eight pixels per byte, only after the bit
                // masks are taken from them.
                xStride >>= 3;

                for (int x = 0; x < width; x++)
                {
                    fracY1 = frac [ x ];
                    s0_mul_fracY1 = 1.0f - fracY1;

                    line1 = pLineBeg [ x ];
                    line2 = pLineEnd [ x ];

                    // Each set bit adds its bilinear weight: fr1_mul_s0 and fracX1 weight the left
                    // and right columns, s0_mul_fracY1 and fracY1 the upper and lower rows. The
                    // weights add up to 1, so acc runs from 0 with no bit set to 1 with all four
                    // set.
                    acc = ((data [ line1 + xStride ] & s0) == 0 ? 0 : fr1_mul_s0 * s0_mul_fracY1) +
                          ((data [ line2 + xStride ] & s0) == 0 ? 0 : fr1_mul_s0 * fracY1) +
                          ((data [ line1 + xStrideP1 ] & xStrideP1Div8Plus10) == 0 ? 0 : fracX1 * s0_mul_fracY1) +
                          ((data [ line2 + xStrideP1 ] & xStrideP1Div8Plus10) == 0 ? 0 : fracX1 * fracY1);

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // acc * 100 truncated picks an entry from 0 to 100, so m_oAlaisPalette
                            // needs at least 101 entries; acc 0.375 picks entry 37.
                            bmp_pixels [ x ] = m_oAlaisPalette [ (int)(acc * 100) ];
                            break;

                        case ColorType.Mid:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], m_oAlaisPalette [ (int)(acc * 100) ], blend);
                            break;

                        case ColorType.Full:
                            // The mask byte comes from dst + x, and no dimming is passed for 1-bit
                            // data.
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, m_oAlaisPalette [ (int)(acc * 100) ], blend, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear sampling of 8-bit indexed source data with the same column-to-row mapping as
        /// the 1-bit routine above. Each source byte is first turned into a packed colour through
        /// the table from BuildTempPalette, and the four colours are then interpolated channel by
        /// channel with weights in 1/256 steps.
        /// </summary>
        protected unsafe void Loop90Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            if (mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            // The table is built from FillOpacity and pDimParams and indexed by source byte value;
            // its entries are read below as packed ints with channels in bits 0-7, 8-15, 16-23 and
            // 24-31.
            int [ ] strOpacity = BuildTempPalette(opacity, pDimParams);

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            int offsetXstride = offsetY;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride++ * yScale;
                pLineBeg [ i ] = (int)j * m_iStride;
                pLineEnd [ i ] = pLineBeg [ i ] + m_iStride;
                // Row fractions are kept in sixteenths, 0 to 15.
                frac [ i ] = (byte)((j - (int)j) * 0x10);
            }

            // Entries whose next row would start past the data reuse the upper row with zero
            // weight; they sit at the end because rows rise with the column index.
            for (idx = width - 1; idx > -1 && pLineEnd [ idx ] >= m_oData.Length; idx--)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int fr1_mul_s0, fr_mul_s0, pLineBeg_mul_s0_div_1024, pLineEnd_mul_s0_div_1024, fr_mul_1024_minus_s0;

            int srcIdx1, srcIdx2, srcIdx3, srcIdx4, xStrideP1, xStride;
            int rem_fr_y, line1, line2;
            int c1, c2, c3, c4, acc, tmp;

            byte [ ] data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                float fxStride = (float)y * xScale + (float)offsetX;

                xStrideP1 = xStride = (int)fxStride;
                if (++xStrideP1 == m_iWidth)
                    xStrideP1 = xStride;

                //Fractional part
                int vbmp_fr_x = (int)((fxStride - xStride) * 0x10);
                int vbmp_fr_x_r = 0x10 - vbmp_fr_x;

                for (int x = 0; x < width; x++)
                {
                    rem_fr_y = frac [ x ];

                    // Weights in 1/256: pLineEnd_mul_s0_div_1024 is for the upper-left colour c1,
                    // fr_mul_s0 for the lower-left c2, pLineBeg_mul_s0_div_1024 for the
                    // upper-right c3 and fr_mul_1024_minus_s0 for the lower-right c4; the four add
                    // up to 256.
                    fr_mul_s0 = vbmp_fr_x_r * rem_fr_y;
                    fr_mul_1024_minus_s0 = vbmp_fr_x * rem_fr_y;

                    fr1_mul_s0 = 0x10 - rem_fr_y;
                    pLineBeg_mul_s0_div_1024 = vbmp_fr_x * fr1_mul_s0;
                    pLineEnd_mul_s0_div_1024 = vbmp_fr_x_r * fr1_mul_s0;

                    line1 = pLineBeg [ x ];
                    line2 = pLineEnd [ x ];

                    srcIdx1 = line1 + xStride;
                    srcIdx2 = line2 + xStride;
                    srcIdx3 = line1 + xStrideP1;
                    srcIdx4 = line2 + xStrideP1;

                    // Each neighbouring source byte is looked up in the table, so strOpacity must
                    // cover every byte value that occurs in m_oData.
                    c1 = strOpacity [ data [ srcIdx1 ] ];
                    c2 = strOpacity [ data [ srcIdx2 ] ];
                    c3 = strOpacity [ data [ srcIdx3 ] ];
                    c4 = strOpacity [ data [ srcIdx4 ] ];

                    // Bits 0-7: each weighted sum is at most 0xFF * 256, so bits 8-15 hold the
                    // result, which the shift brings down.
                    acc = ((c1 & 0xFF) * pLineEnd_mul_s0_div_1024 +
                           (c2 & 0xFF) * fr_mul_s0 +
                           (c3 & 0xFF) * pLineBeg_mul_s0_div_1024 +
                           (c4 & 0xFF) * fr_mul_1024_minus_s0 & 0x0000FF00) >> 8;

                    // Bits 8-15: the sum reaches at most 0xFF0000, so the result is masked out of
                    // bits 16-23 and shifted down by 8.
                    acc |= (int)(((c1 & 0x00FF00) * pLineEnd_mul_s0_div_1024 +
                                  (c2 & 0x00FF00) * fr_mul_s0 +
                                  (c3 & 0x00FF00) * pLineBeg_mul_s0_div_1024 +
                                  (c4 & 0x00FF00) * fr_mul_1024_minus_s0 & 0x00FF0000)) >> 8;

                    // Bits 16-23: the sum can reach 0xFF000000, past int.MaxValue, and wraps to a
                    // negative int whose bits 24-31 still hold the result. Shifting first and
                    // masking after removes the sign bits the arithmetic right shift brings in.
                    acc |= (((c1 & 0xFF0000) * pLineEnd_mul_s0_div_1024 +
                             (c2 & 0xFF0000) * fr_mul_s0 +
                             (c3 & 0xFF0000) * pLineBeg_mul_s0_div_1024 +
                             (c4 & 0xFF0000) * fr_mul_1024_minus_s0) >> 8) & 0xFF0000;

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple ignores the table's alpha and writes the pixel as opaque.
                            bmp_pixels [ x ] = unchecked((int)0xFF000000) | acc;
                            break;

                        case ColorType.Mid:
                            // Alpha is interpolated only for Mid and Full: shifting each colour
                            // right by 8 and masking puts its alpha in bits 16-23, also dropping
                            // sign bits, and after weighting the result lies in bits 24-31.
                            tmp = (((c1 >> 8) & 0xFF0000) * pLineEnd_mul_s0_div_1024 +
                                   ((c2 >> 8) & 0xFF0000) * fr_mul_s0 +
                                   ((c3 >> 8) & 0xFF0000) * pLineBeg_mul_s0_div_1024 +
                                   ((c4 >> 8) & 0xFF0000) * fr_mul_1024_minus_s0) & unchecked((int)0xFF000000);
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], tmp | acc, blend);
                            break;

                        case ColorType.Full:
                            tmp = (((c1 >> 8) & 0xFF0000) * pLineEnd_mul_s0_div_1024 +
                                   ((c2 >> 8) & 0xFF0000) * fr_mul_s0 +
                                   ((c3 >> 8) & 0xFF0000) * pLineBeg_mul_s0_div_1024 +
                                   ((c4 >> 8) & 0xFF0000) * fr_mul_1024_minus_s0) & unchecked((int)0xFF000000);
                            // Dimming is not passed again here; pDimParams was only handed to
                            // BuildTempPalette.
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, tmp | acc, blend, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear sampling of 24-bit, three-bytes-per-pixel source data with the same mapping as
        /// the other routines whose rows rise with the column. Source bytes 0, 1 and 2 go to bits
        /// 0-7, 8-15 and 16-23; the data has no alpha, so the written alpha is 0xFF for Simple and
        /// FillOpacity otherwise.
        /// </summary>
        protected unsafe void Loop90Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;
            // Full when dimming or a mask is active, Mid when opacity, blend mode or a
            // transparency setting other than BasedOnOpacity needs ProcessColor.
            if (!pDimParams.IsNone || mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            // FillOpacity moves straight into bits 24-31, where it becomes the alpha of every Mid
            // and Full pixel.
            opacity <<= 24;

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            int offsetXstride = offsetY;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride++ * yScale;
                pLineBeg [ i ] = (int)j * m_iStride;
                pLineEnd [ i ] = pLineBeg [ i ] + m_iStride;
                frac [ i ] = (byte)((j - (int)j) * 0x10);
            }
            for (idx = width - 1; idx > -1 && pLineEnd [ idx ] >= m_oData.Length; idx--)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int srcIdx1, srcIdx2, srcIdx3, srcIdx4, xStrideP1, xStride, rem_fr_y, fr1_mul_s0, fr1_mul_1024_minus_s0;
            int pLine1_mul_s0, pLine1_mul_1024_minus_s0_div_1024, pLineEnd_mul_s0_1024;
            int line1, line2, acc, a = 0, r = 0, g = 0;

            byte [ ] data = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                float fxStride = (float)y * xScale + (float)offsetX;

                xStrideP1 = xStride = (int)fxStride;
                if (++xStrideP1 == m_iWidth)
                    xStrideP1 = xStride;

                //Fractional part
                int vBmp_srcpixels_x_value = (int)((fxStride - xStride) * 0x10);
                int fr_mul_s0 = 0x10 - vBmp_srcpixels_x_value;

                //xStride * 3
                xStrideP1 *= 3;
                // Column numbers become byte offsets at three bytes per pixel.
                xStride *= 3;

                for (int x = 0; x < width; x++)
                {
                    rem_fr_y = frac [ x ];
                    fr1_mul_s0 = 0x10 - rem_fr_y;
                    // Weights in 1/256: pLine1_mul_1024_minus_s0_div_1024 is for the upper-left
                    // sample, pLine1_mul_s0 the lower-left, fr1_mul_1024_minus_s0 the upper-right
                    // and pLineEnd_mul_s0_1024 the lower-right. Column fraction 8 and row fraction
                    // 0 give 128, 0, 128 and 0, an even mix of two columns on the upper row.
                    pLine1_mul_1024_minus_s0_div_1024 = fr_mul_s0 * fr1_mul_s0;
                    pLine1_mul_s0 = fr_mul_s0 * rem_fr_y;
                    fr1_mul_1024_minus_s0 = vBmp_srcpixels_x_value * fr1_mul_s0;
                    pLineEnd_mul_s0_1024 = vBmp_srcpixels_x_value * rem_fr_y;

                    line1 = pLineBeg [ x ];
                    line2 = pLineEnd [ x ];

                    srcIdx1 = xStride + line1;
                    srcIdx2 = xStride + line2;
                    srcIdx3 = xStrideP1 + line1;
                    srcIdx4 = xStrideP1 + line2;

                    // Each sum is at most 0xFF00, so masking with 0xFF00 keeps the result in bits
                    // 8-15; a shifts it to bits 0-7, r leaves it, and g moves it to bits 16-23.
                    a = (data [ srcIdx1 + 0 ] * pLine1_mul_1024_minus_s0_div_1024 +
                         data [ srcIdx2 + 0 ] * pLine1_mul_s0 +
                         data [ srcIdx3 + 0 ] * fr1_mul_1024_minus_s0 +
                         data [ srcIdx4 + 0 ] * pLineEnd_mul_s0_1024 & 0xFF00) >> 8;

                    r = (data [ srcIdx1 + 1 ] * pLine1_mul_1024_minus_s0_div_1024 +
                         data [ srcIdx2 + 1 ] * pLine1_mul_s0 +
                         data [ srcIdx3 + 1 ] * fr1_mul_1024_minus_s0 +
                         data [ srcIdx4 + 1 ] * pLineEnd_mul_s0_1024 & 0xFF00);

                    g = (data [ srcIdx1 + 2 ] * pLine1_mul_1024_minus_s0_div_1024 +
                         data [ srcIdx2 + 2 ] * pLine1_mul_s0 +
                         data [ srcIdx3 + 2 ] * fr1_mul_1024_minus_s0 +
                         data [ srcIdx4 + 2 ] * pLineEnd_mul_s0_1024 & 0xFF00) << 8;

                    // acc is the opaque form used only by Simple; Mid and Full combine the
                    // channels with opacity instead.
                    acc = 0xFF << 24 | g | r | a;

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            bmp_pixels [ x ] = acc;
                            break;

                        case ColorType.Mid:
                            // Giving the colour FillOpacity as alpha lets ProcessColor treat it as
                            // partly transparent when opacity is below 255.
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], opacity | g | r | a, blend);
                            break;

                        case ColorType.Full:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, opacity | g | r | a, blend, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same sampling and alpha handling as Loop90_32Bit_BiL, except that destination column x
        /// reads source rows near (offsetY + x) * yScale, so rows rise from left to right and the
        /// out-of-range scan starts from the last column.
        /// </summary>
        protected unsafe void Loop90Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal)
                colorType = ColorType.Mid;

            opacity <<= 8;

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            int offsetXstride = offsetY;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride++ * yScale;
                pLineBeg [ i ] = (int)j * m_iStride;
                pLineEnd [ i ] = pLineBeg [ i ] + m_iStride;
                frac [ i ] = (byte)((j - (int)j) * 0x10);
            }
            for (idx = width - 1; idx > -1 && pLineEnd [ idx ] >= m_oData.Length; idx--)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int srcIdx1, srcIdx2, srcIdx3, srcIdx4, xStrideP1, xStride, rem_fr_y,
                fr1_mul_1024_minus_s0, line1, line2, c4, c1 = 0, c2 = 0, c3 = 0;
            int fr1_mul_s0, pLine1_mul_s0, pLine1_mul_1024_minus_s0_div_1024, pLineEnd_mul_s0_1024;
            byte [ ] data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                float fxStride = (float)y * xScale + (float)offsetX;

                xStrideP1 = xStride = (int)fxStride;
                if (++xStrideP1 == m_iWidth)
                    xStrideP1 = xStride;

                //Fractional part
                int fr_value_int = (int)((fxStride - xStride) * 0x10);

                int fr_mul_s0 = 0x10 - fr_value_int;
                xStrideP1 *= 4;
                xStride *= 4;

                for (int x = 0; x < width; x++)
                {
                    rem_fr_y = frac [ x ];

                    fr1_mul_s0 = 0x10 - rem_fr_y;
                    // pLine1_mul_1024_minus_s0_div_1024, pLine1_mul_s0, fr1_mul_1024_minus_s0 and
                    // pLineEnd_mul_s0_1024 weight the upper-left, lower-left, upper-right and
                    // lower-right samples and add up to 256; column fraction 0 and row fraction 4
                    // give 192, 64, 0 and 0.
                    pLine1_mul_1024_minus_s0_div_1024 = fr_mul_s0 * fr1_mul_s0;
                    pLine1_mul_s0 = fr_mul_s0 * rem_fr_y;
                    fr1_mul_1024_minus_s0 = fr_value_int * fr1_mul_s0;
                    pLineEnd_mul_s0_1024 = fr_value_int * rem_fr_y;

                    line1 = pLineBeg [ x ];
                    line2 = pLineEnd [ x ];

                    srcIdx1 = xStride + line1;
                    srcIdx2 = xStride + line2;
                    srcIdx3 = xStrideP1 + line1;
                    srcIdx4 = xStrideP1 + line2;

                    //First channel
                    c1 = (data [ srcIdx1 + 0 ] * pLine1_mul_1024_minus_s0_div_1024 +
                          data [ srcIdx2 + 0 ] * pLine1_mul_s0 +
                          data [ srcIdx3 + 0 ] * fr1_mul_1024_minus_s0 +
                          data [ srcIdx4 + 0 ] * pLineEnd_mul_s0_1024 & 0xFF00) >> 8;

                    //Second channel
                    c2 = (data [ srcIdx1 + 1 ] * pLine1_mul_1024_minus_s0_div_1024 +
                          data [ srcIdx2 + 1 ] * pLine1_mul_s0 +
                          data [ srcIdx3 + 1 ] * fr1_mul_1024_minus_s0 +
                          data [ srcIdx4 + 1 ] * pLineEnd_mul_s0_1024 & 0xFF00);

                    //Third channel
                    c3 = (data [ srcIdx1 + 2 ] * pLine1_mul_1024_minus_s0_div_1024 +
                          data [ srcIdx2 + 2 ] * pLine1_mul_s0 +
                          data [ srcIdx3 + 2 ] * fr1_mul_1024_minus_s0 +
                          data [ srcIdx4 + 2 ] * pLineEnd_mul_s0_1024 & 0xFF00) << 8;

                    // No pixel is written when FillOpacity is zero.
                    if (opacity == 0)
                        continue;

                    //Fourth channel(transparency)
                    //We can skip this once we know the opacity
                    if (opacity != 0xFF00)
                    {
                        c4 = data [ srcIdx1 + 3 ] * pLine1_mul_1024_minus_s0_div_1024 +
                             data [ srcIdx2 + 3 ] * pLine1_mul_s0 +
                             data [ srcIdx3 + 3 ] * fr1_mul_1024_minus_s0 +
                             data [ srcIdx4 + 3 ] * pLineEnd_mul_s0_1024 & 0xFF00;

                        if (c4 == 0)
                            continue;

                        // A fully opaque sample takes FillOpacity as its alpha; otherwise alpha
                        // times opacity, both in bits 8-15, lands in bits 24-31, so 0x4000 with
                        // opacity 0x8000 gives 0x20000000, alpha 32.
                        if (c4 == 0xFF00)
                            c4 = opacity << 16;
                        else
                            c4 = (c4 * opacity) & unchecked((int)0xFF000000);
                    }
                    else
                        c4 = (data [ srcIdx1 + 3 ] * pLine1_mul_1024_minus_s0_div_1024 +
                              data [ srcIdx2 + 3 ] * pLine1_mul_s0 +
                              data [ srcIdx3 + 3 ] * fr1_mul_1024_minus_s0 +
                              data [ srcIdx4 + 3 ] * pLineEnd_mul_s0_1024 & 0xFF00) << 16;

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // In Simple only a sample whose alpha is exactly 0xFF000000 bypasses
                            // ProcessColor.
                            if (c4 == unchecked((int)0xFF000000))
                                bmp_pixels [ x ] = unchecked((int)0xFF000000) | c3 | c2 | c1;
                            else
                                bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], c4 | c3 | c2 | c1, blend);
                            break;

                        case ColorType.Mid:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], c4 | c3 | c2 | c1, blend);
                            break;

                        case ColorType.Full:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, c4 | c3 | c2 | c1, blend, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear sampling of 1-bit source data, highest bit first: destination column x reads
        /// source columns near (width - 1 - offsetX - x) * xScale, falling from left to right, and
        /// destination row y reads source row offsetY + (height - 1 - y) * yScale, so the bottom
        /// row reads the first. Coverage picks a colour from m_oAlaisPalette as in the 1-bit
        /// routine above, and pDimParams is not used.
        /// </summary>
        protected unsafe void Loop180_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;
            if (mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            float [ ] frac = new float [ width ];
            // Here the tables hold source column numbers, not byte offsets, and frac holds the
            // column fraction; bit masks and byte indices are derived from them inside the pixel
            // loop.
            int offsetXstride = width - 1 - offsetX;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride-- * xScale;
                pLineBeg [ i ] = (int)j;
                pLineEnd [ i ] = pLineBeg [ i ] + 1;
                frac [ i ] = j - (float)pLineBeg [ i ];
            }
            // Columns whose right neighbour would be at or past m_iWidth reuse the left column
            // with zero weight; columns fall as the index rises, so the scan starts at index 0.
            for (idx = 0; idx < width && pLineEnd [ idx ] >= m_iWidth; idx++)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0f;
            }

            int yCounter = 0;
            int line1, line2, xStride, xStrideP1, bit0Index, bit1Index;
            float fr1_mul_s0, s0_frY, s0_mul_s0, rev_frX, acc;
            byte [ ] data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                // yCounter rises as y falls, so source rows advance from the bottom destination
                // row upward.
                float fyStride = (float)offsetY + (float)yCounter++ * yScale;

                line1 = (int)fyStride;
                line2 = line1 + 1;
                // The last source row has no row below it, so it is paired with itself.
                if (line2 == m_iHeight)
                    line2 = line1;

                //Fractional part
                s0_frY = fyStride - line1;
                s0_mul_s0 = 1.0f - s0_frY;
                // Rows become byte offsets only after their fraction has been taken.
                line1 *= m_iStride;
                line2 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    fr1_mul_s0 = frac [ x ];
                    rev_frX = 1.0f - fr1_mul_s0;

                    xStride = pLineBeg [ x ];
                    xStrideP1 = pLineEnd [ x ];

                    // Masks for each column's bit within its byte, highest bit first: column 10
                    // gives 0x20, and the shift below gives byte 1.
                    bit0Index = 1 << (7 & (~xStride));
                    bit1Index = 1 << (7 & (~xStrideP1));

                    //xStride / 8 
                    xStride >>= 3;
                    xStrideP1 >>= 3;

                    // rev_frX and fr1_mul_s0 weight the left and right columns, s0_mul_s0 and
                    // s0_frY the upper and lower rows; the weights of the set bits add up to a
                    // value from 0 to 1.
                    acc = ((data [ line1 + xStride ] & bit0Index) == 0 ? 0 : rev_frX * s0_mul_s0) +
                          ((data [ line2 + xStride ] & bit0Index) == 0 ? 0 : rev_frX * s0_frY) +
                          ((data [ line1 + xStrideP1 ] & bit1Index) == 0 ? 0 : fr1_mul_s0 * s0_mul_s0) +
                          ((data [ line2 + xStrideP1 ] & bit1Index) == 0 ? 0 : fr1_mul_s0 * s0_frY);

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // acc * 100 truncated picks a palette entry from 0 to 100.
                            bmp_pixels [ x ] = m_oAlaisPalette [ (int)(acc * 100) ];
                            break;

                        case ColorType.Mid:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], m_oAlaisPalette [ (int)(acc * 100) ], blend);
                            break;

                        case ColorType.Full:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, m_oAlaisPalette [ (int)(acc * 100) ], blend, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear sampling of 8-bit indexed source data with the column and row mapping of
        /// Loop180_1Bit_BiL, using the packed-colour table from BuildTempPalette and the
        /// per-channel interpolation of Loop90Flip_8Bit_BiL.
        /// </summary>
        protected unsafe void Loop180_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;

            if (mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            int [ ] strOpacity = BuildTempPalette(opacity, pDimParams);

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            int offsetXstride = width - 1 - offsetX;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride-- * xScale;
                pLineBeg [ i ] = (int)j;
                pLineEnd [ i ] = pLineBeg [ i ] + 1;
                // Column fractions in sixteenths; the tables hold column numbers, which equal byte
                // offsets at one byte per pixel.
                frac [ i ] = (byte)((j - (int)j) * 0x10);
            }

            for (idx = 0; idx < width && pLineEnd [ idx ] >= m_iWidth; idx++)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int yStride = 0;
            int fr1_mul_s0, fr_mul_s0, line1_mul_s0_div_1024, line2_mul_s0_div_1024, xStrideP1, xStride;
            int line1_mul_1024_minus_s0_div_1024, line2_mul_1024_minus_s0_div_1024, rev_s0;
            int srcIdx1, srcIdx2, srcIdx3, srcIdx4;
            int rem_fr_y, line1, line2;
            int c1, c2, c3, c4, acc, tmp;
            byte [ ] data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                // Row y reads source row offsetY + (height - 1 - y) * yScale.
                float fyStride = (float)offsetY + (float)yStride++ * yScale;

                line1 = (int)fyStride;
                line2 = line1 + 1;
                if (line2 == m_iHeight)
                    line2 = line1;

                //Fractional part
                fr_mul_s0 = (int)((fyStride - line1) * 0x10);

                // fr_mul_s0 is the row fraction in sixteenths and rev_s0 its complement.
                rev_s0 = 0x10 - fr_mul_s0;
                line1 *= m_iStride;
                line2 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    rem_fr_y = frac [ x ];

                    // line2_mul_s0_div_1024 weights the upper-left colour c1,
                    // line2_mul_1024_minus_s0_div_1024 the lower-left c2, line1_mul_s0_div_1024
                    // the upper-right c3 and line1_mul_1024_minus_s0_div_1024 the lower-right c4;
                    // they add up to 256.
                    line1_mul_s0_div_1024 = rem_fr_y * rev_s0;
                    line1_mul_1024_minus_s0_div_1024 = rem_fr_y * fr_mul_s0;

                    fr1_mul_s0 = 0x10 - rem_fr_y;
                    line2_mul_s0_div_1024 = fr1_mul_s0 * rev_s0;
                    line2_mul_1024_minus_s0_div_1024 = fr1_mul_s0 * fr_mul_s0;

                    xStride = pLineBeg [ x ];
                    xStrideP1 = pLineEnd [ x ];

                    srcIdx1 = line1 + xStride;
                    srcIdx2 = line2 + xStride;
                    srcIdx3 = line1 + xStrideP1;
                    srcIdx4 = line2 + xStrideP1;

                    c1 = strOpacity [ data [ srcIdx1 ] ];
                    c2 = strOpacity [ data [ srcIdx2 ] ];
                    c3 = strOpacity [ data [ srcIdx3 ] ];
                    c4 = strOpacity [ data [ srcIdx4 ] ];

                    // Channels are combined as in the 8-bit routine above: bits 0-7 and 8-15 are
                    // masked then shifted, and bits 16-23 are shifted then masked because that sum
                    // can wrap past int.MaxValue.
                    acc = ((c1 & 0xFF) * line2_mul_s0_div_1024 +
                           (c2 & 0xFF) * line2_mul_1024_minus_s0_div_1024 +
                           (c3 & 0xFF) * line1_mul_s0_div_1024 +
                           (c4 & 0xFF) * line1_mul_1024_minus_s0_div_1024 & 0x0000FF00) >> 8;

                    acc |= (int)(((c1 & 0x00FF00) * line2_mul_s0_div_1024 +
                                  (c2 & 0x00FF00) * line2_mul_1024_minus_s0_div_1024 +
                                  (c3 & 0x00FF00) * line1_mul_s0_div_1024 +
                                  (c4 & 0x00FF00) * line1_mul_1024_minus_s0_div_1024 & 0x00FF0000)) >> 8;

                    acc |= (((c1 & 0xFF0000) * line2_mul_s0_div_1024 +
                             (c2 & 0xFF0000) * line2_mul_1024_minus_s0_div_1024 +
                             (c3 & 0xFF0000) * line1_mul_s0_div_1024 +
                             (c4 & 0xFF0000) * line1_mul_1024_minus_s0_div_1024) >> 8) & 0xFF0000;

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple writes opaque pixels and never computes the table's alpha.
                            bmp_pixels [ x ] = unchecked((int)0xFF000000) | acc;
                            break;

                        case ColorType.Mid:
                            // Mid and Full interpolate the table's alpha, moved down to bits 16-23
                            // before weighting so the result lands in bits 24-31.
                            tmp = (((c1 >> 8) & 0xFF0000) * line2_mul_s0_div_1024 +
                                ((c2 >> 8) & 0xFF0000) * line2_mul_1024_minus_s0_div_1024 +
                                ((c3 >> 8) & 0xFF0000) * line1_mul_s0_div_1024 +
                                ((c4 >> 8) & 0xFF0000) * line1_mul_1024_minus_s0_div_1024) & unchecked((int)0xFF000000);
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], tmp | acc, blend);
                            break;

                        case ColorType.Full:
                            tmp = (((c1 >> 8) & 0xFF0000) * line2_mul_s0_div_1024 +
                                ((c2 >> 8) & 0xFF0000) * line2_mul_1024_minus_s0_div_1024 +
                                ((c3 >> 8) & 0xFF0000) * line1_mul_s0_div_1024 +
                                ((c4 >> 8) & 0xFF0000) * line1_mul_1024_minus_s0_div_1024) & unchecked((int)0xFF000000);
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, tmp | acc, blend, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bilinear sampling of 24-bit, three-bytes-per-pixel source data with the column and row
        /// mapping of Loop180_1Bit_BiL; channels and alpha are formed as in Loop90Flip_24Bit_BiL.
        /// </summary>
        protected unsafe void Loop180_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte [ ] mask = (m_eTransparencyFlags == MaskType.SMask) ? null : pPDFGraphics.SMaskData;
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            int rowLen = pPDFGraphics.BackgroundRectangle.Width;

            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.BasedOnOpacity)
                colorType = ColorType.Mid;

            opacity <<= 24;

            int [ ] pLineBeg = new int [ width ];
            int [ ] pLineEnd = new int [ width ];
            int [ ] frac = new int [ width ];
            int offsetXstride = width - 1 - offsetX;

            float j;
            int idx;
            for (int i = 0; i < width; i++)
            {
                j = (float)offsetXstride-- * xScale;
                // Column numbers are stored as byte offsets at three bytes per pixel, and the
                // right neighbour sits three bytes further on.
                pLineBeg [ i ] = (int)j * 3;
                pLineEnd [ i ] = pLineBeg [ i ] + 3;
                frac [ i ] = (byte)((j - (int)j) * 0x10);
            }
            // A right neighbour at or past m_iWidth * 3 bytes lies outside the row, so that column
            // reuses the left sample with zero weight.
            for (idx = 0; idx < width && pLineEnd [ idx ] >= m_iWidth * 3; idx++)
            {
                pLineEnd [ idx ] = pLineBeg [ idx ];
                frac [ idx ] = 0;
            }

            int yStride = 0;
            int line1, line2, s0_mul_s0, s0_mul_fr3, rem_fr_y, xStride, xStrideP1;
            int fr_mul_fr3, s0_mul_s0_div_1024, fr3_mul_s0_div_1024, fr3_mul_fr3_div_1024;
            int srcIdx1, srcIdx2, srcIdx3, srcIdx4, acc, a = 0, r = 0, g = 0;
            byte [ ] data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int dst = (pBmpRect.Y + y) * rowLen + pBmpRect.X;
                int* bmp_pixels = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);

                // Source rows advance from the bottom destination row upward, and the last row is
                // paired with itself.
                float fyStride = (float)offsetY + (float)yStride++ * yScale;

                line1 = (int)fyStride;
                line2 = line1 + 1;
                if (line2 == m_iHeight)
                    line2 = line1;

                //Fractional part
                int fr_value_int = (int)((fyStride - line1) * 0x10);

                s0_mul_s0 = 0x10 - fr_value_int;
                line1 *= m_iStride;
                line2 *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    rem_fr_y = frac [ x ];

                    // fr3_mul_fr3_div_1024 weights the lower-right sample, fr3_mul_s0_div_1024 the
                    // upper-right, fr_mul_fr3 the lower-left and s0_mul_s0_div_1024 the
                    // upper-left; they add up to 256. Column fraction 4 and row fraction 4 give
                    // 16, 48, 48 and 144.
                    fr3_mul_fr3_div_1024 = rem_fr_y * fr_value_int;
                    fr3_mul_s0_div_1024 = rem_fr_y * s0_mul_s0;

                    s0_mul_fr3 = 0x10 - rem_fr_y;
                    fr_mul_fr3 = fr_value_int * s0_mul_fr3;
                    s0_mul_s0_div_1024 = s0_mul_s0 * s0_mul_fr3;

                    xStride = pLineBeg [ x ];
                    xStrideP1 = pLineEnd [ x ];

                    srcIdx1 = line1 + xStride;
                    srcIdx2 = line2 + xStride;
                    srcIdx3 = line1 + xStrideP1;
                    srcIdx4 = line2 + xStrideP1;

                    // Bytes 0, 1 and 2 of each source pixel end up in bits 0-7, 8-15 and 16-23,
                    // each taken from bits 8-15 of its weighted sum.
                    a = (data [ srcIdx1 + 0 ] * s0_mul_s0_div_1024 +
                         data [ srcIdx2 + 0 ] * fr_mul_fr3 +
                         data [ srcIdx3 + 0 ] * fr3_mul_s0_div_1024 +
                         data [ srcIdx4 + 0 ] * fr3_mul_fr3_div_1024 & 0xFF00) >> 8;

                    r = (data [ srcIdx1 + 1 ] * s0_mul_s0_div_1024 +
                         data [ srcIdx2 + 1 ] * fr_mul_fr3 +
                         data [ srcIdx3 + 1 ] * fr3_mul_s0_div_1024 +
                         data [ srcIdx4 + 1 ] * fr3_mul_fr3_div_1024 & 0xFF00);

                    g = (data [ srcIdx1 + 2 ] * s0_mul_s0_div_1024 +
                         data [ srcIdx2 + 2 ] * fr_mul_fr3 +
                         data [ srcIdx3 + 2 ] * fr3_mul_s0_div_1024 +
                         data [ srcIdx4 + 2 ] * fr3_mul_fr3_div_1024 & 0xFF00) << 8;

                    // acc has no alpha; Simple adds 0xFF and the other paths add FillOpacity.
                    acc = g | r | a;
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            bmp_pixels [ x ] = unchecked((int)0xFF000000) | acc;
                            break;

                        case ColorType.Mid:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], opacity | acc, blend);
                            break;

                        case ColorType.Full:
                            bmp_pixels [ x ] = APDFGraphics.ProcessColor(bmp_pixels [ x ], mask != null ? mask [ dst + x ] : (byte)0xFF, opacity | acc, blend, pDimParams);
                            break;
                    }
                }
            }
        }
        #endregion nonOptimized
    }
}
