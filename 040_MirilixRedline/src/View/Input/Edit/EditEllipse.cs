/*
 * Drives interactive resizing of an ellipse annotation by its control points. While a handle is
 * dragged, the pointer is converted to PDF space. With Shift it can be constrained to equal width
 * and height about the opposite handle. It is then snapped and turned into a screen-space preview
 * rectangle, and both its old and new bounds are repainted. On mouse up the same point computation
 * runs again and the annotation's control point is really moved, and the preview is cleared.
 * PaintControlPoint draws that preview rotated to match the annotation. The shared preview
 * rectangle is set by MouseMoveControlPoint and cleared by Reset and by a completed mouse up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Edit
{
    public class EditEllipse : EditMarkup
    {
        /// <summary>
        /// Preview rectangle in screen coordinates, held unrotated. RectangleF.Empty means there is
        /// nothing to preview, which PaintControlPoint checks before drawing.
        /// </summary>
        private RectangleF m_oPaintEllipseRect;
        /// <summary>
        /// Filled lazily by the MeasureTab property.
        /// </summary>
        private DockTabMeasure2 m_oMeasureTab;

        public EditEllipse( Redline pRedline ) : base( pRedline )
        {
            m_oPaintEllipseRect = RectangleF.Empty;
        }

        public override void Reset()
        {
            m_oPaintEllipseRect = RectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// Works in the annotation's unrotated frame. Both points go back through its matrix, then
        /// the offset from the start is clamped so |dx| equals |dy| at the smaller magnitude, and
        /// the result is mapped forward again. Example: start (0,0) and point (10,-4) give minDelta
        /// 4, a final point of (4,-4) and SNAP_ANGLE_120. Equal signs on both axes give
        /// SNAP_ANGLE_150. If the first active annotation is null, the point is returned unchanged
        /// with SNAP_ANGLE_0.
        /// </summary>
        protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle )
        {
            pSnapAngle = PDFVectorDataSnapAngle.SNAP_ANGLE_0;
            Annotation oWorkingAnnot = m_oActiveAnnotations[0];
            if(oWorkingAnnot == null)
            {
                return pPoint;
            }

            pPoint = oWorkingAnnot.BackThroughTheAAMatrix( pPoint );
            pStartPoint = oWorkingAnnot.BackThroughTheAAMatrix( pStartPoint );

            float deltaX = pPoint.X - pStartPoint.X;
            float deltaY = pPoint.Y - pStartPoint.Y;

            float minDelta = Math.Min( Math.Abs( deltaX ), Math.Abs( deltaY ) );
            if(deltaX < 0)
            {
                deltaX = -minDelta;
                if(deltaY < 0)
                {
                    deltaY = -minDelta;
                    pSnapAngle = PDFVectorDataSnapAngle.SNAP_ANGLE_150;
                }
                else
                {
                    deltaY = minDelta;
                    pSnapAngle = PDFVectorDataSnapAngle.SNAP_ANGLE_120;
                }
            }
            else
            {
                deltaX = minDelta;
                if(deltaY < 0)
                {
                    deltaY = -minDelta;
                    pSnapAngle = PDFVectorDataSnapAngle.SNAP_ANGLE_120;
                }
                else
                {
                    deltaY = minDelta;
                    pSnapAngle = PDFVectorDataSnapAngle.SNAP_ANGLE_150;
                }
            }

            PointF oFinal = new PointF( pStartPoint.X + deltaX, pStartPoint.Y + deltaY );

            return oWorkingAnnot.ThroughTheAAMatrix( oFinal );
        }
        
        public override void MouseMoveControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
        {
            m_oCachedScreenPoint = pScreenPoint;
            DocumentView oDocumentView = ActiveDocumentView;
            // The region starts with the bounds of the preview before it changes, so the union
            // below repaints both the old and the new outline.
            Region oInvRegion = new Region( ComputeControlPointPaintRegionPDFVector() );

            AnnotationCircle oSquare = pControlPoint.Annotation as AnnotationCircle;

            PointF ptPoint;

            // The centre handle is excluded from the Shift constraint. For any other handle the
            // constraint is measured from the control point opposite the one being dragged.
            if (this.SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.CONTROL_CENTER)
            {
                // First take point in screen space and convert it all the way to PDF space WITHOUT snap
                ptPoint = oDocumentView.ScreenToPDF(pScreenPoint);

                // Next calculate the shift point
                PDFVectorDataSnapAngle snapAngle;
                PointF ptCached = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                PointF ptShiftedPoint = GetShiftPoint(ptPoint, ptCached, out snapAngle);

                // Next use the shifted point and determine its snapping (if any)
                ptPoint = m_oRedline.GetSnapHelper().GetSnapPointPDF( oDocumentView, ptShiftedPoint, snapAngle, true, true );
            }
            else
            {
                ptPoint = m_oRedline.GetSnapHelper().GetSnapPointPDF( oDocumentView, oDocumentView.ScreenToPDF( pScreenPoint ), true, true );
            }

            // CalculateNewRectangle yields the resized rectangle in PDF space, and it is stored in
            // screen space for painting.
            m_oPaintEllipseRect = oDocumentView.PDFToScreen( oSquare.CalculateNewRectangle( pControlPoint, ptPoint ) );
            oInvRegion.Union( ComputeControlPointPaintRegionPDFVector() );
            oDocumentView.Invalidate( oInvRegion );
        }

        /// <summary>
        /// Converts the screen preview back to PDF space and takes its bounding box after the
        /// annotation's matrix, so a rotated outline is fully covered. It returns that box in
        /// screen space grown by 2 pixels on each side, or an empty rectangle when no control point
        /// is being dragged.
        /// </summary>
        private RectangleF ComputeControlPointPaintRegionPDFVector()
        {
            if(m_oControlPoint == null)
            {
                return RectangleF.Empty;
            }

            DocumentView oDocumentView = ActiveDocumentView;
            RectangleF oPDFRect = oDocumentView.ScreenToPDF( m_oPaintEllipseRect );
            RectangleF oBounds = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding( oPDFRect );
            RectangleF oBoundingScreenRect = oDocumentView.PDFToScreen( oBounds );
            oBoundingScreenRect.Inflate( 2f, 2f );
            return oBoundingScreenRect;
        }

        public override void MouseUpControlPoint( ControlPoint pControlPoint, PointF pScreenPoint )
        {
            DocumentView oDocumentView = ActiveDocumentView;

            PDFDocumentTab oPDFTab = oDocumentView.DocumentTab as PDFDocumentTab;
            if (oPDFTab == null) return;

            // Assumes the dragged control point belongs to an AnnotationCircle. The opposite point
            // is the fixed anchor of the resize.
            AnnotationCircle oRect = pControlPoint.Annotation as AnnotationCircle;
            ControlPoint oc = oRect.GetOppositeControlPoint( pControlPoint );
            PointF ptPoint;
            
            if (this.SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.CONTROL_CENTER)
            {
                // First take point in screen space and convert it all the way to PDF space WITHOUT snap
                ptPoint = oDocumentView.ScreenToPDF(pScreenPoint);

                // Next calculate the shift point
                PDFVectorDataSnapAngle snapAngle;
                PointF ptCached = oc.PointF;
                PointF ptShiftedPoint = GetShiftPoint(ptPoint, ptCached, out snapAngle);

                // Next use the shifted point and determine its snapping (if any)
                ptPoint = m_oRedline.GetSnapHelper().GetSnapPointPDF(oDocumentView, ptShiftedPoint, snapAngle, true, false);
            }
            else
            {
                ptPoint = m_oRedline.GetSnapHelper().GetSnapPointPDF(oDocumentView, oDocumentView.ScreenToPDF(pScreenPoint), true, false);
            }            

            // The check runs on both points in the annotation's unrotated frame. When it reports
            // true, the annotation is not moved and the cached point and preview are left as they
            // are.
            if(GraphicUtil.CompareWidthOrHeight( oRect.BackThroughTheAAMatrix( ptPoint ), oRect.BackThroughTheAAMatrix( oc.PointF ) ))
            {
                return;
            }

            // Only here does the annotation itself change; the mouse-move path only updates the
            // preview.
            oRect.MoveControlPoint( pControlPoint, ptPoint );
            m_oCachedScreenPoint = PointF.Empty;
            m_oPaintEllipseRect = RectangleF.Empty;
            // The view is repainted after each successful resize.
            oDocumentView.Invalidate();
        }

        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            // The snap widget is drawn on every call, even when no preview is shown.
            m_oRedline.GetSnapHelper().DrawSnapContentWidget(ActiveDocumentView, pGraphics);

            if (m_oPaintEllipseRect != RectangleF.Empty && m_oControlPoint != null)
            {
                AnnotationCircle oRect = m_oControlPoint.Annotation as AnnotationCircle;
                if (oRect != null)
                {
                    ControlPoint oOppositeCP = oRect.GetOppositeControlPoint(m_oControlPoint);
                    // The preview is stored unrotated, so the graphics are first set up for the
                    // annotation's rotation around the opposite control point before the ellipse
                    // is drawn.
                    this.ActiveDocumentView.SetupGraphicsForAnnotationRotation(pGraphics, oRect, oOppositeCP);
                    pGraphics.DrawEllipse(Pens.Black, m_oPaintEllipseRect);
                }
            }
        }

        protected DockTabMeasure2 MeasureTab
        {
            get
            {
                // The dock tab is looked up once and cached. While the lookup gives null, it is
                // repeated on each access.
                if (this.m_oMeasureTab == null)
                {
                    this.m_oMeasureTab = (DockTabMeasure2)m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2));
                }
                return this.m_oMeasureTab;
            }
        }
    }
}
