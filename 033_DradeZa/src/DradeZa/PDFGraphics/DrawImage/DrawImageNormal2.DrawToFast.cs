/*
 * Resamples the image described by m_iWidth, m_iHeight and m_ePixelFormat into the visible part of
 * a page bitmap by writing pixels straight into locked bitmap memory. DrawToFast first derives
 * source-to-destination scale ratios. It then locks the intersection rectangle of the target
 * bitmap as 32-bit ARGB and dispatches on orientation, then sampling quality, then source pixel
 * format to one of many per-pixel loop methods, handing each the lock data, stride and starting
 * offsets it computed. The free transform case hands the loops the coefficients of an inverted
 * image-to-device matrix, while the eight orthogonal cases pass row and column offsets clipped to
 * the intersection. The lock is released in a finally block, so every loop runs only while the
 * bitmap is locked.
 */
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.DrawImage
{
    /// <summary>
    /// Draws images by resampling them directly into the locked target bitmap.
    /// Nearest neighbour, bilinear or high quality sampling is chosen by the scale ratio.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Protected_Methods

        /// <summary>
        /// DrawTo method which rescales the image into the intersecting part of the target bitmap.
        /// </summary>
        /// <param name="pPDFGraphics">
        /// PDFGraphics to draw in
        /// </param>
        /// <param name="pPoints">The points space of the pdf.</param>
        /// <param name="pOrthogonalEnum">is the orthogonal of the image</param>
        /// <param name="pDrawRect">the rectangle of the destination</param>
        /// <param name="pIntercestRect">
        /// is a rectangle which contains
        /// no negative value and no value overflow.
        /// </param>
        /// <param name="pDimValue">
        /// the interpolated dim value or the value which
        /// Graphic state
        /// </param>
        protected override void DrawToFast(APDFGraphics pPDFGraphics, PointF[] pPoints,
            OrthogonalEnum pOrthogonalEnum, Rectangle pDrawRect, Rectangle pIntercestRect, int pDimValue
        )
        {
            //the box of the intercest rect in the image
            int lTop;
            int lLeft;
            // lPointX and lPointY hold signed device-pixel distances between an edge of the
            // intersection rectangle and the matching edge of pDrawRect. Each orthogonal case
            // clamps them to one sign before use, so a distance pointing outward counts as zero.
            int lPointX;
            int lPointY;
            // lScaledLeft and lScaledTop are those distances multiplied by a scale ratio, so they
            // count source-image pixels rather than device pixels. They stay float for the
            // nearest-neighbour loops and are truncated to int for the bilinear and high-quality
            // ones.
            float lScaledLeft;
            float lScaledTop;
            // lViewWidth is taken from the intersection's Height and lViewHeight from its Width,
            // and they reach every loop in that order. The orthogonal cases rely on this when they
            // add lViewWidth to a Y coordinate and lViewHeight to an X coordinate to reach the
            // intersection's bottom and right edges.
            int lViewWidth = pIntercestRect.Height;
            int lViewHeight = pIntercestRect.Width;
            // An intersection with no width or no height means nothing of the image is visible, so
            // the method returns before computing ratios, configuring the image or taking any
            // bitmap lock.
            if (lViewHeight == 0 || lViewWidth == 0)
            {
                return;
            }

            //the size of the drawRect
            int lDrawHeight = pDrawRect.Height;
            // lDrawWidth and lDrawHeight are the full size of the image's destination, not of the
            // visible part, so the ratios below describe the whole image even when most of it is
            // clipped away.
            int lDrawWidth = pDrawRect.Width;
            // lStride receives the byte length of one locked row from BitmapData and is passed
            // unchanged to every loop so they can address rows of the locked region.
            int lStride = 0;
            // Each ratio is source pixels per destination pixel along one image axis: below 1 the
            // image is enlarged on that axis, above 1 it is reduced.
            float lWidthRatio;
            float lHeightRatio;
            // For the four orientations that turn the image by a quarter turn, the image's width
            // runs along the device's vertical axis, so width is divided by the draw height and
            // height by the draw width.
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    // For example a 400 by 200 image drawn into a rectangle 100 wide and 200 tall
                    // gives 400 / 200 = 2 and 200 / 100 = 2 here, where the default branch would
                    // give 4 and 1.
                    lWidthRatio = (float)m_iWidth / (float)lDrawHeight;
                    lHeightRatio = (float)m_iHeight / (float)lDrawWidth;
                    break;
                default:
                    // Every other orientation, None included, compares like with like; the None
                    // case later replaces these values with ratios from the parallelogram edge
                    // lengths. The division is in float, so a zero draw dimension yields an
                    // infinite or NaN ratio instead of an exception.
                    lWidthRatio = (float)m_iWidth / (float)lDrawWidth;
                    lHeightRatio = (float)m_iHeight / (float)lDrawHeight;
                    break;
            }
            // The smaller ratio, that is the axis enlarged most, decides the sampling quality for
            // both axes. With ratios 0.4 and 1.5 the result is 0.4, so nearest neighbour is chosen
            // even though the other axis is reduced. The orthogonal cases below pick nearest
            // neighbour for exactly 1 or at most 0.5, bilinear for values strictly between 0.5 and
            // 1, and the high-quality loops above 1.
            float lScaleRatio = lWidthRatio < lHeightRatio ? lWidthRatio : lHeightRatio;
            // 1-bit images are configured with the graphics' FillOpacity and pDimValue before any
            // loop runs; other formats skip this step and receive pDimValue only as a loop
            // argument.
            if (m_ePixelFormat == PixelFormat.Format1bppIndexed)
            {
                ConfigImage(pPDFGraphics.FillOpacity, pDimValue);
            }
            // Starting as null lets the finally block tell whether LockBits succeeded; if LockBits
            // itself throws, nothing is unlocked.
            BitmapData lBitmaData = null;
            try
            {
                // pPDFGraphics must be a PDFGraphicsGDIBuffered, since the as cast gives null for
                // any other type. Only the intersection rectangle is locked, so the first pixel of
                // the locked data is its top-left corner. ReadWrite lets the loops read the
                // existing page pixels as well as write them, and Format32bppArgb is requested
                // whatever the source format, so every loop writes four-byte ARGB destination
                // pixels.
                lBitmaData = (pPDFGraphics as PDFGraphicsGDIBuffered).GetBitmap().LockBits(
                    pIntercestRect,
                    ImageLockMode.ReadWrite,
                    PixelFormat.Format32bppArgb
                );
                // The stride is fixed for this call; every branch below passes this same value.
                lStride = lBitmaData.Stride;
                // Each case below computes its own starting offsets and then chooses a loop by
                // quality and pixel format; an orientation that matches no case draws nothing but
                // still reaches the unlock in finally.
                switch (pOrthogonalEnum)
                {
                    // None is the free transform case: pPoints define a parallelogram that may be
                    // rotated or skewed arbitrarily, so plain row and column offsets are not
                    // enough and the loops get matrix coefficients instead.
                    case OrthogonalEnum.None:
                        // The rectangle starts at y = m_iHeight with a negative height, so its top
                        // edge is image row m_iHeight and its bottom edge row 0; this flips the
                        // image's y axis when the rectangle is mapped onto pPoints.
                        Rectangle lRect = new Rectangle(0, m_iHeight, m_iWidth, -m_iHeight);
                        // The Matrix(Rectangle, PointF[]) constructor maps the rectangle's (X, Y),
                        // (X + Width, Y) and (X, Y + Height) corners onto pPoints[0], [1] and [2].
                        // Here that sends image point (0, m_iHeight) to pPoints[0], (m_iWidth,
                        // m_iHeight) to pPoints[1] and (0, 0) to pPoints[2], so pPoints needs at
                        // least three entries.
                        Matrix lMat = new Matrix(lRect, pPoints);
                        // Inverting turns the image-to-device mapping into a device-to-image one,
                        // which lets a loop start from a destination pixel and find the source
                        // position to sample.
                        lMat.Invert();
                        // Elements gives the six affine coefficients in the order m11, m12, m21,
                        // m22, dx, dy, and this array is all of the matrix that the loops receive.
                        float[] lMatElements = lMat.Elements;
                        // The matrix is disposed once its coefficients are read, since only the
                        // float array is used from here on, so no GDI+ matrix is still held when a
                        // loop runs or throws.
                        lMat.Dispose();
                        // The intersection's left and top are clamped at zero and passed as
                        // floats, giving the loops the device position of the locked region's
                        // first pixel so they can relate locked-memory positions to the device
                        // coordinates the matrix expects.
                        float lLeftF = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                        float lBottomF = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;
                        // Here the ratios come from the lengths of the parallelogram edges from
                        // pPoints[0] to pPoints[1] and to pPoints[2], so a rotated or skewed image
                        // is measured along its own edges. For example a 400 px wide image whose
                        // width edge is 100 device units long gives lWidthRatio 4.
                        float lImgWidth = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
                        float lImgHeight = GraphicUtil.LineLength(pPoints[0], pPoints[2]);
                        // The ratios computed before the lock are overwritten, so for None only
                        // these edge-based values decide the quality. A zero-length edge yields
                        // infinity in float arithmetic rather than an exception, and the minimum
                        // below then takes the other edge's ratio.
                        lWidthRatio = m_iWidth / lImgWidth;
                        lHeightRatio = m_iHeight / lImgHeight;
                        lScaleRatio = lWidthRatio < lHeightRatio ? lWidthRatio : lHeightRatio;
                        //fast loop with nearest neighborhood
                        if (lScaleRatio <= 0.5)
                        {
                            // At 0.5 or below each source pixel spans at least two destination
                            // pixels along the more enlarged axis. The switch covers 1, 8, 24 and
                            // 32 bit source formats; any other m_ePixelFormat leaves the locked
                            // region untouched, and the same holds for every format switch below.
                            switch (m_ePixelFormat)
                            {
                                case PixelFormat.Format1bppIndexed:
                                    // Every free-transform loop gets the intersection, the lock
                                    // data and stride, the six inverted coefficients, the clamped
                                    // origin and both view sizes, with lViewHeight (the
                                    // intersection width) before lViewWidth (its height), and
                                    // pDimValue last.
                                    LoopOther_1Bit_NN(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_NN(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_NN(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                // 32-bit sources already match the locked destination format, yet
                                // they still go through their own loop like the other formats.
                                case PixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_NN(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                            }
                        }
                        //with bilinear
                        else if (lScaleRatio <= 1f)
                        {
                            // Unlike the orthogonal cases, a ratio of exactly 1 lands here,
                            // because this branch tests <= 1f and there is no separate check for
                            // 1; a 100 px image edge drawn 100 units long is therefore sampled
                            // bilinearly.
                            switch (m_ePixelFormat)
                            {
                                case PixelFormat.Format1bppIndexed:
                                    LoopOther_1Bit_BiL(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_BiL(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_BiL(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_BiL(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pDimValue);
                                    break;
                            }
                        }//with high quality
                        else
                        {
                            // Above 1 the image is reduced. The high-quality loops also receive
                            // pPoints, the destination corners, alongside the inverted matrix
                            // coefficients.
                            switch (m_ePixelFormat)
                            {
                                case PixelFormat.Format1bppIndexed:
                                    LoopOther_1Bit_HBC(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pPoints,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_HBC(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pPoints,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_HBC(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pPoints,
                                        pDimValue);
                                    break;
                                case PixelFormat.Format32bppArgb:
                                    // The 32-bit high-quality loop is the only free-transform loop
                                    // that also gets lRect, the flipped image rectangle the matrix
                                    // was built from, placed between the coefficients and the
                                    // origin.
                                    LoopOther_32Bit_HBC(pPDFGraphics,
                                        pIntercestRect,
                                        lBitmaData,
                                        lStride,
                                        lMatElements,
                                        lRect,
                                        lLeftF,
                                        lBottomF,
                                        lViewHeight,
                                        lViewWidth,
                                        pPoints,
                                        pDimValue);
                                    break;
                            }
                        }
                        break;
                    // BottomLeft is sampled by the Loop0Flip family, and its vertical offset is
                    // measured from pDrawRect's bottom edge rather than its top.
                    case OrthogonalEnum.BottomLeft:
                        {
                            //the start width position of drawRect
                            lPointY = pIntercestRect.Y - pDrawRect.Y + (lViewWidth - lDrawHeight);
                            // lPointY from the line above equals the intersection's bottom minus
                            // the draw rectangle's bottom, since lViewWidth is the intersection
                            // height. With pDrawRect at Y 0 with height 100 and an intersection at
                            // Y 10 with height 60, lPointY = 10 - 0 + (60 - 100) = -30, and with
                            // lHeightRatio 2 that becomes 60 source rows. A positive lPointY
                            // counts as no offset.
                            lScaledTop = lPointY > 0 ? 0f : -lPointY * lHeightRatio;
                            lTop = (int)lScaledTop;
                            // The horizontal offset stays in device pixels and is not multiplied
                            // by lWidthRatio here; it is the intersection's left minus the draw
                            // rectangle's left, e.g. 15 when the image starts 15 pixels left of
                            // the visible area.
                            lLeft = pIntercestRect.X - pDrawRect.X;
                            // Exactly 1 is grouped with every ratio up to 0.5, and this test comes
                            // before the < 1f check, so 1 never reaches the bilinear loops.
                            // Because only the smaller ratio equals 1, the other axis may still be
                            // reduced on this path.
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // The nearest-neighbour loops take the untruncated
                                        // lScaledTop, keeping the fractional source row, e.g. 22.5
                                        // for a 15 pixel gap at ratio 1.5.
                                        Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth
                                        );
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth
                                        );
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth
                                        );
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth
                                        );
                                        break;
                                }
                            }
                            else if (lScaleRatio < 1f)
                            {
                                // The bilinear loops get the source row as an int, truncated from
                                // lScaledTop and clamped at zero, so 22.5 becomes 22.
                                int lY = lTop < 0 ? 0 : lTop;
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop0Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop0Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//OrthogonalEnum.BottomLeft
                            else
                            {
                                // Reductions above 1 use the high-quality loops, which receive the
                                // truncated lTop without the clamp used on the bilinear path.
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop0Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop0Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            //end_OrthogonalEnum.BottomLeft
                        }
                        break;
                    // TopRightDown is a quarter-turn orientation, so its ratios came from swapped
                    // draw dimensions, and it is sampled by the Loop90Flip family.
                    case OrthogonalEnum.TopRightDown://rotate 90 degree counter clockwise
                        {
                            //the start width position of drawRect
                            lLeft = pDrawRect.Y - pIntercestRect.Y;

                            // lLeft, just set, is draw top minus intersection top, so it is zero
                            // or negative when the intersection starts lower; lPointX is the
                            // horizontal gap in device pixels and is passed unscaled.
                            lPointX = pIntercestRect.X - pDrawRect.X;

                            // The vertical gap is scaled by lWidthRatio because in this
                            // orientation image columns run down the device's vertical axis. With
                            // pDrawRect at Y 20 and the intersection at Y 50, lLeft is -30 and a
                            // ratio of 1.5 gives 45 source columns; a positive gap counts as zero.
                            lScaledLeft = lLeft > 0 ? 0f : -lLeft * lWidthRatio;
                            // lLeft is reused to hold that source column truncated to int, the
                            // form the bilinear and high-quality loops take; the device gap it
                            // held is not used again.
                            lLeft = (int)lScaledLeft;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Nearest neighbour gets the float column first, then the
                                        // unscaled device gap lPointX.
                                        Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                         Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//90
                            else if (lScaleRatio < 1f)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Bilinear takes the truncated lLeft in place of
                                        // lScaledLeft; no zero clamp is applied in this
                                        // orientation.
                                        Loop90Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                         Loop90Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//90
                            else
                            {

                                // The high-quality branch passes the same int column and device
                                // gap as the bilinear one, so only the sampling differs between
                                // them.
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop90Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop90Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lPointX, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            //end_OrthogonalEnum.TopRightDown
                        }

                        break;

                    // BottomRight keeps the unswapped ratios and is sampled by the Loop180 family;
                    // both offsets are measured from the far edges of pDrawRect, its bottom and
                    // its right.
                    case OrthogonalEnum.BottomRight://rotate 180 degree counter clockwise
                        {
                            //the start width position of drawRect
                            lPointY = pIntercestRect.Y - pDrawRect.Y + (lViewWidth - lDrawHeight);
                            // lPointY, set just above, is the intersection's bottom minus the draw
                            // bottom, and lPointX the intersection's right minus the draw right,
                            // because lViewWidth and lViewHeight are the intersection's height and
                            // width. With pDrawRect at X 0 with width 100 and an intersection at X
                            // 20 with width 60, lPointX = 20 - 0 + (60 - 100) = -20.
                            lPointX = pIntercestRect.X - pDrawRect.X + (lViewHeight - lDrawWidth);

                            // lLeft keeps that gap as a zero-or-negative device count, -20 in the
                            // example, without negating or scaling it; a positive gap becomes 0.
                            lLeft = lPointX > 0 ? 0 : lPointX;
                            // The vertical gap is negated and scaled into source rows by
                            // lHeightRatio, the same rule as BottomLeft; a bottom gap of -30 at
                            // ratio 0.8 gives 24 rows.
                            lScaledTop = lPointY > 0 ? 0f : -lPointY * lHeightRatio;
                            lTop = (int)lScaledTop;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                    Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//180
                            else if (lScaleRatio < 1f)
                            {
                                // As for BottomLeft, bilinear gets the truncated row clamped at
                                // zero, while the high-quality call below uses lTop directly.
                                int lY = lTop < 0 ? 0 : lTop;

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop180_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop180_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//180
                            else
                            {

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop180_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop180_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//end_OrthogonalEnum.BottomRight
                        }
                        break;
                    // TopLeftDown is a quarter-turn orientation sampled by the Loop90 family; its
                    // vertical gap is measured from the top edge and its horizontal gap from the
                    // right edge.
                    case OrthogonalEnum.TopLeftDown:
                        {//rotate 270 degree counter clockwise,same as clockwise 90
                            //the start width position of drawRect

                            lPointY = pDrawRect.Y - pIntercestRect.Y;
                            // lPointY, set just above, is draw top minus intersection top; lPointX
                            // is the intersection's right minus the draw right, the same
                            // expression as in BottomRight.
                            lPointX = pIntercestRect.X - pDrawRect.X + (lViewHeight - lDrawWidth);

                            // lTop here holds the horizontal right-edge gap in device pixels, zero
                            // or negative; for an intersection ending 10 pixels before the draw
                            // rectangle's right edge it is -10.
                            lTop = lPointX > 0 ? 0 : lPointX;
                            // The top gap is scaled by lWidthRatio, as in the other quarter turns;
                            // with pDrawRect at Y 10, the intersection at Y 40 and ratio 2,
                            // lPointY is -30 and lScaledLeft is 60.
                            lScaledLeft = lPointY > 0 ? 0f : -lPointY * lWidthRatio;
                            lLeft = (int)lScaledLeft;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Nearest neighbour gets the float column followed by the
                                        // device gap held in lTop; the bilinear and high-quality
                                        // families get the truncated lLeft in the column's place.
                                        Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            else if (lScaleRatio < 1f)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop90_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop90_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            else
                            {//high quality directly

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop90_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop90_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop90_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop90_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//OrthogonalEnum.TopLeftDown
                        }
                        break;
                    // TopLeft is the orientation without rotation or flip, sampled by the Loop0
                    // family; both gaps are measured from pDrawRect's top-left corner.
                    case OrthogonalEnum.TopLeft:
                        {
                            //the start width position of drawRect
                            lLeft = pIntercestRect.X - pDrawRect.X;
                            // lLeft, set above, is the intersection's left minus the draw left, a
                            // device count passed unscaled; lPointY is the matching top gap.
                            lPointY = pIntercestRect.Y - pDrawRect.Y;

                            // The sign test is the reverse of the other cases because this gap is
                            // intersection minus draw: a positive value is kept and scaled, a
                            // negative one becomes 0. With pDrawRect at Y 0, the intersection at Y
                            // 25 and lHeightRatio 0.8, the loops start at source row 20.
                            lScaledTop = lPointY < 0 ? 0f : lPointY * lHeightRatio;
                            lTop = (int)lScaledTop;

                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//0
                            else if (lScaleRatio < 1f)
                            {
                                // The bilinear loops receive lTop clamped at zero; a gap of 25 at
                                // ratio 0.9 gives lScaledTop 22.5 and row 22.
                                int lY = lTop < 0 ? 0 : lTop;

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop0_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop0_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lY, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            else
                            {
                                // The high-quality loops get the truncated lTop, which the
                                // bilinear clamp above does not touch.
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop0_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop0_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;

                                    case PixelFormat.Format24bppRgb:
                                        Loop0_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop0_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//OrthogonalEnum.TopLeft
                        }
                        break;
                    // BottomRightUp is a quarter-turn orientation sampled by the Loop270 family,
                    // with its vertical gap measured from the bottom edge and its horizontal gap
                    // from the left edge.
                    case OrthogonalEnum.BottomRightUp:
                        {//rotate 270 degree counter clockwise,same as clockwise 90
                            //the start width position of drawRect

                            lPointY = pIntercestRect.Y - pDrawRect.Y + (lViewWidth - lDrawHeight);
                            // lPointY, set above, is the intersection's bottom minus the draw
                            // bottom; lPointX is written the other way round, draw left minus
                            // intersection left, so it is zero or negative when the intersection
                            // starts further right.
                            lPointX = pDrawRect.X - pIntercestRect.X;

                            // Unlike BottomRight, the horizontal gap is negated, so lLeft is a
                            // positive device count: an intersection starting 15 pixels right of
                            // the draw rectangle gives lPointX -15 and lLeft 15.
                            lLeft = lPointX > 0 ? 0 : -lPointX;
                            // The vertical gap is scaled by lWidthRatio, not lHeightRatio, because
                            // this orientation's ratios pair image width with draw height; a
                            // bottom gap of -30 at ratio 2 gives 60.
                            lScaledTop = lPointY > 0 ? 0f : -lPointY * lWidthRatio;
                            lTop = (int)lScaledTop;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // This family takes the scaled vertical offset first and
                                        // the device horizontal offset second, the reverse of the
                                        // Loop0Flip and Loop180 argument order.
                                        Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth
                                        );
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth
                                        );
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//270
                            else if (lScaleRatio < 1f)
                            {

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Bilinear and high-quality take the truncated lTop with
                                        // no zero clamp, followed by lLeft.
                                        Loop270_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//270
                            else
                            {//high quality 

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop270_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            //end_OrthogonalEnum.BottomRightUp
                        }
                        break;
                    // TopRight is sampled by the Loop180Flip family with the unswapped ratios; its
                    // horizontal gap comes from the right edge and its vertical gap from the top
                    // edge.
                    case OrthogonalEnum.TopRight:
                        {
                            // lLeft starts as the intersection's right minus the draw right,
                            // computed with lViewHeight, the intersection width.
                            lLeft = pIntercestRect.X - pDrawRect.X + (lViewHeight - lDrawWidth);
                            // lPointY is draw top minus intersection top, zero or negative when
                            // the intersection starts lower.
                            lPointY = pDrawRect.Y - pIntercestRect.Y;

                            // The right-edge gap stays a non-positive device count, as in
                            // BottomRight.
                            lLeft = lLeft > 0 ? 0 : lLeft;
                            // With pDrawRect at Y 0 and the intersection at Y 12, lPointY is -12,
                            // and with lHeightRatio 1.25 the loops start 15 source rows in.
                            lScaledTop = lPointY > 0 ? 0f : -lPointY * lHeightRatio;
                            lTop = (int)lScaledTop;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Nearest neighbour gets the fractional row; the bilinear
                                        // and high-quality calls below both pass the truncated
                                        // lTop without clamping.
                                        Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lScaledTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//180
                            else if (lScaleRatio < 1f)
                            {

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop180Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop180Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop180Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop180Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop180Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop180Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lLeft, lTop, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//OrthogonalEnum.TopRight
                        }
                        break;
                    // BottomLeftUp is a quarter-turn orientation sampled by the Loop270Flip
                    // family, with both gaps measured from the far edges of pDrawRect, its right
                    // and its bottom.
                    case OrthogonalEnum.BottomLeftUp:
                        {//rotate 270 degree counter clockwise,same as clockwise 90
                            //the start width position of drawRect
                            lPointX = pIntercestRect.X - pDrawRect.X + (lViewHeight - lDrawWidth);
                            // lPointX, set above, is the intersection's right minus the draw
                            // right; lPointY is the intersection's bottom minus the draw bottom.
                            lPointY = pIntercestRect.Y - pDrawRect.Y + (lViewWidth - lDrawHeight);

                            // lLeft keeps the right-edge gap as a non-positive device count,
                            // whereas BottomRightUp negates its left-edge gap.
                            lLeft = lPointX > 0 ? 0 : lPointX;
                            // As in the other quarter turns the vertical gap is scaled by
                            // lWidthRatio; a gap of -8 at ratio 0.75 gives 6.
                            lScaledTop = lPointY > 0 ? 0f : -lPointY * lWidthRatio;
                            lTop = (int)lScaledTop;
                            if (lScaleRatio == 1 || lScaleRatio <= 0.5)
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        // Arguments follow the Loop270 order, scaled vertical
                                        // offset first and device horizontal offset second.
                                        Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lScaledTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }//270
                            else if (lScaleRatio < 1f)
                            {

                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop270Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            else//high quality     
                            {
                                switch (m_ePixelFormat)
                                {
                                    case PixelFormat.Format1bppIndexed:
                                        Loop270Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format8bppIndexed:
                                        Loop270Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format24bppRgb:
                                        Loop270Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                    case PixelFormat.Format32bppArgb:
                                        Loop270Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, lBitmaData, lStride, pDimValue,
                                        lWidthRatio, lHeightRatio, lTop, lLeft, lViewHeight, lViewWidth);
                                        break;
                                }
                            }
                            //end_OrthogonalEnum.BottomLeftUp
                        }
                        break;
                }
            } finally
            {
                // This runs whether a loop finished or threw, so a failing loop does not leave the
                // page bitmap locked. GetBitmap is called again here and has to return the bitmap
                // that was locked, because UnlockBits is handed the BitmapData from that lock.
                if (lBitmaData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).GetBitmap().UnlockBits(lBitmaData);
                    lBitmaData = null;
                }
            }
        }
        #endregion Protected_Methods
    }
}
