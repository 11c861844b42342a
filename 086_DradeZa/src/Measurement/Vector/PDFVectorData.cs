/*
 * Collects the vector paths of a page or annotation into a grid of 72-unit square cells and uses
 * that grid to snap a point onto nearby geometry. The constructor builds the grid from the page
 * CropBox. PushVector then wraps an incoming path in a PDFVector and adds it to every cell its
 * bounding box overlaps, while UpdateOptionalContentFlag switches that intake on or off.
 * TrySnapPoint tries the cell under the point and, when the point lies within the snap sensitivity
 * of a cell edge, one horizontal and one vertical neighbour, then falls back to the page boundary.
 * Successive snaps share m_oLastSnapVector, which lets a previously snapped vector win while it
 * still yields a snap.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;
using Mirilix.Core.Utilities.UI.Support;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DradeZa.Measurement.Vector
{
    public class PDFVectorData : APDFVectorData
    {
        #region Static Fields

        public static readonly int SNAP_POINT_RADIUS = FormsUtil.ScaleUIHiRes(5);

        #endregion Static Fields

        #region Constants

        /// <summary>
        /// Side length of every grid cell in page units; the cell counts, the cell indices in
        /// PushVector and TrySnapPoint, and the neighbour edge tests all divide by it.
        /// </summary>
        private const int GRID_SIZE = 72;

        #endregion Constants

        #region Private Fields

        private DocObject m_oDocObject;
        private Page m_oPage;
        /// <summary>
        /// Set only for annotations; PushVector passes it to PDFVector, which applies it after the
        /// CTM.
        /// </summary>
        private BBMatrix m_oAAMatrix;
        /// <summary>
        /// Page offset added to the cell rectangles; PushVector subtracts it before dividing by
        /// GRID_SIZE, and TrySnapPoint removes it through RemovePageOffset.
        /// </summary>
        private BBPointF m_oGridOffset = BBPointF.Empty;
        /// <summary>
        /// Indexed [x, y]; stays null when the object is neither a Page nor an Annotation with a
        /// page.
        /// </summary>
        private PDFVectorGridRegion[,] m_oGrid;
        private BBSize m_iGridSize;
        /// <summary>
        /// Vector of the last snap that was not an intersection; TrySnapPointGridRegion prefers it
        /// over a different vector on later calls.
        /// </summary>
        private PDFVector m_oLastSnapVector;
        /// <summary>
        /// Closed rectangle around the CropBox, created only when the object is a Page.
        /// </summary>
        private PDFVector m_oPageBoundVector;
        /// <summary>
        /// While false, PushVector drops paths.
        /// </summary>
        private bool m_bOCFlag;

        #endregion Private Fields

        #region Constructors

        internal PDFVectorData(DocObject pDocObject)
        {
            m_oDocObject = pDocObject;
            m_oAAMatrix = null;

            m_oLastSnapVector = null;

            // Start on to avoid flashing
            m_bOCFlag = true;

            // BuildGrid must run before any PushVector or TrySnapPoint call, since both index
            // m_oGrid and m_iGridSize.
            BuildGrid();
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// Parses the content stream starting from the identity matrix with no cancellation, and
        /// returns ParseVector's result.
        /// </summary>
        internal bool Parse(PDFContentStream stream)
        {
            PDFContentParse oPDFContentParse = new PDFContentParse(stream);

            return oPDFContentParse.ParseVector(this, BBMatrix.Identity, CancellationToken.None);
        }
        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Resolves the page, builds the page boundary vector or picks up the annotation matrix,
        /// then sizes the grid to cover the CropBox.
        /// </summary>
        private void BuildGrid()
        {
            m_oPage = null;

            if (m_oDocObject is Page)
            {
                m_oPage = m_oDocObject as Page;

                // Set page boundary vector as a safe default catchall snap
                PDFPathBuilder oPathBuilder = new PDFPathBuilder();

                BBRectangleF oCropBox = m_oPage.CropBox;
                oPathBuilder.MoveTo(oCropBox.X, oCropBox.Y);
                oPathBuilder.LineTo(oCropBox.X + oCropBox.Width, oCropBox.Y);
                oPathBuilder.LineTo(oCropBox.X + oCropBox.Width, oCropBox.Y + oCropBox.Height);
                oPathBuilder.LineTo(oCropBox.X, oCropBox.Y + oCropBox.Height);
                oPathBuilder.CloseFigure();

                PDFPath pdfPath = oPathBuilder.Noop();
                // Identity matrix, because the CropBox corners are used as they are and no
                // annotation matrix applies to a Page.
                m_oPageBoundVector = new PDFVector(pdfPath, BBMatrix.Identity);
            }
            else if (m_oDocObject is Annotation)
            {
                Annotation oAnnotation = m_oDocObject as Annotation;
                m_oPage = oAnnotation.Page;
                m_oAAMatrix = ((Annotation)m_oDocObject).AAMatrix.Clone();
            }

            if (m_oPage != null)
            {
                // Build grid around the page
                int iGridCountX = (int)((Math.Round(m_oPage.CropBox.Width) + GRID_SIZE - 1) / GRID_SIZE);
                int iGridCountY = (int)((Math.Round(m_oPage.CropBox.Height) + GRID_SIZE - 1) / GRID_SIZE);

                m_oGrid = new PDFVectorGridRegion[iGridCountX, iGridCountY];

                // Offset of the page origin, added to every cell rectangle so the cells use the
                // same offset coordinates as the points passed to TrySnapPoint.
                m_oGridOffset = m_oPage.AddPageOffset(BBPointF.Empty);

                for (int y = 0; y < iGridCountY; y++)
                {
                    for (int x = 0; x < iGridCountX; x++)
                    {
                        m_oGrid[x, y] = new PDFVectorGridRegion(new BBRectangleF((x * GRID_SIZE) + m_oGridOffset.X, (y * GRID_SIZE) + m_oGridOffset.Y, GRID_SIZE, GRID_SIZE));
                    }
                }

                // Stored as width by height in cells; it bounds every index used by PushVector,
                // GetAverageShapesPerGrid and TrySnapPoint.
                m_iGridSize = new BBSize(iGridCountX, iGridCountY);
            }
        }

        internal override void PushVector(PDFPath pPath, BBMatrix pCTM)
        {
            // Paths arriving while optional content is off are discarded entirely, not stored for
            // later.
            if (!m_bOCFlag)
                return;

            // Prevent null reference if path does not allocate the elements
            if (pPath.m_oElements == null)
            {
                //The path is only bookkeeping (e.g. destroyed by Clip operator)
                return;
            }

            // The constructor transforms the path in place by the CTM and, for annotations, by
            // m_oAAMatrix. It then takes the bounds, inflating them slightly when the width or
            // height is zero.
            PDFVector oVector = new PDFVector(pPath, pCTM, m_oAAMatrix);

            BBRectangleF rBBox = oVector.BBox;

            // Nonintersecting objects are thrown away right away
            int iLeft = (int)Math.Max((rBBox.X - m_oGridOffset.X) / GRID_SIZE, 0);
            // Cell indices are truncated and clamped at 0. For example, with no offset, X from 100
            // to 250 maps to columns 1 (100 / 72 = 1.39) through 3 (250 / 72 = 3.47).
            int iTop = (int)Math.Max((rBBox.Y - m_oGridOffset.Y) / GRID_SIZE, 0);
            int iRight = (int)Math.Max((rBBox.X + rBBox.Width - m_oGridOffset.X) / GRID_SIZE, 0);
            int iBottom = (int)Math.Max((rBBox.Y + rBBox.Height - m_oGridOffset.Y) / GRID_SIZE, 0);

            // Only iBottom is clamped here. The column limit is kept by the x < m_iGridSize.Width
            // test in the inner loop, and a box starting past the last row gives iTop > iBottom,
            // so nothing is added.
            if (iBottom >= m_iGridSize.Height)
                iBottom = m_iGridSize.Height - 1;

            for (int y = iTop; y <= iBottom; y++)
            {
                for (int x = iLeft; x <= iRight && x < m_iGridSize.Width; x++)
                {
                    // One PDFVector may be stored in many cells, so the same object can be found
                    // from several regions.
                    m_oGrid[x, y].PushVector(oVector);
                }
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Sums the vectors over all cells and divides by the cell count. A vector spanning several
        /// cells is counted once per cell, so one path across 3 of 9 cells gives 3 / 9 = 0.33.
        /// </summary>
        internal float GetAverageShapesPerGrid()
        {
            int nCount = 0;
            for(int y = 0; y < m_iGridSize.Height; y++)
            {
                for(int x = 0; x < m_iGridSize.Width; x++)
                {
                    nCount += m_oGrid[x, y].GetShapeCount();
                }
            }
            return ((float)nCount) / (m_iGridSize.Width * m_iGridSize.Height);
        }

        #region Public Methods

        /// <summary>
        /// Attempts to finds the best screen snap, within a constrained region, onto the current vector data
        /// associated with the page.
        /// </summary>
        /// <param name="pPoint">The point on the page which is to be snapped.</param>
        /// <param name="pSnapAngle">Denotes some form of specific angle that the snapped point must conform to (such as perpendicular to selection)</param>
        /// <param name="pScale">The scale of the page.</param>
        /// <param name="pSnapPoint">The snapped point.</param>
        /// <param name="pEndPoint">Denotes whether the snapped point falls on an endpoint or a midpoint.</param>
        /// <returns>true if a snap point was found; otherwise false.</returns>
        public bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pScale, out BBPointF pSnapPoint, out bool pEndPoint)
        {
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;   // assume end point unless intersection point used
            
            // The grid lookup uses page-relative coordinates, while the untouched pPoint is what
            // the vectors are tested against.
            BBPointF oPoint = m_oPage.RemovePageOffset(pPoint);

            int nGridX = (int)(oPoint.X / GRID_SIZE);
            int nGridY = (int)(oPoint.Y / GRID_SIZE);

            // Points outside the grid never snap, not even to the page boundary.
            if (nGridX < 0 || nGridY < 0 || nGridX >= m_iGridSize.Width || nGridY >= m_iGridSize.Height)
                return false;

            // The sensitivity preference is divided by the page scale, so 10 at scale 2 gives 5.
            var fSensitivity = APreferences.Keg.SnapSensitivity / pScale;
            var pGridRegion = m_oGrid[nGridX, nGridY];

            PDFVector oVector;
            bool bIntersection;
            if (TrySnapPointGridRegion(pGridRegion, pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out oVector, out bIntersection))
                return true;

            // Position inside the current cell. For example, oPoint.X = 75 gives column 1 and
            // fOffsetX = 3, which with sensitivity 5 also tries column 0.
            float fOffsetX = oPoint.X - nGridX * GRID_SIZE;
            float fOffsetY = oPoint.Y - nGridY * GRID_SIZE;

            // At most one horizontal and one vertical neighbour is tried; diagonal cells are not.
            if (fOffsetX < fSensitivity)
            {
                if (nGridX > 0)
                {
                    pGridRegion = m_oGrid[nGridX - 1, nGridY];
                    if (TrySnapPointGridRegion(pGridRegion, pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out oVector, out bIntersection))
                        return true;
                }
            }
            else if (GRID_SIZE - fOffsetX < fSensitivity)
            {
                // GetUpperBound(0) is Width - 1, so the last column has no right neighbour.
                if (nGridX < m_oGrid.GetUpperBound(0))
                {
                    pGridRegion = m_oGrid[nGridX + 1, nGridY];
                    if (TrySnapPointGridRegion(pGridRegion, pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out oVector, out bIntersection))
                        return true;
                }
            }

            if (fOffsetY < fSensitivity)
            {
                if (nGridY > 0)
                {
                    pGridRegion = m_oGrid[nGridX, nGridY - 1];
                    if (TrySnapPointGridRegion(pGridRegion, pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out oVector, out bIntersection))
                        return true;
                }
            }
            else if (GRID_SIZE - fOffsetY < fSensitivity)
            {
                if (nGridY < m_oGrid.GetUpperBound(1))
                {
                    pGridRegion = m_oGrid[nGridX, nGridY + 1];
                    if (TrySnapPointGridRegion(pGridRegion, pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out oVector, out bIntersection))
                        return true;
                }
            }

            // Snap to page boundary if all else fails
            if (m_oPageBoundVector != null && APreferences.Keg.SnapToPageBoundary &&
                m_oPageBoundVector.TrySnapPoint(pPoint, pSnapAngle, fSensitivity, out pSnapPoint, out pEndPoint, out fSensitivity))
            {
                // The page boundary snap runs only after every grid attempt fails, and only for
                // Pages with SnapToPageBoundary set. Its distance output overwrites fSensitivity,
                // which is not read afterwards.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the region's snap and then applies stickiness. Intersections and first snaps return
        /// as found. Otherwise a different previous vector that still snaps within sensitivity
        /// takes precedence, and the region's vector becomes the new guide only when the previous
        /// one fails.
        /// </summary>
        private bool TrySnapPointGridRegion(PDFVectorGridRegion pGridRegion, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out PDFVector pSnapVector, out bool pIsIntersection)
        {
            if (pGridRegion.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out pSnapVector, out pIsIntersection))
            {
                // first snap?
                if ((m_oLastSnapVector == null) || pIsIntersection)
                {
                    // Only store endpoint predictions
                    if (!pIsIntersection)
                        m_oLastSnapVector = pSnapVector;

                    // An intersection leaves m_oLastSnapVector unchanged, because the region
                    // reports a null vector for it.
                    return true;
                }

                // Try snapping on the previous ray if :
                // It isn't the same line as this time.
                //   and
                // This snap is no on the intersection of the last snapped vector. 
                if (m_oLastSnapVector != null && m_oLastSnapVector != pSnapVector)
                {
                    float fTempSensitivity = pSensitivity;
                    BBPointF oTempSnapPoint;
                    bool bTempEndPoint;

                    // On success the previous vector's point and end point flag replace the
                    // region's, while pSnapVector still reports the region's vector and
                    // m_oLastSnapVector stays as it was.
                    if (m_oLastSnapVector.TrySnapPoint(pPoint, pSnapAngle, fTempSensitivity, out oTempSnapPoint, out bTempEndPoint, out fTempSensitivity))
                    {
                        pSnapPoint = oTempSnapPoint;
                        pEndPoint = bTempEndPoint;
                        return true;
                    }
                }

                // Store snap point as a guide for future predictions
                m_oLastSnapVector = pSnapVector;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Update the optional content flags to allow the vector data to be updated.
        /// </summary>
        /// <param name="pOptionalContentList"></param>
        internal override void UpdateOptionalContentFlag(List<IOCGroup> pOptionalContentList)
        {
            // AND of every group's On state, so one group that is off disables intake, and an
            // empty list turns it on.
            bool bAnd = true;
            foreach (IOCGroup pOptionalContent in pOptionalContentList)
            {
                bAnd &= pOptionalContent.On;
            }

            m_bOCFlag = bAnd;
        }

        #endregion Public Methods
    }
}
