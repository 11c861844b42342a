/*
 * Resamples a source image held in m_oData (m_iWidth by m_iHeight pixels, m_iStride bytes per row)
 * into rows of a locked destination bitmap whose pixels are handled as 32-bit ARGB ints. Each
 * destination pixel averages every source pixel under its box, with fractional weights on the box
 * edges. The Loop180Flip methods keep row order but mirror columns; the Loop270 methods swap axes,
 * so destination columns walk source rows and destination rows, taken bottom first, walk source
 * columns. Each method first builds per-column span tables, then for each destination row sets
 * edge weights in shared coverage arrays that the inner sums read, and ends in a switch on
 * ColorType that either stores the result or hands it with the existing pixel to
 * APDFGraphics.ProcessColor.
 */
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Imaging;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Draws the 8-bit source, whose bytes index a palette, with columns mirrored and rows in
        /// order. The box sizes come from xScale and yScale, the first box edges from offsetX and
        /// offsetY, and width and height give the destination size in pixels.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte btAlpha = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is used only when this image's own transparency is
            // not MaskType.SMask; SMaskData may itself be null, and a null mask keeps the method
            // out of the Full path.
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            // Row length of the soft mask: mask bytes are addressed one per destination pixel in
            // the space of BackgroundRectangle.
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            // Simple replaces the destination pixel outright; Mid blends the sample with the
            // existing pixel through ProcessColor; Full also applies one soft-mask byte per pixel.
            // A mask forces Full, and any opacity below 255, a blend mode other than Normal or any
            // transparency flag forces at least Mid.
            ColorType nColorType = ColorType.Simple;
            if (SMask != null)
                nColorType = ColorType.Full;
            else if (btAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                nColorType = ColorType.Mid;

            // destH and destW are the height and width, in source pixels, of the box each
            // destination pixel averages; they never drop below 1, so when enlarging each box
            // still spans one whole source pixel.
            float destH = yScale >= 1 ? yScale : 1; // Invert said height
            float destW = xScale >= 1 ? xScale : 1; // Width of dest
            // fScale turns the weighted sum into an average; e.g. destW = 1.5 and destH = 2 give 1
            // / 3, so a box of uniform value v sums to 3v and averages back to v.
            float fScale = 1f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            // Per destination column: Xt holds the first source column of its span, Xtm1 the last,
            // XtCoverageLast the weight of that first column and XtCoverage the weight of the
            // last.
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // Every source row and column weight starts at 1, so cells inside a span count fully
            // and only the two edge entries are rewritten per span. The extra slot at the end lets
            // an edge index equal to the source size be written before it is clamped.
            float[] coverageCols = new float[m_iWidth + 1];

            float j, k;
            // These temporaries change role between phases; tm1 is a countdown slot in the span
            // pass and a source column in the sums.
            int t1, t2, t, tm1;
            float s1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Throughout all Columns
            {
                // Spans start at -offsetX * xScale in source columns and advance by destW, each
                // one starting where the previous one ended.
                j = -offsetX * xScale;
                // tm1 counts down from width, so the first, leftmost source span is stored for
                // destination column width - 1 and the last for column 0, which mirrors the image.
                // E.g. width = 3, destW = 2, start 0: spans [0,2], [2,4], [4,6] land at slots 2,
                // 1, 0.
                tm1 = width;
                for (int c = 0; c < width; c++)
                {
                    k = j + destW;

                    // The int cast truncates toward zero, which floors the span edges when they
                    // are not negative.
                    t1 = (int)j;
                    t2 = (int)k;

                    // The pre-decrement picks this span's slot before the other tables use tm1.
                    // The first column's weight is the part of it right of j; e.g. j = 2.25 gives
                    // t1 = 2 and weight 0.75.
                    XtCoverageLast[--tm1] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iWidth)
                    {
                        // A span reaching past the last source column is cut to m_iWidth - 1, and
                        // that column then counts fully, so reads stay inside the row.
                        XtCoverage[tm1] = 1.0f;
                        t2 = m_iWidth - 1;
                    }
                    else
                    {
                        // The last column's weight is the part of it left of k; with j = 2.25 and
                        // destW = 1.5, k = 3.75 gives t2 = 3 and weight 0.75, so 0.75 + 0.75 adds
                        // up to destW. A span ending on a whole number gives its end column weight
                        // 0, though that column is still read.
                        XtCoverage[tm1] = k - t2;
                    }

                    // Stored translated locations
                    Xt[tm1] = t1;
                    Xtm1[tm1] = t2;

                    // The next span starts at this one's end, so neighbouring spans share a
                    // boundary column and no part of the source row is skipped.
                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                // Source row boxes start at offsetY, unscaled, and each destination row advances
                // by destH.
                k = offsetY;

                // Pixels Visible
                int[] PalettePixelIndexValues = BuildTempPalette(btAlpha, pDimParams);

                // The palette is split into per-channel tables indexed by the source byte; green
                // and red keep their bit positions so the averages only need masking, not
                // shifting. Indices past PalettePixelIndexValues.Length stay 0.
                int[] AlphaArray = new int[256];
                int[] RedArray = new int[256];
                int[] GreenArray = new int[256];
                int[] BlueArray = new int[256];

                for (int i = 0; i < PalettePixelIndexValues.Length; i++)
                {
                    t = PalettePixelIndexValues[i];
                    // Example: 0x80FF4020 gives blue 0x20, green 0x4000, red 0xFF0000 and alpha
                    // 0x80, kept as 0-255 so that it stays positive.
                    BlueArray[i] = t & 0xff;
                    GreenArray[i] = t & 0xff00;
                    RedArray[i] = t & 0xff0000;
                    AlphaArray[i] = (t >> 24) & 0xff;
                }

                byte[] data = m_oData;

                for (int y = 0; y < height; y++)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + y) * nAlphaStride + pBmpRect.X;
                    // nAlphaIndex is the mask byte for destination point (pBmpRect.X, pBmpRect.Y +
                    // y); ptrNewData is the start of destination row y, found with the stride
                    // argument, and each pixel is read and written as one 32-bit int.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // -----------------------------------------------------------------------------
                    j = k + destH;

                    // minYAxis and maxYAxis are the first and last source rows under the box [k, k
                    // + destH] of this destination row.
                    int minYAxis = (int)k;            // YIntPart: Int Value
                    int maxYAxis = (int)j;            // YIntCovr: Int Value coverage

                    // Row edge weights are set once here and hold for every column of the
                    // destination row. Because k only grows, earlier rows wrote only indices up to
                    // this minYAxis, so rows inside the box still weigh 1. maxYAxis is written
                    // before it is clamped, which the m_iHeight + 1 size allows for.
                    coverageRows[minYAxis] = 1.0f - (k - minYAxis);
                    coverageRows[maxYAxis] = j - maxYAxis;

                    // The clamp, after the weight is stored, keeps the source reads inside the
                    // image.
                    if (maxYAxis >= m_iHeight)
                    {
                        maxYAxis = m_iHeight - 1;
                    }

                    // -----------------------------------------------------------------------------

                    k = j; // Move the next row down one position
                    // -----------------------------------------------------------------------------

                    int iSourceRow = minYAxis * m_iStride;

                    #endregion

                    #region Column Slicing...

                    // Each destination column sums the source rectangle of rows minYAxis..maxYAxis
                    // and columns t1..t2.
                    for (int x = 0; x < width; x++)
                    {
                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[x];
                        t2 = Xtm1[x];
                        // -----------------------------------------------------------------------------

                        coverageCols[t1] = XtCoverageLast[x];
                        // Column edge weights for this destination column go in just before the
                        // sums. x walks the spans from the rightmost leftward, so earlier writes
                        // touched only columns at or right of this span's end, which is rewritten
                        // here, and interior columns still hold 1.
                        coverageCols[t2] = XtCoverage[x];

                        // sourceRow starts at the byte offset of source row minYAxis and moves one
                        // stride per row of the box.
                        int sourceRow = iSourceRow;
                        float sumb0 = 0, sumg0 = 0, sumr0 = 0, sumA = 0;

                        // -----------------------------------------------------------------------------
                        for (t = minYAxis; t <= maxYAxis; t++)
                        {
                            for (tm1 = t1; tm1 <= t2; tm1++)
                            {
                                // Each source pixel adds its palette channels times the product of
                                // its column and row weights.
                                s1 = coverageCols[tm1] * coverageRows[t];
                                sumb0 += BlueArray[data[sourceRow + tm1]] * s1;
                                sumg0 += GreenArray[data[sourceRow + tm1]] * s1;
                                sumr0 += RedArray[data[sourceRow + tm1]] * s1;
                                // Alpha is summed only when nColorType is not the zero value of
                                // ColorType; the Simple branch writes fixed alpha and never reads
                                // sumA.
                                if (nColorType != 0)
                                    sumA += AlphaArray[data[sourceRow + tm1]] * s1;
                            }

                            sourceRow += m_iStride;
                        }

                        switch (nColorType)
                        {
                            case ColorType.Simple:
                                // Masking puts each average back into its own byte and drops the
                                // fraction bits it carries below that byte; alpha is forced to
                                // 0xFF and the existing pixel is replaced.
                                ptrNewData[x] = unchecked((int)0xff000000) | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff;
                                break;
                            case ColorType.Mid:
                                // Mid places the averaged palette alpha in the top byte and lets
                                // ProcessColor combine it with the existing pixel under
                                // nBlendMode.
                                ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], ((int)(sumA * fScale) & 0xff) << 24 | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff, nBlendMode);
                                break;
                            case ColorType.Full:
                                // Full adds the mask byte for this pixel, or 255 without a mask.
                                // pDimParams reaches only BuildTempPalette in this method, and
                                // ProcessColor gets DimParams.None.
                                ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], SMask != null ? SMask[nAlphaIndex + x] : (byte)255, ((int)(sumA * fScale) & 0xff) << 24 | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff, nBlendMode, DimParams.None);
                                break;
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Draws a 24-bit source, three bytes per pixel read as blue, green, red, with columns
        /// mirrored and rows in order exactly as in Loop180Flip_8Bit_HBC.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // nAlpha holds the fill opacity as 0-255 until the colour type is chosen, then moves
            // to the top byte.
            int nAlpha = pPDFGraphics.FillOpacity;
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            ColorType nColorType = ColorType.Simple;
            // Unlike the 8-bit path, a DimParams other than none also forces Full, and pDimParams
            // is passed to ProcessColor in that case.
            if (!pDimParams.IsNone || SMask != null)
                nColorType = ColorType.Full;
            else if (nAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                nColorType = ColorType.Mid;

            // The shift has to come after the comparison with 255 above. 255 << 24 gives
            // 0xFF000000 as a negative int, the opaque alpha the Simple branch stores.
            nAlpha <<= 24;

            float destH = yScale >= 1 ? yScale : 1; // Invert said height
            float destW = xScale >= 1 ? xScale : 1; // Width of dest
            // Box size and averaging factor are derived as in the 8-bit variant; e.g. destW =
            // destH = 2 gives 0.25.
            float fScale = 1f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            // Per destination column: first and last source column of its span and the two edge
            // weights.
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // The +1 slots take an edge index equal to the source size before it is clamped.
            float[] coverageCols = new float[m_iWidth + 1];

            float j, k;
            int t1, t2, t, tm1;
            float s1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Variously in all Columns
            {
                // Spans start at -offsetX * xScale; the countdown through tm1 stores them in
                // reverse, so destination column 0 samples the rightmost span.
                j = -offsetX * xScale;
                tm1 = width;
                for (int c = 0; c < width; c++)
                {
                    k = j + destW;

                    t1 = (int)j;
                    t2 = (int)k;

                    // Start-column weight; e.g. j = 0.4 gives t1 = 0 and weight 0.6.
                    XtCoverageLast[--tm1] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iWidth)
                    {
                        XtCoverage[tm1] = 1.0f;
                        // A span past the last source column is cut to m_iWidth - 1 and that
                        // column counts fully.
                        t2 = m_iWidth - 1;
                    }
                    else
                    {
                        // End-column weight, the part of column t2 left of k; 0 when k is a whole
                        // number.
                        XtCoverage[tm1] = k - t2;
                    }

                    // Stored translated locations
                    Xt[tm1] = t1;
                    Xtm1[tm1] = t2;

                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                // k is the top edge of the current source row box, beginning at offsetY.
                k = offsetY;
                byte[] data = m_oData;

                for (int y = 0; y < height; y++)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + y) * nAlphaStride + pBmpRect.X;
                    // Mask index and destination row pointer for row y, as in the 8-bit variant.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // -----------------------------------------------------------------------------
                    j = k + destH;

                    // Source row range under the box [k, k + destH].
                    int minYAxis = (int)k;            // YIntPart: Int Value
                    int maxYAxis = (int)j;            // YIntCovr: Int Value coverage

                    // Edge row weights for the whole destination row; earlier rows only wrote
                    // indices up to this minYAxis, so rows inside the box still weigh 1.
                    coverageRows[minYAxis] = 1.0f - (k - minYAxis);
                    coverageRows[maxYAxis] = j - maxYAxis;

                    // Clamping after the weight is stored keeps reads inside the image.
                    if (maxYAxis >= m_iHeight)
                    {
                        maxYAxis = m_iHeight - 1;
                    }

                    // -----------------------------------------------------------------------------

                    k = j; // Move the next row down one position
                    // -----------------------------------------------------------------------------

                    int iSourceRow = minYAxis * m_iStride;

                    #endregion

                    #region Column Slicing...

                    for (int x = 0; x < width; x++)
                    {
                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[x];
                        t2 = Xtm1[x];
                        // -----------------------------------------------------------------------------

                        coverageCols[t1] = XtCoverageLast[x];
                        // Column edge weights for this destination column; earlier columns,
                        // further right in the source, never wrote inside this span, so its
                        // interior still weighs 1.
                        coverageCols[t2] = XtCoverage[x];

                        int sourceRow = iSourceRow;
                        float sumb = 0, sumg = 0, sumr = 0;

                        int index;
                        // -----------------------------------------------------------------------------
                        for (t = minYAxis; t <= maxYAxis; t++)
                        {
                            for (tm1 = t1; tm1 <= t2; tm1++)
                            {
                                s1 = coverageCols[tm1] * coverageRows[t];
                                // Byte offset of pixel tm1 in the current row: 3 bytes per pixel,
                                // blue first, then green, then red.
                                index = sourceRow + tm1 * 3;

                                sumb += data[index] * s1;
                                sumg += data[index + 1] * s1;
                                sumr += data[index + 2] * s1;
                            }

                            // Move to the next source row of the box.
                            sourceRow += m_iStride;
                        }

                        switch (nColorType)
                        {
                            case ColorType.Simple:
                                // The averages are packed without masking, red into bits 16-23,
                                // green 8-15 and blue 0-7, so each has to stay within 0-255. E.g.
                                // r = 200, g = 100, b = 50 with nAlpha 0xFF000000 gives
                                // 0xFFC86432.
                                ptrNewData[x] = nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale);
                                break;
                            case ColorType.Mid:
                                // Mid carries the opacity in the top byte of the sample and leaves
                                // blending with the existing pixel to ProcessColor.
                                ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode);
                                break;
                            case ColorType.Full:
                                // Full adds the mask byte, 255 without a mask, and pDimParams.
                                ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], SMask != null ? SMask[nAlphaIndex + x] : (byte)255, nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode, pDimParams);
                                break;
                        }
                    }

                    #endregion
                }
            }
        }


        /// <summary>
        /// Draws a 32-bit source, four bytes per pixel read as blue, green, red, alpha, with
        /// mirrored columns; the averaged source alpha is combined with the fill opacity, and some
        /// pixels leave the destination untouched.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // nAlpha stays 0-255 here; unlike the 24-bit variant it is never shifted.
            int nAlpha = pPDFGraphics.FillOpacity;
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            ColorType nColorType = ColorType.Simple;
            // Transparency flags take no part in this choice: only a dim setting or a mask selects
            // Full, and only opacity or blend mode selects Mid.
            if (!pDimParams.IsNone || SMask != null)
                nColorType = ColorType.Full;
            else if (nAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                nColorType = ColorType.Mid;

            float destH = yScale >= 1 ? yScale : 1; // Invert said height
            float destW = xScale >= 1 ? xScale : 1; // Width of dest
            // Box size and averaging factor, as in the other variants.
            float fScale = 1f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // The +1 slots take an edge index equal to the source size before it is clamped.
            float[] coverageCols = new float[m_iWidth + 1];

            float j, k;
            int t1, t2, t, tm1;
            float s1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Variously in all Columns
            {
                // Same reversed span pass as the other Loop180Flip methods; destination column x
                // later reads the span stored at slot x.
                j = -offsetX * xScale;
                tm1 = width;
                for (int c = 0; c < width; c++)
                {
                    k = j + destW;

                    t1 = (int)j;
                    t2 = (int)k;

                    // Start-column weight, the part of column t1 right of j; the pre-decrement
                    // selects the slot.
                    XtCoverageLast[--tm1] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iWidth)
                    {
                        XtCoverage[tm1] = 1.0f;
                        t2 = m_iWidth - 1;
                    }
                    else
                    {
                        // End-column weight; 0 when the span ends on a whole number.
                        XtCoverage[tm1] = k - t2;
                    }

                    // Stored translated locations
                    Xt[tm1] = t1;
                    Xtm1[tm1] = t2;

                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                // Source row boxes begin at offsetY and advance by destH.
                k = offsetY;

                byte[] data = m_oData;

                for (int y = 0; y < height; y++)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + y) * nAlphaStride + pBmpRect.X;
                    // Mask index and destination row pointer for row y.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + y * stride);
                    // -----------------------------------------------------------------------------
                    j = k + destH;

                    int minYAxis = (int)k;            // YIntPart: Int Value
                    int maxYAxis = (int)j;            // YIntCovr: Int Value coverage

                    // Edge row weights for the whole destination row; maxYAxis is written before
                    // the clamp.
                    coverageRows[minYAxis] = 1.0f - (k - minYAxis);
                    coverageRows[maxYAxis] = j - maxYAxis;

                    if (maxYAxis >= m_iHeight)
                    {
                        maxYAxis = m_iHeight - 1;
                    }

                    // -----------------------------------------------------------------------------

                    k = j; // Move the next row down one position
                    // -----------------------------------------------------------------------------

                    int iSourceRow = minYAxis * m_iStride;

                    #endregion

                    #region Column Slicing...

                    for (int x = 0; x < width; x++)
                    {
                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[x];
                        t2 = Xtm1[x];
                        // -----------------------------------------------------------------------------

                        coverageCols[t1] = XtCoverageLast[x];
                        // Column edge weights for this destination column, written before the sums
                        // read them.
                        coverageCols[t2] = XtCoverage[x];

                        int sourceRow = iSourceRow;
                        float sumb = 0, sumg = 0, sumr = 0, sumA = 0;

                        int posk;
                        // -----------------------------------------------------------------------------
                        for (t = minYAxis; t <= maxYAxis; t++)
                        {
                            for (tm1 = t1; tm1 <= t2; tm1++)
                            {
                                s1 = coverageCols[tm1] * coverageRows[t];
                                // Byte offset of pixel tm1: 4 bytes per pixel, alpha at +3.
                                posk = sourceRow + tm1 * 4;

                                sumb += data[posk] * s1;
                                sumg += data[posk + 1] * s1;
                                sumr += data[posk + 2] * s1;
                                // Alpha is averaged with the same weights as the colour channels.
                                sumA += data[posk + 3] * s1;
                            }

                            sourceRow += m_iStride;
                        }

                        // A fill opacity of 0 skips the pixel and leaves the destination as it
                        // was.
                        if (nAlpha != 0)
                        {
                            int tAlpha;
                            // tAlpha carries the result alpha in bits 8-15 so the packing below
                            // lifts it to the top byte. At full opacity it is the rounded average
                            // alpha shifted up by 8, and a zero average is not skipped but reaches
                            // the switch.
                            if (nAlpha == 255)
                                tAlpha = (byte)(sumA * fScale + 0.5f) << 8;
                            else
                            {
                                // Otherwise the average alpha, rounded by adding 0.5, is scaled by
                                // opacity: 0 skips the pixel, 255 takes the opacity as is, and
                                // other values keep the high byte of the product. E.g. a = 128,
                                // nAlpha = 128: 16384 = 0x4000, so alpha 0x40.
                                tAlpha = (byte)(sumA * fScale + 0.5f);
                                if (tAlpha == 0) continue;
                                if (tAlpha == 255)
                                    tAlpha = nAlpha << 8;
                                else
                                    tAlpha = (tAlpha * nAlpha & 0xff00);
                            }

                            switch (nColorType)
                            {
                                case ColorType.Simple:
                                    // Simple means nAlpha is 255, so tAlpha is the averaged alpha;
                                    // only a fully opaque result, 0xff00, is stored directly, and
                                    // anything less is blended through ProcessColor.
                                    if (tAlpha == 0xff00)
                                        ptrNewData[x] = unchecked((int)0xff000000) | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale);
                                    else
                                        ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], (((tAlpha | (int)(sumr * fScale)) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode);

                                    break;
                                case ColorType.Mid:
                                    // ((tAlpha | r) << 8 | g) << 8 | b moves tAlpha from bits 8-15
                                    // to 24-31 and red to 16-23. E.g. tAlpha 0x4000, r 0x10, g
                                    // 0x20, b 0x30 gives 0x40102030.
                                    ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], (((tAlpha | (int)(sumr * fScale)) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode);
                                    break;
                                case ColorType.Full:
                                    // Full adds the mask byte, 255 without a mask, and pDimParams.
                                    ptrNewData[x] = APDFGraphics.ProcessColor(ptrNewData[x], SMask != null ? SMask[nAlphaIndex + x] : (byte)255, (((tAlpha | (int)(sumr * fScale)) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode, pDimParams);
                                    break;
                            }
                        }
                    }

                    #endregion
                }
            }
        }



        // Flip 270
        protected unsafe void Loop270_1Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // Draws a 1-bit source with axes swapped: destination column r samples a span of
            // source rows and destination row c a span of source columns, row height - 1 taking
            // the first column span, so the image takes a quarter turn. The share of set bits
            // under each box picks an entry of m_oAlaisPalette.
            byte btAlpha = pPDFGraphics.FillOpacity;
            // Soft mask from the graphics state only when this image's transparency is not
            // MaskType.SMask.
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            ColorType nColorType = ColorType.Simple;
            // Same choice as the 8-bit methods; btAlpha is used only here.
            if (SMask != null)
                nColorType = ColorType.Full;
            else if (btAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                nColorType = ColorType.Mid;

            float destH = yScale >= 1 ? yScale : 1;  // Invert said height
            float destW = xScale >= 1 ? xScale : 1;  // Width of dest
            // Here fScale maps the covered area of set bits to 0-100 rather than to an average: a
            // box with every bit set gives 100, half set gives 50, and that number indexes
            // m_oAlaisPalette.
            float fScale = 100f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            // Tables per destination column, but the spans run over source rows.
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // coverageCols has two slots beyond m_iWidth; the loop below sets entries 0 to
            // m_iWidth to 1, and the last slot starts at 0.
            float[] coverageCols = new float[m_iWidth + 2];

            float j, k;
            int t1, t2, t;
            int tm1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Throughout all Columns
            {
                // Spans along source rows start at offsetY * yScale and step by destH, stored in
                // order of r, so this axis is not mirrored.
                j = offsetY * yScale;
                for (int r = 0; r < width; r++)
                {
                    k = j + destH;

                    t1 = (int)j;
                    t2 = (int)k;

                    // Start-row weight, the part of row t1 below j.
                    XtCoverageLast[r] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iHeight)
                    {
                        // A span past the last source row is cut to m_iHeight - 1 with full
                        // weight.
                        XtCoverage[r] = 1.0f;
                        t2 = m_iHeight - 1;
                    }
                    else
                    {
                        // End-row weight, the part of row t2 above k.
                        XtCoverage[r] = k - t2;
                    }

                    // Stored translated locations
                    Xt[r] = t1;
                    Xtm1[r] = t2;

                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                // Source column boxes start at offsetX, unscaled, and advance by destW while
                // destination rows run from height - 1 up to 0, so the bottom destination row
                // samples the leftmost columns.
                j = offsetX;
                byte[] data = m_oData;
                for (int c = height - 1; c >= 0; c--)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + c) * nAlphaStride + pBmpRect.X;

                    // Mask index and row pointer both follow destination row c.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + c * stride);
                    // -----------------------------------------------------------------------------

                    k = j + destW;
                    // Here minYAxis and maxYAxis hold the first and last source columns under
                    // destination row c.
                    int minYAxis = (int)j;             // YIntPart: Int Value
                    int maxYAxis = (int)k;             // YIntCovr: Int Value coverage

                    // Column edge weights hold for the whole destination row; maxYAxis is written
                    // before the clamp, which the extra slots of coverageCols allow for.
                    coverageCols[minYAxis] = 1.0f - (j - minYAxis);
                    coverageCols[maxYAxis] = k - maxYAxis;

                    // The clamp after the write keeps bit reads inside the row.
                    if (maxYAxis >= m_iWidth)          // Exceeded Range?
                    {
                        maxYAxis = m_iWidth - 1;
                    }

                    // -----------------------------------------------------------------------------

                    j = k;  // Move the next row down one position

                    // -----------------------------------------------------------------------------

                    #endregion

                    #region Column Slicing...

                    for (int r = 0; r < width; r++)
                    {
                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[r];
                        t2 = Xtm1[r];
                        // -----------------------------------------------------------------------------

                        coverageRows[t1] = XtCoverageLast[r];
                        // Row edge weights per destination column; r walks source rows downward
                        // through the image, so earlier writes never fall inside the current span.
                        coverageRows[t2] = XtCoverage[r];

                        // sampleWidthBase is the byte offset of source row t1 and moves one stride
                        // per row.
                        int sampleWidthBase = t1 * m_iStride;
                        float processor = 0f;

                        // -----------------------------------------------------------------------------
                        for (t = t1; t <= t2; t++)
                        {
                            for (tm1 = minYAxis; tm1 <= maxYAxis; tm1++)
                            {
                                // Bits are packed eight per byte, most significant first: (~tm1) &
                                // 7 equals 7 - (tm1 & 7). E.g. tm1 = 10 reads byte 1 with mask
                                // 0x20.
                                if ((data[sampleWidthBase + (tm1 >> 3)] & (1 << ((~tm1) & 0x7))) > 0)
                                {
                                    // Only set bits add their weight, so processor is the covered
                                    // area of set bits.
                                    processor += (float)coverageCols[tm1] * coverageRows[t];
                                }
                            }

                            sampleWidthBase += m_iStride;
                        }

                        // Drawing Algorithm:
                        // Final Drawing Values...
                        switch (nColorType)
                        {
                            case ColorType.Simple:
                                // processor * fScale truncates to an index from 0 up to 100 when
                                // the weights fill the box; the palette entry replaces the pixel
                                // as it is.
                                ptrNewData[r] = m_oAlaisPalette[(int)(processor * fScale)];
                                break;
                            case ColorType.Mid:
                                // Mid blends the palette entry with the existing pixel under
                                // nBlendMode.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], m_oAlaisPalette[(int)(processor * fScale)], nBlendMode);
                                break;
                            case ColorType.Full:
                                // Full adds the mask byte, or 255, with DimParams.None; pDimParams
                                // is not read in this method.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], SMask != null ? SMask[nAlphaIndex + r] : (byte)255, m_oAlaisPalette[(int)(processor * fScale)], nBlendMode, DimParams.None);
                                break;
                        }

                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Draws the 8-bit palette-indexed source with the axis swap of Loop270_1Bit_HBC, averaging
        /// palette channels over each box as Loop180Flip_8Bit_HBC does.
        /// </summary>
        protected unsafe void Loop270_8Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte btAlpha = pPDFGraphics.FillOpacity;
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            ColorType nColorType = ColorType.Simple;
            // A mask forces Full; opacity, blend mode or transparency flags force Mid.
            if (SMask != null)
                nColorType = ColorType.Full;
            else if (btAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                nColorType = ColorType.Mid;

            float destH = yScale >= 1 ? yScale : 1; // Invert said height
            float destW = xScale >= 1 ? xScale : 1; // Width of dest
            // Box size and averaging factor; e.g. destW = 1.5, destH = 1 gives 2 / 3.
            float fScale = 1f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // The +1 slots take an edge index equal to the source size before it is clamped.
            float[] coverageCols = new float[m_iWidth + 1];

            float j, k;
            int t1, t2, t, tm1;
            float s1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Throughout all Columns
            {
                // Per destination column spans over source rows, starting at offsetY * yScale and
                // stepping destH.
                j = offsetY * yScale;
                for (int r = 0; r < width; r++)
                {
                    k = j + destH;

                    t1 = (int)j;
                    t2 = (int)k;

                    // Start-row weight; e.g. j = 3.5 gives t1 = 3 and weight 0.5.
                    XtCoverageLast[r] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iHeight)
                    {
                        // A span past the last source row is cut to m_iHeight - 1 with full
                        // weight.
                        XtCoverage[r] = 1.0f;
                        t2 = m_iHeight - 1;
                    }
                    else
                    {
                        XtCoverage[r] = k - t2;
                    }

                    // Stored translated locations
                    Xt[r] = t1;
                    Xtm1[r] = t2;

                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                byte[] data = m_oData;

                // Pixels Visible
                int[] PalettePixelIndexValues = BuildTempPalette(btAlpha, pDimParams);

                // Channel tables from the palette, positioned as in the 180 variant; indices past
                // the palette length stay 0.
                int[] AlphaArray = new int[256];
                int[] RedArray = new int[256];
                int[] GreenArray = new int[256];
                int[] BlueArray = new int[256];

                for (int i = 0; i < PalettePixelIndexValues.Length; i++)
                {
                    t = PalettePixelIndexValues[i];
                    BlueArray[i] = t & 0xff;
                    GreenArray[i] = t & 0xff00;
                    RedArray[i] = t & 0xff0000;
                    AlphaArray[i] = (t >> 24) & 0xff;
                }

                // Destination rows, bottom first, take successive source column spans starting at
                // offsetX.
                j = offsetX;
                for (int c = height - 1; c >= 0; c--)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + c) * nAlphaStride + pBmpRect.X;
                    // Mask index and row pointer for destination row c.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + c * stride);
                    // -----------------------------------------------------------------------------

                    k = j + destW;
                    // minYAxis and maxYAxis are the source columns under this destination row.
                    int minYAxis = (int)j;            // YIntPart: Int Value
                    int maxYAxis = (int)k;            // YIntCovr: Int Value coverage

                    // Column edge weights for the whole destination row, written before the clamp.
                    coverageCols[minYAxis] = 1.0f - (j - minYAxis);
                    coverageCols[maxYAxis] = k - maxYAxis;

                    if (maxYAxis >= m_iWidth)
                    {
                        maxYAxis = m_iWidth - 1;
                    }

                    // -----------------------------------------------------------------------------

                    j = k; // Move the next row down one position

                    // -----------------------------------------------------------------------------

                    #endregion

                    #region Column Slicing...

                    for (int r = 0; r < width; r++)
                    {
                        // Sums restart for each destination pixel.
                        float sumb0 = 0, sumg0 = 0, sumr0 = 0, sumA = 0;

                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[r];
                        // sourceRow begins at source row t1, the first row of this column's span.
                        int sourceRow = t1 * m_iStride;
                        t2 = Xtm1[r];
                        // -----------------------------------------------------------------------------

                        coverageRows[t1] = XtCoverageLast[r];
                        // Row edge weights for this destination column, written before the sums
                        // read them.
                        coverageRows[t2] = XtCoverage[r];

                        for (t = t1; t <= t2; t++)
                        {
                            for (tm1 = minYAxis; tm1 <= maxYAxis; tm1++)
                            {
                                // Weight of a source pixel is its column weight times its row
                                // weight.
                                s1 = coverageCols[tm1] * coverageRows[t];
                                sumb0 += BlueArray[data[sourceRow + tm1]] * s1;
                                sumg0 += GreenArray[data[sourceRow + tm1]] * s1;
                                sumr0 += RedArray[data[sourceRow + tm1]] * s1;
                                // Alpha is summed only outside the zero value of ColorType; Simple
                                // never reads it.
                                if (nColorType != 0)
                                    sumA += AlphaArray[data[sourceRow + tm1]] * s1;
                            }

                            sourceRow += m_iStride;
                        }

                        switch (nColorType)
                        {
                            case ColorType.Simple:
                                // Averages masked into their bytes with alpha forced to 0xFF,
                                // replacing the pixel.
                                ptrNewData[r] = unchecked((int)0xff000000) | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff;
                                break;
                            case ColorType.Mid:
                                // Mid puts the averaged palette alpha on top and blends through
                                // ProcessColor.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], ((int)(sumA * fScale) & 0xff) << 24 | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff, nBlendMode);
                                break;
                            case ColorType.Full:
                                // Full adds the mask byte, or 255, and DimParams.None; pDimParams
                                // went only to BuildTempPalette.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], SMask != null ? SMask[nAlphaIndex + r] : (byte)255, ((int)(sumA * fScale) & 0xff) << 24 | (int)(sumr0 * fScale) & 0xff0000 | (int)(sumg0 * fScale) & 0xff00 | (int)(sumb0 * fScale) & 0xff, nBlendMode, DimParams.None);
                                break;
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Draws a 24-bit blue-green-red source with the axis swap of Loop270_1Bit_HBC and the
        /// pixel packing of Loop180Flip_24Bit_HBC.
        /// </summary>
        protected unsafe void Loop270_24Bit_HBC(APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int nAlpha = pPDFGraphics.FillOpacity;
            byte[] SMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum nBlendMode = pPDFGraphics.BlendMode;
            int nAlphaStride = pPDFGraphics.BackgroundRectangle.Width;
            int nAlphaIndex;

            ColorType nColorType = ColorType.Simple;
            // A dim setting or a mask forces Full; opacity, blend mode or transparency flags force
            // Mid.
            if (!pDimParams.IsNone || SMask != null)
                nColorType = ColorType.Full;
            else if (nAlpha != 255 || nBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                nColorType = ColorType.Mid;

            // The shift follows the comparison with 255, leaving 0xFF000000 for opaque fills.
            nAlpha <<= 24;

            float destH = yScale >= 1 ? yScale : 1; // Invert said height
            float destW = xScale >= 1 ? xScale : 1; // Width of dest
            float fScale = 1f / (destW * destH);

            // Temporary Variables
            //-----------------------------------------------------------------------------------------

            // Height and Width Sample Translated Temporary Storage	
            int[] Xt = new int[width];
            int[] Xtm1 = new int[width];
            float[] XtCoverage = new float[width];
            float[] XtCoverageLast = new float[width];

            // Height and Width Coverage Percentage
            float[] coverageRows = new float[m_iHeight + 1];
            // The +1 slots take an edge index equal to the source size before it is clamped.
            float[] coverageCols = new float[m_iWidth + 1];

            float j, k;
            int t1, t2, t, tm1;
            float s1;

            // Build the coverage for the rows
            for (int i = m_iHeight; i >= 0; i--)
            {
                coverageRows[i] = 1.0f;
            }

            // Build the coverage for the cols
            for (int i = m_iWidth; i >= 0; i--)
            {
                coverageCols[i] = 1.0f;
            }
            //-----------------------------------------------------------------------------------------

            // Sample X Positions Throughout all Columns
            {
                // Spans over source rows per destination column, from offsetY * yScale in steps of
                // destH.
                j = offsetY * yScale;
                for (int r = 0; r < width; r++)
                {
                    k = j + destH;

                    t1 = (int)j;
                    t2 = (int)k;

                    // Start-row weight, the part of row t1 below j.
                    XtCoverageLast[r] = 1.0f - (j - t1);

                    // t2 = Width of column we're sampling
                    if (t2 >= m_iHeight)
                    {
                        // A span past the last source row is cut to m_iHeight - 1 with full
                        // weight.
                        XtCoverage[r] = 1.0f;
                        t2 = m_iHeight - 1;
                    }
                    else
                    {
                        XtCoverage[r] = k - t2;
                    }

                    // Stored translated locations
                    Xt[r] = t1;
                    Xtm1[r] = t2;

                    j = k;
                }
            }

            // Extrapolate Calculated Section from Source to Destination
            {
                // Source column boxes from offsetX, walked as destination rows go from the bottom
                // up.
                j = offsetX;
                byte[] data = m_oData;
                for (int c = height - 1; c >= 0; c--)
                {
                    #region Row Slicing Variable Definition...

                    // -----------------------------------------------------------------------------
                    nAlphaIndex = (pBmpRect.Y + c) * nAlphaStride + pBmpRect.X;
                    // Mask index and row pointer for destination row c.
                    int* ptrNewData = (int*)((byte*)(void*)bmpData.Scan0 + c * stride);
                    // -----------------------------------------------------------------------------

                    k = j + destW;
                    int minYAxis = (int)j;            // YIntPart: Int Value
                    int maxYAxis = (int)k;            // YIntCovr: Int Value coverage

                    // Column edge weights for the whole destination row, written before the clamp.
                    coverageCols[minYAxis] = 1.0f - (j - minYAxis);
                    coverageCols[maxYAxis] = k - maxYAxis;

                    if (maxYAxis >= m_iWidth)
                    {
                        maxYAxis = m_iWidth - 1;
                    }

                    // -----------------------------------------------------------------------------

                    j = k; // Move the next row down one position

                    // -----------------------------------------------------------------------------

                    #endregion

                    #region Column Slicing...

                    for (int r = 0; r < width; r++)
                    {
                        float sumb = 0, sumg = 0, sumr = 0;

                        // -----------------------------------------------------------------------------
                        // Grabbing the column sample ranges from the stored sample list
                        t1 = Xt[r];
                        // sourceRow begins at source row t1 of this column's span.
                        int sourceRow = t1 * m_iStride;
                        t2 = Xtm1[r];
                        // -----------------------------------------------------------------------------

                        coverageRows[t1] = XtCoverageLast[r];
                        // Row edge weights for this destination column.
                        coverageRows[t2] = XtCoverage[r];

                        int index;
                        // -----------------------------------------------------------------------------
                        for (t = t1; t <= t2; t++)
                        {
                            for (tm1 = minYAxis; tm1 <= maxYAxis; tm1++)
                            {
                                s1 = coverageCols[tm1] * coverageRows[t];
                                // Byte offset of pixel tm1: 3 bytes per pixel, blue first.
                                index = sourceRow + tm1 * 3;
                                sumb += data[index] * s1;
                                sumg += data[index + 1] * s1;
                                sumr += data[index + 2] * s1;
                            }

                            // Move to the next source row of the span.
                            sourceRow += m_iStride;
                        }

                        switch (nColorType)
                        {
                            case ColorType.Simple:
                                // Unmasked packing as in the 180 variant, so each average must
                                // stay within 0-255.
                                ptrNewData[r] = nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale);
                                break;
                            case ColorType.Mid:
                                // Mid hands opacity and colour to ProcessColor for blending with
                                // the existing pixel.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode);
                                break;
                            case ColorType.Full:
                                // Full adds the mask byte, 255 without a mask, and pDimParams.
                                ptrNewData[r] = APDFGraphics.ProcessColor(ptrNewData[r], SMask != null ? SMask[nAlphaIndex + r] : (byte)255, nAlpha | (((int)(sumr * fScale) << 8 | (int)(sumg * fScale)) << 8) | (int)(sumb * fScale), nBlendMode, pDimParams);
                                break;
                        }
                    }

                    #endregion
                }
            }
        }
    }
}
