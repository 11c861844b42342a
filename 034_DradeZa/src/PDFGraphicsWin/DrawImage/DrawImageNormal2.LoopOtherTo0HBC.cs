/*
 * Resamples a source image held in m_oData (m_iWidth by m_iHeight, m_iStride bytes per row) into a
 * locked 32-bit bitmap, giving each destination pixel the area-weighted average of the source
 * pixels under a box. The LoopOther methods map every destination pixel through the six-value
 * matrix cm into source space and size the box from the parallelogram in pPoints. The Loop0
 * methods instead walk the source axis-aligned, using per-column spans computed once up front.
 * Each method first picks Simple, Mid or Full output: Simple stores pixels directly, Mid blends
 * through APDFGraphics.ProcessColor, and Full also passes a per-pixel byte from SMaskData.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Plugin.Core.Graphics;
using System;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Draws an 8-bit indexed source through an affine mapping. Each index is looked up in
        /// tables built from BuildTempPalette, so the weighted sums run per colour channel rather
        /// than on the raw index.
        /// </summary>
        unsafe protected void LoopOther_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            // Opacities below 255 pass through and any other value becomes 255, so the later
            // comparison with 255 picks out the opaque case.
            Byte fillOpacity = pPDFGraphics.FillOpacity / (Single)Byte.MaxValue < 1 ?  pPDFGraphics.FillOpacity : Byte.MaxValue;

            // With an SMask transparency flag the graphics state's mask is not used here, so Full
            // output in this method comes only from a non-null SMaskData under the other flags.
            byte[] oMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum oMode = pPDFGraphics.BlendMode;
            Int32 bgWidth = pPDFGraphics.BackgroundRectangle.Width;

            // xScale is source columns per unit of the edge from pPoints[0] to pPoints[1], and
            // yScale is source rows per unit of the edge to pPoints[2]. For a 400-pixel-wide image
            // drawn along an edge 100 units long, xScale is 4, so one destination pixel covers
            // four source columns.
            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);

            float xScale = (float)m_iWidth / (lineLength);

            lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            float yScale = (float)m_iHeight / (lineLength);

            Int32 offset;
            Int32 offset1;

            ColorType colorType = ColorType.Simple;

            // Full is chosen whenever a mask array exists. Mid is chosen when opacity, blend mode
            // or transparency flag calls for combining with the existing pixel. Otherwise the
            // output is Simple, which overwrites the pixel without reading the destination.
            if (oMask != null)
                colorType = ColorType.Full;
            else if (fillOpacity != 255 || oMode != GraphicsUtil.BlendModeEnum.Clear || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            // The reciprocal of the box area in source pixels normalizes the sums for boxes lying
            // wholly inside the image. With xScale 4 and yScale 2 the box covers 8 pixel areas, so
            // totalValue is 0.125. It has to be taken before the halving below.
            float totalValue = 1 / (yScale * xScale);

            // From here on the scales are half-widths of the box around the sample point. The x
            // scale sizes the horizontal extent and the y scale sizes the vertical one.
            yScale = yScale / 2;
            xScale = xScale / 2;

            float offY, offX, offY2, offX2;
            // Row and column weights are shared by every sample. Interior cells stay at 1, and
            // each sample writes fractional coverage into its first and last cell, then resets
            // those cells to 1 afterwards.
            float[] yValsOthersHBC = new float[m_iHeight + 2];
            float[] xValsOthersHBC = new float[m_iWidth + 2];

            for (Int32 x = m_iHeight; x >= 0; x--)
                yValsOthersHBC[x] = 1;

            for (Int32 x = m_iWidth; x >= 0; x--)
                xValsOthersHBC[x] = 1;

            // The 256-entry tables start at zero, so indexes past the palette's length contribute
            // nothing. The palette must not have more than 256 entries, or the loop below indexes
            // past the tables.
            int[] iValMap = BuildTempPalette(fillOpacity, pDimValue);
            int[] iMaskMap = new Int32[256];
            int[] iRMap = new Int32[256];
            int[] iGMap = new Int32[256];
            int[] iBMap = new Int32[256];

            for (int oo = 0; oo < iValMap.Length; oo++)
            {
                int iVal = iValMap[oo];

                // Blue, green and red keep their original bit position. A weighted sum of them
                // therefore lands in the same position, and masking the averaged result recovers
                // the channel without shifting. Alpha is kept as a plain byte and shifted back.
                iBMap[oo] = (int)(((uint)iVal & 0xFF) << 0);
                iGMap[oo] = (int)(((uint)iVal & 0xFF00) << 0);
                iRMap[oo] = (int)(((uint)iVal & 0xFF0000) << 0);
                iMaskMap[oo] = (int)(((uint)iVal >> 24) & 0xFF);
            }

            // Set when a box is clamped at any image border. The clamped branch clears it again,
            // so it never carries over to the next sample.
            bool bEdgeCross = false;
            byte[] aIn = m_oData;

            // Affine mapping from destination to source coordinates: source x is a*X + c*Y + e and
            // source y is b*X + d*Y + f.
            float a = cm[0];
            float b = cm[1];
            float c = cm[2];
            float d = cm[3];
            float e = cm[4];
            float f = cm[5];

            for (int y = height - 1; y >= 0; y--)
            {
                // Index of this row's first pixel in a mask laid out at the background rectangle's
                // width; adding x gives the mask byte of each destination pixel.
                offset1 = ((int)pBmpRect.Y + y) * bgWidth + (int)pBmpRect.X;

                // The row is addressed as 32-bit pixels, so the locked bitmap must use four bytes
                // per pixel; stride is in bytes.
                int* pC = (int*)((byte*)bmpData.Scan0.ToPointer() + (y * stride));

                offY = (float)offsetY + y;
                offX = offsetX - 1;

                // The Y-dependent terms are the same for the whole row, so they are computed once
                // here. offY2 carries the source-x part and offX2 the source-y part.
                offY2 = ((c * (offY)) + e);
                offX2 = ((d * (offY)) + f);

                for (int x = 0; x < width; x++)
                {
                    // offX starts one below offsetX and is stepped before use, so column 0 samples
                    // at offsetX.
                    offX += 1;
                    float xTemp = (a * (offX)) + offY2;
                    float yTemp = (b * (offX)) + offX2;

                    // Only the box centre is tested, and a sample whose centre maps outside the
                    // source leaves the destination pixel unchanged. A centre inside the image may
                    // still have a box reaching past the border, which the clamping below handles.
                    if (xTemp >= 0 && yTemp >= 0 && xTemp < m_iWidth && yTemp < m_iHeight)
                    {
                        // Example: yTemp 10.3 with a half-height of 1.5 gives a span from 8.8 to
                        // 11.8. Rows 8 to 11 are summed with weights 0.2, 1, 1 and 0.8, which
                        // total the full height of 3.
                        float floatY1 = (yTemp - yScale);
                        float floatY2 = (yTemp + yScale);

                        var y1 = (int)(floatY1);
                        var y2 = (int)(floatY2);

                        // Only a start past row 0 stores a partial weight. A start in row 0 or
                        // before it is pinned to row 0, whose weight stays 1, and sends the sample
                        // down the clamped path.
                        if (y1 > 0)
                            yValsOthersHBC[y1] = (1 - (floatY1 - y1));
                        else
                        {
                            y1 = 0;

                            bEdgeCross = true;
                        }

                        // An end at or past the last row is pinned to m_iHeight - 1, whose weight
                        // stays 1.
                        if (y2 < m_iHeight)
                            yValsOthersHBC[y2] = (floatY2 - y2);
                        else
                        {
                            y2 = m_iHeight - 1;

                            bEdgeCross = true;
                        }

                        // Byte offset of the box's first row in the source data; it advances by
                        // one stride per row in the loops below.
                        offset = y1 * m_iStride;

                        float floatX1 = (xTemp - xScale);
                        float floatX2 = (xTemp + xScale);

                        var x1 = (int)(floatX1);
                        var x2 = (int)(floatX2);

                        // Columns follow the same rule as rows: a partial weight at each end, with
                        // clamping to the image that sets the flag.
                        if (x1 > 0)
                            xValsOthersHBC[x1] = (1 - (floatX1 - x1));
                        else
                        {
                            x1 = 0;

                            bEdgeCross = true;
                        }

                        if (x2 < m_iWidth)
                            xValsOthersHBC[x2] = (floatX2 - x2);
                        else
                        {
                            x2 = m_iWidth - 1;

                            bEdgeCross = true;
                        }

                        var colorTotal = 0f;
                        var alpa = 0f;
                        var green = 0f;
                        var red = 0f;

                        // An unclamped box has a known area, so the precomputed reciprocal serves.
                        // A clamped box divides by the sum of the weights it actually covered, so
                        // the part cut off does not darken the pixel.
                        if (!bEdgeCross)
                        {
                            for (int n = y1; n <= y2; n++)
                            {
                                for (int u = x1; u <= x2; u++)
                                {
                                    // Each source pixel's weight is the product of its column and
                                    // row coverage, so the box's corner pixels get the product of
                                    // two fractions.
                                    var total = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    colorTotal += iBMap[aIn[offset + u]] * total;
                                    green += iGMap[aIn[offset + u]] * total;
                                    red += iRMap[aIn[offset + u]] * total;

                                    // Alpha is gathered only when the output carries it; Simple
                                    // output fixes alpha at 255.
                                    if (colorType != ColorType.Simple)
                                        alpa += iMaskMap[aIn[offset + u]] * total;
                                }

                                offset += m_iStride;
                            }

                            switch (colorType)
                            {
                                case ColorType.Simple:
                                    // Each sum already sits in its channel's bit position, so
                                    // scaling by totalValue and masking keeps that channel's byte.
                                    // Alpha is set to 0xFF.
                                    pC[x] = unchecked((int)0xFF000000) | (((int)(red * totalValue)) & 0xFF0000) | (((int)(green * totalValue)) & 0xFF00) | (((int)(colorTotal * totalValue)) & 0xFF);
                                    break;

                                case ColorType.Mid:
                                    // The averaged alpha moves to the top byte, and ProcessColor
                                    // combines the result with the pixel already in the bitmap
                                    // under the current blend mode.
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], (Int32)((alpa * totalValue)) << 24 | (Int32)((red * totalValue)) & 0xFF0000 | (Int32)((green * totalValue)) & 0xFF00 | (Int32)((colorTotal * totalValue)) & 0xFF, oMode);

                                    break;

                                case ColorType.Full:
                                    // Full adds this pixel's mask byte, or 255 when no mask
                                    // exists. The dim argument is -1 here because pDimValue went
                                    // into BuildTempPalette instead.
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, (Int32)((alpa * totalValue)) << 24 | (Int32)((red * totalValue)) & 0xFF0000 | (Int32)((green * totalValue)) & 0xFF00 | (Int32)((colorTotal * totalValue)) & 0xFF, oMode, -1);

                                    break;
                            }

                            // Restoring the four edge cells returns both weight arrays to all
                            // ones. The next sample relies on this, because it writes only its own
                            // edge cells.
                            xValsOthersHBC[x1] = 1;
                            xValsOthersHBC[x2] = 1;
                            yValsOthersHBC[y1] = 1;
                            yValsOthersHBC[y2] = 1;
                        }
                        else
                        {
                            // Cleared here so the next sample starts unflagged.
                            bEdgeCross = false;

                            // Sum of the weights that fall inside the image, used in place of
                            // totalValue to normalize.
                            var total = 0f;

                            for (int n = y1; n <= y2; n++)
                            {
                                for (int u = x1; u <= x2; u++)
                                {
                                    var weight = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    total += weight;

                                    colorTotal += iBMap[aIn[offset + u]] * weight;
                                    green += iGMap[aIn[offset + u]] * weight;
                                    red += iRMap[aIn[offset + u]] * weight;

                                    if (colorType != ColorType.Simple)
                                        alpa += iMaskMap[aIn[offset + u]] * weight;
                                }

                                offset += m_iStride;
                            }

                            switch (colorType)
                            {
                                case ColorType.Simple:
                                    // Same packing as the unclamped path, normalized by the
                                    // covered weight.
                                    pC[x] = unchecked((int)0xFF000000) | (((int)(red / total)) & 0xFF0000) | (((int)(green / total)) & 0xFF00) | (((int)(colorTotal / total)) & 0xFF);
                                    break;

                                case ColorType.Mid:
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], (Int32)((alpa / total)) << 24 | (Int32)((red / total)) & 0xFF0000 | (Int32)((green / total)) & 0xFF00 | (Int32)((colorTotal / total)) & 0xFF, oMode);

                                    break;

                                case ColorType.Full:
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, (Int32)((alpa / total)) << 24 | (Int32)((red / total)) & 0xFF0000 | (Int32)((green / total)) & 0xFF00 | (Int32)((colorTotal / total)) & 0xFF, oMode, -1);

                                    break;
                            }

                            // Edge cells go back to 1 before the next sample.
                            xValsOthersHBC[x1] = 1;
                            xValsOthersHBC[x2] = 1;
                            yValsOthersHBC[y1] = 1;
                            yValsOthersHBC[y2] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 24-bit source with three bytes per pixel in blue, green, red order. The output
        /// alpha comes from the fill opacity rather than from the data.
        /// </summary>
        unsafe protected void LoopOther_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;

            byte[] oMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum oMode = pPDFGraphics.BlendMode;
            Int32 bgWidth = pPDFGraphics.BackgroundRectangle.Width;

            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);

            float xScale = (float)m_iWidth / (lineLength);

            lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            float yScale = (float)m_iHeight / (lineLength);

            Int32 offset;
            Int32 offset1;

            ColorType colorType;

            // Unlike the 8-bit path, any dim value other than -1 also forces Full, because only
            // the Full call hands pDimValue to ProcessColor.
            if (pDimValue != -1 || oMask != null)
                colorType = ColorType.Full;
            else if (fillOpacity != 0xFF || oMode != GraphicsUtil.BlendModeEnum.Clear || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;
            else
                colorType = ColorType.Simple;

            // The opacity moves into the alpha byte only after the colour type test, which
            // compares it unshifted. An opacity of 128 becomes 0x80000000 and is ORed into every
            // packed colour below.
            fillOpacity <<= 24;

            // Box-area reciprocal, taken before the half-widths are formed.
            float totalValue = 1 / (yScale * xScale);

            yScale = yScale / 2;
            xScale = xScale / 2;

            float offY, offX, offY2, offX2;
            float[] yValsOthersHBC = new float[m_iHeight + 2];
            float[] xValsOthersHBC = new float[m_iWidth + 2];

            for (Int32 x = m_iHeight; x >= 0; x--)
                yValsOthersHBC[x] = 1;

            for (Int32 x = m_iWidth; x >= 0; x--)
                xValsOthersHBC[x] = 1;

            bool bEdgeCross = false;
            byte[] aIn = m_oData;

            float a = cm[0];
            float b = cm[1];
            float c = cm[2];
            float d = cm[3];
            float e = cm[4];
            float f = cm[5];

            for (int y = height - 1; y >= 0; y--)
            {
                offset1 = ((int)pBmpRect.Y + y) * bgWidth + (int)pBmpRect.X;

                int* pC = (int*)((byte*)bmpData.Scan0.ToPointer() + (y * stride));

                offY = (float)offsetY + y;
                offX = offsetX - 1;

                offY2 = ((c * (offY)) + e);
                offX2 = ((d * (offY)) + f);

                for (int x = 0; x < width; x++)
                {
                    offX += 1;
                    float xTemp = (a * (offX)) + offY2;
                    float yTemp = (b * (offX)) + offX2;

                    // Samples that map outside the source leave the destination pixel unchanged.
                    if (xTemp >= 0 && yTemp >= 0 && xTemp < m_iWidth && yTemp < m_iHeight)
                    {
                        float floatY1 = (yTemp - yScale);
                        float floatY2 = (yTemp + yScale);

                        var y1 = (int)(floatY1);
                        var y2 = (int)(floatY2);

                        if (y1 > 0)
                            yValsOthersHBC[y1] = (1 - (floatY1 - y1));
                        else
                        {
                            bEdgeCross = true;
                            y1 = 0;
                        }

                        if (y2 < m_iHeight)
                            yValsOthersHBC[y2] = (floatY2 - y2);
                        else
                        {
                            y2 = m_iHeight - 1;
                            bEdgeCross = true;
                        }

                        offset = y1 * m_iStride;

                        float floatX1 = (xTemp - xScale);
                        float floatX2 = (xTemp + xScale);

                        var x1 = (int)(floatX1);
                        var x2 = (int)(floatX2);

                        if (x1 > 0)
                            xValsOthersHBC[x1] = (1 - (floatX1 - x1));
                        else
                        {
                            x1 = 0;
                            bEdgeCross = true;
                        }

                        if (x2 < m_iWidth)
                            xValsOthersHBC[x2] = (floatX2 - x2);
                        else
                        {
                            x2 = m_iWidth - 1;
                            bEdgeCross = true;
                        }

                        var iBlue = 0f;
                        var iGreen = 0f;
                        var iRed = 0f;

                        // Unclamped boxes scale by totalValue; clamped ones divide by their
                        // covered weight in the other branch.
                        if (!bEdgeCross)
                        {
                            for (int n = y1; n <= y2; n++)
                            {
                                for (int u = x1; u <= x2; u++)
                                {
                                    var total = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    // Three bytes per source pixel, so column u starts at u * 3
                                    // within the row.
                                    var colorLocation = offset + (u * 3);

                                    iBlue += aIn[colorLocation] * total;
                                    iGreen += aIn[colorLocation + 1] * total;
                                    iRed += aIn[colorLocation + 2] * total;
                                }

                                offset += m_iStride;
                            }

                            switch (colorType)
                            {
                                case ColorType.Simple:
                                    // Each multiplication by 256 shifts the bytes up, building
                                    // 0xRRGGBB from averages that stay within 0 to 255. Under
                                    // Simple output fillOpacity is 0xFF000000, so the pixel is
                                    // opaque.
                                    pC[x] = fillOpacity | ((((Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue));
                                    break;

                                case ColorType.Mid:
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], fillOpacity | ((((Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue)), oMode);

                                    break;

                                case ColorType.Full:
                                    // Here ProcessColor receives pDimValue itself along with the
                                    // mask byte.
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, fillOpacity | ((((Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue)), oMode, pDimValue);

                                    break;
                            }

                            // Edge cells are reset for the next sample.
                            xValsOthersHBC[x1] = 1;
                            xValsOthersHBC[x2] = 1;
                            yValsOthersHBC[y1] = 1;
                            yValsOthersHBC[y2] = 1;
                        }
                        else
                        {
                            // Covered weight of the clamped box, the divisor for the packing
                            // below.
                            var total = 0f;
                            bEdgeCross = false;

                            for (int n = y1; n <= y2; n++)
                            {
                                for (int u = x1; u <= x2; u++)
                                {
                                    var weight = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    total += weight;

                                    var colorLocation = offset + (u * 3);

                                    iBlue += aIn[colorLocation] * weight;
                                    iGreen += aIn[colorLocation + 1] * weight;
                                    iRed += aIn[colorLocation + 2] * weight;
                                }

                                offset += m_iStride;
                            }

                            switch (colorType)
                            {
                                case ColorType.Simple:
                                    // Same packing, normalized by the covered weight instead of
                                    // the box area.
                                    pC[x] = fillOpacity | ((((Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total));
                                    break;

                                case ColorType.Mid:
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], fillOpacity | ((((Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total)), oMode);

                                    break;

                                case ColorType.Full:
                                    pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, fillOpacity | ((((Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total)), oMode, pDimValue);

                                    break;
                            }

                            xValsOthersHBC[x1] = 1;
                            xValsOthersHBC[x2] = 1;
                            yValsOthersHBC[y1] = 1;
                            yValsOthersHBC[y2] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 32-bit source with blue, green, red and alpha bytes per pixel, combining each
        /// averaged source alpha with the fill opacity.
        /// </summary>
        unsafe protected void LoopOther_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, BBRectangle imageRect, float offsetX, float offsetY, int width, int height, BBPointF[] pPoints, int pDimValue)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;

            byte[] oMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum oMode = pPDFGraphics.BlendMode;
            Int32 bgWidth = pPDFGraphics.BackgroundRectangle.Width;

            float lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[1]);

            float xScale = (float)m_iWidth / (lineLength);

            lineLength = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

            float yScale = (float)m_iHeight / (lineLength);

            Int32 offset;
            Int32 offset1;

            ColorType colorType;

            // Here the transparency flag does not select Mid; the source's own alpha is handled
            // per pixel below.
            if (pDimValue != -1 || oMask != null)
                colorType = ColorType.Full;
            else if (fillOpacity != 0xFF || oMode != GraphicsUtil.BlendModeEnum.Clear)
                colorType = ColorType.Mid;
            else
                colorType = ColorType.Simple;

            float totalValue = 1 / (yScale * xScale);

            yScale = yScale / 2;
            xScale = xScale / 2;

            float offY, offX, offY2, offX2;
            float[] yValsOthersHBC = new float[m_iHeight + 2];
            float[] xValsOthersHBC = new float[m_iWidth + 2];

            for (Int32 x = m_iHeight; x >= 0; x--)
                yValsOthersHBC[x] = 1;

            for (Int32 x = m_iWidth; x >= 0; x--)
                xValsOthersHBC[x] = 1;

            bool bEdgeCross = false;
            byte[] aIn = m_oData;

            float a = cm[0];
            float b = cm[1];
            float c = cm[2];
            float d = cm[3];
            float e = cm[4];
            float f = cm[5];

            for (int y = height - 1; y >= 0; y--)
            {
                offset1 = ((int)pBmpRect.Y + y) * bgWidth + (int)pBmpRect.X;

                int* pC = (int*)((byte*)bmpData.Scan0.ToPointer() + (y * stride));

                offY = (float)offsetY + y;
                offX = offsetX - 1;

                offY2 = ((c * (offY)) + e);
                offX2 = ((d * (offY)) + f);

                for (int x = 0; x < width; x++)
                {
                    offX += 1;
                    float xTemp = (a * (offX)) + offY2;
                    float yTemp = (b * (offX)) + offX2;

                    if (xTemp >= 0 && yTemp >= 0 && xTemp < m_iWidth && yTemp < m_iHeight)
                    {
                        float floatY1 = (yTemp - yScale);
                        float floatY2 = (yTemp + yScale);

                        var y1 = (int)(floatY1);
                        var y2 = (int)(floatY2);

                        if (y1 > 0)
                            yValsOthersHBC[y1] = (1 - (floatY1 - y1));
                        else
                        {
                            bEdgeCross = true;
                            y1 = 0;
                        }

                        if (y2 < m_iHeight)
                            yValsOthersHBC[y2] = (floatY2 - y2);
                        else
                        {
                            y2 = m_iHeight - 1;
                            bEdgeCross = true;
                        }

                        offset = y1 * m_iStride;

                        float floatX1 = (xTemp - xScale);
                        float floatX2 = (xTemp + xScale);

                        var x1 = (int)(floatX1);
                        var x2 = (int)(floatX2);

                        if (x1 > 0)
                            xValsOthersHBC[x1] = (1 - (floatX1 - x1));
                        else
                        {
                            x1 = 0;
                            bEdgeCross = true;
                        }

                        if (x2 < m_iWidth)
                            xValsOthersHBC[x2] = (floatX2 - x2);
                        else
                        {
                            x2 = m_iWidth - 1;
                            bEdgeCross = true;
                        }

                        var iBlue = 0f;
                        var iGreen = 0f;
                        var iRed = 0f;
                        var iMask = 0f;

                        if (!bEdgeCross)
                        {
                            for (var n = y1; n <= y2; n++)
                            {
                                for (var u = x1; u <= x2; u++)
                                {
                                    var total = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    // Four bytes per source pixel, the fourth being alpha.
                                    var colorLocation = offset + (u * 4);

                                    iBlue += aIn[colorLocation] * total;
                                    iGreen += aIn[colorLocation + 1] * total;
                                    iRed += aIn[colorLocation + 2] * total;
                                    iMask += aIn[colorLocation + 3] * total;
                                }

                                offset += m_iStride;
                            }

                            // Averaged source alpha, truncated to a byte.
                            int aTemp = (byte)(iMask * totalValue);

                            // With a fill opacity of zero nothing is written for this sample.
                            if (fillOpacity != 0)
                            {
                                // At full opacity the alpha is placed in bits 8 to 15, and the
                                // packing below multiplies by 256 twice more, landing it in the
                                // top byte. Alpha 200 with red 10 first becomes 0xC80A, and the
                                // two later shifts append the green and blue bytes.
                                if (fillOpacity == 255)
                                    aTemp *= 256;
                                else
                                {
                                    aTemp = (byte)(iMask * totalValue);

                                    // Fully transparent pixels are skipped once the edge cells
                                    // of this box are reset.
                                    if (aTemp == 0)
                                    {
                                        xValsOthersHBC[x1] = 1;
                                        xValsOthersHBC[x2] = 1;
                                        yValsOthersHBC[y1] = 1;
                                        yValsOthersHBC[y2] = 1;
                                        continue;
                                    }
                                    else if (aTemp == 255)
                                        aTemp = fillOpacity * 256;
                                    else
                                        aTemp = (aTemp * fillOpacity) & 0xFF00;
                                }

                                switch (colorType)
                                {
                                    case ColorType.Simple:
                                        // Simple output requires opacity 255, so 0xFF00 means a
                                        // fully opaque averaged pixel, which is written directly.
                                        // Partial source alpha still goes through ProcessColor.
                                        if (aTemp == 0xFF00)
                                            pC[x] = unchecked((int)0xFF000000) | ((((Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue));
                                        else
                                            pC[x] = APDFGraphics.ProcessColor(pC[x], (((aTemp | (Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue)), oMode);
                                        break;

                                    case ColorType.Mid:
                                        pC[x] = APDFGraphics.ProcessColor(pC[x], (((aTemp | (Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue)), oMode);

                                        break;

                                    case ColorType.Full:
                                        // Full passes the mask byte and pDimValue as well.
                                        pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, (((aTemp | (Int32)(iRed * totalValue)) * 256 | (Int32)(iGreen * totalValue)) * 256 | (Int32)(iBlue * totalValue)), oMode, pDimValue);

                                        break;
                                }

                                // Edge cells are restored for the next sample.
                                xValsOthersHBC[x1] = 1;
                                xValsOthersHBC[x2] = 1;
                                yValsOthersHBC[y1] = 1;
                                yValsOthersHBC[y2] = 1;
                            }
                        }
                        else
                        {
                            // Covered weight of the clamped box, used as the divisor.
                            var total = 0f;
                            bEdgeCross = false;

                            for (var n = y1; n <= y2; n++)
                            {
                                for (var u = x1; u <= x2; u++)
                                {
                                    var weight = (xValsOthersHBC[u] * yValsOthersHBC[n]);

                                    total += weight;

                                    var colorLocation = offset + (u * 4);

                                    iBlue += aIn[colorLocation] * weight;
                                    iGreen += aIn[colorLocation + 1] * weight;
                                    iRed += aIn[colorLocation + 2] * weight;
                                    iMask += aIn[colorLocation + 3] * weight;
                                }

                                offset += m_iStride;
                            }

                            int aTemp = (byte)(iMask / total);

                            if (fillOpacity != 0)
                            {
                                // Same alpha placement as the unclamped path; shifting left by 8
                                // equals multiplying by 256.
                                if (fillOpacity == 255)
                                    aTemp = ((byte)(iMask / total)) << 8;
                                else
                                {
                                    aTemp = (byte)((Int32)(iMask / total));

                                    // The continue jumps past the reset at the end of this block,
                                    // so the cells are restored here first.
                                    if (aTemp == 0)
                                    {
                                        xValsOthersHBC[x1] = 1;
                                        xValsOthersHBC[x2] = 1;
                                        yValsOthersHBC[y1] = 1;
                                        yValsOthersHBC[y2] = 1;
                                        continue;
                                    }
                                    else if (aTemp == 255)
                                        aTemp = fillOpacity << 8;
                                    else
                                        aTemp = (aTemp * fillOpacity) & 0xFF00;
                                }

                                switch (colorType)
                                {
                                    case ColorType.Simple:
                                        if (aTemp == 0xFF00)
                                            pC[x] = unchecked((int)0xFF000000) | ((((Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total));
                                        else
                                            pC[x] = APDFGraphics.ProcessColor(pC[x], (((aTemp | (Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total)), oMode);
                                        break;

                                    case ColorType.Mid:
                                        pC[x] = APDFGraphics.ProcessColor(pC[x], (((aTemp | (Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total)), oMode);

                                        break;

                                    case ColorType.Full:
                                        pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, (((aTemp | (Int32)(iRed / total)) * 256 | (Int32)(iGreen / total)) * 256 | (Int32)(iBlue / total)), oMode, pDimValue);

                                        break;
                                }

                                xValsOthersHBC[x1] = 1;
                                xValsOthersHBC[x2] = 1;
                                yValsOthersHBC[y1] = 1;
                                yValsOthersHBC[y2] = 1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-bit source without a matrix. Destination pixels step through the source xScale
        /// by yScale source pixels at a time, and the coverage-weighted count of set bits under
        /// each box picks an entry of m_oAlaisPalette.
        /// </summary>
        unsafe protected void Loop0_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity / Byte.MaxValue < 1 ? pPDFGraphics.FillOpacity : Byte.MaxValue;

            byte[] oMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum oMode = pPDFGraphics.BlendMode;
            Int32 bgWidth = pPDFGraphics.BackgroundRectangle.Width;

            Int32 offset;
            Int32 offset1;

            ColorType colorType = ColorType.Simple;

            if (oMask != null)
                colorType = ColorType.Full;
            else if (fillOpacity != 255 || oMode != GraphicsUtil.BlendModeEnum.Clear || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            // Steps below one are raised to one, so each box spans at least one source pixel in
            // each direction.
            float yStep = yScale < 1 ? 1 : yScale;
            float xStep = xScale < 1 ? 1 : xScale;

            // Scaling by 100 over the box area makes a box whose whole area is set bits map to
            // index 100, and an empty box to index 0. With steps of 2 by 2, totalValue is 25, and
            // four set bits at full weight give index 100.
            float totalValue = 100.0f / (xStep * yStep);

            // For each destination column these hold the first and last source column of its span
            // and the coverage of those two end columns, computed once and reused for every row.
            int[] xFirst = new Int32[width];
            int[] xSecond = new Int32[width];
            float[] m1 = new float[width];
            float[] m2 = new float[width];
            float[] yValsOthersHBC = new Single[m_iHeight + 1];
            float[] xValsOthersHBC = new Single[m_iWidth + 1];

            for (int oo = m_iHeight; oo >= 0; oo--)
                yValsOthersHBC[oo] = 1;

            for (Int32 oo = m_iWidth; oo >= 0; oo--)
                xValsOthersHBC[oo] = 1;

            float offsetXScalar = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                var xEnd = offsetXScalar + xStep;

                // Each span starts where the previous one ended, advancing by xStep from offsetX *
                // xScale. Example: a start of 3.5 with step 2 gives columns 3 to 5, with end
                // weights 0.5 and 0.5.
                var first = (int)(offsetXScalar);
                var second = (int)(xEnd);

                m1[x] = 1 - (offsetXScalar - first);

                // A span running past the last column is pinned to m_iWidth - 1, which then counts
                // with full weight.
                if (second >= m_iWidth)
                {
                    m2[x] = 1;
                    second = m_iWidth - 1;
                }
                else
                    m2[x] = xEnd - second;

                xFirst[x] = first;
                xSecond[x] = second;

                offsetXScalar = xEnd;
            }

            // Rows start at offsetY itself and advance by yStep per destination row.
            float offsetYScalar = offsetY;

            byte[] aIn = m_oData;

            for (var y = 0; y < height; y++)
            {
                offset1 = ((int)pBmpRect.Y + y) * bgWidth + (int)pBmpRect.X;

                int* pC = (int*)((byte*)bmpData.Scan0.ToPointer() + (y * stride));

                var offsetYEnd = offsetYScalar + yStep;

                int firstY = (int)(offsetYScalar);
                int secondY = (int)(offsetYEnd);

                // A span starting at or beyond the last row writes no weight. Once secondY is
                // pinned to m_iHeight - 1, the row loop below runs zero times and colorTotal stays
                // 0.
                if (firstY < m_iHeight)
                    yValsOthersHBC[firstY] = 1 - (offsetYScalar - firstY);

                if (secondY >= m_iHeight)
                    secondY = m_iHeight - 1;
                else
                    yValsOthersHBC[secondY] = offsetYEnd - secondY;

                offsetYScalar = offsetYEnd;

                int yOffsetTempData = firstY * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    var u = xFirst[x];
                    var v = xSecond[x];

                    // Only the end cells of each span are written, and weights are never reset.
                    // Spans follow one another sharing at most an end cell, so every end cell is
                    // written again by the pixel that next reads it. Row weights work the same way
                    // from one destination row to the next.
                    if (u < m_iWidth)
                        xValsOthersHBC[u] = m1[x];
                    xValsOthersHBC[v] = m2[x];

                    offset = yOffsetTempData;

                    var colorTotal = 0f;

                    for (int t = firstY; t <= secondY; t++)
                    {
                        for (int n = u; n <= v; n++)
                        {
                            // Bits are packed eight per byte, most significant first: column 10 is
                            // bit 5 (mask 0x20) of byte 1.
                            if ((aIn[offset + (n >> 3)] & (1 << (~n & 0x7))) > 0)
                                colorTotal += (xValsOthersHBC[n] * yValsOthersHBC[t]);
                        }

                        offset += m_iStride;
                    }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The weighted bit count, scaled so a fully set box gives 100, selects
                            // the output colour directly.
                            pC[x] = m_oAlaisPalette[(int)(colorTotal * totalValue)];
                            break;

                        case ColorType.Mid:
                            pC[x] = APDFGraphics.ProcessColor(pC[x], m_oAlaisPalette[(int)(colorTotal * totalValue)], oMode);

                            break;

                        case ColorType.Full:
                            // Full adds the pixel's mask byte and passes -1 as the dim argument.
                            pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, m_oAlaisPalette[(int)(colorTotal * totalValue)], oMode, -1);

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed source, combining the axis-aligned stepping of the 1-bit loop
        /// with the palette tables of the matrix-mapped 8-bit loop.
        /// </summary>
        unsafe protected void Loop0_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity / Byte.MaxValue < 1 ? pPDFGraphics.FillOpacity : Byte.MaxValue;

            byte[] oMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum oMode = pPDFGraphics.BlendMode;
            Int32 bgWidth = pPDFGraphics.BackgroundRectangle.Width;

            Int32 offset;
            Int32 offset1;

            ColorType colorType = ColorType.Simple;

            if (oMask != null)
                colorType = ColorType.Full;
            else if (fillOpacity != 255 || oMode != GraphicsUtil.BlendModeEnum.Clear || m_eTransparencyFlags != MaskType.None)
                colorType = ColorType.Mid;

            float yStep = yScale < 1 ? 1 : yScale;
            float xStep = xScale < 1 ? 1 : xScale;

            // Plain reciprocal of the box area, so the weighted channel sums come out as averages.
            float totalValue = 1.0f / (xStep * yStep);

            int[] xFirst = new Int32[width];
            int[] xSecond = new Int32[width];
            float[] m1 = new float[width];
            float[] m2 = new float[width];
            float[] yValsOthersHBC = new Single[m_iHeight + 1];
            float[] xValsOthersHBC = new Single[m_iWidth + 1];

            for (int oo = m_iHeight; oo >= 0; oo--)
                yValsOthersHBC[oo] = 1;

            for (Int32 oo = m_iWidth; oo >= 0; oo--)
                xValsOthersHBC[oo] = 1;

            float offsetXScalar = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                var xEnd = offsetXScalar + xStep;

                var first = (int)(offsetXScalar);
                var second = (int)(xEnd);

                m1[x] = 1 - (offsetXScalar - first);

                if (second >= m_iWidth)
                {
                    m2[x] = 1;
                    second = m_iWidth - 1;
                }
                else
                    m2[x] = xEnd - second;

                xFirst[x] = first;
                xSecond[x] = second;

                offsetXScalar = xEnd;
            }

            float offsetYScalar = offsetY;

            // The channel tables split each palette entry, keeping every colour channel at its own
            // bit position and alpha as a plain byte. Entries past the palette's length remain
            // zero.
            int[] iValMap = BuildTempPalette(fillOpacity, pDimValue);
            int[] iMaskMap = new Int32[256];
            int[] iRMap = new Int32[256];
            int[] iGMap = new Int32[256];
            int[] iBMap = new Int32[256];

            for (int oo = 0; oo < iValMap.Length; oo++)
            {
                int iVal = iValMap[oo];

                iBMap[oo] = (int)(((uint)iVal & 0xFF) << 0);
                iGMap[oo] = (int)(((uint)iVal & 0xFF00) << 0);
                iRMap[oo] = (int)(((uint)iVal & 0xFF0000) << 0);
                iMaskMap[oo] = (int)(((uint)iVal >> 24) & 0xFF);
            }

            byte[] aIn = m_oData;

            for (var y = 0; y < height; y++)
            {
                offset1 = ((int)pBmpRect.Y + y) * bgWidth + (int)pBmpRect.X;

                int* pC = (int*)((byte*)bmpData.Scan0.ToPointer() + (y * stride));

                var offsetYEnd = offsetYScalar + yStep;

                int firstY = (int)(offsetYScalar);
                int secondY = (int)(offsetYEnd);

                if (firstY < m_iHeight)
                    yValsOthersHBC[firstY] = 1 - (offsetYScalar - firstY);

                if (secondY >= m_iHeight)
                    secondY = m_iHeight - 1;
                else
                    yValsOthersHBC[secondY] = offsetYEnd - secondY;

                offsetYScalar = offsetYEnd;

                int yOffsetTempData = firstY * m_iStride;

                for (int x = 0; x < width; x++)
                {
                    var u = xFirst[x];
                    var v = xSecond[x];

                    if (u < m_iWidth)
                        xValsOthersHBC[u] = m1[x];
                    xValsOthersHBC[v] = m2[x];

                    offset = yOffsetTempData;

                    var iBlue = 0f;
                    var iGreen = 0f;
                    var iRed = 0f;
                    var iMask = 0f;

                    for (int t = firstY; t <= secondY; t++)
                    {
                        for (int n = u; n <= v; n++)
                        {
                            // Coverage weight of this source pixel, the product of its column and
                            // row fractions.
                            var total = (xValsOthersHBC[n] * yValsOthersHBC[t]);

                            iBlue += iBMap[aIn[offset + n]] * total;
                            iGreen += iGMap[aIn[offset + n]] * total;
                            iRed += iRMap[aIn[offset + n]] * total;

                            // Alpha is summed only for outputs that carry it.
                            if (colorType != ColorType.Simple)
                                iMask += iMaskMap[aIn[offset + n]] * total;
                        }

                        offset += m_iStride;
                    }

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Opaque output: each averaged channel is masked to its bit position
                            // and alpha is set to 0xFF.
                            pC[x] = unchecked((int)0xFF000000) | (((int)(iRed * totalValue)) & 0xFF0000) | (((int)(iGreen * totalValue)) & 0xFF00) | (((int)(iBlue * totalValue)) & 0xFF);
                            break;

                        case ColorType.Mid:
                            // The averaged alpha goes to the top byte before ProcessColor blends
                            // the result with the existing pixel.
                            pC[x] = APDFGraphics.ProcessColor(pC[x], (Int32)((iMask * totalValue)) << 24 | (Int32)((iRed * totalValue)) & 0xFF0000 | (Int32)((iGreen * totalValue)) & 0xFF00 | (Int32)((iBlue * totalValue)) & 0xFF, oMode);

                            break;

                        case ColorType.Full:
                            // Full also passes the mask byte, with -1 for dimming since pDimValue
                            // already went to BuildTempPalette.
                            pC[x] = APDFGraphics.ProcessColor(pC[x], oMask != null ? oMask[offset1 + x] : (byte)255, (Int32)((iMask * totalValue)) << 24 | (Int32)((iRed * totalValue)) & 0xFF0000 | (Int32)((iGreen * totalValue)) & 0xFF00 | (Int32)((iBlue * totalValue)) & 0xFF, oMode, -1);

                            break;
                    }
                }
            }
        }
    }
}
