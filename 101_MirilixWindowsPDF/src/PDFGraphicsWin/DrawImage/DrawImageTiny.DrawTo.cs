/*
 * Copies an image's pixel buffer into a 32-bit-per-pixel bitmap, either unscaled at a point or
 * through a six-element affine matrix. DrawTo transforms three reference points, bounds the
 * result, intersects it with the background and with each clip rectangle, and calls DrawToFast
 * once for every overlapping piece. DrawToFast locks that piece of the buffered background bitmap,
 * works out scale ratios and starting offsets from the orientation flag, and hands off to a loop
 * chosen by orientation and pixel format. DrawUnscaled writes straight into the background bitmap
 * for buffered GDI targets and otherwise hands the pinned pixel buffer to the target's own draw
 * call. The pixel data, stride, size and palette fields are read by every path, and the two
 * masked-color methods overwrite palette entry 0 before drawing.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.Graphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.Unsafe;
    using DradeZa.PDFTypes.Extended;

    /// <summary>
    /// Sets up for a faster drawing algorithm.
    /// </summary>
    public partial class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Copies the image one-to-one into pBitmap with its corner at pPoint, clipped to pRect.
        /// Each destination row is filled from the matching source row, starting ox pixels in and
        /// oy rows down, and every pixel ends up as four bytes.
        /// </summary>
        internal void DrawUnscaledFast(Bitmap pBitmap, BBRectangle pRect, BBPoint pPoint)
        {
            BitmapData BmpData = null;
            try
            {
                // The image's screen footprint is intersected with the target rectangle, so only
                // the visible part is locked and written.
                Rectangle ImageScreenRectangle = new Rectangle(pPoint.X, pPoint.Y, this.m_iWidth, this.m_iHeight);
                ImageScreenRectangle = Rectangle.Intersect(pRect.ToGDI(), ImageScreenRectangle);

                int BmpDrawHeight = ImageScreenRectangle.Height;
                int BmpDrawWidth = ImageScreenRectangle.Width;
                // A negative X means the image starts left of the visible area, so -X source
                // columns are skipped. For example, X = -15 gives ox = 15.
                int ox = pPoint.X <= 0 ? -pPoint.X : 0;
                // The source rows used end |Y| rows short of the image's last row. For example,
                // with height 100, Y = -20 and 30 visible rows, oy = 100 - 20 - 30 = 50, so rows
                // 50 to 79 are read. A positive Y leaves oy at 0.
                int oy = pPoint.Y <= 0 ? this.m_iHeight + pPoint.Y - BmpDrawHeight : 0;
                // An empty intersection means the image lies wholly outside pRect, so the method
                // returns before any bits are locked.
                if (BmpDrawHeight == 0 || BmpDrawWidth == 0)
                {
                    return;
                }

                // Locking as Format32bppArgb gives four bytes per destination pixel, whatever the
                // bitmap's own format. Scan0 then points at the top-left of the intersected
                // rectangle, not of the whole bitmap.
                BmpData = pBitmap.LockBits(ImageScreenRectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                int BmpDStride = BmpData.Stride;

                byte[] DataArray = this.m_oData;

                // Black is passed as the first argument of each ProcessColor call below, together
                // with the normal blend mode.
                int BlackColor = BBColor.Black.ToArgb();
                unsafe
                {
                    switch (this.m_ePDFPixelFormat)
                    {
                        case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB:
                            {
                                // The source holds three bytes per pixel, so the column offset is
                                // turned into a byte offset.
                                ox *= 3;
                                // Rows run from the bottom of the locked area up. Destination row
                                // y is always read from source row oy + y, so the order does not
                                // change which source row lands where.
                                for (int y = BmpDrawHeight - 1; y >= 0; --y)
                                {
                                    byte* pBmp = (byte*)BmpData.Scan0 + (y * BmpDStride);
                                    // m_iStride is the byte length of one source row, so this is
                                    // the first source byte used for this row.
                                    int ImageIndex = ox + (((oy + y) * this.m_iStride));
                                    for (int x = 0; x < BmpDrawWidth; ++x)
                                    {
                                        // The destination has four bytes per pixel, so x << 2 is
                                        // the pixel's byte offset within the row.
                                        int BmpIndex = x << 2;
                                        // The three source bytes go into the first three bytes of
                                        // the destination pixel in their stored order. The fourth
                                        // byte of each destination pixel is not written here.
                                        pBmp[BmpIndex++] = DataArray[ImageIndex++];
                                        pBmp[BmpIndex++] = DataArray[ImageIndex++];
                                        pBmp[BmpIndex] = DataArray[ImageIndex++];
                                    }
                                }

                                break;
                            }

                        case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB:
                            {
                                // The source holds four bytes per pixel, so the column offset is
                                // turned into a byte offset.
                                ox *= 4;
                                for (int y = BmpDrawHeight - 1; y >= 0; --y)
                                {
                                    int* pBmp = (int*)((byte*)BmpData.Scan0 + (y * BmpDStride));
                                    int ImageIndex = ox + (((oy + y) * this.m_iStride));
                                    for (int x = 0; x < BmpDrawWidth; ++x)
                                    {
                                        // The four source bytes are packed little-endian, with the
                                        // byte at +3 as the highest. Bytes 10, 20, 30, 40 become
                                        // 0x281E140A.
                                        int BGR = ((DataArray[ImageIndex + 3] << 8 | DataArray[ImageIndex + 2]) << 8 | DataArray[ImageIndex + 1]) << 8 | DataArray[ImageIndex];
                                        // The packed value is passed through ProcessColor, with
                                        // black and the normal blend mode, and written as one
                                        // 32-bit pixel.
                                        pBmp[x] = APDFGraphics.ProcessColor(BlackColor, BGR, BlendModeEnum.Normal);
                                        ImageIndex += 4;
                                    }
                                }

                                break;
                            }

                        case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel:
                            {
                                // In one bit per pixel data, a clear bit takes palette entry 0 and
                                // a set bit takes entry 1. Entries 0 and 1 are read here, so the
                                // palette needs at least two entries.
                                int PalatteColor0 = this.m_oPaletteEntries[0];
                                int PalatteColor1 = this.m_oPaletteEntries[1];
                                for (int y = BmpDrawHeight - 1; y >= 0; --y)
                                {
                                    int* pBmp = (int*)((byte*)BmpData.Scan0 + (y * BmpDStride));
                                    // The row's byte offset is shifted left by 3 to make a bit
                                    // index. ox is already counted in pixels, which here are bits,
                                    // so it needs no scaling.
                                    int Index = ox + ((oy + y) * this.m_iStride << 3);
                                    for (int x = 0; x < BmpDrawWidth; ++x)
                                    {
                                        // Index >> 3 picks the byte, and ~Index & 7 equals 7 -
                                        // (Index & 7), so the highest bit is read first. For Index
                                        // = 10 that is byte 1 with mask 0x20.
                                        pBmp[x] = APDFGraphics.ProcessColor(BlackColor, (this.m_oData[Index >> 3] & (1 << (~Index & 7))) != 0 ? PalatteColor1 : PalatteColor0, BlendModeEnum.Normal);
                                        ++Index;
                                    }
                                }

                                break;
                            }

                        case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed:
                            {
                                for (int y = BmpDrawHeight - 1; y >= 0; --y)
                                {
                                    int* pBmp = (int*)((byte*)BmpData.Scan0 + (y * BmpDStride));
                                    // In indexed data each pixel is one byte holding a palette
                                    // index, so ox and the stride are both counted in bytes.
                                    int Index = ox + ((oy + y) * this.m_iStride);
                                    for (int x = 0; x < BmpDrawWidth; ++x)
                                    {
                                        // The byte value picks the palette entry directly, so
                                        // every byte value in the data must be a valid palette
                                        // index.
                                        pBmp[x] = APDFGraphics.ProcessColor(BlackColor, this.m_oPaletteEntries[DataArray[Index]], BlendModeEnum.Normal);
                                        ++Index;
                                    }
                                }

                                break;
                            }
                    }
                }
            }
            finally
            {
                // BmpData stays null when the early return or LockBits itself ends the method, so
                // UnlockBits runs only for a lock that succeeded.
                if (BmpData != null)
                {
                    pBitmap.UnlockBits(BmpData);
                }
            }
        }

        #region ADrawImage

        /// <summary>
        /// Draws the image without clipping based on an origin point, which defaults to (0, 0).
        /// </summary>
        /// <param name="pGraphics">Where to draw the image to.</param>
        /// <param name="pPoint">The point to draw the image to stating from the bottom left.</param>
        public override unsafe void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
        {
            // A buffered GDI target exposes its background bitmap, so the direct copy is used
            // there, clipped to the target's background rectangle.
            if (pGraphics is PDFGraphicsGDIBuffered)
            {
                Bitmap Bitmap = (pGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap;
                BBRectangle Rectangle = pGraphics.BackgroundRectangle;
                this.DrawUnscaledFast(Bitmap, Rectangle, pPoint);
            }
            else
            {
                // If the target is not a buffered GDI target, a null target draws nothing. Any
                // other target gets a bitmap wrapper over the pixel data.
                if (pGraphics != null)
                {
                    // fixed pins m_oData so the pointer handed to GetPDFBitmap stays valid. The
                    // using block disposes the wrapper before the pin is released.
                    fixed (byte* pData = this.m_oData)
                    using (PDFGraphicsTypes.IPDFBitmap BBitmap = this.GetPDFBitmap(new System.IntPtr(pData)))
                    {
                        pGraphics.DrawImageUnscaled(BBitmap, pPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a masked image for debugging purposes ONLY.
        /// </summary>
        /// <param name="g">The graphics interface to draw the image to.</param>
        /// <param name="c">The color that we want to make bold.</param>
        public override void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c)
        {
            // Only a two-entry palette is changed. Entry 0 is overwritten for good, so every later
            // draw of this image uses the new color.
            if (this.m_oPaletteEntries.Length == 2)
            {
                this.m_oPaletteEntries[0] = c.ToArgb();
            }

            // The image is drawn at BBPoint.Empty with whatever palette it now has, changed or
            // not.
            this.DrawUnscaled(g, BBPoint.Empty);
        }

        /// <summary>
        /// Draws a masked image for debugging purposes ONLY.
        /// </summary>
        /// <param name="c">The color that we want to make bold.</param>
        /// <param name="pPoint">Where to draw the image to.</param>
        /// <param name="pGraphics">The graphics interface to draw the image to.</param>
        internal void DrawUnscaledMaskedColorDebugOnly(APDFGraphics pGraphics, BBPoint pPoint, BBColor c)
        {
            // Like the override above, this overwrites palette entry 0 of a two-entry palette for
            // good, but it draws at pPoint.
            if (this.m_oPaletteEntries.Length == 2)
            {
                this.m_oPaletteEntries[0] = c.ToArgb();
            }

            this.DrawUnscaled(pGraphics, pPoint);
        }

        /// <summary>
        /// Classifies how the clip rectangles relate to the draw rectangle and only reports the
        /// outcome through a silent message. Nothing is returned, and no drawing state is changed.
        /// </summary>
        protected void TestClipState(BBRectangle pBmpDrawRect, BBRectangle[] pClipScan)
        {
            // The state starts at none and is set by the first clip rectangle. contains and
            // clipped can later move to intersects. intersects has no case, so once reached it
            // stays. A later rectangle that misses the draw rectangle leaves contains unchanged.
            ClipState State = ClipState.none;
            foreach (BBRectangle ClipRect in pClipScan)
            {
                BBRectangleF Rect = (BBRectangleF)ClipRect;
                switch (State)
                {
                    case ClipState.none:
                        {
                            if (Rect.Contains((BBRectangleF)pBmpDrawRect))
                            {
                                State = ClipState.contains;
                            }
                            else if (Rect.IntersectsWith((BBRectangleF)pBmpDrawRect))
                            {
                                State = ClipState.intersects;
                            }
                            else
                            {
                                State = ClipState.clipped;
                            }

                            break;
                        }

                    case ClipState.contains:
                        {
                            if (!Rect.Contains((BBRectangleF)pBmpDrawRect) && Rect.IntersectsWith((BBRectangleF)pBmpDrawRect))
                            {
                                State = ClipState.intersects;
                            }

                            break;
                        }

                    case ClipState.clipped:
                        {
                            if (Rect.IntersectsWith((BBRectangleF)pBmpDrawRect))
                            {
                                State = ClipState.intersects;
                            }

                            break;
                        }
                }
            }

            // The report fires for any clip list with more than one rectangle, and for a single
            // rectangle that does not fully contain the draw rectangle. An empty list leaves the
            // state at none, so it is reported too.
            if (pClipScan.Length > 1 || State != ClipState.contains)
            {
                DradeZa.Util.PDFUtil.Report.MsgSilent("DrawImageTiny", "count");
            }
        }

        /// <summary>
        /// Draws the image to the PDFGraphics.
        /// </summary>
        /// <param name="pPDFGraphics">Where to draw to.</param>
        /// <param name="pElements">Matrix.</param>
        /// <param name="pDimValue">Smoothing factor.</param>
        /// <param name="pWidenRect">Expands the draw rectangle to prevent aliasing artifacts.</param>
        public override void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, bool pWidenRect = true)
        {
            // if we have no virtual clip then there is NO reason to draw it, and also will cause problems because we try and intersect two rects
            // that do not overlap, and we endup with weird states.
            BBRectangle[] OldClipRect = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
            if (OldClipRect.Length == 0)
            {
                return;
            }

            // Check to make sure we have draw points.
            if (this.m_oDrawPoints == null)
            {
                return;
            }

            // Only the first three draw points are used, so m_oDrawPoints must hold at least
            // three. They are copied so that the transform does not change the stored points.
            BBPointF[] TmpPt = new BBPointF[]
            {
                this.m_oDrawPoints[0], this.m_oDrawPoints[1], this.m_oDrawPoints[2]
            };

            // Transform the points.
            for (int i = 0; i < 3; ++i)
            {
                // The originals are kept because both new coordinates need the old X and Y.
                float nx = TmpPt[i].X;
                float ny = TmpPt[i].Y;
                // The elements are read as an affine matrix [a, b, c, d, e, f], giving x' = a·x +
                // c·y + e and y' = b·x + d·y + f. For (10, 20) with [2, 0, 0, 3, 5, 7], the result
                // is (25, 67).
                TmpPt[i].X = (pElements[0] * nx) + (pElements[2] * ny) + pElements[4];
                TmpPt[i].Y = (pElements[1] * nx) + (pElements[3] * ny) + pElements[5];
            }

            // Get the draw rect.
            OrthogonalEnum VertexFlag = PDFRectangle.GetOrthogonalEnum(TmpPt);

            BBRectangle BmpDrawRect;
            // A flag other than None means the transformed points lie along the axes, and only
            // that bounding rectangle can be widened by pWidenRect.
            if (VertexFlag != OrthogonalEnum.None)
            {
                BmpDrawRect = PDFRectangle.GetBoundingRectOrthogonal(TmpPt, pWidenRect);
            }
            else
            {
                BmpDrawRect = PDFRectangle.GetBoundingRectNoneOrthogonal(TmpPt);
            }

            // Whatever falls outside the background bitmap is dropped before any clip rectangle is
            // applied.
            BBRectangle DrawingRect = BBRectangle.Intersect(pPDFGraphics.BackgroundRectangle, BmpDrawRect);

            BBRectangle[] ClipScan = OldClipRect;

            // If we have a static clip rect we can do some simple setup.
            int count = ClipScan.Length;

            // A single clip rectangle is drawn straight away. An empty result is caught by
            // DrawToFast's own size check.
            if (count == 1)
            {
                // BmpDrawRect is passed whole so that scale ratios and offsets come from the full
                // image placement, while only the clipped part is written.
                this.DrawToFast(pPDFGraphics, TmpPt, VertexFlag, BmpDrawRect, BBRectangle.Intersect(ClipScan[0], DrawingRect), pDimValue);
                return;
            }

            // Setup ranges.
            int Top = DrawingRect.Top;
            int Bottom = DrawingRect.Bottom;
            int Left = DrawingRect.Left;
            int Right = DrawingRect.Right;
            // The edges are put in order so the overlap test below works even when the rectangle's
            // Top lies below its Bottom, or its Right left of its Left.
            if (Top > Bottom)
            {
                int tmp = Top;
                Top = Bottom;
                Bottom = tmp;
            }

            if (Right < Left)
            {
                int tmp = Right;
                Right = Left;
                Left = tmp;
            }

            int VisibleHeight = DrawingRect.Height;
            int VisibleWidth = DrawingRect.Width;
            // An empty visible area means nothing can be drawn with several clip rectangles
            // either.
            if (VisibleHeight == 0 || VisibleWidth == 0)
            {
                return;
            }

            // Clip rectangles are walked from last to first, and each overlapping one causes a
            // separate lock and draw of its own piece.
            int Ti = ClipScan.Length - 1;
            while (Ti >= 0)
            {
                BBRectangle MixedClip = ClipScan[Ti];

                // Will this (this is our "loype" clip) rectangle overlap what we need to draw?
                if (MixedClip.Bottom >= Top && MixedClip.Top <= Bottom && MixedClip.Right >= Left && MixedClip.Left <= Right)
                {
                    // The overlap test above is inclusive, so a rectangle that only touches an
                    // edge still gets here. Its intersection may be empty, in which case
                    // DrawToFast returns without drawing.
                    BBRectangle IntercestRect = BBRectangle.Intersect(MixedClip, DrawingRect);
                    this.DrawToFast(pPDFGraphics, TmpPt, VertexFlag, BmpDrawRect, IntercestRect, pDimValue);
                }

                --Ti;
            }
        }

        /// <summary>
        /// Draws to according to the specified rect.
        /// </summary>
        /// <param name="pPDFGraphics">Where to draw to.</param>
        /// <param name="pPoints">The draw polygoon.</param>
        /// <param name="pOrthogonalEnum">Flag for Optimzation.</param>
        /// <param name="pDrawRect">The rect in which we are drawing.</param>
        /// <param name="pIntercestRect">The location to draw the image.</param>
        /// <param name="pDimValue">Smoothing value.</param>
        protected virtual void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, int pDimValue)
        {
            // An empty clipped piece returns at once, before the bitmap is locked.
            int BmpDrawHeight = pIntercestRect.Height;
            int BmpDrawWidth = pIntercestRect.Width;
            if (BmpDrawHeight == 0 || BmpDrawWidth == 0)
            {
                return;
            }

            BitmapData BmpData = null;
            int DrawRectImgHeight = pDrawRect.Height;
            int DrawRectImgWidth = pDrawRect.Width;
            int BmpDStride = 0;
            float DyDiff;
            float DxDiff;
            int X;
            int Y;
            int Yn;
            int Xn;
            int X2;
            int DYDiff;
            int DXDiff;
            float YRatio;
            float XRatio;
            // The scale ratios are source pixels per destination pixel. Wraps 1, 3, 5 and 7 pair
            // the image width with the draw height, the others pair it with the draw width. For a
            // 200×100 image in a 400×50 rectangle, the default branch gives YRatio = 0.5 and
            // XRatio = 2.
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.OrthoWrap1:
                case OrthogonalEnum.OrthoWrap3:
                case OrthogonalEnum.OrthoWrap5:
                case OrthogonalEnum.OrthoWrap7:
                    YRatio = this.m_iWidth / (float)DrawRectImgHeight;
                    XRatio = this.m_iHeight / (float)DrawRectImgWidth;
                    break;

                default:
                    YRatio = this.m_iWidth / (float)DrawRectImgWidth;
                    XRatio = this.m_iHeight / (float)DrawRectImgHeight;
                    break;
            }

            try
            {
                // Only the clipped piece is locked. The casts assume a buffered GDI target, and
                // row 0 of BmpData is the top row of pIntercestRect.
                BmpData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BmpDStride = BmpData.Stride;
                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        // This rectangle starts at the image's height with a negative height, so
                        // it is flipped vertically. The matrix built from it maps image space onto
                        // the three transformed points. Inverting it maps destination pixels back
                        // to image pixels for the loops.
                        BBRectangle UnitSqr = new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight);
                        BBMatrix Mat = new BBMatrix((BBRectangleF)UnitSqr, pPoints);
                        Mat.Invert();
                        float[] Matrix = Mat.Elements;
                        // Negative piece coordinates are clamped to 0. The piece's X goes into
                        // MatrixYOffset and its Y into MatrixXOffset, in that order.
                        float MatrixYOffset = pIntercestRect.X < 0 ? 0 : (float)pIntercestRect.X;
                        float MatrixXOffset = pIntercestRect.Y < 0 ? 0 : (float)pIntercestRect.Y;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, Matrix, MatrixYOffset, MatrixXOffset, BmpDrawWidth, BmpDrawHeight, pDimValue); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, Matrix, MatrixYOffset, MatrixXOffset, BmpDrawWidth, BmpDrawHeight, pDimValue); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, Matrix, MatrixYOffset, MatrixXOffset, BmpDrawWidth, BmpDrawHeight, pDimValue); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, Matrix, MatrixYOffset, MatrixXOffset, BmpDrawWidth, BmpDrawHeight, pDimValue); break;
                        }

                        break;

                    case OrthogonalEnum.OrthoWrap4:
                        // This is the piece's bottom edge minus the draw rectangle's bottom edge,
                        // so a negative value is the gap left at the bottom. Scaled by XRatio it
                        // becomes the source offset. With draw height 100 and a piece covering the
                        // top 60 rows, the gap is -40 and DxDiff = 40·XRatio.
                        DyDiff = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - DrawRectImgHeight);
                        DxDiff = DyDiff > 0 ? 0 : -DyDiff * XRatio;
                        X = pIntercestRect.X - pDrawRect.X;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DxDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DxDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DxDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DxDiff, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // X is negative when the piece starts below the draw rectangle's top, and that
                    // gap is scaled by YRatio. Y is the piece's left inset from the draw
                    // rectangle.
                    case OrthogonalEnum.OrthoWrap3:
                        X = pDrawRect.Y - pIntercestRect.Y;
                        Y = pIntercestRect.X - pDrawRect.X;
                        DyDiff = X > 0 ? 0 : -X * YRatio;

                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // Both the right and the bottom gaps are measured. The right gap is passed as
                    // zero or negative in X, and the bottom gap is scaled by XRatio into DyDiff.
                    case OrthogonalEnum.OrthoWrap6:
                        DYDiff = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - DrawRectImgHeight);
                        DXDiff = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - DrawRectImgWidth);
                        X = DXDiff > 0 ? 0 : DXDiff;
                        DyDiff = DYDiff > 0 ? 0 : -DYDiff * XRatio;

                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // The right gap is passed as zero or negative in Xn. The top gap, draw.Y -
                    // piece.Y, is turned into a positive source offset through YRatio.
                    case OrthogonalEnum.OrthoWrap1:
                        DXDiff = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - DrawRectImgWidth);
                        X = pDrawRect.Y - pIntercestRect.Y;
                        Xn = DXDiff > 0 ? 0 : DXDiff;
                        DyDiff = X > 0 ? 0 : -X * YRatio;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Xn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Xn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Xn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Xn, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // These are the piece's offsets from the draw rectangle's top-left. Only Y is
                    // scaled, with XRatio, and a negative Y gives 0. Draw at (100, 50), piece at
                    // (120, 80) and XRatio 2 give X = 20 and DyDiff = 60.
                    case OrthogonalEnum.OrthoWrap0:
                        X = pIntercestRect.X - pDrawRect.X;
                        Y = pIntercestRect.Y - pDrawRect.Y;
                        DyDiff = Y < 0 ? 0 : Y * XRatio;

                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // X is the bottom gap, scaled by YRatio into DyDiff. Yn is the piece's left
                    // inset turned positive, and it is 0 when the piece starts left of the draw
                    // rectangle.
                    case OrthogonalEnum.OrthoWrap7:
                        X = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - DrawRectImgHeight);
                        Y = pDrawRect.X - pIntercestRect.X;
                        Yn = Y > 0 ? 0 : -Y;
                        DyDiff = X > 0 ? 0 : -X * YRatio;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Yn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Yn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Yn, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Yn, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // The right gap is passed as zero or negative in X2. The top gap is scaled by
                    // XRatio, which matches the other wraps with even numbers.
                    case OrthogonalEnum.OrthoWrap2:
                        X = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - DrawRectImgWidth);
                        Y = pDrawRect.Y - pIntercestRect.Y;
                        X2 = X > 0 ? 0 : X;
                        DyDiff = Y > 0 ? 0 : -Y * XRatio;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X2, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X2, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X2, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, X2, DyDiff, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;

                    // The right gap is passed as zero or negative in Y. The bottom gap is scaled
                    // by YRatio, which matches the other wraps with odd numbers.
                    case OrthogonalEnum.OrthoWrap5:
                        DXDiff = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - DrawRectImgWidth);
                        DYDiff = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - DrawRectImgHeight);
                        Y = DXDiff > 0 ? 0 : DXDiff;
                        DyDiff = DYDiff > 0 ? 0 : -DYDiff * YRatio;
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatBitPerPixel: this.Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatIndexed: this.Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatRGB: this.Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                            case PDFGraphicsTypes.PDFPixelFormat.PDFPixelFormatARGB: this.Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, BmpData, BmpDStride, pDimValue, YRatio, XRatio, DyDiff, Y, BmpDrawWidth, BmpDrawHeight); break;
                        }

                        break;
                }
            }
            finally
            {
                // BmpData is non-null only if LockBits succeeded, so the unlock runs even when a
                // drawing loop throws. A flag value outside the cases above still locks and
                // unlocks, but draws nothing.
                if (BmpData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(BmpData);
                    // The local is cleared once the bitmap has been unlocked.
                    BmpData = null;
                }
            }
        }
        #endregion ADrawImage
    }
}
