/*
 * A hatch element that is a straight segment between two cell points, stroked in the pattern's
 * line width. Both endpoints are HatchPoint objects also held in Points, so the editor can drag
 * either one. BuildPCB only adds the path, and BuildTCB decides when to stroke it. Because the
 * tile repeats, TryGetShadowPath returns shifted copies for a line that leaves the unit cell.
 * TrySnapPoint lets the editor snap a point to either end or onto the segment.
 */
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public partial class HatchPattern
    {
        public class HatchLine : HatchPattern.HatchElement
        {
            #region Fields

            private HatchPoint m_oStart;
            private HatchPoint m_oEnd;

            #endregion
            #region Constructors

            public HatchLine(PointF pStart, PointF pEnd)
                : base()
            {
                m_oStart = new HatchPoint(pStart);
                m_oEnd = new HatchPoint(pEnd);

                // Order matters: Points[0] is the start and Points[1] the end, the same order Load
                // uses.
                m_oPoints.Add(m_oStart);
                m_oPoints.Add(m_oEnd);
            }

            /// <summary>
            /// The base constructor runs the overridden Load, which creates both endpoints.
            /// </summary>
            public HatchLine(XmlNode pNode)
                : base(pNode)
            {
            }

            #endregion

            public PointF Start
            {
                get
                {
                    return m_oStart.Point;
                }
                set
                {
                    m_oStart.Point = value;
                }
            }

            public PointF End
            {
                get
                {
                    return m_oEnd.Point;
                }
                set
                {
                    m_oEnd.Point = value;
                }
            }

            public override string XmlType
            {
                get
                {
                    return "Line";
                }
            }

            public override HatchPattern.HatchElement.DrawTypeEnum DrawType
            {
                get
                {
                    return HatchPattern.HatchElement.DrawTypeEnum.Stroke;
                }
            }

            public override void BuildPCB(PDFContentBuilder pPCB, float pSizeX, float pSizeY)
            {
                // Coordinates scale by the cell size, so with an 18-point cell (0.5, 1) maps to
                // (9, 18). No paint operator is added here.
                pPCB.MoveTo(m_oStart.X * pSizeX, m_oStart.Y * pSizeY);
                pPCB.LineTo(m_oEnd.X * pSizeX, m_oEnd.Y * pSizeY);
            }

            public override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.Pen pPen, float pSizeX, float pSizeY)
            {
                // Y is mirrored for GDI+: cell Y 0 lands at the bottom edge of the bitmap and Y 1
                // at the top.
                System.Drawing.PointF start = new System.Drawing.PointF(m_oStart.X * pSizeX, (1.0f - m_oStart.Y) * pSizeY);
                System.Drawing.PointF end = new System.Drawing.PointF(m_oEnd.X * pSizeX, (1.0f - m_oEnd.Y) * pSizeY);
                pGraphics.DrawLine(pPen, start, end);
            }

            public override GraphicsPath GetSelectionPath(GraphicUtil.PointFHandler pConversion, float pUnitX)
            {
                PointF start = pConversion(m_oStart.Point);
                PointF end = pConversion(m_oEnd.Point);

                // The hit area is built from the converted endpoints, with pUnitX passed as the
                // widening size.
                return GraphicUtil.ExpandLine(start, end, pUnitX);
            }

            /// <summary>
            /// The tile repeats every whole cell, so any part of the line past an edge reappears on
            /// the opposite side. For each edge an endpoint crosses, a copy shifted by one cell the
            /// other way is added. For example, start X 1.2 and end X 0.8 give a copy from 0.2 to
            /// -0.2. There is at most one copy per edge and none for a diagonal corner. The method
            /// returns false with a null list when both ends lie within 0 to 1.
            /// </summary>
            public override bool TryGetShadowPath(GraphicUtil.PointFHandler pConversion, float pUnitX, out System.Collections.Generic.List<GraphicsPath> pPath)
            {
                pPath = null;

                if (m_oStart.X > 1.0f || m_oEnd.X > 1.0f)
                {
                    PointF start = pConversion(new PointF(m_oStart.X - 1.0f, m_oStart.Y));
                    PointF end = pConversion(new PointF(m_oEnd.X - 1.0f, m_oEnd.Y));

                    pPath = new System.Collections.Generic.List<GraphicsPath>();

                    pPath.Add(GraphicUtil.ExpandLine(start, end, pUnitX));
                }

                // Crossing the left edge: the copy is shifted one cell to the right.
                if (m_oStart.X < 0.0f || m_oEnd.X < 0.0f)
                {
                    PointF start = pConversion(new PointF(m_oStart.X + 1.0f, m_oStart.Y));
                    PointF end = pConversion(new PointF(m_oEnd.X + 1.0f, m_oEnd.Y));

                    // The list is created only when first needed, so pPath stays null when no edge
                    // is crossed.
                    if (pPath == null)
                    {
                        pPath = new System.Collections.Generic.List<GraphicsPath>();
                    }
                    pPath.Add(GraphicUtil.ExpandLine(start, end, pUnitX));
                }

                // The Y checks run independently of the X checks, so a line crossing both a side
                // and the top gets one copy for each.
                if (m_oStart.Y > 1.0f || m_oEnd.Y > 1.0f)
                {
                    PointF start = pConversion(new PointF(m_oStart.X, m_oStart.Y - 1.0f));
                    PointF end = pConversion(new PointF(m_oEnd.X, m_oEnd.Y - 1.0f));

                    if (pPath == null)
                    {
                        pPath = new System.Collections.Generic.List<GraphicsPath>();
                    }
                    pPath.Add(GraphicUtil.ExpandLine(start, end, pUnitX));
                }

                if (m_oStart.Y < 0.0f || m_oEnd.Y < 0.0f)
                {
                    PointF start = pConversion(new PointF(m_oStart.X, m_oStart.Y + 1.0f));
                    PointF end = pConversion(new PointF(m_oEnd.X, m_oEnd.Y + 1.0f));

                    if (pPath == null)
                    {
                        pPath = new System.Collections.Generic.List<GraphicsPath>();
                    }
                    pPath.Add(GraphicUtil.ExpandLine(start, end, pUnitX));
                }

                return pPath != null;
            }

            /// <summary>
            /// Tries candidates in a fixed order and returns the first within pSnapFactor, not the
            /// nearest: the start, then the end, then the foot of the normal on the segment. All
            /// comparisons are strict, so a distance equal to pSnapFactor does not snap. On failure
            /// the point is PointF.Empty and the distance is float.MaxValue.
            /// </summary>
            public override bool TrySnapPoint(System.Drawing.PointF pPoint, float pSnapFactor, out System.Drawing.PointF pSnapPoint, out float pSnapDistance)
            {
                float distance;

                // Try start
                distance = GraphicUtil.LineLength(pPoint, m_oStart.Point);
                if (distance < pSnapFactor)
                {
                    pSnapPoint = m_oStart.Point;
                    pSnapDistance = distance;
                    return true;
                }

                // Try end
                distance = GraphicUtil.LineLength(pPoint, m_oEnd.Point);
                if (distance < pSnapFactor)
                {
                    pSnapPoint = m_oEnd.Point;
                    pSnapDistance = distance;
                    return true;
                }

                // Try normal
                float normalDistance = GraphicUtil.DistanceBetweenParallelLines(pPoint, m_oStart.Point, m_oEnd.Point);
                if (normalDistance < pSnapFactor)
                {
                    PointF normalPoint = GraphicUtil.GetNormalOnLine(m_oStart.Point, m_oEnd.Point, pPoint);

                    // The normal point counts only if it lies nearer the midpoint than half the
                    // length. For start (0,0) and end (10,0), halfLength is 5; a point at (3,0)
                    // gives snapLength 2 and snaps, while one at (12,0) gives 7 and is rejected.
                    PointF mid = GraphicUtil.MidPoint(m_oStart.Point, m_oEnd.Point);
                    float halfLength = GraphicUtil.LineLength(m_oStart.Point, mid);
                    float snapLength = GraphicUtil.LineLength(normalPoint, mid);

                    if (snapLength < halfLength)
                    {
                        pSnapPoint = normalPoint;
                        // The reported distance is the normal distance from the line, not the
                        // distance between pPoint and the returned point.
                        pSnapDistance = normalDistance;
                        return true;
                    }
                }

                pSnapDistance = float.MaxValue;
                pSnapPoint = PointF.Empty;
                return false;
            }

            #region Save / Load

            /// <summary>
            /// All four attributes are required: a missing one leaves node null so reading Value
            /// throws, and non-numeric text makes float.Parse throw.
            /// </summary>
            internal override void Load(XmlNode pNode)
            {
                XmlNode node = pNode.Attributes.GetNamedItem("X1");
                float x1 = float.Parse(node.Value, PDFUtil.NFI);

                node = pNode.Attributes.GetNamedItem("Y1");
                float y1 = float.Parse(node.Value, PDFUtil.NFI);

                node = pNode.Attributes.GetNamedItem("X2");
                float x2 = float.Parse(node.Value, PDFUtil.NFI);

                node = pNode.Attributes.GetNamedItem("Y2");
                float y2 = float.Parse(node.Value, PDFUtil.NFI);

                m_oStart = new HatchPoint(new PointF(x1, y1));
                m_oEnd = new HatchPoint(new PointF(x2, y2));

                // Points is rebuilt so it holds the new endpoint objects in start, end order.
                m_oPoints.Clear();
                m_oPoints.Add(m_oStart);
                m_oPoints.Add(m_oEnd);
            }

            internal override void Save(XmlTextWriter pXmlWriter)
            {
                // Type "Line" comes from the base, then the endpoints under the same attribute
                // names Load reads.
                base.Save(pXmlWriter);

                pXmlWriter.WriteAttributeString("X1", m_oStart.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString("Y1", m_oStart.Y.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString("X2", m_oEnd.X.ToString(PDFUtil.NFI));
                pXmlWriter.WriteAttributeString("Y2", m_oEnd.Y.ToString(PDFUtil.NFI));
            }

            #endregion
        }

    }
}
