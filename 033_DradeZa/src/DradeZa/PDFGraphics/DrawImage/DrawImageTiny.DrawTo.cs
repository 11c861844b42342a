/*
 * Renders a raster image, held as raw bytes (m_oData) with a pixel format, palette, width, height
 * and row stride, by writing straight into the locked 32bpp pixels of a buffered background
 * bitmap. The unscaled path copies the image at a point. The transformed path maps the three
 * stored draw points through a six-element matrix, sorts the result into an orientation and takes
 * a bounding rectangle. It then splits that rectangle by the clip rectangles, and for each piece
 * locks the background and dispatches to a per-orientation, per-pixel-format loop. The color
 * overloads overwrite palette entry 0 in place, so later draws keep that color. Every lock is
 * released in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Copies the image 1:1 into bmBuffer with its top-left at point, limited to rcClip; only
        /// the rows and columns inside the intersection are touched.
        /// </summary>
        internal unsafe void DrawUnscaledBG(Bitmap bmBuffer, Rectangle rcClip, Point point)
        {
            BitmapData bmData = null;

            try
            {
                // make limits
                Rectangle rcInt = new Rectangle(point.X, point.Y, m_iWidth, m_iHeight);
                // Rectangle.Intersect gives an empty rectangle when the two do not overlap, so
                // both sizes become zero and the guard below skips locking entirely.
                rcInt = Rectangle.Intersect(rcClip, rcInt); // intersection area

                // calculate imag rect limits
                int iBmpHeight = rcInt.Height;
                int iBmpWidth = rcInt.Width;
                // Source column where copying starts: zero when the image starts at or right of x
                // = 0, otherwise the number of columns left of zero, e.g. point.X = -5 starts at
                // source column 5.
                int iImgWidth = (point.X > 0 ? 0 : -point.X);   // offset X
                // Source row offset when the image starts above y = 0: the image rows remaining
                // below the visible band, e.g. m_iHeight 100, point.Y -30 and 50 visible rows
                // gives 100 - 30 - 50 = 20; a fully visible bottom gives 0.
                int iImgHeight = (point.Y > 0 ? 0 : m_iHeight + point.Y - iBmpHeight);  // offset Y

                // A zero width or height means nothing is visible, and LockBits is not called with
                // an empty rectangle.
                if (iBmpHeight != 0 && iBmpWidth != 0)  // sanity
                {
                    // lock bits
                    bmData = bmBuffer.LockBits(rcInt, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                    int iDestStride = bmData.Stride;    // As per documentation very important to use Stride here, not the width in bytes

                    // Destination row index inside the locked area; every format loop walks it
                    // from the last row up to row 0.
                    int bByte;
                    // Every pixel is blended over the existing buffer pixel, so the background
                    // under the image shows through transparent source pixels.
                    // based on image PixelFormat 1,8,24,32 ..
                    switch (m_ePixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            {
                                // Clear bits take palette entry 0 and set bits take entry 1, so
                                // the palette must hold at least two entries.
                                int o1bpp1 = m_oPaletteEntries[0];
                                int o1bpp2 = m_oPaletteEntries[1];
                                for (bByte = iBmpHeight - 1; bByte >= 0; --bByte)
                                {
                                    // Start of destination row bByte; the stride is used because
                                    // locked rows may be padded beyond width * 4 bytes.
                                    int* iPDestBase = (int*)((byte*)bmData.Scan0 + (iDestStride * bByte));
                                    // Source position counted in bits: column offset plus row *
                                    // stride * 8, e.g. stride 4, row 2, offset 3 gives 3 + 64 =
                                    // 67.
                                    int iX = iImgWidth + ((iImgHeight + bByte) * m_iStride << 3);
                                    // Bits are read most significant first: byte iX >> 3, mask
                                    // 0x01 << (7 - iX % 8); for bit 67 that is byte 8, mask 0x10,
                                    // and bit 64 would be mask 0x80.
                                    for (int bX = 0; bX < iBmpWidth; ++bX)
                                    {
                                        *(iPDestBase + bX) = APDFGraphics.ApplyBlend(
                                            *(iPDestBase + bX),
                                            (this.m_oData[iX >> 3] & (0x01 << (~(iX) & 0x07))) != 0 ? o1bpp2 : o1bpp1,
                                            BlendModeEnum.Normal);
                                        // One source bit per destination pixel, so a row crosses
                                        // into the next source byte every eight pixels.
                                        ++iX;
                                    }
                                }
                            }
                            break;
                        case PixelFormat.Format8bppIndexed:
                            {
                                // Each source byte is an index into m_oPaletteEntries, and the
                                // palette color is blended over the buffer pixel.
                                for (bByte = iBmpHeight - 1; bByte >= 0; --bByte)
                                {
                                    int* iPDestBase = (int*)((byte*)bmData.Scan0 + (iDestStride * bByte));
                                    // Byte index of the first source pixel: column offset plus
                                    // source row times stride.
                                    int iX = (iImgWidth + ((iImgHeight + bByte)) * m_iStride);
                                    for (int bX = 0; bX < iBmpWidth; ++bX)
                                        *(int*)(iPDestBase + bX) = APDFGraphics.ApplyBlend(*(iPDestBase + bX), m_oPaletteEntries[this.m_oData[iX++]], BlendModeEnum.Normal);
                                }
                            }
                            break;
                        case PixelFormat.Format24bppRgb:
                            {
                                // The column offset counts pixels until here; it becomes a byte
                                // offset for three-byte pixels.
                                iImgWidth *= 3;    // 3 bytes per pixel
                                for (bByte = iBmpHeight - 1; bByte >= 0; --bByte)
                                {
                                    // Byte pointer, because this format is copied byte by byte
                                    // rather than as whole ints.
                                    byte* iPDestBase = (byte*)((byte*)bmData.Scan0 + (iDestStride * bByte));
                                    int iX = (iImgWidth + ((iImgHeight + bByte)) * m_iStride);
                                    for (int bX = 0; bX < iBmpWidth; ++bX)
                                    {
                                        // Destination pixels are four bytes while source pixels
                                        // are three, so pixel bX starts at byte bX * 4 (bX = 2
                                        // gives bytes 8 to 10). The three source bytes are copied
                                        // in order with no blending, and the destination's fourth
                                        // byte keeps its previous value.
                                        int i = bX << 2;
                                        *(iPDestBase + i++) = this.m_oData[iX++];
                                        *(iPDestBase + i++) = this.m_oData[iX++];
                                        *(iPDestBase + i) = this.m_oData[iX++];
                                    }
                                }
                            }
                            break;
                        case PixelFormat.Format32bppArgb:
                            {
                                // The column offset becomes a byte offset for four-byte pixels.
                                iImgWidth *= 4;    //  4 bytes per pixel
                                for (bByte = iBmpHeight - 1; bByte >= 0; --bByte)
                                {
                                    int* iPDestBase = (int*)((byte*)bmData.Scan0 + (iDestStride * bByte));
                                    int iX = (iImgWidth + ((iImgHeight + bByte)) * m_iStride);
                                    for (int bX = 0; bX < iBmpWidth; ++bX)
                                    {
                                        // Builds the int little-endian: byte iX is the lowest byte
                                        // and iX + 3 the highest, matching the blue, green, red,
                                        // alpha memory order of 32bpp ARGB; bytes 10, 20, 30, 255
                                        // give 0xFF1E140A.
                                        int iARGB = ((this.m_oData[iX + 3] << 0x8 | this.m_oData[iX + 2]) << 0x8 | this.m_oData[iX + 1]) << 0x8 | this.m_oData[iX];
                                        *(iPDestBase + bX) = APDFGraphics.ApplyBlend(*(iPDestBase + bX), iARGB, BlendModeEnum.Normal);
                                        // Steps one four-byte source pixel.
                                        iX += 4;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            finally
            {
                // bmData is set only after LockBits succeeds, so the unlock happens exactly when a
                // lock was taken, even if the copy throws.
                if (bmData != null)
                    bmBuffer.UnlockBits(bmData);
            }
        }

        /// <summary>
        /// A buffered graphics gets the image written directly into its background bitmap; any
        /// other non-null graphics gets a temporary bitmap drawn through DrawImageUnscaled; a null
        /// graphics draws nothing.
        /// </summary>
        public override unsafe void DrawUnscaled(APDFGraphics pGraphics, Point pPoint)
        {
            if (pGraphics is PDFGraphicsGDIBuffered)
            {
                Bitmap bmBuffer = (pGraphics as PDFGraphicsGDIBuffered).GetBackgroundBmp();
                // The background rectangle serves as the clip, so pixels outside the buffer's area
                // are never addressed.
                Rectangle rcClip = pGraphics.BackgroundRectangle;

                DrawUnscaledBG(bmBuffer, rcClip, pPoint);
            }
            else if (pGraphics != null)
            {
                // m_oData stays pinned for as long as the temporary bitmap exists, because the
                // bitmap is built from the array's address.
                fixed (byte* ptr = m_oData)
                {
                    Bitmap bmImage = GetBitmap(new IntPtr(ptr));
                    pGraphics.DrawImageUnscaled(bmImage, pPoint);
                    // Disposed inside the fixed block so the bitmap never outlives the pin on
                    // m_oData.
                    bmImage.Dispose();
                }
            }
        }


        // used for forced color
        internal override void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, Color c)
        {
            // Only a two-entry palette is changed: entry 0, the color for clear bits, is replaced
            // and stays replaced for every later draw of this image.
            if (m_oPaletteEntries.Length == 2)
                m_oPaletteEntries[0] = c.ToArgb();
            // Draws at the origin after the palette change.
            DrawUnscaled(g, Point.Empty);
        }

        /// <summary>
        /// Same palette replacement as the overload above, then an unscaled draw at p.
        /// </summary>
        internal void DrawUnscaled(APDFGraphics g, Point p, Color c)
        {
            // Entry 0 is the color for clear bits in the 1bpp path, so only clear pixels take
            // color c; set pixels keep entry 1.
            if (m_oPaletteEntries.Length == 2)// 1bpp masks
                m_oPaletteEntries[0] = c.ToArgb();
            DrawUnscaled(g, p);
        }


        /// <summary>
        /// Classifies how the clip rectangles cover pBmpDrawRect and only sends a silent report;
        /// nothing is clipped or drawn here.
        /// </summary>
        protected void TestClipState(Rectangle pBmpDrawRect, Rectangle[] pClipScan)
        {
            ClipState eTestClipState = ClipState.none;
            // A RectangleF is used for the Contains and IntersectsWith tests; each Rectangle
            // converts to it implicitly.
            var oReOther = new RectangleF();
            foreach (var oRe in pClipScan)
            {
                oReOther = oRe;
                // There is no case for intersects, so once that state is reached it stays until
                // the end.
                switch (eTestClipState)
                {
                    case ClipState.none:
                        // The first rectangle sets the starting state: contains, intersects or
                        // clipped.
                        if (oReOther.Contains(pBmpDrawRect))
                            eTestClipState = ClipState.contains;
                        else if (oReOther.IntersectsWith(pBmpDrawRect))
                            eTestClipState = ClipState.intersects;
                        else
                            eTestClipState = ClipState.clipped;
                        break;
                    case ClipState.contains:
                        // A later rectangle that only partly overlaps downgrades contains to
                        // intersects; a disjoint later rectangle leaves contains as it is.
                        if (!oReOther.Contains(pBmpDrawRect) && oReOther.IntersectsWith(pBmpDrawRect))
                            eTestClipState = ClipState.intersects;
                        break;
                    case ClipState.clipped:
                        // Clipped becomes intersects as soon as any later rectangle overlaps.
                        if (oReOther.IntersectsWith(pBmpDrawRect))
                            eTestClipState = ClipState.intersects;
                        break;
                }
            }
            // A report is sent whenever there is more than one clip rectangle or the single one
            // does not wholly contain the rect; an empty array leaves the state at none and so
            // also reports.
            if (pClipScan.Length > 1 || eTestClipState != ClipState.contains)
                PDFUtil.Report.MsgSilent("DrawImageTiny", "count");
        }

        /// <summary>
        /// Transforms the image's three draw points by pElements, finds the device rectangle they
        /// cover, and draws it once per clip rectangle that overlaps it. pPDFGraphics must be a
        /// PDFGraphicsGDI here and a PDFGraphicsGDIBuffered for the drawing; otherwise the as-cast
        /// yields null and the member access throws.
        /// </summary>
        public override void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, bool pWidenRect = true)
        {
            Rectangle[] rcClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
            // No clip rectangles means nothing is visible, and without draw points there is
            // nothing to place.
            if (rcClipScan.Length == 0 || m_oDrawPoints == null)
                return;

            // transform points from ctm space to points...
            PointF[] oPoints = new PointF[] { m_oDrawPoints[0], m_oDrawPoints[1], m_oDrawPoints[2] };
            float dPointX, dPointY;
            // The points are copied into a new array first, so m_oDrawPoints is never changed by
            // the transform.
            for (int i = 0; i < PDFRectangle.THREE_POINTS; ++i)
            {
                dPointX = oPoints[i].X;
                dPointY = oPoints[i].Y;
                // pElements is an affine matrix [a b c d e f]: x' = a x + c y + e and y' = b x + d
                // y + f, e.g. {2, 0, 0, 3, 10, 20} maps (1, 1) to (12, 23).
                oPoints[i].X = pElements[0] * dPointX + pElements[2] * dPointY + pElements[4];
                oPoints[i].Y = pElements[1] * dPointX + pElements[3] * dPointY + pElements[5];
            }

            // The orientation decides both how the bounding rectangle is computed and which pixel
            // loop DrawToFast uses.
            OrthogonalEnum eOrthoEnum = PDFRectangle.GetOrthogonalEnum(oPoints);
            Rectangle rcDrawRect;
            // Axis-aligned orientations get the orthogonal bounding box, optionally widened as
            // pWidenRect requests; any other orientation gets the general bounding box.
            if (eOrthoEnum != OrthogonalEnum.None)
                rcDrawRect = PDFRectangle.GetBoundingRectOrthogonal(oPoints, widenRectForBitmapDrawing: pWidenRect);
            else
                rcDrawRect = PDFRectangle.GetBoundingRectNoneOrthogonal(oPoints);
            
            // Limits drawing to the background bitmap; an empty result leads to zero-size work
            // below.
            Rectangle rcIntercestRect = Rectangle.Intersect(pPDFGraphics.BackgroundRectangle, rcDrawRect);

            int iLen = rcClipScan.Length;
            // With a single clip rectangle its intersection is passed directly, and DrawToFast
            // returns early if that is empty.
            if (iLen == 1)
                DrawToFast(pPDFGraphics, oPoints, eOrthoEnum, rcDrawRect, Rectangle.Intersect(rcClipScan[0], rcIntercestRect), pDimValue);
            else
            {
                int iBmpTop = rcIntercestRect.Top;
                int iBmpBottom = rcIntercestRect.Bottom;
                int iBmpLeft = rcIntercestRect.Left;
                int iBmpRight = rcIntercestRect.Right;
                int iTemp;
                // Orders the edges so top <= bottom and left <= right before the overlap test.
                if (iBmpTop > iBmpBottom)
                {
                    iTemp = iBmpTop;
                    iBmpTop = iBmpBottom;
                    iBmpBottom = iTemp;
                }
                if (iBmpRight < iBmpLeft)
                {
                    iTemp = iBmpRight;
                    iBmpRight = iBmpLeft;
                    iBmpLeft = iTemp;
                }
                int iHeight = rcIntercestRect.Height;
                int iWidth = rcIntercestRect.Width;

                // Nothing is visible when the visible draw area is empty, so no clip rectangle is
                // examined.
                if (iHeight != 0 && iWidth != 0)
                {
                    // Each overlapping clip rectangle is a separate DrawToFast pass with the same
                    // points and draw rect, so the background is locked and unlocked once per
                    // pass.
                    for (int i = rcClipScan.Length - 1; i >= 0; --i)
                    {
                        Rectangle rcClip = rcClipScan[i];
                        // The comparisons are inclusive, so rectangles that only touch an edge
                        // pass; their intersection then has zero size and DrawToFast returns at
                        // once.
                        if (rcClip.Bottom >= iBmpTop && rcClip.Top <= iBmpBottom && rcClip.Right >= iBmpLeft && rcClip.Left <= iBmpRight)
                        {
                            Rectangle rcSubIntercest = Rectangle.Intersect(rcClip, rcIntercestRect);
                            DrawToFast(pPDFGraphics, oPoints, eOrthoEnum, rcDrawRect, rcSubIntercest, pDimValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the part of pDrawRect that falls inside pIntercestRect. It locks that area of the
        /// background bitmap and computes, per orientation, how many clipped rows or columns to
        /// skip. It then hands the result to the loop for the orientation and m_ePixelFormat.
        /// </summary>
        protected virtual void DrawToFast(APDFGraphics pPDFGraphics, PointF[] pPoints, OrthogonalEnum pOrthogonalEnum, Rectangle pDrawRect, Rectangle pIntercestRect, int pDimValue)
        {
            int iHeight = pIntercestRect.Height;
            int iWidth = pIntercestRect.Width;
            // An empty intersection draws nothing and takes no lock.
            if (iHeight == 0 || iWidth == 0)
                return;

            BitmapData oBackgroundBmpData = null;

            int iImageHeight = pDrawRect.Height;
            int iImageWidth = pDrawRect.Width;

            int dDestStride = 0;
            int iDestRowOffset, iDestColOffset;

            float _1Dx, _1Dy;
            // Source pixels per destination pixel; the loops step through the image by these
            // amounts.
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    // we loop the opposite of the real bmp size, also we need to rotate 90 degrees
                    _1Dx = m_iWidth / ((float)iImageHeight);
                    _1Dy = m_iHeight / ((float)iImageWidth);
                    break;
                default:
                    // e.g. a 200 by 100 image drawn into a 100 by 50 rect gives _1Dx = 2 and _1Dy
                    // = 2.
                    _1Dx = m_iWidth / ((float)iImageWidth);
                    _1Dy = m_iHeight / ((float)iImageHeight);
                    break;
            }

            try
            {
                // Locks only the intersection, so the loops address pixels relative to its
                // top-left; the unlock in finally must reach the same bitmap through
                // GetBackgroundBmp.
                oBackgroundBmpData = (pPDFGraphics as PDFGraphicsGDIBuffered).GetBackgroundBmp().LockBits(pIntercestRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                dDestStride = oBackgroundBmpData.Stride;

                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        // always inverts img
                        Rectangle rcTemp = new Rectangle(0, m_iHeight, m_iWidth, -m_iHeight);
                        // The Matrix constructor maps the rectangle's upper-left, upper-right and
                        // lower-left corners to the three points; with Y = m_iHeight and a
                        // negative height these corners are (0, m_iHeight), (m_iWidth, m_iHeight)
                        // and (0, 0).
                        Matrix oMatrix = new Matrix(rcTemp, pPoints);
                        // The inverse maps destination pixels back to image coordinates, which the
                        // loops use to pick a source pixel for each destination pixel.
                        oMatrix.Invert();
                        float[] fElements = oMatrix.Elements;
                        // The six elements are read before the native matrix is released, and only
                        // the array is used afterwards.
                        oMatrix.Dispose();

                        // clip by draw rect
                        float dOX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                        // Negative origins are clamped to zero before the loops use them.
                        float dOY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;

                        // Pixel formats other than these four draw nothing, and so does any
                        // orientation value without a case below.
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, fElements, dOX, dOY, iWidth, iHeight, pDimValue);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, fElements, dOX, dOY, iWidth, iHeight, pDimValue);
                                break;
                            case PixelFormat.Format24bppRgb:
                                LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, fElements, dOX, dOY, iWidth, iHeight, pDimValue);
                                break;
                            case PixelFormat.Format32bppArgb:
                                LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, fElements, dOX, dOY, iWidth, iHeight, pDimValue);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomLeft:
                        // This offset equals intersect.Bottom - draw.Bottom and is negative by the
                        // number of rows clipped at the bottom; e.g. draw Y 0 height 100 with
                        // intersect height 80 gives -20, so sampling starts at source row 20 *
                        // _1Dy.
                        iDestColOffset = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iImageHeight);
                        float dY = iDestColOffset > 0 ? 0 : -iDestColOffset * _1Dy;
                        // Columns clipped on the left of the draw rect.
                        iDestRowOffset = pIntercestRect.X - pDrawRect.X;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopRightDown:
                        // Negative by the number of rows clipped at the top; for this turned
                        // orientation those rows advance the source x position by _1Dx each,
                        // giving dX.
                        iDestRowOffset = pDrawRect.Y - pIntercestRect.Y;
                        iDestColOffset = pIntercestRect.X - pDrawRect.X;
                        float dX = iDestRowOffset > 0 ? 0 : -iDestRowOffset * _1Dx;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomRight:
                        // Bottom-clipped rows (negative) give the source y start dY, as in
                        // BottomLeft.
                        iDestColOffset = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iImageHeight);
                        int iDestColClippedOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iImageWidth);
                        // intersect.Right - draw.Right, capped at zero: minus the number of
                        // columns clipped on the right, e.g. 10 columns cut on the right gives
                        // -10.
                        iDestRowOffset = iDestColClippedOffset > 0 ? 0 : iDestColClippedOffset; // we move left just what's clipped
                        dY = iDestColOffset > 0 ? 0 : -iDestColOffset * _1Dy;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopLeftDown:
                        // intersect.Right - draw.Right; the capped value below is minus the number
                        // of columns clipped on the right.
                        iDestRowOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iImageWidth);
                        int iDestRowClippedOffset = pDrawRect.Y - pIntercestRect.Y;
                        iDestColOffset = iDestRowOffset > 0 ? 0 : iDestRowOffset; // we spam left just what's clipped
                        // Rows clipped at the top advance the source x position, since this
                        // orientation turns image x onto the vertical.
                        dX = iDestRowClippedOffset > 0 ? 0 : -iDestRowClippedOffset * _1Dx;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestColOffset, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopLeft:
                        // Columns and rows clipped on the left and top; dY is the source row where
                        // sampling starts, e.g. 15 top rows clipped with _1Dy 2 gives 30.
                        iDestRowOffset = pIntercestRect.X - pDrawRect.X;
                        iDestColOffset = pIntercestRect.Y - pDrawRect.Y;
                        dY = iDestColOffset < 0 ? 0 : iDestColOffset * _1Dy;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestRowOffset, dY, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomRightUp:
                        // Bottom-clipped rows (negative) set the source x start dX, because this
                        // orientation turns image x onto the vertical.
                        iDestColOffset = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iImageHeight);
                        iDestRowClippedOffset = pDrawRect.X - pIntercestRect.X;
                        // Turns the left clip into a positive count of skipped columns, e.g. draw
                        // X 0 and intersect X 12 gives 12.
                        iDestRowOffset = iDestRowClippedOffset > 0 ? 0 : -iDestRowClippedOffset; // we spam left just what's clipped
                        dX = iDestColOffset > 0 ? 0 : -iDestColOffset * _1Dx;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowOffset, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopRight:
                        // intersect.Right - draw.Right; negative when columns are cut on the
                        // right.
                        iDestRowOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iImageWidth);
                        iDestColOffset = pDrawRect.Y - pIntercestRect.Y;
                        // Only the right-side clipping is kept, as a negative column count; the
                        // top clipping becomes the source y start dY.
                        iDestColClippedOffset = iDestRowOffset > 0 ? 0 : iDestRowOffset; // we spam left just what's clipped
                        dY = iDestColOffset > 0 ? 0 : -iDestColOffset * _1Dy;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestColClippedOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestColClippedOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestColClippedOffset, dY, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, iDestColClippedOffset, dY, iWidth, iHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomLeftUp:
                        // Both the right and bottom offsets are measured from the far edges of the
                        // draw rect.
                        iDestRowOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iImageWidth);
                        iDestColOffset = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iImageHeight);
                        iDestRowClippedOffset = iDestRowOffset > 0 ? 0 : iDestRowOffset; // we spam left just what's clipped
                        // Bottom-clipped rows set the source x start, and the capped right offset
                        // gives the negative count of columns cut on the right.
                        dX = iDestColOffset > 0 ? 0 : -iDestColOffset * _1Dx;
                        switch (m_ePixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowClippedOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format8bppIndexed:
                                Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowClippedOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format24bppRgb:
                                Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowClippedOffset, iWidth, iHeight);
                                break;
                            case PixelFormat.Format32bppArgb:
                                Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, oBackgroundBmpData, dDestStride, pDimValue, _1Dx, _1Dy, dX, iDestRowClippedOffset, iWidth, iHeight);
                                break;
                        }
                        break;
                }
            }
            finally
            {
                // Runs even when a loop throws, so the background bitmap is never left locked;
                // clearing the reference prevents a second unlock.
                if (oBackgroundBmpData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).GetBackgroundBmp().UnlockBits(oBackgroundBmpData);
                    oBackgroundBmpData = null;
                }
            }
        }
        
        /// <summary>
        /// Same point transform, bounding and clip splitting as DrawTo, but each piece goes to
        /// DrawMaskFast and no dim value is passed.
        /// </summary>
        public override void DrawMask(APDFGraphics pPDFGraphics, float[] pElements)
        {
            Rectangle[] rcClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
            // No clip rectangles or no draw points means there is nothing to draw.
            if (rcClipScan.Length == 0 || m_oDrawPoints == null)
            return;

            // transform points from ctm space to points...
            PointF[] oPoints = new PointF[] { m_oDrawPoints[0], m_oDrawPoints[1], m_oDrawPoints[2] };
            float dPointX, dPointY;
            for (int i = 0; i < PDFRectangle.THREE_POINTS; ++i)
            {
                dPointX = oPoints[i].X;
                dPointY = oPoints[i].Y;
                oPoints[i].X = pElements[0] * dPointX + pElements[2] * dPointY + pElements[4];
                oPoints[i].Y = pElements[1] * dPointX + pElements[3] * dPointY + pElements[5];
            }

            OrthogonalEnum eOrthoEnum = PDFRectangle.GetOrthogonalEnum(oPoints);
            Rectangle rcDrawRect;
            // Orthogonal masks always use the widened bounding rectangle; DrawTo lets the caller
            // choose.
            if (eOrthoEnum != OrthogonalEnum.None)
                rcDrawRect = PDFRectangle.GetBoundingRectOrthogonal(oPoints, widenRectForBitmapDrawing: true);
            else
                rcDrawRect = PDFRectangle.GetBoundingRectNoneOrthogonal(oPoints);

            Rectangle rcIntercestRect = Rectangle.Intersect(pPDFGraphics.BackgroundRectangle, rcDrawRect);

            int iLen = rcClipScan.Length;
            // A single clip rectangle is intersected and passed directly; an empty result is
            // handled by the callee.
            if (iLen == 1)
                DrawMaskFast(pPDFGraphics, oPoints, eOrthoEnum, rcDrawRect, Rectangle.Intersect(rcClipScan[0], rcIntercestRect));
            else
            {
                int iBmpTop = rcIntercestRect.Top;
                int iBmpBottom = rcIntercestRect.Bottom;
                int iBmpLeft = rcIntercestRect.Left;
                int iBmpRight = rcIntercestRect.Right;
                int iTemp;
                if (iBmpTop > iBmpBottom)
                {
                    iTemp = iBmpTop;
                    iBmpTop = iBmpBottom;
                    iBmpBottom = iTemp;
                }
                if (iBmpRight < iBmpLeft)
                {
                    iTemp = iBmpRight;
                    iBmpRight = iBmpLeft;
                    iBmpLeft = iTemp;
                }
                int iHeight = rcIntercestRect.Height;
                int iWidth = rcIntercestRect.Width;

                if (iHeight != 0 && iWidth != 0)
                {
                    // As in DrawTo, each clip rectangle overlapping the visible area gets its own
                    // pass, walked from last to first.
                    for (int i = rcClipScan.Length - 1; i >= 0; --i)
                    {
                        Rectangle rcClip = rcClipScan[i];
                        if (rcClip.Bottom >= iBmpTop && rcClip.Top <= iBmpBottom && rcClip.Right >= iBmpLeft && rcClip.Left <= iBmpRight)
                        {
                            Rectangle rcSubIntercest = Rectangle.Intersect(rcClip, rcIntercestRect);
                            DrawMaskFast(pPDFGraphics, oPoints, eOrthoEnum, rcDrawRect, rcSubIntercest);
                        }
                    }
                }
            }
        }
    }
}
