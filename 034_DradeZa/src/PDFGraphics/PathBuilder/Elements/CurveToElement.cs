/*
 * Stores a cubic Bézier segment as two control points and an end point, with the start being
 * whatever point the previous element ended on. Flatten hands that start plus the three stored
 * points to GraphicUtil.FlattenCurve and wraps each resulting point in a LineToElement. Transform
 * rewrites the fields in place, while the matrix overload of FindBoundingHelper transforms copies
 * and leaves the fields alone.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// Curve to operator.
    /// </summary>
    internal class CurveToElement : APDFPathElement
    {
        /// <summary>
        /// X1,Y1 and X2,Y2 are the control points and X3,Y3 is the end point, as LastPoint and the
        /// operand order show.
        /// </summary>
        private float m_fX1;
        private float m_fY1;
        private float m_fX2;
        private float m_fY2;
        private float m_fX3;
        private float m_fY3;

        public CurveToElement(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3)
            : base(99) //c
        {
            this.m_fX1 = pX1;
            this.m_fY1 = pY1;
            this.m_fX2 = pX2;
            this.m_fY2 = pY2;
            this.m_fX3 = pX3;
            this.m_fY3 = pY3;
        }

        public override APDFPathElement Clone()
        {
            return new CurveToElement(m_fX1, m_fY1, m_fX2, m_fY2, m_fX3, m_fY3);
        }

        public float X1 { get { return m_fX1; } }

        public float Y1 { get { return m_fY1; } }
        public BBPointF FirstPoint { get { return new BBPointF(m_fX1, m_fY1); } } // first point the element names (PDFPath.GetLineSegments seeds from it)

        public float X2 { get { return m_fX2; } }

        public float Y2 { get { return m_fY2; } }

        public float X3 { get { return m_fX3; } }

        public float Y3 { get { return m_fY3; } }

        public BBPointF[] GetPoints()
        {
            return new BBPointF[] { new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
        }

        public override bool IsCurve { get { return true; } }

        public override BBPointF LastPoint { get { return new BBPointF(m_fX3, m_fY3); } }

        public override List<APDFPathElement> Flatten(
            BBPointF pFirstPoint,
            CurveToleranceQuality pQuality)
        {
            // pFirstPoint must be the previous element's LastPoint, because the curve itself
            // stores no start.
            List<BBPointF> oPoints = GraphicUtil.FlattenCurve(pFirstPoint, new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3), pQuality, false);
            List<APDFPathElement> oPathElems = new List<APDFPathElement>(1);

            // Every point FlattenCurve returns becomes one LineToElement, in the same order.
            foreach (BBPointF oPoint in oPoints)
            {
                oPathElems.Add(new LineToElement(oPoint));
            }

            return oPathElems;
        }

        public override void Transform(BBMatrix pMatrix)
        {
            BBPointF[] oPoints = new BBPointF[] { new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
            // All three points go through the matrix in one call and are written back, so the
            // element changes in place; Clone it first if the original coordinates are still
            // needed.
            pMatrix.TransformPoints(oPoints);

            m_fX1 = oPoints[0].X; m_fY1 = oPoints[0].Y;
            m_fX2 = oPoints[1].X; m_fY2 = oPoints[1].Y;
            m_fX3 = oPoints[2].X; m_fY3 = oPoints[2].Y;
        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            // Operands are formatted with PDFUtil.PDFNumtoStr in the order x1 y1 x2 y2 x3 y3.
            return new ParseCommandItem(Cmd, PDFUtil.PDFNumtoStr(m_fX1), PDFUtil.PDFNumtoStr(m_fY1), PDFUtil.PDFNumtoStr(m_fX2), PDFUtil.PDFNumtoStr(m_fY2), PDFUtil.PDFNumtoStr(m_fX3), PDFUtil.PDFNumtoStr(m_fY3));
        }

        /// <summary>
        /// Uses the control points, not the curve's extremes; the curve lies inside their hull, so
        /// the box can be loose. For start (0,0), controls (0,10) and (10,10), and end (10,0), the
        /// curve peaks at y 7.5 yet MaxY becomes 10. The start point is left to the previous
        /// element.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_fX1 < pMinX)
            {
                pMinX = m_fX1;
            }
            if (m_fY1 < pMinY)
            {
                pMinY = m_fY1;
            }
            if (m_fX1 > pMaxX)
            {
                pMaxX = m_fX1;
            }
            if (m_fY1 > pMaxY)
            {
                pMaxY = m_fY1;
            }

            if (m_fX2 < pMinX)
            {
                pMinX = m_fX2;
            }
            if (m_fY2 < pMinY)
            {
                pMinY = m_fY2;
            }
            if (m_fX2 > pMaxX)
            {
                pMaxX = m_fX2;
            }
            if (m_fY2 > pMaxY)
            {
                pMaxY = m_fY2;
            }

            if (m_fX3 < pMinX)
            {
                pMinX = m_fX3;
            }
            if (m_fY3 < pMinY)
            {
                pMinY = m_fY3;
            }
            if (m_fX3 > pMaxX)
            {
                pMaxX = m_fX3;
            }
            if (m_fY3 > pMaxY)
            {
                pMaxY = m_fY3;
            }
        }

        internal override void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            // Transforms a local array so the stored coordinates stay as they were.
            BBPointF[] oPoints = new BBPointF[] { new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
            pMatrix.TransformPoints(oPoints);

            foreach (BBPointF oPoint in oPoints)
            {
                if (oPoint.X < pMinX)
                {
                    pMinX = oPoint.X;
                }
                if (oPoint.Y < pMinY)
                {
                    pMinY = oPoint.Y;
                }
                if (oPoint.X > pMaxX)
                {
                    pMaxX = oPoint.X;
                }
                if (oPoint.Y > pMaxY)
                {
                    pMaxY = oPoint.Y;
                }
            }
        }

        public override string ToString()
        {
            // Uses default float formatting, not PDFNumtoStr, so this text can differ from the
            // written operands.
            return m_fX1 + " " + m_fY1 + " " + m_fX2 + " " + m_fY2 + " " + m_fX3 + " " + m_fY3 + " c";
        }
    }
}
