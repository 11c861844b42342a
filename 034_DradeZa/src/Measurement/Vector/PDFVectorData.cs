/*
 * A spatial index of a page's vector paths, used to snap a cursor point to nearby geometry.
 * Construction builds a grid of 72-unit cells over the crop box of a page or of an annotation's
 * page. Each path given to PushVector is wrapped as a PDFVector and stored in every cell its
 * bounds touch. TrySnapPoint searches the cell under the point first, then at most one horizontal
 * and one vertical neighbour when the point is within the sensitivity of a cell edge, and then the
 * page border. The last snapped vector is kept between calls, so a snap stays on the same path
 * while that path is still in reach.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;

namespace DradeZa.Measurement.Vector
{
    public class PDFVectorData
    {
        /// <summary>
        /// This is the cell edge in page units; 72 PDF user-space units make one inch.
        /// </summary>
        private const Int32 GRID_SIZE = 72;
        public const Int32 SNAP_POINT_RADIUS = 5;

        private DocObject m_oDocObject;
        private Page m_oPage;

        /// <summary>
        /// Set only for an annotation, and null for a page. It is applied after the CTM to every
        /// pushed path.
        /// </summary>
        private BBMatrix m_oAAMatrix;

        /// <summary>
        /// The page offset at the origin. It shifts cell rectangles and is subtracted from bounds
        /// when they are mapped to cell indices.
        /// </summary>
        private BBPointF m_oGridOffset;
        private PDFVectorGridRegion[,] m_oGrid;
        private BBSize m_iGridSize;

        /// <summary>
        /// Holds the vector of the last snap that was not an intersection. It is shared across
        /// TrySnapPoint calls so that a snap can prefer the same path.
        /// </summary>
        private PDFVector m_oLastSnapVector;
        /// <summary>
        /// This closed crop-box outline is created only when the object is a page.
        /// </summary>
        private PDFVector m_oPageBoundVector;
        /// <summary>
        /// False while any active optional content group is off; PushVector drops paths while it is
        /// false.
        /// </summary>
        private Boolean m_bOCFlag;

        internal PDFVectorData(DocObject pDocObject)
        {
            m_oDocObject = pDocObject;
            m_oAAMatrix = null;
            m_oLastSnapVector = null;
            // Starts as visible, so content outside any optional group is recorded.
            m_bOCFlag = true;
            BuildGrid();
        }

        internal Boolean Parse(PDFContentStream stream)
        {
            PDFContentParse parser = new PDFContentParse(stream);
            // This object is handed to the parser, which runs without cancellation. The result is
            // the parser's own.
            return parser.ParseVector(this, CancellationToken.None);
        }

        private void BuildGrid()
        {
            // The grid and offset are set only when a page is found. Otherwise m_oGrid stays null
            // and the grid size stays zero, so the PushVector loops do nothing.
            m_oPage = null;
            if (m_oDocObject is Page)
            {
                m_oPage = m_oDocObject as Page;

                // create path for page border
                PDFPathBuilder oPathBuilder = new PDFPathBuilder();
                BBRectangleF oCropBox = m_oPage.CropBox;
                oPathBuilder.MoveTo(oCropBox.X, oCropBox.Y);
                oPathBuilder.LineTo(oCropBox.X + oCropBox.Width, oCropBox.Y);
                oPathBuilder.LineTo(oCropBox.X + oCropBox.Width, oCropBox.Y + oCropBox.Height);
                oPathBuilder.LineTo(oCropBox.X, oCropBox.Y + oCropBox.Height);
                oPathBuilder.CloseFigure();
                // The crop-box corners are already page coordinates, so the identity matrix is
                // used.
                m_oPageBoundVector = new PDFVector(oPathBuilder.Noop(), BBMatrix.Identity);
            }
            else if (m_oDocObject is Annotations.Annotation)
            {
                Annotations.Annotation oAnnotation = m_oDocObject as Annotations.Annotation;
                m_oPage = oAnnotation.Page;
                m_oAAMatrix = oAnnotation.AAMatrix.Clone();
            }


            if (m_oPage != null)
            {
                //clone the grid index offset
                m_oGridOffset = m_oPage.AddPageOffset(BBPointF.Empty);

                //create the grid
                Int32 iWidth = (Int32)((Math.Round(m_oPage.CropBox.Width) + GRID_SIZE - 1) / GRID_SIZE);
                Int32 iHeight = (Int32)((Math.Round(m_oPage.CropBox.Height) + GRID_SIZE - 1) / GRID_SIZE);
                m_oGrid = new PDFVectorGridRegion[iWidth, iHeight];
                for (Int32 i = 0; i < iHeight; i++)
                {
                    for (Int32 j = 0; j < iWidth; j++)
                    {
                        // Cells are indexed [column, row], and cell (j,i) starts at (j*72, i*72)
                        // plus the page offset.
                        m_oGrid[j, i] = new PDFVectorGridRegion(new BBRectangleF(j * GRID_SIZE + m_oGridOffset.X, i * GRID_SIZE + m_oGridOffset.Y, GRID_SIZE, GRID_SIZE));
                    }
                }

                m_iGridSize = new BBSize(iWidth, iHeight);
            }
        }

        /// <summary>
        /// Paths seen while optional content is hidden are ignored, as are paths with no elements.
        /// A vector that spans several cells is stored in each of them, so cells share vectors.
        /// </summary>
        internal void PushVector(PDFPath pPath, BBMatrix pCTM)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            if (pPath.m_oElements == null)
            {
                return;
            }

            PDFVector oVector = new PDFVector(pPath, pCTM, m_oAAMatrix);
            BBRectangleF rBBox = oVector.BBox;

            //bounds for search in vector data
            Int32 iLeft = (Int32)Math.Max((rBBox.X - m_oGridOffset.X) / GRID_SIZE, 0);
            Int32 iTpp = (Int32)Math.Max((rBBox.Y - m_oGridOffset.Y) / GRID_SIZE, 0);
            Int32 iRight = (Int32)Math.Max((rBBox.X + rBBox.Width - m_oGridOffset.X) / GRID_SIZE, 0);
            Int32 iBottom = (Int32)Math.Max((rBBox.Y + rBBox.Height - m_oGridOffset.Y) / GRID_SIZE, 0);

            //loop through grid and snap all matching blocks
            for (Int32 i = iTpp; i <= iBottom && i < m_iGridSize.Height; i++)
            {
                for (Int32 j = iLeft; j <= iRight && j < m_iGridSize.Width; j++)
                {
                    m_oGrid[j, i].PushVector(oVector);
                }
            }
        }

        /// <summary>
        /// A vector is counted once for each cell it touches. With no grid the result is 0f/0,
        /// which gives NaN.
        /// </summary>
        internal Single GetAverageShapesPerGrid()
        {
            Int32 iShapeCount = 0;
            for (Int32 i = 0; i < m_iGridSize.Height; i++)
            {
                for (Int32 j = 0; j < m_iGridSize.Width; j++)
                {
                    iShapeCount += m_oGrid[j, i].GetShapeCount();
                }
            }

            return (Single)iShapeCount / (m_iGridSize.Width * m_iGridSize.Height);
        }

        /// <summary>
        /// Returns false when the point, once the page offset is removed, lies outside the grid.
        /// The checks run in a fixed order: own cell, left or right, above or below, then the
        /// border. The first success wins, even if a later check would be closer.
        /// </summary>
        public Boolean TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, Single pScale, out BBPointF pSnapPoint, out Boolean pEndPoint)
        {
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;

            BBPointF oPoint = m_oPage.RemovePageOffset(pPoint);
            Int32 iGridX = (Int32)(oPoint.X / GRID_SIZE);
            Int32 iGridY = (Int32)(oPoint.Y / GRID_SIZE);
            if (iGridX < 0 || iGridY < 0 || iGridX >= m_iGridSize.Width || iGridY >= m_iGridSize.Height)
            {
                return false;
            }

            // The sensitivity shrinks as the scale grows. A setting of 10 at scale 2 allows 5 page
            // units.
            Single iSensitivity = APreferences.Keg.SnapSensitivity / pScale;

            PDFVectorGridRegion oRegion = m_oGrid[iGridX, iGridY];
            PDFVector oSnapVector;
            if (TrySnapPointGridRegion(oRegion, pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out oSnapVector, out Boolean bIgnore))
            {
                return true;
            }

            //process window offsets for this point
            Single iDeltaLeft = oPoint.X - iGridX * GRID_SIZE;
            Single iDeltaTop = oPoint.Y - iGridY * GRID_SIZE;
            if (iDeltaLeft < iSensitivity)
            {
                //check the grid to the left
                if (iGridX > 0)
                {
                    oRegion = m_oGrid[iGridX - 1, iGridY];
                    if (TrySnapPointGridRegion(oRegion, pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out oSnapVector, out bIgnore))
                    {
                        return true;
                    }
                }
            }
            else if (GRID_SIZE - iDeltaLeft < iSensitivity)
            {
                //check the grid to the right
                if (iGridX < m_oGrid.GetUpperBound(0))
                {
                    oRegion = m_oGrid[iGridX + 1, iGridY];
                    if (TrySnapPointGridRegion(oRegion, pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out oSnapVector, out bIgnore))
                    {
                        return true;
                    }
                }
            }
            if (iDeltaTop < iSensitivity)
            {
                //check the grid above
                if (iGridY > 0)
                {
                    oRegion = m_oGrid[iGridX, iGridY - 1];
                    if (TrySnapPointGridRegion(oRegion, pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out oSnapVector, out bIgnore))
                    {
                        return true;
                    }
                }
            }
            else if (GRID_SIZE - iDeltaTop < iSensitivity)
            {
                //check the grid below
                if (iGridY < m_oGrid.GetUpperBound(1))
                {
                    oRegion = m_oGrid[iGridX, iGridY + 1];
                    if (TrySnapPointGridRegion(oRegion, pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out oSnapVector, out bIgnore))
                    {
                        return true;
                    }
                }
            }

            //check page boundary if page boundary is enabled
            if (m_oPageBoundVector != null)
            {
                if (APreferences.Keg.SnapToPageBoundary)
                {
                    if (m_oPageBoundVector.TrySnapPoint(pPoint, pSnapAngle, iSensitivity, out pSnapPoint, out pEndPoint, out Single iIgnore))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds stickiness on top of the region's result. An intersection is returned as it is and
        /// leaves the remembered vector alone. Otherwise, if a different vector was snapped last
        /// and the point is still within sensitivity of it, that vector's point wins and stays
        /// remembered. If not, the region's vector becomes the remembered one. pSnapVector always
        /// reports the region's vector.
        /// </summary>
        private Boolean TrySnapPointGridRegion(PDFVectorGridRegion pGridRegion, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, Single pSensitivity, out BBPointF pSnapPoint, out Boolean pEndPoint, out PDFVector pSnapVector, out Boolean pIsIntersection)
        {
            if (pGridRegion.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out pSnapVector, out pIsIntersection))
            {
                if (m_oLastSnapVector == null || pIsIntersection)
                {
                    if (!pIsIntersection)
                    {
                        m_oLastSnapVector = pSnapVector;
                    }
                    return true;
                }
                else
                {
                    // When both are the same vector the recheck is skipped, because the region's
                    // result already comes from that vector.
                    if (m_oLastSnapVector != null && m_oLastSnapVector != pSnapVector)
                    {
                        if (m_oLastSnapVector.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out BBPointF oLastSnapPoint, out Boolean bLastEndPoint, out Single iIgnore))
                        {
                            pSnapPoint = oLastSnapPoint;
                            pEndPoint = bLastEndPoint;
                            return true;
                        }
                    }

                    //track the snap
                    m_oLastSnapVector = pSnapVector;

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// All groups are combined with AND, so one group that is off hides the content and an
        /// empty list leaves it visible. PushVector reads the flag at push time, so it must be set
        /// before the paths it governs are pushed.
        /// </summary>
        internal void UpdateOptionalContentFlag(List<IOCGroup> pOptionalContentList)
        {
            Boolean bNewOCFlag = true;
            foreach (IOCGroup oGroup in pOptionalContentList)
            {
                bNewOCFlag &= oGroup.On;
            }

            m_bOCFlag = bNewOCFlag;
        }
    }

    #region GridRegion class
    /// <summary>
    /// One grid cell, holding every vector whose bounds touch it; nothing is ever removed.
    /// </summary>
    internal class PDFVectorGridRegion
    {
        private BBRectangleF m_rBBox;
        private List<PDFVector> m_oVectors;

        public PDFVectorGridRegion(BBRectangleF pBBox)
        {
            m_rBBox = pBBox;
            m_oVectors = new List<PDFVector>();
        }

        public BBRectangleF BBox
        {
            get { return m_rBBox; }
        }

        internal void PushVector(PDFVector pVector)
        {
            m_oVectors.Add(pVector);
        }

        /// <summary>
        /// Tries every vector in the cell and keeps the one at the smallest distance; on a tie the
        /// first is kept. When intersection snapping is on and no snap angle is set, the vectors
        /// that snapped are also searched for intersections. An intersection closer than the
        /// sensitivity wins over the nearest vector.
        /// </summary>
        internal Boolean TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, Single pSensitivity, out BBPointF pSnapPoint, out Boolean pEndPoint, out PDFVector pVector, out Boolean pIsIntersection)
        {
            pSnapPoint = BBPointF.Empty;
            pEndPoint = true;
            pVector = null;
            pIsIntersection = false;
            BBPointF oCandidateSnapPoint = BBPointF.Empty;
            Single iBestDistance = Single.MaxValue;
            Boolean bIsEndPoint = false;
            PDFVector oCandidateVector = null;
            List<PDFVector> oIntersectionSearchList = null;
            foreach (PDFVector oVector in m_oVectors)
            {
                // Each call overwrites pSnapPoint and pEndPoint, so the chosen result is held in
                // the candidate locals and copied back at the end.
                if (oVector.TrySnapPoint(pPoint, pSnapAngle, pSensitivity, out pSnapPoint, out pEndPoint, out Single iDistance))
                {
                    if (APreferences.Keg.SnapToIntersections)
                    {
                        if (pSnapAngle == PDFVectorDataSnapAngle.None)
                        {
                            if (oIntersectionSearchList == null)
                            {
                                oIntersectionSearchList = new List<PDFVector>();
                            }
                            oIntersectionSearchList.Add(oVector);
                        }
                    }

                    if (iDistance < iBestDistance)
                    {
                        iBestDistance = iDistance;
                        oCandidateSnapPoint = pSnapPoint;
                        bIsEndPoint = pEndPoint;
                        oCandidateVector = oVector;
                    }
                }
            }

            if (oIntersectionSearchList != null)
            {
                BBPointF oIntersectionSnapPoint = BBPointF.Empty;
                Single iClosestIntersectionDistance = Single.MaxValue;

                // Each collected vector is tested against itself and against every later one. The
                // ref distance carries the best intersection across all pairs, so 4 vectors make
                // 10 calls.
                for (Int32 i = 0; i < oIntersectionSearchList.Count; i++)
                {
                    PDFVector oVector1 = oIntersectionSearchList[i];
                    oVector1.FindBestIntersection(pPoint, oVector1, pSensitivity, ref oIntersectionSnapPoint, ref iClosestIntersectionDistance);
                    for (Int32 j = i + 1; j < oIntersectionSearchList.Count; j++)
                    {
                        PDFVector oVector2 = oIntersectionSearchList[j];
                        oVector1.FindBestIntersection(pPoint, oVector2, pSensitivity, ref oIntersectionSnapPoint, ref iClosestIntersectionDistance);
                    }
                }

                // The comparison is strict, and the distance stays at MaxValue when no
                // intersection was found.
                if (iClosestIntersectionDistance < pSensitivity)
                {
                    pSnapPoint = oIntersectionSnapPoint;
                    pEndPoint = true;
                    pIsIntersection = true;
                    // A null vector tells TrySnapPointGridRegion not to remember this snap.
                    pVector = null;

                    return true;
                }
            }

            if (oCandidateVector != null)
            {
                pSnapPoint = oCandidateSnapPoint;
                pEndPoint = bIsEndPoint;
                pVector = oCandidateVector;

                return true;
            }

            return false;
        }

        internal Int32 GetShapeCount()
        {
            return m_oVectors.Count;
        }
    }
    #endregion
}
