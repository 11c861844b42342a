/*
 * Represents one redaction area as a bounding box plus a polygon. When the area is an axis-aligned
 * rectangle, the tests use only the box. Otherwise each test checks the box first and then the
 * polygon. ToGraphicsPath turns the area into a path under a given matrix, optionally snapping
 * rectangle edges inward to whole units. Intersect reports how much of a rectangle the area
 * covers, but only when that exceeds a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DradeZa.Util;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util.Clipping;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class RedactItem
    {
        /// <summary>
        /// When true, Contains and IntersectsWith use only m_oBBox. The path constructor sets it
        /// from GraphicUtil.IsPathRect.
        /// </summary>
        private bool m_fRectangle;
        private RectangleF m_oBBox;
        private Polygon m_oPolygonClip;
        /// <summary>
        /// True unless the three-argument constructor passes false.
        /// </summary>
        private bool m_fProcessClipDrop;
        private Color m_oColor;

        public RedactItem(RectangleF pRectangle, Color pColor)
        {
            m_fRectangle = true;
            m_oBBox = pRectangle;
            Color = pColor;
            m_oPolygonClip = Polygon.FromRectangle(pRectangle);
            m_fProcessClipDrop = true;
        }

        public RedactItem(RectangleF pRectangle, Color pColor, bool pProcessDropClip)
        {
            m_fRectangle = true;
            m_oBBox = pRectangle;
            Color = pColor;
            m_oPolygonClip = Polygon.FromRectangle(pRectangle);
            m_fProcessClipDrop = pProcessDropClip;
        }

        public RedactItem(List<PointF> pPath, Color pColor)
        {
            m_fRectangle = GraphicUtil.IsPathRect(pPath);
            m_oBBox = GraphicUtil.FindBoundingBoxPoints(pPath);
            Color = pColor;
            m_oPolygonClip = new Polygon(pPath);
            m_fProcessClipDrop = true;
        }

        public Color Color
        {
            get
            {
                return m_oColor;
            }
            private set
            {
                m_oColor = value;
            }
        }

        public Polygon PolygonClip
        {
            get
            {
                return m_oPolygonClip;
            }
        }

        public bool ProcessClipDrop
        {
            get
            {
                return m_fProcessClipDrop;
            }
        }

        /// <summary>
        /// Non-rectangular items must contain pRectangle both in the box and in the polygon.
        /// </summary>
        public bool Contains(RectangleF pRectangle)
        {
            if (m_fRectangle)
            {
                return m_oBBox.Contains(pRectangle);
            }
            else
            {
                return m_oBBox.Contains(pRectangle) && (m_oPolygonClip.Contains(pRectangle));
            }
        }

        /// <summary>
        /// For non-rectangular items, the box test filters out cases before the polygon test runs.
        /// </summary>
        public bool IntersectsWith(RectangleF pRectangle)
        {
            if (m_fRectangle)
            {
                return m_oBBox.IntersectsWith(pRectangle);
            }
            else
            {
                return m_oBBox.IntersectsWith(pRectangle) && m_oPolygonClip.Intersect(pRectangle);
            }
        }

        /// <summary>
        /// Returns true when at least two points have a smaller Y than y. The point itself never
        /// counts, because the comparison is strict.
        /// </summary>
        private bool IsOverOfHalfPointsLargerThanY(float y, PointF[] points)
        {
            int count = 0;
            foreach (PointF point in points)
            {
                if (y > point.Y)
                {
                    ++count;
                }
            }
            return count >= 2;
        }

        /// <summary>
        /// Returns true when at least two points have a larger X than x, which marks x as lying on
        /// the left side of the shape.
        /// </summary>
        private bool IsOverOfHalfPointsLargerThanX(float x, PointF[] points)
        {
            int count = 0;
            foreach (PointF point in points)
            {
                if (x < point.X)
                {
                    ++count;
                }
            }
            return count >= 2;
        }

        /// <summary>
        /// removeMatch affects only rectangle items. Polygon items are just transformed.
        /// </summary>
        internal GraphicsPath ToGraphicsPath(Matrix pMatrix, bool removeMatch)
        {
            if (m_fRectangle)
            {
                PointF[] points = (PDFRectangle.RectangleFToPointFArray(m_oBBox));
                GraphicUtil.TransformPoints(pMatrix, points);
                if (removeMatch)
                {
                    // remove not intended surrounding pixels
                    for (int i = 0; i < points.Length; ++i)
                    {
                        // Edges are moved inward to whole units. For example, with X values of
                        // 10.3 and 99.6, the left edge becomes (int)11.29 = 11 and the right edge
                        // becomes (int)98.61 = 98. Y works the same way: 10.3 becomes 11 and 49.7
                        // becomes 48. Points are updated in place, so later points are compared
                        // against values that have already been adjusted.
                        if (IsOverOfHalfPointsLargerThanX(points[i].X, points))
                            points[i].X = (int)(points[i].X + 0.99f);
                        else
                            points[i].X = (int)(points[i].X - 0.99);

                        if (IsOverOfHalfPointsLargerThanY(points[i].Y, points))
                            points[i].Y = (int)(points[i].Y - 0.99);
                        else
                            points[i].Y = (int)(points[i].Y + 0.99f);
                    }
                }

                GraphicsPath oRedactPath = new GraphicsPath();
                oRedactPath.AddLines(points);
                oRedactPath.CloseFigure();

                return oRedactPath;
            }
            else
            {
                GraphicsPath result = m_oPolygonClip.ToGraphicPath();
                result.Transform(pMatrix);
                return result;
            }
        }

        /// <summary>
        /// Returns the covered fraction of pRectangle when it is strictly above fRatio, and 0
        /// otherwise. A zero-area pRectangle also returns 0. For example, a box of (0,0,10,10)
        /// against a rectangle of (5,0,10,10) gives 50/100 = 0.5. With fRatio 0.4 the result is
        /// 0.5, and with fRatio 0.5 it is 0.
        /// </summary>
        internal float Intersect(RectangleF pRectangle, float fRatio)
        {
            float fArea = pRectangle.Height * pRectangle.Width;
            if (PDFUtil.CompareFloat(fArea, 0.0f))
            {
                return 0.0f;
            }

            RectangleF oIntersect = m_oBBox;
            oIntersect.Intersect(pRectangle);
            float fRatio2 = oIntersect.Width * oIntersect.Height / fArea;
            if (fRatio2 > fRatio)
            {
                if (m_fRectangle)
                {
                    return fRatio2;
                }
                else
                {
                    // For a polygon, the box ratio only screens the case. The area is then
                    // recomputed from the polygon clipped to pRectangle, and a null clip result
                    // gives 0.
                    Polygon polygon = m_oPolygonClip.ClipX(new Polygon(pRectangle), PolygonClipModeEnu.Intersection, true);
                    if (polygon != null)
                    {
                        PointF ptCenter;
                        // The area is taken from the clipped result, not from the whole polygon.
                        fRatio2 = GraphicUtil.GetArea(polygon.ToPointFs(), out ptCenter) / fArea;
                        if (fRatio2 > fRatio)
                        {
                            return fRatio2;
                        }
                    }
                }
            }
            return 0.0f;
        }

    }
}
