/*
 * Resamples a source image held in m_oData into a locked 32-bit output bitmap, averaging every
 * source pixel under each output pixel with fractional weights at the window edges. The Loop0_*
 * methods handle an axis-aligned scale for 1-bit, 8-bit indexed, 24-bit and 32-bit sources: they
 * compute each output column's source span and edge weights once, then walk the output rows.
 * LoopOther_32Bit_HBC instead maps each output pixel through the matrix cm and builds a window
 * around the mapped point. Each method picks one of three write paths: a direct store,
 * ProcessColor with the blend mode, or ProcessColor with a soft-mask byte and the dim value. The
 * weight arrays xArr and yArr hold 1 at every index except the two edge entries of the window
 * being summed.
 */
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using DradeZa.PDFContent.GraphicsObject.XObject;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Methods

        /// <summary>
        /// Draws a four-byte-per-pixel source through the matrix cm. Each output pixel at (offsetX
        /// + x, offsetY + y) is mapped into image space, and the source pixels in a window around
        /// that point are averaged. The window size comes from how many source pixels span the
        /// edges pPoints[0]-pPoints[1] and pPoints[0]-pPoints[2]. pBmpRect places the output inside
        /// the background so the soft-mask byte for each pixel can be found.
        /// </summary>
        protected unsafe void LoopOther_32Bit_HBC(APDFGraphics pPDFGraphics,
                                                BBRectangle pBmpRect, BitmapData bmpData, int stride,
                                                float[] cm, BBRectangle imageRect,
                                                float offsetX, float offsetY,
                                                int width, int height,
                                                BBPointF[] pPoints, int pDimValue)
        {
            int colorOpacity  = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is applied only when the image's own transparency
            // flag is not SMask.
            var alphaMap      = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode     = pPDFGraphics.BlendMode;
            // Row length of the soft-mask byte array, which holds one byte per background pixel.
            var bgRectWidth   = pPDFGraphics.BackgroundRectangle.Width;
            float lineLen1    = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
            float lineLen2    = GraphicUtil.LineLength(pPoints[0], pPoints[2]);
            int temp;
            var useColor      = ColorType.Simple;

            // Full is needed whenever a dim value other than -1 or a soft mask must reach
            // ProcessColor. Mid is used when the opacity or blend mode changes the mix. Otherwise
            // Simple can store opaque pixels directly.
            if (pDimValue != -1 || alphaMap != null)
                useColor = ColorType.Full;
            else if (colorOpacity != 255 || blendMode != 0)
                useColor = ColorType.Mid;

            // Source pixels covered by one output unit along each edge. Example: a 200-pixel-wide
            // image drawn over an edge of length 50 gives 4, so each output pixel averages a
            // 4-pixel-wide strip. invLen is 1 over the window's full area.
            var xRadius = m_iWidth / lineLen1;
            var yRadius = m_iHeight / lineLen2;
            var invLen  = 1.0f / (yRadius * xRadius);

            // Halved to give the window's reach on each side of the mapped point.
            yRadius = yRadius / 2;
            xRadius = xRadius / 2;

            // Every entry stays 1 except the two edge entries written for the current window,
            // which are set back to 1 after each sample.
            var yArr = new float[m_iHeight + 2];
            var xArr = new float[m_iWidth + 2];

            for (var x = m_iHeight; x >= 0; x--)
                yArr[x] = 1;
            for (var x = m_iWidth; x >= 0; x--)
                xArr[x] = 1;

            var clipped = false;

            // Matrix entries in PDF order a b c d e f: image x = a*x + c*y + e and image y = b*x +
            // d*y + f.
            float m0 = cm[0], m1 = cm[1], m2 = cm[2], m3 = cm[3], m4 = cm[4], m5 = cm[5];

            for (var y = height - 1; y >= 0; y--)
            {
                // Index of this output row's first pixel in the soft-mask array.
                temp = (pBmpRect.Y + y) * bgRectWidth + pBmpRect.X;

                // Row pointer into the locked bitmap; each row is written as width 32-bit values,
                // so the bitmap must be a 32-bit format at least that wide.
                var outPix = (int*) ((byte*) bmpData.Scan0 + y*stride);

                var srcY = offsetY + y;
                // Starts one short and is incremented at the top of the loop, so the continue
                // statements below still advance it.
                var srcX = offsetX - 1;
                // The y terms of the matrix are constant along a row, so they are computed once
                // per row.
                var rowX = m2 * srcY + m4;
                var rowY = m3 * srcY + m5;

                for (var x = 0; x < width; x++)
                {
                    srcX += 1;

                    var imgX = m0 * srcX + rowX;
                    var imgY = m1 * srcX + rowY;

                    // Output pixels whose mapped point falls outside the source are left
                    // untouched.
                    if (!(imgX >= 0 && imgY >= 0 && imgX < m_iWidth && imgY < m_iHeight))
                        continue;

                    // Example with a half-height of 2 and imgY 10.3: lowY 8.3 and highY 12.3 give
                    // rows 8 to 12, weighted 0.7 on row 8, 0.3 on row 12 and 1 between, which sums
                    // to the full 4.
                    var lowY  = imgY - yRadius;
                    var highY = imgY + yRadius;
                    var yStart = (int) lowY;
                    var yEnd   = (int) highY;

                    // A start of 0 also counts as clipped. Its weight stays 1 and the sums are
                    // divided by the weights actually added.
                    if (yStart > 0)
                    {
                        yArr[yStart] = 1 - (lowY - yStart);
                    }
                    else
                    {
                        yStart = 0;
                        clipped = true;
                    }

                    // A window past the last row is cut back to that row, which also forces the
                    // weight-sum division.
                    if (yEnd < m_iHeight)
                    {
                        yArr[yEnd] = highY - yEnd;
                    }
                    else
                    {
                        yEnd = m_iHeight - 1;
                        clipped = true;
                    }

                    // Byte offset of the window's first source row; it advances by m_iStride after
                    // each row.
                    var tempPos = yStart * m_iStride;

                    var lowX  = imgX - xRadius;
                    var highX = imgX + xRadius;
                    var xStart = (int) lowX;
                    var xEnd   = (int) highX;

                    if (xStart > 0)
                    {
                        xArr[xStart] = 1 - (lowX - xStart);
                    }
                    else
                    {
                        xStart = 0;
                        clipped = true;
                    }

                    if (xEnd < m_iWidth)
                    {
                        xArr[xEnd] = highX - xEnd;
                    }
                    else
                    {
                        xEnd = m_iWidth - 1;
                        clipped = true;
                    }

                    // Near the image edge the sample window is cut, so normalize by the weights actually used.
                    var normalize = clipped;
                    clipped = false;

                    // Weighted sums of the four bytes of each source pixel, plus the total weight,
                    // which is needed only when the window was cut.
                    float tempY3 = 0, tempY4 = 0, tempY5 = 0, tempYawy = 0, weightSum = 0;

                    for (var j = yStart; j <= yEnd; j++)
                    {
                        for (var i = xStart; i <= xEnd; i++)
                        {
                            var t3 = xArr[i] * yArr[j];
                            // Each source pixel has four bytes, so column i starts at i*4 within
                            // the row.
                            var t4 = tempPos + (i << 2);

                            weightSum += t3;
                            tempY3 += m_oData[t4 + 0] * t3;
                            tempY4 += m_oData[t4 + 1] * t3;
                            tempY5 += m_oData[t4 + 2] * t3;
                            tempYawy += m_oData[t4 + 3] * t3;
                        }
                        tempPos += m_iStride;
                    }

                    // The edge weights must be restored before either continue below. Otherwise a
                    // later window would read the stale values as interior weights.
                    xArr[xStart] = 1;
                    xArr[xEnd] = 1;
                    yArr[yStart] = 1;
                    yArr[yEnd] = 1;

                    // With zero fill opacity nothing is drawn, but the weights above have already
                    // been restored.
                    if (colorOpacity == 0)
                        continue;

                    int alpha, red, green, blue;

                    if (normalize)
                    {
                        alpha = (byte) (tempYawy / weightSum);
                        red   = (int) (tempY3 / weightSum);
                        green = (int) (tempY4 / weightSum);
                        blue  = (int) (tempY5 / weightSum);
                    }
                    else
                    {
                        // An uncut window's weights sum to its area, so multiplying by invLen
                        // gives the average.
                        alpha = (byte) (tempYawy * invLen);
                        red   = (int) (tempY3 * invLen);
                        green = (int) (tempY4 * invLen);
                        blue  = (int) (tempY5 * invLen);
                    }

                    int temp2;

                    // temp2 holds the output alpha at bits 8 to 15, so the shifts that pack the
                    // color move it to the top byte.
                    if (colorOpacity == 255)
                    {
                        temp2 = alpha << 8;
                    }
                    else
                    {
                        temp2 = alpha;
                        if (temp2 == 0) //Its not visible
                            continue;
                        // Full source alpha takes the opacity exactly. Otherwise the high byte of
                        // the two-byte product is kept in place. Example: alpha 128 with opacity
                        // 128 gives 16384, which is 0x4000, so the alpha is 64.
                        if (temp2 == 255)
                            temp2 = colorOpacity << 8;
                        else
                            temp2 = (temp2 * colorOpacity) & 0xFF00;
                    }

                    // Packs the alpha into bits 24-31 and the averages of source bytes 2, 1 and 0
                    // into bits 16-23, 8-15 and 0-7.
                    var color = ((temp2 | blue) << 8 | green) << 8 | red;

                    switch (useColor)
                    {
                        case ColorType.Simple:
                            // 65280 is 0xFF00, a fully opaque result, which is stored without
                            // blending.
                            if (temp2 == 65280)
                                outPix[x] = unchecked((int)0xFF000000) | ((blue << 8) | green) << 8 | red;
                            else
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x], color, blendMode);
                            break;
                        case ColorType.Mid:
                            outPix[x] = APDFGraphics.ProcessColor(outPix[x], color, blendMode);
                            break;
                        case ColorType.Full:
                            // Without a soft mask a constant 255 is passed as the mask byte.
                            outPix[x] = APDFGraphics.ProcessColor(outPix[x],
                                                                alphaMap != null ? alphaMap[temp + x] : (byte)255,
                                                                color, blendMode, pDimValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1-bit source scaled along the axes. Each output pixel covers xScaleL by yScaleL
        /// source pixels, and the weights of the covered set bits are summed. The resulting
        /// coverage selects a packed color from jt. Column spans are computed once, and the rows
        /// advance by yScaleL from offsetY.
        /// </summary>
        protected unsafe void Loop0_1Bit_HBC(APDFGraphics pPDFGraphics,
                                            BBRectangle pBmpRect, BitmapData bmpData, int stride,
                                            int pDimValue,
                                            float xScale, float yScale,
                                            int offsetX, int offsetY,
                                            int width, int height)
        {
            var colorOpacity  = (byte)pPDFGraphics.FillOpacity;
            var alphaMap      = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode     = pPDFGraphics.BlendMode;
            var bgRectWidth   = pPDFGraphics.BackgroundRectangle.Width;
            int temp;
            var useColor      = ColorType.Simple;

            // Unlike the 32-bit paths, the dim value does not select Full here, and -1 is passed
            // to ProcessColor. Any transparency flag forces Mid.
            if (alphaMap != null)
                useColor = ColorType.Full;
            else if (colorOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
                useColor = ColorType.Mid;

            // Scales below 1 are raised to 1, so each output pixel covers at least one source
            // pixel.
            var yScaleL = yScale < 1 ? 1.0f : yScale;
            var xScaleL = xScale < 1 ? 1.0f : xScale;
            // Multiplied by 100 so the coverage fraction becomes a jt index. A window with every
            // bit set and weights summing to the area gives index 100.
            var invLen  = 100.0f / (xScaleL * yScaleL); 

            // For each output column: its first and last source columns and their partial weights,
            // which are the same for every row.
            var tempXlowArr   = new int[width];
            var tempXhighArr  = new int[width];
            var tempXlowArr2  = new float[width];
            var tempXhighArr2 = new float[width];

            var yArr0 = new float[m_iHeight + 1];
            var xArr  = new float[m_iWidth + 1];

            for (var x = m_iHeight; x >= 0; x--)
                yArr0[x] = 1;
            for (var x = m_iWidth; x >= 0; x--)
                xArr[x] = 1;
                
            // Horizontal start in source columns; each column then advances it by xScaleL.
            var start = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                // Example with xScaleL 2.5 and start 1.3: the span ends at 3.8, covering columns 1
                // to 3 with weights 0.7, 1 and 0.8, which sum to 2.5.
                var tempX = start + xScaleL;

                var ti = (int) start;
                var tj = (int) tempX;

                tempXhighArr2[x] = 1 - (start - ti);

                // A span past the last column is cut to that column, and the column gets full
                // weight.
                if (tj >= m_iWidth)
                {
                    tempXlowArr2[x] = 1;
                    tj = m_iWidth - 1;
                }
                else
                {
                    tempXlowArr2[x] = tempX - tj;
                }

                tempXlowArr[x] = ti;
                tempXhighArr[x] = tj;

                // The next span starts where this one ended, so its first column equals this
                // span's last column unless that one was cut.
                start = tempX;
            }

            // Vertical position in source rows, advanced by yScaleL for each output row.
            float offset = offsetY;

            for (var y = 0; y < height; y++)
            {
                temp = (pBmpRect.Y + y) * bgRectWidth + pBmpRect.X;

                var outPix = (int*) ((byte*) bmpData.Scan0 + y*stride);

                var tempY = offset + yScaleL;

                var yyy    = (int) offset;
                var yLow  = (int) tempY;

                // Edge weights for the window's first and last source rows. The next output row
                // starts on this row's last source row and overwrites that entry, so the interior
                // entries stay 1.
                if (yyy < m_iHeight)
                    yArr0[yyy] = 1 - (offset - yyy);

                // Clamped to the last source row. If yyy is already past it, the row loop below
                // runs zero times and only the empty coverage is written.
                if (yLow >= m_iHeight)
                    yLow = m_iHeight - 1;
                else
                    yArr0[yLow] = tempY - yLow;

                offset = tempY;

                // Byte offset of the window's first source row.
                long buffa = yyy*m_iStride;

                for (var x = 0; x < width; x++)
                {
                    var iStart = tempXlowArr[x];
                    var iEnd = tempXhighArr[x];

                    // Spans advance strictly rightward along a row and repeat on every row.
                    // Writing only the two edge entries therefore leaves every interior entry at 1
                    // without a reset.
                    xArr[iStart] = tempXhighArr2[x];
                    xArr[iEnd] = tempXlowArr2[x];

                    var tempPos = buffa;
                    var tempY3  = 0.0f;

                    for (var j = yyy; j <= yLow; j++)
                    {
                        for (var i = iStart; i <= iEnd; i++)
                        {
                            // Bits are packed most significant first, so pixel i is bit 7 - i%8 of
                            // byte i/8. For example, i = 10 tests mask 0x20 in byte 1.
                            if ( (m_oData[tempPos + (i >> 3)] & (1 << (~i & 7))) > 0 )
                            {
                               tempY3 += xArr[i]*yArr0[j];
                            }
                        }
                        tempPos += m_iStride;
                    }

                    switch ( useColor )
                    {
                        case ColorType.Simple:
                                // The coverage index picks an already packed color from jt, so no
                                // channel math is done here.
                                outPix[x] = jt[ (int)(tempY3 * invLen) ];
                            break;
                        case ColorType.Mid:
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x], jt[(int)(tempY3 * invLen)], blendMode);
                            break;
                        case ColorType.Full:
                                outPix[x] = APDFGraphics.ProcessColor( outPix[x],
                                                                    alphaMap != null ? alphaMap[temp + x] : (byte)255,
                                                                    jt[ (int)(tempY3 * invLen) ], 
                                                                    blendMode, -1 );
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws an 8-bit indexed source scaled along the axes, using the same span scheme as the
        /// 1-bit loop. Each source byte is looked up in a palette from BuildTempPalette, which
        /// receives the fill opacity and dim value, and the looked-up colors are averaged with the
        /// edge weights.
        /// </summary>
        protected unsafe void Loop0_8Bit_HBC(APDFGraphics pPDFGraphics,
                                            BBRectangle pBmpRect, BitmapData bmpData, int stride,
                                            int pDimValue,
                                            float xScale, float yScale,
                                            int offsetX, int offsetY,
                                            int width, int height)
        {
            var colorOpacity  = (byte)pPDFGraphics.FillOpacity;
            var alphaMap      = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode     = pPDFGraphics.BlendMode;
            var bgRectWidth   = pPDFGraphics.BackgroundRectangle.Width;
            int  temp;
            var useColor      = ColorType.Simple;

            // The dim value goes to BuildTempPalette instead, so it does not select Full, and -1
            // is passed to ProcessColor.
            if (alphaMap != null)
                useColor = ColorType.Full;
            else if (colorOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
                useColor = ColorType.Mid;

            var yScaleL = yScale < 1 ? 1.0f : yScale;
            var xScaleL = xScale < 1 ? 1.0f : xScale;
            // The area of one output pixel's window in source pixels; multiplying a weighted sum
            // by this gives the average.
            var invLen  = 1.0f / (xScaleL * yScaleL); 

            var tempXlowArr   = new int[width];
            var tempXhighArr  = new int[width];
            var tempXlowArr2  = new float[width];
            var tempXhighArr2 = new float[width];

            var yArr0 = new float[m_iHeight + 1];
            var xArr  = new float[m_iWidth + 1];

            for (var x = m_iHeight; x >= 0; x--)
                yArr0[x] = 1;
            for (var x = m_iWidth; x >= 0; x--)
                xArr[x] = 1;

            var start2 = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                var tempX = start2 + xScaleL;

                var ti = (int) start2;
                var tj = (int) tempX;

                tempXhighArr2[x] = 1 - (start2 - ti);

                if (tj >= m_iWidth)
                {
                    tempXlowArr2[x] = 1;
                    tj = m_iWidth - 1;
                }
                else
                {
                    tempXlowArr2[x] = tempX - tj;
                }

                tempXlowArr[x] = ti;
                tempXhighArr[x] = tj;

                start2 = tempX;
            }

            float offset = offsetY;

            // One packed 32-bit color per index; its top byte is read below as alpha.
            var lut = BuildTempPalette(colorOpacity, pDimValue);

            var rB = new int[256];
            var gB = new int[256];
            var bB = new int[256];
            var aB = new int[256];

            // Red, green and blue are split out but kept at their bit position. Their weighted sums
            // then land in place, and a mask after scaling is enough to repack them. Alpha is kept
            // as a plain byte and shifted back into the top byte.
            for (var i = 0; i < lut.Length; i++)
            {
                rB[i] = (lut[i]) & 0xFF;
                // Example: a green of 0xAB is held as 0xAB00. Averaging 0xAB00 and 0xAC00 with
                // equal weights gives 0xAB80, which the mask 0xFF00 turns back into 0xAB00.
                gB[i] = (lut[i]) & 0xFF00;
                bB[i] = (lut[i]) & 0xFF0000;
                aB[i] = (lut[i] >> 24) & 0xFF;
            }

            for (var y = 0; y < height; y++)
            {

                // Soft-mask row start for this output row, as in the other loops.
                temp = (pBmpRect.Y + y) * bgRectWidth + pBmpRect.X;

                var outPix = (int*)(((byte*)(bmpData.Scan0)) + y * stride);

                var tempY = offset + yScaleL;

                var yyy    = (int) offset;
                var yLow  = (int) tempY;

                // Same row edge weights as in the 1-bit loop; the next row overwrites the shared
                // entry.
                if (yyy < m_iHeight)
                    yArr0[yyy] = (1 - (offset - yyy));

                if (yLow >= m_iHeight)
                    yLow = m_iHeight - 1;
                else
                    yArr0[yLow] = tempY - yLow;

                offset = tempY;

                var buffa = yyy * m_iStride;

                for (var x = 0; x < width; x++)
                {
                    var iStart = tempXlowArr[x];
                    var iEnd = tempXhighArr[x];

                    // Same column edge writes as in the 1-bit loop, so no reset is needed after
                    // summing.
                    xArr[iStart] = tempXhighArr2[x];
                    xArr[iEnd] = tempXlowArr2[x];

                    var tempPos = buffa;

                    float tempY3 = 0, tempY4 = 0, tempY5 = 0;
                    float tempYawy = 0;

                    for (var j = yyy; j <= yLow; j++)
                    {
                        for (var i = iStart; i <= iEnd; i++)
                        {
                            var temp3 = xArr[i] * yArr0[j];
                            tempY3 += rB[m_oData[tempPos + i]] * temp3;
                            tempY4 += gB[m_oData[tempPos + i]] * temp3;
                            tempY5 += bB[m_oData[tempPos + i]] * temp3;

                            // Alpha is summed only when it is used. The Simple path writes an
                            // opaque 0xFF alpha.
                            if (useColor != ColorType.Simple)
                                tempYawy += aB[m_oData[tempPos + i]] * temp3;
                        }
                        tempPos += m_iStride;
                    }

                    switch ( useColor )
                    {
                        case ColorType.Simple:
                            outPix[x] = unchecked((int)0xFF000000) | (((int)(tempY5 * invLen) & 0xFF0000) | ((int)(tempY4 * invLen) & 0xFF00) | ((int)(tempY3 * invLen) & 0xFF));
                            break;
                        case ColorType.Mid:
                            // Alpha is the weighted average of the palette's top bytes, shifted
                            // back into bits 24-31.
                            outPix[x] = APDFGraphics.ProcessColor(outPix[x], (((int)(tempYawy * invLen) << 24) |
                                                                            ((int)(tempY5 * invLen) & 0xFF0000) |
                                                                                ((int)(tempY4 * invLen) & 0xFF00) |
                                                                                    ((int)(tempY3 * invLen) & 0xFF)), blendMode);
                            break;
                        case ColorType.Full:
                            outPix[x] = APDFGraphics.ProcessColor(outPix[x],  alphaMap != null ? alphaMap[temp + x] : (byte)255,
                                        (((int)(tempYawy * invLen) << 24) | ((int)(tempY5 * invLen) & 0xFF0000) | ((int)(tempY4 * invLen) & 0xFF00) | ((int)(tempY3 * invLen) & 0xFF)), blendMode, -1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a three-byte-per-pixel source scaled along the axes with the same span scheme. The
        /// source has no per-pixel alpha, so the fill opacity becomes the alpha of every pixel
        /// written.
        /// </summary>
        protected unsafe void Loop0_24Bit_HBC(APDFGraphics pPDFGraphics,
                                                BBRectangle pBmpRect, BitmapData bmpData, int stride,
                                                int pDimValue,
                                                float xScale, float yScale,
                                                int offsetX, int offsetY,
                                                int width, int height)
        {
            int colorOpacity  = pPDFGraphics.FillOpacity;
            var alphaMap      = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode     = pPDFGraphics.BlendMode;
            var bgRectWidth   = pPDFGraphics.BackgroundRectangle.Width;
            int temp;
            var useColor      = ColorType.Simple;

            // Any transparency flag forces at least Mid here, as in the 1-bit and 8-bit loops.
            if (pDimValue != -1 || alphaMap != null)
                useColor = ColorType.Full;
            else if (colorOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0)
                useColor = ColorType.Mid;

            // Moved to the top byte once, so each packed color just ORs it in. With opacity 255
            // this is an opaque 0xFF alpha.
            colorOpacity = colorOpacity << 24;

            var yScaleL    = yScale < 1 ? 1.0f : yScale;
            var xScaleL    = xScale < 1 ? 1.0f : xScale;
            var invLen = 1.0f / (xScaleL * yScaleL); 

            var tempXlowArr   = new int[width];
            var tempXhighArr  = new int[width];
            var tempXlowArr2  = new float[width];
            var tempXhighArr2 = new float[width];

            var yArr0 = new float[m_iHeight + 1];
            var xArr  = new float[m_iWidth + 1];

            for (var x = m_iHeight; x >= 0; x--)
                yArr0[x] = 1;
            for (var x = m_iWidth; x >= 0; x--)
                xArr[x] = 1;

            var start2 = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                var tempX = start2 + xScaleL;

                var ti = (int) start2;
                var tj = (int) tempX;

                tempXhighArr2[x] = 1 - (start2 - ti);

                if (tj >= m_iWidth)
                {
                    tempXlowArr2[x] = 1;
                    tj = m_iWidth - 1;
                }
                else
                {
                    tempXlowArr2[x] = tempX - tj;
                }

                tempXlowArr[x] = ti;
                tempXhighArr[x] = tj;

                start2 = tempX;
            }

            float offset = offsetY;

            for (var y = 0; y < height; y++)
            {

                temp = (pBmpRect.Y + y) * bgRectWidth + pBmpRect.X;

                var outPix = (int*) ((byte*) bmpData.Scan0 + y*stride);

                var tempY = offset + yScaleL;

                // First source row of this output row's window; the window ends at yLow.
                var iy    = (int) offset;
                var yLow  = (int) tempY;

                if (iy < m_iHeight)
                    yArr0[iy] = 1 - (offset - iy);

                if (yLow >= m_iHeight)
                    yLow = m_iHeight - 1;
                else
                    yArr0[yLow] = tempY - yLow;

                offset = tempY;

                var buffa = iy*m_iStride;

                for (var x = 0; x < width; x++)
                {
                    var iStart = tempXlowArr[x];
                    var iEnd = tempXhighArr[x];

                    xArr[iStart] = tempXhighArr2[x];
                    xArr[iEnd] = tempXlowArr2[x];

                    var tempPos = buffa;

                    float tempY3 = 0, tempY4 = 0, tempY5 = 0;

                    for (var j = iy; j <= yLow; j++)
                    {
                        for (var i = iStart; i <= iEnd; i++)
                        {
                            // (i << 1) + i is 3*i, the offset of column i's three bytes within the
                            // row.
                            var t4 = tempPos + ((i << 1) + i);
                            var t3 = xArr[i]*yArr0[j];

                            tempY3 += m_oData[t4 + 0]*t3;
                            tempY4 += m_oData[t4 + 1]*t3;
                            tempY5 += m_oData[t4 + 2]*t3;
                        }
                        tempPos += m_iStride;
                    }

                    switch ( useColor )
                    {
                        case ColorType.Simple:
                                // Averages of bytes 2, 1 and 0 go into bits 16-23, 8-15 and 0-7,
                                // below the opacity byte.
                                outPix[x] = colorOpacity | (((int) (tempY5 * invLen) << 8) + (int) (tempY4 * invLen)) << 8 | (int) (tempY3 * invLen);
                            break;
                        case ColorType.Mid:
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x],
                                        colorOpacity | (((int) (tempY5 * invLen) << 8) + (int) (tempY4 * invLen)) << 8 | (int) (tempY3 * invLen), blendMode);
                            break;
                        case ColorType.Full:
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x],
                                        alphaMap != null ? alphaMap[temp + x] : (byte)255, colorOpacity | (((int)(tempY5 * invLen) << 8) + (int)(tempY4 * invLen)) << 8 | (int)(tempY3 * invLen), blendMode, pDimValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a four-byte-per-pixel source scaled along the axes with the same span scheme. All
        /// four bytes are averaged, and the averaged alpha is combined with the fill opacity.
        /// </summary>
        protected unsafe void Loop0_32Bit_HBC(APDFGraphics pPDFGraphics,
                                            BBRectangle pBmpRect, BitmapData bmpData, int stride,
                                            int pDimValue,
                                            float xScale, float yScale,
                                            int offsetX, int offsetY,
                                            int width, int height)
        {
            int colorOpacity  = pPDFGraphics.FillOpacity;
            var alphaMap      = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode     = pPDFGraphics.BlendMode;
            var bgRectWidth   = pPDFGraphics.BackgroundRectangle.Width;
            int temp;
            var useColor      = ColorType.Simple;

            // Unlike the other Loop0 variants, the transparency flag does not force Mid here.
            if (pDimValue != -1 || alphaMap != null)
                useColor = ColorType.Full;
            else if (colorOpacity != 255 || blendMode != 0)
                useColor = ColorType.Mid;

            var yScaleL = yScale < 1 ? 1.0f : yScale;
            var xScaleL = xScale < 1 ? 1.0f : xScale;
            var invLen  = 1.0f / (xScaleL * yScaleL); 

            var tempXlowArr   = new int[width];
            var tempXhighArr  = new int[width];
            var tempXlowArr2  = new float[width];
            var tempXhighArr2 = new float[width];

            var yArr0 = new float[m_iHeight + 1];
            var xArr  = new float[m_iWidth + 1];

            for (var x = m_iHeight; x >= 0; x--)
                yArr0[x] = 1;
            for (var x = m_iWidth; x >= 0; x--)
                xArr[x] = 1;

            var start2 = offsetX * xScale;

            for (var x = 0; x < width; x++)
            {
                var tempX = start2 + xScaleL;

                var ti = (int) start2;
                var tj = (int) tempX;

                tempXhighArr2[x] = 1 - (start2 - ti);

                if (tj >= m_iWidth)
                {
                    tempXlowArr2[x] = 1;
                    tj = m_iWidth - 1;
                }
                else
                {
                    tempXlowArr2[x] = tempX - tj;
                }

                tempXlowArr[x] = ti;
                tempXhighArr[x] = tj;

                start2 = tempX;
            }

            float offset = offsetY;

            for (var y = 0; y < height; y++)
            {

                temp = (pBmpRect.Y + y) * bgRectWidth + pBmpRect.X;

                var outPix = (int*) ((byte*) bmpData.Scan0 + y*stride);

                var tempY = offset + yScaleL;

                var iy    = (int)offset;
                var yLow  = (int) tempY;

                if (iy < m_iHeight)
                    yArr0[iy] = 1 - (offset - iy);

                if (yLow >= m_iHeight)
                    yLow = m_iHeight - 1;
                else
                    yArr0[yLow] = tempY - yLow;

                offset = tempY;

                // Byte offset of the window's first source row; each pixel's column offset is
                // added inside the loop.
                var buffa = iy * m_iStride;

                for (var x = 0; x < width; x++)
                {
                    var iStart = tempXlowArr[x];
                    var iEnd = tempXhighArr[x];

                    xArr[iStart] = tempXhighArr2[x];
                    xArr[iEnd] = tempXlowArr2[x];

                    var tempPos = buffa;

                    float tempY3 = 0, tempY4 = 0, tempY5 = 0, tempYawy = 0;

                    for (var j = iy; j <= yLow; j++)
                    {
                        for (var i = iStart; i <= iEnd; i++)
                        {
                            // Each source pixel has four bytes, so column i starts at i*4 within
                            // the row.
                            var t4 = tempPos + (i << 2);
                            var t3 = xArr[i] * yArr0[j];

                            tempY3 += m_oData[t4 + 0] * t3;
                            tempY4 += m_oData[t4 + 1] * t3;
                            tempY5 += m_oData[t4 + 2] * t3;
                            tempYawy += m_oData[t4 + 3] * t3;
                        }
                        tempPos += m_iStride;
                    }

                    // Zero fill opacity writes nothing to any pixel.
                    if (colorOpacity != 0)
                    {
                        int temp2;

                        if (colorOpacity == 255)
                        {
                            // Only the alpha is rounded, with +0.5; the color averages below are
                            // truncated.
                            temp2 = ((byte) (tempYawy * invLen + 0.5f)) << 8;
                        }
                        else
                        {
                            temp2 = (byte) (tempYawy * invLen + 0.5f);
                            if (temp2 == 0) //Its not visible
                                continue;
                            // Same mixing as in LoopOther_32Bit_HBC: full alpha takes the opacity
                            // exactly, otherwise the high byte of the product stays in bits 8-15.
                            if (temp2 == 255)
                                temp2 = colorOpacity << 8;
                            else
                                temp2 = (temp2*colorOpacity) & 0xFF00;
                        }

                        switch (useColor)
                        {
                            case ColorType.Simple:
                                // 0xFF00 means a fully opaque result, which is stored directly
                                // with alpha 0xFF.
                                if (temp2 == 65280)
                                {
                                    outPix[x] = unchecked((int)0xFF000000) | (((int) (tempY5 * invLen) << 8) + (int) (tempY4*invLen)) << 8 | (int) (tempY3*invLen);
                                }
                                else
                                {
                                    outPix[x] = APDFGraphics.ProcessColor(outPix[x]
                                            , ((temp2 | (int) (tempY5 * invLen)) << 8 | (int)(tempY4 * invLen)) << 8 | (int)(tempY3 * invLen)
                                            , blendMode);
                                }
                                break;
                            case ColorType.Mid:
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x]
                                        , ((temp2 | (int) (tempY5 * invLen)) << 8 | (int)(tempY4 * invLen)) << 8 | (int)(tempY3 * invLen)
                                        , blendMode);
                                break;
                            case ColorType.Full:
                                // The soft-mask byte for this pixel, or 255 without a mask, goes
                                // to ProcessColor together with the dim value.
                                outPix[x] = APDFGraphics.ProcessColor(outPix[x]
                                        , alphaMap != null ? alphaMap[temp + x] : (byte)255
                                        , ((temp2 | (int) (tempY5 * invLen)) << 8 | (int)(tempY4 * invLen)) << 8 | (int)(tempY3 * invLen)
                                        , blendMode, pDimValue);
                                break;
                        }
                    }
                }
            }
        }
        
        #endregion Methods
    }
}
