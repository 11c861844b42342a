/*
 * Edits rectangle annotations by dragging their control points. While the mouse moves, the dragged
 * point is optionally constrained to a square, then snapped, and the resulting bounds are kept as
 * a screen-space preview rectangle. On mouse up the point is committed to the annotation and the
 * edit is exited. The Shift constraint is computed in the annotation's unrotated space and mapped
 * back, so rotated annotations stay square along their own edges. EditImage derives from this
 * class, replaces the square rule with an aspect-ratio rule and turns content snap off.
 */
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.View.DocumentTab.PDFTab;

using Math = System.Math;

namespace Mirilix.Redline.View.Input.Edit
{
    /// <summary>
    /// Control-point editor whose move and release handlers cast the dragged annotation to
    /// AnnotationSquare.
    /// </summary>
    public class EditRectangle : EditMarkup
    {
        /// <summary>
        /// Preview rectangle of the drag in screen coordinates; RectangleF.Empty means no preview
        /// is pending, and PaintControlPoint then draws no outline.
        /// </summary>
        protected RectangleF m_oRect;
        
        /// <param name="pRedline">Main interface object</param>
        public EditRectangle(Redline pRedline) : base(pRedline)
        {
            m_oRect = RectangleF.Empty;
        }


        ////////////////////////////////////////////////////////////////////////////////
        //  Public methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Cleans up object and edit
        /// </summary>
        public override void Reset()
        {
            // Clearing the preview stops PaintControlPoint from drawing a stale outline after the
            // edit is reset.
            m_oRect = RectangleF.Empty;
            base.Reset();
        }

        ////////////////////////////////////////////////////////////////////////////////
        //  Protected methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <param name="pPoint">Current mouse point during a control points dragging in page space</param>
        /// <param name="pStartPoint">Annotation's opposite control point in page space</param>
        /// <param name="pSnapAngle">The angle at which the snap took place</param>
        /// <returns>The point in page space where the shift key is pressed so that the rectangle is a square</returns>
        protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.NoSnap;

            // Only the first active annotation's matrix is used to unrotate the points; without
            // one the point is returned unchanged with NoSnap.
            Annotation annot = m_oActiveAnnotations[0];
            if (annot == null)
                return pPoint;

            // Both points are taken into the annotation's axis-aligned space, so the square is
            // measured along the annotation's own edges rather than the page's.
            pPoint = annot.BackThroughTheAAMatrix(pPoint);
            pStartPoint = annot.BackThroughTheAAMatrix(pStartPoint);

            float xChange = pPoint.X - pStartPoint.X;
            float yChange = pPoint.Y - pStartPoint.Y;
            // The side of the square is the shorter displacement, so neither coordinate moves
            // farther from the start. Example: start (0,0) and point (10,-4) give chg 4, xChange 4
            // and yChange -4, so the result is (4,-4) with Snap45.
            float chg = Math.Min(Math.Abs(xChange), Math.Abs(yChange));
            // A zero xChange falls into the positive branch. Displacements with equal signs yield
            // Snap135 and opposite signs yield Snap45.
            if (xChange < 0.0f)
            {
                xChange = -chg;
                if (yChange < 0.0f)
                {
                    yChange = -chg;
                    pSnapAngle = PDFVectorDataSnapAngle.Snap135;
                }
                else
                {
                    yChange = chg;
                    pSnapAngle = PDFVectorDataSnapAngle.Snap45;
                }
            }
            else
            {
                xChange = chg;
                if (yChange < 0.0f)
                {
                    yChange = -chg;
                    pSnapAngle = PDFVectorDataSnapAngle.Snap45;
                }
                else
                {
                    yChange = chg;
                    pSnapAngle = PDFVectorDataSnapAngle.Snap135;
                }
            }

            PointF oPoint = new PointF(pStartPoint.X + xChange, pStartPoint.Y + yChange);

            return annot.ThroughTheAAMatrix(oPoint);
        }

        /// <returns>Current inking rectangle in the screen space</returns>
        private RectangleF GetMagicRect()
        {
            // Without a dragged control point there is no preview to bound, so an empty rectangle
            // is returned.
            if (m_oControlPoint == null)
                return RectangleF.Empty;

            DocumentView oDocView = ActiveDocumentView;

            // The screen preview is taken to PDF space, bounded after the annotation's matrix is
            // applied, and brought back to the screen, so the region follows the transformed
            // outline.
            RectangleF oNewRect = oDocView.ScreenToPDF(m_oRect);

            RectangleF oMagicRect = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(oNewRect);

            RectangleF r2 = oDocView.PDFToScreen(oMagicRect);

            // Two pixels are added on each side so the outline stroke at the edges falls inside
            // the invalidated area.
            r2.Inflate(2, 2);

            return r2;
        }

        ////////////////////////////////////////////////////////////////////////////////
        //  Public methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <returns> True if the Content Snap should be applied</returns>
        protected override bool SupportSnapToContent => true;

        /// <summary>
        /// Updates m_oRect rectangle with the dragged control point
        /// </summary>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;

            DocumentView oDocView = ActiveDocumentView;

            // The region is built from the previous preview before m_oRect changes, so
            // invalidating the union erases the old outline as well as drawing the new one.
            Region oRegion = new Region(GetMagicRect());

            AnnotationSquare oAnnot = pControlPoint.Annotation as AnnotationSquare;
            PointF oCurPoint;

            // The rotate handle is never square-constrained. Other handles are constrained
            // relative to the opposite control point, and the snap angle from GetShiftPoint is
            // handed to the snap manager.
            if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotate)
            {
                oCurPoint = oDocView.ScreenToPDF(pScreenPoint);
                PointF oStPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                PDFVectorDataSnapAngle eSnapAngle;
                PointF oSnapPoint = GetShiftPoint(oCurPoint, oStPoint, out eSnapAngle);

                oCurPoint = m_oRedline.ContentSnapManager.GetSnapPointPDF(oDocView, oSnapPoint, eSnapAngle, SupportSnapToContent, true);
            }
            else
            {
                oCurPoint = m_oRedline.ContentSnapManager.GetSnapPointPDF(oDocView, oDocView.ScreenToPDF(pScreenPoint), SupportSnapToContent, true);
            }

            // The annotation computes the new bounds from the dragged handle and the snapped PDF
            // point, and the result is stored in screen space for painting.
            m_oRect = oDocView.PDFToScreen(oAnnot.CalculateNewRectangle(pControlPoint, oCurPoint));

            oRegion.Union(GetMagicRect());

            oDocView.Invalidate(oRegion);
            oRegion.Dispose();
        }

        /// <summary>
        /// Finishes the square dragging process and calculates the resultant new bouding rectangle
        /// </summary>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            DocumentView oDocView = ActiveDocumentView;
            PDFDocumentTab oTab = oDocView.DocumentTab as PDFDocumentTab;
            // A release outside a PDF document tab is ignored.
            if (oTab == null) return;

            AnnotationSquare oAnnot = pControlPoint.Annotation as AnnotationSquare;
            ControlPoint oStPoint = oAnnot.GetOppositeControlPoint(pControlPoint);

            PointF oCurPoint;

            // This repeats the calculation used during the move, so the committed point matches
            // the last preview.
            if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Rotate)
            {
                oCurPoint = oDocView.ScreenToPDF(pScreenPoint);
                PointF oStPointPDF = oStPoint.PointF;
                PDFVectorDataSnapAngle eSnapAngle;
                PointF oSnapPoint = GetShiftPoint(oCurPoint, oStPointPDF, out eSnapAngle);
                
                oCurPoint = m_oRedline.ContentSnapManager.GetSnapPointPDF(oDocView, oSnapPoint, eSnapAngle, SupportSnapToContent, false);
            }
            else
                oCurPoint = m_oRedline.ContentSnapManager.GetSnapPointPDF(oDocView, oDocView.ScreenToPDF(pScreenPoint), SupportSnapToContent, false);

            // The comparison uses unrotated points. When it reports true, the method returns
            // before moving the point, leaving m_oRect, the cached point and the edit as they are.
            bool bIsEquavalent = GraphicUtil.CompareWidthOrHeight(oAnnot.BackThroughTheAAMatrix(oCurPoint), oAnnot.BackThroughTheAAMatrix(oStPoint.PointF));
            if (bIsEquavalent == true)
                return;

            oAnnot.MoveControlPoint(pControlPoint, oCurPoint);
                  
            // The cached point and the preview are cleared before ExitEdit, so no outline from
            // this drag is painted afterwards.
            m_oCachedScreenPoint = PointF.Empty;
            m_oRect = RectangleF.Empty;

            m_oRedline.ExitEdit(oTab.Document);
        }

        ////////////////////////////////////////////////////////////////////////////////
        //  Graphics
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Paints a drag rectangle that has not been reported to the core yet
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            // The snap widget is drawn before the early returns, so it appears even when no drag
            // preview exists.
            if (SupportSnapToContent)
                m_oRedline.ContentSnapManager.DrawSnapContentWidget(ActiveDocumentView, pGraphics);

            if ((m_oRect == RectangleF.Empty) || (m_oControlPoint == null))
                return;

            AnnotationSquare oAnnot = m_oControlPoint.Annotation as AnnotationSquare;
            if (oAnnot == null)
                return;

            ControlPoint oStPoint = oAnnot.GetOppositeControlPoint(m_oControlPoint);

            DocumentView oDocView = ActiveDocumentView;
            // The graphics are rotated about the opposite control point so the preview lines up
            // with the rotated annotation.
            oDocView.SetupGraphicsForAnnotationRotation(pGraphics, oAnnot, oStPoint);

            pGraphics.DrawRectangle(Pens.Black, m_oRect);
        }
    }
}
