/*
 * Wraps one page path as a snapping target. Each constructor transforms the path by the CTM and,
 * if one is given, by the annotation matrix, then caches its bounds. The cached bounds place the
 * vector in grid cells and give a cheap reject test before the path's own snap runs. Paths over
 * the command limit take no part in snapping or intersection search.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;

namespace DradeZa.Measurement.Vector
{
    //a vector represents a path in the PDF that will be snapped with
    public class PDFVector
    {
        #region variables
        //constants
        const Int32 MAXIMUM_PROCESSING_LIMIT = 1000;

        private PDFPath m_oPath;

        //local variables
        private BBRectangleF m_rBBox;
        #endregion

        internal PDFVector(PDFPath pPath, BBMatrix pCTM)
        {
            m_oPath = pPath;
            m_oPath.Transform(pCTM);
            SetBBox();
        }

        internal PDFVector(PDFPath pPath, BBMatrix pCTM, BBMatrix pAAMatrix)
        {
            m_oPath = pPath;
            // The CTM is applied before the annotation matrix, so the bounds and every later snap
            // are in the final space.
            m_oPath.Transform(pCTM);
            if (pAAMatrix != null)
            {
                m_oPath.Transform(pAAMatrix);
            }
            SetBBox();
        }

        /// <summary>
        /// The bounds are read after the transform. A zero-width or zero-height box is inflated by
        /// 0.01, so a vertical line from (10,0) to (10,50) still has area for the grid and hit
        /// tests.
        /// </summary>
        private void SetBBox()
        {
            m_rBBox = m_oPath.GetBounds();

            #region inflate
            //make sure the bbox has some thickness so we can find intersecting windows in the pdfvectordata
            //vertical lines are inflated horizontally
            if (m_rBBox.Width == 0)
                m_rBBox.Inflate(0.01F, 0);
            //horizontal lines are inflated vertically
            if (m_rBBox.Height == 0)
                m_rBBox.Inflate(0, 0.01F);
            #endregion
        }

        public BBRectangleF BBox
        {
            get { return m_rBBox; }
        }

        internal void FindBestIntersection(BBPointF pPoint, PDFVector pVector, Single pSensivity, ref BBPointF pIntersection, ref Single pDistance)
        {
            // Only this vector's command count is checked against the limit. pVector's path is
            // passed as it is, and the ref outputs keep the best result across repeated calls.
            if (m_oPath.CommandCount <= MAXIMUM_PROCESSING_LIMIT)
            {
                m_oPath.FindBestIntersection(pPoint, pVector.m_oPath, pSensivity, ref pIntersection, ref pDistance);
            }
        }

        internal bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, Single pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out Single pDistance)
        {
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;
            pDistance = Single.MaxValue;

            BBRectangleF oBounds = m_rBBox;
            // The bounds are grown by the sensitivity, so a point up to pSensitivity outside the
            // path's box still reaches the exact path test.
            oBounds.Inflate(pSensitivity, pSensitivity);
            if (oBounds.Contains(pPoint))
            {
                if (m_oPath.CommandCount <= MAXIMUM_PROCESSING_LIMIT)
                {
                    if (m_oPath.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out pDistance))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
