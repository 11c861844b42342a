/*
 * Hit-tests points, rectangles and polygons against one polygon built from a GDI path, and
 * combines the result with an incoming boolean state by union, XOR or intersection. A region that
 * only partly overlaps the polygon is split by clipping. The intersection piece and the BMinusA
 * piece each go into a HitTestResult with their own state, unless the item is the last one, where
 * the overlap is settled at once. Transform rebuilds a GDI path from the polygon, applies a matrix
 * and wraps the result in a new HitTestPolygon.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util.Clipping;
using Mirilix;

namespace DradeZa.Dependencies.HitTesters
{
    internal class HitTestPolygon : AHitTestShape
    {
        private Polygon _polygon;

        /// <summary>
        /// The GDI path is wrapped as a PDF path so the Polygon clipping and inside tests can work
        /// on it.
        /// </summary>
        public HitTestPolygon(GraphicsPath path, ShapeActionType pShapeActionType) : base(pShapeActionType)
        {
            var asPdfPath = new PDFGraphicsPathGDI(path);
            _polygon = new Polygon(asPdfPath.PDFPath);
        }
        
        /// <summary>
        /// Folds the inside test into the running state: Union ORs it, XOR toggles it, Intersection
        /// ANDs it. Any other action leaves the state unchanged. Example: start false and take a
        /// point inside two XOR shapes in turn: the first gives true, the second gives false again.
        /// </summary>
        internal override bool IsVisible(float x, float y, bool pCurrentState)
        {
            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                    pCurrentState |= _polygon.CheckInside(new Vertex(new BBPointF(x, y), VertexPathType.ForceAdd | VertexPathType.TestInside ));
                    break;
                case ShapeActionType.XOR:
                    pCurrentState ^= _polygon.CheckInside(new Vertex(new BBPointF(x, y), VertexPathType.ForceAdd | VertexPathType.TestInside ));
                    break;
                case ShapeActionType.Intersection:
                    pCurrentState &= _polygon.CheckInside(new Vertex(new BBPointF(x, y), VertexPathType.ForceAdd | VertexPathType.TestInside ));
                    break;
            }

            return pCurrentState;
        }

        /// <summary>
        /// Rectangle test. It returns a whole-rectangle verdict, or it splits the rectangle so that
        /// each piece carries its own state.
        /// </summary>
        internal override HitTestResult IsVisible(RectangleF rectangleF, bool pCurrentState, bool pIsLastItem)
        {
            var rectangleBB = rectangleF.ToBB();
            
            var contains = _polygon.Contains(rectangleBB);
            // Full containment implies overlap, so the second, costlier test runs only when
            // containment fails.
            var intersects = contains || _polygon.IntersectsWith(rectangleBB);
            
            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                {
                    // A rectangle fully inside a union shape is a hit whatever came before.
                    if (contains) return new HitTestResult(true);

                    if (intersects)
                    {
                        // On the last item a partial overlap is taken as a hit without clipping.
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            var rectPolygon = new Polygon(rectangleBB);

                            // Intersection is the piece covered by the polygon, and the BMinusA
                            // clip is the other piece, named difference here.
                            var intersection = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.BMinusA, true);

                            // The covered piece becomes true, and the other piece keeps the
                            // incoming state.
                            return new HitTestResult(true, intersection, pCurrentState, difference);
                        }
                    }

                    // No overlap: the union leaves the incoming state as it was.
                    break;
                }
                case ShapeActionType.XOR:
                {
                    // Full containment in an XOR shape flips the state for the whole rectangle.
                    if (contains) return new HitTestResult(!pCurrentState);

                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            var rectPolygon = new Polygon(rectangleBB);
                            
                            var intersection = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.BMinusA, true);

                            // The covered piece is flipped, and the other piece keeps the incoming
                            // state.
                            return new HitTestResult(!pCurrentState, intersection, pCurrentState, difference);
                        }
                    }
                    else
                    {
                        // No overlap: XOR changes nothing.
                        return new HitTestResult(pCurrentState);
                    }

                    break;
                }
                case ShapeActionType.Intersection:
                    // Partial overlap for an intersection shape: the covered piece keeps the state
                    // and the rest becomes false. A partial overlap on the last item skips
                    // clipping and keeps the incoming state.
                    if (!contains && intersects)
                    {
                        if (!pIsLastItem)
                        {
                            var rectPolygon = new Polygon(rectangleBB);

                            var intersection = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(rectPolygon, PolygonClipModeEnu.BMinusA, true);

                            return new HitTestResult(pCurrentState, intersection, false, difference);
                        }
                    }
                    else if (!intersects)
                    {
                        // Nothing overlaps, so an intersection can't be visible anywhere.
                        return new HitTestResult(false);
                    }

                    break;
            }

            // Reached when containment or the last-item case leaves the incoming state to decide.
            return new HitTestResult(pCurrentState);
        }

        /// <summary>
        /// Same decision table as the rectangle overload, but it clips against the given polygon
        /// directly.
        /// </summary>
        internal override HitTestResult IsVisible(Polygon polygon, bool pCurrentState, bool pIsLastItem)
        {
            var contains = _polygon.Contains(polygon);
            var intersects = contains || _polygon.IntersectsWith(polygon);
            switch (ShapeActionType)
            {
                case ShapeActionType.Union:
                {
                    if (contains) return new HitTestResult(true);

                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            var intersection = _polygon.ClipX(polygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(polygon, PolygonClipModeEnu.BMinusA, true);

                            return new HitTestResult(true, intersection, pCurrentState, difference);
                        }
                    }

                    break;
                }
                case ShapeActionType.XOR:
                {
                    if (contains) return new HitTestResult(!pCurrentState);

                    if (intersects)
                    {
                        if (pIsLastItem)
                        {
                            pCurrentState = true;
                        }
                        else
                        {
                            var intersection = _polygon.ClipX(polygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(polygon, PolygonClipModeEnu.BMinusA, true);

                            return new HitTestResult(!pCurrentState, intersection, pCurrentState, difference);
                        }
                    }
                    else
                    {
                        return new HitTestResult(pCurrentState);
                    }

                    break;
                }
                case ShapeActionType.Intersection:
                    if (!contains && intersects)
                    {
                        if (!pIsLastItem)
                        {
                            var intersection = _polygon.ClipX(polygon, PolygonClipModeEnu.Intersection, true);
                            var difference = _polygon.ClipX(polygon, PolygonClipModeEnu.BMinusA, true);

                            return new HitTestResult(pCurrentState, intersection, false, difference);
                        }
                    }
                    else if (!intersects)
                    {
                        return new HitTestResult(false);
                    }

                    break;
            }

            return new HitTestResult(pCurrentState);
        }

        /// <summary>
        /// Returns a new shape with the same action type. The matrix is applied to a path rebuilt
        /// from this polygon, not to this instance.
        /// </summary>
        internal override AHitTestShape Transform(Matrix matrix)
        {
            var pdfGraphicsPathGdi = new PDFGraphicsPathGDI(_polygon.ToPDFPath());
            var path = pdfGraphicsPathGdi.GraphicsPath;
            path.Transform(matrix);

            return new HitTestPolygon(path, ShapeActionType);
        }
    }
}
