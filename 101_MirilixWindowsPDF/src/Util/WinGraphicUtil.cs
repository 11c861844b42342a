/*
 * Builds GDI+ geometry for drawing and hit-testing annotations. It covers selection regions around
 * straight lines, line-end markers, rounded rectangles, flags, tabs, a lightning glyph and
 * multi-point Bezier outlines, plus array conversions between the internal BB structs and
 * System.Drawing ones. Every builder computes coordinates from its arguments, creates a new
 * GraphicsPath or Region and returns it, so the caller owns the result and must dispose it. All
 * members are static and keep no state, so they can be called in any order. Internal points reach
 * GDI+ through the ToGDI extensions or the Convert overloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.Util
{
    public static class WinGraphicUtil
    {
        /// <summary>
        /// Get the selectable region of a line shape specified by two points where the selection region has a radius.
        /// </summary>
        /// <param name="p1">BBPointF for the starting point of the line shape.</param>
        /// <param name="p2">BBPointF for the ending point of the line shape.</param>
        /// <param name="pBorderWidth">The border width of the line.</param>
        /// <param name="pScale">The current scale/zoom level.</param>
        /// <returns>A Region that represents the selectable region of the line.</returns>
        public static Region GetSelectableRegionFromLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale)
        {
            // The result is a quadrilateral centered on the segment. Its half-width is the
            // zoom-adjusted selection radius plus half the border width, so a thicker line gets a
            // wider hit area.
            float xDistance = p2.X - p1.X;
            float yDistance = p2.Y - p1.Y;

            float lineLength = (float)Math.Sqrt(xDistance * xDistance + yDistance * yDistance);

            // Unit normal scaled by the line length. When p1 equals p2 the length is zero, so the
            // line is taken as horizontal.
            float normalX = lineLength > 0f ? yDistance / lineLength : 0f;
            float normalY = lineLength > 0f ? xDistance / lineLength : 1f;

            // Zoom above 10 is clamped, so at pScale 20 the radius is SELECTABLE_REGION_RADIUS /
            // 10, the same as at 10. Below that, the radius grows as 1 / pScale.
            float adjScale = Math.Min(pScale, 10.0f);

            float selectableRegionRadius = GraphicUtil.SELECTABLE_REGION_RADIUS * (1 / adjScale);

            // The offset vector (borderOffSetX, -borderOffSetY) is perpendicular to the line. For
            // p1 (0,0) and p2 (3,4), normalX is 0.8 and normalY is 0.6, giving direction (0.8,
            // -0.6), whose dot product with (3,4) is zero.
            float borderOffSetX = (selectableRegionRadius + pBorderWidth / 2f) * normalX;
            float borderOffSetY = (selectableRegionRadius + pBorderWidth / 2f) * normalY;

            GraphicsPath path = new GraphicsPath();
            // The edges run along the plus side from p1 to p2, across the p2 end, back along the
            // minus side, and across the p1 end to the first corner, closing the quadrilateral.
            path.AddLine(p1.X + borderOffSetX, p1.Y - borderOffSetY, p2.X + borderOffSetX, p2.Y - borderOffSetY);
            path.AddLine(p2.X + borderOffSetX, p2.Y - borderOffSetY, p2.X - borderOffSetX, p2.Y + borderOffSetY);
            path.AddLine(p2.X - borderOffSetX, p2.Y + borderOffSetY, p1.X - borderOffSetX, p1.Y + borderOffSetY);
            path.AddLine(p1.X - borderOffSetX, p1.Y + borderOffSetY, p1.X + borderOffSetX, p1.Y - borderOffSetY);

            // The Region is built from the path's geometry, so the temporary path is disposed here
            // and only the Region goes to the caller.
            Region selectableRegion = new Region(path);
            path.Dispose();
            return selectableRegion;
        }

        /// <summary>
        /// Get the selectable region of a line shape with varying widths specified by two points where the selection region has a radius.
        /// </summary>
        /// <param name="p1">BBPointF for the starting point of the line shape.</param>
        /// <param name="p2">BBPointF for the ending point of the line shape.</param>
        /// <param name="pBorderWidthA">The border width of the first point of the line.</param>
        /// <param name="pBorderWidthB">The border width of the second point of the line.</param>
        /// <param name="pScale">The current scale/zoom level.</param>
        /// <returns>A Region that represents the selectable region of the line.</returns>
        public static Region GetSelectableRegionFromLine(BBPointF p1, BBPointF p2, float pBorderWidthA, float pBorderWidthB, float pScale)
        {
            // This uses the same construction as the single-width overload. The side on the plus
            // normal is offset by the radius plus the full pBorderWidthA at both ends, and the
            // opposite side by the radius plus the full pBorderWidthB; neither width is halved.
            // With radius 2, A 4 and B 1, the band reaches 6 on one side and 3 on the other.
            float xDistance = p2.X - p1.X;
            float yDistance = p2.Y - p1.Y;

            float lineLength = (float)Math.Sqrt(xDistance * xDistance + yDistance * yDistance);

            float normalX = lineLength > 0f ? yDistance / lineLength : 0f;
            float normalY = lineLength > 0f ? xDistance / lineLength : 1f;

            float adjScale = Math.Min(pScale, 10.0f);

            float selectableRegionRadius = GraphicUtil.SELECTABLE_REGION_RADIUS * (1 / adjScale);

            float borderOffSetX = (selectableRegionRadius + pBorderWidthA) * normalX;
            float borderOffSetY = (selectableRegionRadius + pBorderWidthA) * normalY;

            float borderOffSetXNext = (selectableRegionRadius + pBorderWidthB) * normalX;
            float borderOffSetYNext = (selectableRegionRadius + pBorderWidthB) * normalY;

            GraphicsPath path = new GraphicsPath();
            path.AddLine(p1.X + borderOffSetX, p1.Y - borderOffSetY, p2.X + borderOffSetX, p2.Y - borderOffSetY);
            // Each end cap joins the A-side corner to the B-side corner at the same anchor point.
            path.AddLine(p2.X + borderOffSetX, p2.Y - borderOffSetY, p2.X - borderOffSetXNext, p2.Y + borderOffSetYNext);
            path.AddLine(p2.X - borderOffSetXNext, p2.Y + borderOffSetYNext, p1.X - borderOffSetXNext, p1.Y + borderOffSetYNext);
            path.AddLine(p1.X - borderOffSetXNext, p1.Y + borderOffSetYNext, p1.X + borderOffSetX, p1.Y - borderOffSetY);

            Region selectableRegion = new Region(path);
            path.Dispose();
            return selectableRegion;
        }

        /// <summary>
        /// Returns a new path for the marker at pStartPoint, sized by pScale. Square, Circle and
        /// Diamond are centered on pStartPoint and ignore pEndPoint; the other shapes pass both
        /// points to GraphicUtil.GetNormalFromLine. An enum value with no case here returns an
        /// empty path.
        /// </summary>
        public static GraphicsPath BuildEndPoint(BBPointF pStartPoint, BBPointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
        {
            GraphicsPath p = new GraphicsPath();
            switch (pLineEnd)
            {
                case Annotation.LineEndEnum.Square:
                {
                    // pScale is the half-size: start (10,10) with pScale 3 gives a square from
                    // (7,7) to (13,13). Three edges are added, and CloseFigure draws the fourth
                    // from (13,7) back to (13,13).
                    float endX = pStartPoint.X + pScale;
                    float endY = pStartPoint.Y + pScale;
                    float startX = pStartPoint.X - pScale;
                    float startY = pStartPoint.Y - pScale;

                    p.AddLine(endX, endY, startX, endY);
                    p.AddLine(startX, endY, startX, startY);
                    p.AddLine(startX, startY, endX, startY);
                    p.CloseFigure();
                    break;
                }

                case Annotation.LineEndEnum.Circle:
                {
                    // Origin is top left corner, not center
                    float startX = pStartPoint.X - pScale;
                    float startY = pStartPoint.Y - pScale; 
                    // With pScale 3 around (10,10), the bounding box is (7,7), 6 by 6, so the
                    // circle has radius pScale and is centered on pStartPoint.
                    float circleDiameter = pScale * 2.0f;

                    p.AddEllipse(startX, startY, circleDiameter, circleDiameter);
                    p.CloseFigure();
                    break;
                }

                case Annotation.LineEndEnum.Diamond:
                {
                    float endX = pStartPoint.X + pScale;
                    float endY = pStartPoint.Y + pScale;
                    float startX = pStartPoint.X - pScale;
                    float startY = pStartPoint.Y - pScale;

                    // The vertices are the right, bottom, left and top midpoints of the same box
                    // that Square uses. Three edges are added, and CloseFigure joins the top
                    // vertex back to the right one.
                    p.AddLine(endX, pStartPoint.Y, pStartPoint.X, endY);
                    p.AddLine(pStartPoint.X, endY, startX, pStartPoint.Y);
                    p.AddLine(startX, pStartPoint.Y, pStartPoint.X, startY);
                    p.CloseFigure();   
                    break;
                }

                case Annotation.LineEndEnum.ClosedArrow:
                {
                    // The two points take offsets of -2.6 and plus or minus 1.5 times pScale.
                    // OpenArrow uses +2.6 with the same plus or minus 1.5, so the sign of the
                    // first offset is what separates these shapes.
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 2.6f, pScale * 1.5f);
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 2.6f, -pScale * 1.5f);

                    p.AddLine(p1.ToGDI(), pStartPoint.ToGDI());
                    p.AddLine(pStartPoint.ToGDI(), p2.ToGDI());
                    // The figure is closed so the triangle is stroked, the same as ClosedArrow2.
                    p.CloseFigure();
                    break;
                }

                case Annotation.LineEndEnum.ClosedArrow2:
                {
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 2.6f, pScale * 1.5f);
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 2.6f, -pScale * 1.5f);
                    p.AddLine(p1.ToGDI(), pStartPoint.ToGDI());
                    p.AddLine(pStartPoint.ToGDI(), p2.ToGDI());
                    p.CloseFigure();
                    break;
                }

                case Annotation.LineEndEnum.Slash:
                {
                    // This is a single open segment between the points produced with offsets
                    // +pScale and -pScale. No figure is closed.
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale); // half of a hyp
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale);
                    p.AddLine(p1.ToGDI(), p2.ToGDI());
                    break;
                }

                case Annotation.LineEndEnum.Butt: // Butt
                {
                    // Butt uses the same points and segments as OpenArrow but never calls
                    // CloseFigure, so a stroke shows only the two segments meeting at pStartPoint.
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 2.6f, pScale * 1.5f);
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 2.6f, -pScale * 1.5f);

                    p.AddLine(p1.ToGDI(), pStartPoint.ToGDI());
                    p.AddLine(pStartPoint.ToGDI(), p2.ToGDI());
                    break;
                }

                case Annotation.LineEndEnum.OpenArrow:
                {
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 2.6f, pScale * 1.5f);
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 2.6f, -pScale * 1.5f);

                    p.AddLine(p1.ToGDI(), pStartPoint.ToGDI());
                    p.AddLine(pStartPoint.ToGDI(), p2.ToGDI());
                    // Closing joins p2 back to p1, so the stroked outline is a triangle.
                    p.CloseFigure();
                    break;
                }

                case Annotation.LineEndEnum.Butt2:
                {
                    // Unlike the other cases, p2 negates both offsets rather than only the second.
                    // The two segments are left as an open figure.
                    BBPointF p1 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 4.5f, pScale * 7.8f );
                    BBPointF p2 = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 4.5f,-pScale * 7.8f);
                  
                    p.AddLine(p1.ToGDI(), pStartPoint.ToGDI());
                    p.AddLine(pStartPoint.ToGDI(), p2.ToGDI());
                    break;
                }
            }
            // The caller must dispose the returned path.
            return p;
        }

        /// <summary>
        /// Traces the outline clockwise from the top edge, alternating straight edges with
        /// 90-degree corner arcs. Each arc's bounding square is 2 * pRadius on a side. GDI+
        /// measures arc angles clockwise from the positive x axis.
        /// </summary>
        public static GraphicsPath BuildRoundedRectangle(BBRectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            GraphicsPath path = new GraphicsPath();

            // The top line stops at x + width - 2r, while the arc starts at x + width - r.
            // Consecutive segments in one figure are joined, so the path bridges that gap with a
            // straight piece. For (0,0,100,40) with r 5, the line runs from 5 to 90 and the arc
            // box is (90,0,10,10).
            path.AddLine(x + pRadius, y, x + width - pRadius * 2, y); // Line
            path.AddArc(x + width - pRadius * 2, y, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(x + width, y + pRadius, x + width, y + height - pRadius * 2); // Line
            path.AddArc(x + width - pRadius * 2, y + height - pRadius * 2, pRadius * 2, pRadius * 2, 0, 90); // Corner
            path.AddLine(x + width - pRadius * 2, y + height, x + pRadius, y + height); // Line
            path.AddArc(x, y + height - pRadius * 2, pRadius * 2, pRadius * 2, 90, 90); // Corner
            path.AddLine(x, y + height - pRadius * 2, x, y + pRadius); // Line
            // There is no CloseFigure call. The final arc ends at (x + r, y), where the first line
            // began, so the outline meets itself, and a fill treats the figure as closed.
            path.AddArc(x, y, pRadius * 2, pRadius * 2, 180, 90); // Corner
            
            return path;
        }

        /// <summary>
        /// The left end is a point instead of two corners, since pointLength is half the height.
        /// For height 20, the tip is at (x, y + 10) and the diagonals meet the top and bottom edges
        /// 10 in from x. The right end has two rounded corners, and CloseFigure marks the figure
        /// closed where it began.
        /// </summary>
        public static GraphicsPath BuildRoundedFlag(BBRectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;
            float pointLength = height / 2;

            GraphicsPath path = new GraphicsPath();

            path.AddLine(x, y + pointLength, x + pointLength, y);                                                             // Line
            path.AddLine(x + pointLength, y, x + width - pRadius * 2, y);                                                   // Line
            path.AddArc(x + width - pRadius * 2, y, pRadius * 2, pRadius * 2, 270, 90);                                     // Corner
            path.AddLine(x + width, y + pRadius, x + width, y + height - pRadius * 2);                                      // Line
            path.AddArc(x + width - pRadius * 2, y + height - pRadius * 2, pRadius * 2, pRadius * 2, 0, 90);                // Corner
            path.AddLine(x + width - pRadius * 2, y + height, x + pointLength , y + height);                                   // Line
            path.AddLine(x + pointLength, y + height, x, y + pointLength);                                                    // Line
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Only the two top corners are rounded; the right, bottom and left edges are straight, and
        /// the bottom corners are square. The figure is left open, ending at (x + r, y) where it
        /// started.
        /// </summary>
        public static GraphicsPath BuildRoundedTab(BBRectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            GraphicsPath path = new GraphicsPath();

            path.AddLine(x + pRadius, y, x + width - pRadius * 2, y); // Line
            path.AddArc(x + width - pRadius * 2, y, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(x + width, y + pRadius, x + width, y + height); // Line
            path.AddLine(x + width, y + height, x, y + height); // Line
            path.AddLine(x, y + height, x, y + pRadius); // Line
            path.AddArc(x, y, pRadius * 2, pRadius * 2, 180, 90); // Corner

            return path;
        }

        /// <summary>
        /// Only the two left corners are rounded; the top, right and bottom edges run straight to
        /// square right-hand corners. The last arc ends at (x + r, y), the starting point, and no
        /// CloseFigure is called.
        /// </summary>
        public static GraphicsPath BuildRoundedTabVertical(BBRectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            GraphicsPath path = new GraphicsPath();

            path.AddLine(x + pRadius, y, x + width, y); // Line
            path.AddLine(x + width, y, x + width, y + height); // Line
            path.AddLine(x + width, y + height, x + pRadius, y + height); // Line
            path.AddArc(x, y + height - pRadius * 2, pRadius * 2, pRadius * 2, 90, 90); // Corner
            path.AddLine(x, y + height - pRadius, x, y + pRadius); // Line
            path.AddArc(x, y, pRadius * 2, pRadius * 2, 180, 90); // Corner

            return path;
        }

        /// <summary>
        /// Only the two right corners are rounded. The left side is a single straight edge from the
        /// bottom back up to (x, y), the starting point.
        /// </summary>
        public static GraphicsPath BuildRoundedTabVerticalRight(BBRectangleF pRectangle, float pRadius)
        {
            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            GraphicsPath path = new GraphicsPath();

            path.AddLine(x , y, x + width - pRadius * 2, y); // Line
            path.AddArc(x + width - pRadius * 2, y, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(x + width, y + pRadius, x + width, y + height - pRadius * 2); // Line
            path.AddArc(x + width - pRadius * 2, y + height - pRadius * 2, pRadius * 2, pRadius * 2, 0, 90); // Corner
            path.AddLine(x + width - pRadius * 2, y + height, x , y + height); // Line
            path.AddLine(x , y + height, x , y ); // Line
            return path;
        }

        public static GraphicsPath BuildLightning(BBRectangleF pRectangle)
        {
            //References to 0-1 points on the grid created to represent the lightning shape as a point.
            GraphicsPath path = new GraphicsPath();

            float x = pRectangle.X;
            float y = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            // Each coordinate is a fraction of the rectangle in sixteenths. For a (0,0,16,16)
            // rectangle the points are (0,16), (7,8), (4,5), (16,0), (9,7) and (12,10), a zig-zag
            // from the bottom-left corner to the top-right corner and back.
            BBPointF[] p = new BBPointF[6];
            p[0] = new BBPointF(x, y + height);
            p[1] = new BBPointF(x + width * 0.4375f, y + height * 0.5f);
            p[2] = new BBPointF(x + width * 0.25f, y + height * 0.3125f);
            p[3] = new BBPointF(x + width, y);
            p[4] = new BBPointF(x + width * 0.5625f, y + height * 0.4375f);
            p[5] = new BBPointF(x + width * 0.75f, y + height * 0.625f);
            
            // Convert turns the internal points into a PointF array, and CloseFigure adds the last
            // edge from p[5] back to p[0].
            path.AddLines(Convert(p));
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Joins consecutive PolyPointItems with cubic Beziers or lines, then may add a segment
        /// from the last item back to the first. Every coordinate passes through pPointProcessor
        /// before ToGDI, so the caller supplies any transform. Fewer than two items give an empty
        /// path, and a null list throws at Count.
        /// </summary>
        public static GraphicsPath CreateCurvedPath(List<PolyPointItem> pPoints, HandlerPointFRetPointF pPointProcessor)
        {
            GraphicsPath path = new GraphicsPath();
            if (pPoints.Count > 1)
            {
                PolyPointItem pointA = pPoints[0];
                for (int i = 1; i < pPoints.Count; i++)
                {
                    PolyPointItem pointB = pPoints[i];
                    // Where only one side has a control point, the anchor on the other side stands
                    // in as its own control point. For example, A without ControlPointNext and B
                    // with ControlPointPrev gives Bezier(A, A, B.prev, B). Two plain anchors get a
                    // straight line.
                    if (pointA.HasControlPointNext && pointB.HasControlPointPrev)
                    {
                        path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.ControlPointNext).ToGDI(), pPointProcessor(pointB.ControlPointPrev).ToGDI(), pPointProcessor(pointB.Point).ToGDI());
                    }
                    else if (!pointA.HasControlPointNext && pointB.HasControlPointPrev)
                    {
                        path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointB.ControlPointPrev).ToGDI(), pPointProcessor(pointB.Point).ToGDI());
                    }
                    else if (pointA.HasControlPointNext && !pointB.HasControlPointPrev)
                    {
                        path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.ControlPointNext).ToGDI(), pPointProcessor(pointB.Point).ToGDI(), pPointProcessor(pointB.Point).ToGDI());
                    }
                    else
                    {
                        path.AddLine(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointB.Point).ToGDI());
                    }
                    pointA = pointB;
                }
                // After the loop, pointA holds the last item. A closing segment to the first item
                // is added only if the last item has ControlPointNext or the first has
                // ControlPointPrev. Two plain anchors get no closing line, and CloseFigure is
                // never called here.
                PolyPointItem pointI = pPoints[0];
                if (pointI.HasControlPointPrev)
                {
                    if (pointA.HasControlPointNext)
                    {
                        path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.ControlPointNext).ToGDI(), pPointProcessor(pointI.ControlPointPrev).ToGDI(), pPointProcessor(pointI.Point).ToGDI());
                    }
                    else
                    {
                        path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointI.ControlPointPrev).ToGDI(), pPointProcessor(pointI.Point).ToGDI());
                    }
                }
                else if(pointA.HasControlPointNext)
                    path.AddBezier(pPointProcessor(pointA.Point).ToGDI(), pPointProcessor(pointA.ControlPointNext).ToGDI(), pPointProcessor(pointI.Point).ToGDI(), pPointProcessor(pointI.Point).ToGDI());
            }
            return path;
        }

        #region Structure Conversion

        /// <summary>
        /// Unlike the array extensions in WinExtentions, these overloads do not test for null, so a
        /// null array throws at Length. An empty array gives an empty result of the same length.
        /// </summary>
        public static PointF[] Convert(BBPointF[] bbPts)
        {
            PointF[] ptFs = new PointF[bbPts.Length];
            for (int i = 0; i < bbPts.Length; i++)
            {
                ptFs[i] = new PointF(bbPts[i].X, bbPts[i].Y);
            }
            return ptFs;
        }

        /// <summary>
        /// This copies element by element in the other direction and behaves the same way on null
        /// and empty input.
        /// </summary>
        public static BBPointF[] Convert(PointF[] pts)
        {
            BBPointF[] BBPts = new BBPointF[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                BBPts[i] = new BBPointF(pts[i].X, pts[i].Y);
            }
            return BBPts;
        }

        /// <summary>
        /// Copies X, Y, Width and Height of each rectangle into a new BBRectangleF array of equal
        /// length. Null input throws at Length.
        /// </summary>
        public static BBRectangleF[] Convert(RectangleF[] rectangleF)
        {
            BBRectangleF[] BBRects = new BBRectangleF[rectangleF.Length];
            for (int i = 0; i < rectangleF.Length; i++)
            {
                BBRects[i] = new BBRectangleF(rectangleF[i].X, rectangleF[i].Y, rectangleF[i].Width, rectangleF[i].Height);
            }
            return BBRects;
        }

        #endregion SECTION
    }
}
