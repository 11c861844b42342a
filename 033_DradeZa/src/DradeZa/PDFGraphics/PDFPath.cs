/*
 * Turns a PDF path, stored as an ordered array of move, line, curve, rectangle and close elements
 * plus a terminator saying how it is painted, into drawing commands, bounds and snap or crossing
 * points. Every search and build method walks Elements in order, keeping the current point and the
 * start of the latest subpath so each segment and each closing segment can be rebuilt.
 * FindClosestPoint tests this path's straight segments near a point and asks another PDFPath,
 * through FindDistanceToLine, where its segments cross them. FindSnapPoint combines vertex,
 * midpoint, line and curve candidates under the PreferenceKeg flags, using FindSnapPointLine and
 * FindSnapPointCurve. SubDivide first tries cheap line or rectangle commands picked by PathType
 * and otherwise builds a full graphics path from the rendering context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// PDFPath that can take over very simple optimization routines
    /// Context can be for instance a path, stroke, fill, or clip
    /// </summary>
    internal class PDFPath
    {
        #region local fields

        /// <summary>
        /// Decides which stroke, fill, close or noop command SubDivide emits. In the search
        /// methods, its four closing variants also add the segment from the last point back to the
        /// subpath start.
        /// </summary>
        internal PDFPathTerminatorTypeEnu PDFPathTerminator;
        /// <summary>
        /// Set only by the constructor from the path count, as 0, 1, 2 or 3. SubDivide switches on
        /// it to choose which shortcut shapes to try before building a full path.
        /// </summary>
        internal byte PathType = 0;
        /// <summary>
        /// Stays null when the constructor gets a count of 0, because that case returns before it
        /// is assigned. Transform and GetBounds check for null before walking it.
        /// </summary>
        internal APDFPathElement[] Elements;
        #endregion

        #region constructors

        /// <summary>
        /// Folds the count into PathType: 0, 1 and 2 map to themselves, and any other value,
        /// including 3, larger counts and negative numbers, maps to 3. For example, a count of 5
        /// gives PathType 3. The terminator is stored in every case, but the element array is kept
        /// only for non-zero counts.
        /// </summary>
        public PDFPath(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements)
        {
            this.PDFPathTerminator = pPDFPathTerminator;
            switch (pPathCount)
            {
                case 0:
                    this.PathType = 0;
                    // Returning here leaves Elements null, so an empty path ignores whatever array
                    // was passed in.
                    return;
                case 1:
                    this.PathType = 1;
                    break;
                case 2:
                    this.PathType = 2;
                    break;
                case 3:
                // The default label shares this branch, so every count outside 0 to 2 is handled
                // by the PathType 3 rules in SubDivide.
                default:
                    this.PathType = 3;
                    break;
            }
            this.Elements = pElements;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Returns null in this class. Because SubDivide and FillOrFillStroke test it, their
        /// pattern commands and two-slot CommandData arrays only come into play when a derived type
        /// overrides it.
        /// </summary>
        protected virtual APattern Pattern
        {
            get { return null; }
        }

        #endregion properties

        #region Utility Functions

        /// <summary>
        /// Transforms the given path by the given matrix
        /// </summary>
        /// <param name="pMatrix"></param>
        public void Transform(float[] pMatrix)
        {
            // A path built with a count of 0 has no elements, so this check turns the call into a
            // no-op for it.
            if (Elements != null)
            {
                foreach (APDFPathElement ele in Elements)
                {
                    // Each element applies the matrix to its own coordinates, so the path's
                    // geometry changes in place and no new path is made.
                    ele.Transform(pMatrix);
                }
            }
        }

        /// <summary>
        /// Returns the corresponding bounding rectangle for this instance.
        /// </summary>
        /// <returns></returns>
        public RectangleF GetBounds()
        {
            // The extremes start inverted so the first coordinate an element reports replaces
            // them. If nothing updates them, the result keeps X and Y at float.MaxValue, and
            // float.MinValue minus float.MaxValue overflows, so the width and height come out as
            // negative infinity.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            if (Elements != null)
            {
                foreach (APDFPathElement element in Elements)
                {
                    // The four values are passed by ref, so each element can widen the running
                    // extremes with its own coordinates, and the order of elements does not
                    // matter.
                    element.FindBoundingHelper(ref minX, ref minY, ref maxX, ref maxY);
                }
            }

            // The size is the span between the extremes, so a path made of a single point yields a
            // rectangle of zero width and height at that point.
            return new RectangleF(minX,
                                  minY,
                                  maxX - minX,
                                  maxY - minY);
        }

        /// <summary>
        /// Walks the line segments of this path that lie within the requested tolerance of the
        /// provided point and finds the closest point where they cross the given path.
        /// </summary>
        /// <param name="pPoint">Typically the point to be measured to in PDF Coordinates.</param>
        /// <param name="pPath">The path whose segments are crossed</param>
        /// <param name="pTolerance">The tolerance around each line segment</param>
        /// <param name="pClosestPoint">On return this will be populated with the closest point</param>
        /// <param name="pWhereAmI">The smallest distance found so far; updated when a closer point is found</param>
        internal void FindClosestPoint(PointF pPoint, PDFPath pPath, float pTolerance, ref PointF pClosestPoint, ref float pWhereAmI)
        {
            // lastX and lastY hold the current point and lastMoveX and lastMoveY the start of the
            // latest subpath. Both pairs start at the origin, so a line before any move-to is
            // measured from (0,0).
            float lastX = 0;
            float lastY = 0;
            float lastMoveX = 0;
            float lastMoveY = 0;

            // Only straight segments are tested here: line-to elements, explicit close elements
            // and the closing segment implied by the terminator. Curves only move the current
            // point to their end point, and rectangles are passed over without changing it.
            foreach (APDFPathElement ele in Elements)
            {
                switch (ele.Cmd)
                {
                    case (MoveToElement.Command):
                        {
                            MoveToElement moveTo = ele as MoveToElement;
                            lastX = moveTo.X;
                            lastY = moveTo.Y;
                            lastMoveX = lastX;
                            lastMoveY = lastY;
                            break;
                        }
                    case (LineToElement.Command):
                        {
                            LineToElement line = ele as LineToElement;
                            float destX = line.X;
                            float destY = line.Y;
                            float x = lastX;
                            float y = lastY;

                            // These four lines grow the segment's bounding box by the tolerance on
                            // every side. For a segment from (10,10) to (20,10) with tolerance 2,
                            // x1 is 8, y1 is 8, w is 14 and h is 4, so the box spans x 8 to 22 and
                            // y 8 to 12.
                            float x1 = Math.Min(x, destX) - pTolerance;
                            float y1 = Math.Min(y, destY) - pTolerance;
                            float w = Math.Abs(x - destX) + pTolerance * 2;
                            float h = Math.Abs(y - destY) + pTolerance * 2;

                            //since the IsVisiblePoint allows for pTolerance PDF spaced points away)
                            //I have to do a test for it here or else the closest found point could
                            //be totally wrong (since the tolerance is so great)
                            if (pPoint.X >= x1 && pPoint.X <= x1 + w &&
                                pPoint.Y >= y1 && pPoint.Y <= y1 + h)
                            {
                                //check distance
                                pPath.FindDistanceToLine(pPoint, new PointF(x, y), new PointF(destX, destY), ref pClosestPoint, ref pWhereAmI);
                            }

                            // The end of this segment becomes the start of the next, whether or
                            // not the box test passed.
                            lastX = destX;
                            lastY = destY;
                            break;
                        }
                    case (CurveToElement.Command):
                        {
                            CurveToElement curve = ele as CurveToElement;
                            // Curves are not tested for crossings. Only their final point carries
                            // forward as the start of the next segment.
                            lastX = curve.X3;
                            lastY = curve.Y3;
                            break;
                        }
                    case (CurveToVElement.Command):
                        {
                            CurveToVElement curveV = ele as CurveToVElement;
                            lastX = curveV.X3;
                            lastY = curveV.Y3;
                            break;
                        }
                    case (CurveToYElement.Command):
                        {
                            CurveToYElement curveY = ele as CurveToYElement;
                            lastX = curveY.X3;
                            lastY = curveY.Y3; 
                            break;
                        }
                    // Rectangle elements neither take part in the search nor move the current
                    // point.
                    case (RectangleElement.Command):
                        break;
                    case (CloseElement.Command):
                        {
                            //find closing point and mark that
                            PointF p1 = new PointF(lastMoveX, lastMoveY);
                            PointF p2 = new PointF(lastX, lastY);
                            pPath.FindDistanceToLine(pPoint, p1, p2, ref pClosestPoint, ref pWhereAmI);
                            break;
                        }
                }
            }

            // For these four terminators the path is closed implicitly, so the segment from the
            // final current point back to the latest subpath start is also tested. This happens
            // even if an explicit close element already tested the same segment.
            switch (PDFPathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    PointF pathPoint = new PointF(lastMoveX, lastMoveY);
                    PointF pathPoint2 = new PointF(lastX, lastY);
                    pPath.FindDistanceToLine(pPoint, pathPoint, pathPoint2, ref pClosestPoint, ref pWhereAmI);
                    break;
            }
        }

        /// <summary>
        /// (Helper for the FindClosestPoint function) Checks every line segment of this path
        /// (other than the given line itself) for a crossing with the line drawn between p1 and p2.
        /// If a crossing is closer to pPoint than pWhereAmI, pClosestPoint is set to that crossing
        /// and pWhereAmI to its distance.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="pClosestPoint"></param>
        /// <param name="pWhereAmI"></param>
        private void FindDistanceToLine(PointF pPoint, PointF p1, PointF p2, ref PointF pClosestPoint, ref float pWhereAmI)
        {
            // Walks Elements in the same way as FindClosestPoint, rebuilding each straight segment
            // of this path. It then tests that segment for a crossing with the segment from p1 to
            // p2 passed in by the caller.
            float lastX = 0;
            float lastY = 0;
            float lastMoveX = 0;
            float lastMoveY = 0;

            foreach (APDFPathElement ele in Elements)
            {
                switch (ele.Cmd)
                {
                    case (MoveToElement.Command):
                        {
                            MoveToElement moveTo = ele as MoveToElement;
                            lastX = moveTo.X;
                            lastY = moveTo.Y;
                            lastMoveX = lastX;
                            lastMoveY = lastY;
                            break;
                        }
                    case (LineToElement.Command):
                        {
                            LineToElement line = ele as LineToElement;
                            float destX = line.X;
                            float destY = line.Y;

                            PointF start = new PointF(lastX, lastY);
                            PointF end = new PointF(destX, destY);

                            //skip the line itself
                            if (!GraphicUtil.ComparePoints(start, p1)
                                || !GraphicUtil.ComparePoints(end, p2))
                            {
                                PointF crossPoint;
                                // A crossing point is produced only when the two segments cross as
                                // judged by GraphicUtil.LinesCross. Otherwise nothing changes for
                                // this segment.
                                if (GraphicUtil.LinesCross(start, end, p1, p2, out crossPoint))
                                {
                                    // The distance is measured from the caller's point to the
                                    // crossing. The strict comparison keeps the earlier crossing
                                    // on ties. If the caller starts pWhereAmI at float.MaxValue,
                                    // the first crossing found always wins.
                                    float dist = GraphicUtil.LineLength(pPoint, crossPoint);
                                    if (dist < pWhereAmI)
                                    {
                                        pClosestPoint = crossPoint;
                                        pWhereAmI = dist;
                                    }
                                }
                            }

                            // The current point advances here in every case, so the next line-to
                            // starts from this end point.
                            lastX = destX;
                            lastY = destY;
                            break;
                        }
                    case (CurveToElement.Command):
                        {
                            CurveToElement curve = ele as CurveToElement;
                            // Curves only move the current point. None of the three curve forms is
                            // tested for crossings, just as in FindClosestPoint.
                            lastX = curve.X3;
                            lastY = curve.Y3;
                            break;
                        }
                    case (CurveToVElement.Command):
                        {
                            CurveToVElement curveV = ele as CurveToVElement;
                            lastX = curveV.X3;
                            lastY = curveV.Y3;
                            break;
                        }
                    case (CurveToYElement.Command):
                        {
                            CurveToYElement curveY = ele as CurveToYElement;
                            lastX = curveY.X3;
                            lastY = curveY.Y3;
                            break;
                        }
                    case (CloseElement.Command):
                        {
                            // The closing segment runs from the subpath start to the current
                            // point, the same orientation FindClosestPoint uses. A closing segment
                            // passed in from this path therefore matches p1 and p2 and is skipped.
                            PointF start = new PointF(lastMoveX, lastMoveY);
                            PointF end = new PointF(lastX, lastY);

                            if (!GraphicUtil.ComparePoints(start, p1)
                                || !GraphicUtil.ComparePoints(end, p2))
                            {
                                PointF crossPoint;
                                if (GraphicUtil.LinesCross(start, end, p1, p2, out crossPoint))
                                {
                                    float dist = GraphicUtil.LineLength(pPoint, crossPoint);
                                    if (dist < pWhereAmI)
                                    {
                                        pClosestPoint = crossPoint;
                                        pWhereAmI = dist;
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            // Mirrors the closing segment FindClosestPoint adds for these terminators, with the
            // same orientation, so the self-skip still applies to it.
            switch (PDFPathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    {
                        PointF start = new PointF(lastMoveX, lastMoveY);
                        PointF end = new PointF(lastX, lastY);

                        if (!GraphicUtil.ComparePoints(start, p1)
                            || !GraphicUtil.ComparePoints(end, p2))
                        {
                            PointF crossPoint;
                            if (GraphicUtil.LinesCross(start, end, p1, p2, out crossPoint))
                            {
                                float dist = GraphicUtil.LineLength(pPoint, crossPoint);
                                if (dist < pWhereAmI)
                                {
                                    pClosestPoint = crossPoint;
                                    pWhereAmI = dist;
                                }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns true with the best snap target within pTolerance of pPoint. Two candidates are
        /// tracked: endPoint gathers path vertices and segment midpoints, and midpointPoint gathers
        /// points lying along a line or curve. The endPoint candidate always wins when both exist,
        /// even if it is farther away, and pIsEndPoint tells the caller which one was returned.
        /// </summary>
        internal bool FindSnapPoint(PointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pTolerance,
                                    out PointF pClosestPoint, out bool pIsEndPoint, out float pDistance)
        {
            // These are the values left in place when nothing is found. The method then returns
            // false, with an empty point, float.MaxValue as the distance and pIsEndPoint still
            // true.
            pClosestPoint = PointF.Empty;
            pIsEndPoint = true;
            pDistance = float.MaxValue;

            float lastX = 0;
            float lastY = 0;
            float lastMoveX = 0;
            float lastMoveY = 0;

            PointF endPoint = PointF.Empty;
            // Both minimums start at the tolerance, so a candidate is accepted only if it is
            // strictly closer than pTolerance.
            float minEndPointDist = pTolerance;
            bool endPointFound = false;

            PointF midpointPoint = PointF.Empty;
            float minMidPointDist = pTolerance;
            bool midPointFound = false;

            foreach (APDFPathElement ele in Elements)
            {
                switch (ele.Cmd)
                {
                    case (MoveToElement.Command):
                        {
                            //Snap to midpoints and endpoints
                            MoveToElement moveTo = ele as MoveToElement;
                            lastX = moveTo.X;
                            lastY = moveTo.Y;
                            lastMoveX = lastX;
                            lastMoveY = lastY;

                            // Vertex snapping needs no angle constraint and the SnapToEndPoints
                            // preference. The square test uses strict bounds, then the true
                            // distance must beat the best so far. With tolerance 5 and pPoint
                            // (100,100), the vertex (103,104) passes the square test, but its
                            // distance of exactly 5 is rejected. The vertex (103,103), at about
                            // 4.24, is accepted.
                            if (pSnapAngle == PDFVectorDataSnapAngle.None
                                && PreferenceKeg.SnapToEndPoints
                                && lastX > pPoint.X - pTolerance
                                && lastX < pPoint.X + pTolerance
                                && lastY > pPoint.Y - pTolerance
                                && lastY < pPoint.Y + pTolerance)
                            {
                                PointF foundPoint = new PointF(lastX, lastY);
                                float dist = GraphicUtil.LineLength(foundPoint, pPoint);
                                if (dist < minEndPointDist)
                                {
                                    endPointFound = true;
                                    endPoint = foundPoint;
                                    minEndPointDist = dist;
                                }
                            }
                            break;
                        }
                    case (LineToElement.Command):
                        {
                            LineToElement line = ele as LineToElement;
                            float destX = line.X;
                            float destY = line.Y;

                            float prevX = lastX;
                            float prevY = lastY;

                            // The current point is updated before the checks because the continue
                            // below skips the rest of this case.
                            lastX = destX;
                            lastY = destY;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None
                                && PreferenceKeg.SnapToEndPoints
                                && destX > pPoint.X - pTolerance
                                && destX < pPoint.X + pTolerance
                                && destY > pPoint.Y - pTolerance
                                && destY < pPoint.Y + pTolerance)
                            {
                                PointF foundPoint = new PointF(destX, destY);
                                float dist = GraphicUtil.LineLength(foundPoint, pPoint);
                                if (dist < minEndPointDist)
                                {
                                    endPointFound = true;
                                    endPoint = foundPoint;
                                    minEndPointDist = dist;
                                }
                            }

                            // Once any vertex or midpoint snap has been found, on this element or
                            // an earlier one, the search along this line is skipped. From then on
                            // only other vertex and midpoint snaps can improve the result.
                            if (endPointFound)
                            {
                                continue;
                            }

                            PointF p1 = new PointF(prevX, prevY);
                            PointF p2 = new PointF(destX, destY);

                            PointF newPt;
                            bool isMid;
                            float lineDist;
                            // Returns either the segment's midpoint, with isMid true, or the point
                            // on the segment nearest under the snap angle, with isMid false. Each
                            // kind is then compared only against its own running minimum.
                            if (FindSnapPointLine(pPoint, pSnapAngle, p1, p2, pTolerance,
                                out newPt, out isMid, out lineDist))
                            {
                                // A midpoint competes with vertices for the endPoint candidate, so
                                // it takes priority over any point lying along a line.
                                if (isMid)
                                {
                                    if (lineDist < minEndPointDist)
                                    {
                                        endPointFound = true;
                                        minEndPointDist = lineDist;
                                        endPoint = newPt;
                                    }
                                }
                                else if (lineDist < minMidPointDist)
                                {
                                    midPointFound = true;
                                    minMidPointDist = lineDist;
                                    midpointPoint = newPt;
                                }
                            }
                            break;
                        }
                    case (CurveToElement.Command):
                        {
                            CurveToElement curve = ele as CurveToElement;
                            float c1X = curve.X1;
                            float c1Y = curve.Y1;
                            float c2X = curve.X2;
                            float c2Y = curve.Y2;
                            float endX = curve.X3;
                            float endY = curve.Y3;

                            // The start of the curve is not tested as a vertex here, because it
                            // was already tested as the end of the previous element or as its
                            // move-to.
                            float startX = lastX;
                            float startY = lastY;
                            lastX = endX;
                            lastY = endY;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None
                                && PreferenceKeg.SnapToEndPoints
                                && lastX > pPoint.X - pTolerance
                                && lastX < pPoint.X + pTolerance
                                && lastY > pPoint.Y - pTolerance
                                && lastY < pPoint.Y + pTolerance)
                            {
                                PointF foundPoint = new PointF(lastX, lastY);
                                float dist = GraphicUtil.LineLength(foundPoint, pPoint);
                                if (dist < minEndPointDist)
                                {
                                    endPointFound = true;
                                    endPoint = foundPoint;
                                    minEndPointDist = dist;
                                }
                            }

                            if (endPointFound)
                            {
                                continue;
                            }

                            PointF start = new PointF(startX, startY);
                            PointF cp1 = new PointF(c1X, c1Y);
                            PointF cp2 = new PointF(c2X, c2Y);
                            PointF end = new PointF(endX, endY);

                            PointF foundMidPoint;
                            float foundMidDist;

                            // Points along a curve are considered only when SnapToCurves is set.
                            // The distance returned is not checked against the tolerance inside
                            // FindSnapPointCurve. It only has to beat minMidPointDist, which
                            // starts at the tolerance.
                            if (PreferenceKeg.SnapToCurves)
                            {
                                if (FindSnapPointCurve(pPoint, pSnapAngle, start, cp1, cp2, end, pTolerance, out foundMidPoint, out foundMidDist))
                                {
                                    if (foundMidDist < minMidPointDist)
                                    {
                                        midPointFound = true;
                                        minMidPointDist = foundMidDist;
                                        midpointPoint = foundMidPoint;
                                    }
                                }
                            }

                            break;
                        }
                    case (CurveToVElement.Command):
                        {
                            CurveToVElement curveV = ele as CurveToVElement;
                            float c2X = curveV.X2;
                            float c2Y = curveV.Y2;
                            float endX = curveV.X3;
                            float endY = curveV.Y3;

                            float startX = lastX;
                            float startY = lastY;
                            lastX = endX;
                            lastY = endY;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None
                                && PreferenceKeg.SnapToEndPoints
                                && lastX > pPoint.X - pTolerance
                                && lastX < pPoint.X + pTolerance
                                && lastY > pPoint.Y - pTolerance
                                && lastY < pPoint.Y + pTolerance)
                            {
                                PointF foundPoint = new PointF(lastX, lastY);
                                float dist = GraphicUtil.LineLength(foundPoint, pPoint);
                                if (dist < minEndPointDist)
                                {
                                    endPointFound = true;
                                    endPoint = foundPoint;
                                    minEndPointDist = dist;
                                }
                            }

                            if (endPointFound)
                            {
                                continue;
                            }

                            if (PreferenceKeg.SnapToCurves)
                            {
                                PointF start = new PointF(startX, startY);
                                // In this form the first control point is the start point itself.
                                // SubDivide builds the Bezier the same way, so the snap follows
                                // the drawn curve.
                                PointF cp1 = new PointF(startX, startY);
                                PointF cp2 = new PointF(c2X, c2Y);
                                PointF end = new PointF(endX, endY);

                                PointF foundMidPoint;
                                float minFoundMidDist;
                                if (FindSnapPointCurve(pPoint, pSnapAngle, start, cp1, cp2, end, pTolerance, out foundMidPoint, out minFoundMidDist))
                                {
                                    if (minFoundMidDist < minMidPointDist)
                                    {
                                        midPointFound = true;
                                        minMidPointDist = minFoundMidDist;
                                        midpointPoint = foundMidPoint;
                                    }
                                }
                            }
                            break;
                        }
                    case (CurveToYElement.Command):
                        {
                            CurveToYElement curveY = ele as CurveToYElement;
                            float c1X = curveY.X1;
                            float c1Y = curveY.Y1;
                            float endX = curveY.X3;
                            float endY = curveY.Y3;

                            float startX = lastX;
                            float startY = lastY;
                            lastX = endX;
                            lastY = endY;

                            if (pSnapAngle == PDFVectorDataSnapAngle.None
                                && PreferenceKeg.SnapToEndPoints
                                && lastX > pPoint.X - pTolerance
                                && lastX < pPoint.X + pTolerance
                                && lastY > pPoint.Y - pTolerance
                                && lastY < pPoint.Y + pTolerance)
                            {
                                //We need to also include the "controlpoint" in the snap, but that's intentionally being
                                //excluded here since for this case, it always equals the end point.
                                PointF foundPoint = new PointF(lastX, lastY);

                                float dist = GraphicUtil.LineLength(foundPoint, pPoint);
                                if (dist < minEndPointDist)
                                {
                                    endPointFound = true;
                                    endPoint = foundPoint;
                                    minEndPointDist = dist;
                                }
                            }

                            if (endPointFound)
                            {
                                continue;
                            }

                            if (PreferenceKeg.SnapToCurves)
                            {
                                PointF start = new PointF(startX, startY);
                                PointF cp1 = new PointF(c1X, c1Y);
                                // In this form the second control point is the end point itself,
                                // which matches how SubDivide adds this curve.
                                PointF cp2 = new PointF(endX, endY);
                                PointF end = new PointF(endX, endY);

                                PointF foundMidPoint;
                                float minFoundMidDist;
                                if (FindSnapPointCurve(pPoint, pSnapAngle, start, cp1, cp2, end, pTolerance, out foundMidPoint, out minFoundMidDist))
                                {
                                    if (minFoundMidDist < minMidPointDist)
                                    {
                                        midPointFound = true;
                                        minMidPointDist = minFoundMidDist;
                                        midpointPoint = foundMidPoint;
                                    }
                                }
                            }
                            break;
                        }
                    case (RectangleElement.Command):
                        // Rectangle elements offer no snap points and leave the current point
                        // unchanged.
                        break;
                    case (CloseElement.Command):
                        {
                            // The closing segment runs from the current point back to the subpath
                            // start. It is searched only while no vertex or midpoint snap exists,
                            // just as open segments are.
                            if (!endPointFound)
                            {
                                //find closing point and mark that
                                PointF p1 = new PointF(lastMoveX, lastMoveY);
                                PointF p2 = new PointF(lastX, lastY);

                                bool isMid;
                                float dist;
                                PointF foundPoint;
                                if (FindSnapPointLine(pPoint, pSnapAngle, p1, p2, pTolerance, out foundPoint, out isMid, out dist))
                                {
                                    if (isMid)
                                    {
                                        if (dist < minEndPointDist)
                                        {
                                            endPointFound = true;
                                            minEndPointDist = dist;
                                            endPoint = foundPoint;
                                        }
                                    }
                                    else
                                    {
                                        if (dist < minMidPointDist)
                                        {
                                            midPointFound = true;
                                            minMidPointDist = dist;
                                            midpointPoint = foundPoint;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            // For the closing terminators, the implied last segment back to the subpath start is
            // searched too. It follows the same priority rules as an explicit close element.
            switch (PDFPathTerminator)
            {
                case PDFPathTerminatorTypeEnu.StrokeClose:
                case PDFPathTerminatorTypeEnu.StrokeClosePattern:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
                case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
                    {
                        if (!endPointFound)
                        {
                            //find closing point and mark that
                            PointF p1 = new PointF(lastMoveX, lastMoveY);
                            PointF p2 = new PointF(lastX, lastY);

                            bool isMid;
                            float dist;
                            PointF foundPoint;
                            if (FindSnapPointLine(pPoint, pSnapAngle, p1, p2, pTolerance, out foundPoint, out isMid, out dist))
                            {
                                if (isMid)
                                {
                                    if (dist < minEndPointDist)
                                    {
                                        endPointFound = true;
                                        minEndPointDist = dist;
                                        endPoint = foundPoint;
                                    }
                                }
                                else
                                {
                                    if (dist < minMidPointDist)
                                    {
                                        midPointFound = true;
                                        minMidPointDist = dist;
                                        midpointPoint = foundPoint;
                                    }
                                }
                            }
                        }
                        break;
                    }
            }

            // The vertex or midpoint candidate is returned first whenever one exists. For example,
            // a vertex at distance 4 beats a point along a line at distance 1, giving pIsEndPoint
            // true and a distance of 4.
            if (endPointFound)
            {
                pClosestPoint = endPoint;
                pIsEndPoint = true;
                pDistance = minEndPointDist;

                return true;
            }
            // A point along a line or curve is returned only when no vertex or midpoint was within
            // tolerance. pIsEndPoint is false in that case.
            if (midPointFound)
            {
                pClosestPoint = midpointPoint;
                pIsEndPoint = false;
                pDistance = minMidPointDist;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks GraphicUtil for the curve parameter nearest pSnapPoint, passing whether a snap
        /// angle constrains the search. It then evaluates the curve at that parameter and reports
        /// the straight-line distance to it. It returns false, with an empty point and
        /// float.MaxValue, when no parameter is found.
        /// </summary>
        private bool FindSnapPointCurve(PointF pSnapPoint, PDFVectorDataSnapAngle pSnapAngle, PointF start, PointF cp1, PointF cp2, PointF end,
            float pTolerance, out PointF pClosestPoint, out float pClosestDist)
        {
            pClosestPoint = PointF.Empty;
            pClosestDist = float.MaxValue;

            float closestT;
            if (GraphicUtil.TryFindNearestPointOnBezier(start, cp1, cp2, end, pSnapPoint, pSnapAngle, GraphicUtil.CurveToleranceQualityEnu.High, pSnapAngle != PDFVectorDataSnapAngle.None,
                                                        pTolerance, 1, out closestT))
            {
                PointF tangent;
                // Only the point is used. The tangent that comes back with it is discarded.
                pClosestPoint = GraphicUtil.GetPointAndTangentOfCurve(start, cp1, cp2, end, closestT, out tangent);
                // The distance is measured straight from the snap point to the point on the curve,
                // whatever snap angle guided the search.
                pClosestDist = GraphicUtil.LineLength(pSnapPoint, pClosestPoint);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds where pSnapPoint meets the segment from start to end, either by dropping a normal
        /// when no angle is set or by casting a probe line at the chosen angle. It returns false
        /// when that point is not within pTolerance or lies off the segment. Otherwise it returns
        /// the segment's midpoint or the point itself, as the preferences decide.
        /// </summary>
        private bool FindSnapPointLine(PointF pSnapPoint, PDFVectorDataSnapAngle pSnapAngle, PointF start, PointF end, float pTolerance,
            out PointF pClosestPoint, out bool pIsMid, out float pDistance)
        {
            // These defaults are what a caller sees whenever the method returns false.
            pClosestPoint = PointF.Empty;
            pIsMid = false;
            pDistance = float.MaxValue;

            float distance;
            PointF perpendicularPoint;

            switch (pSnapAngle)
            {
                case PDFVectorDataSnapAngle.None:
                default:
                    //tolerance is x-units away from the line - the drop angle is set so the line is always exactly length of tolerance away
                    distance = GraphicUtil.DistanceBetweenParallelLines(pSnapPoint, start, end);
                    if (distance >= pTolerance)
                    {
                        return false;
                    }

                    // The foot of the normal from pSnapPoint onto the line is what the midpoint
                    // and line snaps below work from.
                    perpendicularPoint = GraphicUtil.GetNormalOnLine(start, end, pSnapPoint);
                    break;
                case PDFVectorDataSnapAngle.Degree0:
                    // A horizontal probe through pSnapPoint is formed by a second point 10 units
                    // along X. Its crossing with the segment's line becomes the snap candidate,
                    // and the distance is measured along the probe.
                    PointF horzPoint = new PointF(pSnapPoint.X + 10, pSnapPoint.Y);
                    if (!GraphicUtil.LinesCross(pSnapPoint, horzPoint, start, end, false, out perpendicularPoint))
                    {
                        return false;
                    }
                    distance = GraphicUtil.LineLength(pSnapPoint, perpendicularPoint);
                    if (distance >= pTolerance)
                    {
                        return false;
                    }
                    break;
                case PDFVectorDataSnapAngle.Degree90:
                    // The vertical probe uses a second point 10 units along Y. Otherwise it
                    // follows the horizontal case, including the tolerance check on the distance
                    // along the probe.
                    PointF vertPoint = new PointF(pSnapPoint.X, pSnapPoint.Y + 10);
                    if (!GraphicUtil.LinesCross(pSnapPoint, vertPoint, start, end, false, out perpendicularPoint))
                    {
                        return false;
                    }
                    distance = GraphicUtil.LineLength(pSnapPoint, perpendicularPoint);
                    if (distance >= pTolerance)
                    {
                        return false;
                    }
                    break;
                case PDFVectorDataSnapAngle.Degree45:
                    // The 45 degree probe steps +10 in both X and Y from pSnapPoint. The crossing
                    // with the segment's line and its distance are handled as in the other angle
                    // cases.
                    PointF p451 = new PointF(pSnapPoint.X + 10, pSnapPoint.Y + 10);
                    if (!GraphicUtil.LinesCross(pSnapPoint, p451, start, end, false, out perpendicularPoint))
                    {
                        return false;
                    }
                    distance = GraphicUtil.LineLength(pSnapPoint, perpendicularPoint);
                    if (distance >= pTolerance)
                    {
                        return false;
                    }
                    break;
                case PDFVectorDataSnapAngle.DegreeMinus45:
                    // The minus 45 degree probe steps -10 in X and +10 in Y. It differs from the
                    // 45 degree case only in that direction.
                    PointF pm451 = new PointF(pSnapPoint.X - 10, pSnapPoint.Y + 10);
                    if (!GraphicUtil.LinesCross(pSnapPoint, pm451, start, end, false, out perpendicularPoint))
                    {
                        return false;
                    }
                    distance = GraphicUtil.LineLength(pSnapPoint, perpendicularPoint);
                    if (distance >= pTolerance)
                    {
                        return false;
                    }
                    break;
            }

            // The candidate point counts as lying on the segment only if it is no farther from the
            // midpoint than half the segment's length, with the ends included. For the segment
            // (0,0) to (10,0), the half length is 5: the point (7,0) is 2 from the midpoint (5,0)
            // and passes, while (12,0) is 7 away and fails.
            PointF mid = GraphicUtil.MidPoint(start, end);

            float normalToMidDist = GraphicUtil.LineLength(start, mid);
            float pointToNormalDist = GraphicUtil.LineLength(perpendicularPoint, mid);
            if (pointToNormalDist <= normalToMidDist)
            {
                // Snapping to the midpoint needs no snap angle, the SnapToMidPoints preference,
                // and the candidate lying within the tolerance of the midpoint. The distance
                // reported is then from pSnapPoint to the midpoint. With tolerance 3 and
                // pSnapPoint (7,1) over the segment (0,0) to (10,0), the foot (7,0) is 2 from the
                // midpoint, so (5,0) is returned at a distance of about 2.24.
                if (pSnapAngle == PDFVectorDataSnapAngle.None
                    && PreferenceKeg.SnapToMidPoints
                    && pointToNormalDist < pTolerance)
                {
                    pClosestPoint = mid;
                    pIsMid = true;
                    pDistance = GraphicUtil.LineLength(pSnapPoint, mid);
                    return true;
                }
                else if (PreferenceKeg.SnapToLines)
                {
                    pClosestPoint = perpendicularPoint;
                    pIsMid = false;
                    pDistance = distance;
                    return true;
                }
            }

            // This is also reached when the point is on the segment but neither the midpoint nor
            // the line preference allows a snap.
            return false;
        }

        /// <summary>
        /// Converts the path into a drawing command for the given rendering context, using
        /// simple line or rectangle commands where the path allows it.
        /// </summary>
        /// <param name="pRenderingContext"></param>
        /// <param name="gCommand"></param>
        /// <returns></returns>
        internal bool SubDivide(APDFGraphics pRenderingContext, GCommand gCommand)
        {
            // lastX and lastY track the current point in both the shortcut scans and the full path
            // build. The pattern is read once here and reused by every rectangle shortcut. Many
            // branches write CommandData[0] directly, so the GCommand must arrive with an array of
            // at least one slot. Pattern branches replace that array with a new two-slot array
            // holding the rectangle or path and the pattern.
            float lastX = 0;
            float lastY = 0;
            APattern pattern = this.Pattern;

            // Each PathType tries a few special shapes that can be sent as a line or rectangle
            // command. Any case that does not return falls through to the full graphics path build
            // below.
            switch (PathType)
            {
                case 0: /*empty path*/
                    // An empty path with a noop terminator still yields a command carrying an
                    // empty graphics path. An empty path with any other terminator is dropped,
                    // with CommandData cleared, and this is the only place SubDivide returns
                    // false.
                    if (PDFPathTerminator == PDFPathTerminatorTypeEnu.Noop)
                    {
                        gCommand.CommandEnum = GCommandEnum.Noop;
                        gCommand.CommandData[0] = pRenderingContext.CreateGraphicsPath(); // an empty path
                        return true;
                    }

                    gCommand.CommandEnum = GCommandEnum.DroppedCommand;
                    gCommand.CommandData = null;
                    return false;

                case 1:
                    {
                        // Set as soon as an element cannot be expressed as a single line or
                        // rectangle command. It stops the scan and sends the path to the full
                        // build.
                        bool buildPath = false;

                        foreach (APDFPathElement ele in Elements)
                        {
                            switch (ele.Cmd)
                            {
                                // A move-to only sets the start point for the line-to that follows
                                // it.
                                case (MoveToElement.Command):
                                    {
                                        MoveToElement moveTo = ele as MoveToElement;
                                        lastX = moveTo.X;
                                        lastY = moveTo.Y;
                                    }
                                    break;

                                case (LineToElement.Command):
                                    {
                                        LineToElement line = ele as LineToElement;

                                        float destX = line.X;
                                        float destY = line.Y;

                                        // This shortcut nudges by a share of destY, unlike the
                                        // ComputePerturb step used in the full build. For destY 50
                                        // the nudge is max(0.005, 0.001) = 0.005, so destY becomes
                                        // 50.005. For destY -50 it is max(-0.005, 0.001) = 0.001,
                                        // and for 0 it is 0.001.
                                        if (destX == lastX && destY == lastY)
                                        {
                                            // Line is zero length. Perturb the end
                                            // by the smallest amount possible so that round caps can
                                            // be drawn. D2D is too conservative in this regard,
                                            // so we'll fix it here.
                                             destY += Math.Max(destY * 0.0001f, 0.001f);
                                        }

                                        // For every terminator that strokes, the command carries
                                        // this single segment's two end points, and the method
                                        // returns at once. The pattern stroke terminators and the
                                        // noop terminator fall to the default and build a full
                                        // path instead.
                                        switch (PDFPathTerminator)
                                        {
                                            case (PDFPathTerminatorTypeEnu.Stroke):
                                            case (PDFPathTerminatorTypeEnu.StrokeClose):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeWinding):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeAlternate):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeCloseWinding):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate):
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.StrokeLine;

                                                    PDFPathStruct strPath =  new PDFPathStruct();
                                                    strPath.X1 = lastX;
                                                    strPath.Y1 = lastY;
                                                    strPath.X2 = destX;
                                                    strPath.Y2 = destY;

                                                    gCommand.CommandData[0] = strPath;

                                                    return true;
                                                }
                                            case (PDFPathTerminatorTypeEnu.FillWinding):
                                            case (PDFPathTerminatorTypeEnu.FillAlternate):

                                                // A vertical line, including a zero-length line
                                                // after the nudge above, becomes a rectangle 0.01
                                                // wide. For (5,10) to (5,2) the rectangle is X 5, Y
                                                // 2, width 0.01, height 8. For a zero-length line at
                                                // (3,3), the height is the 0.001 nudge.
                                                if (lastX == destX)
                                                {
                                                    //add a tiny bit to the Rectangles WidthF so it will be visible
                                                    // when using sub divide to trim the rectangle
                                                    RectangleF rect = new RectangleF(lastX, Math.Min(lastY, destY), 0.01f, Math.Abs(destY - lastY));

                                                    if (pattern != null)
                                                    {
                                                        gCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                        gCommand.CommandData = new object[2] { rect, pattern };
                                                    }
                                                    else
                                                    {
                                                        gCommand.CommandEnum = GCommandEnum.FillRect;
                                                        gCommand.CommandData[0] = rect;
                                                    }

                                                    return true;
                                                }
                                                else
                                                {
                                                    if (lastY == destY)
                                                    {
                                                        // A horizontal line becomes a rectangle 0.01 high.
                                                        // For (2,4) to (9,4) it is X 2, Y 4, width 7, height
                                                        // 0.01.
                                                        RectangleF rect = new RectangleF(Math.Min(lastX, destX), lastY, Math.Abs(destX - lastX), 0.01f);

                                                        if (pattern != null)
                                                        {
                                                            gCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                            gCommand.CommandData = new object[2] { rect, pattern };
                                                        }
                                                        else
                                                        {
                                                            gCommand.CommandEnum = GCommandEnum.FillRect;
                                                            gCommand.CommandData[0] = rect;
                                                        }

                                                        return true;
                                                    }

                                                    // A diagonal line cannot be filled as a rectangle,
                                                    // so it goes to the full build.
                                                    buildPath = true; // if not flat, build the full path
                                                }
                                                break;

                                            //Above here, if it's all a straight line Horizontal or Vertical, it can be Filled
                                            //but no where else with a single "Line".  You can't Fill a vertical or Straight
                                            //horizontal PDFPath that doesn't have any content.


                                            default:
                                                buildPath = true;
                                                break;
                                        }

                                        break;
                                    }
                                case (CurveToElement.Command):
                                case (CurveToVElement.Command):
                                case (CurveToYElement.Command):
                                    // None of the three curve forms has a shortcut, so any curve
                                    // reached before a line or rectangle forces the full build.
                                    buildPath = true;
                                    break;
                                case (RectangleElement.Command):
                                    {
                                        RectangleElement rectElement = ele as RectangleElement;

                                        // Only a rectangle that IsOrthogonal reports as such can
                                        // be sent as a rectangle command. Any other rectangle is
                                        // drawn from its corner points in the full build.
                                        if (!rectElement.IsOrthogonal)
                                        {
                                            buildPath = true;
                                            break;
                                        }

                                        RectangleF rect = rectElement.RectangleOrthogonal;
                                        // Negative sizes are flipped so the rectangle starts at
                                        // its smaller corner. For X 10 and width -4, the result is
                                        // X 6 and width 4. Height is handled the same way.
                                        if (rect.Width < 0f)
                                        {
                                            rect.X += rect.Width;
                                            rect.Width *= -1f;
                                        }
                                        if (rect.Height < 0f)
                                        {
                                            rect.Y += rect.Height;
                                            rect.Height *= -1f;
                                        }

                                        // CommandData is filled before the terminator is looked
                                        // at, so it is already set when the switch below picks the
                                        // command kind.
                                        if (pattern != null)
                                        {
                                            gCommand.CommandData = new object[2] { rect, pattern };
                                        }
                                        else
                                        {
                                            gCommand.CommandData[0] = rect;
                                        }

                                        switch (PDFPathTerminator)
                                        {
                                            case (PDFPathTerminatorTypeEnu.Stroke):
                                            case (PDFPathTerminatorTypeEnu.StrokeClose):
                                                gCommand.CommandEnum = GCommandEnum.StrokeRect;
                                                break;
                                            case (PDFPathTerminatorTypeEnu.FillWinding):
                                            case (PDFPathTerminatorTypeEnu.FillAlternate):
                                                // Filling with a pattern uses the pattern rectangle
                                                // command, which reads the two-slot array built
                                                // above.
                                                if (pattern == null)
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.FillRect;
                                                }
                                                else
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                }
                                                break;
                                            case (PDFPathTerminatorTypeEnu.FillStrokeWinding):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeAlternate):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeCloseWinding):
                                            case (PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate):
                                                if (pattern == null)
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.FillStrokeRect;
                                                }
                                                else
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.FillStrokePatternRect;
                                                }
                                                break;
                                            case (PDFPathTerminatorTypeEnu.StrokePattern):
                                            case (PDFPathTerminatorTypeEnu.StrokeClosePattern):
                                                // Pattern strokes are not sent as rectangle
                                                // commands. They go to the full build, where the
                                                // path is widened and filled.
                                                buildPath = true;
                                                break;
                                            case (PDFPathTerminatorTypeEnu.Noop):
                                                // A noop terminator still passes on the rectangle,
                                                // as a NoopRect command.
                                                gCommand.CommandEnum = GCommandEnum.NoopRect;
                                                break;
                                        }

                                        // This break leaves only the switch. The check after the
                                        // switch then leaves the foreach loop as well.
                                        if (buildPath)
                                        {
                                            break;
                                        }

                                        return true;
                                    }
                                case (CloseElement.Command):
                                    // Close elements are passed over in the scan, so a rectangle
                                    // or line after a close can still take a shortcut.
                                    break;
                            }

                            if (buildPath)
                            {
                                break;
                            }
                        }

                        // This is reached when buildPath was set, or when no line or rectangle
                        // appeared at all, for example a path of only move-to elements. Both go to
                        // the full build.
                        break;
                    }
                case 2:
                    {
                        switch (PDFPathTerminator)
                        {
                            case PDFPathTerminatorTypeEnu.FillWinding:
                            case PDFPathTerminatorTypeEnu.FillAlternate:
                                {
                                    // Only a fill made of a move-to and two line-to elements,
                                    // whose second line returns to the start, counts as a
                                    // there-and-back line. Other shapes with this count go to the
                                    // full build.
                                    if (Elements.Length == 3
                                        && Elements[0].Cmd == MoveToElement.Command
                                        && Elements[1].Cmd == LineToElement.Command
                                        && Elements[2].Cmd == LineToElement.Command)
                                    {
                                        MoveToElement from = Elements[0] as MoveToElement;
                                        LineToElement to = Elements[1] as LineToElement;
                                        LineToElement to2 = Elements[2] as LineToElement;

                                        if (from.X == to2.X && from.Y == to2.Y)
                                        {
                                            //IS it vertical or horizontal
                                            if (from.X == to.X)
                                            {
                                                //don't worry about if the Min/max overlap here since that would
                                                //take considerable checking most likely to not happen
                                                RectangleF rect = new RectangleF(from.X, Math.Min(from.Y, to.Y), 0f, Math.Abs(from.Y - to.Y));
                                                if (pattern != null)
                                                {
                                                    gCommand.CommandData = new object[2] { rect, pattern };
                                                    gCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                }
                                                else
                                                {
                                                    gCommand.CommandData[0] = rect;
                                                    gCommand.CommandEnum = GCommandEnum.FillRect;
                                                }
                                                return true;
                                            }
                                            else if (from.Y == to.Y)
                                            {
                                                // The horizontal there-and-back line becomes a
                                                // rectangle with zero height. For (1,3), (6,3),
                                                // (1,3) it is X 1, Y 3, width 5, height 0.
                                                RectangleF rect = new RectangleF(Math.Min(from.X, to.X), from.Y, Math.Abs(from.X - to.X), 0f);
                                                if (pattern != null)
                                                {
                                                    gCommand.CommandData = new object[2] { rect, pattern };
                                                    gCommand.CommandEnum = GCommandEnum.FillPatternRect;
                                                }
                                                else
                                                {
                                                    gCommand.CommandEnum = GCommandEnum.FillRect;
                                                    gCommand.CommandData[0] = rect;
                                                }
                                                return true;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    }
                case 3:
                    {
                        // this tries to catch condition of zero width or zero height lines
                        // that will otherwise crash the renderer
                        if (PDFPathTerminator == PDFPathTerminatorTypeEnu.Noop)
                        {
                            // This form is four corners closed by a close element. The test
                            // accepts an axis-aligned rectangle whether the first edge is vertical
                            // or horizontal. For corners (0,0), (0,5), (8,5), (8,0), the
                            // vertical-first clause holds, and corners t1 and t3 give X 0, Y 0,
                            // width 8, height 5.
                            if (Elements.Length == 5
                                && Elements[0].Cmd == MoveToElement.Command
                                && Elements[1].Cmd == LineToElement.Command
                                && Elements[2].Cmd == LineToElement.Command
                                && Elements[3].Cmd == LineToElement.Command
                                && Elements[4].Cmd == CloseElement.Command)
                            {
                                MoveToElement t1 = Elements[0] as MoveToElement;
                                LineToElement t2 = Elements[1] as LineToElement;
                                LineToElement t3 = Elements[2] as LineToElement;
                                LineToElement t4 = Elements[3] as LineToElement;

                                if ((t1.X == t2.X && t3.X == t4.X && t1.Y == t4.Y && t2.Y == t3.Y) ||
                                     (t1.X == t4.X && t2.X == t3.X && t1.Y == t2.Y && t3.Y == t4.Y))
                                {
                                    gCommand.CommandData[0] = new RectangleF(Math.Min(t1.X, t3.X), Math.Min(t1.Y, t3.Y), Math.Abs(t1.X - t3.X), Math.Abs(t1.Y - t3.Y));
                                    gCommand.CommandEnum = GCommandEnum.NoopRect;
                                    return true;
                                }
                            }

                            // This form is four corners with a fifth line-to returning exactly to
                            // the start point. The same corner test and rectangle as the form
                            // above apply.
                            if (Elements.Length == 5
                                && Elements[0].Cmd == MoveToElement.Command
                                && Elements[1].Cmd == LineToElement.Command
                                && Elements[2].Cmd == LineToElement.Command
                                && Elements[3].Cmd == LineToElement.Command
                                && Elements[4].Cmd == LineToElement.Command)
                            {
                                MoveToElement t1 = Elements[0] as MoveToElement;
                                LineToElement t2 = Elements[1] as LineToElement;
                                LineToElement t3 = Elements[2] as LineToElement;
                                LineToElement t4 = Elements[3] as LineToElement;
                                LineToElement t5 = Elements[4] as LineToElement;

                                if (t1.X == t5.X && t1.Y == t5.Y)
                                {
                                    if ((t1.X == t2.X && t3.X == t4.X && t1.Y == t4.Y && t2.Y == t3.Y) ||
                                        (t1.X == t4.X && t2.X == t3.X && t1.Y == t2.Y && t3.Y == t4.Y))
                                    {
                                        gCommand.CommandData[0] = new RectangleF(Math.Min(t1.X, t3.X), Math.Min(t1.Y, t3.Y), Math.Abs(t1.X - t3.X), Math.Abs(t1.Y - t3.Y));
                                        gCommand.CommandEnum = GCommandEnum.NoopRect;
                                        return true;
                                    }
                                }
                            }

                            // This form is the same five-point loop, followed by a close element.
                            // It is checked with the same corner test.
                            if (Elements.Length == 6
                                && Elements[0].Cmd == MoveToElement.Command
                                && Elements[1].Cmd == LineToElement.Command
                                && Elements[2].Cmd == LineToElement.Command
                                && Elements[3].Cmd == LineToElement.Command
                                && Elements[4].Cmd == LineToElement.Command
                                && Elements[5].Cmd == CloseElement.Command)
                            {
                                MoveToElement t1 = Elements[0] as MoveToElement;
                                LineToElement t2 = Elements[1] as LineToElement;
                                LineToElement t3 = Elements[2] as LineToElement;
                                LineToElement t4 = Elements[3] as LineToElement;
                                LineToElement t5 = Elements[4] as LineToElement;

                                if (t1.X == t5.X && t1.Y == t5.Y)
                                {
                                    if ((t1.X == t2.X && t3.X == t4.X && t1.Y == t4.Y && t2.Y == t3.Y) ||
                                        (t1.X == t4.X && t2.X == t3.X && t1.Y == t2.Y && t3.Y == t4.Y))
                                    {
                                        gCommand.CommandData[0] = new RectangleF(Math.Min(t1.X, t3.X), Math.Min(t1.Y, t3.Y), Math.Abs(t1.X - t3.X), Math.Abs(t1.Y - t3.Y));
                                        gCommand.CommandEnum = GCommandEnum.NoopRect;
                                        return true;
                                    }
                                }
                            }
                        }
                        break;
                    }
            }

            // All other cases fall through to this point
            IPDFGraphicsPath gr = pRenderingContext.CreateGraphicsPath();

            // Builds the full graphics path. Each move-to starts a new figure, lines are nudged
            // when their length is zero, and the three curve forms become cubic Beziers.
            // Rectangles become closed four-sided figures, and close elements close the current
            // figure.
            foreach (APDFPathElement ele in Elements)
            {
                switch (ele.Cmd)
                {
                    case (MoveToElement.Command):
                        {
                            MoveToElement moveTo = ele as MoveToElement;
                            // Starting a new figure at every move-to keeps subpaths separate, so a
                            // later close or fill does not join them to earlier ones.
                            gr.StartFigure();
                            lastX = moveTo.X;
                            lastY = moveTo.Y;
                            break;
                        }
                    case (LineToElement.Command):
                        {
                            LineToElement line = ele as LineToElement;

                            float destX = line.X;
                            float destY = line.Y;

                            if (destX == lastX && destY == lastY)
                            {
                                // Line is zero length. Perturb the end
                                // by the smallest amount possible so that round caps can
                                // be drawn. D2D is too conservative in this regard,
                                // so we'll fix it here.
                                destY += ComputePerturb(destY);
                            }

                            gr.AddLine(lastX, lastY, destX, destY);
                            lastX = destX;
                            lastY = destY;
                            break;
                        }
                    case (CurveToElement.Command):
                        {
                            CurveToElement curve = ele as CurveToElement;

                            float endX = curve.X3;
                            float endY = curve.Y3;

                            // A full curve uses both of its own control points, and its end
                            // becomes the new current point.
                            gr.AddBezier(lastX, lastY, curve.X1, curve.Y1, curve.X2, curve.Y2, endX, endY);

                            lastX = endX;
                            lastY = endY;
                            break;
                        }
                    case (CurveToVElement.Command):
                        {
                            CurveToVElement curveV = ele as CurveToVElement;

                            float endX = curveV.X3;
                            float endY = curveV.Y3;

                            // The first control point is repeated as the current point.
                            // FindSnapPoint uses the same pair of control points for this form.
                            gr.AddBezier(lastX, lastY, lastX, lastY, curveV.X2, curveV.Y2, endX, endY);

                            lastX = endX;
                            lastY = endY;
                            break;
                        }
                    case (CurveToYElement.Command):
                        {
                            CurveToYElement curveY = ele as CurveToYElement;

                            float endX = curveY.X3;
                            float endY = curveY.Y3;

                            // The second control point is repeated as the end point. FindSnapPoint
                            // uses the same pair for this form.
                            gr.AddBezier(lastX, lastY, curveY.X1, curveY.Y1, endX, endY, endX, endY);

                            lastX = endX;
                            lastY = endY;
                            break;
                        }
                    case (RectangleElement.Command):
                        // Added support for explicite rectangles.
                        RectangleElement re = ele as RectangleElement;

                        // The figure runs points[0] to points[1], then to the far point, then to
                        // points[2], and closes back to points[0]. The current point is then reset
                        // to points[0], so a following line without a move-to starts there.
                        PointF[] points = re.Points;
                        PointF endPoint = re.GetFarPoint();

                        gr.StartFigure();
                        gr.AddLine(points[0], points[1]);
                        gr.AddLine(points[1], endPoint);
                        gr.AddLine(endPoint, points[2]);
                        gr.CloseFigure();

                        // Added this to fix a problem on color.pdf - this is actually needed
                        // to support multiple sub paths.. there must be a call to
                        // start figure for new sub path segments in path.
                        lastX = points[0].X;
                        lastY = points[0].Y;

                        break;

                    case (CloseElement.Command):
                        // Closing the figure does not change lastX and lastY, so the next element
                        // still starts from the last point added.
                        gr.CloseFigure();
                        break;
                }
            }


            // The terminator picks the command kind. The stroke close and fill-stroke close
            // terminators close the last figure first. Pattern strokes widen the path through the
            // rendering context and then fill it. Fills set the winding or alternate fill mode
            // before FillOrFillStroke assigns the path.
            switch (PDFPathTerminator)
            {
                case (PDFPathTerminatorTypeEnu.Stroke):
                    gCommand.CommandEnum = GCommandEnum.Stroke;
                    gCommand.CommandData[0] = gr;
                    break;

                case (PDFPathTerminatorTypeEnu.StrokeClose):
                    gr.CloseFigure();
                    gCommand.CommandEnum = GCommandEnum.Stroke;
                    gCommand.CommandData[0] = gr;
                    break;

                case (PDFPathTerminatorTypeEnu.StrokePattern):
                    // The widened path is then filled rather than stroked, so a pattern stroke is
                    // painted like a fill of the stroke's outline.
                    pRenderingContext.WidenPath(gr);
                    FillOrFillStroke(gCommand, gr, false);
                    break;

                case (PDFPathTerminatorTypeEnu.StrokeClosePattern):
                    gr.CloseFigure();
                    pRenderingContext.WidenPath(gr);
                    FillOrFillStroke(gCommand, gr, false);
                    break;

                case (PDFPathTerminatorTypeEnu.FillWinding):
                    gr.FillMode = FillMode.Winding;
                    FillOrFillStroke(gCommand, gr, false);
                    break;

                case (PDFPathTerminatorTypeEnu.FillAlternate):
                    gr.FillMode = FillMode.Alternate;
                    FillOrFillStroke(gCommand, gr, false);
                    break;

                case (PDFPathTerminatorTypeEnu.FillStrokeWinding):
                    gr.FillMode = FillMode.Winding;
                    FillOrFillStroke(gCommand, gr, true);
                    break;

                case (PDFPathTerminatorTypeEnu.FillStrokeAlternate):
                    gr.FillMode = FillMode.Alternate;
                    FillOrFillStroke(gCommand, gr, true);
                    break;

                case (PDFPathTerminatorTypeEnu.FillStrokeCloseWinding):
                    gr.CloseFigure();
                    gr.FillMode = FillMode.Winding;
                    FillOrFillStroke(gCommand, gr, true);
                    break;

                case (PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate):
                    gr.CloseFigure();
                    gr.FillMode = FillMode.Alternate;
                    FillOrFillStroke(gCommand, gr, true);
                    break;

                case (PDFPathTerminatorTypeEnu.Noop):
                    gCommand.CommandEnum = GCommandEnum.Noop;
                    gCommand.CommandData[0] = gr;
                    break;
            }

            // Every full build reports success here. A fill with a pattern may still have been
            // marked DroppedCommand by FillOrFillStroke.
            return true;
        }
        
        #endregion Utility Functions

        #region Local Utilities

        /// <summary>
        /// Depending on the absolute value of the given number, this function will return an appropriate
        /// perturbation number that can be used to ensure high-precision-zero-length-lines are rendered
        /// (by micro-movements lines can be the orthogonal source and and round caps are enabled)
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        private float ComputePerturb(float pValue)
        {
            // Returns a positive nudge that grows tenfold at each threshold, and each threshold is
            // a strict comparison. For example, 100 gives 0.001, 150 gives 0.01, 5000 gives 0.1
            // and 100001 gives 10. The value is always added to destY, so the end moves toward
            // positive Y whatever its sign.
            pValue = Math.Abs(pValue);

            if (pValue > 100000)
            {
                return 10f;
            }
            else if (pValue > 10000)
            {
                return 1f;
            }
            else if (pValue > 1000)
            {
                return 0.1f;
            }
            else if (pValue > 100)
            {
                return 0.01f;
            }
            else
            {
                return 0.001f;
            }
        }

        /// <summary>
        /// Assigns the given path to the command in a fill form.  If pFillStroke is true
        /// the command is told to fill&amp;stroke the given path.
        /// </summary>
        /// <param name="gCommand"></param>
        /// <param name="pPath"></param>
        /// <param name="pFillStroke"></param>
        private void FillOrFillStroke(GCommand gCommand, IPDFGraphicsPath pPath, bool pFillStroke)
        {
            // With a pattern, a path of two or fewer points is dropped and CommandData is left
            // untouched. A longer path gets a new two-slot array holding the path and the pattern.
            // Without a pattern, the path goes into slot 0 of the existing array, and the flag
            // chooses between the fill-and-stroke and the plain fill command.
            APattern pattern = this.Pattern;

            if (pattern != null)
            {
                if (pPath.PointCount > 2)
                {
                    if (pFillStroke)
                    {
                        gCommand.CommandEnum = GCommandEnum.FillStrokePattern;
                    }
                    else
                    {
                        gCommand.CommandEnum = GCommandEnum.FillPattern;
                    }

                    gCommand.CommandData = new object[2] { pPath, pattern };
                }
                else
                {
                    gCommand.CommandEnum = GCommandEnum.DroppedCommand;
                }
                return;
            }

            if (pFillStroke)
            {
                gCommand.CommandEnum = GCommandEnum.FillStroke;
            }
            else
            {
                gCommand.CommandEnum = GCommandEnum.Fill;
            }

            gCommand.CommandData[0] = pPath;
        }


        #endregion Local Utilities 
    }
}
