using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Fonts.TextData
{
    public class PDFTextSelectionMetric
    {
        // Private Fields 
        private BBPointF m_oStartPoint;
        private BBPointF m_oEndPoint;
        private float m_fAscent;
        private float m_fDescent;
        private float m_fRotation;

        /// <summary>
        /// A collection of points representing a line at the baseline of the text.
        /// </summary>
        /// <param name="pStartPoint"></param>
        /// <param name="pEndPoint"></param>
        public PDFTextSelectionMetric(BBPointF pStartPoint, BBPointF pEndPoint, float pAscent, float pDescent, float pRotation)
        {
            m_oStartPoint = pStartPoint;
            m_oEndPoint = pEndPoint;
            m_fAscent = pAscent;
            m_fDescent = pDescent;
            m_fRotation = pRotation;
        }

        /// <summary>
        /// Gets the start point of the base line.
        /// </summary>
        public BBPointF StartPoint
        {
            get { return m_oStartPoint; }
        }
        /// <summary>
        /// Gets the end point of the base line.
        /// </summary>
        public BBPointF EndPoint
        {
            get { return m_oEndPoint; }
        }

        /// <summary>
        /// Gets the font ascent for the base line.
        /// </summary>
        public float Ascent
        {
            get { return m_fAscent; }
        }

        /// <summary>
        /// Gets the font descent for the base line.
        /// </summary>
        public float Descent
        {
            get { return m_fDescent; }
        }

        /// <summary>
        /// Creates a graphics path from the given points
        /// </summary>
        /// <returns></returns>
        public IPDFGraphicsPath GetPath()
        {
            // The corners are ordered start-bottom, end-bottom, end-top, start-top so the closed
            // figure traces the outline without crossing itself. The sign of the offset flips with
            // the end the normal is taken from, so both ends go to the same side of the line.
            BBPointF[] points = new BBPointF[]
            {
                m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fDescent),
                m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fDescent),
                m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fAscent),
                m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fAscent)
            };

            IPDFGraphicsPath graphicsPath = PDFFactory.Worker.GetActiveGraphicsFactory().CreateGraphicsPath();
            graphicsPath.AddLines(points);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        /// <summary>
        /// Adds the current selection metric to the giveen graphics path.
        /// </summary>
        /// <returns></returns>
        public void UpdateSelection(IPDFGraphicsPath pGrapahicsPath )
        {
            // If the metric is not rotated create a rectangle for perf reasons.
            if (BBMath.Equals(m_fRotation, 0.0f))
            {
                //calculate corners using just a few trig functions, and adding/subtractiong of points.
                BBPointF p1 = m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fDescent);
                BBPointF p3 = m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fAscent);

                // Only opposite corners are passed, so the rectangle depends on the baseline being
                // level when the rotation is zero.
                BBRectangleF rect = PDFRectangle.GetRectangle(p1, p3);

                pGrapahicsPath.AddRectangle(rect);
            }
            else
            {
                // The temporary path is disposed once its figure has been copied into the target
                // path.
                using (IPDFGraphicsPath polyPath = GetPath())
                {
                    // The shape is added as a separate figure rather than joined to the previous
                    // one.
                    pGrapahicsPath.AddPath(polyPath, false);
                }
            }
        }

        /// <summary>
        /// Checks this selection metric for containment of the point.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        public bool Contains(BBPointF pPoint)
        {
            // If the metric is not rotated create a rectangle for perf reasons.
            if (BBMath.IsZero(m_fRotation))
            {
                BBPointF p1 = m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fDescent);
                BBPointF p3 = m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fAscent);

                BBRectangleF rect = PDFRectangle.GetRectangle(p1, p3);

                return rect.Contains(pPoint);
            }
            // Rotated runs are tested against the four-point outline, because their bounding
            // rectangle would also accept points outside the run.
            using (IPDFGraphicsPath polyPath = GetPath())
            {
                return polyPath.IsVisible(pPoint);
            }
        }

        /// <summary>
        /// Without rotation, two opposite corners give the box directly. Otherwise the box must
        /// enclose all four corners of the slanted outline.
        /// </summary>
        public BBRectangleF Bounds
        {
            get
            {
                // If the metric is not rotated create a rectangle for perf reasons.
                if (BBMath.IsZero(m_fRotation))
                {
                    BBPointF p1 = m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fDescent);
                    BBPointF p3 = m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fAscent);
                    return PDFRectangle.GetRectangle(p1, p3);
                }
                else
                {
                    return GraphicUtil.FindBoundingBoxPoints(new BBPointF[]
                    {
                        m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fDescent),
                        m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fDescent),
                        m_oEndPoint.GetNormalFromLine(m_oStartPoint, m_fAscent),
                        m_oStartPoint.GetNormalFromLine(m_oEndPoint, -m_fAscent)
                    });
                }
            }
        }

        /// <summary>
        /// Returns true when the baseline is not aligned with the page's horizontal after rotation,
        /// so a plain rectangle cannot cover the run and four corner points are needed.
        /// </summary>
        public bool DoQuadPoints(Page pTargetPage)
        {
            BBPointF p1 = StartPoint;
            BBPointF p2 = EndPoint;
            // Rotate is reduced modulo 360, so 450 is treated as 90. A negative value such as -90
            // leaves -90, matches neither case and falls through to the Y test.
            switch (pTargetPage.Rotate % 360)
            {
                case 90:
                case 270:
                    // On a page turned a quarter, an upright run has a vertical baseline, so only
                    // a change in X marks it as slanted.
                    return !BBMath.Equals(p1.X, p2.X);
            }

            // At 0 or 180 degrees, the baseline is level only when both ends share the same Y.
            return !BBMath.Equals(p1.Y, p2.Y);
        }
    }
}
