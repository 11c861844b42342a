/*
 * Resamples a source raster held in m_oData into 32-bit destination pixels by bilinear weighting,
 * with one method per source depth (1, 8, 24 and 32 bits) for the flipped layout and two (1 and 8
 * bits) for the layout whose source rows follow destination columns. Each method first builds
 * per-destination-column tables of source positions and fractions, clamping the second sample at
 * the image edge. It then walks destination rows from bottom to top, finds the per-row source
 * position and blends four neighbouring samples. The result is written straight into the locked
 * bitmap through Scan0, or passed to APDFGraphics.ProcessColor with the existing pixel, the blend
 * mode and, for the Full path, the soft-mask byte at the matching background position.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.Graphics;
    using DradeZa.PDFGraphics.Rendering;

    /// <summary>
    /// Normal image drawer.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Loop Override Methods

        /// <summary>
        /// Performs the algorithm for a 180° rotated grayscale image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop180Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            // The soft mask is fetched only when the transparency flags say SMask; otherwise smask
            // stays null and cannot select the Full path.
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            // Soft-mask bytes are laid out one per background pixel, so the background width
            // serves as the row pitch when maskOffset is computed below.
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data;
            // Simple stores the computed colour directly, Mid blends it with the current
            // destination pixel, and Full also applies the soft-mask byte and the dim value; a
            // soft mask takes precedence over every other condition.
            ColorType colorType = ColorType.Simple;
            if (smask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
                colorType = ColorType.Mid;
            // Per destination column: columnRot is the left source pixel, column1 its right
            // neighbour and percentCol the fractional distance toward column1; these depend only
            // on the column, so they are computed once rather than on every row.
            int[] columnRot = new int[width];
            int[] column1 = new int[width];
            float[] percentCol = new float[width];
            // Columns are mapped in reverse: destination column 0 takes source x = (width - 1 -
            // offsetX) * xScale and each later column steps one unit back. Example: width 4,
            // offsetX 0 and xScale 2.5 give source x 7.5, 5, 2.5 and 0, so column 0 gets columnRot
            // 7, column1 8 and percentCol 0.5.
            int xPosCol = width - 1 - offsetX;
            float tempColVal; 
            for (int i = 0; i < width; ++i)
            {
                tempColVal = (xPosCol--) * xScale;
                columnRot[i] = (int)tempColVal;
                column1[i] = columnRot[i] + 1;
                percentCol[i] = tempColVal - columnRot[i];
            }

            // When the right neighbour reaches the source width, both samples use the left pixel
            // and its weight is set to zero, so reads stay within the source row.
            for (int i = 0; i < width; ++i)
            {
                if (column1[i] >= m_iWidth)
                {
                    column1[i] = columnRot[i];
                    percentCol[i] = 0.0f;
                }
            }

            float percentRow, recipRow, userUltCol, userRow, userUltRow;
            int byteCol, byteUltCol, bitCol, bitUltCol, rotCol, rotCol1; 
            data = m_oData;
            // Destination rows are filled from the bottom up; each maps to source y = offsetY +
            // row * yScale, so rows keep their order while columns are reversed.
            for (row = height - 1; row >= 0; row--)
            {
                // Index of this row's first pixel in the soft-mask array, which uses background
                // coordinates: the bitmap rectangle's position is added to the row and column.
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                // Destination rows are stride bytes apart in the locked bitmap, and each pixel is
                // written as one 4-byte int at pos + col * 4.
                byte* pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;

                tempColVal = offsetY + row * yScale;
                rotCol = (int)tempColVal;
                rotCol1 = rotCol + 1;
                // On the last source row the lower sample repeats the upper one, so no row at
                // index m_iHeight is read.
                if (rotCol1 == m_iHeight)
                    rotCol1 = rotCol;

                percentRow = tempColVal - rotCol;
                recipRow = 1.0f - percentRow;
                // From here rotCol and rotCol1 hold the byte offsets of the upper and lower source
                // rows in data rather than row numbers.
                rotCol = rotCol * m_iStride;
                rotCol1 = rotCol1 * m_iStride;
                for (col = 0; col < width; col++)
                {
                    userRow = percentCol[col];
                    userUltRow = (1.0f - userRow);
                    byteUltCol = columnRot[col];
                    byteCol = column1[col];
                    // In 1-bit data the leftmost pixel is the high bit of each byte. Example:
                    // source x 10 lies in byte 10 >> 3 = 1 under mask 1 << (7 - 2) = 0x20.
                    bitUltCol = 1 << (7 - (byteUltCol & 7));
                    bitCol = 1 << (7 - (byteCol & 7));
                    byteUltCol = byteUltCol >> 3;
                    byteCol = byteCol >> 3;

                    // Sums the bilinear weights of those neighbours whose bit is set, giving
                    // coverage from 0 to 1. Example: percentCol 0.25, percentRow 0.5 and only the
                    // upper-left bit set give 0.75 * 0.5 = 0.375, so the jt index below is 37.
                    userUltCol = (((((data[rotCol + byteUltCol] & bitUltCol) != 0) ? (userUltRow * recipRow) : 0.0f) +
                       (((data[rotCol1 + byteUltCol] & bitUltCol) != 0) ? (userUltRow * percentRow) : 0.0f)) +
                       (((data[rotCol + byteCol] & bitCol) != 0) ? (userRow * recipRow) : 0.0f)) +
                       (((data[rotCol1 + byteCol] & bitCol) != 0) ? (userRow * percentRow) : 0.0f);

                    // The continue statements inside this switch continue the column loop, moving
                    // straight on to the next pixel.
                    switch (colorType)
                    {
                        // Coverage is scaled to an index from 0 to 100 into jt, and that entry
                        // replaces the destination pixel as is.
                        case ColorType.Simple:
                            *(int*)(pos + col * 4) = jt[(int)(userUltCol * 100f)];
                            continue;
                        // The jt entry is combined with the current destination pixel under
                        // blendMode; opacity is not passed here.
                        case ColorType.Mid:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), jt[(int)(userUltCol * 100f)], blendMode);
                            continue;
                        // Full is chosen only when smask is non-null, so the 255 fallback is not
                        // reached from the selection above.
                        case ColorType.Full:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, jt[(int)(userUltCol * 100f)], blendMode, pDimValue);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the algorithm for a 180° rotated 8-bit grayscale image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop180Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data; 
            ColorType colorType = ColorType.Simple;
            // Same selection as in Loop180Flip_1Bit_BiL; pDimValue does not affect which path is
            // taken here.
            if (smask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
                colorType = ColorType.Mid;
            // Table indexed by each source byte whose entries are unpacked below as four 8-bit
            // channels of an int; it is built from opacity and pDimValue, and the Full case later
            // passes -1 to ProcessColor instead of pDimValue.
            int[] temp_palette = BuildTempPalette(opacity,pDimValue);
            int[] columnRot = new int[width];
            int[] column1 = new int[width];
            // rcOffset keeps the horizontal fraction in sixteenths (0 to 15) so blending can run
            // in integer arithmetic. Example: source x 7.3 gives (int)(0.3 * 16) = 4.
            int[] rcOffset = new int[width];
            // Columns are reversed exactly as in Loop180Flip_1Bit_BiL; with one byte per source
            // pixel the column number is also its byte offset within a row.
            int xPosCol = width - 1 - offsetX;
            float tempColVal;
            for (int i = 0; i < width; ++i)
            {
                tempColVal = (xPosCol--) * xScale;
                columnRot[i] = (int)tempColVal;
                column1[i] = columnRot[i] + 1;
                rcOffset[i] = (byte)(((tempColVal - (int)tempColVal) * 16));
            }

            // A right neighbour at or beyond m_iWidth falls back to the left pixel with weight
            // zero.
            for (int i = 0; i < width; ++i)
            {
                if (column1[i] >= m_iWidth)
                {
                    column1[i] = columnRot[i];
                    rcOffset[i] = 0;
                }
            }

            float tempRowVal;
            int rotCol, rotCol1, byteCol, byteUkt, r2, r1, r1Position, r2Position, Kx, byteUltCol, l1, l1Position, l2Position, l2, r1It, r2It, Ky, byteUltKx, byteUltKy;
            int r1R2KyKx, l1l2KyKx;
            int l1l2KyInverted, r1r2KyInverted;
            byte* pos;
            
            data = m_oData;
            for (row = height - 1; row >= 0; row--)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;

                tempRowVal = offsetY + row * yScale;
                rotCol = (int)tempRowVal;
                rotCol1 = rotCol + 1;
                if (rotCol1 == m_iHeight)
                    rotCol1 = rotCol;

                // Vertical fraction in sixteenths; byteUltKy is its complement, so the two add up
                // to 16.
                byteUkt = (int)((tempRowVal - (int)(tempRowVal)) * 16);
                byteUltKy = (16 - byteUkt);
                rotCol = rotCol * m_iStride;
                rotCol1 = rotCol1 * m_iStride;
                for (col = 0; col < width; col++)
                {
                    // Four integer weights, one per neighbour, which add up to 16 * 16 = 256.
                    // Example: x fraction 5 and y fraction 8 give upper-left 11 * 8 = 88,
                    // lower-left 11 * 8 = 88, upper-right 5 * 8 = 40 and lower-right 5 * 8 = 40.
                    byteUltCol = rcOffset[col];
                    byteUltKx = (16 - byteUltCol);
                    r1R2KyKx = byteUltCol * byteUkt;
                    l1l2KyKx = byteUltCol * byteUltKy;
                    l1l2KyInverted = byteUltKx * byteUkt;
                    r1r2KyInverted = byteUltKx * byteUltKy;
                    byteUltCol = columnRot[col];
                    byteCol = column1[col];

                    // r1 and r2 are the left and right samples of the upper row, l1 and l2 those
                    // of the lower row.
                    r1Position = rotCol + byteUltCol;
                    r2Position = rotCol + byteCol;
                    l1Position = rotCol1 + byteUltCol;
                    l2Position = rotCol1 + byteCol;

                    r1 = temp_palette[data[r1Position]];
                    r2 = temp_palette[data[r2Position]];
                    l1 = temp_palette[data[l1Position]];
                    l2 = temp_palette[data[l2Position]];
                    // Each channel is weighted in place and divided by 256 through the mask and
                    // shift: the low byte's sum peaks at 0xFF00 so bits 8 to 15 hold its result,
                    // and the second byte's sum lands in bits 16 to 23 and is shifted back to 8 to
                    // 15.
                    r1It = (((r1 & 0xFF) * r1r2KyInverted + (l1 & 0xFF) * l1l2KyInverted + (r2 & 0xFF) * l1l2KyKx + (l2 & 0xFF) * r1R2KyKx) & 0xFF00) >> 8;
                    r2It = (((r1 & 0xFF00) * r1r2KyInverted + (l1 & 0xFF00) * l1l2KyInverted + (r2 & 0xFF00) * l1l2KyKx + (l2 & 0xFF00) * r1R2KyKx) & 0xFF0000) >> 8;
                    // The third byte's weighted sum can reach 0xFF000000, past the positive int
                    // range, so the shift comes before the mask and only bits 16 to 23 are kept.
                    Kx = (((r1 & 0xFF0000) * r1r2KyInverted + (l1 & 0xFF0000) * l1l2KyInverted + (r2 & 0xFF0000) * l1l2KyKx + (l2 & 0xFF0000) * r1R2KyKx) >> 8) & 0xFF0000;

                    switch (colorType)
                    {
                        // Alpha is forced to 0xFF, so the top byte of the palette entries is never
                        // blended on this path.
                        case ColorType.Simple:
                            *(int*)(pos + col * 4) = (int)(0xFF000000 | Kx | r2It | r1It);
                            continue;
                        case ColorType.Mid:
                            // The top byte is first moved to bits 16 to 23 so its weighted sum
                            // peaks at 0xFF000000; masking then keeps the blended alpha in bits 24
                            // to 31.
                            Ky = (((r1 >> 8) & 0xFF0000) * r1r2KyInverted + ((l1 >> 8) & 0xFF0000) * l1l2KyInverted + ((r2 >> 8) & 0xFF0000) * l1l2KyKx + ((l2 >> 8) & 0xFF0000) * r1R2KyKx) & unchecked((int)0xFF000000);
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), Ky | Kx | r2It | r1It, blendMode);
                            continue;
                        case ColorType.Full:
                            // Same alpha blend as Mid; -1 goes to ProcessColor in place of
                            // pDimValue, which was already given to BuildTempPalette.
                            Ky = (((r1 >> 8) & 0xFF0000) * r1r2KyInverted + ((l1 >> 8) & 0xFF0000) * l1l2KyInverted + ((r2 >> 8) & 0xFF0000) * l1l2KyKx + ((l2 >> 8) & 0xFF0000) * r1R2KyKx) & unchecked((int)0xFF000000);
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, Ky | Kx | r2It | r1It, blendMode, -1);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the algorithm for a 180° rotated 24-bit truecolor image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop180Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode =pPDFGraphics.BlendMode;
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data;
            ColorType colorType = ColorType.Simple;
            // Unlike the 1- and 8-bit versions, a dim value other than -1 also forces the Full
            // path, the only one that passes pDimValue on to ProcessColor.
            if (pDimValue != -1 || smask != null)
                colorType = ColorType.Full;
            else  if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
                colorType = ColorType.Mid;
            // Fill opacity is moved into bits 24 to 31 so it can be ORed onto the packed colour as
            // its alpha.
            opacity = opacity << 24;
            // columnRot and column1 hold byte offsets of three-byte pixels. Example: source x 7.5
            // gives columnRot 21, column1 24 and rcOffset 8.
            int[] columnRot = new int[width];
            int[] column1 = new int[width];
            int[] rcOffset = new int[width];
            int xPosCol = width - 1 - offsetX;
            float tempColVal;
            for (int i = 0; i < width; ++i)
            {
                tempColVal = (xPosCol--) * xScale;
                columnRot[i] = ((int)tempColVal) * 3;
                column1[i] = columnRot[i] + 3;
                rcOffset[i] = (byte)(((tempColVal - (int)tempColVal) * 16));
            }
            // The right neighbour's offset is compared with the byte width of a source row's
            // pixels (m_iWidth * 3); past it both samples use the left pixel with zero weight.
            for (int i = 0; i < width; ++i)
            {
                if (column1[i] >= m_iWidth * 3)
                {
                    column1[i] = columnRot[i];
                    rcOffset[i] = 0;
                }
            }

            float tempRowVal;
            int rotCol, rotCol1, byteCol, byteUkt, byteUltCol, ultR2, rotR1, rotR2,
                kx, ky, byteUltKx, byteUltKy, rv1, rv2, r1v2, r2v1, r1Position, r2Position, l1Position, l2Position;
            byte* pos;
            data = m_oData;
            for (row = height - 1; row >= 0; row--)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;

                tempRowVal = offsetY + row * yScale;
                rotCol = (int)tempRowVal;
                rotCol1 = rotCol + 1;
                if (rotCol1 == m_iHeight)
                    rotCol1 = rotCol;

                // Vertical fraction in sixteenths and its complement, fixed for the whole
                // destination row.
                byteUkt = (int)((tempRowVal - (int)(tempRowVal)) * 16);
                byteUltKy = 16 - byteUkt;
                rotCol = rotCol * m_iStride;
                rotCol1 = rotCol1 * m_iStride;
                for (col = 0; col < width; col++)
                {
                    // Weights as in Loop180Flip_8Bit_BiL under other names: r2v1 upper-left, rv1
                    // lower-left, r1v2 upper-right and rv2 lower-right, adding up to 256.
                    byteUltKx = rcOffset[col];
                    rv2 = byteUltKx * byteUkt;
                    r1v2 = byteUltKx * byteUltKy;
                    kx = 16 - byteUltKx;
                    rv1 = kx * byteUkt;
                    r2v1 = kx * byteUltKy;
                    byteUltCol = columnRot[col];
                    byteCol = column1[col];

                    r1Position = rotCol + byteUltCol;
                    r2Position = rotCol + byteCol;
                    l1Position = rotCol1 + byteUltCol;
                    l2Position = rotCol1 + byteCol;

                    // Each source byte is blended into its own channel: the first into bits 0 to
                    // 7, the second into 8 to 15 and the third into 16 to 23. The largest sum, 255
                    // * 256 = 0xFF00, fits before masking, so no overflow occurs.
                    ultR2 = ((data[r1Position] * r2v1 + data[l1Position] * rv1 + data[r2Position] * r1v2 + data[l2Position] * rv2) & 0xFF00) >> 8;
                    rotR2 = (data[r1Position + 1] * r2v1 + data[l1Position + 1] * rv1 + data[r2Position + 1] * r1v2 + data[l2Position + 1] * rv2) & 0xFF00;
                    rotR1 = ((data[r1Position + 2] * r2v1 + data[l1Position + 2] * rv1 + data[r2Position + 2] * r1v2 + data[l2Position + 2] * rv2) & 0xFF00) << 8;
                    ky = (ultR2 | rotR2 | rotR1);

                    switch (colorType)
                    {
                        // The packed colour gets alpha 0xFF and replaces the destination pixel.
                        case ColorType.Simple:
                            *(int*)(pos + col * 4) = (int)(0xFF000000 | ky);
                            continue;
                        // The shifted fill opacity becomes the alpha of the colour handed to
                        // ProcessColor.
                        case ColorType.Mid:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), opacity | ky, blendMode);
                            continue;
                        case ColorType.Full:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, opacity | ky, blendMode, pDimValue);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the algorithm for a 180° rotated 32-bit truecolor image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop180Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data;
            ColorType colorType = ColorType.Simple;
            // The Mid test here does not look at the transparency flags; alpha instead comes from
            // byte 3 of each source pixel below.
            if (pDimValue != -1 || smask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal)
                colorType = ColorType.Mid;
            // Opacity is scaled by 256 (0 to 0xFF00) so it matches the scale of the blended alpha
            // sums and can be multiplied with them.
            opacity = opacity << 8;
            // Offsets of four-byte source pixels; bytes 0 to 2 are blended like the 24-bit version
            // and byte 3 is used as alpha.
            int[] columnRot = new int[width];
            int[] column1 = new int[width];
            int[] rcOffset = new int[width];
            int xPosCol = width - 1 - offsetX;
            float tempColVal;
            for (int i = 0; i < width; ++i)
            {
                tempColVal = (xPosCol--) * xScale;
                columnRot[i] = ((int)tempColVal) * 4;
                column1[i] = columnRot[i] + 4;
                rcOffset[i] = (byte)(((tempColVal - (int)tempColVal) * 16));
            }
            // A right neighbour past the row's pixel bytes (m_iWidth * 4) falls back to the left
            // pixel with weight zero.
            for (int i = 0; i < width; ++i)
            {
                if (column1[i] >= m_iWidth * 4)
                {
                    column1[i] = columnRot[i];
                    rcOffset[i] = 0;
                }
            }

            float tempRowVal;
            int rotCol, rotCol1, byteCol, byteUltCol, byteUkt, ultR2, rotR1, rotR2, kx, ky, alpha
                , byteUltKy, byteUltKx, r1v2, rv2, r2v1, rv1, r1Position
                , r2Position, l1Position, l2Position;
            byte* pos;
            data = m_oData;
            for (row = height - 1; row >= 0; row--)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;

                tempRowVal = offsetY + row * yScale;
                rotCol = (int)tempRowVal;
                rotCol1 = rotCol + 1;
                if (rotCol1 == m_iHeight)
                    rotCol1 = rotCol;

                // Vertical fraction in sixteenths and its complement, fixed for the whole
                // destination row.
                byteUkt = (int)((tempRowVal - (int)(tempRowVal)) * 16);
                byteUltKy = (16 - byteUkt);
                rotCol = rotCol * m_iStride;
                rotCol1 = rotCol1 * m_iStride;

                for (col = 0; col < width; col++)
                {
                    // Weights r2v1 upper-left, rv1 lower-left, r1v2 upper-right and rv2
                    // lower-right, adding up to 256.
                    byteUltKx = rcOffset[col];
                    rv2 = byteUltKx * byteUkt;
                    r1v2 = byteUltKx * byteUltKy;
                    kx = (16 - byteUltKx);
                    rv1 = kx * byteUkt;
                    r2v1 = kx * byteUltKy;
                    byteUltCol = columnRot[col];
                    byteCol = column1[col];

                    r1Position = rotCol + byteUltCol;
                    r2Position = rotCol + byteCol;
                    l1Position = rotCol1 + byteUltCol;
                    l2Position = rotCol1 + byteCol;

                    // Colour bytes 0 to 2 are blended into bits 0 to 7, 8 to 15 and 16 to 23, as
                    // in Loop180Flip_24Bit_BiL.
                    ultR2 = ((data[r1Position] * r2v1 + data[l1Position] * rv1 + data[r2Position] * r1v2 + data[l2Position] * rv2) & 0xFF00) >> 8;
                    rotR2 = (data[r1Position + 1] * r2v1 + data[l1Position + 1] * rv1 + data[r2Position + 1] * r1v2 + data[l2Position + 1] * rv2) & 0xFF00;
                    rotR1 = ((data[r1Position + 2] * r2v1 + data[l1Position + 2] * rv1 + data[r2Position + 2] * r1v2 + data[l2Position + 2] * rv2) & 0xFF00) << 8;
                    ky = (ultR2 | rotR2 | rotR1);

                    // Opacity chooses how alpha is built; a zero opacity skips the pixel entirely,
                    // since continue moves on to the next column without writing.
                    switch (opacity)
                    {
                        case 0x00000000:
                            continue;
                        // At full opacity the blended source alpha is used as is, moved from bits
                        // 8 to 15 up to bits 24 to 31; a zero result is not skipped here.
                        case 0xFF00:
                            alpha = ((data[r1Position + 3] * r2v1 + data[l1Position + 3] * rv1 + data[r2Position + 3] * r1v2 + data[l2Position + 3] * rv2) & 0xFF00) << 16;
                            break;
                        default:
                            // The blended source alpha, scaled by 256, is combined with opacity: a
                            // fully transparent result skips the pixel, a fully opaque one takes
                            // the opacity alone, and anything else is multiplied. Example: alpha
                            // 128 and opacity 128 give 0x8000 * 0x8000 = 0x40000000, so the alpha
                            // byte is 0x40 (64).
                            alpha = (data[r1Position + 3] * r2v1 + data[l1Position + 3] * rv1 + data[r2Position + 3] * r1v2 + data[l2Position + 3] * rv2) & 0xFF00;
                            if (alpha == 0)
                                continue;
                            if (alpha == 0xFF00)
                                alpha = opacity << 16;
                            else
                                alpha = (alpha * opacity) & unchecked((int)0xFF000000);
                            break;
                    }


                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Only a fully opaque pixel is stored directly; any partial alpha goes
                            // through ProcessColor even on the Simple path.
                            if (alpha == unchecked((int)0xFF000000))
                                *(int*)(pos + col * 4) = (int)(0xFF000000 | ky);
                            else
                                *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), alpha | ky, blendMode);
                            continue;
                        case ColorType.Mid:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), alpha | ky, blendMode);
                            continue;
                        // Alpha from the switch above is ORed onto the colour before the soft-mask
                        // byte and pDimValue are applied.
                        case ColorType.Full:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, alpha | ky, blendMode, pDimValue);
                            continue;
                    }
                }

            }
        }

        /// <summary>
        /// Performs the algorithm for a 270  grayscale image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop270_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data;
            ColorType colorType = ColorType.Simple;
            // Same write-mode selection as Loop180Flip_1Bit_BiL.
            if (smask != null)
                colorType = ColorType.Full;
            else  if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
                colorType = ColorType.Mid;

            // Here the per-column tables hold source rows: destination column i reads source y =
            // (offsetY + i) * yScale. Example: offsetY 2 and yScale 1.5 give row 4 with fraction
            // 0.5 for column 1; rowRot and row1 store the upper and lower rows' byte offsets.
            int[] rowRot = new int[width];
            int[] row1 = new int[width];
            float[] percentRow = new float[width];

            int yPosRow = offsetY;
            float tempRowVal;
            for (int i = 0; i < width; ++i)
            {
                tempRowVal = (yPosRow++) * yScale;
                rowRot[i] = (int)tempRowVal * m_iStride;
                row1[i] = rowRot[i] + m_iStride;
                percentRow[i] = tempRowVal - (int)tempRowVal;
            }
            // A lower row whose byte offset reaches the end of m_oData is replaced by the upper
            // row with zero weight; the test is on byte offset, not on row count.
            for (int i = width - 1; i > -1; --i)
            {
                if (row1[i] >= m_oData.Length)
                {
                    row1[i] = rowRot[i];
                    percentRow[i] = 0.0f;
                }
            }

            // The source column advances one step per destination row: the bottom row (height - 1)
            // reads source x = offsetX, the next one up offsetX + xScale, and so on. offsetX is
            // added after scaling, while offsetY above is scaled with the index.
            int xPosCol = 0;
            float userUltCol, userRow, userUltRow, percentCol, recipCol;
            int byteCol, bitCol, bitUltCol, rotCol, rowTop, rowBottom;
            data = m_oData;
            for (row = height - 1; row >= 0; row--)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                byte* pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;


                tempRowVal = (xPosCol++) * xScale + offsetX;
                rotCol = (int)tempRowVal;
                byteCol = rotCol + 1;
                // On the last source column the right sample repeats the left one.
                if (byteCol == m_iWidth)
                    byteCol = rotCol;

                percentCol = tempRowVal - rotCol;
                recipCol = 1.0f - percentCol;

                // Bit masks and byte indexes are fixed for the whole destination row because the
                // source column does not change along it.
                bitUltCol = 1 << (7 - (rotCol & 7));
                bitCol = 1 << (7 - (byteCol & 7));
                rotCol = rotCol >> 3;
                byteCol = byteCol >> 3;
                for (col = 0; col < width; col++)
                {
                    userRow = percentRow[col];
                    userUltRow = (1.0f - userRow);
                    rowTop = rowRot[col];
                    rowBottom = row1[col];


                    // Set bits add their weight: upper-left (1 - percentCol)(1 - percentRow),
                    // lower-left (1 - percentCol)percentRow, upper-right percentCol(1 -
                    // percentRow), lower-right percentCol * percentRow. The result, 0 to 1,
                    // selects jt entry 0 to 100 below.
                    userUltCol = (((((data[rowTop + rotCol] & bitUltCol) != 0) ? (recipCol * userUltRow) : 0.0f) +
                                (((data[rowBottom + rotCol] & bitUltCol) != 0) ? (recipCol * userRow) : 0.0f)) +
                                (((data[rowTop + byteCol] & bitCol) != 0) ? (percentCol * userUltRow) : 0.0f)) +
                                (((data[rowBottom + byteCol] & bitCol) != 0) ? (percentCol * userRow) : 0.0f);

                    // Same three write paths as Loop180Flip_1Bit_BiL, with each continue moving on
                    // to the next column.
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            *(int*)(pos + col * 4) = jt[(int)(userUltCol * 100f)];
                            continue;
                        case ColorType.Mid:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), jt[(int)(userUltCol * 100f)], blendMode);
                            continue;
                        case ColorType.Full:
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, jt[(int)(userUltCol * 100f)], blendMode, pDimValue);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the algorithm for a 270 rotated 8-bit grayscale image.
        /// </summary>
        /// <param name="pPDFGraphics">PDF graphics object.</param>
        /// <param name="pBmpRect">Rectangle to draw.</param>
        /// <param name="bmpData">Bitmap data object.</param>
        /// <param name="stride">Image stride.</param>
        /// <param name="pDimValue">Dimming value.</param>
        /// <param name="xScale">X scale factor.</param>
        /// <param name="yScale">Y scale factor.</param>
        /// <param name="offsetX">X offset value.</param>
        /// <param name="offsetY">Y offset value.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        protected unsafe void Loop270_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] smask = m_eTransparencyFlags == MaskType.SMask ? pPDFGraphics.SMaskData : null;
            var blendMode = pPDFGraphics.BlendMode;
            int backgroundStride = pPDFGraphics.BackgroundRectangle.Width;
            int row, col, maskOffset;
            byte[] data;
            ColorType colorType = ColorType.Simple;
            if (smask != null)
                colorType = ColorType.Full;
            else if (opacity != 255 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != ADrawImage.MaskType.None)
                colorType = ColorType.Mid;
            // Same byte-to-colour table as in Loop180Flip_8Bit_BiL.
            int[] temp_palette = BuildTempPalette(opacity,pDimValue);
            // Per destination column: byte offsets of the upper and lower source rows plus the
            // vertical fraction in sixteenths. Example: source y 4.5 gives rcOffset 8.
            int[] rowRot = new int[width];
            int[] row1 = new int[width];
            int[] rcOffset = new int[width];
            int yPosRow = offsetY;
            float tempRowVal;
            for (int i = 0; i < width; ++i)
            {
                tempRowVal = (yPosRow++) * yScale;
                rowRot[i] = (int)tempRowVal * m_iStride;
                row1[i] = rowRot[i] + m_iStride;
                rcOffset[i] = (byte)(((tempRowVal - (int)tempRowVal) * 16));
            }
            // A lower row at or past the end of m_oData falls back to the upper row with weight
            // zero.
            for (int i = width - 1; i > -1; --i)
            {
                if (row1[i] >= m_oData.Length)
                {
                    row1[i] = rowRot[i];
                    rcOffset[i] = 0;
                }
            }

            // The source column advances one step per destination row, starting from offsetX at
            // the bottom row, as in Loop270_1Bit_BiL.
            int xPosCol = 0;
            float tempColVal;
            int rotCol, byteCol, byteUkt, byteUltCol, r2, r1, r1Position, r2Position, Kx, l1Position, l2Position
                , r1It, r2It, Ky, byteUltKx, byteUltKy, r1R2KyKx, l1
                ,l2, r1r2KyInverted, l1l2KyInverted, l1l2KyKx, rowTop, rowBottom;
            byte* pos;
            data = m_oData;
            for (row = height - 1; row >= 0; row--)
            {
                maskOffset = (pBmpRect.Y + row) * backgroundStride + pBmpRect.X;
                pos = ((byte*)(void*)(bmpData.Scan0)) + row * stride;

                tempColVal = (xPosCol++) * xScale + offsetX;
                rotCol = (int)tempColVal;
                byteCol = rotCol + 1;
                if (byteCol == m_iWidth)
                    byteCol = rotCol;

                // Horizontal fraction in sixteenths, fixed for the whole destination row;
                // byteUltKx is its complement.
                byteUkt = (int)((tempColVal - (int)(tempColVal)) * 16);
                byteUltKx = 16 - byteUkt;
                for (col = 0; col < width; col++)
                {
                    // Weights r1r2KyInverted upper-left, l1l2KyInverted lower-left, l1l2KyKx
                    // upper-right and r1R2KyKx lower-right, adding up to 256; here the x
                    // sixteenths come from the row and the y sixteenths from the column tables,
                    // the reverse of Loop180Flip_8Bit_BiL.
                    byteUltCol = rcOffset[col];
                    byteUltKy = 16 - byteUltCol;
                    r1R2KyKx = byteUkt * byteUltCol;
                    l1l2KyKx = byteUkt * byteUltKy;
                    l1l2KyInverted = byteUltKx * byteUltCol;
                    r1r2KyInverted = byteUltKx * byteUltKy;
                    rowTop = rowRot[col];
                    rowBottom = row1[col];

                    // Upper-row samples are r1 and r2, lower-row samples l1 and l2; one byte per
                    // source pixel, so the column number is the byte offset.
                    r1Position = rowTop + rotCol;
                    r2Position = rowTop + byteCol;
                    l1Position = rowBottom + rotCol;
                    l2Position = rowBottom + byteCol;

                    r1 = temp_palette[data[r1Position]];
                    l1 = temp_palette[data[l1Position]];
                    r2 = temp_palette[data[r2Position]];
                    l2 = temp_palette[data[l2Position]];
                    // Channel unpacking and division by 256 work as in Loop180Flip_8Bit_BiL,
                    // including the shift before the mask for the third byte.
                    r1It = (((r1 & 0xFF) * r1r2KyInverted + (l1 & 0xFF) * l1l2KyInverted + (r2 & 0xFF) * l1l2KyKx + (l2 & 0xFF) * r1R2KyKx) & 0xFF00) >> 8;
                    r2It = (((r1 & 0xFF00) * r1r2KyInverted + (l1 & 0xFF00) * l1l2KyInverted + (r2 & 0xFF00) * l1l2KyKx + (l2 & 0xFF00) * r1R2KyKx) & 0xFF0000) >> 8;
                    Kx = (((r1 & 0xFF0000) * r1r2KyInverted + (l1 & 0xFF0000) * l1l2KyInverted + (r2 & 0xFF0000) * l1l2KyKx + (l2 & 0xFF0000) * r1R2KyKx) >> 8) & 0xFF0000;

                    switch (colorType)
                    {
                        case ColorType.Simple:
                            *(int*)(pos + col * 4) = (int)(0xFF000000 | Kx | r2It | r1It);
                            continue;
                        case ColorType.Mid:
                            // The alpha blend is done only on paths that pass it on; Simple forces
                            // 0xFF instead.
                            Ky = (((r1 >> 8) & 0xFF0000) * r1r2KyInverted + ((l1 >> 8) & 0xFF0000) * l1l2KyInverted + ((r2 >> 8) & 0xFF0000) * l1l2KyKx + ((l2 >> 8) & 0xFF0000) * r1R2KyKx) & unchecked((int)0xFF000000);
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), Ky | Kx | r2It | r1It, blendMode);
                            continue;
                        case ColorType.Full:
                            // As in Loop180Flip_8Bit_BiL, -1 goes to ProcessColor because
                            // pDimValue was given to BuildTempPalette.
                            Ky = (((r1 >> 8) & 0xFF0000) * r1r2KyInverted + ((l1 >> 8) & 0xFF0000) * l1l2KyInverted + ((r2 >> 8) & 0xFF0000) * l1l2KyKx + ((l2 >> 8) & 0xFF0000) * r1R2KyKx) & unchecked((int)0xFF000000);
                            *(int*)(pos + col * 4) = APDFGraphics.ProcessColor(*(int*)(pos + col * 4), smask != null ? smask[maskOffset + col] : (byte)255, Ky | Kx | r2It | r1It, blendMode, -1);
                            continue;
                    }
                }
            }
        }
        #endregion Loop Override Methods
    }
}
