/*
 * Draws a palette image onto the locked background bitmap of the graphics object, taking each
 * pixel as a 1-bit or 8-bit index into m_oPaletteEntries. The image is drawn either as a mask or,
 * in the LoopOther_1Bit_NN and LoopOther_8Bit_NN variants, as colour with opacity, dimming, soft
 * mask and blend mode. DrawMask sends the three draw points through the transform and builds a
 * device bounding box. It clips that box against the background and against each clip-scan
 * rectangle, then hands every piece to DrawMaskFast. DrawMaskFast locks that piece of
 * BackgroundBitmap as 32bpp ARGB, derives per-orientation start offsets and scales, and calls a
 * loop for the pixel format, unlocking in a finally block. The general loops sample
 * nearest-neighbour through an inverted image-to-device matrix and leave device pixels that map
 * outside the image unchanged.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    using PDF = DradeZa;

    /// <summary>
    /// Base class for a tiny palette based DrawImage brush
    /// </summary>
    public partial class DrawImageTiny : ADrawImage
    {
        #region Implement

        /// <summary>
        /// Draws a the current mask to the given <see cref="APDFGraphics"/>
        /// </summary>
        /// <param name="pPDFGraphics">the Graphics to draw to</param>
        /// <param name="pElements">the transform matrix</param>
        public override void DrawMask(APDFGraphics pPDFGraphics, float[] pElements)
        {
            // ClipScan holds the visible region as a list of rectangles. The as-cast is
            // dereferenced directly, so pPDFGraphics must be a PDFGraphicsGDI here. An empty list
            // leaves nothing visible and missing draw points leave no placement, so both return
            // before any work.
            Core.Graphics.BBRectangle[] poRows = (pPDFGraphics as PDFGraphicsWin.PDFGraphicsGDI).ClipScan;
            if (poRows.Length == 0 || m_oDrawPoints == null) return;

            // Only the first three draw points are taken. They are transformed below and then
            // passed to DrawMaskFast, whose non-orthogonal case builds its matrix from them.
            Core.Graphics.BBPointF[] poTransformedPoints = new Core.Graphics.BBPointF[]
                {
                    m_oDrawPoints[0],
                    m_oDrawPoints[1],
                    m_oDrawPoints[2]
                };

            // do the transformation
            for (int i = 0; i < 3; i++)
            {
                // X and Y are read into locals first because the new Y still needs the original X
                // after X has been overwritten.
                float fX = poTransformedPoints[i].X;
                float fY = poTransformedPoints[i].Y;

                // pElements is laid out as [a, b, c, d, e, f], giving x' = a*x + c*y + e and y' =
                // b*x + d*y + f. Example: [2, 0, 0, 2, 10, 5] maps (3, 4) to (16, 13).
                poTransformedPoints[i].X = pElements[0] * fX + pElements[2] * fY + pElements[4];
                poTransformedPoints[i].Y = pElements[1] * fX + pElements[3] * fY + pElements[5];
            }

            // Calculate the image boundary box
            PDF.PDFTypes.Extended.OrthogonalEnum eOrtho =
                PDF.PDFTypes.Extended.PDFRectangle.GetOrthogonalEnum(poTransformedPoints);

            Core.Graphics.BBRectangle oDIBoundaryBox;
            // Any classification other than NotOrtho uses the orthogonal bounding-rect helper,
            // otherwise the general one. The same classification later selects the sampling loop
            // in DrawMaskFast.
            if (eOrtho != PDF.PDFTypes.Extended.OrthogonalEnum.NotOrtho)
            {
                oDIBoundaryBox =
                    PDF.PDFTypes.Extended.PDFRectangle.GetBoundingRectOrthogonal(poTransformedPoints, true);
            }
            else
            {
                oDIBoundaryBox =
                    PDF.PDFTypes.Extended.PDFRectangle.GetBoundingRectNoneOrthogonal(poTransformedPoints);
            }

            // Calculate the intersection of background - now down to the smallest rectangle possible
            Core.Graphics.BBRectangle oTargetBoundBox =
                Core.Graphics.BBRectangle.Intersect(pPDFGraphics.BackgroundRectangle, oDIBoundaryBox);

            int iNumRows = poRows.Length;
            // With a single clip rectangle the piece is drawn without an overlap test.
            // DrawMaskFast returns on its own when the intersection has zero width or height.
            if (iNumRows == 1)
            {
                Core.Graphics.BBRectangle oIntercestRect = Core.Graphics.BBRectangle
                                                                      .Intersect(poRows[0], oTargetBoundBox);

                DrawMaskFast(pPDFGraphics, poTransformedPoints, eOrtho, oDIBoundaryBox, oIntercestRect);
            }
            else
            {
                // With several clip rectangles, the target box edges are first ordered so that top
                // is not above bottom and left is not above right. The overlap test below compares
                // against these ordered values.
                int iTmp;
                int iTop = oTargetBoundBox.Top;
                int iBtm = oTargetBoundBox.Bottom;
                if (iTop > iBtm)
                {
                    iTmp = iTop;
                    iTop = iBtm;
                    iBtm = iTmp;
                }
                int iLeft = oTargetBoundBox.Left;
                int iRight = oTargetBoundBox.Right;
                if (iRight < iLeft)
                {
                    iTmp = iRight;
                    iRight = iLeft;
                    iLeft = iTmp;
                }

                int iHeight = oTargetBoundBox.Height;
                int iWidth = oTargetBoundBox.Width;
                // A target box with zero width or height leaves nothing to draw, so no clip
                // rectangle is tested.
                if (iHeight != 0 && iWidth != 0)
                {
                    // Rows are walked from last to first, and each gets a cheap inclusive bounds
                    // test before the intersection is computed. Because the test uses >= and <=, a
                    // rectangle that only touches an edge still passes and may give an empty
                    // intersection, which DrawMaskFast discards.
                    for (int f = poRows.Length - 1; f >= 0; f--)
                    {
                        Core.Graphics.BBRectangle oRowRect = poRows[f];
                        if ((oRowRect.Bottom >= iTop && oRowRect.Top <= iBtm) &&
                            (oRowRect.Right >= iLeft && oRowRect.Left <= iRight))
                        {
                            Core.Graphics.BBRectangle oIntercestRect = Core.Graphics.BBRectangle
                                                                                  .Intersect(oRowRect, oTargetBoundBox);

                            DrawMaskFast(pPDFGraphics, poTransformedPoints, eOrtho, oDIBoundaryBox, oIntercestRect);
                        }
                    }
                }
            }
        }

        #endregion

        #region sub methods

        /// <summary>
        /// Draws one clipped piece. pPoints are the device-space draw points, pDrawRect is the full
        /// device bounding box of the image, and pIntercestRect is the part of it to fill. The
        /// method returns at once on a zero-sized piece. Otherwise it works out how many image
        /// pixels fall on one device pixel per axis, locks pIntercestRect of BackgroundBitmap, and
        /// dispatches on orientation and pixel format.
        /// </summary>
        protected virtual void DrawMaskFast(APDFGraphics pPDFGraphics, Core.Graphics.BBPointF[] pPoints,
                                            PDF.PDFTypes.Extended.OrthogonalEnum pOrthogonalEnum,
                                            Core.Graphics.BBRectangle pDrawRect,
                                            Core.Graphics.BBRectangle pIntercestRect)
        {
            int iIntercestRectHeight = pIntercestRect.Height;
            int iIntercestRectWidth = pIntercestRect.Width;
            if (iIntercestRectHeight == 0 || iIntercestRectWidth == 0) return;

            BitmapData oBmpData = null;

            int iDrawRectHeight = pDrawRect.Height;
            int iDrawRectWidth = pDrawRect.Width;
            int iStride = 0;

            float fXReverseScale;
            float fYReverseScale;
            int iX, iY;
            float fX, fY;

            switch (pOrthogonalEnum)
            {
                // These cases divide the image width by the device height and the image height by
                // the device width. Example: a 100x50 image in a box 400 wide and 200 high gives
                // 0.25 and 0.25 in the default case, but 0.5 and 0.125 here. A zero-sized
                // pDrawRect does not throw, since the float division yields infinity.
                case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate90:
                case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate90FlipY:
                case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate270:
                case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate270Flip:
                    fXReverseScale = (float)m_iWidth / iDrawRectHeight;
                    fYReverseScale = (float)m_iHeight / iDrawRectWidth;
                    break;
                default:
                    fXReverseScale = (float)m_iWidth / iDrawRectWidth;
                    fYReverseScale = (float)m_iHeight / iDrawRectHeight;
                    break;
            }

            try
            {
                // The as-cast is dereferenced directly, so pPDFGraphics must be a
                // PDFGraphicsGDIBuffered. Only the intersection rectangle is locked, read-write
                // and as 32bpp ARGB, so each pixel is one int and the loops can write through int
                // pointers.
                oBmpData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap
                                                                   .LockBits(pIntercestRect.ToGDI(),
                                                                             ImageLockMode.ReadWrite,
                                                                             PixelFormat.Format32bppArgb);

                // The loops address scan line y of the locked piece as Scan0 + y * stride, so they
                // depend on this value rather than on width * 4.
                iStride = oBmpData.Stride;

                switch (pOrthogonalEnum)
                {
                    case PDF.PDFTypes.Extended.OrthogonalEnum.NotOrtho:
                        {
                            // The source rectangle has top m_iHeight and height -m_iHeight, which
                            // flips the image's 0..m_iHeight range vertically before it is paired
                            // with the three device points.
                            var oBmpRect = new Core.Graphics.BBRectangle(0, m_iHeight, m_iWidth, -1 * m_iHeight);
                            var oMatrix = new Core.Graphics.BBMatrix((Core.Graphics.BBRectangleF)oBmpRect, pPoints);
                            // Inverted so that the loops can map each device pixel back to an
                            // image position and compare it with m_iWidth and m_iHeight.
                            oMatrix.Invert();
                            float[] poMatrixElements = oMatrix.Elements;

                            // Negative intersection origins are clamped to 0. These are the device
                            // coordinates that the loops feed into the inverted matrix for the
                            // first pixel of the piece.
                            float fIntercestRectX = (pIntercestRect.X < 0) ? 0 : pIntercestRect.X;
                            float fIntercestRectY = (pIntercestRect.Y < 0) ? 0 : pIntercestRect.Y;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                    break;

                                case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                    break;

                                case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                    // For 1-bit data each image pixel is one bit. The mask loop
                                    // picks palette entry 0 or 1 from it.
                                    LoopOther_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride,
                                                           poMatrixElements, fIntercestRectX, fIntercestRectY,
                                                           iIntercestRectWidth, iIntercestRectHeight);
                                    break;

                                case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                    // For byte data each image pixel is a full palette index.
                                    LoopOther_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride,
                                                           poMatrixElements, fIntercestRectX, fIntercestRectY,
                                                           iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                            }
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate180:
                        // iY is the gap between bottom edges, (I.Y + I.Height) - (D.Y + D.Height).
                        // Example: D.Y = 0, D.Height = 100, I.Y = 20, I.Height = 50 gives iY =
                        // -30, so fY = 30 * fYReverseScale, the 30 device rows below the piece in
                        // image rows. A positive gap is clamped to 0. iX is the plain left-edge
                        // offset.
                        iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawRectHeight);
                        fY = (iY > 0) ? 0 : (-iY * fYReverseScale);
                        iX = pIntercestRect.X - pDrawRect.X;

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop0Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                       fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop0Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                       fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate90FlipY:
                        // iX is the top-edge gap D.Y - I.Y, which is zero or negative when the
                        // piece starts at or below the box top. Its magnitude times
                        // fXReverseScale, the image columns per device row in this swapped case,
                        // becomes fX. iY carries the left-edge offset as an unscaled integer.
                        iX = pDrawRect.Y - pIntercestRect.Y;
                        iY = pIntercestRect.X - pDrawRect.X;
                        fX = (iX > 0) ? 0 : (-iX * fXReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop90Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride,
                                                        fXReverseScale, fYReverseScale, fX, iY, iIntercestRectWidth,
                                                        iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop90Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride,
                                                        fXReverseScale, fYReverseScale, fX, iY, iIntercestRectWidth,
                                                        iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate180FlipY:
                        // Bottom-edge gap as in Rotate180 gives fY. iTmpX is the right-edge gap
                        // (I.X + I.Width) - (D.X + D.Width), clamped to at most 0 and passed
                        // without scaling.
                        iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawRectHeight);
                        fY = (iY > 0) ? 0 : (-iY * fYReverseScale);
                        int iTmpX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawRectWidth);
                        iX = (iTmpX > 0) ? 0 : iTmpX;

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop180_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                     fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop180_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                     fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate90:
                        // iX is the right-edge gap clamped to at most 0. The top-edge gap D.Y -
                        // I.Y is scaled by fXReverseScale, because this case divided the image
                        // width by the device height.
                        iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawRectWidth);
                        iY = pDrawRect.Y - pIntercestRect.Y;
                        iX = (iX > 0) ? 0 : iX;
                        fY = (iY > 0) ? 0 : (-iY * fXReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop90_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                    fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop90_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                    fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate180Flip:
                        // Both offsets are measured from the box's top-left corner. Unlike the
                        // other cases, a non-negative top offset is converted to image rows with
                        // fYReverseScale, and a negative one becomes 0.
                        iX = pIntercestRect.X - pDrawRect.X;
                        iY = pIntercestRect.Y - pDrawRect.Y;
                        fY = (iY < 0) ? 0 : (iY * fYReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop0_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                   fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop0_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                   fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate270:
                        // The bottom-edge gap feeds fY through fXReverseScale. iX starts as D.X -
                        // I.X and then becomes I.X - D.X when the piece starts right of the box,
                        // otherwise 0. Example: D.X = 10, I.X = 25 gives 15.
                        iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawRectHeight);
                        iX = pDrawRect.X - pIntercestRect.X;
                        iX = (iX > 0) ? 0 : -iX;
                        fY = (iY > 0) ? 0 : (-iY * fXReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop270_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                     fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop270_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                     fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate90Flip:
                        // The right-edge gap is clamped to at most 0 and the top-edge gap is
                        // scaled by fYReverseScale. This case is not among the swapped ones above,
                        // so fYReverseScale here is the image height over the device height.
                        iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawRectWidth);
                        iY = pDrawRect.Y - pIntercestRect.Y;
                        iX = (iX > 0) ? 0 : iX;
                        fY = (iY > 0) ? 0 : (-iY * fYReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop180Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                         fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop180Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                         fYReverseScale, iX, fY, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;
                    case PDF.PDFTypes.Extended.OrthogonalEnum.Rotate270Flip:
                        // The right-edge gap is clamped to at most 0. The bottom-edge gap is
                        // scaled by fXReverseScale, matching the swapped scales chosen for this
                        // case.
                        iX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iDrawRectWidth);
                        iY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iDrawRectHeight);
                        iX = (iX > 0) ? 0 : iX;
                        fY = (iY > 0) ? 0 : (-iY * fXReverseScale);

                        switch (m_ePDFPixelFormat)
                        {
                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.NormalPalette:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.BPxOpt:
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Bit1:
                                Loop270Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                         fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;

                            case PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Byte:
                                Loop270Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, oBmpData, iStride, fXReverseScale,
                                                         fYReverseScale, fY, iX, iIntercestRectWidth, iIntercestRectHeight);
                                break;
                        }
                        break;

                }
            }
            finally
            {
                // UnlockBits runs in finally so that an exception in a loop cannot leave
                // BackgroundBitmap locked. The null check covers a LockBits call that threw before
                // oBmpData was assigned.
                if (oBmpData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(oBmpData);
                    oBmpData = null;
                }
            }
        }

        /// <summary>
        /// Returns the palette with fill opacity and dimming applied, where pDimValue == -1 means
        /// no dimming. With pAlpha 255 and no dimming it returns m_oPaletteEntries itself, not a
        /// copy, so callers must not write into the result. Entries are read as 0xAARRGGBB ints.
        /// </summary>
        protected int[] BuildTempPalette(int pAlpha, int pDimValue)
        {
            if (pAlpha == 255 && pDimValue == -1)
            {
                return m_oPaletteEntries;
            }

            int[] poTempPalette = new int[m_oPaletteEntries.Length];

            for (int i = 0; i < poTempPalette.Length; i++)
            {
                int iPalEntry = m_oPaletteEntries[i];

                // The shifts assign back to iPalEntry, so each byte cast reads the next byte up.
                // The sign fill of the arithmetic shift does not matter because only the low byte
                // is kept.
                byte B = (byte)iPalEntry;
                byte G = (byte)(iPalEntry >>= 8);
                byte R = (byte)(iPalEntry >>= 8);
                byte A = (byte)(iPalEntry >>= 8);

                if (pDimValue != -1)
                {
                    // Luminance with weights 77, 151 and 28 for R, G and B. They add up to 256, so
                    // >> 8 divides by the total and +128 rounds. Example: pure white gives (255 *
                    // 256 + 128) >> 8 = 255.
                    iPalEntry = System.Math.Min((int)((B * 28) + (G * 151) + (R * 77) + 128) >> 8, 255);
                    // Dimming maps the grey into the range 255 - pDimValue .. 255, pulling colours
                    // towards white. Example with pDimValue = 128: black gives 0 + 127 = 127 and
                    // white gives (255 * 128 >> 8) + 127 = 254. Values outside 0..255 wrap in the
                    // unchecked byte cast.
                    byte bVal = (byte)(((iPalEntry * pDimValue) >> 8) + (255 - pDimValue));

                    // The grey replaces all three colour channels, while the entry's alpha A is
                    // kept for the step below.
                    R = bVal;
                    G = bVal;
                    B = bVal;
                }

                // Full fill opacity keeps each entry's own alpha. A fully opaque entry takes
                // pAlpha as its alpha, and any other entry uses the product shown in the comment
                // below.
                if (pAlpha == 255)
                {
                    poTempPalette[i] = (((((A << 8) | R) << 8) | G) << 8) | B;
                }
                else if (A == 255)
                {
                    poTempPalette[i] = (((((pAlpha << 8) | R) << 8) | G) << 8) | B;
                }
                else
                {
                    // A partly transparent entry gets an alpha taken from the high byte of
                    // A*pAlpha. Example: A = 128 and pAlpha = 128 gives 16384 >> 8 = 64.
                    poTempPalette[i] = (((((((A * pAlpha) & 0xFF00) | R) << 8) | G) << 8) | B);
                }
            }



            return poTempPalette;
        }


        /// <summary>
        /// Colour drawing for a 1-bit image through the inverted matrix cm. Each device pixel of
        /// the locked piece is mapped to an image position, the bit there picks palette entry 1 or
        /// 0, and ProcessColor blends it over the existing pixel using the blend mode. offsetX and
        /// offsetY are the device coordinates of the piece's first pixel, and width and height are
        /// its size.
        /// </summary>
        protected unsafe void LoopOther_1Bit_NN(APDFGraphics pPDFGraphics, Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm,
                                                float offsetX, float offsetY, int width, int height, int pDimValue)
        {
            byte iAlpha = pPDFGraphics.FillOpacity;
            // The soft mask of the graphics object is read only when this image is not itself of
            // MaskType.SMask. Otherwise smAsk stays null and every pixel takes the no-mask route.
            byte[] smAsk = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            Core.Utilities.Graphics.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            // Create an temp palette with dimming & maybe alpha applied
            int[] oTempPalette = BuildTempPalette(iAlpha, pDimValue);

            // Only entries 0 and 1 are read, so the palette must have at least two entries.
            var color0 = oTempPalette[0];
            var color1 = oTempPalette[1];

            // cm is [m11, m12, m21, m22, dx, dy] as in DrawMask. For device (X, Y), image x =
            // cm[0]*X + cm[2]*Y + cm[4] and image y = cm[1]*X + cm[3]*Y + cm[5].
            var a = cm[2];
            var b = cm[3];
            var c = cm[4];
            var d = cm[5];

            int* ptr;

            // The cast throws if m_oData holds something other than a byte array.
            var dstdata = (byte[])m_oData;
            var bit0 = cm[0];
            var bit1 = cm[1];

            // Fast path with neither dimming nor soft mask. It uses the three-argument
            // ProcessColor and needs no per-pixel mask lookup.
            if (pDimValue == -1 && smAsk == null)
            {
                // Scan lines are processed bottom-up, and scan line y of the locked piece is
                // treated as device row offsetY + y.
                for (int y = height - 1; y >= 0; y--)
                {
                    ptr = (int*)((byte*)bmpData.Scan0 + y * stride);

                    // The row-constant terms cm[2]*Y + cm[4] and cm[3]*Y + cm[5] are computed once
                    // per row. ix0 starts one left of offsetX because it is incremented before
                    // use.
                    var i1 = offsetY + y;
                    var ix0 = offsetX - 1;
                    var m0 = a * i1 + c;
                    var m1 = b * i1 + d;

                    for (int x = 0; x < width; x++)
                    {
                        ix0 += 1;
                        var tmpx = bit0 * ix0 + m0;
                        var fx = tmpx;
                        var ix = (int)tmpx;

                        var tmpy = bit1 * ix0 + m1;
                        var fy = tmpy;
                        var iy = (int)tmpy;

                        // The bounds test uses the float values because the int casts truncate
                        // toward zero, so fx = -0.5 would otherwise become column 0 and be drawn.
                        // Pixels that map outside the image keep their background colour.
                        if (fx < 0 || fy < 0 || fx >= m_iWidth || fy >= m_iHeight) continue;

                        // offset is a bit index: m_iStride is bytes per image row, and << 3 turns
                        // it into bits. Bits are read most-significant first, with offset >> 3 as
                        // the byte and 1 << (~offset & 7) as the bit. Example: m_iStride = 4, iy =
                        // 2, ix = 10 gives offset 74, byte 9 and mask 1 << 5.
                        var offset = (((iy) * m_iStride) << 3) + ix;


                        // fix the color palett mapping
                        ptr[x] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x],
                                                       (dstdata[offset >> 3] & (1 << (~offset & 7))) != 0
                                                         ? color1
                                                         : color0, eBlendMode);
                    }
                }

                return;
            }

            for (int y = height - 1; y >= 0; y--)
            {
                byte bytVal;
                // The soft mask is indexed as one byte per background pixel, row-major, with
                // BackgroundRectangle.Width bytes per row. The row start comes from pBmpRect's
                // origin, and x is added per pixel.
                int bytOffset = ((pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                ptr = (int*)((byte*)bmpData.Scan0 + y * stride);

                var i1 = offsetY + y;
                var ix0 = offsetX - 1;
                var m0 = a * i1 + c;
                var m1 = b * i1 + d;

                for (int x = 0; x < width; x++)
                {
                    ix0 += 1;
                    var tmpx = bit0 * ix0 + m0;
                    var fx = tmpx;
                    var ix = (int)tmpx;

                    var tmpy = bit1 * ix0 + m1;
                    var fy = tmpy;
                    var iy = (int)tmpy;

                    if (fx < 0 || fy < 0 || fx >= m_iWidth || fy >= m_iHeight) continue;

                    var offset = (((iy) * m_iStride) << 3) + ix;

                    // When only dimming applies and there is no soft mask, the mask value is 255.
                    bytVal = ((smAsk == null) ? (byte)255 : smAsk[bytOffset + x]);

                    // fix the color palett mapping
                    ptr[x] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x], bytVal,
                                                   (dstdata[offset >> 3] & (1 << (~offset & 7))) != 0
                                                     ? color1
                                                     : color0, eBlendMode, -1);
                }
            }
        }

        /// <summary>
        /// Mask variant of the 1-bit loop. It uses the same sampling and bit addressing, but passes
        /// raw palette entries 0 and 1 to ProcessMask, with no opacity, dimming, soft mask or blend
        /// mode.
        /// </summary>
        protected unsafe void LoopOther_Mask_1Bit_NN(APDFGraphics pPDFGraphics, Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm,
                                                     float offsetX, float offsetY, int width, int height)
        {
            var color0 = m_oPaletteEntries[0];
            var color1 = m_oPaletteEntries[1];

            var a = cm[2];
            var b = cm[3];
            var c = cm[4];
            var d = cm[5];

            int* ptr;

            var dstdata = (byte[])m_oData;
            var bit0 = cm[0];
            var bit1 = cm[1];

            for (int y = height - 1; y >= 0; y--)
            {
                ptr = (int*)((byte*)bmpData.Scan0 + y * stride);

                var i1 = offsetY + y;
                var ix0 = offsetX - 1;
                var m0 = a * i1 + c;
                var m1 = b * i1 + d;

                for (int x = 0; x < width; x++)
                {
                    ix0 += 1;
                    var tmpx = bit0 * ix0 + m0;
                    var fx = tmpx;
                    var ix = (int)tmpx;

                    var tmpy = bit1 * ix0 + m1;
                    var fy = tmpy;
                    var iy = (int)tmpy;

                    if (fx < 0 || fy < 0 || fx >= m_iWidth || fy >= m_iHeight) continue;

                    var offset = (((iy) * m_iStride) << 3) + ix;

                    // fix the color palett mapping
                    ptr[x] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessMask(ptr[x],
                                                       (dstdata[offset >> 3] & (1 << (~offset & 7))) != 0
                                                         ? color1
                                                         : color0);
                }
            }
        }

        /// <summary>
        /// Colour loop for 8-bit data. The byte at iy * m_iStride + ix indexes the temporary
        /// palette, so the palette must cover every index the data contains, up to 256 entries.
        /// Opacity, dimming, soft mask and blend mode are handled as in the 1-bit loop.
        /// </summary>
        protected unsafe void LoopOther_8Bit_NN(APDFGraphics pPDFGraphics, Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX,
                                            float offsetY, int width, int height, int pDimValue)
        {
            byte iAlpha = pPDFGraphics.FillOpacity;
            byte[] smAsk = m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null;
            Core.Utilities.Graphics.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            // Create an temp palette with dimming & maybe alpha applied
            int[] tempPaletteEntries = BuildTempPalette(iAlpha, pDimValue);

            float x, y;
            int ix, iy;

            var bit0 = cm[0];
            var bit1 = cm[1];
            var a = cm[2];
            var b = cm[3];
            var c = cm[4];
            var d = cm[5];

            int* ptr;
            var dstdata = (byte[])m_oData;

            // Fast path with neither dimming nor soft mask, using the three-argument ProcessColor.
            if (pDimValue == -1 && smAsk == null)
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    ptr = (int*)((byte*)bmpData.Scan0 + i * stride);

                    var i1 = offsetY + i;
                    var ix0 = offsetX - 1;
                    var m0 = a * i1 + c;
                    var m1 = b * i1 + d;

                    for (int x0 = 0; x0 < width; x0++)
                    {
                        ix0 += 1;

                        var tmpx = bit0 * ix0 + m0;
                        x = tmpx;
                        ix = (int)tmpx;

                        var tmpy = bit1 * ix0 + m1;
                        y = tmpy;
                        iy = (int)tmpy;

                        // Float bounds test as in the 1-bit loop, so that negative fractions are
                        // not truncated into column or row 0.
                        if (x < 0 || y < 0 || x >= m_iWidth || y >= m_iHeight) continue;

                        ptr[x0] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(ptr[x0],
                                               tempPaletteEntries[(int)dstdata[(iy * m_iStride) + ix]],
                                               eBlendMode);
                    }
                }
                return;
            }

            for (int i = height - 1; i >= 0; i--)
            {
                // Soft-mask row start, one byte per background pixel with
                // BackgroundRectangle.Width bytes per row, taken from pBmpRect's origin.
                var iSMAsk = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                ptr = (int*)((byte*)bmpData.Scan0 + i * stride);

                var i1 = offsetY + i;
                var ix0 = offsetX - 1;
                var m0 = a * i1 + c;
                var m1 = b * i1 + d;

                for (int x0 = 0; x0 < width; x0++)
                {
                    ix0 += 1;

                    var tmpx = bit0 * ix0 + m0;
                    x = tmpx;
                    ix = (int)tmpx;

                    var tmpy = bit1 * ix0 + m1;
                    y = tmpy;
                    iy = (int)tmpy;

                    if (x < 0 || y < 0 || x >= m_iWidth || y >= m_iHeight) continue;

                    var srcColor = ptr[x0];

                    // A missing soft mask gives the value 255. The trailing -1 is passed as in the
                    // 1-bit loop.
                    ptr[x0] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessColor(srcColor,
                                                        (smAsk == null) ? (byte)255 : smAsk[iSMAsk + x0],
                                                        tempPaletteEntries[(int)dstdata[(iy * m_iStride) + ix]],
                                                        eBlendMode, -1);
                }
            }
        }

        /// <summary>
        /// Mask variant of the 8-bit loop. Each image byte indexes the raw m_oPaletteEntries, and
        /// the entry goes to ProcessMask with no opacity, dimming, soft mask or blend mode.
        /// </summary>
        protected unsafe void LoopOther_Mask_8Bit_NN(APDFGraphics pPDFGraphics, Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX,
                                            float offsetY, int width, int height)
        {
            float x, y;
            int ix, iy;

            var colors = m_oPaletteEntries;
            var bit0 = cm[0];
            var bit1 = cm[1];
            var a = cm[2];
            var b = cm[3];
            var c = cm[4];
            var d = cm[5];

            int* ptr;
            var dstdata = (byte[])m_oData;

            for (int i = height - 1; i >= 0; i--)
            {
                ptr = (int*)((byte*)bmpData.Scan0 + i * stride);

                var i1 = offsetY + i;
                var ix0 = offsetX - 1;
                // Row-constant matrix terms are computed once per scan line, and ix0 starts one
                // left of offsetX because it is incremented before use.
                var m0 = a * i1 + c;
                var m1 = b * i1 + d;

                for (int x0 = 0; x0 < width; x0++)
                {
                    ix0 += 1;

                    var tmpx = bit0 * ix0 + m0;
                    x = tmpx;
                    ix = (int)tmpx;

                    var tmpy = bit1 * ix0 + m1;
                    y = tmpy;
                    iy = (int)tmpy;

                    // Float bounds test as in the other loops. Device pixels that map outside the
                    // image are left unchanged.
                    if (x < 0 || y < 0 || x >= m_iWidth || y >= m_iHeight) continue;

                    var srcColor = ptr[x0];

                    ptr[x0] = PDF.PDFGraphics.Rendering.APDFGraphics.ProcessMask(srcColor,
                                                       colors[(int)dstdata[(iy * m_iStride) + ix]]);
                }
            }
        }

        #endregion
    }
}
