/*
 * Holds one vector path as an ordered array of move, line, curve, rectangle and close elements,
 * plus a terminator that says how the path is stroked, filled, closed or left as a no-op. Geometry
 * queries (bounds, line segments, point and type arrays, snapping and segment intersection) walk
 * the element array while tracking two points by hand: the current point and the start of the
 * current subpath. UpdateCommand turns the path into a drawing command, first trying cheap
 * rectangle, line and dot shortcuts chosen by the clamped path count and terminator, and otherwise
 * building a graphics path through SaveToPDFGraphcisPath. Transform, Flatten, IntersectRect,
 * TrySimplifyRect and UpdateElements change the stored elements in place, so callers that need the
 * old geometry should Clone first.
 */
using Mirilix.Core.Graphics;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.PathBuilder.Elements;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.PathBuilder
{
    public class PDFPath
    {
        /// <summary>
        /// How the path ends: stroke, fill with winding or alternate rule, their close and pattern
        /// variants, or no-op. It drives PDFFillMode, the closing segment used by the snap and
        /// intersection code, and which command UpdateCommand emits.
        /// </summary>
        internal PDFPathTerminatorTypeEnu m_ePathTerminator;
        /// <summary>
        /// Clamped by the constructor to 0, 1, 2 or 3; a larger count is stored as 3. UpdateCommand
        /// switches on it to pick a shortcut, PathPoints, PathTypes and GetLineSegments return
        /// nothing while it is 0, Flatten raises it to 3 when a curve is flattened, and
        /// TrySimplifyRect lowers it to 1.
        /// </summary>
        internal byte m_iPathCount;
        /// <summary>
        /// Elements in drawing order. It stays null when the constructor is given a path count of
        /// 0, and several members only check for null before they use it.
        /// </summary>
        internal APDFPathElement[] m_oElements;

        // Boundary elements are all elements that connect to other elements except for an implicit empty loop (MoveTo followed by MoveTo)
        private IEnumerable<APDFPathElement> m_oBoundaryElements
        {
            // Skips a MoveTo that is last or directly followed by another MoveTo, because such a
            // point starts no segment and would stretch the bounds. Example: [m(0,0), m(5,5),
            // l(9,5)] yields only m(5,5) and l(9,5), so the bounds run from (5,5) to (9,5).
            get {
                for (int i = 0; i < m_oElements.Length; i++)
                {
                    var element = m_oElements[i];
                    // The index check comes first so m_oElements[i + 1] is never read past the end
                    // of the array.
                    if (element is MoveToElement && (i == m_oElements.Length - 1 || m_oElements[i + 1] is MoveToElement))
                    {
                        continue;
                    }
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The count argument is an int so callers can pass a raw count; the switch folds it into a
        /// byte holding 0 to 3.
        /// </summary>
        internal PDFPath(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements)
        {
            m_ePathTerminator = pPDFPathTerminator;
            switch (pPathCount)
            {
                // Returning here skips the assignment below, so a zero-count path keeps
                // m_oElements null whatever array was passed in.
                case 0:
                    m_iPathCount = 0;
                    return;
                case 1:
                    m_iPathCount = 1;
                    break;
                case 2:
                    m_iPathCount = 2;
                    break;
                // Any count above 2, for example 7, collapses to 3, so later code only tells apart
                // none, one, two and many.
                default:
                    m_iPathCount = 3;
                    break;
            }
            m_oElements = pElements;
        }

        /// <summary>
        /// Makes a deep copy: each element is cloned through its own Clone, so transforming or
        /// flattening the copy leaves this path alone.
        /// </summary>
        public PDFPath Clone()
        {
            APDFPathElement[] rElements = null;
            if (m_oElements != null)
            {
                int aElementLength = m_oElements.Length;
                rElements = new APDFPathElement[aElementLength];
                for (int i = 0; i < aElementLength; i++)
                {
                    // A null slot in the array would throw here; the code relies on every slot
                    // holding an element.
                    rElements[i] = m_oElements[i].Clone();
                }
            }
            // m_iPathCount is already 0 to 3, so passing it back through the constructor maps it
            // to the same value, and a count of 0 keeps the copy's elements null just as here.
            return new PDFPath(m_ePathTerminator, m_iPathCount, rElements);
        }

        /// <summary>
        /// Virtual hook that UpdateCommand and UpdateFillCommand read to choose the pattern
        /// commands. In this class it is always null, so the pattern branches only run when the
        /// property is overridden.
        /// </summary>
        internal virtual APattern Pattern
        {
            get { return null; }
        }

        /// <summary>
        /// Builds one BBMatrix from the float array and applies it to every element, so the array
        /// conversion happens once per call and not once per element.
        /// </summary>
        public void Transform(float[] pMatrix)
        {
            if (m_oElements != null)
            {
                BBMatrix aRhino = new BBMatrix(pMatrix);
                foreach (APDFPathElement element in m_oElements)
                {
                    element.Transform(aRhino);
                }
            }
        }

        /// <summary>
        /// Same as the array overload but takes a ready matrix. Each element applies it to its own
        /// coordinates; nothing is done when the path has no elements.
        /// </summary>
        public void Transform(BBMatrix pMatrix)
        {
            if (m_oElements != null)
            {
                foreach (APDFPathElement element in m_oElements)
                {
                    element.Transform(pMatrix);
                }
            }
        }

        /// <summary>
        /// Collects the extent by letting each boundary element widen a running min and max through
        /// ref parameters. An empty array, or one holding only skipped MoveTo elements, leaves the
        /// starting values untouched, so the rectangle is then built from float.MaxValue and
        /// float.MinValue.
        /// </summary>
        public BBRectangleF GetBounds()
        {
            if (m_oElements != null)
            {
                // Starting min at float.MaxValue and max at float.MinValue, the most negative
                // float, means the first point an element reports sets both ends.
                float aMinX = float.MaxValue;
                float aMinY = float.MaxValue;
                float aMaxX = float.MinValue;
                float aMaxY = float.MinValue;

                foreach (APDFPathElement element in m_oBoundaryElements)
                {
                    element.FindBoundingHelper(ref aMinX, ref aMinY, ref aMaxX, ref aMaxY);
                }

                // BBRectangleF takes a width and height, so the extents are turned into sizes
                // here. Example: min (2,3) and max (10,7) give a rectangle at (2,3) sized 8 by 4.
                return new BBRectangleF(aMinX, aMinY, aMaxX - aMinX, aMaxY - aMinY);
            }
            // A path with no element array reports BBRectangleF.NotActuallyInfinite instead of a
            // rectangle built from the sentinels.
            return BBRectangleF.NotActuallyInfinite;
        }

        /// <summary>
        /// Same scan as GetBounds(), but each element works out its extent under pMatrix, so the
        /// result is the bounds of the transformed path while the stored elements stay as they are.
        /// </summary>
        public BBRectangleF GetBounds(BBMatrix pMatrix)
        {
            if (m_oElements != null)
            {
                float aMinX = float.MaxValue;
                float aMinY = float.MaxValue;
                float aMaxX = float.MinValue;
                float aMaxY = float.MinValue;

                foreach (APDFPathElement element in m_oBoundaryElements)
                {
                    element.FindBoundingHelper(pMatrix, ref aMinX, ref aMinY, ref aMaxX, ref aMaxY);
                }

                return new BBRectangleF(aMinX, aMinY, aMaxX - aMinX, aMaxY - aMinY);
            }
            return BBRectangleF.NotActuallyInfinite;
        }

        /// <summary>
        /// Walks this path's straight segments and, for each one whose padded box contains pPoint,
        /// asks pPath for the crossing of its segments with it that lies nearest pPoint.
        /// pIntersection and pDistance are shared running bests, so the caller must seed pDistance
        /// (for example with float.MaxValue) and a hit only replaces them when it is closer.
        /// </summary>
        internal void FindBestIntersection(BBPointF pPoint, PDFPath pPath, float pSensitivity, ref BBPointF pIntersection, ref float pDistance)
        {
            // aBoundingX/Y hold the current point and aCurrentX/Y the start of the current
            // subpath; a close segment runs from the second back to the first.
            float aBoundingX = 0;
            float aBoundingY = 0;
            float aCurrentX = 0;
            float aCurrentY = 0;


            // The segment's box is padded by pSensitivity on each side, so its width and height
            // each grow by twice the sensitivity.
            float aSensitivity2x = pSensitivity * 2f;
            // When the preference is on, segments shorter than a twentieth of the sensitivity,
            // measured as |dx| + |dy|, are not tested. Example: sensitivity 4 skips segments with
            // |dx| + |dy| of 0.2 or less.
            float aLengthRestriction = APreferences.Keg.SnapIgnoreTinyLineSegments ? pSensitivity / 20f : 0;

            foreach (APDFPathElement element in m_oElements)
            {
                switch (element.Cmd)
                {
                    // A move sets both the current point and the subpath start, so a later close
                    // segment returns here.
                    case 'm':
                        MoveToElement aMoveToElement = element as MoveToElement;
                        aCurrentX = aBoundingX = aMoveToElement.X;
                        aCurrentY = aBoundingY = aMoveToElement.Y;
                        break;
                    case 'l':
                        LineToElement aLineToElement = element as LineToElement;
                        float aX = aLineToElement.X;
                        float aY = aLineToElement.Y;
                        float aDiffX = System.Math.Abs(aBoundingX - aX);
                        float aDiffY = System.Math.Abs(aBoundingY - aY);
                        // Example: sensitivity 4 and a segment from (0,0) to (10,0) give a box
                        // from x -4 to 14 and y -4 to 4; only when pPoint lies in that box is
                        // pPath searched, which keeps the pairwise segment test off far-away
                        // segments.
                        if (aDiffX + aDiffY > aLengthRestriction)
                        {
                            float aRectX1 = System.Math.Min(aBoundingX, aX) - pSensitivity;
                            float aRectY1 = System.Math.Min(aBoundingY, aY) - pSensitivity;
                            aDiffX += aSensitivity2x;
                            aDiffY += aSensitivity2x;

                            if (pPoint.X >= aRectX1 && pPoint.X <= aRectX1 + aDiffX && pPoint.Y >= aRectY1 && pPoint.Y <= aRectY1 + aDiffY)
                            {
                                // The segment is passed as (start, end) so the helper can skip the
                                // identical segment when pPath is this same path.
                                pPath.FindBestIntersectionHelper(pPoint, new BBPointF(aBoundingX, aBoundingY), new BBPointF(aX, aY), ref pIntersection, ref pDistance);
                            }
                        }
                        // The current point moves to the line's end whether or not the segment was
                        // tested.
                        aBoundingX = aX;
                        aBoundingY = aY;
                        break;
                    // Curves are not tested for intersections; only the current point moves to the
                    // curve's end, so a following line or close starts in the right place.
                    case 'c':
                        CurveToElement aCurveToElement = element as CurveToElement;
                        aBoundingX = aCurveToElement.X3;
                        aBoundingY = aCurveToElement.Y3;
                        break;
                    case 'v':
                        CurveToVElement aCurveToV = element as CurveToVElement;
                        aBoundingX = aCurveToV.X3;
                        aBoundingY = aCurveToV.Y3;
                        break;
                    case 'y':
                        CurveToYElement aCurveToY = element as CurveToYElement;
                        aBoundingX = aCurveToY.X3;
                        aBoundingY = aCurveToY.Y3;
                        break;
                    // The closing segment from the subpath start to the current point is tested
                    // with no padded box check.
                    case 'h':
                        BBPointF aCurrentPoint = new BBPointF(aCurrentX, aCurrentY);
                        BBPointF aFinalPoint = new BBPointF(aBoundingX, aBoundingY);
                        pPath.FindBestIntersectionHelper(pPoint, aCurrentPoint, aFinalPoint, ref pIntersection, ref pDistance);
                        break;
                    default:
                        break;
                }


            }
            // Close terminators add one more implied segment from the last subpath start to the
            // final point, matching how those paths are drawn.
            switch (m_ePathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    BBPointF aCurrentPointFinal = new BBPointF(aCurrentX, aCurrentY);
                    BBPointF aFinalPointFinal = new BBPointF(aBoundingX, aBoundingY);
                    pPath.FindBestIntersectionHelper(pPoint, aCurrentPointFinal, aFinalPointFinal, ref pIntersection, ref pDistance);
                    break;
            }
        }

        /// <summary>
        /// Tests the given segment p1–p2 against every straight segment of this path and keeps the
        /// crossing nearest pPoint in the ref results. It tracks the current point and subpath
        /// start the same way as FindBestIntersection, and curves only move the current point.
        /// </summary>
        private void FindBestIntersectionHelper(BBPointF pPoint, BBPointF p1, BBPointF p2, ref BBPointF pIntersection, ref float pDistance)
        {
            float aBoundingX = 0;
            float aBoundingY = 0;
            float aCurrentX = 0;
            float aCurrentY = 0;

            foreach (APDFPathElement element in m_oElements)
            {
                switch (element.Cmd)
                {
                    case 'm':
                        MoveToElement aMoveToElement = element as MoveToElement;
                        aBoundingX = aMoveToElement.X;
                        aBoundingY = aMoveToElement.Y;
                        aCurrentX = aBoundingX;
                        aCurrentY = aBoundingY;
                        break;
                    case 'l':
                        LineToElement aLineToElement = element as LineToElement;

                        float aX = aLineToElement.X;
                        float aY = aLineToElement.Y;

                        float aBoundingX2 = aBoundingX;
                        float aBoundingY2 = aBoundingY;

                        BBPointF aTotestPoint1 = new BBPointF(aBoundingX2, aBoundingY2);
                        BBPointF aTotestPoint2 = new BBPointF(aX, aY);

                        // Skips a segment whose start and end match p1 and p2 in the same order,
                        // so a path searched against itself does not report a segment crossing
                        // itself. A segment stored in the opposite direction is still tested.
                        if (!GraphicUtil.ComparePoints(aTotestPoint1, p1) || !GraphicUtil.ComparePoints(aTotestPoint2, p2))
                        {
                            BBPointF aResultPoint;

                            // LinesCross decides whether the two segments meet and returns the
                            // crossing; the distance is then measured from pPoint to that
                            // crossing, not to either segment.
                            if (GraphicUtil.LinesCross(aTotestPoint1, aTotestPoint2, p1, p2, out aResultPoint))
                            {
                                float aDistance = GraphicUtil.LineLength(pPoint, aResultPoint);
                                // Only a strictly closer crossing replaces the running best, so on
                                // a tie the first one found stays.
                                if (aDistance < pDistance)
                                {
                                    pIntersection = aResultPoint;
                                    pDistance = aDistance;
                                }
                            }
                        }

                        // Advanced after the test so the next segment starts at this line's end.
                        aBoundingX = aX;
                        aBoundingY = aY;
                        break;
                    case 'c':
                        CurveToElement aCurveToElement = element as CurveToElement;
                        aBoundingX = aCurveToElement.X3;
                        aBoundingY = aCurveToElement.Y3;
                        break;
                    case 'v':
                        CurveToVElement aCurveToV = element as CurveToVElement;
                        aBoundingX = aCurveToV.X3;
                        aBoundingY = aCurveToV.Y3;
                        break;
                    case 'y':
                        CurveToYElement aCurveToY = element as CurveToYElement;
                        aBoundingX = aCurveToY.X3;
                        aBoundingY = aCurveToY.Y3;
                        break;
                    // The closing segment of an explicit close element goes through the same
                    // same-segment skip and nearest-crossing test as a line.
                    case 'h':
                        BBPointF aCurrentPoint = new BBPointF(aCurrentX, aCurrentY);
                        BBPointF aFinalPoint = new BBPointF(aBoundingX, aBoundingY);

                        if (!GraphicUtil.ComparePoints(aCurrentPoint, p1) || !GraphicUtil.ComparePoints(aFinalPoint, p2))
                        {
                            BBPointF aResultPoint;

                            if (GraphicUtil.LinesCross(aCurrentPoint, aFinalPoint, p1, p2, out aResultPoint))
                            {
                                float aDistance = GraphicUtil.LineLength(pPoint, aResultPoint);
                                if (aDistance < pDistance)
                                {
                                    pIntersection = aResultPoint;
                                    pDistance = aDistance;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }


            }
            // Close terminators test the implied final closing segment here too, mirroring
            // FindBestIntersection.
            switch (m_ePathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    BBPointF aCurrentPointFinal = new BBPointF(aCurrentX, aCurrentY);
                    BBPointF aFinalPointFinal = new BBPointF(aBoundingX, aBoundingY);

                    if (!GraphicUtil.ComparePoints(aCurrentPointFinal, p1) || !GraphicUtil.ComparePoints(aFinalPointFinal, p2))
                    {
                        BBPointF aResultPoint;

                        if (GraphicUtil.LinesCross(aCurrentPointFinal, aFinalPointFinal, p1, p2, out aResultPoint))
                        {
                            float aDistance = GraphicUtil.LineLength(pPoint, aResultPoint);
                            if (aDistance < pDistance)
                            {
                                pIntersection = aResultPoint;
                                pDistance = aDistance;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds the best snap target near pPoint within pSensitivity. Candidates fall into two
        /// classes: end points (vertices and, through TrySnapPointOnLine, line midpoints) and
        /// points on a line or curve. Any end point found wins over every point on a line or curve,
        /// even a nearer one; within a class the nearest wins. Returns false when nothing lies
        /// strictly closer than pSensitivity.
        /// </summary>
        internal bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out float pDistance)
        {
            // The out values are set up front so every return path leaves them defined; they are
            // overwritten only on success.
            pSnapPoint    = BBPointF.Empty;
            pEndPoint     = true;
            pDistance     = float.MaxValue;
            float aCurrentX  = 0f;
            float aCurrentY  = 0f;
            float aBoundingX = 0f;
            float aBoundingY = 0f;
            BBPointF aBestEndPoint = BBPointF.Empty;
            // Both best distances start at pSensitivity, so a candidate exactly at the sensitivity
            // distance is never taken.
            float aCurrentBestEndPointDistance = pSensitivity;
            // Once this flag is set, later elements still test their vertices but skip line and
            // curve snapping, because a line or curve point could no longer be chosen.
            bool aCurrentEndPointOnPath = false;
            BBPointF aBestIntersectionPoint = BBPointF.Empty;
            float aCurrentBestIntersectionPointDistance = pSensitivity;
            bool aCurrentIntersecionOnPath = false;
            
            //finding closest point in im path
            foreach (APDFPathElement element in m_oElements)
            {
                // Each case keeps aBoundingX/Y as the current point and aCurrentX/Y as the subpath
                // start, as in the intersection methods.
                switch (element.Cmd)
                {
                    case 'm':
                        MoveToElement aMoveToElement = element as MoveToElement;
                        aCurrentX = aBoundingX = aMoveToElement.X;
                        aCurrentY = aBoundingY = aMoveToElement.Y;
                        // Vertex snapping only runs with no snap angle and the end-point
                        // preference on. The cheap open-box test comes before the distance.
                        // Example: pPoint (10,10), sensitivity 5, vertex (13,14): the box test
                        // passes, but the distance is exactly 5, which is not below 5, so the
                        // vertex is rejected.
                        if(pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints &&  aBoundingX > pPoint.X - pSensitivity && aBoundingX < pPoint.X + pSensitivity && aBoundingY > pPoint.Y - pSensitivity && aBoundingY < pPoint.Y + pSensitivity)
                        {
                            BBPointF aPoint = new BBPointF(aBoundingX, aBoundingY);
                            float aDistance = GraphicUtil.LineLength(aPoint, pPoint);
                            if(aDistance < aCurrentBestEndPointDistance)
                            {
                                aCurrentEndPointOnPath = true;
                                aBestEndPoint = aPoint;
                                aCurrentBestEndPointDistance = aDistance;
                            }
                        }
                        break;
                    case 'l':
                        LineToElement aLineToElement = element as LineToElement;

                        float aX = aLineToElement.X;
                        float aY = aLineToElement.Y;
                        // The line's start is kept before the current point moves, because the
                        // end-point test below checks the new end and the line test needs both
                        // ends. The start was already tested as the previous element's vertex.
                        float aBoundingX2 = aBoundingX;
                        float aBoundingY2 = aBoundingY;
                        aBoundingX = aX;
                        aBoundingY = aY;

                        if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && aBoundingX > pPoint.X - pSensitivity && aBoundingX < pPoint.X + pSensitivity && aBoundingY > pPoint.Y - pSensitivity && aBoundingY < pPoint.Y + pSensitivity)
                        {
                            BBPointF aPoint = new BBPointF(aBoundingX, aBoundingY);
                            float aDistance = GraphicUtil.LineLength(aPoint, pPoint);
                            if (aDistance < aCurrentBestEndPointDistance)
                            {
                                aCurrentEndPointOnPath = true;
                                aBestEndPoint = aPoint;
                                aCurrentBestEndPointDistance = aDistance;
                            }
                        }
                        // After an end point has been found, snapping onto this line is skipped
                        // because it could not beat the end point.
                        if (aCurrentEndPointOnPath) break;

                        {
                            BBPointF aBoundingPoint = new BBPointF(aBoundingX2, aBoundingY2);
                            BBPointF aEndPoint      = new BBPointF(aX, aY);
                            

                            float aDistance;
                            bool aIsEndPoint;
                            BBPointF aPoint;
                            // TrySnapPointOnLine can also report a line's midpoint as an end
                            // point, so its result is sorted into the matching class with
                            // aIsEndPoint.
                            if (TrySnapPointOnLine(pPoint, pSnapAngle, aBoundingPoint, aEndPoint, pSensitivity, out aPoint, out aIsEndPoint, out aDistance))
                            {
                                if (aIsEndPoint)
                                {
                                    if (aDistance < aCurrentBestEndPointDistance)
                                    {
                                        aCurrentEndPointOnPath = true;
                                        aCurrentBestEndPointDistance = aDistance;
                                        aBestEndPoint = aPoint;
                                    }
                                }
                                else
                                {
                                    if (aDistance < aCurrentBestIntersectionPointDistance)
                                    {
                                        aCurrentIntersecionOnPath = true;
                                        aCurrentBestIntersectionPointDistance = aDistance;
                                        aBestIntersectionPoint = aPoint;
                                    }
                                }
                            }
                        }
                        break;
                    // The curve runs from the current point, through X1/Y1 and X2/Y2 as control
                    // points, to X3/Y3; only that last point is a vertex.
                    case 'c':
                        {
                            CurveToElement aCurveToElement = element as CurveToElement;
                            float aX1 = aCurveToElement.X1;
                            float aY1 = aCurveToElement.Y1;
                            float aX2 = aCurveToElement.X2;
                            float aY2 = aCurveToElement.Y2;
                            float aX3 = aCurveToElement.X3;
                            float aY3 = aCurveToElement.Y3;
                            // The curve's start point is kept before the current point moves to
                            // the curve's end.
                            float aCX1 = aBoundingX;
                            float aCY1 = aBoundingY;
                            aBoundingX = aX3;
                            aBoundingY = aY3;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && aBoundingX > pPoint.X - pSensitivity && aBoundingX < pPoint.X + pSensitivity && aBoundingY > pPoint.Y - pSensitivity && aBoundingY < pPoint.Y + pSensitivity)
                            {
                                BBPointF aVertex = new BBPointF(aBoundingX, aBoundingY);
                                float aVertexDistance = GraphicUtil.LineLength(aVertex, pPoint);
                                if (aVertexDistance < aCurrentBestEndPointDistance)
                                {
                                    aCurrentEndPointOnPath = true;
                                    aBestEndPoint = aVertex;
                                    aCurrentBestEndPointDistance = aVertexDistance;
                                }
                            }
                            // Curve snapping is skipped when an end point has already been found
                            // or the curve-snapping preference is off.
                            if (aCurrentEndPointOnPath || !APreferences.Keg.SnapToCurves) break;

                            // The four Bezier points are start, first control, second control and
                            // end, in that order.
                            BBPointF aControlPoint1 = new BBPointF(aCX1, aCY1);
                            BBPointF aControlPoint2 = new BBPointF(aX1, aY1);
                            BBPointF aControlPoint3 = new BBPointF(aX2, aY2);
                            BBPointF aEndPoint = new BBPointF(aX3, aY3);
                            float aDistance;
                            BBPointF aPoint;
                            if (TrySnapPointOnCurve(pPoint, pSnapAngle, aControlPoint1, aControlPoint2, aControlPoint3, aEndPoint, pSensitivity, out aPoint, out aDistance) && aDistance < aCurrentBestIntersectionPointDistance)
                            {
                                aCurrentIntersecionOnPath = true;
                                aCurrentBestIntersectionPointDistance = aDistance;
                                aBestIntersectionPoint = aPoint;
                            }
                        }
                        break;
                    // The PDF v operator uses the current point as the first control point, so the
                    // start is passed twice below.
                    case 'v':
                        {
                            CurveToVElement aCurveToV = element as CurveToVElement;
                            float aX2 = aCurveToV.X2;
                            float aY2 = aCurveToV.Y2;
                            float aX3 = aCurveToV.X3;
                            float aY3 = aCurveToV.Y3;
                            float aCX1 = aBoundingX;
                            float aCY1 = aBoundingY;
                            aBoundingX = aX3;
                            aBoundingY = aY3;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && aBoundingX > pPoint.X - pSensitivity && aBoundingX < pPoint.X + pSensitivity && aBoundingY > pPoint.Y - pSensitivity && aBoundingY < pPoint.Y + pSensitivity)
                            {
                                BBPointF aVertex = new BBPointF(aBoundingX, aBoundingY);
                                float aVertexDistance = GraphicUtil.LineLength(aVertex, pPoint);
                                if (aVertexDistance < aCurrentBestEndPointDistance)
                                {
                                    aCurrentEndPointOnPath = true;
                                    aBestEndPoint = aVertex;
                                    aCurrentBestEndPointDistance = aVertexDistance;
                                }
                            }
                            if (aCurrentEndPointOnPath || !APreferences.Keg.SnapToCurves) break;
                            BBPointF aControlPoint1 = new BBPointF(aCX1, aCY1);
                            // The start point is repeated as the first control point.
                            BBPointF aControlPoint2 = new BBPointF(aCX1, aCY1);
                            BBPointF aControlPoint3 = new BBPointF(aX2, aY2);
                            BBPointF aEndPoint = new BBPointF(aX3, aY3);
                            float aDistance;
                            BBPointF aPoint;
                            if (TrySnapPointOnCurve(pPoint, pSnapAngle, aControlPoint1, aControlPoint2, aControlPoint3, aEndPoint, pSensitivity, out aPoint, out aDistance) && aDistance < aCurrentBestIntersectionPointDistance)
                            {
                                aCurrentIntersecionOnPath = true;
                                aCurrentBestIntersectionPointDistance = aDistance;
                                aBestIntersectionPoint = aPoint;
                            }
                        }
                        break;
                    // The PDF y operator uses the end point as the second control point, so the
                    // end is passed twice below.
                    case 'y':
                        {
                            CurveToYElement aCurveToY = element as CurveToYElement;
                            float aX1 = aCurveToY.X1;
                            float aY1 = aCurveToY.Y1;
                            float aX3 = aCurveToY.X3;
                            float aY3 = aCurveToY.Y3;
                            float aCX1 = aBoundingX;
                            float aCY1 = aBoundingY;
                            aBoundingX = aX3;
                            aBoundingY = aY3;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && aBoundingX > pPoint.X - pSensitivity && aBoundingX < pPoint.X + pSensitivity && aBoundingY > pPoint.Y - pSensitivity && aBoundingY < pPoint.Y + pSensitivity)
                            {
                                BBPointF aVertex = new BBPointF(aBoundingX, aBoundingY);
                                float aVertexDistance = GraphicUtil.LineLength(aVertex, pPoint);
                                if (aVertexDistance < aCurrentBestEndPointDistance)
                                {
                                    aCurrentEndPointOnPath = true;
                                    aBestEndPoint = aVertex;
                                    aCurrentBestEndPointDistance = aVertexDistance;
                                }
                            }
                            if (aCurrentEndPointOnPath || !APreferences.Keg.SnapToCurves) break;

                            BBPointF aControlPoint1 = new BBPointF(aCX1, aCY1);
                            BBPointF aControlPoint2 = new BBPointF(aX1, aY1);
                            // The end point is repeated as the second control point.
                            BBPointF aControlPoint3 = new BBPointF(aX3, aY3);
                            BBPointF aEndPoint = new BBPointF(aX3, aY3);
                            float aDistance;
                            BBPointF aPoint;
                            if (TrySnapPointOnCurve(pPoint, pSnapAngle, aControlPoint1, aControlPoint2, aControlPoint3, aEndPoint, pSensitivity, out aPoint, out aDistance) && aDistance < aCurrentBestIntersectionPointDistance)
                            {
                                aCurrentIntersecionOnPath = true;
                                aCurrentBestIntersectionPointDistance = aDistance;
                                aBestIntersectionPoint = aPoint;
                            }
                        }
                        break;
                    // An explicit close adds the segment from the current point back to the
                    // subpath start, tested only while no end point has been found.
                    case 'h':
                         if (!aCurrentEndPointOnPath)
                         {
                            BBPointF aCurrentPoint = new BBPointF(aCurrentX, aCurrentY);
                            BBPointF aEndPoint = new BBPointF(aBoundingX, aBoundingY);
                            float aDistance;
                            bool aIsEndPoint;
                            BBPointF aPoint;
                            if (TrySnapPointOnLine(pPoint, pSnapAngle, aCurrentPoint, aEndPoint, pSensitivity, out aPoint, out aIsEndPoint, out aDistance))
                            {
                                if (aIsEndPoint)
                                {
                                    if (aDistance < aCurrentBestEndPointDistance)
                                    {
                                        aCurrentEndPointOnPath = true;
                                        aCurrentBestEndPointDistance = aDistance;
                                        aBestEndPoint = aPoint;
                                    }
                                }
                                else
                                {
                                    if (aDistance < aCurrentBestIntersectionPointDistance)
                                    {
                                        aCurrentIntersecionOnPath = true;
                                        aCurrentBestIntersectionPointDistance = aDistance;
                                        aBestIntersectionPoint = aPoint;
                                    }
                                }
                            }
                         }
                         break;
                    default:
                        break;
                }
            }


            // Close terminators add the implied segment back to the last subpath start, handled
            // like an explicit close.
            switch (m_ePathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    if(!aCurrentEndPointOnPath)
                    {
                        BBPointF aCurrentPoint = new BBPointF(aCurrentX, aCurrentY);
                        BBPointF aEndPoint = new BBPointF(aBoundingX, aBoundingY);

                        float aDistance;
                        bool aIsEndPoint;
                        BBPointF aPoint;
                        if(TrySnapPointOnLine(pPoint, pSnapAngle, aCurrentPoint, aEndPoint, pSensitivity, out aPoint, out aIsEndPoint, out aDistance))
                        {
                            if (aIsEndPoint)
                            {
                                if (aDistance < aCurrentBestEndPointDistance)
                                {
                                    aCurrentEndPointOnPath = true;
                                    aCurrentBestEndPointDistance = aDistance;
                                    aBestEndPoint = aPoint;
                                }
                            }
                            else
                            {
                                if (aDistance < aCurrentBestIntersectionPointDistance)
                                {
                                    aCurrentIntersecionOnPath = true;
                                    aCurrentBestIntersectionPointDistance = aDistance;
                                    aBestIntersectionPoint = aPoint;
                                }
                            }
                        }
                    }
                    break;
            }

            // End points are checked first, so any end point is returned ahead of any line or
            // curve point, whatever their distances.
            if (aCurrentEndPointOnPath)
            {
                pSnapPoint = aBestEndPoint;
                pEndPoint = true;
                pDistance = aCurrentBestEndPointDistance;
                return true;
            }

            if (aCurrentIntersecionOnPath)
            {
                pSnapPoint = aBestIntersectionPoint;
                pEndPoint = false;
                pDistance = aCurrentBestIntersectionPointDistance;
                return true;
            }


            // Nothing lay strictly within pSensitivity; the out values keep the defaults set at
            // the top.
            return false;
        }


        /// <summary>
        /// Asks GraphicUtil for the curve parameter of the point nearest pPoint, then evaluates the
        /// cubic at that parameter to get the point itself. The last flag passed tells the search
        /// whether a snap angle is in use. Returns true whenever a parameter is found, and the
        /// caller compares the distance against its own running best.
        /// </summary>
        private bool TrySnapPointOnCurve(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, float pSensitivity, out BBPointF pSnapPoint, out float pDistance)
        {
            pSnapPoint = BBPointF.Empty;
            pDistance  = float.MaxValue;

            float aU;
            if(GraphicUtil.TryFindNearestPointOnBezier(p1, p2, p3, p4, pPoint, pSnapAngle, CurveToleranceQuality.High, pSnapAngle != PDFVectorDataSnapAngle.None, pSensitivity, 1f, out aU))
            {
                BBPointF aTangentVector;
                // Only the point is used; the tangent that comes with it is discarded.
                pSnapPoint = GraphicUtil.GetPointAndTangentOfCurve(p1, p2, p3, p4, aU, out aTangentVector);
                // The distance is plain Euclidean from pPoint to the point on the curve.
                pDistance = GraphicUtil.LineLength(pPoint, pSnapPoint);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Checks whether page distance between point and line between pLineA and pLineB is shorter than * pSensitivity * in page distance.
        /// </summary>
        /// <param name="pPoint">Reference point</param>
        /// <param name="pSnapAngle">Snap angle</param>
        /// <param name="pLineA">Half line side</param>
        /// <param name="pLineB">Other half line side</param>
        /// <param name="pSensitivity">search distance in *page units*</param>
        /// <param name="pSnapPoint">edge of orthogonal line or mid point of line if snap angle is "none"</param>
        /// <param name="pEndPoint">if true snapped to an end point, if false snapped to a line point</param>
        /// <param name="pDistance">distance between snap point*page units* </param>
        private bool TrySnapPointOnLine(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, BBPointF pLineA, BBPointF pLineB, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out float pDistance)
        {
            pSnapPoint = BBPointF.Empty;
            pDistance  = float.MaxValue;
            pEndPoint  = false;

            float aDistanceToLine;
            BBPointF aOrthogonalIntersection;
            // Every mode first finds the candidate point on the infinite line through pLineA and
            // pLineB and its distance from pPoint; the common code after the switch then checks
            // that the point lies within the segment.
            switch (pSnapAngle)
            {
                case PDFVectorDataSnapAngle.None:
                    // With no snap angle the candidate is the foot of the perpendicular, and the
                    // distance to the line is compared with pSensitivity before the foot is
                    // computed.
                    aDistanceToLine = GraphicUtil.DistanceBetweenParallelLines(pPoint, pLineA, pLineB);
                    if (aDistanceToLine >= pSensitivity)
                    {
                        return false;
                    }
                    aOrthogonalIntersection = GraphicUtil.GetNormalOnLine(pLineA, pLineB, pPoint);
                    break;
                case PDFVectorDataSnapAngle.Degree0:
                    // A second point 10 units to the right sets a horizontal direction through
                    // pPoint, so the candidate is where that horizontal meets the line, and the
                    // distance is measured along it.
                    BBPointF aOrthogonalCrossPoint0 = new BBPointF(pPoint.X + 10f, pPoint.Y);
                    if (!GraphicUtil.LinesCross(pPoint, aOrthogonalCrossPoint0, pLineA, pLineB, false, out aOrthogonalIntersection))
                    {
                        return false;
                    }
                    aDistanceToLine = GraphicUtil.LineLength(pPoint, aOrthogonalIntersection);
                    if (aDistanceToLine >= pSensitivity)
                    {
                        return false;
                    }
                    break;
                // A second point 10 units up sets a vertical direction, so the candidate lies
                // straight above or below pPoint.
                case PDFVectorDataSnapAngle.Degree90:
                    BBPointF aOrthogonalCrossPoint90 = new BBPointF(pPoint.X, pPoint.Y + 10f);
                    if (!GraphicUtil.LinesCross(pPoint, aOrthogonalCrossPoint90, pLineA, pLineB, false, out aOrthogonalIntersection))
                    {
                        return false;
                    }
                    aDistanceToLine = GraphicUtil.LineLength(pPoint, aOrthogonalIntersection);
                    if (aDistanceToLine >= pSensitivity)
                    {
                        return false;
                    }
                    break;
                // Equal offsets in x and y set a diagonal direction with both coordinates rising.
                case PDFVectorDataSnapAngle.Degree45:
                    BBPointF aOrthogonalCrossPoint45 = new BBPointF(pPoint.X + 10f, pPoint.Y + 10f);
                    if (!GraphicUtil.LinesCross(pPoint, aOrthogonalCrossPoint45, pLineA, pLineB, false, out aOrthogonalIntersection))
                    {
                        return false;
                    }
                    aDistanceToLine = GraphicUtil.LineLength(pPoint, aOrthogonalIntersection);
                    if (aDistanceToLine >= pSensitivity)
                    {
                        return false;
                    }
                    break;
                // A negative x and positive y offset set the other diagonal.
                case PDFVectorDataSnapAngle.DegreeMinus45:
                    BBPointF aOrthogonalCrossPointMinus45 = new BBPointF(pPoint.X - 10f, pPoint.Y + 10f);
                    if (!GraphicUtil.LinesCross(pPoint, aOrthogonalCrossPointMinus45, pLineA, pLineB, false, out aOrthogonalIntersection))
                    {
                        return false;
                    }
                    aDistanceToLine = GraphicUtil.LineLength(pPoint, aOrthogonalIntersection);
                    if (aDistanceToLine >= pSensitivity)
                    {
                        return false;
                    }
                    break;
                // An unknown snap angle never snaps.
                default:
                    return false;
            }
           
            // The candidate lies on the segment when it is no farther from the midpoint than half
            // the segment length. Example: A (0,0), B (10,0), pPoint (3,2), no snap angle: the
            // foot is (3,0), the midpoint (5,0), half length 5, and 2 is at most 5, so it is on
            // the segment.
            BBPointF aMidPoint = GraphicUtil.MidPoint(pLineA, pLineB);
            float aLineLength         = GraphicUtil.LineLength(pLineA, aMidPoint);
            float aLineLengthToMidpoint = GraphicUtil.LineLength(aOrthogonalIntersection, aMidPoint);
            if (aLineLengthToMidpoint <= aLineLength)
            {
                // Midpoint snapping is judged by the distance from the candidate to the midpoint,
                // not from pPoint. In the example above 2 is below a sensitivity of 5, so the
                // midpoint (5,0) is returned flagged as an end point, with distance |(3,2)-(5,0)|
                // of about 2.83.
                if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToMidPoints && aLineLengthToMidpoint < pSensitivity)
                {
                    pSnapPoint = aMidPoint;
                    pEndPoint = true;
                    pDistance = GraphicUtil.LineLength(pPoint, aMidPoint);
                    return true;
                }
                // Otherwise the candidate itself is returned as a line point with its distance to
                // the line; in the example that is (3,0) at distance 2. With line snapping off,
                // nothing is returned.
                if (APreferences.Keg.SnapToLines)
                {
                    pSnapPoint = aOrthogonalIntersection;
                    pEndPoint = false;
                    pDistance = aDistanceToLine;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the fill rule from the terminator: only the three alternate fill terminators
        /// report Alternate. Stroke-only and no-op terminators report Winding, and so does any
        /// value not listed.
        /// </summary>
        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode PDFFillMode
        {
            get
            {
                switch (m_ePathTerminator)
                {
                    case PDFPathTerminatorTypeEnu.Stroke:
                    case PDFPathTerminatorTypeEnu.StrokeClose:
                    case PDFPathTerminatorTypeEnu.StrokePattern:
                    case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                    case PDFPathTerminatorTypeEnu.FillWinding:
                    case PDFPathTerminatorTypeEnu.FillStrokeWinding:
                    case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                    case PDFPathTerminatorTypeEnu.Noop:
                        return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding;
                    case PDFPathTerminatorTypeEnu.FillAlternate:
                    case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
                    case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                        return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Alternate;
                    default:
                        return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding;
                }
            }
            // Changes only fill terminators, swapping each one for its twin with the other rule
            // and keeping the stroke and close parts. Example: FillStrokeCloseWinding set to
            // Alternate becomes FillStrokeCloseAlternate. Stroke-only and no-op terminators are
            // left as they are, so reading the property back after setting Alternate on them still
            // gives Winding.
            set
            {
                switch (value)
                {
                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding:
                       switch (m_ePathTerminator)
                       {
                           case PDFPathTerminatorTypeEnu.FillAlternate: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillWinding; break;
                           case PDFPathTerminatorTypeEnu.FillStrokeAlternate: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeWinding; break;
                           case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeCloseWinding; break;
                        }
                        break;
                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Alternate:
                        switch (m_ePathTerminator)
                        {
                            case PDFPathTerminatorTypeEnu.FillWinding: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillAlternate; break;
                            case PDFPathTerminatorTypeEnu.FillStrokeWinding: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeAlternate; break;
                            case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding: m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate; break;
                        }
                        break;
               }
            }
        }

        /// <summary>
        /// The bool lets callers build the geometry without copying the fill rule onto the new
        /// graphics path.
        /// </summary>
        internal DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath CreatePDFGraphicsPath(APDFGraphics pPDFGraphics, bool pApplyWinding)
        {
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath aPDFGraphicsPath = CreatePDFGraphicsPath(pPDFGraphics);
            if (pApplyWinding)
            {
                aPDFGraphicsPath.FillMode = PDFFillMode;
            }
            return aPDFGraphicsPath;
        }

        /// <summary>
        /// The path object comes from pPDFGraphics, so it matches that graphics backend, and
        /// SaveToPDFGraphcisPath then fills it with this path's figures.
        /// </summary>
        internal DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath CreatePDFGraphicsPath(APDFGraphics pPDFGraphics)
        {
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath aPDFGraphicsPath = pPDFGraphics.CreateGraphicsPath();
            SaveToPDFGraphcisPath(aPDFGraphicsPath);
            return aPDFGraphicsPath;
        }

        /// <summary>
        /// Replays the elements into pPDFGraphicsPath, tracking the current point in aX/aY and the
        /// subpath start in aBoundingX/aBoundingY so lines and curves can be given explicit start
        /// points. Nothing is added when the element array is null.
        /// </summary>
        public void SaveToPDFGraphcisPath(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pPDFGraphicsPath)
        {
            float aX = 0;
            float aY = 0;
            float aBoundingX = 0;
            float aBoundingY = 0;

            if (m_oElements != null)
            {
                foreach (APDFPathElement element in m_oElements)
                {
                    switch (element.Cmd)
                    {
                        // Each move opens a new figure before moving, so subpaths are not joined
                        // to the previous figure.
                        case 'm':
                            MoveToElement aMoveToElement = element as MoveToElement;
                            pPDFGraphicsPath.StartFigure();
                            pPDFGraphicsPath.MoveTo(new BBPointF(aMoveToElement.X, aMoveToElement.Y));
                            aX = aMoveToElement.X;
                            aY = aMoveToElement.Y;
                            aBoundingX = aX;
                            aBoundingY = aY;
                            break;
                        case 'l':
                            LineToElement aLineToElement = element as LineToElement;
                            float aX2 = aLineToElement.X;
                            float aY2 = aLineToElement.Y;

                          /*
                             *  Sometimes there are paths which have two points at the same coordinates - construction is one of those.  It causes GDI+ to
                             *  exception when the geometry is constructed.  So, we check to see whether this line would construct a vector.  A perturbation
                             *  is done on the y coordinate.  This method of simple perturbation will only work if y is greater than zero.  But if this happens
                             *  2 points in the same coordinates, it shouldn't be in negative y anyway.  Perturb is a function which makes the perturbation amount
                             *  based on magnitude - the bigger the number, the less amount to perturb.
                             */

                            if (aX2==aX && aY2== aY)
                                 aY2 += Perturb(aY2);


                            // The line starts at the tracked current point. After a perturbation
                            // the current point takes the shifted y, so the next segment starts
                            // from the shifted point.
                            pPDFGraphicsPath.AddLine(aX, aY, aX2, aY2);
                            aX = aX2;
                            aY = aY2;
                            break;
                        // Cubic Bezier from the current point through both stored control points
                        // to X3/Y3.
                        case 'c':
                            CurveToElement aCurveToElement = element as CurveToElement;
                            float aX3 = aCurveToElement.X3;
                            float aY3 = aCurveToElement.Y3;

                            pPDFGraphicsPath.AddBezier(aX, aY,
                                aCurveToElement.X1, aCurveToElement.Y1,
                                aCurveToElement.X2, aCurveToElement.Y2,
                                aX3, aY3);
                            aX = aX3;
                            aY = aY3;
                            break;
                        case 'v':
                            CurveToVElement aCurveToV = element as CurveToVElement;
                            float aX32 = aCurveToV.X3;
                            float aY32 = aCurveToV.Y3;

                            // As in the PDF v operator, the current point is also the first
                            // control point.
                            pPDFGraphicsPath.AddBezier(aX, aY,
                                aX, aY,
                                aCurveToV.X2, aCurveToV.Y2,
                                aX32, aY32);
                            aX = aX32;
                            aY = aY32;
                            break;
                        case 'y':
                            CurveToYElement aCurveToY = element as CurveToYElement;
                            float aX33 = aCurveToY.X3;
                            float aY33 = aCurveToY.Y3;

                            // As in the PDF y operator, the end point is also the second control
                            // point.
                            pPDFGraphicsPath.AddBezier(aX, aY,
                                aCurveToY.X1, aCurveToY.Y1,
                                aX33, aY33,
                                aX33, aY33);
                            aX = aX33;
                            aY = aY33;
                            break;
                        // After closing, the current point goes back to the subpath start, since a
                        // closed figure ends where it began.
                        case 'h':
                            pPDFGraphicsPath.CloseFigure();
                            aX = aBoundingX;
                            aY = aBoundingY;
                            break;
                        // A rectangle is drawn as its own figure: three sides are added and
                        // CloseFigure adds the fourth, back to corner 0.
                        case (char)PDFPathElementTypeEnu.rectangle:
                            BBPointF[] aPointsF = (element as RectangleElement).Points;
                            pPDFGraphicsPath.StartFigure();
                            pPDFGraphicsPath.AddLine(aPointsF[0], aPointsF[1]);
                            pPDFGraphicsPath.AddLine(aPointsF[1], aPointsF[2]);
                            pPDFGraphicsPath.AddLine(aPointsF[2], aPointsF[3]);
                            pPDFGraphicsPath.CloseFigure();
                            // The current point moves to corner 0, but the subpath start is not
                            // updated, so a later close element without a move returns to the
                            // earlier start.
                            aX = aPointsF[0].X;
                            aY = aPointsF[0].Y;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills pCommand with the drawing operation for this path and returns false only when the
        /// command is dropped. Simple shapes get dedicated commands (dots, lines, thin or full
        /// rectangles); everything else becomes a graphics path whose command follows the
        /// terminator. pCommand.CommandData must already hold at least one slot for the many writes
        /// to index 0.
        /// </summary>
        internal bool UpdateCommand(APDFGraphics pPDFGraphics, GCommand pCommand)
        {
            float aX = 0;
            float aY = 0;
            APattern aPattern = Pattern;

            // The count selects which shortcut is tried; each case either returns a finished
            // command or breaks out to the general graphics-path code at the end.
            switch (m_iPathCount)
            {
                // With no elements, a no-op terminator still yields a Noop command carrying an
                // empty graphics path; any other terminator drops the command, clears its data and
                // returns false.
                case 0:
                    if (m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop)
                    {
                        pCommand.CommandEnum = GCommandEnum.Noop;
                        pCommand.CommandData[0] = pPDFGraphics.CreateGraphicsPath();
                        return true;
                    }
                    pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                    pCommand.CommandData = null;
                    return false;
                // For a single-path count the loop stops at the first line or curve: a line can
                // become a dot, line or thin rectangle, a curve sends the path to the general
                // code, and an orthogonal rectangle becomes a rectangle command.
                case 1:
                    bool aUseGraphicsPath = false;
                    foreach (APDFPathElement element in m_oElements)
                    {
                        switch (element.Cmd)
                        {
                            // Only records the point the following line starts from.
                            case 'm':
                                MoveToElement aMoveToElement = element as MoveToElement;
                                aX = aMoveToElement.X;
                                aY = aMoveToElement.Y;
                                break;
                            case 'l':
                                LineToElement aLineToElement = element as LineToElement;
                                float aX2 = aLineToElement.X;
                                float aY2 = aLineToElement.Y;
                                // A zero-length line is nudged up so it has a size. Example: y
                                // 20000 gives max(2, 0.001) = 2; y 5 or any negative y gives
                                // 0.001.
                                bool aSameLocation = aX2 == aX && aY2 == aY;
                                if (aSameLocation)
                                {
                                    aY2 += System.Math.Max(aY2 * 1e-4f, 1e-3f);
                                }

                                // The command is chosen from the first line alone, so elements
                                // after it are not looked at on this branch.
                                switch (m_ePathTerminator)
                                {
                                    case PDFPathTerminatorTypeEnu.StrokePattern:
                                    case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                                        // We expect such commands to be pre-processed in APDFGraphics.ExecCommand()
                                        break;

                                    case PDFPathTerminatorTypeEnu.Stroke:
                                    case PDFPathTerminatorTypeEnu.StrokeClose:
                                    case PDFPathTerminatorTypeEnu.FillStrokeWinding:
                                    case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
                                    case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                                    case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                                        {
                                            // Stroking terminators send the single segment as a
                                            // PDFPathStruct, as a dot when the original points
                                            // matched and as a line otherwise.
                                            pCommand.CommandEnum = aSameLocation ? GCommandEnum.StrokeDot : GCommandEnum.StrokeLine;
                                            PDFPathStruct aPathStruct;
                                            aPathStruct.X1 = aX;
                                            aPathStruct.Y1 = aY;
                                            aPathStruct.X2 = aX2;
                                            aPathStruct.Y2 = aY2;
                                            pCommand.CommandData[0] = aPathStruct;
                                            return true;
                                        }

                                    // A filled axis-aligned line is drawn as a rectangle 0.01
                                    // thick across the line. Example: (5,10) to (5,2) gives a
                                    // rectangle at (5,2) sized 0.01 by 8.
                                    case PDFPathTerminatorTypeEnu.FillWinding:
                                    case PDFPathTerminatorTypeEnu.FillAlternate:
                                        {
                                            BBRectangleF aFillRect;
                                            if (aX == aX2)
                                            {
                                                aFillRect = new BBRectangleF(aX, System.Math.Min(aY, aY2), 0.01f, System.Math.Abs(aY2 - aY));
                                            }
                                            else if (aY == aY2)
                                            {
                                                aFillRect = new BBRectangleF(System.Math.Min(aX, aX2), aY, System.Math.Abs(aX2 - aX), 0.01f);
                                            }
                                            else
                                            {
                                                // A slanted filled line leaves the terminator switch
                                                // and falls to the graphics-path flag below.
                                                break;
                                            }

                                            if (aPattern != null)
                                            {
                                                pCommand.Reset(GCommandEnum.FillPatternRect, aFillRect, aPattern);
                                            }
                                            else
                                            {
                                                pCommand.ResetSimple(GCommandEnum.FillRect, aFillRect);
                                            }
                                            return true;
                                        }
                                }
                                // Pattern strokes, no-op terminators and slanted filled lines all
                                // end up here.
                                aUseGraphicsPath = true;
                                break;

                            case 'c':
                            case 'v':
                            case 'y':
                                aUseGraphicsPath = true;
                                break;

                            // Non-orthogonal rectangles skip to the graphics-path code; orthogonal
                            // ones get a rectangle command unless the terminator is a pattern
                            // stroke.
                            case (char)PDFPathElementTypeEnu.rectangle:
                                {
                                    RectangleElement aRectangleElement = element as RectangleElement;
                                    if (aRectangleElement.IsOrthogonal)
                                    {
                                        BBRectangleF aRectangle = aRectangleElement.RectangleOrthogonal;
                                        // Negative sizes are flipped so the rectangle has a
                                        // top-left origin and positive size. Example: x 10 and
                                        // width -4 become x 6 and width 4.
                                        if (aRectangle.Width < 0)
                                        {
                                            aRectangle.X += aRectangle.Width;
                                            aRectangle.Width *= -1f;
                                        }
                                        if (aRectangle.Height < 0)
                                        {
                                            aRectangle.Y += aRectangle.Height;
                                            aRectangle.Height *= -1f;
                                        }

                                        // With a pattern the data becomes a new two-item array of
                                        // rectangle and pattern; without one only slot 0 is
                                        // written.
                                        if (aPattern != null)
                                        {
                                            pCommand.CommandData = new object[] { aRectangle, aPattern };
                                        }
                                        else
                                        {
                                            pCommand.CommandData[0] = aRectangle;
                                        }

                                        // The terminator picks the rectangle command; no-op
                                        // terminators give NoopRect, and pattern strokes set the
                                        // flag so the graphics-path code handles them.
                                        switch (m_ePathTerminator)
                                        {
                                            case PDFPathTerminatorTypeEnu.StrokePattern:
                                            case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                                                // We expect such commands to be pre-processed in APDFGraphics.ExecCommand()
                                                aUseGraphicsPath = true;
                                                break;

                                            case PDFPathTerminatorTypeEnu.Stroke:
                                            case PDFPathTerminatorTypeEnu.StrokeClose:
                                                pCommand.CommandEnum = GCommandEnum.StrokeRect;
                                                break;

                                            case PDFPathTerminatorTypeEnu.FillWinding:
                                            case PDFPathTerminatorTypeEnu.FillAlternate:
                                                if (aPattern == null)
                                                {
                                                    pCommand.CommandEnum = GCommandEnum.FillRect;
                                                }
                                                else
                                                {
                                                    pCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                }
                                                break;

                                            case PDFPathTerminatorTypeEnu.FillStrokeWinding:
                                            case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
                                            case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                                            case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                                                if (aPattern == null)
                                                {
                                                    pCommand.CommandEnum = GCommandEnum.FillStrokeRect;
                                                }
                                                else
                                                {
                                                    pCommand.CommandEnum = GCommandEnum.FillStrokePatternRect;
                                                }
                                                break;

                                            case PDFPathTerminatorTypeEnu.Noop:
                                                pCommand.CommandEnum = GCommandEnum.NoopRect;
                                                break;
                                        }
                                        // Pattern strokes keep going so the loop and the switch
                                        // below rebuild the command from a graphics path; every
                                        // other orthogonal case returns here.
                                        if (!aUseGraphicsPath)
                                        {
                                            return true;
                                        }
                                    }
                                    aUseGraphicsPath = true;
                                }
                                break;
                        }
                        // Once the graphics-path route is chosen, the element loop stops.
                        if (aUseGraphicsPath)
                        {
                            break;
                        }
                    }
                    break;
                // A filled path of exactly move, line, line that returns to its start encloses no
                // area, so when it is axis-aligned it is sent as a rectangle of zero width or
                // height.
                case 2:
                    if (m_ePathTerminator == PDFPathTerminatorTypeEnu.FillWinding ||
                        m_ePathTerminator == PDFPathTerminatorTypeEnu.FillAlternate)
                    {
                        if (m_oElements.Length == 3 &&
                            m_oElements[0].Cmd == (char)PDFPathElementTypeEnu.moveTo &&
                            m_oElements[1].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                            m_oElements[2].Cmd == (char)PDFPathElementTypeEnu.lineTo)
                        {
                            MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                            LineToElement aLineToElement1 = m_oElements[1] as LineToElement;
                            LineToElement aLineToElement2 = m_oElements[2] as LineToElement;

                            // Example: m(0,0) l(0,10) l(0,0) has matching first and last points
                            // and the same x, so it becomes a rectangle at (0,0) sized 0 by 10.
                            if (aMoveToElement.X == aLineToElement2.X && aMoveToElement.Y == aLineToElement2.Y)
                            {
                                BBRectangleF aFillRect;
                                if (aMoveToElement.X == aLineToElement1.X)
                                {
                                    aFillRect = new BBRectangleF(aMoveToElement.X, System.Math.Min(aMoveToElement.Y, aLineToElement1.Y), 0, System.Math.Abs(aMoveToElement.Y - aLineToElement1.Y));
                                }
                                else if (aMoveToElement.Y == aLineToElement1.Y)
                                {
                                    aFillRect = new BBRectangleF(System.Math.Min(aMoveToElement.X, aLineToElement1.X), aMoveToElement.Y, System.Math.Abs(aMoveToElement.X - aLineToElement1.X), 0);
                                }
                                else
                                {
                                    // A slanted back-and-forth line leaves the shortcut and is
                                    // drawn as a graphics path.
                                    break;
                                }

                                if (aPattern != null)
                                {
                                    pCommand.CommandData = new object[] { aFillRect, aPattern };
                                    pCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                }
                                else
                                {
                                    pCommand.CommandData[0] = aFillRect;
                                    pCommand.CommandEnum = GCommandEnum.FillRect;
                                }
                                return true;
                            }
                        }
                    }
                    break;
                // For the many-path count only paths that pass IsComplexRectangle are shortcut,
                // and only with the alternate fill rule or a no-op terminator; winding fills go to
                // the general code.
                case 3:
                    if (m_ePathTerminator == PDFPathTerminatorTypeEnu.FillAlternate && IsComplexRectangle())
                    {
                        MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                        LineToElement aLineToElement1 = m_oElements[2] as LineToElement;

                        // Elements 0 and 2 are opposite corners. Example: m(0,0), l(200,0),
                        // l(200,-200) gives a rectangle at (0,-200) sized 200 by 200.
                        var aRectangle = new BBRectangleF(
                            x: System.Math.Min(aMoveToElement.X, aLineToElement1.X),
                            y: System.Math.Min(aMoveToElement.Y, aLineToElement1.Y),
                            width: System.Math.Abs(aMoveToElement.X - aLineToElement1.X),
                            height: System.Math.Abs(aMoveToElement.Y - aLineToElement1.Y)
                        );

                        if (aPattern != null)
                        {
                            pCommand.CommandData = new object[] { aRectangle, aPattern };
                            pCommand.CommandEnum = GCommandEnum.FillPatternRect;
                        }
                        else
                        {
                            pCommand.CommandData[0] = aRectangle;
                            pCommand.CommandEnum = GCommandEnum.FillRect;
                        }
                        return true;
                    }
                    else if (m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop && IsComplexRectangle())
                    {
                        
                        // Same corner rule as above, sent as a NoopRect with no pattern.
                        MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                        LineToElement aLineToElement1 = m_oElements[2] as LineToElement;
                        pCommand.CommandData[0] = new BBRectangleF(
                            x: System.Math.Min(aMoveToElement.X, aLineToElement1.X),
                            y: System.Math.Min(aMoveToElement.Y, aLineToElement1.Y),
                            width: System.Math.Abs(aMoveToElement.X - aLineToElement1.X),
                            height: System.Math.Abs(aMoveToElement.Y - aLineToElement1.Y)
                        );
                        pCommand.CommandEnum = GCommandEnum.NoopRect;
                        return true;
                    }
                    break;

            }

            // The general route: build the full graphics path and link it back to this path so
            // later users of the command can reach the source geometry.
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath aPDFGraphicsPath = CreatePDFGraphicsPath(pPDFGraphics);
            // This path is linked directly, not copied, so later changes to its elements are seen
            // through the graphics path.
            aPDFGraphicsPath.PDFPath = this;

            switch (m_ePathTerminator)
            {
                case PDFPathTerminatorTypeEnu.Stroke:
                    pCommand.CommandEnum = GCommandEnum.Stroke;
                    pCommand.CommandData[0] = aPDFGraphicsPath;
                    break;

                case PDFPathTerminatorTypeEnu.StrokeClose:
                    aPDFGraphicsPath.CloseFigure();
                    pCommand.CommandEnum = GCommandEnum.Stroke;
                    pCommand.CommandData[0] = aPDFGraphicsPath;
                    break;

                // A pattern stroke is drawn by widening the path to its stroke outline and filling
                // that outline. The close variant closes the figure first and passes true to
                // WidenPath.
                case PDFPathTerminatorTypeEnu.StrokePattern:
                    pPDFGraphics.WidenPath(aPDFGraphicsPath, false);
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, false);
                    break;

                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                    aPDFGraphicsPath.CloseFigure();
                    pPDFGraphics.WidenPath(aPDFGraphicsPath, true);
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, false);
                    break;

                // Fill terminators set the fill rule on the graphics path explicitly before the
                // fill command is built.
                case PDFPathTerminatorTypeEnu.FillWinding:
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, false);
                    break;

                case PDFPathTerminatorTypeEnu.FillAlternate:
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Alternate;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, false);
                    break;

                case PDFPathTerminatorTypeEnu.FillStrokeWinding:
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, true);
                    break;

                case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Alternate;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, true);
                    break;

                // Close-and-fill terminators close the last figure first so the fill and stroke
                // include the final side.
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                    aPDFGraphicsPath.CloseFigure();
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Winding;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, true);
                    break;

                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    aPDFGraphicsPath.CloseFigure();
                    aPDFGraphicsPath.FillMode = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFFillMode.Alternate;
                    UpdateFillCommand(pCommand, aPDFGraphicsPath, true);
                    break;

                // A no-op terminator still carries the built path in a Noop command.
                case PDFPathTerminatorTypeEnu.Noop:
                    pCommand.CommandEnum = GCommandEnum.Noop;
                    pCommand.CommandData[0] = aPDFGraphicsPath;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns a step that grows with the size of y. Example: y -5000 has magnitude 5000, above
        /// 1000 but not above 10000, so the step is 0.1.
        /// </summary>
        private float Perturb(float pBaseY)
        {
            //We have a line that would be straight vertical.  This breaks GDI+, so we need to perturb it.  The idea here is to perturb it
            //enough that it won't be visually noticeable, but doesn't break GDI+.
            //
            //Note that perturbing horizontal lines is not necessary, so we only handle the y coordinate.
            //
            //Why magnitude?  GDI is choking specifically on numbers. When y gets very big, we are at risk for not perturbing enough (say epsilon).  So we perturb more
            //when y gets bigger.

            pBaseY = System.Math.Abs(pBaseY);

            // The checks run from largest to smallest, so the first limit passed sets the step;
            // values of 100 or less get 0.001.
            if (pBaseY > 100_000)
                return 10;

            if (pBaseY > 10_000)
                return 1;

            if (pBaseY > 1000)
                return 0.1f;

            if (pBaseY > 100)
                return 0.01f;

            return 0.001f;
        }

        /// <summary>
        /// Picks the fill command, or the fill-and-stroke one when pStroke is set. With a pattern
        /// the data becomes a two-item array of path and pattern; without one only slot 0 is
        /// written.
        /// </summary>
        private void UpdateFillCommand(GCommand pCommand, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, bool pStroke)
        {
            APattern aPattern = Pattern;
            if(aPattern != null)
            {
                // A pattern fill needs more than two points, so a path with two points or fewer is
                // dropped instead of being drawn.
                if (pGraphicsPath.PointCount > 2)
                {
                    if (pStroke)
                    {
                        pCommand.CommandEnum = GCommandEnum.FillStrokePattern;
                    }
                    else
                    {
                        pCommand.CommandEnum = GCommandEnum.FillPattern;
                    }
                    pCommand.CommandData = new object[] { pGraphicsPath, aPattern};
                    return;
                }
                // CommandData is left as it was when a pattern fill is dropped.
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            if (pStroke)
            {
                pCommand.CommandEnum = GCommandEnum.FillStroke;
            }
            else
            {
                pCommand.CommandEnum = GCommandEnum.Fill;
            }
            pCommand.CommandData[0] = pGraphicsPath;
        }

        /// <summary>
        /// Returns 0 instead of throwing when the element array is null.
        /// </summary>
        public int CommandCount
        {
            get { return m_oElements?.Length ?? 0; }
        }

        /// <summary>
        /// Lists every element's points in order: one for a move or line, the points reported by
        /// each curve, and the four corners of a rectangle. Close elements add no point, and an
        /// empty array is returned while the path count is 0.
        /// </summary>
        public BBPointF[] PathPoints
        {
            get
            {
                List<BBPointF> aPointsF = new List<BBPointF>();
                if (m_iPathCount > 0)
                {
                    // The starting point is read from the first element, whatever its type.
                    APDFPathElement aElement = m_oElements[0];
                    BBPointF aCurrentPoint = BBPointF.Empty;
                    if (aElement is MoveToElement)
                    {
                        aCurrentPoint = (aElement as MoveToElement).Point;
                    }
                    else if (aElement is LineToElement)
                    {
                        aCurrentPoint = (aElement as LineToElement).Point;
                    }
                    else if (aElement is CurveToElement)
                    {
                        aCurrentPoint = (aElement as CurveToElement).GetPoints()[0];
                    }
                    else if (aElement is CurveToVElement)
                    {
                        aCurrentPoint = (aElement as CurveToVElement).GetPoints(aCurrentPoint)[0];
                    } 
                    else if (aElement is CurveToYElement)
                    {
                        aCurrentPoint = (aElement as CurveToYElement).GetPoints()[0];
                    }
                    else if (aElement is RectangleElement)
                    {
                        aCurrentPoint = (aElement as RectangleElement).Points[0];
                    }

                    foreach (APDFPathElement element in m_oElements)
                    {
                        if (element is MoveToElement)
                        {
                            aPointsF.Add(aCurrentPoint = (element as MoveToElement).Point);
                        }
                        else if (element is LineToElement)
                        {
                            aPointsF.Add((element as LineToElement).Point);
                        }
                        else if (element is CurveToElement)
                        {
                            aPointsF.AddRange((element as CurveToElement).GetPoints());
                        }
                        else if (element is CurveToVElement)
                        {
                            // A v curve needs its start point, which is taken as the last point
                            // already in the list.
                            aPointsF.AddRange((element as CurveToVElement).GetPoints(aPointsF[aPointsF.Count - 1]));
                        }
                        else if (element is CurveToYElement)
                        {
                            aPointsF.AddRange((element as CurveToYElement).GetPoints());
                        }
                        else if (element is RectangleElement)
                        {
                            aPointsF.AddRange((element as RectangleElement).Points);
                        }
                    }
                }
                return aPointsF.ToArray();
            }
        }

        /// <summary>
        /// Builds one type byte per emitted point, in element order: moves and lines add one byte,
        /// each curve type adds three equal bytes, and a rectangle adds a fixed run of four. Empty
        /// while the path count is 0.
        /// </summary>
        public byte[] PathTypes
        {
            get
            {
                List<byte> aBytes = new List<byte>();
                if (m_iPathCount > 0)
                {
                    foreach (APDFPathElement element in m_oElements)
                    {
                        if (element is MoveToElement)
                        {
                            aBytes.Add(0x00);
                        }
                        else if (element is LineToElement)
                        {
                            aBytes.Add(0x01);
                        }
                        else if (element is CurveToElement)
                        {
                            // Three bytes per curve element, whatever the curve kind.
                            aBytes.Add(0x03); //PathPointTypeEnu.Bezier;
                            aBytes.Add(0x03);
                            aBytes.Add(0x03);
                        }
                        else if (element is CurveToVElement)
                        {
                            aBytes.Add(0x03);
                            aBytes.Add(0x03);
                            aBytes.Add(0x03);
                        }
                        else if (element is CurveToYElement)
                        {
                            aBytes.Add(0x03);
                            aBytes.Add(0x03);
                            aBytes.Add(0x03);
                        }
                        else if (element is RectangleElement)
                        {
                            // The rectangle's last byte already carries the 0x80 bit that a close
                            // element would add.
                            aBytes.Add(0x00);
                            aBytes.Add(0x01);
                            aBytes.Add(0x01);
                            aBytes.Add(0x81);
                        }
                        else if (element is CloseFigureElement)
                        {
                            // A close element adds no byte; it sets bit 0x80 on the previous byte,
                            // so it must come after at least one point-producing element.
                            aBytes[aBytes.Count - 1] = (byte)(aBytes[aBytes.Count - 1] | 0x80);
                        }
                    }
                }
                return aBytes.ToArray();
            }
        }

        /// <summary>
        /// Asks each element through IsCurve and stops at the first curve; a null element array
        /// counts as no curves.
        /// </summary>
        public bool HasCurve
        {
            get
            {
                if (m_oElements != null)
                {
                    foreach (APDFPathElement element in m_oElements)
                    {
                        if (element.IsCurve)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Translates, scales, and resolves this path to a given resolution.  
        /// </summary>
        /// <param name="pMatrix">The matrix.</param>
        /// <param name="pQuality">Quality of the curve result.  Countour sets UltraLow; Markup sets Ultrahigh</param>
        public void Flatten(BBMatrix pMatrix, CurveToleranceQuality pQuality )
        {
            Transform(pMatrix);
            // Without curves the path is only transformed, and its count and elements are left
            // otherwise unchanged.
            if (!HasCurve)
            {
                return;
            }

            // Tracks the last point reached so each curve knows where it starts; it begins empty,
            // so a curve in first position is flattened from that empty point.
            BBPointF aPreviousPoint = BBPointF.Empty;
            List<APDFPathElement> aTargetPathElements = new List<APDFPathElement>();
            if (m_oElements != null)
            {
                for (int i = 0; i < m_oElements.Length; i++)
                {
                    APDFPathElement element = m_oElements[i];
                    if (element.IsCurve)
                    {
                        // Each curve becomes a list of straight elements at the requested quality,
                        // and the list goes into the new array in the curve's place.
                        List<APDFPathElement> aFlattenedPathElements = element.Flatten(aPreviousPoint, pQuality);
                        aTargetPathElements.AddRange(aFlattenedPathElements);
                        // The last flattened element stands in for the curve when its LastPoint is
                        // read, so the next curve starts where the flattening ended.
                        int aDraftLineIdx = aFlattenedPathElements.Count - 1;
                        element = aFlattenedPathElements[aDraftLineIdx];
                        // A flattened curve yields many segments, so the path is marked with the
                        // many-path count, which steers UpdateCommand away from its single-path
                        // shortcuts.
                        m_iPathCount = 3;
                    }
                    else
                    {
                        aTargetPathElements.Add(element);
                    }
                    aPreviousPoint = element.LastPoint;
                }
            }
            // The array is replaced even when it was null, leaving an empty array instead.
            m_oElements = aTargetPathElements.ToArray();
        }

        /// <summary>
        /// Delegates to a SegmentCollection built from this path and returns its result.
        /// </summary>
        internal bool Simplify( BBMatrix pMatrix)
        {
            SegmentCollection aSegmentCollection = new SegmentCollection(this);
            return aSegmentCollection.Simplify(pMatrix);
        }

        /// <summary>
        /// Rectangles expand into several parse items through CreateParseCommandItemArr; every
        /// other element adds exactly one.
        /// </summary>
        internal List<ParseCommandItem> BuildParseCommandItemList()
        {
            List<ParseCommandItem> aParseCommandItemList = new List<ParseCommandItem>();

            foreach (APDFPathElement element in m_oElements)
            {
                if (element is RectangleElement)
                {
                    aParseCommandItemList.AddRange((element as RectangleElement).CreateParseCommandItemArr());
                }
                else
                {
                    aParseCommandItemList.Add(element.CreateParseCommandItem());
                }
            }

            return aParseCommandItemList;
        }

        /// <summary>
        /// Replaces the elements without touching m_iPathCount or the terminator, so the caller
        /// must keep them consistent with the new array.
        /// </summary>
        internal void UpdateElements(APDFPathElement[] pathElements)
        {
            m_oElements = pathElements;
        }

        /// <summary>
        /// True only for a lone rectangle element or a rectangle followed by a single move.
        /// </summary>
        public bool IsRecangle
        {
            get
            {
                switch (m_oElements.Length)
                {
                    case 1:
                        return m_oElements[0].Cmd == (char)PDFPathElementTypeEnu.rectangle;
                    case 2:
                        return m_oElements[0].Cmd == (char)PDFPathElementTypeEnu.rectangle && m_oElements[1].Cmd == (char)PDFPathElementTypeEnu.moveTo;
                }
                return false;
            }
        }

        /// <summary>
        /// Matches a four-corner path written with line elements and checks with BBMath.IsRecangle
        /// that the corners form a rectangle. The closing corner may be an explicit close element
        /// or a line back to the start; any other element count gives false.
        /// </summary>
        public bool IsComplexRectangle()
        {
            switch (m_oElements.Length)
            {
                // In the condition below, && binds tighter than ||, so the coordinate checks only
                // apply to the line-back-to-start form of the fifth element.
                case 5:
                    // Rectangle without move to at the end
                    // "n100 -1366 m 126.9111 -1334.8916 l 159.9689 -1293.3927 l 132.8791 -1262.2916 l 100.255 -1303.0757 l h f n"
                    if (m_oElements[0].Cmd == (char)PDFPathElementTypeEnu.moveTo &&
                        m_oElements[1].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[2].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[3].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        (m_oElements[4].Cmd == (char)PDFPathElementTypeEnu.closeFigure ||
                         m_oElements[4].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                         (m_oElements[0] as MoveToElement).X == (m_oElements[4] as LineToElement).X &&
                         (m_oElements[0] as MoveToElement).Y == (m_oElements[4] as LineToElement).Y))
                    {
                        MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                        LineToElement aLineToElement1 = m_oElements[1] as LineToElement;
                        LineToElement aLineToElement2 = m_oElements[2] as LineToElement;
                        LineToElement aLineToElement3 = m_oElements[3] as LineToElement;
                        // Only the first four corners are passed; the fifth point was already
                        // checked to equal the first.
                        return BBMath.IsRecangle(
                            aMoveToElement.X, aMoveToElement.Y,
                            aLineToElement1.X, aLineToElement1.Y,
                            aLineToElement2.X, aLineToElement2.Y,
                            aLineToElement3.X, aLineToElement3.Y);
                    }
                    return false;
                // The six-element form needs both a line back to the start and a close element.
                case 6:
                    // Rectangle with move to at the end
                    // "0 0 m 199.9991 0 l 199.9991 -199.9991 l 0 -199.9991 l 0 0 l h f*"
                    if (m_oElements[0].Cmd == (char)PDFPathElementTypeEnu.moveTo &&
                        m_oElements[1].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[2].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[3].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[4].Cmd == (char)PDFPathElementTypeEnu.lineTo &&
                        m_oElements[5].Cmd == (char)PDFPathElementTypeEnu.closeFigure &&
                        (m_oElements[4] as LineToElement).X == (m_oElements[0] as MoveToElement).X &&
                        (m_oElements[4] as LineToElement).Y == (m_oElements[0] as MoveToElement).Y)
                    {
                        MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                        LineToElement aLineToElement1 = m_oElements[1] as LineToElement;
                        LineToElement aLineToElement2 = m_oElements[2] as LineToElement;
                        LineToElement aLineToElement3 = m_oElements[3] as LineToElement;
                        return BBMath.IsRecangle(
                            aMoveToElement.X, aMoveToElement.Y,
                            aLineToElement1.X, aLineToElement1.Y,
                            aLineToElement2.X, aLineToElement2.Y,
                            aLineToElement3.X, aLineToElement3.Y);
                    }
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Narrows this rectangle to its overlap with another rectangle path. The first element is
        /// replaced with the overlap, so a trailing move stays in place; on no overlap, or when
        /// either path is not a rectangle, nothing changes and false is returned.
        /// </summary>
        internal bool IntersectRect(PDFPath pIntersectPath)
        {
            if (IsRecangle && pIntersectPath.IsRecangle)
            {
                BBRectangleF aBaseRect = GetBounds();
                BBRectangleF aIntersectRect = pIntersectPath.GetBounds();
                // Intersect changes the local aBaseRect in place to the overlap.
                aBaseRect.Intersect(aIntersectRect);
                if (!aBaseRect.IsEmpty)
                {
                    m_oElements[0] = new RectangleElement(aBaseRect);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This is an optimization step.  It collapses a orthogonal quadralateral consisting of all lines (as described in 
        /// IsComplexRectangle, to a rectangle.  This was necessary for performance reasons.  This is called before 
        /// <see cref="Simplify"/>.
        /// </summary>
        internal void TrySimplifyRect()
        {
            // Only paths with the many-path count and a no-op terminator are collapsed.
            if (m_iPathCount == 3 && 
                m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop &&
                IsComplexRectangle())
            {
                
                MoveToElement aMoveToElement = m_oElements[0] as MoveToElement;
                LineToElement aLineToElement1 = m_oElements[2] as LineToElement;
                
                // Elements 0 and 2 are opposite corners. Example: m(0,0), l(200,0), l(200,-200),
                // l(0,-200) becomes one rectangle at (0,-200) sized 200 by 200.
                BBRectangleF aRectangle = new BBRectangleF(
                    x: System.Math.Min(aMoveToElement.X, aLineToElement1.X),
                    y: System.Math.Min(aMoveToElement.Y, aLineToElement1.Y),
                    width: System.Math.Abs(aMoveToElement.X - aLineToElement1.X),
                    height: System.Math.Abs(aMoveToElement.Y - aLineToElement1.Y)
                );
                // The element array is swapped for a single rectangle and the count set to 1, so
                // UpdateCommand later takes its rectangle shortcut.
                m_oElements = new APDFPathElement[] { new RectangleElement(aRectangle) };
                m_iPathCount = 1;
            }
        }

        /// <summary>
        /// Converts the path into straight line segments: lines map one to one, curves are
        /// flattened through BezierCurve with a tolerance of 2, and rectangles give all four sides
        /// including the closing one. Close elements add no closing segment, and the result is
        /// empty while the path count is 0.
        /// </summary>
        internal PDFLineSegment[] GetLineSegments()
        {
            List<PDFLineSegment> aPDFLineSegments = new List<PDFLineSegment>();

            if (m_iPathCount > 0)
            {
                // Picks a starting point from the first element in case it is not a move; a v
                // curve in first position leaves the point empty.
                APDFPathElement element = m_oElements[0];
                BBPointF p = BBPointF.Empty;
                {
                    MoveToElement m = element as MoveToElement;
                    if (m != null)
                    {
                        p = m.Point;
                    }
                    else 
                    {
                        LineToElement l = element as LineToElement;
                        if (l != null)
                        {
                            p = l.Point;
                        }
                        else 
                        {
                            CurveToElement c = element as CurveToElement;
                            if (c != null)
                            {
                                p = c.FirstPoint;
                            }
                            else 
                            {
                                CurveToYElement y = element as CurveToYElement;
                                if (y != null)
                                {
                                    p = y.FirstPoint;
                                }
                                else 
                                {
                                    RectangleElement r = element as RectangleElement;
                                    if (r != null)
                                    {
                                        p = r.FirstPoint;
                                    }
                                }
                            }
                        }
                    }
                }

                // The loop restarts at element 0, so a leading move sets the same point again.
                foreach (APDFPathElement eachElement in m_oElements)
                {
                    MoveToElement m = eachElement as MoveToElement;
                    if (m != null)
                    {
                        p = m.Point;
                    }
                    else
                    {
                        LineToElement l = eachElement as LineToElement;
                        if (l != null)
                        {
                            // Each line becomes a segment from the tracked point, which then moves
                            // to the line's end.
                            aPDFLineSegments.Add(new PDFLineSegment(p, l.Point));
                            p = l.Point;
                        }
                        else
                        {
                            CurveToElement c = eachElement as CurveToElement;
                            if (c != null)
                            {
                                // The curve is flattened from the tracked start through its
                                // points, and consecutive flattened points are paired into
                                // segments, so n points give n - 1 segments.
                                BezierCurve aBezierCurve = new BezierCurve(p, c.GetPoints());
                                List<BezierCurve.BezierPoint> aBezierPoints = aBezierCurve.Flatten(2f);
                                for (int i = 0; i < aBezierPoints.Count - 1; ++i)
                                {
                                    aPDFLineSegments.Add(new PDFLineSegment(aBezierPoints[i].P, aBezierPoints[i + 1].P));
                                }
                                p = c.LastPoint;
                            }
                            else
                            {
                                CurveToVElement v = eachElement as CurveToVElement;
                                if (v != null)
                                {
                                    // A v curve needs the start point to build its control points,
                                    // so p is passed to GetPoints.
                                    BezierCurve aBezierCurve = new BezierCurve(p, v.GetPoints(p));
                                    List<BezierCurve.BezierPoint> aBezierPoints = aBezierCurve.Flatten(2f);
                                    for (int i = 0; i < aBezierPoints.Count - 1; ++i)
                                    {
                                        aPDFLineSegments.Add(new PDFLineSegment(aBezierPoints[i].P, aBezierPoints[i + 1].P));
                                    }
                                    p = v.LastPoint;

                                }
                                else
                                {
                                    CurveToYElement y = eachElement as CurveToYElement;
                                    if (y != null)
                                    {
                                        BezierCurve aBezierCurve = new BezierCurve(p, y.GetPoints());
                                        List<BezierCurve.BezierPoint> aBezierPoints = aBezierCurve.Flatten(2f);
                                        for (int i = 0; i < aBezierPoints.Count - 1; ++i)
                                        {
                                            aPDFLineSegments.Add(new PDFLineSegment(aBezierPoints[i].P, aBezierPoints[i + 1].P));
                                        }
                                        p = y.LastPoint;
                                    }
                                    else {
                                        RectangleElement r = eachElement as RectangleElement;
                                        if (r != null)
                                        {
                                            // The fourth segment runs from corner 3 back to corner
                                            // 0, and the tracked point is left at corner 0.
                                            BBPointF[] aPointF = r.Points;
                                            aPDFLineSegments.Add(new PDFLineSegment(aPointF[0], aPointF[1]));
                                            aPDFLineSegments.Add(new PDFLineSegment(aPointF[1], aPointF[2]));
                                            aPDFLineSegments.Add(new PDFLineSegment(aPointF[2], aPointF[3]));
                                            aPDFLineSegments.Add(new PDFLineSegment(aPointF[3], aPointF[0]));
                                            p = aPointF[0];
                                        } 
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return aPDFLineSegments.ToArray();
        }
    }
}
