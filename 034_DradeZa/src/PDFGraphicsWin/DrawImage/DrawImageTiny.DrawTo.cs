/*
 * Draws this image into a buffered GDI background bitmap by first mapping its three placement
 * points through an affine matrix. It then sorts the result into one of the axis-aligned
 * orientations or None and cuts the target area down to the page background and then to each clip
 * rectangle. DrawTo and DrawMask share this setup and hand each clip piece to DrawToFast or
 * DrawMaskFast. DrawToFast locks just that piece of the bitmap, works out scale factors and source
 * offsets for the orientation, picks a loop by orientation and source pixel format, and unlocks in
 * a finally block. ClipScan is read through a PDFGraphicsGDI cast and the bitmap through a
 * PDFGraphicsGDIBuffered cast, so the graphics object is expected to be of those types.
 */
using System;
using System.Threading;
using SkiaSharp;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix;
using Mirilix.Core.SharedUtilities;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    ///  A (physical) image of a pdf
    /// </summary>
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        #region Draw Function

        /// <summary>
        /// Renders the image through the matrix in pElements, read as [a b c d e f] with x' = a*x +
        /// c*y + e and y' = b*x + d*y + f. The image is drawn once for each clip rectangle that
        /// overlaps its target area. pSnapMode only affects the bounding rectangle in the
        /// orthogonal case, and pDimValue is passed through unchanged to every DrawToFast call.
        /// </summary>
        public void DrawTo(APDFGraphics pPDFGraphics, Single[] pElements, DradeZa.PDFGraphics.DimParams pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            BBRectangle[] aClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
            // An empty clip list means nothing on the page is visible, and null DrawPoints means
            // the image has no placement, so in either case nothing is drawn.
            if (aClipScan.Length == 0 || this.DrawPoints == null)
            {
                return;
            }

            // Only the first three placement points are used. They fix the parallelogram the image
            // fills, and the matrix below is applied to this local array.
            BBPointF[] aPoints = new BBPointF[3] { this.DrawPoints[0], this.DrawPoints[1], this.DrawPoints[2] };
            float fX;
            float fY;

            for (int i = 0; i < 3; i++)
            {
                fX = aPoints[i].X;
                fY = aPoints[i].Y;

                // Example: with pElements {2, 0, 0, 2, 10, 5} the point (1, 1) becomes (2*1 + 0*1
                // + 10, 0*1 + 2*1 + 5) = (12, 7). fX and fY hold the old values so that Y is
                // computed from the untransformed X.
                aPoints[i].X = pElements[0] * fX + pElements[2] * fY + pElements[4];
                aPoints[i].Y = pElements[1] * fX + pElements[3] * fY + pElements[5];
            }

            // The orientation decides both how the bounding rectangle is found and which pixel
            // loop DrawToFast runs. None covers rotations and skews that are not axis aligned.
            OrthogonalEnum eOrthogonalEnum = PDFRectangle.GetOrthogonalEnum(aPoints);
            BBRectangle oDrawRect;
            if (eOrthogonalEnum != OrthogonalEnum.None)
            {
                oDrawRect = PDFRectangle.GetBoundingRectOrthogonal(aPoints, pSnapMode);
            }
            else
            {
                // The non-orthogonal bounding rectangle takes no snap mode, so pSnapMode has no
                // effect for rotated or skewed images.
                oDrawRect = PDFRectangle.GetBoundingRectNoneOrthogonal(aPoints);
            }
            // oDrawRect stays the full, unclipped target and is still passed on, because
            // DrawToFast derives its scale and offsets from the full size. oRectFull is only the
            // part that lies on the background.
            BBRectangle oRectFull = BBRectangle.Intersect(pPDFGraphics.BackgroundRectangle, oDrawRect);

            // With a single clip rectangle, the overlap test and loop are skipped. If the
            // intersection is empty, DrawToFast drops it through its own zero-size check.
            if (aClipScan.Length == 1)
            {
                BBRectangle oRectSub = BBRectangle.Intersect(aClipScan[0], oRectFull);
                this.DrawToFast(pPDFGraphics, aPoints, eOrthogonalEnum, oDrawRect, oRectSub, pDimValue);
                return;
            }

            // The bounds are copied and ordered so that the overlap test below works even if Top
            // is greater than Bottom or Left is greater than Right.
            int iSubTop = oRectFull.Top;
            int iSubBottom = oRectFull.Bottom;
            int iSubLeft = oRectFull.Left;
            int iSubRight = oRectFull.Right;

            if (iSubTop > iSubBottom) { int temp = iSubTop; iSubTop = iSubBottom; iSubBottom = temp; }
            if (iSubRight < iSubLeft) { int temp = iSubRight; iSubRight = iSubLeft; iSubLeft = temp; }

            int iHeight = oRectFull.Height;
            int iWidth = oRectFull.Width;
            // When the target has no area on the background, no clip rectangle can produce pixels,
            // so the loop is skipped.
            if (iHeight == 0 || iWidth == 0)
            {
                return;
            }

            // Clip rectangles are visited from last to first, and each overlapping one gets its
            // own DrawToFast call with its own locked region.
            for (int i = aClipScan.Length - 1; i >= 0; i--)
            {
                BBRectangle oRect = aClipScan[i];

                // This rejects only clip rectangles wholly outside the target. One that just
                // touches an edge passes, and its possibly empty intersection is then dropped by
                // DrawToFast.
                if (oRect.Bottom < iSubTop || oRect.Top > iSubBottom || oRect.Right < iSubLeft || oRect.Left > iSubRight)
                {
                    continue;
                }

                BBRectangle oRectSub = BBRectangle.Intersect(oRect, oRectFull);
                this.DrawToFast(pPDFGraphics, aPoints, eOrthogonalEnum, oDrawRect, oRectSub, pDimValue);
            }
        }

        /// <summary>
        /// Fills pIntercestRect, one clipped piece of pDrawRect, by nearest-neighbour sampling in
        /// the loop chosen by orientation and by m_ePDFPixelFormat. The scale factors come from the
        /// full pDrawRect size, so that neighbouring pieces sample the source on the same grid.
        /// </summary>
        protected virtual void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, DradeZa.PDFGraphics.DimParams pDimValue)
        {
            int iHeight = pIntercestRect.Height;
            int iWidth = pIntercestRect.Width;
            // An empty piece returns before any bitmap lock is taken, so the finally block has
            // nothing to release.
            if (iHeight == 0 || iWidth == 0)
            {
                return;
            }

            BitmapData oDataDest = null;
            // The full drawn size, not the clipped size, sets the source-to-destination ratio.
            int iDrawHeight = pDrawRect.Height;
            int iDrawWidth = pDrawRect.Width;

            int iDestStride = 0;
            float fDimMulX = 0;
            float fDimMulY = 0;
            int iSubX;
            int iSubY;
            int iEndX;
            float fSubY;
            int iRes;
            switch (pOrthogonalEnum)
            {
                // In these four orientations the image is turned a quarter turn, so its width runs
                // along the destination height. Example: a 200x100 image drawn 50 wide and 100
                // tall gives fDimMulX = 200/100 = 2 and fDimMulY = 100/50 = 2.
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    fDimMulX = (float)this.m_iWidth / (float)iDrawHeight;
                    fDimMulY = (float)this.m_iHeight / (float)iDrawWidth;
                    break;
                // Unrotated and half-turn cases pair width with width. Example: a 200x100 image
                // drawn at 400x200 gives fDimMulX = 0.5 and fDimMulY = 0.5, so each source pixel
                // covers two destination pixels on each axis.
                default:
                    fDimMulX = (float)this.m_iWidth / (float)iDrawWidth;
                    fDimMulY = (float)this.m_iHeight / (float)iDrawHeight;
                    break;
            }

            try
            {
                // The clipped area is locked, so pixel (0,0) of oDataDest is the top-left
                // corner of pIntercestRect, not of the bitmap. The loops must offset by that
                // rectangle and step rows by iDestStride. The lock always uses 32bpp ARGB,
                // whatever the source image format is, so every loop writes four bytes per
                // destination pixel.
                oDataDest = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBitsAt(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                // Stride is the byte step between rows of the locked region, and every loop uses
                // it to move from one destination row to the next.
                iDestStride = oDataDest.Stride;

                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        {
                            // The matrix is built from the source rectangle, whose negative height
                            // puts its origin at the bottom, and from the three destination
                            // points. It is then inverted, so aElem turns a destination position
                            // back into a source position for each pixel.
                            BBMatrix oMat = new BBMatrix(new BBRectangle(0, this.m_iHeight, this.m_iWidth, -this.m_iHeight), pPoints);
                            oMat.Invert();
                            float[] aElem = oMat.Elements;

                            // The start coordinates are clamped at zero so that a piece reaching
                            // past the left or top edge never starts at a negative pixel position.
                            float fSubStartX = (pIntercestRect.X < 0) ? 0 : pIntercestRect.X;
                            float fSubStartY = (pIntercestRect.Y < 0) ? 0 : pIntercestRect.Y;

                            switch (this.m_ePDFPixelFormat)
                            {
                                #region Format1bppIndexed

                                case PDFPixelFormat.Format1bppIndexed:
                                    this.LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, aElem, 
                                        fSubStartX, fSubStartY, iWidth, iHeight, pDimValue);
                                    break;

                                #endregion
                                #region Format8bppIndexed

                                case PDFPixelFormat.Format8bppIndexed:
                                    this.LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, aElem,
                                        fSubStartX, fSubStartY, iWidth, iHeight, pDimValue);
                                    break;

                                #endregion
                                #region Format24bppRgb

                                case PDFPixelFormat.Format24bppRgb:
                                    this.LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, aElem,
                                        fSubStartX, fSubStartY, iWidth, iHeight, pDimValue);
                                    break;

                                #endregion
                                #region Format32bppArgb

                                case PDFPixelFormat.Format32bppArgb:
                                    this.LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, aElem,
                                        fSubStartX, fSubStartY, iWidth, iHeight, pDimValue);
                                    break;

                                    #endregion

                                // Other source formats are not drawn. The return still passes
                                // through the finally block, which releases the lock.
                                default:
                                    return;
                            }

                            break;
                        }
                    case OrthogonalEnum.BottomLeft:
                        // iRes is the gap between the bottom of the piece and the bottom of the
                        // full target. Example: target Y 0, height 100, and piece Y 0, height 60,
                        // give 0 + (60 - 100) = -40, so with fDimMulY 2 the loop skips 80 source
                        // rows counted from the bottom.
                        iRes = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        fSubY = (iRes > 0) ? 0 : -iRes * fDimMulY;
                        // iSubX is the number of destination columns cut off on the left of the
                        // target, measured from its left edge.
                        iSubX = pIntercestRect.X - pDrawRect.X;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }

                        break;
                    case OrthogonalEnum.TopRightDown:
                        // In this quarter-turn case, destination rows walk along the source width,
                        // so the row offset is scaled by fDimMulX. Example: target Y 10 and piece
                        // Y 30 give iSubY -20 and fSubY 20 * fDimMulX.
                        iSubY = pDrawRect.Y - pIntercestRect.Y;
                        iSubX = pIntercestRect.X - pDrawRect.X;
                        fSubY = (iSubY > 0) ? 0 : -iSubY * fDimMulX;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }

                        break;
                    case OrthogonalEnum.BottomRight:
                        iRes = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        // iRes2 is the gap between the right edge of the piece and the right edge
                        // of the target. Example: target X 0, width 100, and piece X 0, width 70,
                        // give -30. iSubX then carries that non-positive count of columns cut off
                        // on the right.
                        int iRes2 = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);

                        iSubX = (iRes2 > 0) ? 0 : iRes2;
                        // As in BottomLeft, the row offset counts from the bottom edge and is zero
                        // when nothing is cut off there.
                        fSubY = (iRes > 0) ? 0 : -iRes * fDimMulY;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }

                        break;
                    case OrthogonalEnum.TopLeftDown:
                        // iSubY is zero or negative when the piece starts at or below the top of
                        // the target. Its size, scaled by fDimMulX because the image is turned,
                        // becomes the source offset.
                        iSubY = pDrawRect.Y - pIntercestRect.Y;

                        iRes = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        // The column offset is measured from the right edge: zero when the piece
                        // reaches the right of the target, otherwise the negative count of columns
                        // cut off there.
                        iSubX = (iRes > 0) ? 0 : iRes;
                        fSubY = (iSubY > 0) ? 0 : -iSubY * fDimMulX;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }

                        break;
                    case OrthogonalEnum.TopLeft:
                        {
                            // In the plain unrotated case both offsets count from the top-left of
                            // the target.
                            iSubX = pIntercestRect.X - pDrawRect.X;
                            iSubY = pIntercestRect.Y - pDrawRect.Y;

                            // Example: a piece starting 15 rows below the target top with fDimMulY
                            // 0.5 starts sampling at source row 7.5. A negative iSubY gives 0.
                            fSubY = (iSubY < 0) ? 0 : iSubY * fDimMulY;

                            switch (this.m_ePDFPixelFormat)
                            {
                                #region Format1bppIndexed

                                case PDFPixelFormat.Format1bppIndexed:
                                    this.Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format8bppIndexed

                                case PDFPixelFormat.Format8bppIndexed:
                                    this.Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format24bppRgb

                                case PDFPixelFormat.Format24bppRgb:
                                    this.Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format32bppArgb

                                case PDFPixelFormat.Format32bppArgb:
                                    this.Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                    break;

                                    #endregion

                                default:
                                    return;
                            }
                            break;
                        }
                    case OrthogonalEnum.BottomRightUp:
                        // Both offsets here are measured from the bottom, and the row offset is
                        // scaled by fDimMulX because the image is turned.
                        iRes = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        iSubX = pDrawRect.X - pIntercestRect.X;
                        fSubY = (iRes > 0) ? 0 : -iRes * fDimMulX;
                        // iSubX is zero or negative when the piece starts at or right of the
                        // target's left edge, and iEndX turns it into a positive column count.
                        // Example: target X 5 and piece X 25 give iSubX -20 and iEndX 20.
                        iEndX = (iSubX > 0) ? 0 : -iSubX;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iEndX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iEndX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iEndX, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, fSubY, iEndX, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }
                        break;
                    case OrthogonalEnum.TopRight:
                        // Rows count from the top with fDimMulY, and columns are cut off from the
                        // right, using the same non-positive convention as BottomRight.
                        iSubY = pDrawRect.Y - pIntercestRect.Y;
                        iRes = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        iSubX = (iRes > 0) ? 0 : iRes;
                        fSubY = (iSubY > 0) ? 0 : -iSubY * fDimMulY;

                        switch (this.m_ePDFPixelFormat)
                        {
                            #region Format1bppIndexed

                            case PDFPixelFormat.Format1bppIndexed:
                                this.Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format8bppIndexed

                            case PDFPixelFormat.Format8bppIndexed:
                                this.Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format24bppRgb

                            case PDFPixelFormat.Format24bppRgb:
                                this.Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion
                            #region Format32bppArgb

                            case PDFPixelFormat.Format32bppArgb:
                                this.Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                    fDimMulX, fDimMulY, iSubX, fSubY, iWidth, iHeight);
                                break;

                            #endregion

                            default:
                                return;
                        }

                        break;
                    case OrthogonalEnum.BottomLeftUp:
                        {
                            // Both gaps are measured from the far edges, right and bottom. The row
                            // offset is scaled by fDimMulX because in this orientation destination
                            // rows follow the source width.
                            iRes = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                            iRes2 = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);

                            iSubX = (iRes > 0) ? 0 : iRes;
                            fSubY = (iRes2 > 0) ? 0 : -iRes2 * fDimMulX;

                            switch (this.m_ePDFPixelFormat)
                            {
                                #region Format1bppIndexed

                                case PDFPixelFormat.Format1bppIndexed:
                                    this.Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format8bppIndexed

                                case PDFPixelFormat.Format8bppIndexed:
                                    this.Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format24bppRgb

                                case PDFPixelFormat.Format24bppRgb:
                                    this.Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                    break;

                                #endregion
                                #region Format32bppArgb

                                case PDFPixelFormat.Format32bppArgb:
                                    this.Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oDataDest, iDestStride, pDimValue,
                                        fDimMulX, fDimMulY, fSubY, iSubX, iWidth, iHeight);
                                    break;

                                    #endregion

                                default:
                                    return;
                            }

                            break;
                        }
                }
            }
            finally
            {
                // The unlock only runs if LockBitsAt returned data, and it uses the same rectangle
                // as the lock. Early returns and exceptions inside the switch still release the
                // bitmap.
                if (oDataDest != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBitsAt(oDataDest, pIntercestRect.ToGDI());
                    oDataDest = null;
                }
            }
        }

        #endregion
        #region Draw Mask

        /// <summary>
        /// Uses the same point transform, classification, background cut and clip walk as DrawTo,
        /// but always with Grow snapping and without a dim value or the progress and cancel
        /// parameters. Each overlapping clip piece goes to DrawMaskFast together with the full
        /// target rectangle.
        /// </summary>
        public void DrawMask(APDFGraphics pPDFGraphics, Single[] pElements)
        {
            BBRectangle[] aClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
            // An empty clip list or missing placement points mean nothing is drawn.
            if (aClipScan.Length == 0 || this.DrawPoints == null)
            {
                return;
            }

            BBPointF[] aPoints = new BBPointF[3] { this.DrawPoints[0], this.DrawPoints[1], this.DrawPoints[2] };
            float fX;
            float fY;

            for (int i = 0; i < 3; i++)
            {
                fX = aPoints[i].X;
                fY = aPoints[i].Y;

                // The same affine mapping as in DrawTo: x' = a*x + c*y + e and y' = b*x + d*y + f,
                // with the old X and Y kept in fX and fY.
                aPoints[i].X = pElements[0] * fX + pElements[2] * fY + pElements[4];
                aPoints[i].Y = pElements[1] * fX + pElements[3] * fY + pElements[5];
            }

            OrthogonalEnum eOrthogonalEnum = PDFRectangle.GetOrthogonalEnum(aPoints);
            BBRectangle oDrawRect;
            if (eOrthogonalEnum != OrthogonalEnum.None)
            {
                // The mask always snaps with Grow, whatever snap mode the image itself was drawn
                // with.
                oDrawRect = PDFRectangle.GetBoundingRectOrthogonal(aPoints, PixelSnapMode.Grow);
            }
            else
            {
                oDrawRect = PDFRectangle.GetBoundingRectNoneOrthogonal(aPoints);
            }
            BBRectangle oRectFull = BBRectangle.Intersect(pPDFGraphics.BackgroundRectangle, oDrawRect);

            // With one clip rectangle, the intersection goes straight to DrawMaskFast without the
            // overlap test.
            if (aClipScan.Length == 1)
            {
                BBRectangle oRectSub = BBRectangle.Intersect(aClipScan[0], oRectFull);
                this.DrawMaskFast(pPDFGraphics, aPoints, eOrthogonalEnum, oDrawRect, oRectSub);
                return;
            }

            int iSubTop = oRectFull.Top;
            int iSubBottom = oRectFull.Bottom;
            int iSubLeft = oRectFull.Left;
            int iSubRight = oRectFull.Right;

            // The bounds are ordered so that the overlap test below holds whichever way the
            // rectangle edges are stored.
            if (iSubTop > iSubBottom) { int temp = iSubTop; iSubTop = iSubBottom; iSubBottom = temp; }
            if (iSubRight < iSubLeft) { int temp = iSubRight; iSubRight = iSubLeft; iSubLeft = temp; }

            int iHeight = oRectFull.Height;
            int iWidth = oRectFull.Width;
            // A target with no area on the background is dropped before any clip rectangle is
            // visited.
            if (iHeight == 0 || iWidth == 0)
            {
                return;
            }

            for (int i = aClipScan.Length - 1; i >= 0; i--)
            {
                BBRectangle oRect = aClipScan[i];

                // Clip rectangles wholly outside the target are skipped. Touching or overlapping
                // ones are intersected and passed on, in reverse order as in DrawTo.
                if (oRect.Bottom < iSubTop || oRect.Top > iSubBottom || oRect.Right < iSubLeft || oRect.Left > iSubRight)
                {
                    continue;
                }

                BBRectangle oRectSub = BBRectangle.Intersect(oRect, oRectFull);
                this.DrawMaskFast(pPDFGraphics, aPoints, eOrthogonalEnum, oDrawRect, oRectSub);
            }
        }
        #endregion
    }
}
