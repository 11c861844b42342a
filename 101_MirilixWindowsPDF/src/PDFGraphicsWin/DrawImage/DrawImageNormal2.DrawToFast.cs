/*
 * Draws the clipped part of this object's image (m_iWidth by m_iHeight pixels, stored in the
 * format m_ePDFPixelFormat) directly into the 32-bit ARGB back buffer of a buffered GDI graphics
 * object, using one of many specialised pixel loops. DrawToFast first works out
 * source-per-destination pixel ratios from the draw rectangle, swapping the axes for the
 * orientations that turn the image sideways. It then locks only the intersected region of the back
 * buffer and dispatches on three things in turn: the orientation, a scale band, and the pixel
 * format. For most orientations it also computes where the clipped region starts inside the source
 * and hands that offset to the loop; for FlipRotate360 it passes an inverted point-mapping matrix
 * instead. Whenever the lock was taken, it is released in a finally block, so the loops only ever
 * touch the buffer while it is locked.
 */
using System.Drawing.Imaging;
using DradeZa.Util;
using Mirilix.Windows.PDF;
using Mirilix.Core.Graphics;
using DradeZa.Image;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using Mirilix.UI.Core;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Paints the part of pDrawRect that lies inside pIntercestRect, both in device pixels of
        /// the back buffer; pDrawRect sets the scale and the clip offsets, while pIntercestRect is
        /// both the region locked and the region written. pPoints is read only by the FlipRotate360
        /// case, and pDimValue is forwarded to every loop call. An empty intersection returns at
        /// once. An orientation with no case below, or a pixel format other than the four listed,
        /// still locks and unlocks the buffer but draws nothing.
        /// </summary>
        protected override void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, int pDimValue)
        {
            int intercestHeight = pIntercestRect.Height;
            int intercestWidth = pIntercestRect.Width;
            // A zero width or height means there is nothing on screen to paint; returning here
            // also skips locking the bitmap and the whole dispatch.
            if (intercestHeight == 0 || intercestWidth == 0)
            {
                return;
            }

            // The draw rectangle is the full destination of the image, of which the intersection
            // may be only a part; its size determines the ratios below, and its edges are the
            // reference the clip offsets are measured from.
            int drawHeight = pDrawRect.Height;
            int drawWidth = pDrawRect.Width;

            // Assigned from the locked data once the lock succeeds; every loop call below receives
            // it as the byte pitch of one row.
            int sourceStride = 0;
            // Image pixels per destination pixel along the image's own width and height: a value
            // above 1 means that axis is shrunk, a value below 1 that it is enlarged, and exactly
            // 1 that it is drawn unscaled.
            float xScale;
            float yScale;

            // For the four orientations listed in the second branch, the image's width runs along
            // the destination's height and vice versa, so the divisors swap. Example: a 600x300
            // image drawn as Rotate90Flip0 into a rectangle 150 wide and 300 tall gives xScale =
            // 600 / 300 = 2 and yScale = 300 / 150 = 2, whereas the default branch would give 4
            // and 1.
            switch (pOrthogonalEnum)
            {
                // Taken by every orientation not listed below, including Rotate0Flip0,
                // Rotate180Flip0, Rotate270Flip180, Flip90Rotate270 and FlipRotate360; the image
                // width is divided by the draw width and the image height by the draw height.
                // Example: an 800x600 image in a 400x400 rectangle gives xScale 2.0 and yScale
                // 1.5.
                default:
                    {
                        // The cast makes this a float division, so a zero draw width yields
                        // infinity (or NaN when the image width is also zero) instead of throwing
                        // DivideByZeroException.
                        xScale = (float)m_iWidth / drawWidth;
                        yScale = (float)m_iHeight / drawHeight;
                    }
                    break;
                // Only these four orientations use the swapped divisors; Flip90Rotate270 is not
                // among them and keeps the default ratios.
                case OrthogonalEnum.Rotate90Flip180:
                case OrthogonalEnum.Rotate90Flip0:
                case OrthogonalEnum.Flip270Rotate270:
                case OrthogonalEnum.Rotate270Flip270:
                    {
                        // Under the swap, xScale pairs the image width with the draw height, which
                        // is why the sideways cases below scale their vertical clip offsets by
                        // xScale.
                        xScale = (float)m_iWidth / drawHeight;
                        yScale = (float)m_iHeight / drawWidth;
                    }
                    break;
            }

            // The smaller of the two ratios picks the band for every orientation except
            // FlipRotate360, which recomputes it. Example: ratios 2.0 and 1.5 give scale 1.5,
            // which lands in the _HBC band. A scale of 0.75 picks _BiL, and 0.5 or exactly 1.0
            // picks _NN.
            float scale = xScale < yScale ? xScale : yScale;

            // Only 1-bit images take this step, and it runs before the bitmap is locked. Whatever
            // it prepares is therefore in place before any 1-bit loop starts. It receives the
            // graphics' current FillOpacity together with pDimValue.
            if (m_ePDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.PF_1BIT)
            {
                OptimizeImageDimming(pPDFGraphics.FillOpacity, pDimValue);
            }

            // Declared outside the try so the finally block can tell whether the lock was actually
            // taken.
            BitmapData sourceBitmapData = null;
            try
            {
                // Only the intersected rectangle is locked, so the first pixel of the locked data
                // is the top-left corner of pIntercestRect rather than of the whole bitmap, and
                // loops must address pixels relative to that corner. Requesting Format32bppArgb
                // with ReadWrite makes GDI+ present 4-byte pixels whatever the bitmap's own
                // format, and it writes the changes back on UnlockBits. GDI+ rejects a rectangle
                // reaching outside the bitmap. Because of the `as` cast, a graphics object of any
                // other type throws NullReferenceException here.
                sourceBitmapData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                // Stride is the byte length of one row of the locked data and can be larger than
                // width * 4 because of row padding, so the loops must step from row to row by this
                // value.
                sourceStride = sourceBitmapData.Stride;

                // The orientation decides which loop family runs and how the starting offset
                // inside the source is derived. Within each case, scale chooses the _NN, _BiL or
                // _HBC variant, and m_ePDFPixelFormat then chooses the 1-, 8-, 24- or 32-bit loop.
                // The variable names in each case follow that case's orientation value, not the
                // family of loop it calls.
                switch (pOrthogonalEnum)
                {
                    // This is the only case that works from pPoints and an inverse matrix rather
                    // than from a clip offset against the draw rectangle.
                    case OrthogonalEnum.FlipRotate360:
                        // Image rectangle whose y origin is m_iHeight and whose height is
                        // negative, so it spans image y from m_iHeight down to 0. Together with
                        // the three points, it is used to build the matrix.
                        BBRectangle bbRectNormal = new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight);
                        BBMatrix normalInvert = new BBMatrix(bbRectNormal, pPoints);
                        // Inverting reverses the matrix, from the points' space back to the
                        // rectangle's space; the loops of this case are given only the inverted
                        // form.
                        normalInvert.Invert();
                        // Elements is read after the inversion, so this array holds the inverse
                        // coefficients passed to every loop of this case.
                        float[] normalElements = normalInvert.Elements;

                        // Negative intersection coordinates are clamped to 0 before being handed
                        // to the loops as their starting position. Example: an X of -12 becomes 0,
                        // while 30 stays 30.
                        float normalX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                        float normalY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;

                        // Lengths of the two edges leaving pPoints[0], towards pPoints[1] and
                        // towards pPoints[2]. Basing the ratios on them keeps the scale tied to
                        // the actual edge lengths even when the points are not axis aligned.
                        float normalFirLen = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
                        float normalSecLen = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

                        // Overwrites the ratios from the first switch. Example: a 1000x500 image
                        // on edges 400 and 250 long gives xScale 2.5, yScale 2.0 and scale 2.0,
                        // which selects the _HBC loops. A zero-length edge gives infinity, which
                        // also ends in the _HBC branch.
                        xScale = m_iWidth / normalFirLen;
                        yScale = m_iHeight / normalSecLen;

                        scale = xScale < yScale ? xScale : yScale;
                        // The bands here differ from the other orientations: a scale of exactly
                        // 1.0 falls into the _BiL branch because of the <= 1.0f test, whereas
                        // elsewhere 1.0 picks _NN.
                        if (scale <= 0.5)
                        {
                            // Each format case passes the same inputs: the locked data and its
                            // stride, the inverse elements, the clamped start position, the
                            // intersection size and pDimValue.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;
                            }
                        }
                        else if (scale <= 1.0f)
                        {
                            // Reached for 0.5 < scale <= 1.0; the arguments are identical to the
                            // branch above, and only the loop variant changes.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    LoopOther_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    LoopOther_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    LoopOther_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    LoopOther_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pDimValue);
                                    break;
                            }
                        }
                        else
                        {
                            // Reached for scale above 1.0, including an infinite ratio from a
                            // zero-length edge; these loops additionally receive pPoints itself.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    LoopOther_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pPoints, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    LoopOther_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pPoints, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    LoopOther_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, normalX, normalY, intercestWidth, intercestHeight, pPoints, pDimValue);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    // Only the 32-bit _HBC call also receives bbRectNormal, placed
                                    // after the inverse elements.
                                    LoopOther_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, normalElements, bbRectNormal, normalX, normalY, intercestWidth, intercestHeight, pPoints, pDimValue);
                                    break;
                            }
                        }
                        break;


                    // Drawn by the Loop0Flip family, using the unswapped ratios from the first
                    // switch.
                    case OrthogonalEnum.Rotate180Flip0:
                        {
                            // Equals the intersection's bottom minus the draw rectangle's bottom,
                            // (iY + iH) - (dY + dH), which is negative when the lower part of the
                            // draw rectangle is clipped away. Example: draw Y 0 with height 400
                            // and intersection Y 0 with height 300 give 300 - 400 = -100.
                            int rotate180Flip0Y = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - drawHeight);
                            // The device rows lost at the bottom become a source-row offset by
                            // multiplying by yScale; no bottom clip gives 0. Continuing the
                            // example with yScale 2.0 gives 100 * 2.0 = 200.
                            float rotate180Flip0NearestY = rotate180Flip0Y > 0 ? 0 : -rotate180Flip0Y * yScale;
                            // The _BiL and _HBC loops receive this offset truncated toward zero,
                            // while the _NN loops receive the float value. Example: 49.5 becomes
                            // 49.
                            int rotate180Flip0NearestYInt = (int)rotate180Flip0NearestY;
                            // Left-edge difference in device pixels, passed unscaled and ahead of
                            // the row offset.
                            int rotate180Flip0X = pIntercestRect.X - pDrawRect.X;

                            // Exact equality with 1.0f catches an unscaled draw, for example a
                            // 400-pixel image in a 400-pixel rectangle. It sends that case to the
                            // _NN loops together with every enlargement of 2x or more (scale <=
                            // 0.5).
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestY, intercestWidth, intercestHeight);
                                        break;
                                }

                            }
                            else if (scale < 1.0f)
                            {
                                // Reached for 0.5 < scale < 1.0, that is, enlargements of less
                                // than 2x along the more enlarged axis.
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                // Reached for scale above 1.0, where more than one source pixel
                                // falls on each destination pixel along both axes; this includes
                                // the infinite ratio produced by a zero draw dimension.
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate180Flip0X, rotate180Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop90Flip family. The swapped ratios apply, so xScale is
                    // m_iWidth / drawHeight and destination rows run along image columns.
                    case OrthogonalEnum.Rotate90Flip0:
                        {
                            // Negated top-edge difference: dY - iY falls below zero when the
                            // intersection starts lower than the top of the draw rectangle.
                            int rotate90Flip0Y = pDrawRect.Y - pIntercestRect.Y;
                            // Left-edge difference in device pixels, passed unscaled after the
                            // column offset.
                            int rotate90Flip0X = pIntercestRect.X - pDrawRect.X;
                            // The clipped top rows become a column offset scaled by xScale,
                            // matching the swap. Example: an intersection starting 50 rows below
                            // the draw top, with xScale 1.5, gives -(-50) * 1.5 = 75.
                            float rotate90Flip0NearestX = rotate90Flip0Y > 0 ? 0 : -rotate90Flip0Y * xScale;
                            // Truncated copy for the _BiL and _HBC loops; 75.0 stays 75, while
                            // 37.5 would become 37.
                            int rotate90Flip0NearestXInt = (int)rotate90Flip0NearestX;
                            // Uses the same bands as Rotate180Flip0: scale exactly 1.0 or at most
                            // 0.5 picks _NN, below 1.0 picks _BiL, and anything larger picks _HBC.
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                // In this family, the scaled offset comes before the unscaled edge
                                // difference, which is the reverse of the Loop0Flip calls.
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestX, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestX, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestX, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestX, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip0NearestXInt, rotate90Flip0X, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop180 family with the unswapped ratios; both offsets are
                    // measured from the bottom-right corner.
                    case OrthogonalEnum.Rotate270Flip180:
                        {
                            // Bottom-edge difference, computed as in Rotate180Flip0 and negative
                            // when the bottom is clipped.
                            int rotate270Flip180Y = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - drawHeight);
                            // Right-edge difference, (iX + iW) - (dX + dW), negative when the
                            // right side of the draw rectangle is clipped away.
                            int rotate270Flip180X = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - drawWidth);
                            // Unlike the row offset, this keeps its sign and is not scaled. A
                            // right clip of 30 pixels gives -30, and no clip gives 0.
                            int rotate270Flip180NearestX = rotate270Flip180X > 0 ? 0 : rotate270Flip180X;
                            // Bottom clip in device rows times yScale, which here is m_iHeight /
                            // drawHeight. Example: a difference of -60 with yScale 0.5 gives 30.
                            float rotate270Flip180NearestY = rotate270Flip180Y > 0 ? 0 : -rotate270Flip180Y * yScale;
                            int rotate270Flip180NearestYInt = (int)rotate270Flip180NearestY;
                            // Same bands as the other orientation cases; only the _NN calls
                            // receive the float row offset.
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestY, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {

                                // The _BiL and _HBC calls both pass the signed, unscaled X value
                                // and the truncated row offset.
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip180NearestX, rotate270Flip180NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop90 family. This orientation is in the swap list, so xScale
                    // is m_iWidth / drawHeight.
                    case OrthogonalEnum.Rotate90Flip180:
                        {
                            // Right-edge difference, negative when the right side is clipped and
                            // clamped to zero or below on the next lines without scaling.
                            int rotate90Flip180X = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - drawWidth);
                            // Negated top-edge difference, as in Rotate90Flip0.
                            int rotate90Flip180Y = pDrawRect.Y - pIntercestRect.Y;
                            int rotate90Flip180NearestX = rotate90Flip180X > 0 ? 0 : rotate90Flip180X;
                            // Top clip in device rows, scaled by the swapped xScale. Example: 20
                            // clipped rows with xScale 3 give 60, while an unclipped top gives 0.
                            float rotate90Flip180NearestY = rotate90Flip180Y > 0 ? 0 : -rotate90Flip180Y * xScale;
                            // Truncated form for _BiL and _HBC; with xScale 1.25 and 3 clipped
                            // rows, 3.75 becomes 3.
                            int rotate90Flip180NearestYInt = (int)rotate90Flip180NearestY;
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                // The scaled vertical offset is passed before the unscaled
                                // right-edge value, in that order for all three variants.
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestY, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestY, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestY, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestY, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop90_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop90_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop90_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop90_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate90Flip180NearestYInt, rotate90Flip180NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop0 family with the unswapped ratios; offsets are measured
                    // from the top-left corner of the draw rectangle.
                    case OrthogonalEnum.Rotate0Flip0:
                        {
                            // Left-edge difference in device pixels, passed unscaled to every
                            // variant.
                            int rotate0Flip0X = pIntercestRect.X - pDrawRect.X;
                            // Top-edge difference, positive when the intersection begins below the
                            // top of the draw rectangle.
                            int rotate0Flip0Y = pIntercestRect.Y - pDrawRect.Y;
                            // The sign test is the reverse of the other cases because the
                            // difference is already iY - dY: positive values are scaled, and
                            // negative ones clamp to 0. Example: 40 clipped rows with yScale 0.5
                            // give 20.
                            float rotate0Flip0NearestY = rotate0Flip0Y < 0 ? 0 : rotate0Flip0Y * yScale;
                            // Truncated copy for _BiL and _HBC; with yScale 0.75 and 5 rows, 3.75
                            // becomes 3.
                            int rotate0Flip0NearestYInt = (int)rotate0Flip0NearestY;
                            // Same bands as the other orientation cases, with the left offset
                            // passed before the row offset.
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestY, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop0_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop0_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop0_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop0_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate0Flip0X, rotate0Flip0NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop270 family with the swapped ratios; the vertical offset is
                    // measured from the bottom edge.
                    case OrthogonalEnum.Rotate270Flip270:
                        {
                            // Bottom-edge difference, negative when the lower part of the draw
                            // rectangle is clipped.
                            int rotate270Flip270Y = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - drawHeight);
                            // Negated left-edge difference, dX - iX.
                            int rotate270Flip270X = pDrawRect.X - pIntercestRect.X;
                            // Negated back, so a left clip of 25 pixels yields 25; this value is
                            // not scaled.
                            int rotate270Flip270NearestX = rotate270Flip270X > 0 ? 0 : -rotate270Flip270X;
                            // Bottom clip scaled by xScale, which under the swap is m_iWidth /
                            // drawHeight. Example: a difference of -10 with xScale 2 gives 20.
                            float rotate270Flip270NearestY = rotate270Flip270Y > 0 ? 0 : -rotate270Flip270Y * xScale;
                            int rotate270Flip270NearestYInt = (int)rotate270Flip270NearestY;
                            // The calls below pass the scaled vertical offset first and the left
                            // offset second.
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestY, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestY, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestY, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestY, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop270_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop270_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop270_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop270_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop270_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop270_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop270_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop270_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, rotate270Flip270NearestYInt, rotate270Flip270NearestX, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop180Flip family. This orientation is not in the swap list,
                    // so the ratios divide by the draw width and height directly.
                    case OrthogonalEnum.Flip90Rotate270:
                        {
                            // Right-edge difference, negative when the right side is clipped.
                            int flip90Rotate270X = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - drawWidth);
                            // Negated top-edge difference, as in the other cases that measure from
                            // the top.
                            int flip90Rotate270Y = pDrawRect.Y - pIntercestRect.Y;
                            // Keeps the right-edge value signed and unscaled; no clip gives 0.
                            int flip90Rotate270NearestX = flip90Rotate270X > 0 ? 0 : flip90Rotate270X;
                            // Top clip scaled by yScale (m_iHeight / drawHeight here). Example: 12
                            // clipped rows with yScale 2.5 give 30.
                            float flip90Rotate270NearestY = flip90Rotate270Y > 0 ? 0 : -flip90Rotate270Y * yScale;
                            int flip90Rotate270NearestYInt = (int)flip90Rotate270NearestY;
                            // The calls pass the int X value before the row offset, which is float
                            // for _NN and truncated for _BiL and _HBC.
                            if (scale == 1.0f || scale <= 0.5)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestY, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestY, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else if (scale < 1.0f)
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                            else
                            {
                                switch (m_ePDFPixelFormat)
                                {
                                    case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                        Loop180Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                        Loop180Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                        Loop180Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;

                                    case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                        Loop180Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip90Rotate270NearestX, flip90Rotate270NearestYInt, intercestWidth, intercestHeight);
                                        break;
                                }
                            }
                        }
                        break;

                    // Drawn by the Loop270Flip family with the swapped ratios.
                    case OrthogonalEnum.Flip270Rotate270:
                        // This variable holds the right-edge difference along X, (iX + iW) - (dX +
                        // dW).
                        int flip270Rotate270Y = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - drawWidth);
                        // This variable holds the bottom-edge difference along Y, (iY + iH) - (dY
                        // + dH).
                        int flip270Rotate270X = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - drawHeight);
                        // The right-edge value is clamped to zero or below and left unscaled.
                        int flip270Rotate270NearestY = flip270Rotate270Y > 0 ? 0 : flip270Rotate270Y;
                        // The bottom clip is scaled by xScale (m_iWidth / drawHeight), consistent
                        // with destination rows running along image columns under the swap.
                        // Example: 80 clipped rows with xScale 0.25 give 20.
                        float flip270Rotate270NearestX = flip270Rotate270X > 0 ? 0 : -flip270Rotate270X * xScale;
                        int flip270Rotate270NearestXInt = (int)flip270Rotate270NearestX;
                        if (scale == 1.0f || scale <= 0.5)
                        {
                            // The calls pass the scaled bottom offset first, then the int
                            // right-edge value.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestX, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestX, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestX, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestX, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;
                            }
                        }
                        else if (scale < 1.0f)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    Loop270Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    Loop270Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    Loop270Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    Loop270Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;
                            }
                        }
                        else
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.PF_1BIT:
                                    Loop270Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_8BIT:
                                    Loop270Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_24BIT:
                                    Loop270Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;

                                case PDFGraphicsTypes.PDFPixelFormat.PF_32BIT:
                                    Loop270Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, sourceBitmapData, sourceStride, pDimValue, xScale, yScale, flip270Rotate270NearestXInt, flip270Rotate270NearestY, intercestWidth, intercestHeight);
                                    break;
                            }
                        }
                        break;
                }
            }
            finally
            {
                // If LockBits threw, sourceBitmapData is still null and no unlock is attempted.
                // Otherwise the region is unlocked even when a loop throws, and this is the point
                // at which the ReadWrite changes reach the bitmap.
                if (sourceBitmapData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(sourceBitmapData);
                    sourceBitmapData = null;
                }
            }
        }
    }
}
