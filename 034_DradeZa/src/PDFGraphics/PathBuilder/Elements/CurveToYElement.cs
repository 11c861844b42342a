using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// An APDFPathElement that defines a bezier curve whose with first control point (X1,Y1), initial point is pInit,
    ///	and the intial point plus the second control point as the same.  This is the curve-to-y operator.
    /// </summary>
    /// 
    internal class CurveToYElement : APDFPathElement
    {
        private float m_fX1;
        private float m_fY1;
        private float m_fX3;
        private float m_fY3;

        /// <summary>
        /// Stores the first control point and the end point; the start point comes from the
        /// previous element in the path.
        /// </summary>
        public CurveToYElement(float pX1, float pY1, float pX3, float pY3) : base ((int)BDefines.Paths.CurveY)
        {
            m_fX1 = pX1;
            m_fY1 = pY1;
            m_fX3 = pX3;
            m_fY3 = pY3;
        }

        /// <summary>
        /// Creates a copy of this CurveToYElement.
        /// </summary> 
        public override APDFPathElement Clone()
        {
            return new CurveToYElement(m_fX1, m_fY1, m_fX3, m_fY3);
        }

        public float X1 { get { return m_fX1; } }
        public float Y1 { get { return m_fY1; } }
        public BBPointF FirstPoint { get { return new BBPointF(m_fX1, m_fY1); } } // first point the element names (PDFPath.GetLineSegments seeds from it)
        public float X3 { get { return m_fX3; } }
        public float Y3 { get { return m_fY3; } }

        /// <summary>
        /// Returns the three points for the this curve with the initial point being (0,0).
        /// PointF[1] and PointF[2] are both (X3, Y3) since there is no second control point.
        /// </summary>
        public BBPointF[] GetPoints()
        { return new BBPointF[] { new BBPointF (m_fX1, m_fY1), new BBPointF (m_fX3, m_fY3), new BBPointF (m_fX3, m_fY3)}; }


        #region APDFPathElement Members

        public override bool IsCurve
        { get { return true; } }

        public override BBPointF LastPoint
        { get { return new BBPointF (m_fX3, m_fY3); } }

        /// <summary>
        /// Takes the specified initial point and control points to generate a list of PathElements of LineToElements 
        /// to approximate a Curve. Only curve elements are converted into line elements, all other elements are returned unchanged.
        /// </summary>
        public override List<APDFPathElement> Flatten(BBPointF pFirstPoint, CurveToleranceQuality pQuality)
        {
            // The end point is passed as both the second control point and the end, matching the
            // curve-to-y form where the second control point coincides with the end point.
            List<BBPointF> pts = GraphicUtil.FlattenCurve(pFirstPoint, new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX3, m_fY3),
                new BBPointF(m_fX3, m_fY3), pQuality, false);

            // Each flattened point becomes one LineToElement; the capacity of one is only a
            // starting size and the list grows as needed.
            List<APDFPathElement> retElem = new List<APDFPathElement>(1);
            foreach(BBPointF pt in pts)
            {
                retElem.Add(new LineToElement(pt));
            }                
            return retElem;
        }


        /// <summary>
        /// Transforms the points in this element using the specified matrix
        /// </summary>
        /// <param name="pMatrix"></param>
        public override void Transform(BBMatrix pMatrix)
        {
            // Only the first control point and the end point are stored, so only these two are
            // transformed; the start point belongs to the previous element.
            BBPointF[] pts = { new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX3, m_fY3) };
            pMatrix.TransformPoints(pts);
            m_fX1 = pts[0].X;
            m_fY1 = pts[0].Y;
            m_fX3 = pts[1].X;
            m_fY3 = pts[1].Y;
        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            return new ParseCommandItem((int)BDefines.Paths.CurveY,
                new string[] {PDFUtil.PDFNumtoStr(m_fX1), PDFUtil.PDFNumtoStr(m_fY1), PDFUtil.PDFNumtoStr(m_fX3), PDFUtil.PDFNumtoStr(m_fY3)});
        }
        #endregion

        /// <summary>
        /// Grows the running bounds by the control point and the end point, so the box holds the
        /// control polygon and may be wider than the drawn curve.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_fX1 < pMinX)
                pMinX = m_fX1;
            if (m_fY1 < pMinY)
                pMinY = m_fY1;
            if (m_fX1 > pMaxX)
                pMaxX = m_fX1;
            if (m_fY1 > pMaxY)
                pMaxY = m_fY1;
            if (m_fX3 < pMinX)
                pMinX = m_fX3;
            if (m_fY3 < pMinY)
                pMinY = m_fY3;
            if (m_fX3 > pMaxX)
                pMaxX = m_fX3;
            if (m_fY3 > pMaxY)
                pMaxY = m_fY3;
        }

        /// <summary>
        /// Same as the untransformed version, but the two stored points are mapped through the
        /// matrix first, leaving the fields unchanged.
        /// </summary>
        internal override void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            BBPointF[] pts = { new BBPointF(m_fX1, m_fY1), new BBPointF(m_fX3, m_fY3) };
            pMatrix.TransformPoints(pts);

            foreach (BBPointF pt in pts)
            {
                if (pt.X < pMinX)
                    pMinX = pt.X;
                if (pt.Y < pMinY)
                    pMinY = pt.Y;
                if (pt.X > pMaxX)
                    pMaxX = pt.X;
                if (pt.Y > pMaxY)
                    pMaxY = pt.Y;
            }
        }

        public override string ToString()
        {
            // Emits the operands in the order x1 y1 x3 y3 followed by the y operator, using
            // default float formatting rather than PDFNumtoStr.
            return m_fX1 + " " + m_fY1 + " " + m_fX3 + " " + m_fY3 + " y";
        }

    }
}
