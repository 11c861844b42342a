/*
 * Resamples a source image of 1, 8 or 24 bits per pixel into a 32-bit locked bitmap by area
 * averaging, with one method per bit depth. Each method walks the destination rows from last to
 * first and maps every destination pixel through the affine matrix cm into source coordinates. It
 * then averages the source pixels under a box centred there, whose size is the
 * source-to-destination scale, and gives the box's edge rows and columns fractional weights. Those
 * edge weights live in two arrays that must be all ones between pixels, so every branch writes its
 * fractions and then restores them. The average is either written directly or composited over the
 * existing pixel with ProcessColor, depending on opacity, blend mode, transparency flags, soft
 * mask and, for 24 bits, the dim value; pixels that map outside the source are left unchanged.
 */
using System.Drawing.Imaging;
using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFCos;
using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Loops
        #region LoopOther_1Bit_HBC Loop 1/bit - HBC
        /// <summary>
        /// Averages a 1-bit source, in which bit 7 of each byte is the leftmost pixel, into
        /// coverage: the weighted share of set bits under the box, scaled by 100, indexes jt, and
        /// that entry is written or composited. fillOpacity takes part only in choosing the
        /// compositing mode.
        /// </summary>
        protected unsafe void LoopOther_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is read only when the image's own transparency is not
            // an SMask; otherwise sMask stays null and the Full mode cannot be chosen.
            byte[] sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            // The soft-mask array covers the whole background row by row, so a destination pixel's
            // mask index is (pBmpRect.Y + row) * backgroundWidth + pBmpRect.X + column.
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

            float fiConvWidthX_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[1]); // width of bitmap in pPoints space
            float fiConvHeightY_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[2]); // height of bitmap in pPoints space

            int bitmap_coord;
            // Simple overwrites the destination with the result, Mid composites it with
            // ProcessColor and the blend mode, and Full also passes a soft-mask byte. A soft mask
            // outranks every other setting, and any fill opacity other than 255, blend mode other
            // than Normal or transparency flag other than NoTransparancy needs at least Mid.
            ColorType pctType = ColorType.Simple;
            if (sMask != null)
                pctType = ColorType.Full;
            else if (fillOpacity != 255 || BlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.NoTransparancy)
                pctType = ColorType.Mid;

            // Source pixels per unit of pPoints length along each edge; a 400-pixel-wide image
            // drawn across a width edge of length 100 gives 4, so each destination pixel averages
            // about four source columns.
            float fWidthScaleFactor = m_iWidth / fiConvWidthX_PDFSpace;
            float fHeightScaleFactor = m_iHeight / fiConvHeightY_PDFSpace;

            // weight_adj is 100 over the box area, which turns the weighted count of set bits into
            // a percentage: with both factors 2 it is 25, and a box of all set bits sums to weight
            // 4, giving 4 * 25 = 100.
            float weight_adj = 100f / (fHeightScaleFactor * fWidthScaleFactor);

            // Halving turns the factors into half-widths of the box around the mapped source
            // point.
            fHeightScaleFactor = fHeightScaleFactor / 2;
            fWidthScaleFactor = fWidthScaleFactor / 2;

            float worldy, base_cx, cx, dy;

            // Per-row and per-column box weights: entries stay 1 except the box's first and last
            // index, which each pixel sets to its partial coverage and then resets. The fill loops
            // below set indices 0 through m_iHeight and 0 through m_iWidth.
            float[] alpha2_yvalues = new float[m_iHeight + 2];
            float[] alpha2_xvalues = new float[m_iWidth + 2];

            int ix = m_iHeight;
            while (ix >= 0)
                alpha2_yvalues[ix--] = 1f;
            ix = m_iWidth;
            while (ix >= 0)
                alpha2_xvalues[ix--] = 1f;

            // Set when the box is clamped at any image edge; it selects the path that normalises
            // by the summed weight instead of weight_adj. Only that path clears it, so it is false
            // again before the next pixel.
            bool outOfRange = false;
            int x, i, j;
            int* row;
            float weight, srcx, srcy;

            int offset;
            int lowerX, upperX, lowerY, upperY;
            float distanceLX, distanceUX, distanceLY, distanceUY;
            float weighttemp = 0;

            byte[] ltBitsData = m_oData;
            // locally store because compiler does not know and will look these up each iteration
            float ltm00 = cm[0];
            float ltm01 = cm[1];
            float ltm10 = cm[2];
            float ltm11 = cm[3];
            float ltm20 = cm[4];
            float ltm21 = cm[5];

            // Rows run from last to first; each row starts at Scan0 plus row times stride and is
            // read as 32-bit pixels.
            for (int mm = height - 1; mm >= 0; mm--)
            {
                bitmap_coord = (pBmpRect.Y + mm) * backgroundWidth + pBmpRect.X;
                row = (int*)(bmpData.Scan0 + mm * stride); // row data
                worldy = offsetY + mm; // its row!!! (append tinyness)
                // base_cx starts one short of offsetX because it is incremented before use, so
                // column 0 maps offsetX.
                base_cx = offsetX - 1;
                // The row's constant terms of the mapping srcx = ltm00 * X + ltm10 * Y + ltm20 and
                // srcy = ltm01 * X + ltm11 * Y + ltm21 are computed once per row; only the X terms
                // change across the row.
                cx = ltm10 * worldy + ltm20;
                dy = ltm11 * worldy + ltm21;
                x = 0;
                while (x < width)
                {
                    base_cx = base_cx + 1;
                    srcx = ltm00 * (base_cx) + cx;
                    srcy = ltm01 * (base_cx) + dy;

                    // A pixel whose mapped point falls outside the source image is skipped and
                    // keeps its existing value.
                    if (srcx >= 0 && srcy >= 0 && srcx < m_iWidth && srcy < m_iHeight)
                    {
                        // With half-height 1 and srcy 5.25 the box runs from 4.25 to 6.25, so rows
                        // 4 to 6 are used with weights 0.75, 1 and 0.25, which sum to the full box
                        // height of 2.
                        distanceLY = srcy - fHeightScaleFactor;
                        distanceUY = srcy + fHeightScaleFactor;
                        lowerY = (int)distanceLY;
                        upperY = (int)distanceUY;
                        // A lower row of zero or below is clamped to row 0, whose weight stays 1,
                        // and marks the box as clamped; the cast truncates toward zero, so -0.5
                        // also gives 0.
                        if (lowerY > 0)
                        {
                            alpha2_yvalues[lowerY] = 1 - (distanceLY - lowerY);
                        }
                        else
                        {
                            lowerY = 0;
                            outOfRange = true;
                        }

                        // An upper row at or past the image height is clamped to the last row,
                        // keeping weight 1, and also marks the box as clamped.
                        if (upperY < m_iHeight)
                        {
                            alpha2_yvalues[upperY] = (distanceUY - upperY);
                        }
                        else
                        {
                            upperY = m_iHeight - 1;
                            outOfRange = true;
                        }
                        // Byte offset of the box's first row in the bit data; the sum advances it
                        // by m_iStride after each row.
                        offset = lowerY * m_iStride;

                        distanceLX = srcx - fWidthScaleFactor;
                        distanceUX = srcx + fWidthScaleFactor;
                        lowerX = (int)distanceLX;
                        upperX = (int)distanceUX;
                        // Columns are placed and clamped by the same rules as rows.
                        if (lowerX > 0)
                        {
                            alpha2_xvalues[lowerX] = 1 - (distanceLX - lowerX);
                        }
                        else
                        {
                            lowerX = 0;
                            outOfRange = true;
                        }
                        if (upperX < m_iWidth)
                        {
                            alpha2_xvalues[upperX] = distanceUX - upperX;
                        }
                        else
                        {
                            upperX = m_iWidth - 1;
                            outOfRange = true;
                        }
                        weight = 0;

                        // For an unclamped box the summed weight is scaled by the precomputed
                        // weight_adj rather than divided by its own total.
                        if (outOfRange == false)
                        {
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    // Tests bit j of the row, most significant bit first: column
                                    // 10 reads byte offset + 1 with mask 1 << 5.
                                    if ((ltBitsData[offset + (j >> 3)] & (1 << (7 - (j & 7)))) > 0)
                                    {
                                        // Only set bits add weight, so clear bits count as zero
                                        // coverage.
                                        weight = weight + ((alpha2_xvalues[j] * alpha2_yvalues[i]));
                                    }
                                }
                                offset = offset + m_iStride;
                            }

                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    // Simple writes the jt entry straight over the pixel; Mid and
                                    // Full combine it with the existing pixel through
                                    // ProcessColor.
                                    row[x] = jt[(int)(weight * weight_adj)];
                                    break;
                                case ColorType.Mid:
                                    row[x] = APDFGraphics.ProcessColor(row[x], jt[(int)(weight * weight_adj)], BlendMode);
                                    break;
                                case ColorType.Full:
                                    // The mask byte comes from the background-sized soft mask at
                                    // this pixel's position.
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], jt[(int)(weight * weight_adj)], BlendMode, -1);
                                    break;
                            }
                            // Restores the four edge weights to 1; a later box that covers these
                            // indices away from its own edges would otherwise reuse this pixel's
                            // fractions.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                        else
                        {
                            // outOfRange is shared by all pixels, so it is cleared here before the
                            // next one.
                            outOfRange = false;
                            // weighttemp totals the clamped box's weights, which are less than the
                            // full area, so coverage is weight / weighttemp * 100; a box of all
                            // set bits sums both the same way and gives exactly 100.
                            weighttemp = 0;
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    float sampleWeight = alpha2_xvalues[j] * alpha2_yvalues[i];
                                    weighttemp += sampleWeight;
                                    if ((ltBitsData[offset + (j >> 3)] & (1 << (7 - (j & 7)))) > 0)
                                    {
                                        weight = weight + sampleWeight;
                                    }
                                }
                                offset = offset + m_iStride;
                            }
                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    row[x] = jt[(int)((weight / weighttemp) * 100)];
                                    break;
                                case ColorType.Mid:
                                    row[x] = APDFGraphics.ProcessColor(row[x], jt[(int)((weight / weighttemp) * 100)], BlendMode);
                                    break;
                                case ColorType.Full:
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], jt[(int)((weight / weighttemp) * 100)], BlendMode, -1);
                                    break;
                            }

                            // Same reset as the unclamped path; a clamped index was never changed,
                            // so writing 1 there leaves it as it was.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                    }
                    x++;
                }
            }
        }
        #endregion

        #region LoopOther_8Bit_HBC Loop 8/bit - HBC
        /// <summary>
        /// Averages an 8-bit palette-indexed source: each byte selects a colour from
        /// BuildTempPalette, which is built from fillOpacity and pDimValue, and the four channels
        /// of the selected colours are averaged under the box separately and packed back into one
        /// 32-bit value. Row order, mapping, box weights and clamping follow the 1-bit loop; only
        /// sampling and packing differ.
        /// </summary>
        protected unsafe void LoopOther_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // As in the 1-bit loop, the graphics soft mask is read only when the image's own
            // transparency is not an SMask.
            byte[] sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

            float fiConvWidthX_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[1]); // width of bitmap in pPoints space
            float fiConvHeightY_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[2]); // height of bitmap in pPoints space

            int bitmap_coord;
            ColorType pctType = ColorType.Simple;
            // pDimValue plays no part in choosing the mode here; it reaches the output only
            // through the palette.
            if (sMask != null)
                pctType = ColorType.Full;
            else if (fillOpacity != 255 || BlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.NoTransparancy)
                pctType = ColorType.Mid;

            float fWidthScaleFactor = m_iWidth / fiConvWidthX_PDFSpace;
            float fHeightScaleFactor = m_iHeight / fiConvHeightY_PDFSpace;

            // weight_adj is 1 over the box area, so channel sums become averages: with area 4 and
            // four samples whose green bits are 0xAB00, the sum 4 * 0xAB00 times 0.25 gives 0xAB00
            // back.
            float weight_adj = 1f / (fHeightScaleFactor * fWidthScaleFactor);

            fHeightScaleFactor = fHeightScaleFactor / 2;
            fWidthScaleFactor = fWidthScaleFactor / 2;

            float worldy, base_cx, cx, dy;

            // Edge-weight arrays with the same all-ones rule as in the 1-bit loop.
            float[] alpha2_yvalues = new float[m_iHeight + 2];
            float[] alpha2_xvalues = new float[m_iWidth + 2];

            int ix = m_iHeight;
            while (ix >= 0)
                alpha2_yvalues[ix--] = 1f;
            ix = m_iWidth;
            while (ix >= 0)
                alpha2_xvalues[ix--] = 1f;

            bool outOfRange = false;
            // The palette's length bounds the table fill below; table entries past it stay 0.
            int[] tempPancolor = base.BuildTempPalette(fillOpacity, pDimValue);
            int x, i, j, tempcolor;
            int* row;
            float blue, green, red, weight, srcx, srcy, alpha;

            // Blue, green and red are kept at their own bit position (for example, green stays in
            // bits 8 to 15). The weighted sum, once averaged and masked, drops back into place
            // without shifting. Alpha is kept as a plain byte and shifted back into the top byte.
            // Tables are 256 long so any byte index is valid.
            int[] blues = new int[256];
            int[] greens = new int[256];
            int[] reds = new int[256];
            int[] alphas = new int[256];
            // The fill reuses x as its counter; the pixel loop resets x at the start of each row.
            for (x = 0; x < tempPancolor.Length; x++)
            {
                tempcolor = tempPancolor[x];
                blues[x] = tempcolor & 0xff;
                greens[x] = tempcolor & 0xff00;
                reds[x] = tempcolor & 0xff0000;
                alphas[x] = (tempcolor >> 24) & 0xff;
            }
            int offset;
            int lowerX, upperX, lowerY, upperY;
            float distanceLX, distanceUX, distanceLY, distanceUY;
            byte[] ltImageData = m_oData;
            // locally store because compiler does not know and will look these up each iteration
            float ltm00 = cm[0];
            float ltm01 = cm[1];
            float ltm10 = cm[2];
            float ltm11 = cm[3];
            float ltm20 = cm[4];
            float ltm21 = cm[5];

            for (int mm = height - 1; mm >= 0; mm--)
            {
                // Soft-mask index of this row's first pixel, as in the 1-bit loop.
                bitmap_coord = (pBmpRect.Y + mm) * backgroundWidth + pBmpRect.X;
                row = (int*)(bmpData.Scan0 + mm * stride); // row data
                worldy = offsetY + mm; // its row!!! (append tinyness)
                base_cx = offsetX - 1;
                cx = ltm10 * worldy + ltm20;
                dy = ltm11 * worldy + ltm21;
                x = 0;
                while (x < width)
                {
                    base_cx = base_cx + 1;
                    srcx = ltm00 * (base_cx) + cx;
                    srcy = ltm01 * (base_cx) + dy;

                    // Pixels that map outside the source keep their existing value.
                    if (srcx >= 0 && srcy >= 0 && srcx < m_iWidth && srcy < m_iHeight)
                    {
                        // Box rows are placed and clamped exactly as in the 1-bit loop, including
                        // the worked example there.
                        distanceLY = srcy - fHeightScaleFactor;
                        distanceUY = srcy + fHeightScaleFactor;
                        lowerY = (int)distanceLY;
                        upperY = (int)distanceUY;
                        if (lowerY > 0)
                        {
                            alpha2_yvalues[lowerY] = 1 - (distanceLY - lowerY);
                        }
                        else
                        {
                            lowerY = 0;
                            outOfRange = true;
                        }

                        if (upperY < m_iHeight)
                        {
                            alpha2_yvalues[upperY] = (distanceUY - upperY);
                        }
                        else
                        {
                            upperY = m_iHeight - 1;
                            outOfRange = true;
                        }
                        // Byte offset of the first box row; one byte per source pixel, so column j
                        // is at offset + j.
                        offset = lowerY * m_iStride;

                        distanceLX = srcx - fWidthScaleFactor;
                        distanceUX = srcx + fWidthScaleFactor;
                        lowerX = (int)distanceLX;
                        upperX = (int)distanceUX;
                        if (lowerX > 0)
                        {
                            alpha2_xvalues[lowerX] = 1 - (distanceLX - lowerX);
                        }
                        else
                        {
                            lowerX = 0;
                            outOfRange = true;
                        }
                        if (upperX < m_iWidth)
                        {
                            alpha2_xvalues[upperX] = distanceUX - upperX;
                        }
                        else
                        {
                            upperX = m_iWidth - 1;
                            outOfRange = true;
                        }
                        // All accumulators are cleared for each pixel.
                        blue = 0;
                        green = 0;
                        red = 0;
                        alpha = 0;
                        weight = 0;

                        if (outOfRange == false)
                        {
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    // On this path weight holds only the current sample's weight,
                                    // not a running total.
                                    weight = alpha2_xvalues[j] * alpha2_yvalues[i];
                                    // Sums are kept in float with each channel still at its bit
                                    // position, so a red sum carries the factor 0x10000.
                                    blue += blues[ltImageData[offset + j]] * weight;
                                    green += greens[ltImageData[offset + j]] * weight;
                                    red += reds[ltImageData[offset + j]] * weight;

                                    // Alpha is skipped when pctType is the enum's zero value; the
                                    // Simple write below forces the top byte to 0xff and never
                                    // reads alpha.
                                    if (pctType != 0)
                                        alpha += alphas[ltImageData[offset + j]] * weight;
                                }
                                offset = offset + m_iStride;
                            }
                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    // Each averaged channel is truncated to int and masked back
                                    // into its own byte; only alpha needs a shift.
                                    row[x] = unchecked((int)0xff000000) | ((int)(red * weight_adj) & 0xff0000) | ((int)(green * weight_adj) & 0x00ff00) | ((int)(blue * weight_adj) & 0x0000ff);
                                    break;
                                case ColorType.Mid:
                                    // The averaged alpha is shifted into the top byte unmasked and
                                    // joined with the masked colour channels.
                                    row[x] = APDFGraphics.ProcessColor(row[x], ((int)(alpha * weight_adj) << 24) | ((int)(red * weight_adj) & 0xff0000) | ((int)(green * weight_adj) & 0x00ff00) | ((int)(blue * weight_adj) & 0x0000ff), BlendMode);
                                    break;
                                case ColorType.Full:
                                    // The mask byte is read at this pixel's position in the
                                    // background-sized soft mask.
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], ((int)(alpha * weight_adj) << 24) | ((int)(red * weight_adj) & 0xff0000) | ((int)(green * weight_adj) & 0x00ff00) | ((int)(blue * weight_adj) & 0x0000ff), BlendMode, -1);
                                    break;
                            }
                            // Restores the edge weights to 1 so the next pixel starts from all
                            // ones.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                        else
                        {
                            // Clears the shared flag; from here weight becomes a running total of
                            // the clamped box's weights.
                            outOfRange = false;
                            weight = 0;
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    float sampleWeight = alpha2_xvalues[j] * alpha2_yvalues[i];
                                    // Clamping removed part of the box, so each channel is divided
                                    // by this actual total instead of being scaled by weight_adj.
                                    weight += sampleWeight;
                                    blue += blues[ltImageData[offset + j]] * sampleWeight;
                                    green += greens[ltImageData[offset + j]] * sampleWeight;
                                    red += reds[ltImageData[offset + j]] * sampleWeight;
                                    if (pctType != 0)
                                        alpha += alphas[ltImageData[offset + j]] * sampleWeight;
                                }
                                offset = offset + m_iStride;
                            }
                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    // Same packing as the unclamped path, with the summed weight
                                    // as divisor; four samples of one colour give that colour
                                    // back.
                                    row[x] = unchecked((int)0xff000000) | ((int)(red / weight) & 0xff0000) | ((int)(green / weight) & 0x00ff00) | ((int)(blue / weight) & 0x0000ff);
                                    break;
                                case ColorType.Mid:
                                    row[x] = APDFGraphics.ProcessColor(row[x], ((int)(alpha / weight) << 24) | ((int)(red / weight) & 0xff0000) | ((int)(green / weight) & 0x00ff00) | ((int)(blue / weight) & 0x0000ff), BlendMode);
                                    break;
                                case ColorType.Full:
                                    // Like the other Full writes in this method, this passes -1
                                    // because the palette already carries the dimming.
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], ((int)(alpha / weight) << 24) | ((int)(red / weight) & 0xff0000) | ((int)(green / weight) & 0x00ff00) | ((int)(blue / weight) & 0x0000ff), BlendMode, -1);
                                    break;
                            }

                            // Same reset of the edge weights as on the unclamped path.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                    }
                    x++;
                }
            }
        }
        #endregion

        #region LoopOther_24Bit_HBC Loop 24/bit - HBC
        /// <summary>
        /// Averages a source with three bytes per pixel, read in the order the code names red,
        /// green and blue. They are packed so the first byte lands in the low byte, the third in
        /// bits 16 to 23 and the fill opacity in the top byte. With no palette to carry it,
        /// pDimValue goes to ProcessColor, so any dim value forces the Full mode.
        /// </summary>
        protected unsafe void LoopOther_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            // Kept as an int so it can later be shifted into the top byte of the packed colour.
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMask = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

            float fiConvWidthX_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[1]); // width of bitmap in pPoints space
            float fiConvHeightY_PDFSpace = GraphicUtil.LineLength(pPoints[0], pPoints[2]); // height of bitmap in pPoints space

            int bitmap_coord;
            ColorType pctType = ColorType.Simple;
            // A dim value other than -1 selects Full because only the Full call passes pDimValue;
            // sMask may still be null then, and 255 is passed as the mask byte.
            if (pDimValue != -1 || sMask != null)
                pctType = ColorType.Full;
            else if (fillOpacity != 255 || BlendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.NoTransparancy)
                pctType = ColorType.Mid;
            // The shift must come after the mode test, which compares fillOpacity with 255; 128
            // becomes 0x80000000.
            fillOpacity = fillOpacity << 24;
            float fWidthScaleFactor = m_iWidth / fiConvWidthX_PDFSpace;
            float fHeightScaleFactor = m_iHeight / fiConvHeightY_PDFSpace;

            // 1 over the box area, so scaled sums become per-channel averages as in the 8-bit
            // loop.
            float weight_adj = 1f / (fHeightScaleFactor * fWidthScaleFactor);

            fHeightScaleFactor = fHeightScaleFactor / 2;
            fWidthScaleFactor = fWidthScaleFactor / 2;

            float worldy, base_cx, cx, dy;

            // Edge-weight arrays with the same all-ones rule as the other loops.
            float[] alpha2_yvalues = new float[m_iHeight + 2];
            float[] alpha2_xvalues = new float[m_iWidth + 2];

            int ix = m_iHeight;
            while (ix >= 0)
                alpha2_yvalues[ix--] = 1f;
            ix = m_iWidth;
            while (ix >= 0)
                alpha2_xvalues[ix--] = 1f;

            bool outOfRange = false;
            int x, i, j;
            int* row;
            float red, green, blue, alpha, weight, srcx, srcy;

            int offset;
            int lowerX, upperX, lowerY, upperY;
            float distanceLX, distanceUX, distanceLY, distanceUY;
            // Rows of the source are m_iStride bytes apart, with three bytes per pixel.
            byte[] ltImageData = m_oData;
            // locally store because compiler does not know and will look these up each iteration
            float ltm00 = cm[0];
            float ltm01 = cm[1];
            float ltm10 = cm[2];
            float ltm11 = cm[3];
            float ltm20 = cm[4];
            float ltm21 = cm[5];

            for (int mm = height - 1; mm >= 0; mm--)
            {
                // Soft-mask index of this row's first pixel.
                bitmap_coord = (pBmpRect.Y + mm) * backgroundWidth + pBmpRect.X;
                row = (int*)(bmpData.Scan0 + mm * stride); // row data
                worldy = offsetY + mm; // its row!!! (append tinyness)
                base_cx = offsetX - 1;
                cx = ltm10 * worldy + ltm20;
                dy = ltm11 * worldy + ltm21;
                x = 0;
                while (x < width)
                {
                    base_cx = base_cx + 1;
                    srcx = ltm00 * (base_cx) + cx;
                    srcy = ltm01 * (base_cx) + dy;

                    // Pixels mapped outside the source are left unchanged.
                    if (srcx >= 0 && srcy >= 0 && srcx < m_iWidth && srcy < m_iHeight)
                    {
                        // Box placement and clamping match the other loops.
                        distanceLY = srcy - fHeightScaleFactor;
                        distanceUY = srcy + fHeightScaleFactor;
                        lowerY = (int)distanceLY;
                        upperY = (int)distanceUY;
                        if (lowerY > 0)
                        {
                            alpha2_yvalues[lowerY] = 1 - (distanceLY - lowerY);
                        }
                        else
                        {
                            lowerY = 0;
                            outOfRange = true;
                        }

                        if (upperY < m_iHeight)
                        {
                            alpha2_yvalues[upperY] = (distanceUY - upperY);
                        }
                        else
                        {
                            upperY = m_iHeight - 1;
                            outOfRange = true;
                        }
                        offset = lowerY * m_iStride;

                        distanceLX = srcx - fWidthScaleFactor;
                        distanceUX = srcx + fWidthScaleFactor;
                        lowerX = (int)distanceLX;
                        upperX = (int)distanceUX;
                        if (lowerX > 0)
                        {
                            alpha2_xvalues[lowerX] = 1 - (distanceLX - lowerX);
                        }
                        else
                        {
                            lowerX = 0;
                            outOfRange = true;
                        }
                        if (upperX < m_iWidth)
                        {
                            alpha2_xvalues[upperX] = distanceUX - upperX;
                        }
                        else
                        {
                            upperX = m_iWidth - 1;
                            outOfRange = true;
                        }
                        // alpha is not cleared here; only the clamped path uses it, as a weight
                        // total, and clears it first.
                        red = 0;
                        green = 0;
                        blue = 0;
                        weight = 0;

                        int ltWorkingOffset;
                        if (outOfRange == false)
                        {
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    // Per-sample weight; the unclamped path scales sums by
                                    // weight_adj instead of totalling weights.
                                    weight = alpha2_xvalues[j] * alpha2_yvalues[i];
                                    // Column j starts at offset + j * 3, so column 5 reads bytes
                                    // offset + 15 through offset + 17.
                                    ltWorkingOffset = offset + j * 3;
                                    red += ltImageData[ltWorkingOffset] * weight;
                                    green += ltImageData[ltWorkingOffset + 1] * weight;
                                    blue += ltImageData[ltWorkingOffset + 2] * weight;                                    
                                }
                                offset = offset + m_iStride;
                            }
                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    // The two multiplications by 256 place the third byte's
                                    // average in bits 16 to 23 and the second's in bits 8 to 15:
                                    // averages 0x10, 0x20 and 0x30 pack to 0x302010, then the
                                    // opacity is ORed in.
                                    row[x] = fillOpacity | ((int)(blue * weight_adj) * 256 | (int)(green * weight_adj)) * 256 | (int)(red * weight_adj);
                                    break;
                                case ColorType.Mid:
                                    row[x] = APDFGraphics.ProcessColor(row[x], fillOpacity | ((int)(blue * weight_adj) * 256 | (int)(green * weight_adj)) * 256 | (int)(red * weight_adj), BlendMode);
                                    break;
                                case ColorType.Full:
                                    // Full passes the soft-mask byte and pDimValue along with the
                                    // packed colour.
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], fillOpacity | ((int)(blue * weight_adj) * 256 | (int)(green * weight_adj)) * 256 | (int)(red * weight_adj), BlendMode, pDimValue);
                                    break;
                            }
                            // Restores the edge weights so the next pixel starts from all ones.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                        else
                        {
                            // Clears the shared flag and the weight total before summing the
                            // clamped box.
                            outOfRange = false;
                            alpha = 0;
                            weight = 0;
                            for (i = lowerY; i <= upperY; i++)
                            {
                                for (j = lowerX; j <= upperX; j++)
                                {
                                    // Here alpha totals the box's weights rather than holding a
                                    // colour channel, and weight is the current sample's weight.
                                    alpha += alpha2_xvalues[j] * alpha2_yvalues[i];
                                    weight = alpha2_xvalues[j] * alpha2_yvalues[i];
                                    ltWorkingOffset = offset + j * 3;
                                    red += ltImageData[ltWorkingOffset] * weight;
                                    green += ltImageData[ltWorkingOffset + 1] * weight;
                                    blue += ltImageData[ltWorkingOffset + 2] * weight;
                                }
                                offset = offset + m_iStride;
                            }
                            switch (pctType)
                            {
                                case ColorType.Simple:
                                    // Each channel is divided by the clamped box's total weight to
                                    // get its average before packing.
                                    row[x] = fillOpacity | ((int)(blue / alpha) * 256 | (int)(green / alpha)) * 256 | (int)(red / alpha);
                                    break;
                                case ColorType.Mid:
                                    row[x] = APDFGraphics.ProcessColor(row[x], fillOpacity | ((int)(blue / alpha) * 256 | (int)(green / alpha)) * 256 | (int)(red / alpha), BlendMode);
                                    break;
                                case ColorType.Full:
                                    row[x] = APDFGraphics.ProcessColor(row[x], sMask == null ? (byte)255 : sMask[bitmap_coord + x], fillOpacity | ((int)(blue / alpha) * 256 | (int)(green / alpha)) * 256 | (int)(red / alpha), BlendMode, pDimValue);
                                    break;
                            }
                            // Same reset of the edge weights as on the unclamped path.
                            alpha2_xvalues[lowerX] = 1;
                            alpha2_xvalues[upperX] = 1;
                            alpha2_yvalues[lowerY] = 1;
                            alpha2_yvalues[upperY] = 1;
                        }
                    }
                    x++;
                }
            }
        }
        #endregion
        #endregion
    }
}
