using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// Represents an APDFPathElement that defines a line (or list of lines) to connect the previous point of the path to the specified point.
    /// </summary>
    internal class LineToElement : APDFPathElement
    {
        /// <summary>
        /// End point of the line; the start is the previous element's last point.
        /// </summary>
        private float m_fX;
        private float m_fY;

        /// <summary>
        /// Constructs the APDFPathElement with specified parameters.
        /// </summary>
        public LineToElement(float pX, float pY) : base ((int)BDefines.Paths.LineTo)
        {
            m_fX = pX;
            m_fY = pY;
        }

        /// <summary>
        /// Constructs the APDFPathElement with specified parameters.
        /// </summary>
        public LineToElement(BBPointF pPoint) : base ((int)BDefines.Paths.LineTo)
        {
            m_fX = pPoint.X;
            m_fY = pPoint.Y;
        }

        /// <summary>
        /// Creates a copy of this LineToElement.
        /// </summary> 
        public override APDFPathElement Clone()
        {
            return new LineToElement(m_fX, m_fY);
        }

        public float X { get { return m_fX; } }
        public float Y { get { return m_fY; } }
        public BBPointF Point { get { return new BBPointF (m_fX, m_fY); } }

        #region APDFPathElement Members

        public override bool IsCurve
        { get { return false; } }

        public override BBPointF LastPoint
        { get { return new BBPointF (m_fX, m_fY); } }

        /// <summary>
        /// simply returns a list of just this one element, as the element is already a LineToElement and no conversion is needed.
        /// </summary>
        public override List<APDFPathElement> Flatten(BBPointF pFirstPoint, CurveToleranceQuality pQuality)
        {
            // Returns this same instance rather than a copy, so changes to the flattened list's
            // element also change this one.
            return new List<APDFPathElement>(1){this};
        }

        /// <summary>
        /// Transforms the points in this element using the specified matrix
        /// </summary>
        public override void Transform(BBMatrix pMatrix)
        {
            // Replaces the stored point in place with its transformed value.
            BBPointF pt = pMatrix.TransformPoint(new BBPointF(m_fX, m_fY));
            m_fX = pt.X;
            m_fY = pt.Y;
        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            return new ParseCommandItem((int)BDefines.Paths.LineTo,
                new string[] {PDFUtil.PDFNumtoStr(m_fX), PDFUtil.PDFNumtoStr(m_fY)});
        }
        #endregion

		/// <summary>
		/// Widens the running bounds so they include this single end point.
		/// </summary>
		internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_fX < pMinX)
                pMinX = m_fX;
            if (m_fY < pMinY)
                pMinY = m_fY;
            if (m_fX > pMaxX)
                pMaxX = m_fX;
            if (m_fY > pMaxY)
                pMaxY = m_fY;
        }

        /// <summary>
        /// Transforms a copy of the point and widens the bounds with it; the stored point is not
        /// changed.
        /// </summary>
        internal override void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            BBPointF pt = pMatrix.TransformPoint(new BBPointF(m_fX, m_fY));
            if (pt.X < pMinX)
                pMinX = pt.X;
            if (pt.Y < pMinY)
                pMinY = pt.Y;
            if (pt.X > pMaxX)
                pMaxX = pt.X;
            if (pt.Y > pMaxY)
                pMaxY = pt.Y;
        }

        public override string ToString()
        {
            // Default float formatting is used here, unlike CreateParseCommandItem, which goes
            // through PDFNumtoStr.
            return m_fX + " " + m_fY + " l";
        }
    }
}
