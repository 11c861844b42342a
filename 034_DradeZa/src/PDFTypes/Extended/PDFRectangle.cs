/*
 * Converts between PDF rectangle arrays and BBRectangleF values, and supplies static rectangle
 * geometry: bounding boxes of transformed or scattered points, snapping of screen outlines to
 * whole pixels, adjacency and equality tests, aspect-preserving fitting, and splitting into tiles.
 * An instance keeps a rectangle and a four-number PDFArray in step. Building from an array parses
 * and normalizes it, building from a rectangle writes the array, and MoveTo and ScaleBy change the
 * rectangle and then rebuild the array. Many helpers work on a three-point form, an origin corner
 * followed by its two neighbouring corners. RectangleToPoints and ReverseRotateToPoints produce
 * that form, and GetOrthogonalEnum, PixelSnap_ScreenPoints and the GetRect and GetBoundingRect
 * methods read indices 0 to 2 of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary/>
    public class PDFRectangle
    {
        /// <summary/>
        public const float MINIMUM_WIDTH = 0.0001f;

        /// <summary/>
        private BBRectangleF m_oRectangle;

        /// <summary/>
        private PDFArray m_oPDFArray;

        /// <summary/>
        internal static BBRectangle ArrayToRectangle(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            // A throwaway instance does the parsing, so the result is the normalized rectangle
            // with each field truncated toward zero by the Rectangle property; for example, 10.7
            // becomes 10.
            PDFRectangle rect = new PDFRectangle(pPtrResolver, pArray);
            return rect.Rectangle;
        }

        /// <summary/>
        internal static BBRectangleF ArrayToRectangleF(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            // Same parse as the integer overload but returns the float rectangle unchanged, so
            // fractional coordinates survive.
            PDFRectangle rect = new PDFRectangle(pPtrResolver, pArray);
            return rect.RectangleF;
        }

        /// <summary/>
        internal static BBRectangle ArrayToRectangle(IXRefPtrResolver pPtrResolver, PDFArray pArray, BBRectangle pDefault)
        {
            // A null array yields pDefault, which suits optional rectangle entries; a null
            // resolver is still accepted and means the elements are read directly.
            if (pArray != null)
            {
                PDFRectangle rect = new PDFRectangle(pPtrResolver, pArray);
                return rect.Rectangle;
            }
            else
            {
                return pDefault;
            }
        }

        /// <summary/>
        internal static BBRectangleF ArrayToRectangleF(IXRefPtrResolver pPtrResolver, PDFArray pArray, BBRectangleF pDefault)
        {
            // Float counterpart of the defaulting overload; only the array is checked for null
            // here.
            if (pArray != null)
            {
                PDFRectangle rect = new PDFRectangle(pPtrResolver, pArray);
                return rect.RectangleF;
            }
            else
            {
                return pDefault;
            }
        }

        /// <summary/>
        internal static PDFArray RectangleFToArray(BBRectangleF pRect)
        {
            // The public constructor writes the array as [X, Y, X + Width, Y + Height], so a
            // rectangle (10, 20, 30, 40) becomes [10, 20, 40, 60].
            PDFRectangle rect = new PDFRectangle(pRect);
            return rect.PDFArray;
        }

        /// <summary>
        /// Transforms a rectangle using a matrix, finds the bounding box in the transformed coordinate system
        /// </summary>
        public static BBRectangleF TransformRectangle(BBMatrix pMatrix, BBRectangleF pRectangle)
        {
            // Get the points of the rectangle
            BBPointF[] points = new BBPointF[4];
            // Corners are listed in the order top-left, top-right, bottom-left and bottom-right of
            // the untransformed rectangle; order does not matter for the min/max scan below.
            points[0] = pRectangle.Location;
            points[1] = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
            points[2] = new BBPointF(pRectangle.X, pRectangle.Y + pRectangle.Height);
            points[3] = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);

            // Apply the matrix transform to them
            GraphicUtil.TransformPoints(pMatrix, points);

            // Seeding the extremes from the first transformed corner lets the loop start at index
            // 1; for transformed corners (2,3), (8,1), (0,6) and (6,4) the result is (0, 1, 8, 5).
            float minX = points[0].X;
            float maxX = points[0].X;
            float minY = points[0].Y;
            float maxY = points[0].Y;
            // Find the rectangle of larger size
            for (int c = 1; c < points.Length; c++)
            {
                float x = points[c].X;
                float y = points[c].Y;

                if (x < minX)
                {
                    minX = x;
                }
                if (x > maxX)
                {
                    maxX = x;
                }

                if (y < minY)
                {
                    minY = y;
                }
                if (y > maxY)
                {
                    maxY = y;
                }
            }

            // The result is axis-aligned, so after any rotation that is not a multiple of 90
            // degrees it is larger than the original rectangle.
            return new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Transforms a rectangle using a matrix, finds the bounding box in the transformed coordinate system
        /// </summary>
        public static BBRectangleF TransformRectangle(float[] pMatrix, BBRectangleF pRectangle)
        {
            // Get the points of the rectangle
            BBPointF[] points = new BBPointF[4];
            // Identical to the BBMatrix overload except the matrix is passed to
            // GraphicUtil.TransformPoints as a float array.
            points[0] = pRectangle.Location;
            points[1] = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
            points[2] = new BBPointF(pRectangle.X, pRectangle.Y + pRectangle.Height);
            points[3] = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);

            // Apply the matrix transform to them
            GraphicUtil.TransformPoints(pMatrix, points);

            // For corners (2,3), (8,1), (0,6) and (6,4) after transformation this scan gives left
            // 0, top 1, width 8 and height 5.
            float minX = points[0].X;
            float maxX = points[0].X;
            float minY = points[0].Y;
            float maxY = points[0].Y;
            // Find the rectangle of larger size
            for (int c = 1; c < points.Length; c++)
            {
                float x = points[c].X;
                float y = points[c].Y;

                if (x < minX)
                {
                    minX = x;
                }
                if (x > maxX)
                {
                    maxX = x;
                }

                if (y < minY)
                {
                    minY = y;
                }
                if (y > maxY)
                {
                    maxY = y;
                }
            }

            return new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Rotate transform that rectangle about its own origin
        /// </summary>
        public static BBRectangleF Rotate(BBRectangleF pRect, int pDegrees, bool pFlipWH)
        {
            // Degrees are converted to radians so Math.Sin and Math.Cos can build a pure rotation
            // matrix.
            double radians = pDegrees * Math.PI / 180.0;
            float sin = (float)Math.Sin(radians);
            float cos = (float)Math.Cos(radians);

            // The matrix has no translation terms, so the corners turn about point (0,0), and the
            // axis-aligned bounding box of the turned corners is returned.
            BBRectangleF rect = TransformRectangle(new BBMatrix(cos, sin, -sin, cos, 0, 0), pRect);
            if (pFlipWH)
            {
                int val = Math.Abs(pDegrees % 180);
                if (val > 45 && val < 135)
                {
                    return new BBRectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
            return rect;
        }

        /// <summary/>
        public static BBPointF[] RectangleFToPointFArray(BBRectangleF pRectangle)
        {
            // The four corners are written clockwise starting at Left/Top: Left/Top, Right/Top,
            // Right/Bottom, Left/Bottom, which is the order IsPointFArrayRectangle checks.
            BBPointF[] points = new BBPointF[4];

            points[0].X = pRectangle.Left;
            points[0].Y = pRectangle.Top;

            points[1].X = pRectangle.Right;
            points[1].Y = pRectangle.Top;

            points[2].X = pRectangle.Right;
            points[2].Y = pRectangle.Bottom;

            points[3].X = pRectangle.Left;
            points[3].Y = pRectangle.Bottom;

            return points;
        }

        /// <summary/>
        public static bool IsPointFArrayRectangle(BBPointF[] pPts)
        {
            // A null array or any length other than 4 or 5 falls through to false.
            if (pPts != null)
            {
                switch (pPts.Length)
                {
                    case 4:

                        // The checks expect the corner order produced by RectangleFToPointFArray:
                        // points 0 and 3 share X, points 1 and 2 share X, points 0 and 1 share Y,
                        // and points 2 and 3 share Y.
                        if (BBMath.Compare(pPts[0].X, pPts[3].X) != 0) { return false; }
                        if (BBMath.Compare(pPts[1].X, pPts[2].X) != 0) { return false; }
                        if (BBMath.Compare(pPts[0].Y, pPts[1].Y) != 0) { return false; }
                        if (BBMath.Compare(pPts[2].Y, pPts[3].Y) != 0) { return false; }

                        return true;

                    // Five points are accepted only as a closed outline whose last point repeats
                    // the first; the first four are then tested exactly as in the four-point case.
                    case 5:

                        if (GraphicUtil.ComparePoints(pPts[0], pPts[4]))
                        {
                            goto case 4;
                        }

                        break;
                    default:

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the rectangle with larger area for the given set of points
        /// </summary>
        public static BBRectangleF FindBoundingBox(BBPointF[] pPoints)
        {
            // The extremes start at the opposite ends of the float range so the first point
            // replaces all four.
            float fLeft = float.MaxValue;
            float fTop = float.MaxValue;
            float fRight = float.MinValue;
            float fBottom = float.MinValue;
            foreach (BBPointF pt in pPoints)
            {
                // Each ternary keeps the running minimum or maximum, so the loop visits every
                // point once, in any order.
                fLeft = fLeft < pt.X ? fLeft : pt.X;
                fTop = fTop < pt.Y ? fTop : pt.Y;
                fRight = fRight > pt.X ? fRight : pt.X;
                fBottom = fBottom > pt.Y ? fBottom : pt.Y;
            }

            // The rectangle spans the smallest and largest X and Y seen; points (5,1), (2,7) and
            // (9,4) give (2, 1, 7, 6).
            return new BBRectangleF(fLeft, fTop, Math.Abs(fRight - fLeft), Math.Abs(fBottom - fTop));
        }
        #region Instance

        /// <summary/>
        internal PDFRectangle(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            // The array is stored before parsing because ParseArray reads its elements from the
            // field.
            m_oPDFArray = pArray;

            ParseArray(pPtrResolver);
        }

        /// <summary/>
        public PDFRectangle(BBRectangleF pRect)
        {
            // The rectangle is stored first because ParseRect builds the array from it.
            m_oRectangle = pRect;

            ParseRect();
        }

        /// <summary/>
        private void ParseRect()
        {
            // A new array is made on every call, so a PDFArray fetched earlier through the
            // property keeps the old values.
            m_oPDFArray = new PDFArray();

            m_oPDFArray.Add(new PDFNumberFloat(m_oRectangle.X));
            m_oPDFArray.Add(new PDFNumberFloat(m_oRectangle.Y));
            m_oPDFArray.Add(new PDFNumberFloat(m_oRectangle.X + m_oRectangle.Width));
            m_oPDFArray.Add(new PDFNumberFloat(m_oRectangle.Y + m_oRectangle.Height));
        }

        /// <summary/>
        private void ParseArray(IXRefPtrResolver pPtrResolver)
        {
            // The four numbers are read as two corners (val1, val2) and (val3, val4), in whatever
            // order the array stores them.
            float val1 = 0;
            float val2 = 0;
            float val3 = 0;
            float val4 = 0;

            // Without a resolver, each element must already be a PDFNumber; otherwise the cast
            // throws InvalidCastException.
            if (pPtrResolver == null)
            {
                val1 = ((PDFNumber)m_oPDFArray[0]).ValueFloat;
                val2 = ((PDFNumber)m_oPDFArray[1]).ValueFloat;
                val3 = ((PDFNumber)m_oPDFArray[2]).ValueFloat;
                val4 = ((PDFNumber)m_oPDFArray[3]).ValueFloat;
            }
            else
            {
                // With a resolver, each element first goes through GetXRefItem and the returned
                // item is cast to PDFNumber.
                val1 = ((PDFNumber)pPtrResolver.GetXRefItem(m_oPDFArray[0])).ValueFloat;
                val2 = ((PDFNumber)pPtrResolver.GetXRefItem(m_oPDFArray[1])).ValueFloat;
                val3 = ((PDFNumber)pPtrResolver.GetXRefItem(m_oPDFArray[2])).ValueFloat;
                val4 = ((PDFNumber)pPtrResolver.GetXRefItem(m_oPDFArray[3])).ValueFloat;
            }

            // Min and max normalize the corners, so [100, 200, 10, 20] and [10, 20, 100, 200] both
            // give left 10, top 20, width 90 and height 180, and width and height are never
            // negative.
            float left = Math.Min(val1, val3);
            float top = Math.Min(val2, val4);
            float right = Math.Max(val1, val3);
            float bottom = Math.Max(val2, val4);

            // From here on, the rectangle is the normalized form, while the stored array keeps the
            // original element order.
            m_oRectangle = new BBRectangleF(left, top, right - left, bottom - top);
        }

        /// <summary/>
        public BBRectangleF RectangleF
        {
            get
            {
                // Returns the stored rectangle, which may carry fractional coordinates.
                return m_oRectangle;
            }
        }

        /// <summary/>
        internal PDFArray PDFArray
        {
            get
            {
                // The array is replaced by ParseRect whenever MoveTo or ScaleBy runs, so callers
                // should fetch it again after such a change.
                return m_oPDFArray;
            }
        }

        /// <summary/>
        internal void MoveTo(BBPointF pPoint)
        {
            // Only the location changes, and width and height are kept.
            m_oRectangle.X = pPoint.X;
            m_oRectangle.Y = pPoint.Y;
            // Rebuilding the array keeps it in agreement with the moved rectangle.
            ParseRect();
        }

        /// <summary/>
        public BBRectangle Rectangle
        {
            get
            {
                // Each field is cast separately, truncating toward zero, so (10.7, -2.5, 5.9, 3.2)
                // becomes (10, -2, 5, 3); the right edge can therefore shift by up to two units.
                return new BBRectangle((int)m_oRectangle.X, (int)m_oRectangle.Y, (int)m_oRectangle.Width, (int)m_oRectangle.Height);
            }
        }

        /// <summary/>
        public static BBRectangleF GetRectangle(BBPointF p1, BBPointF p2)
        {
            // The two points may be any pair of opposite corners: p1 (10,5) and p2 (2,8) give (2,
            // 5, 8, 3).
            float left = Math.Min(p1.X, p2.X);
            float top = Math.Min(p1.Y, p2.Y);
            float width = Math.Abs(p2.X - p1.X);
            float height = Math.Abs(p2.Y - p1.Y);

            return new BBRectangleF(left, top, width, height);
        }

        /// <summary/>
        public static BBRectangleF GetRectangle(BBPoint p1, BBPoint p2)
        {
            // Integer counterpart whose arithmetic is done in int and then widened into a float
            // rectangle.
            int left = Math.Min(p1.X, p2.X);
            int top = Math.Min(p1.Y, p2.Y);
            int width = Math.Abs(p2.X - p1.X);
            int height = Math.Abs(p2.Y - p1.Y);

            return new BBRectangleF(left, top, width, height);
        }

        /// <summary/>
        internal static AdjacentType IsAdjacentAligned(BBRectangleF pRect1, BBRectangleF pRect2, int pImageRotation)
        {
            // A rotation of -1 opts out of adjacency detection entirely.
            if (pImageRotation == -1) { return AdjacentType.None; }

            // The first case needs equal left and right edges, meaning the rectangles are stacked
            // in the same column.
            if (BBMath.Compare(pRect1.Left, pRect2.Left) == 0 &&
               BBMath.Compare(pRect1.Right, pRect2.Right) == 0)
            {
                // The touching edges are compared by passing 0.25 to BBMath.Compare, so a small
                // gap or overlap between the stacked rectangles still counts as adjacent.
                if (BBMath.Compare(pRect1.Top, pRect2.Bottom, 0.25) == 0 ||
                   BBMath.Compare(pRect1.Bottom, pRect2.Top, 0.25) == 0)
                {
                    // At 0 or 180 degrees a vertical stack is reported as vertical, with
                    // VerticalUp when pRect1 has the smaller Y; at other rotations the same stack
                    // is reported with horizontal names.
                    if (pImageRotation % 180 == 0)
                    {
                        if (pRect1.Y < pRect2.Y)
                        {
                            return AdjacentType.VerticalUp;
                        }
                        else
                        {
                            return AdjacentType.VerticalDown;
                        }
                    }
                    else
                    {
                        if (pRect1.Y < pRect2.Y)
                        {
                            return AdjacentType.HorizontalRight;
                        }
                        else
                        {
                            return AdjacentType.HorizontalLeft;
                        }
                    }
                }
            }
            else if (BBMath.Compare(pRect1.Top, pRect2.Top) == 0 &&
                    BBMath.Compare(pRect1.Bottom, pRect2.Bottom) == 0)
            {
                // The second case needs equal top and bottom edges, meaning the rectangles sit
                // side by side in the same row, and the touching left and right edges are again
                // compared by passing 0.25.
                if (BBMath.Compare(pRect1.Left, pRect2.Right, 0.25) == 0 ||
                   BBMath.Compare(pRect1.Right, pRect2.Left, 0.25) == 0)
                {
                    // Side by side at 0 or 180 degrees gives HorizontalRight when pRect1 is
                    // further left; at other rotations the pair is reported as vertical, with
                    // VerticalDown when pRect1 is further left.
                    if (pImageRotation % 180 == 0)
                    {
                        if (pRect1.X < pRect2.X)
                        {
                            return AdjacentType.HorizontalRight;
                        }
                        else
                        {
                            return AdjacentType.HorizontalLeft;
                        }
                    }
                    else
                    {
                        if (pRect1.X < pRect2.X)
                        {
                            return AdjacentType.VerticalDown;
                        }
                        else
                        {
                            return AdjacentType.VerticalUp;
                        }
                    }
                }
            }

            // Rectangles that share neither column nor row edges, or that share them without
            // touching, are not adjacent.
            return AdjacentType.None;
        }

        /// <summary/>
        public static bool Compare(BBRectangleF pRect1, BBRectangleF pRect2)
        {
            // All four fields must match under BBMath.Compare, so two rectangles with the same
            // edges but different origin conventions still compare unequal.
            return
            BBMath.Compare(pRect1.X, pRect2.X) == 0 &&
            BBMath.Compare(pRect1.Y, pRect2.Y) == 0 &&
            BBMath.Compare(pRect1.Width, pRect2.Width) == 0 &&
            BBMath.Compare(pRect1.Height, pRect2.Height) == 0;
        }

        /// <summary/>
        public static bool CompareXYSize(BBRectangleF pRect1, BBRectangleF pRect2)
        {
            // Sizes are compared with CompareLargeEpsilon, and any mismatch in width or height
            // rejects the pair before positions are examined.
            if (BBMath.CompareLargeEpsilon(pRect1.Width, pRect2.Width) != 0
                || BBMath.CompareLargeEpsilon(pRect1.Height, pRect2.Height) != 0)
                return false;

            // The X offset is divided by the width, so the offset is judged relative to size: with
            // width 100, an X difference of 0.5 is tested as 0.005 against zero.
            if (BBMath.Compare(Math.Abs(pRect1.X - pRect2.X) / pRect1.Width, 0f) != 0)
                return false;

            if (BBMath.Compare(Math.Abs(pRect1.Y - pRect2.Y) / pRect1.Height, 0f) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Takes from screen points and returns a rect with no width or height 0.
        /// </summary>
        public static BBRectangleF GetRectNoneOrthogonal(BBPointF[] points)
        {
            // Assume sequence is 0 = P1, 1 = P2, 2 = P3, work out P4
            float p4x = points[1].X - points[0].X;
            // The fourth corner of the parallelogram is taken as points[2] plus the edge from
            // points[0] to points[1]: P0 (0,0), P1 (4,2) and P2 (-1,3) give P4 (3,5).
            float p4y = points[1].Y - points[0].Y;
            float fX = points[2].X + p4x;
            float fY = points[2].Y + p4y;
            float fLargestX = fX;
            float fLargestY = fY;
            // Starting from P4, the three given points update the extremes; with the points above,
            // X ends at -1..4 and Y at 0..5, giving (-1, 0, 5, 5).
            for (int x = 0; x < 3; x++)
            {
                if (fX > points[x].X)
                    fX = points[x].X;
                else if (fLargestX < points[x].X)
                    fLargestX = points[x].X;

                if (fY > points[x].Y)
                    fY = points[x].Y;
                else if (fLargestY < points[x].Y)
                    fLargestY = points[x].Y;
            }
            // A degenerate outline can give zero width or height, so each is forced to at least 1.
            BBRectangleF rect = BBRectangleF.FromLTRB(fX, fY, fLargestX, fLargestY);
            if (rect.Width == 0)
                rect.Width = 1;
            if (rect.Height == 0)
                rect.Height = 1;
            return rect;
        }

        /// <summary/>
        public static BBRectangle GetBoundingRectNoneOrthogonal(BBPointF[] points)
        {
            //Assume sequence is 0 = P1, 1 = P2, 2 = P3, work out P4
            float p4x = points[1].X - points[0].X;
            // Same fourth-corner construction as GetRectNoneOrthogonal; the result is then rounded
            // to whole pixels.
            float p4y = points[1].Y - points[0].Y;
            float fX = points[2].X + p4x;
            float fY = points[2].Y + p4y;
            float fLargestX = fX;
            float fLargestY = fY;
            // The scan for extremes matches GetRectNoneOrthogonal and runs over P4 and the three
            // given points.
            for (int x = 0; x < 3; x++)
            {
                if (fX > points[x].X)
                    fX = points[x].X;
                else if (fLargestX < points[x].X)
                    fLargestX = points[x].X;

                if (fY > points[x].Y)
                    fY = points[x].Y;
                else if (fLargestY < points[x].Y)
                    fLargestY = points[x].Y;
            }

            // Each edge is rounded half away from zero: 2.5 becomes 3, -2.5 becomes -3 and 2.4
            // becomes 2.
            BBRectangle rect = BBRectangle.FromLTRB(fX > 0 ? (int)(fX + 0.5f) : (int)(fX - 0.5f),
                fY > 0 ? (int)(fY + 0.5f) : (int)(fY - 0.5f),
                fLargestX > 0 ? (int)(fLargestX + 0.5f) : (int)(fLargestX - 0.5f),
                fLargestY > 0 ? (int)(fLargestY + 0.5f) : (int)(fLargestY - 0.5f));
            // Edges that round to the same integer would give an empty rectangle, so width and
            // height are forced to at least 1 pixel.
            if (rect.Width == 0)
                rect.Width = 1;
            if (rect.Height == 0)
                rect.Height = 1;
            return rect;
        }

        /// <summary/>
        public static BBRectangleF GetRectOrthogonal(BBPointF[] points)
        {
            // Handle orthagonal rectangles
            float left = points[0].X;
            // Left and right both start at the first X so that the second point can only widen the
            // span on one side.
            float right = left;

            float oX = points[1].X;
            if (left > oX)
            {
                left = oX;
            }
            else
            {
                right = oX;
            }

            // The third point either lowers left or raises right; it cannot do both, because left
            // is never greater than right at this point.
            oX = points[2].X;
            if (left > oX)
            {
                left = oX;
            }
            else if (right < oX)
            {
                right = oX;
            }

            // Y is handled exactly like X, giving top as the smallest and bottom as the largest of
            // the three.
            float top = points[0].Y;
            float bottom = top;

            float oY = points[1].Y;
            if (top > oY)
            {
                top = oY;
            }
            else
            {
                bottom = oY;
            }

            oY = points[2].Y;
            if (top > oY)
            {
                top = oY;
            }
            else if (bottom < oY)
            {
                bottom = oY;
            }

            // Only three corners are read, which suffices for an axis-aligned outline because the
            // fourth adds no new extreme.
            BBRectangleF rect = BBRectangleF.FromLTRB(left, top, right, bottom);
            // A zero-size side becomes MINIMUM_WIDTH rather than 1, so this float result stays
            // close to the input while avoiding an empty size.
            if (rect.Width == 0)
            {
                rect.Width = MINIMUM_WIDTH;
            }
            if (rect.Height == 0)
            {
                rect.Height = MINIMUM_WIDTH;
            }

            return rect;
        }

        /// <summary>
        /// Takes from screen points and returns an ordered crit rect.
        /// </summary>
        public static BBRectangleF GetRectOrthogonalOrdered(BBPointF[] points)
        {
            // The origin stays at points[0], and width and height keep their sign, so the result
            // can have negative size when points[0] is not the top-left corner.
            float width;
            // If points 0 and 1 share X, the horizontal edge must run from points 0 to 2: P0
            // (10,10), P1 (10,30) and P2 (40,10) give width 30.
            if (Mirilix.Core.Graphics.BBMath.Compare(points[0].X, points[1].X) == 0)
            {
                width = points[2].X - points[0].X;
            }
            else
            {
                width = points[1].X - points[0].X;
            }

            float height;
            // The same choice applies for Y; in the example above, points 0 and 1 differ in Y, so
            // height is 30 - 10 = 20, and the result is (10, 10, 30, 20).
            if (Mirilix.Core.Graphics.BBMath.Compare(points[0].Y, points[1].Y) == 0)
            {
                height = points[2].Y - points[0].Y;
            }
            else
            {
                height = points[1].Y - points[0].Y;
            }

            // With P0 (40,10), P1 (10,10) and P2 (40,30), width is -30 and height is 20, so the
            // ordering of the three points is preserved in the signs.
            return new BBRectangleF(points[0].X, points[0].Y, width, height);
        }

        /// <summary/>
        public static BBPointF[] PixelSnap_ScreenPoints(BBPointF[] screenPoints, PixelSnapMode pSnapMode)
        {
            // The layout is classified first so the snapped points can be emitted in the same
            // corner order as the input.
            OrthogonalEnum orthogonal = GetOrthogonalEnum(screenPoints);
            // The bounding box is snapped according to pSnapMode, and the new points are taken
            // from its integer corners.
            BBRectangle rectO = GetBoundingRectOrthogonal(screenPoints, pSnapMode);
            // Each case rebuilds points 0, 1 and 2 at the snapped corners that match their
            // original roles, so callers that read the three-point form get the same orientation
            // back.
            switch (orthogonal)
            {
                case OrthogonalEnum.TopLeft:
                    return new BBPointF[] { new BBPointF(rectO.Left, rectO.Bottom),
                        new BBPointF(rectO.Right, rectO.Bottom), new BBPointF(rectO.Left, rectO.Top) };
                case OrthogonalEnum.TopLeftDown:
                    return new BBPointF[] { new BBPointF(rectO.Left, rectO.Top),
                        new BBPointF(rectO.Left, rectO.Bottom), new BBPointF(rectO.Right, rectO.Top) };
                case OrthogonalEnum.TopRight:
                    return new BBPointF[] { new BBPointF(rectO.Right, rectO.Bottom),
                        new BBPointF(rectO.Left, rectO.Bottom), new BBPointF(rectO.Right, rectO.Top) };
                case OrthogonalEnum.TopRightDown:
                    return new BBPointF[] { new BBPointF(rectO.Right, rectO.Top),
                        new BBPointF(rectO.Right, rectO.Bottom), new BBPointF(rectO.Left, rectO.Top) };
                case OrthogonalEnum.BottomLeft:
                    return new BBPointF[] { new BBPointF(rectO.Left, rectO.Top),
                        new BBPointF(rectO.Right, rectO.Top), new BBPointF(rectO.Left, rectO.Bottom) };
                case OrthogonalEnum.BottomLeftUp:
                    return new BBPointF[] { new BBPointF(rectO.Left, rectO.Bottom),
                        new BBPointF(rectO.Left, rectO.Top), new BBPointF(rectO.Right, rectO.Bottom) };
                case OrthogonalEnum.BottomRight:
                    return new BBPointF[] { new BBPointF(rectO.Right, rectO.Top),
                        new BBPointF(rectO.Left, rectO.Top), new BBPointF(rectO.Right, rectO.Bottom) };
                case OrthogonalEnum.BottomRightUp:
                    return new BBPointF[] { new BBPointF(rectO.Right, rectO.Bottom),
                        new BBPointF(rectO.Right, rectO.Top), new BBPointF(rectO.Left, rectO.Bottom) };
                // Non-orthogonal input is not snapped, and the same array instance is returned.
                case OrthogonalEnum.None:
                    return screenPoints;
                // Any enum value not listed above raises ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("orthogonal", orthogonal, null);
            }
        }

        /// <summary/>
        public static BBRectangle GetBoundingRectOrthogonal(BBPointF[] points, PixelSnapMode pSnapMode)
        {
            // Handle orthagonal rectangles
            float left = points[0].X;
            // Left, right, top and bottom are found from the first three points, as in
            // GetRectOrthogonal.
            float right = left;
            float oX = points[1].X;

            if (left > oX)
            {
                left = oX;
            }
            else
            {
                right = oX;
            }

            oX = points[2].X;
            if (left > oX)
            {
                left = oX;
            }
            else if (right < oX)
            {
                right = oX;
            }

            float top = points[0].Y;
            float bottom = top;
            float oY = points[1].Y;

            if (top > oY)
            {
                top = oY;
            }
            else
            {
                bottom = oY;
            }

            oY = points[2].Y;
            if (top > oY)
            {
                top = oY;
            }
            else if (bottom < oY)
            {
                bottom = oY;
            }

            // Only Grow has special handling; any other mode except None reaches the default
            // branch and is rounded like None.
            if (pSnapMode != PixelSnapMode.None)
            {
                switch (pSnapMode)
                {
                    case PixelSnapMode.Grow:
                        // Grow moves left and top down and right and bottom up to whole pixels:
                        // left 2.3 becomes 2, left -2.3 becomes -3, right 5.2 becomes 6, and an
                        // exact 5.0 stays 5 because only 0.9999 is added.
                        BBRectangle rect = BBRectangle.FromLTRB(left >= 0 ? (int)left : (int)(left - 0.9999f), top >= 0 ? (int)top : (int)(top - 0.9999f),
                            right > 0 ? (int)(right + 0.9999f) : (int)right, bottom > 0 ? (int)(bottom + 0.9999f) : (int)bottom);
                        if (rect.Width == 0)
                        {
                            rect.Width = 1;
                        }
                        if (rect.Height == 0)
                        {
                            rect.Height = 1;
                        }
                        return rect;
                    default:
                        break;
                }
            }
            // Every edge is rounded by adding 0.5 and truncating, so 2.5 becomes 3 and 2.4 becomes
            // 2; truncation goes toward zero, so -2.7 becomes -2.
            return BBRectangle.FromLTRB((int)(left + 0.5f), (int)(top + 0.5f), (int)(right + 0.5f), (int)(bottom + 0.5f));
        }

        /// <summary/>
        public static BBRectangleF GetBoundingRectFOrthogonal(BBPointF[] points)
        {
            // Handle orthagonal rectangles
            float left = points[0].X;
            // Same three-point extent as GetBoundingRectOrthogonal, but kept as float with no
            // rounding.
            float right = left;
            float oX = points[1].X;

            if (left > oX)
            {
                left = oX;
            }
            else
            {
                right = oX;
            }

            oX = points[2].X;
            if (left > oX)
            {
                left = oX;
            }
            else if (right < oX)
            {
                right = oX;
            }

            float top = points[0].Y;
            float bottom = top;
            float oY = points[1].Y;

            if (top > oY)
            {
                top = oY;
            }
            else
            {
                bottom = oY;
            }

            oY = points[2].Y;
            if (top > oY)
            {
                top = oY;
            }
            else if (bottom < oY)
            {
                bottom = oY;
            }

            // Unlike GetRectOrthogonal, a zero width or height is returned as is.
            return BBRectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary/>
        public static BBRectangle GetBoundingRectOrthogonal(BBRectangleF pRect, PixelSnapMode pSnapMode)
        {
            // This overload starts from a rectangle's edges instead of points, and then applies
            // the same snapping rules.
            float left = pRect.Left;
            float right = pRect.Right;
            float top = pRect.Top;
            float bottom = pRect.Bottom;
            // As with the point overload, only Grow is handled separately, and every other mode
            // falls through to rounding.
            if (pSnapMode != PixelSnapMode.None)
            {
                switch (pSnapMode)
                {
                    case PixelSnapMode.Grow:
                        // Grow expands outward to the enclosing pixel grid, and zero-size results
                        // are widened to 1.
                        BBRectangle rect = BBRectangle.FromLTRB(left >= 0 ? (int)left : (int)(left - 0.9999f), top >= 0 ? (int)top : (int)(top - 0.9999f),
                            right > 0 ? (int)(right + 0.9999f) : (int)right, bottom > 0 ? (int)(bottom + 0.9999f) : (int)bottom);
                        if (rect.Width == 0)
                        {
                            rect.Width = 1;
                        }
                        if (rect.Height == 0)
                        {
                            rect.Height = 1;
                        }
                        return rect;
                    default:
                        break;
                }
            }
            // Non-Grow modes round each edge by adding 0.5 and truncating, which can shrink or
            // shift a rectangle by up to half a pixel per edge.
            return BBRectangle.FromLTRB((int)(left + 0.5f), (int)(top + 0.5f), (int)(right + 0.5f), (int)(bottom + 0.5f));
        }

        /// <summary>
        /// Takes from screen points and returns an orthogonal enum.
        /// </summary>
        public static OrthogonalEnum GetOrthogonalEnum(BBPointF[] points)
        {
            // Each of the three points is compared with the first using CompareLargeEpsilon, so
            // nearly equal coordinates count as equal.
            int xComp1To2 = Mirilix.Core.Graphics.BBMath.CompareLargeEpsilon(points[0].X, points[1].X);
            int xComp1To3 = Mirilix.Core.Graphics.BBMath.CompareLargeEpsilon(points[0].X, points[2].X);
            int yComp1To2 = Mirilix.Core.Graphics.BBMath.CompareLargeEpsilon(points[0].Y, points[1].Y);
            int yComp1To3 = Mirilix.Core.Graphics.BBMath.CompareLargeEpsilon(points[0].Y, points[2].Y);

            // First layout: points[1] has the same X as points[0] and points[2] has the same Y,
            // and the signs of the other two comparisons select among the four names ending in
            // Down or Up.
            if (xComp1To2 == 0 && yComp1To3 == 0)
            {
                if (yComp1To2 < 0)
                {
                    if (xComp1To3 < 0)
                    {
                        return OrthogonalEnum.TopLeftDown;
                    }
                    else
                    {
                        return OrthogonalEnum.TopRightDown;
                    }
                }
                else
                {
                    if (xComp1To3 < 0)
                    {
                        return OrthogonalEnum.BottomLeftUp;
                    }
                    else
                    {
                        return OrthogonalEnum.BottomRightUp;
                    }
                }
            }
            else
            {
                // Second layout: points[2] has the same X as points[0] and points[1] has the same
                // Y, and the signs of the other two comparisons select among the four plain corner
                // names.
                if (xComp1To3 == 0 && yComp1To2 == 0)
                {
                    if (yComp1To3 < 0)
                    {
                        // The test is "< 1", so an equal X comparison picks a Left name, the same
                        // as a smaller one.
                        if (xComp1To2 < 1)
                        {
                            return OrthogonalEnum.BottomLeft;
                        }
                        else
                        {
                            return OrthogonalEnum.BottomRight;
                        }
                    }
                    else
                    {
                        if (xComp1To2 < 1)
                        {
                            return OrthogonalEnum.TopLeft;
                        }
                        else
                        {
                            return OrthogonalEnum.TopRight;
                        }
                    }
                }
            }

            // Three coincident points satisfy the first layout and give BottomRightUp; points with
            // no shared axis with points[0] give None.
            return OrthogonalEnum.None;
        }

        /// <summary/>
        public static BBRectangleF GetBounds(BBRectangleF[] pRects)
        {
            // An empty array returns BBRectangleF.Empty; a null array throws when Length is read.
            int length = pRects.Length;
            if (length == 0)
            {
                return BBRectangleF.Empty;
            }
            else
            {
                // Seeding from the first rectangle keeps the union from being pulled toward zero;
                // the loop then revisits index 0, which changes nothing.
                float left = pRects[0].Left;
                float right = pRects[0].Right;
                float top = pRects[0].Top;
                float bottom = pRects[0].Bottom;
                for (int x = 0; x < length; x++)
                {
                    BBRectangleF rect = pRects[x];
                    if (rect.Left < left)
                    {
                        left = rect.Left;
                    }
                    if (rect.Right > right)
                    {
                        right = rect.Right;
                    }
                    if (rect.Top < top)
                    {
                        top = rect.Top;
                    }
                    if (rect.Bottom > bottom)
                    {
                        bottom = rect.Bottom;
                    }
                }
                // Rectangles (0,0,10,10) and (20,5,5,20) give the union (0, 0, 25, 25).
                return BBRectangleF.FromLTRB(left, top, right, bottom);
            }
        }

        /// <summary/>
        public static BBRectangleF FitRectangleInRectangle(BBRectangleF pBounds, BBRectangleF pRectBase)
        {
            // A base rectangle with zero width or height has no aspect ratio to keep, so the
            // bounds are returned unchanged.
            if (pRectBase.Height != 0 && pRectBase.Width != 0)
            {
                // The distinction between height and width are done to maintain the aspect ratio of pRectBase
                float boundsWtoH = pBounds.Width / pBounds.Height;
                float baseWtoH = pRectBase.Width / pRectBase.Height;
                float scaleFactor = 0.0f;

                if (boundsWtoH < baseWtoH)
                {
                    //We know that the shape is wider than it is tall so to maintain aspect ratio we base scale off it's width
                    scaleFactor = pBounds.Width / pRectBase.Width;
                }
                else  //boundsWtoH >= baseWtoH
                {
                    //We know that the shape is taller than it is wide so to maintain aspect ratio we base scale off its height
                    scaleFactor = pBounds.Height / pRectBase.Height;
                }

                // One scale factor is applied to both sides, which preserves the base rectangle's
                // aspect ratio.
                float rectHeight = pRectBase.Height * scaleFactor;
                float rectWidth = pRectBase.Width * scaleFactor;

                // The scaled rectangle is centred in the bounds: bounds (0,0,200,100) and base
                // 50x50 scale by 100/50 = 2 to 100x100, placed at X 50 and Y 0.
                return new BBRectangleF(pBounds.X + (pBounds.Width - rectWidth) / 2.0f,
                                       pBounds.Y + (pBounds.Height - rectHeight) / 2.0f, rectWidth, rectHeight);
            }
            else
            {
                return pBounds;
            }
        }

        /// <summary/>
        public static List<BBRectangleF> SplitRectangle(BBRectangleF pRect, int pSplitCount)
        {
            // Supported counts are 2, 3, 4, 5, 6, 8, 9, 10, 12, 15, 16, 20, 24, 32 and 64; every
            // recursive call uses one of these, and any other count returns null.
            List<BBRectangleF> rects = new List<BBRectangleF>();
            // A square counts as taller than wide and takes the else branch.
            if (pRect.Width > pRect.Height)
            {
                switch (pSplitCount)
                {
                    case 2:
                        float splitWidth2 = pRect.Width / 2.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, splitWidth2, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + splitWidth2, pRect.Y, splitWidth2, pRect.Height));
                        break;
                    case 3:
                        float splitWidth3 = pRect.Width / 3.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, splitWidth3, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + splitWidth3, pRect.Y, splitWidth3, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + (splitWidth3 * 2.0f), pRect.Y, splitWidth3, pRect.Height));
                        break;
                    case 5:
                        float splitWidth5 = pRect.Width / 5.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, splitWidth5, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + splitWidth5, pRect.Y, splitWidth5, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + (splitWidth5 * 2.0f), pRect.Y, splitWidth5, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + (splitWidth5 * 3.0f), pRect.Y, splitWidth5, pRect.Height));
                        rects.Add(new BBRectangleF(pRect.X + (splitWidth5 * 4.0f), pRect.Y, splitWidth5, pRect.Height));
                        break;
                    // These counts first halve the shorter side and then split each half by
                    // count/2, and each recursive call chooses its own direction from the half's
                    // proportions.
                    case 4:
                    case 6:
                    case 10:
                    case 16:
                    case 20:
                    case 24:
                    case 64:
                        // A 400x100 rectangle split 4 gives two 400x50 strips, each cut in two
                        // along its width, producing 200x50 tiles in the order top-left,
                        // top-right, bottom-left and bottom-right.
                        float splitHeight4 = pRect.Height / 2.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight4), pSplitCount / 2));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + splitHeight4, pRect.Width, splitHeight4), pSplitCount / 2));
                        break;
                    case 8:
                    case 12:
                    case 32:
                        // These counts first halve the longer side and then split each half by
                        // count/2; for 8, this gives 4 and then 2 in each half.
                        float splitWidth8 = pRect.Width / 2.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, splitWidth8, pRect.Height), pSplitCount / 2));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + splitWidth8, pRect.Y, splitWidth8, pRect.Height), pSplitCount / 2));
                        break;
                    // Nine tiles come from three equal slices along the longer side, each then
                    // split into 3.
                    case 9:
                        float splitWidth9 = pRect.Width / 3.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, splitWidth9, pRect.Height), 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + splitWidth9, pRect.Y, splitWidth9, pRect.Height), 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + (splitWidth9 * 2.0f), pRect.Y, splitWidth9, pRect.Height), 3));
                        break;
                    // Fifteen tiles come from three bands across the shorter side, each then split
                    // into 5.
                    case 15:
                        float splitHeight15 = pRect.Height / 3.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight15), pSplitCount / 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + splitHeight15, pRect.Width, splitHeight15), pSplitCount / 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + (splitHeight15 * 2.0f), pRect.Width, splitHeight15), pSplitCount / 3));
                        break;
                    default:
                        // Bad split count
                        return null;
                }
            }
            else // Height > Width
            {
                // Mirror of the wide case with width and height exchanged, so single-step counts
                // slice across the height.
                switch (pSplitCount)
                {
                    case 2:
                        float splitHeight2 = pRect.Height / 2.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight2));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + splitHeight2, pRect.Width, splitHeight2));
                        break;
                    case 3:
                        float splitHeight3 = pRect.Height / 3.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight3));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + splitHeight3, pRect.Width, splitHeight3));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + (splitHeight3 * 2.0f), pRect.Width, splitHeight3));
                        break;
                    case 5:
                        float splitHeight5 = pRect.Height / 5.0f;
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight5));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + splitHeight5, pRect.Width, splitHeight5));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + (splitHeight5 * 2.0f), pRect.Width, splitHeight5));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + (splitHeight5 * 3.0f), pRect.Width, splitHeight5));
                        rects.Add(new BBRectangleF(pRect.X, pRect.Y + (splitHeight5 * 4.0f), pRect.Width, splitHeight5));
                        break;
                    case 4:
                    case 6:
                    case 10:
                    case 16:
                    case 20:
                    case 24:
                    case 64:
                        float splitWidth4 = pRect.Width / 2.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, splitWidth4, pRect.Height), pSplitCount / 2));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + splitWidth4, pRect.Y, splitWidth4, pRect.Height), pSplitCount / 2));
                        break;
                    case 8:
                    case 12:
                    case 32:
                        float splitHeight8 = pRect.Height / 2.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight8), pSplitCount / 2));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + splitHeight8, pRect.Width, splitHeight8), pSplitCount / 2));
                        break;
                    case 9:
                        float splitHeight9 = pRect.Height / 3.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, pRect.Width, splitHeight9), 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + splitHeight9, pRect.Width, splitHeight9), 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y + (splitHeight9 * 2.0f), pRect.Width, splitHeight9), 3));
                        break;
                    case 15:
                        float splitWidth15 = pRect.Width / 3.0f;
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X, pRect.Y, splitWidth15, pRect.Height), pSplitCount / 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + splitWidth15, pRect.Y, splitWidth15, pRect.Height), pSplitCount / 3));
                        rects.AddRange(SplitRectangle(new BBRectangleF(pRect.X + (splitWidth15 * 2.0f), pRect.Y, splitWidth15, pRect.Height), pSplitCount / 3));
                        break;
                    default:
                        // bad split count
                        return null;
                }
            }
            // Tiles are listed in the order they were added, first sub-rectangle first, which
            // gives row-by-row order for simple grids.
            return rects;
        }

        /// <summary/>
        public static List<BBRectangleF> SplitRectangle(BBRectangleF pRect, int pWidthCount, int pHeightCount, int pRotateBy)
        {
            // This overload makes a uniform grid instead of using preset counts.
            List<BBRectangleF> rects = new List<BBRectangleF>();

            // Each count is clamped to the range 1 to 99, so a zero or negative count yields a
            // single column or row.
            if (pWidthCount < 1)
            {
                pWidthCount = 1;
            }
            else if(pWidthCount > 99)
            {
                pWidthCount = 99;
            }
            if (pHeightCount < 1)
            {
                pHeightCount = 1;
            }
            else if (pHeightCount > 99)
            {
                pHeightCount = 99;
            }

            // Adding 360 maps -90 to 270; values below -360 stay negative and use the default
            // grid.
            int rotation = (pRotateBy + 360) % 360;

            float width;
            float height;
            switch (rotation)
            {
                // At 90 or 270 degrees the counts swap roles: pHeightCount columns and pWidthCount
                // rows.
                case 90:
                case 270:
                    // For a 300x200 rectangle with counts 3 and 2 at 90 degrees, each cell is 150
                    // wide and about 66.7 high, giving 3 rows of 2.
                    width = pRect.Width / (float)pHeightCount;
                    height = pRect.Height / (float)pWidthCount;
                    for (int y = 0; y < pWidthCount; y++)
                    {
                        for (int x = 0; x < pHeightCount; x++)
                        {
                            rects.Add(new BBRectangleF(pRect.X + (x * width), pRect.Y + (y * height), width, height));
                        }
                    }
                    break;
                case 0:
                case 180:
                default:
                    // Unrotated, a 300x200 rectangle with counts 3 and 2 gives 100x100 cells in 2
                    // rows of 3.
                    width = pRect.Width / (float)pWidthCount;
                    height = pRect.Height / (float)pHeightCount;
                    // Rows form the outer loop, so tiles are listed left to right within a row and
                    // rows top to bottom.
                    for (int y = 0; y < pHeightCount; y++)
                    {
                        for (int x = 0; x < pWidthCount; x++)
                        {
                            rects.Add(new BBRectangleF(pRect.X + (x * width), pRect.Y + (y * height), width, height));
                        }
                    }
                    break;
            }

            return rects;
        }

        /// <summary/>
        public static BBPointF[] RectangleToPoints(BBRectangleF pRect, bool pLandscape)
        {
            // Three points suffice because the three-point helpers infer the fourth corner from
            // them.
            BBPointF[] points = new BBPointF[3];

            // Landscape starts at the (X, Y + Height) corner and lists (X, Y) as its first
            // neighbour, which puts width and height on the other axes of the outline.
            if (pLandscape)
            {
                points[0] = new BBPointF(pRect.X, pRect.Y + pRect.Height);
                points[1] = new BBPointF(pRect.X, pRect.Y);
                points[2] = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            }
            else
            {
                // Portrait lists the origin, then the corner along the width, then the corner
                // along the height.
                points[0] = new BBPointF(pRect.X, pRect.Y);
                points[1] = new BBPointF(pRect.X + pRect.Width, pRect.Y);
                points[2] = new BBPointF(pRect.X, pRect.Y + pRect.Height);
            }

            return points;
        }

        /// <summary>
        /// Flipping the height (Y) and width (X)
        /// </summary>
        public static BBPointF[] RectangleToPoints(BBRectangleF pRect, bool pLandscape, BBMatrix pTransform)
        {
            // Builds the same three points as the two-argument overload before transforming them.
            BBPointF[] points = new BBPointF[3];

            if (pLandscape)
            {
                points[0] = new BBPointF(pRect.X, pRect.Y + pRect.Height);
                points[1] = new BBPointF(pRect.X, pRect.Y);
                points[2] = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            }
            else
            {
                points[0] = new BBPointF(pRect.X, pRect.Y);
                points[1] = new BBPointF(pRect.X + pRect.Width, pRect.Y);
                points[2] = new BBPointF(pRect.X, pRect.Y + pRect.Height);
            }

            // The array is handed to pTransform.TransformPoints and then returned, so the result
            // holds whatever that call writes into it.
            pTransform.TransformPoints(points);
            return points;
        }

        /// <summary/>
        public static BBRectangleF FlipWH(BBRectangleF pRect)
        {
            // Only the size is swapped; the location stays where it was.
            BBRectangleF temp = pRect;
            temp.Width = pRect.Height;
            temp.Height = pRect.Width;
            return temp;
        }

        /// <summary/>
        internal static BBPointF[] ReverseRotateToPoints(BBRectangleF pRect, int pRotation)
        {

            // Corners are named clockwise from the origin: p0 (X,Y), p1 (X+W,Y), p2 (X+W,Y+H), p3
            // (X,Y+H).
            BBPointF p0 = pRect.Location;
            BBPointF p1 = new BBPointF(pRect.X + pRect.Width, pRect.Y);
            BBPointF p2 = new BBPointF(pRect.X + pRect.Width, pRect.Y + pRect.Height);
            BBPointF p3 = new BBPointF(pRect.X, pRect.Y + pRect.Height);

            // Each step of 90 degrees starts the three-point form one corner further clockwise,
            // keeping the same winding; for example, 450 reduces to 90.
            int rotate = pRotation % 360;
            switch (rotate)
            {
                case 0:
                    return new BBPointF[] { p0, p1, p3 };
                case 90:
                    return new BBPointF[] { p1, p2, p0 };
                case 180:
                    return new BBPointF[] { p2, p3, p1 };
                case 270:
                    return new BBPointF[] { p3, p0, p2 };
                // Angles that are not multiples of 90, and negative angles such as -90, whose
                // remainder stays negative, return the unrotated order.
                default:
                    return new BBPointF[] { p0, p1, p3 };
            }
        }

        /// <summary/>
        internal static BBRectangleF ScaleRectangle(BBRectangleF pRect, float pScale)
        {
            // Position and size are both multiplied, so the rectangle scales about (0,0): (10, 20,
            // 30, 40) at 0.5 becomes (5, 10, 15, 20).
            return new BBRectangleF(pRect.X * pScale, pRect.Y * pScale, pRect.Width * pScale, pRect.Height * pScale);
        }

        /// <summary/>
        internal void ScaleBy(float pScale)
        {
            // The rectangle is scaled in place about (0,0), as in ScaleRectangle.
            m_oRectangle.X = m_oRectangle.X * pScale;
            m_oRectangle.Y = m_oRectangle.Y * pScale;
            m_oRectangle.Width = m_oRectangle.Width * pScale;
            m_oRectangle.Height = m_oRectangle.Height * pScale;

            // Rebuilding the array afterwards keeps the PDFArray in agreement with the scaled
            // rectangle.
            ParseRect();
        }
        #endregion
    }
}
