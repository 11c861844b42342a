/*
 * Stores a 'v' Bézier segment, whose first control point is the current point and so is not kept;
 * only the second control point and the end point live in fields. Wherever the full curve is
 * needed, as in Flatten or GetPoints, the caller's start point fills in as both the curve start
 * and the first control point. Transform and the bounding helpers therefore touch only the two
 * stored points.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// Curve to operator and first control point is first point.
    /// </summary>
    internal class CurveToVElement : APDFPathElement
    {
        /// <summary>
        /// X2,Y2 is the second control point and X3,Y3 is the end point.
        /// </summary>
        private float m_fX2;
        private float m_fY2;
        private float m_fX3;
        private float m_fY3;

        public CurveToVElement(float pX2, float pY2, float pX3, float pY3)
            : base(118) //v
        {
            this.m_fX2 = pX2;
            this.m_fY2 = pY2;
            this.m_fX3 = pX3;
            this.m_fY3 = pY3;
        }

        public override APDFPathElement Clone()
        {
            return new CurveToVElement(m_fX2, m_fY2, m_fX3, m_fY3);
        }

        public float X2 { get { return m_fX2; } }

        public float Y2 { get { return m_fY2; } }

        public float X3 { get { return m_fX3; } }

        public float Y3 { get { return m_fY3; } }

        /// <summary>
        /// pFirst must be the previous element's LastPoint; it becomes the first of the three
        /// points.
        /// </summary>
        public BBPointF[] GetPoints(BBPointF pFirst)
        {
            return new BBPointF[] { pFirst, new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
        }

        public override bool IsCurve { get { return true; } }

        /// <summary>
        /// The next element starts from this end point.
        /// </summary>
        public override BBPointF LastPoint { get { return new BBPointF(m_fX3, m_fY3); } }

        public override List<APDFPathElement> Flatten(
            BBPointF pFirstPoint,
            CurveToleranceQuality pQuality)
        {
            // The start is passed twice, as start and as first control point, which is what makes
            // this a 'v' curve.
            List<BBPointF> oPoints = GraphicUtil.FlattenCurve(pFirstPoint, pFirstPoint, new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3), pQuality, false);
            List<APDFPathElement> oPathElems = new List<APDFPathElement>(1);

            foreach (BBPointF oPoint in oPoints)
            {
                oPathElems.Add(new LineToElement(oPoint));
            }

            return oPathElems;
        }

        public override void Transform(BBMatrix pMatrix)
        {
            // Only the two stored points move; the implicit first control point follows whatever
            // transform the previous element got.
            BBPointF[] oPoints = new BBPointF[] { new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
            pMatrix.TransformPoints(oPoints);

            m_fX2 = oPoints[0].X; m_fY2 = oPoints[0].Y;
            m_fX3 = oPoints[1].X; m_fY3 = oPoints[1].Y;
        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            // There are four operands, x2 y2 x3 y3, because the first control point is implied.
            return new ParseCommandItem(Cmd, PDFUtil.PDFNumtoStr(m_fX2), PDFUtil.PDFNumtoStr(m_fY2), PDFUtil.PDFNumtoStr(m_fX3), PDFUtil.PDFNumtoStr(m_fY3));
        }

        /// <summary>
        /// The implicit first control point equals the previous end point, which the previous
        /// element already added, so only the two stored points are checked here.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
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
            // Transforms copies only, so the fields are unchanged.
            BBPointF[] oPoints = new BBPointF[] { new BBPointF(m_fX2, m_fY2), new BBPointF(m_fX3, m_fY3) };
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
            // Also uses default float formatting, so the text is not necessarily the PDFNumtoStr
            // text.
            return m_fX2 + " " + m_fY2 + " " + m_fX3 + " " + m_fY3 + " v";
        }
    }
}
