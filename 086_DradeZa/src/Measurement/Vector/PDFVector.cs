using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes.Extended;
using System;

namespace DradeZa.Measurement.Vector
{
    /// <summary>
    /// A path moved into page space, with a cached bounding box used to reject snap candidates
    /// quickly.
    /// </summary>
    public class PDFVector
    {
        #region Constants

        /* Public */
        #region Public Fields

        /// <summary>
        ///     The maximum number of path elements that are allowed to be pushed as intersection detection testing.
        ///     Used to prevent long load times with paths with an enormous amount of lines.
        /// </summary>
        private const int MAXIMUM_PROCESSING_LIMIT = 1000;

        #endregion Public Fields

        #endregion Constants

        #region Private Fields

        private PDFPath m_oPath;
        private BBRectangleF m_rBBox;

        #endregion Private Fields

        #region Internal Constructors

        internal PDFVector(PDFPath pPath, BBMatrix pCTM)
        {
            m_oPath = pPath;

            m_oPath.Transform(pCTM);

            SetBBox();
        }

        internal PDFVector(PDFPath pPath, BBMatrix pCTM, BBMatrix pAAMatrix)
        {
            // The CTM is applied first, then the annotation matrix, and the bounds are taken after
            // both. This puts BBox in the same space as the snap points.
            m_oPath = pPath;

            m_oPath.Transform(pCTM);
            if (pAAMatrix != null)
            {
                m_oPath.Transform(pAAMatrix);
            }
            SetBBox();
        }

        #endregion Internal Constructors

        #region Private Methods

        private void SetBBox()
        {
            m_rBBox = m_oPath.GetBounds();

            // A perfectly horizontal or vertical line has a flat box. Widening it slightly keeps
            // containment and grid tests working for such lines.
            if (m_rBBox.Width == 0)
                m_rBBox.Inflate(0.01f, 0);

            if (m_rBBox.Height == 0)
                m_rBBox.Inflate(0, 0.01f);
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        ///     Gets the bound box containing the path.
        /// </summary>
        public BBRectangleF BBox
        {
            get { return m_rBBox; }
        }

        #endregion Public Properties

        #region Methods

        /* Internal */
        #region Internal Methods

        internal void FindBestIntersection(BBPointF pPoint, PDFVector pVector, float pSensivity, ref BBPointF pIntersection, ref float pDistance)
        {
            // This test uses "<", while TrySnapPoint rejects only above the limit. A path of
            // exactly 1000 commands can be snapped to but is never tested for intersections. When
            // skipped, the ref values are left untouched.
            if (m_oPath.CommandCount < MAXIMUM_PROCESSING_LIMIT)
            {
                m_oPath.FindBestIntersection(pPoint, pVector.m_oPath, pSensivity, ref pIntersection, ref pDistance);
            }
        }

        /// <summary>
        ///     Attempts to finds the best screen snap onto the current path.
        /// </summary>
        /// <returns>true if a snap point was found; otherwise false.</returns>
        internal bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out float pDistance)
        {
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;   // assume end point unless intersection point used
            pDistance = float.MaxValue;

            BBRectangleF oRect = m_rBBox;
            // The box grows by the sensitivity so that a point just outside the path's extent, but
            // within snap distance, is still tested.
            oRect.Inflate(pSensitivity, pSensitivity);
            if (!oRect.Contains(pPoint))
                return false;

            if (m_oPath.CommandCount > MAXIMUM_PROCESSING_LIMIT)
            {
                // too many commands to process for snapping. ignore the vector
                return false;
            }

            // Find which line is closest
            if (m_oPath.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out pDistance))
                return true;

            return false;
        }

        #endregion Internal Methods

        #endregion Methods
    }
}
