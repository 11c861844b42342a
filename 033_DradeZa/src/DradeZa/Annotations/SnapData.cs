using System;
using System.Collections.Generic;
using DradeZa;
using System.Drawing;
using DradeZa.Util;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Class to check if the point picked on a Page is within range of points of its annotations
    /// </summary>
    public class SnapData
    {
        /// <summary>
        /// The numeric values are fixed at 0 and 1, so reordering or inserting members changes the
        /// meaning of any stored integer value.
        /// </summary>
        public enum SnapTypeEnum : int
        {
            Markup = 0,
            Form = 1,
        }

        Page m_Page;
        public SnapData(Page pPage)
        {
            this.m_Page = pPage;
        }

        /// <summary>
        /// Method to try to snap to points and lines of annotation on the page
        /// </summary>
        /// <param name="pPoint">Point to snap</param>
        /// <param name="pScale">Scale at which the snap will be checked</param>
        /// <param name="pSnapPoint">Point to which the input point was snapped. Remains PointF.Empty if no snap found</param>
        /// <param name="pSnapAssists">Fixed point(s) last snapped to for constrained drawing. Remains null if no snap was found</param>
        /// <returns>True if a valid snap was found or false if none was found</returns>
        public bool TrySnap(SnapData.SnapTypeEnum pSnapType, DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle, List<PolyPointItem> pExtraPoints, PointF pPoint, PointF pGridPoint, float pScale,
            out PointF pSnapPoint, out List<PointF> pSnapAssists)
        {
            pSnapPoint = PointF.Empty;
            pSnapAssists = null;
            // The sensitivity is divided by the scale so the snap reach stays the same on screen:
            // a sensitivity of 10 at scale 2 gives 5 page units.
            float m_SnapDistance = PreferenceKeg.SnapSensitivity / pScale;
            PointF m_XSnapPoint = PointF.Empty;
            // MaxValue means no candidate has been found yet; any in-range difference replaces it.
            float m_XSnapDiff = float.MaxValue;
            PointF m_YSnapPoint = PointF.Empty;
            float m_YSnapDiff = float.MaxValue;

            // Look at extra points first
            if (pExtraPoints != null)
            {
                PointF tmpPoint;
                float tmpDiff;
                foreach (PolyPointItem tmpPPI in pExtraPoints)
                {
                    // Only points without bezier control handles act as snap targets; curved
                    // vertices are skipped.
                    if (!tmpPPI.HasControlPointNext && !tmpPPI.HasControlPointPrev)
                    {
                        tmpPoint = tmpPPI.Point;
                        tmpDiff = Math.Abs(tmpPoint.X - pPoint.X);
                        // X and Y are tracked separately, so the X match and the Y match may come
                        // from different points.
                        if (tmpDiff <= m_SnapDistance && tmpDiff < m_XSnapDiff)
                        {
                            m_XSnapPoint = tmpPoint;
                            m_XSnapDiff = tmpDiff;
                        }
                        tmpDiff = Math.Abs(tmpPoint.Y - pPoint.Y);
                        if (tmpDiff <= m_SnapDistance && tmpDiff < m_YSnapDiff)
                        {
                            m_YSnapPoint = tmpPoint;
                            m_YSnapDiff = tmpDiff;
                        }
                    }
                }
            }

            // Search through all annotations for a nearby snap location
            foreach (Annotation tmpAnn in m_Page.AnnotationsWithRemote)
            {
                // Only markups (and not child markups) or form fields, depending on the snap type
                bool tmpOK = false;
                switch (pSnapType)
                {
                    case SnapTypeEnum.Markup:
                        AnnotationMarkup tmpAM = tmpAnn as AnnotationMarkup;
                        // Children inside a group are left out; the group is snapped through its
                        // parent instead.
                        tmpOK = tmpAM != null && !tmpAM.IsGroupedChild;
                        break;
                    case SnapTypeEnum.Form:
                        AnnotationWidget tmpAW = tmpAnn as AnnotationWidget;
                        tmpOK = tmpAW != null;
                        break;
                }

                if (tmpOK && !tmpAnn.Hidden)
                {
                    bool tmpGroup = false;
                    ControlPoint.TypeEnum tmpType = ControlPoint.TypeEnum.Normal;
                    // A grouped parent offers its Scale balls on the group outline rather than its
                    // own Normal balls.
                    if (tmpAnn.IsGroupedParent)
                    {
                        tmpGroup = true;
                        tmpType = ControlPoint.TypeEnum.Scale;
                    }

                    // Go through each control point on this markup
                    foreach (ControlPoint tmpCP in tmpAnn.ControlPoints)
                    {
                        // Only look at control points of the matching type which is what snaps
                        if (tmpCP.BallType == tmpType && tmpCP.Group == tmpGroup)
                        {
                            PointF tmpPt = tmpCP.PointF;

                            float tmpDiff = Math.Abs(tmpPt.X - pPoint.X);
                            // A strict less-than means that on a tie the earlier candidate is
                            // kept, so extra points win over annotation points at equal distance.
                            if (tmpDiff <= m_SnapDistance && tmpDiff < m_XSnapDiff)
                            {
                                m_XSnapPoint = tmpPt;
                                m_XSnapDiff = tmpDiff;
                            }
                            tmpDiff = Math.Abs(tmpPt.Y - pPoint.Y);
                            if (tmpDiff <= m_SnapDistance && tmpDiff < m_YSnapDiff)
                            {
                                m_YSnapPoint = tmpPt;
                                m_YSnapDiff = tmpDiff;
                            }
                        }
                    }
                }
            }

            // Both diffs stay at MaxValue when nothing is in range, so these tests also mean that
            // a snap was found.
            if (m_XSnapDiff <= m_SnapDistance)
            {
                if (m_YSnapDiff <= m_SnapDistance)
                {
                    // Snap to both
                    // We need a "corner snap" so create one projecting from the X snap point to the Y
                    pSnapPoint = new PointF(m_XSnapPoint.X, m_YSnapPoint.Y);

                    PointF tmpXPt = SnapPointToAngle(pSnapAngle, pPoint, pSnapPoint, m_XSnapPoint, true);
                    PointF tmpYPt = SnapPointToAngle(pSnapAngle, pPoint, pSnapPoint, m_YSnapPoint, false);

                    // When both angle projections land on the same point, both assists are
                    // reported so that guide lines to each source point can be drawn.
                    if (GraphicUtil.ComparePoints(tmpXPt, tmpYPt))
                    {
                        // Prevent snap point overlap
                        pSnapPoint = tmpXPt;
                        pSnapAssists = new List<PointF>() { m_XSnapPoint, m_YSnapPoint};
                    }
                    else
                    {
                        // See which pt is closer for nicer snap look
                        float tmpXDist = GraphicUtil.LineLength(pSnapPoint, tmpXPt);
                        float tmpYDist = GraphicUtil.LineLength(pSnapPoint, tmpYPt);

                        if (tmpXDist < tmpYDist)
                        {
                            pSnapPoint = tmpXPt;
                            pSnapAssists = new List<PointF> { m_XSnapPoint };
                        }
                        else
                        {
                            pSnapPoint = tmpYPt;
                            pSnapAssists = new List<PointF> { m_YSnapPoint };
                        }
                    }
                    return true;
                }
                else
                {
                    // Just in X
                    pSnapPoint = SnapPointToAngle(pSnapAngle, pPoint, new PointF(m_XSnapPoint.X, pGridPoint.Y), m_XSnapPoint, true);
                    pSnapAssists = new List<PointF>() { m_XSnapPoint };

                    return true;
                }
            }
            else if (m_YSnapDiff <= m_SnapDistance)
            {
                // Just in Y
                pSnapPoint = SnapPointToAngle(pSnapAngle, pPoint, new PointF(pGridPoint.X, m_YSnapPoint.Y), m_YSnapPoint, false);
                pSnapAssists = new List<PointF>() { m_YSnapPoint };

                return true;
            }
            return false;
        }

        /// <summary>
        /// Projects along the snap angle drawn through pPoint onto the vertical line through
        /// pSnapPoint when pVertical is true, and onto the horizontal line otherwise. Falls back to
        /// pGridPoint when there is no snap angle or the lines do not cross, for example when they
        /// are parallel.
        /// </summary>
        private PointF SnapPointToAngle(DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle, PointF pPoint, PointF pGridPoint, PointF pSnapPoint, bool pVertical)
        {
            if (pSnapAngle == DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.None)
            {
                return pGridPoint;
            }

            // The offset of 10 only gives the line a direction; the crossing does not depend on
            // its length.
            PointF tmpLine = pVertical ? new PointF(pSnapPoint.X, pSnapPoint.Y + 10) : new PointF(pSnapPoint.X + 10, pSnapPoint.Y);
            PointF tmpAngle = PointF.Empty;

            // Compute the line of the snap angle (make sure be in the direction from the "thru point")
            switch (pSnapAngle)
            {
                case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree90:
                    tmpAngle = new PointF(pPoint.X, pPoint.Y + 10);
                    break;
                case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45:
                    tmpAngle = new PointF(pPoint.X + 10, pPoint.Y + 10);
                    break;
                case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45:
                    tmpAngle = new PointF(pPoint.X - 10, pPoint.Y + 10);
                    break;
                // Degree0 and any unknown value both use a horizontal line through pPoint.
                case DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree0:
                default:
                    tmpAngle = new PointF(pPoint.X + 10, pPoint.Y);
                    break;
            }

            PointF tmpPt;
            // Snap where the vertical/horiz line cross the point to the snap angle
            if (GraphicUtil.LinesCross(pPoint, tmpAngle, pSnapPoint, tmpLine, false, out tmpPt))
            {
                return tmpPt;
            }

            return pGridPoint;
        }
    }
}
