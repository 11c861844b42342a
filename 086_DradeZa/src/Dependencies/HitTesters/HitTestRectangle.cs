/*
 * Tests a point or a query area against one rectangle and folds the answer into the running
 * visible state that HitTestShapeCluster passes along its shape list, according to
 * ShapeActionType. For a point, containment is combined with |=, ^= or &=. For a rectangle or
 * polygon query, full containment or no overlap settles the state at once. A partial overlap not
 * on the last shape splits the query into an inside part and an outside part, each with its own
 * state, and the cluster tests both against the shapes that follow. Transform returns a new
 * rectangle or polygon shape and leaves this one unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// A rectangular hit test shape that uses a clipping algorithm for partial overlaps.
    /// </summary>
    internal class HitTestRectangle : AHitTestShape
    {

        #region Private Member Variables

        private RectangleF _rectangleF;

        #endregion

        public HitTestRectangle(RectangleF rectangleF, ShapeActionType pShapeActionType)
            : base(pShapeActionType)
        {
            _rectangleF = rectangleF;
        }

        #region IHitTestShape Methods

        internal override bool IsVisible(float x, float y, bool pCurrentState)
        {
            // RectangleF.Contains includes the left and top edges but not the right and bottom, so
            // for (0,0,10,10) the point (10,5) counts as outside; an action type not listed here
            // returns the state unchanged.
            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                    pCurrentState |= _rectangleF.Contains(x, y);
                    break;
                case ShapeActionType.XOR:
                    pCurrentState ^= _rectangleF.Contains(x, y);
                    break;
                case ShapeActionType.Intersection:
                    pCurrentState &= _rectangleF.Contains(x, y);
                    break;
            }
            return pCurrentState;
        }

        internal override HitTestResult IsVisible(RectangleF rectangleF, bool pCurrentState, bool pIsLastItem)
        {
            bool contains = _rectangleF.Contains(rectangleF);
            // Containment is ORed in so that contains always implies intersects, which the
            // branches below rely on; IntersectsWith uses strict comparisons and reports false for
            // a zero-width query lying on the right edge, which Contains still accepts.
            bool intersects = contains || _rectangleF.IntersectsWith(rectangleF);

            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                    if (contains)
                    {
                        //if the selection area fully contains the element being hit tested, it is selectable
                        return new HitTestResult(true);
                    }
                    // Partial overlap: the overlap becomes visible, so on the last shape the
                    // answer is just true; otherwise, for this (0,0,10,10) and query (5,5,10,10),
                    // the inside rectangle (5,5,5,5) gets true and the clipped remainder keeps
                    // pCurrentState.
                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            // RectangleF is a struct, so this copy can be intersected without
                            // altering _rectangleF.
                            RectangleF newRect = _rectangleF;
                            newRect.Intersect(rectangleF);
                            // The outside part is kept as a Polygon from a difference clip of the
                            // query against this rectangle, because a rectangle with an overlap
                            // removed is in general not a rectangle.
                            Polygon newPolygon = new Polygon(rectangleF.ToBB());
                            newPolygon = newPolygon.ClipX(new Polygon(_rectangleF.ToBB()),
                                PolygonClipModeEnu.BMinusA, false);
                            return new HitTestResult(true, newRect,
                                pCurrentState, newPolygon);
                        }
                    }
                    break;

                case ShapeActionType.XOR:
                    if (contains)
                    {
                        return new HitTestResult(!pCurrentState);
                    }
                    else if (intersects)
                    {
                        // On the last shape the inside gets !pCurrentState and the outside keeps
                        // pCurrentState, so one of the two is true and the answer is true without
                        // splitting.
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            RectangleF newRect = _rectangleF;
                            newRect.Intersect(rectangleF);
                            Polygon newPolygon = new Polygon(rectangleF.ToBB());
                            newPolygon = newPolygon.ClipX(
                                new Polygon(_rectangleF.ToBB()), PolygonClipModeEnu.BMinusA, false);
                            return new HitTestResult(!pCurrentState, newRect, pCurrentState, newPolygon);
                        }
                    }
                    else
                    {
                        return new HitTestResult(pCurrentState);
                    }

                    break;

                case ShapeActionType.Intersection:
                    // Partial overlap not on the last shape: the inside keeps the prior state and
                    // the outside becomes false; on the last shape the switch falls through and
                    // returns pCurrentState, the state of the only part that can stay visible.
                    if (!contains & intersects)
                    {
                        if (!pIsLastItem)
                        {
                            RectangleF newRect = _rectangleF;
                            newRect.Intersect(rectangleF);
                            Polygon newPolygon = new Polygon(rectangleF.ToBB());
                            newPolygon = newPolygon.ClipX(new Polygon(_rectangleF.ToBB()),
                                PolygonClipModeEnu.BMinusA, false);
                            return new HitTestResult(pCurrentState, newRect, false, newPolygon);
                        }
                    }
                    else
                    {
                        // Reached both for full containment and for no overlap at all; full
                        // containment keeps the prior state, no overlap returns false.
                        return new HitTestResult(contains && pCurrentState);
                    }

                    break;
            }
            // Reached for Union with no overlap, with the state unchanged, and for a partial
            // overlap on the last shape.
            return new HitTestResult(pCurrentState);
        }

        internal override HitTestResult IsVisible(Polygon polygon, bool pCurrentState, bool pIsLastItem)
        {
            Polygon rect = new Polygon(_rectangleF.ToBB());
            bool contains = rect.Contains(polygon);
            bool intersects = contains || rect.IntersectsWith(polygon);


            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                    if (contains)
                    {
                        //if the selection area fully contains the element being hit tested, it is selectable
                        return new HitTestResult(true);
                    }
                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            // With a polygon query, both parts are clipped from this rectangle's
                            // polygon: the Intersection clip is the inside part, passed as
                            // InShape, and the BMinusA clip is the outside part.
                            Polygon intersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.Intersection, true);
                            Polygon minusIntersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.BMinusA, true);
                            return new HitTestResult(true, intersections,
                                pCurrentState, minusIntersections);
                        }
                    }
                    break;

                case ShapeActionType.XOR:
                    if (contains)
                    {
                        return new HitTestResult(!pCurrentState);
                    }
                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            Polygon intersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.Intersection, true);
                            Polygon minusIntersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.BMinusA, true);
                            return new HitTestResult(!pCurrentState, intersections,
                                pCurrentState, minusIntersections);
                        }
                    }
                    else
                    {
                        return new HitTestResult(pCurrentState);
                    }

                    break;

                case ShapeActionType.Intersection:
                    if (!contains & intersects)
                    {
                        if (!pIsLastItem)
                        {
                            Polygon intersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.Intersection, true);
                            Polygon minusIntersections = rect.ClipX(polygon,
                                PolygonClipModeEnu.BMinusA, true);
                            return new HitTestResult(pCurrentState, intersections, false, minusIntersections);
                        }
                    }
                    else
                    {
                        return new HitTestResult(contains && pCurrentState);
                    }

                    break;
            }
            return new HitTestResult(pCurrentState);
        }

        internal override AHitTestShape Transform(System.Drawing.Drawing2D.Matrix matrix)
        {
            // The four corners are listed in order around the rectangle, so that after a rotation
            // or shear they still outline the mapped quadrilateral.
            BBPointF[] pts = new[]
            {
                new BBPointF(_rectangleF.Left, _rectangleF.Top),
                new BBPointF(_rectangleF.Right, _rectangleF.Top),
                new BBPointF(_rectangleF.Right, _rectangleF.Bottom),
                new BBPointF(_rectangleF.Left, _rectangleF.Bottom)
            };
            matrix.ToBB().TransformPoints(pts);

            // When the mapped corners still form a rectangle, the shape stays a HitTestRectangle
            // built from their bounding box, with the same action type.
            if (BBRectangleF.IsRectangle(pts))
            {
                RectangleF rect = BBRectangleF.FindBoundingBox(pts).ToGDI();
                return new HitTestRectangle(rect, ShapeActionType);
            }
            // Otherwise the corners become a four-point GraphicsPath, with one type byte per
            // point, wrapped in a HitTestPolygon with the same action type.
            byte[] points = { 0, 1, 1, 129 };
            GraphicsPath path = new GraphicsPath(pts.ToGDI(), points);
            return new HitTestPolygon(path, ShapeActionType);
        }

        #endregion
    }
}
