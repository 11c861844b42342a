using System;
using Mirilix.Core.Graphics;

namespace DradeZa.Util
{
    /// <summary>
    /// Builds an elliptical arc as a run of cubic Beziers. Angles are in degrees, measured
    /// counterclockwise from the positive x axis (as GraphicUtil.AngleCircle gives them), and the
    /// arc sweeps counterclockwise from the start angle to the end angle; an end angle below the
    /// start wraps once around (350 to 10 is a 20 degree sweep).
    /// </summary>
    public class ArcBuilder
    {
        /// <summary>Receives the first point of the arc.</summary>
        public delegate void MoveHandler(BBPointF p1);

        /// <summary>Receives one Bezier piece: two control points and its end point.</summary>
        public delegate void CurveHandler(BBPointF p2, BBPointF p3, BBPointF p4);

        private readonly BBPointF m_oCenter;
        private readonly float m_fRadiusX;
        private readonly float m_fRadiusY;
        private readonly double m_dStart;
        private readonly double m_dSweep;

        public ArcBuilder(BBPointF pCenter, float pRadiusX, float pRadiusY, float pAngle1, float pAngle2)
        {
            m_oCenter = pCenter;
            m_fRadiusX = pRadiusX;
            m_fRadiusY = pRadiusY;
            m_dStart = pAngle1 * Math.PI / 180.0;
            double sweep = (pAngle2 - pAngle1) % 360.0;
            if (sweep < 0)
            {
                sweep += 360.0;
            }
            m_dSweep = sweep * Math.PI / 180.0;
        }

        /// <summary>The point of the arc at the start angle.</summary>
        public BBPointF Start => PointAt(m_dStart);

        /// <summary>The point of the arc at the end angle.</summary>
        public BBPointF End => PointAt(m_dStart + m_dSweep);

        /// <summary>
        /// Calls pMove once with the start point, then pCurve for each piece of at most 90
        /// degrees, each piece starting where the previous one ended.
        /// </summary>
        public void BuildPath(MoveHandler pMove, CurveHandler pCurve)
        {
            pMove?.Invoke(Start);
            if (m_dSweep <= 0)
            {
                return;
            }

            int pieces = (int)Math.Ceiling(m_dSweep / (Math.PI / 2) - 1e-9);
            double step = m_dSweep / pieces;
            // Handle length of a cubic approximating a circular arc of angle step.
            double k = 4.0 / 3.0 * Math.Tan(step / 4.0);
            for (int i = 0; i < pieces; i++)
            {
                double a0 = m_dStart + step * i;
                double a1 = a0 + step;
                BBPointF p0 = PointAt(a0);
                BBPointF p3 = PointAt(a1);
                var c1 = new BBPointF((float)(p0.X - k * m_fRadiusX * Math.Sin(a0)), (float)(p0.Y + k * m_fRadiusY * Math.Cos(a0)));
                var c2 = new BBPointF((float)(p3.X + k * m_fRadiusX * Math.Sin(a1)), (float)(p3.Y - k * m_fRadiusY * Math.Cos(a1)));
                pCurve?.Invoke(c1, c2, p3);
            }
        }

        private BBPointF PointAt(double pAngle)
        {
            return new BBPointF((float)(m_oCenter.X + m_fRadiusX * Math.Cos(pAngle)), (float)(m_oCenter.Y + m_fRadiusY * Math.Sin(pAngle)));
        }
    }
}
