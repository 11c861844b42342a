using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace DradeZa.Measurement.Vector
{
    /// <summary>
    /// One grid cell. It lists every vector whose box touches the cell, so one vector can appear in
    /// several cells.
    /// </summary>
    internal class PDFVectorGridRegion
    {
        #region Private Fields

        private BBRectangleF m_rBBox;
        private List<PDFVector> m_oVectors;

        #endregion Private Fields

        #region Public Constructors

        public PDFVectorGridRegion(BBRectangleF pBBox)
        {
            m_rBBox = pBBox;
            m_oVectors = new List<PDFVector>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// the bound box containing the path.
        /// </summary>
        public BBRectangleF BBox
        {
            get { return m_rBBox; }
        }

        #endregion Public Properties

        #region Internal Methods

        internal void PushVector(PDFVector pVector)
        {
            // No duplicate check. Each call adds one entry.
            m_oVectors.Add(pVector);
        }

        /// <summary>
        /// Attempts to finds the best screen snap, within a constrained region, onto the current vector data.
        /// </summary>
        /// <param name="pPoint">The point on the page which is to be snapped.</param>
        /// <param name="pSnapAngle">Denotes some form of specific angle that the snapped point must conform to (such as perpendicular to selection)</param> 
        /// <param name="pSensitivity">The sensitivity of the snap.</param>
        /// <param name="pSnapPoint">The snapped point.</param>
        /// <param name="pEndPoint">Denotes whether the snapped point falls on an endpoint or a midpoint.</param>
        /// <param name="pVector">The vector that the point was found on.</param>
        /// <param name="pIsIntersection">Whether the snapped point is a midpoint or an endpoint on a vector.</param>
        /// <returns>true if a snap point was found; otherwise false.</returns>
        internal bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out PDFVector pVector, out bool pIsIntersection)
        {
            // The out values are overwritten on every candidate, so the winner is tracked
            // separately and copied back at the end.
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;   // assume end point unless intersection point used
            pVector = null;
            pIsIntersection = false;

            BBPointF snap = BBPointF.Empty;
            float bestScore = float.MaxValue;
            bool bEndPoint = false;
            PDFVector oBestVector = null;

            List<PDFVector> oIntersectedVectors = null;

            foreach (PDFVector oVector in m_oVectors)
            {
                float fDist;
                if (oVector.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out fDist))
                {
                    // Candidates are collected for intersection tests only when intersections are
                    // enabled and no angle constraint applies.
                    if (APreferences.Keg.SnapToIntersections && (pSnapAngle == PDFVectorDataSnapAngle.None))
                    {
                        if (oIntersectedVectors == null) oIntersectedVectors = new List<PDFVector>();
                        oIntersectedVectors.Add(oVector);
                    }

                    // Ties keep the earlier vector in insertion order.
                    if (fDist < bestScore)
                    {
                        bestScore = fDist;
                        snap = pSnapPoint;
                        bEndPoint = pEndPoint;
                        oBestVector = oVector;
                    }
                }
            }

            // only intersect if snap is nowhere near anything
            if (oIntersectedVectors != null)
            {
                float fBestIntersectionScore = float.MaxValue;
                float fIntersectionScore = float.MaxValue;
                BBPointF oIntersect = BBPointF.Empty;
                BBPointF? oIntersect1 = null;

                for (int i = 0; i < oIntersectedVectors.Count; i++)
                {
                    PDFVector oVectorA = oIntersectedVectors[i];

                    // Each candidate is first tested against itself, then against every later
                    // candidate, so each pair is tested once. Three candidates make six calls.
                    oVectorA.FindBestIntersection(pPoint, oVectorA, pSensitivity, ref oIntersect, ref fIntersectionScore);
                    if (fIntersectionScore < fBestIntersectionScore)
                    {
                        fBestIntersectionScore = fIntersectionScore;
                        oIntersect1 = oIntersect;
                    }

                    for (int j = i + 1; j < oIntersectedVectors.Count; j++)
                    {
                        PDFVector oVectorB = oIntersectedVectors[j];

                        oVectorA.FindBestIntersection(pPoint, oVectorB, pSensitivity, ref oIntersect, ref fIntersectionScore);
                        if (fIntersectionScore < fBestIntersectionScore)
                        {
                            fBestIntersectionScore = fIntersectionScore;
                            oIntersect1 = oIntersect;
                        }
                    }
                }

                // snap to best intersection?
                if (oIntersect1.HasValue && fBestIntersectionScore < pSensitivity)
                {
                    pSnapPoint = oIntersect1.Value;
                    pEndPoint = true;       // behaves as an endpoint meeting other midpoints
                    pIsIntersection = true;
                    pVector = null;
                    return true;
                }
            }

            if (oBestVector != null)
            {
                pSnapPoint = snap;
                pEndPoint = bEndPoint;
                pVector = oBestVector;
                return true;
            }

            return false;
        }

        internal int GetShapeCount()
        {
            return m_oVectors.Count;
        }
        #endregion Internal Methods
    }
}
