/*
 * Paints one intersect-clipped region of a source image into the buffered GDI background bitmap by
 * choosing and running a per-pixel loop. DrawToFast turns the draw rectangle into
 * source-per-destination scales, swapping width and height for the four quarter-turn orientations,
 * and takes the smaller scale as a ratio that picks the _NN, _BiL or _HBC loop family. It locks
 * only the intersect region as 32-bit ARGB and then switches on the orientation hint. The None
 * case maps pixels back through an inverted corner-point matrix, while each axis-aligned case
 * turns edge differences between the intersect and draw rectangles into start offsets. The source
 * pixel format then picks the loop, and the finally block unlocks the region whenever the lock
 * succeeded.
 */
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix;
namespace DradeZa.PDFGraphicsWin.DrawImage
{
    using Mirilix.Core.Graphics;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;

    using System.Drawing;
    using System.Drawing.Imaging;

    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Normal2 renderer.
        /// Draws back to front with interpolation.
        /// </summary>
        /// <param name="pPDFGraphics">
        /// Any PDF Graphics
        /// </param>
        /// <param name="pPoints">
        /// Contains the 4 corners of an image.
        /// These are the points the image should map to.
        /// </param>
        /// <param name="pOrthogonalEnum">
        /// Optimisation hint.
        /// Indicates whether the image needs to be flipped.
        /// </param>
        /// <param name="pDrawRect">
        /// Just for information. This defines a square that encompasses the image as it maps to the 4 corners.
        /// </param>
        /// <param name="pIntercestRect">
        /// This is the point space in which this thread will paint. No point is allowed to fall outside of this square.
        /// </param>
        /// <param name="pDimParams">
        /// For colour correction. Only used in a device space operation.
        /// </param>
        protected override void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, DimParams pDimParams)
        {
            // The intersect size is the loop extent passed to every per-format loop below. A zero
            // in either dimension means no destination pixel falls in this region, so the method
            // returns before locking anything.
            int _InterHeight = pIntercestRect.Height;
            int _InterWidth = pIntercestRect.Width;
            // Nothing to draw.
            if (_InterHeight == 0 || _InterWidth == 0) { return; }

            // The draw rectangle is the bounding box of the whole mapped image, and its sides set
            // the orthogonal scales. Several orthogonal cases later overwrite _DrawWidth with an
            // edge difference. That only works because the scale switch has already read the
            // original width.
            int _DrawHeight = pDrawRect.Height;
            int _DrawWidth = pDrawRect.Width;
            // Stays 0 until the lock succeeds, then holds the row pitch reported by GDI+.
            int _Stride = 0;

            // Float values for calculating offsets in multi-threading environments.
            float _ColOffser;
            // Fractional start offsets into the source, measured in source pixels. The _NN loops
            // receive these floats, while the _BiL and _HBC loops receive the truncated int copies
            // held in _X or _Y.
            float _RowOffset;

            // Offset values.
            int _DraX;
            // Edge differences between the intersect and draw rectangles, in destination pixels
            // and before any scaling.
            int _DrawY;

            // Offset to source bitmap for current pass.
            int _X;
            // Integer source start offsets, truncated from the float offsets above. The cast
            // rounds toward zero, so 2.9 becomes 2.
            int _Y;

            // Offset to destination bitmap.
            int _XDst;

            // Scales for the coming scaling operations.
            float _ScaleX;
            // Source pixels per destination pixel along each source axis. A value below 1 means
            // that axis is being enlarged, and a value above 1 means it is being reduced.
            float _ScaleY;

            // The four cases listed first turn the image a quarter turn, so source width runs
            // along destination height. The draw rectangle's sides are therefore swapped when the
            // scales are formed.
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    // Example: a 300x100 source drawn into a box 100 wide and 300 high gives
                    // _ScaleX = 300 / 300 = 1 and _ScaleY = 100 / 100 = 1. A zero draw side gives
                    // an infinite scale under float division rather than an exception.
                    _ScaleX = (float)m_iWidth / _DrawHeight;
                    _ScaleY = (float)m_iHeight / _DrawWidth;
                    break;
                default:
                    // Example: a 200x100 source drawn into a 400x200 box gives 0.5 on both axes,
                    // so _Ratio is 0.5 and the _NN loops run.
                    _ScaleX = (float)m_iWidth / _DrawWidth;
                    _ScaleY = (float)m_iHeight / _DrawHeight;
                    break;
            }

            // The smaller scale, which belongs to the axis enlarged most, picks the loop family.
            // For example, scales of 0.8 and 1.2 give 0.8, which selects the _BiL loops in the
            // orthogonal cases. The None case overwrites both scales and this ratio with values
            // taken from the corner points.
            float _Ratio = (_ScaleX < _ScaleY) ? _ScaleX : _ScaleY;

            // Only 1-bit sources build the alias palette, from the fill opacity and the
            // colour-correction parameters. It is built here, before the lock and ahead of
            // whichever 1-bit loop runs below.
            if (m_ePDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
            {
                BuildAliasPalette(pPDFGraphics.FillOpacity, pDimParams);
            }

            // Lock the bitmap for the current portion.
            // Read and Write to the graphic will be required. The 32bit representation is the easiest to work with.
            BitmapData _DstData = null;
            try
            {
                // LockBits runs inside the try, so if it throws, _DstData stays null and the
                // finally block does not call UnlockBits. The section in pIntercestRect is
                // locked. The loops always see 32 bits per pixel whatever the bitmap's own format,
                // because GDI+ converts on lock and writes the data back on unlock in ReadWrite
                // mode.
                _DstData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBitsAt(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                // The stride comes from the lock, so the loops step between rows by the byte count
                // GDI+ reports rather than by the width times four.
                _Stride = _DstData.Stride;

                // Segregating code by orthogonal. This will reduce number of condition checks at runtime.
                switch (pOrthogonalEnum)
                {
                    // The None hint gets no orthogonal shortcut. Here the loops map each
                    // destination pixel back to a source position through a matrix instead of
                    // fixed row and column offsets. _BmpRect starts at y = m_iHeight with a
                    // negative height, so its y axis runs opposite to the usual top-down bitmap
                    // rows.
                    case OrthogonalEnum.None:

                        // Loop that will render non-orthogonal only. 

                        // Matrix used for back calculation, from destination point to source point.
                        // Building a rect from source. Object space to Image space.
                        BBRectangle _BmpRect = new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight);

                        // Transform matrix.
                        BBMatrix _Mtx = new BBMatrix((BBRectangleF)_BmpRect, pPoints);

                        // Flip the matrix. This will help in converting a destination point to source point.
                        _Mtx.Invert();

                        // The inverted matrix's elements are handed to each loop as a flat float
                        // array. Each loop then turns destination coordinates into source
                        // coordinates itself.
                        float[] _MtxElems = _Mtx.Elements;

                        // Offset to Destination bitmap. 
                        float _XOffset = (pIntercestRect.X < 0) ? 0 : pIntercestRect.X;
                        // Negative intersect origins are clamped to 0, so the destination offsets
                        // passed with the matrix never start left of or above the bitmap origin.
                        float _YOffset = (pIntercestRect.Y < 0) ? 0 : pIntercestRect.Y;

                        // Since we are accessing the image pointwise, the needed portial of the image has to be calculated.
                        float _LenX = GraphicUtil.LineLength(pPoints[0], pPoints[1]);
                        // Edge lengths come from the corner points because the draw rectangle is
                        // only a bounding box, and for a rotated image it is wider and taller than
                        // the image edges. The next two lines divide the source width by the
                        // length from point 0 to 1, and the source height by the length from point
                        // 0 to 2.
                        float _LenY = GraphicUtil.LineLength(pPoints[0], pPoints[2]);

                        // Contains the scales required to fit the image.
                        _ScaleX = m_iWidth / _LenX;
                        // These scales replace the draw-rectangle scales. Example: a
                        // 100-pixel-wide source on a 400-pixel edge gives 100 / 400 = 0.25. A zero
                        // edge length gives an infinite scale under float division rather than an
                        // exception.
                        _ScaleY = m_iHeight / _LenY;

                        // Ratio is to check if we should use interpolation.
                        _Ratio = (_ScaleX < _ScaleY) ? _ScaleX : _ScaleY;

                        // A ratio at or below 0.5 means the image is enlarged at least twofold on
                        // its less-enlarged axis. Unlike the orthogonal cases, an exact 1:1 ratio
                        // here falls to the _BiL branch, not the _NN branch.
                        if (_Ratio <= 0.5)
                        {
                            // A format outside these four matches no case, so nothing is drawn,
                            // but the finally block still releases the lock.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                            }

                            // Returning from inside the try still runs the finally block, so the
                            // locked region is unlocked before the method exits.
                            return;
                        }
                        else if (_Ratio <= 1f)
                        {
                            // Ratios above 0.5 up to and including 1 reach this branch, for
                            // example 0.75 or exactly 1.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    LoopOther_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pDimParams);
                                    break;
                            }

                            return;
                        }

                        // Only ratios above 1, where the source is reduced onto fewer destination
                        // pixels, reach these _HBC loops. These variants also receive the corner
                        // points, and the 32-bit variant is the only one that also receives
                        // _BmpRect.
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                LoopOther_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pPoints, pDimParams);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                LoopOther_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pPoints, pDimParams);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                LoopOther_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _XOffset, _YOffset, _InterWidth, _InterHeight, pPoints, pDimParams);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                LoopOther_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, _MtxElems, _BmpRect, _XOffset, _YOffset, _InterWidth, _InterHeight, pPoints, pDimParams);
                                break;
                        }

                        // Like the two branches above, this return leaves through the finally
                        // block.
                        return;
                    #region Orthogonal pass
                    // Below section contains the optimisation code for all orthogonals.
                    case OrthogonalEnum.BottomLeft:
                        // Direct calculation of the offset.
                        _DrawY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - _DrawHeight);

                        // Convert the Offset to fit the scale.
                        _RowOffset = (_DrawY > 0)
                                    ? 0
                                    : -(_DrawY * _ScaleY);

                        // Cast to int.
                        _Y = (int)_RowOffset;

                        // Calculate the XOffset.
                        _X = pIntercestRect.X - pDrawRect.X;

                        // Render corresponding to scale.
                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            // The BottomLeft row offset comes from the bottom edges: _DrawY is the
                            // intersect bottom minus the draw bottom. Example: draw Y 0 with
                            // height 200 and intersect Y 0 with height 100 give 0 + (100 - 200) =
                            // -100. With _ScaleY 2, the loops then start 200 source rows in. A
                            // positive difference gives 0. _X is the raw column difference and is
                            // passed unscaled.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // In every orthogonal case, an exact 1:1 ratio joins ratios of
                                    // 0.5 or less in the _NN branch. These _NN loops receive the
                                    // float row offset rather than its truncated copy.
                                    Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                            }

                            // This break leaves the orientation switch, and the finally block then
                            // unlocks the region.
                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            // Ratios strictly between 0.5 and 1 reach the _BiL loops. These
                            // receive the truncated row offset _Y in the slot where the _NN loops
                            // took the float.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop0Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop0Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop0Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        // What remains are ratios above 1, or any ratio that fails both
                        // comparisons, and all of these go to the _HBC loops.
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop0Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop0Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop0Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop0Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _Y, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // This is a quarter-turn case: the top-edge difference is scaled by _ScaleX
                    // into a source column offset, because source width runs down the destination.
                    // _DrawY is the draw top minus the intersect top. Example: draw Y 10 and
                    // intersect Y 60 give -50, and with _ScaleX 0.5 the loops start 25 source
                    // columns in. An intersect starting at or above the draw top gives 0. _DraX is
                    // the unscaled destination column difference.
                    case OrthogonalEnum.TopRightDown:
                        _DrawY = pDrawRect.Y - pIntercestRect.Y;
                        _DraX = pIntercestRect.X - pDrawRect.X;

                        _ColOffser = (_DrawY > 0)
                                        ? 0
                                        : -(_DrawY * _ScaleX);

                        _X = (int)_ColOffser;

                        // Rendering starts here.
                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The Loop90Flip _NN loops take the float column offset
                                    // followed by the column difference _DraX.
                                    Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _DraX, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The _BiL and _HBC loops receive the truncated column offset
                                    // _X in the same position.
                                    Loop90Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop90Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop90Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop90Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop90Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop90Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop90Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _DraX, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // _DrawY is the bottom-edge difference. _DrawWidth is overwritten with the
                    // right-edge difference, the intersect right minus the draw right. The
                    // original width was already consumed by the scales, so these lines must stay
                    // after the scale switch.
                    case OrthogonalEnum.BottomRight:
                        _DrawY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - _DrawHeight);
                        _DrawWidth = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - _DrawWidth);

                        // _XDst keeps only a non-positive right-edge difference. Example: draw X 0
                        // with width 300 and intersect X 0 with width 200 give 0 + (200 - 300) =
                        // -100, so _XDst is -100. An intersect reaching past the draw's right edge
                        // gives 0.
                        _XDst = (_DrawWidth > 0) ? 0 : _DrawWidth;
                        // Rows are counted from the bottom edges and scaled by _ScaleY, as in
                        // BottomLeft. With _ScaleY 0.5, a difference of -40 becomes a start 20
                        // source rows in.
                        _RowOffset = (_DrawY > 0) ? 0 : -(_DrawY * _ScaleY);
                        _Y = (int)_RowOffset;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            // All three Loop180 families receive the same _XDst and differ only in
                            // whether the row offset arrives as a float or an int.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop180_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop180_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop180_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop180_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop180_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop180_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop180_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop180_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // This quarter-turn case pairs a right-edge _XDst, formed as in BottomRight,
                    // with a top-edge column offset scaled by _ScaleX, as in TopRightDown.
                    case OrthogonalEnum.TopLeftDown:
                        _DrawWidth = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - _DrawWidth);
                        _DrawY = pDrawRect.Y - pIntercestRect.Y;

                        _XDst = (_DrawWidth > 0) ? 0 : _DrawWidth;
                        // Example: draw Y 0 and intersect Y 30 give _DrawY -30, and with _ScaleX 2
                        // the loops start 60 source columns in.
                        _ColOffser = (_DrawY > 0) ? 0 : -(_DrawY * _ScaleX);
                        _X = (int)_ColOffser;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            // The Loop90 _NN loops receive the float column offset first and _XDst
                            // second, the reverse of the _X and _Y order used in the Loop0 calls.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop90_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop90_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop90_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop90_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop90_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop90_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop90_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop90_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // Both differences here are the intersect origin minus the draw origin, so the
                    // sign test is reversed from the other cases. The row offset is stored in
                    // _ColOffser but is scaled by _ScaleY and passed as the row start. Example:
                    // draw Y 10 and intersect Y 40 give 30 destination rows, and with _ScaleY 2
                    // the loops start 60 source rows down. _DraX is passed unclamped.
                    case OrthogonalEnum.TopLeft:
                        _DraX = pIntercestRect.X - pDrawRect.X;
                        _DrawY = pIntercestRect.Y - pDrawRect.Y;

                        _ColOffser = (_DrawY < 0) ? 0 : (_DrawY * _ScaleY);
                        _Y = (int)_ColOffser;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The Loop0 _NN loops take _DraX and then the float row
                                    // offset, matching the argument order of the Loop0Flip calls.
                                    Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _ColOffser, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _ColOffser, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _ColOffser, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _ColOffser, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The Loop0 _BiL and _HBC loops take the truncated row start
                                    // _Y.
                                    Loop0_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop0_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop0_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop0_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop0_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop0_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop0_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop0_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _DraX, _Y, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // _DraX is the draw left minus the intersect left, the reverse sign of the
                    // other cases, so _XDst becomes a non-negative count. Example: draw X 20 and
                    // intersect X 50 give -30, so _XDst is 30. An intersect starting left of the
                    // draw gives 0. The column offset comes from the bottom edges, scaled by
                    // _ScaleX.
                    case OrthogonalEnum.BottomRightUp:
                        _DrawY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - _DrawHeight);
                        _DraX = pDrawRect.X - pIntercestRect.X;

                        _XDst = (_DraX > 0) ? 0 : -_DraX;
                        _ColOffser = (_DrawY > 0) ? 0 : -(_DrawY * _ScaleX);
                        _X = (int)_ColOffser;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // Unlike the other cases that pass _XDst, the Loop270 loops
                                    // receive a non-negative _XDst.
                                    Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop270_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop270_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop270_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop270_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop270_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop270_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop270_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop270_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // This case uses a right-edge _XDst as in BottomRight. Its row offset is
                    // measured from the top edges instead: the draw top minus the intersect top,
                    // scaled by _ScaleY. Example: draw Y 5 and intersect Y 25 give -20, and with
                    // _ScaleY 1.5 the loops start 30 source rows in.
                    case OrthogonalEnum.TopRight:
                        _DrawWidth = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - _DrawWidth);
                        _DrawY = pDrawRect.Y - pIntercestRect.Y;

                        _XDst = (_DrawWidth > 0) ? 0 : _DrawWidth;
                        _RowOffset = (_DrawY > 0) ? 0 : -(_DrawY * _ScaleY);
                        _Y = (int)_RowOffset;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The Loop180Flip loops take the same argument order as
                                    // Loop180 and differ only in the family called.
                                    Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _RowOffset, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop180Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop180Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop180Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop180Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop180Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop180Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop180Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _XDst, _Y, _InterWidth, _InterHeight);
                                break;
                        }

                        break;

                    // This case uses a right-edge _XDst and a bottom-edge column offset scaled by
                    // _ScaleX. Like the other three quarter-turn cases, it scales its vertical
                    // difference by _ScaleX because source columns run down the destination.
                    case OrthogonalEnum.BottomLeftUp:
                        _DrawWidth = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - _DrawWidth);
                        _DrawY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - _DrawHeight);

                        _XDst = (_DrawWidth > 0) ? 0 : _DrawWidth;
                        _ColOffser = (_DrawY > 0) ? 0 : -(_DrawY * _ScaleX);
                        _X = (int)_ColOffser;

                        if (_Ratio == 1f || _Ratio <= 0.5)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    // The Loop270Flip _NN loops take the float column offset and
                                    // _XDst. Here _XDst is non-positive, unlike in the
                                    // BottomRightUp case.
                                    Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _ColOffser, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }
                        else if (_Ratio < 1)
                        {
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                    Loop270Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                    Loop270Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                    Loop270Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                    break;
                            }

                            break;
                        }

                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                Loop270Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                Loop270Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                Loop270Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                Loop270Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, _DstData, _Stride, pDimParams, _ScaleX, _ScaleY, _X, _XDst, _InterWidth, _InterHeight);
                                break;
                        }

                        break;
                    #endregion // Orthogonal loops
                }
            }
            finally
            {
                // Unlock bitmap.
                if (_DstData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBitsAt(_DstData, pIntercestRect.ToGDI());
                    // UnlockBitsAt above receives the same intersect rectangle as LockBitsAt, so
                    // the lock and unlock always act on one region.
                    _DstData = null;
                }
            }

            // The orthogonal cases arrive here after their break, while the None case has already
            // returned from inside the try.
            return;
        }
    }
}
