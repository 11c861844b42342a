/*
 * Handles dragging the control points of an arc annotation on a PDF page. The start and end
 * control points change the arc's start and end angles, and the other control points resize the
 * ellipse the arc lies on. During a drag, MouseMoveControlPoint either stores the cursor in
 * m_oCachedScreenPoint or recomputes _PreviewRectangle, and it invalidates the affected screen
 * area. PaintControlPoint then draws a live preview from that state, and MouseUpControlPoint
 * writes the result to the annotation and clears both values. Holding Shift snaps angles to
 * 15-degree steps and keeps a resize at equal width and height.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa.Layers;
using System.Drawing;
using DradeZa.Rendering;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using Mirilix.Redline.View.DocumentTab;
using DradeZa.Measurement.Vector;

namespace Mirilix.Redline.View.Input.Edit
{
    public class EditArc : EditMarkup
    {
        /// <summary>
        /// Preview of the resized bounding rectangle in screen coordinates. RectangleF.Empty means
        /// no resize preview is active, and PaintControlPoint checks for that before drawing one.
        /// </summary>
        private RectangleF _PreviewRectangle;



        public EditArc(Redline pRedline) : base(pRedline)
        {
            _PreviewRectangle = RectangleF.Empty;
        }

        public override void Reset()
        {
            _PreviewRectangle = RectangleF.Empty;
           
            base.Reset();
        }


        /// <summary>
        /// Moves a drag point onto a diagonal from the start point: both offsets take the smaller
        /// of the two magnitudes and keep their own signs. The work is done in the annotation's
        /// unrotated space and mapped back at the end, so the result is square relative to the
        /// annotation rather than the page. Example: start (0, 0) and point (30, -10) give a
        /// distance of 10, so the result is (10, -10). pSnapAngle passes the chosen direction on to
        /// the snapping call.
        /// </summary>
        protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;

            // Uses the first active annotation's transform; when that slot is null the point is
            // returned unchanged with no snap angle.
            Annotation lAnnotation = m_oActiveAnnotations[0];
            if (lAnnotation == null)
            {
                return pPoint;
            }

            pPoint = lAnnotation.BackThroughTheAAMatrix(pPoint);
            pStartPoint = lAnnotation.BackThroughTheAAMatrix(pStartPoint);

            float lDeltaX = pPoint.X - pStartPoint.X;
            float lDeltaY = pPoint.Y - pStartPoint.Y;

            float lDistance = Math.Min(Math.Abs(lDeltaX), Math.Abs(lDeltaY));

            if (lDeltaX < 0)
            {
                lDeltaX = -lDistance;
                if (lDeltaY < 0)
                {
                    lDeltaY = -lDistance;
                    pSnapAngle = PDFVectorDataSnapAngle.Left | PDFVectorDataSnapAngle.Down;
                }
                else
                {
                    lDeltaY = lDistance;
                    pSnapAngle = PDFVectorDataSnapAngle.Right | PDFVectorDataSnapAngle.Down;
                }
            }
            else
            {
                lDeltaX = lDistance;
                if (lDeltaY < 0)
                {
                    lDeltaY = -lDistance;
                    pSnapAngle = PDFVectorDataSnapAngle.Right | PDFVectorDataSnapAngle.Down;
                }
                else
                {
                    lDeltaY = lDistance;
                    pSnapAngle = PDFVectorDataSnapAngle.Left | PDFVectorDataSnapAngle.Down;
                }
            }

            PointF lSnapPoint = new PointF(pStartPoint.X + lDeltaX, pStartPoint.Y + lDeltaY);
            return lAnnotation.ThroughTheAAMatrix(lSnapPoint);
        }


        public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;

            DocumentView lView = ActiveDocumentView;
            AnnotationArc lAnnotation = pControlPoint.Annotation as AnnotationArc;

            // Dragging an angle handle does not change the rectangle, so only the annotation's
            // area is repainted, grown by 8 units on each side in PDF space. The angle preview
            // itself is drawn by PaintControlPoint from the cached point.
            if (pControlPoint == lAnnotation.ControlPointStart ||
                pControlPoint == lAnnotation.ControlPointEnd)
            {
                RectangleF liR = lAnnotation.Rect;
                liR.Inflate(8, 8);
                liR = lView.PDFToScreen(liR);
                lView.Invalidate(Rectangle.Round(liR));
            }
            else
            {
                // The region starts as the old preview area and is joined below with the new one,
                // so both the previous and the current outline get repainted.
                Region liR = new Region(GetScreenPreviewRectangle());

                AnnotationCircle lCircleAnnotation = pControlPoint.Annotation as AnnotationCircle;

                PointF liP;
                // The Shift constraint is not applied to the center point. For other handles, the
                // opposite control point is the fixed corner that GetShiftPoint measures from, and
                // the constrained point is then snapped using the resulting snap angle.
                if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.CenterPoint)
                {
                    liP = lView.ScreenToPDF(pScreenPoint);
                    PointF lStartPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                    PDFVectorDataSnapAngle lSnapAngle;
                    PointF lShiftPoint = GetShiftPoint(liP, lStartPoint, out lSnapAngle);
                    liP = m_oRedline.GetRedlineSnap().GetSnapPointPDF(lView, lShiftPoint, lSnapAngle, true, true);

                }
                else
                {
                    liP = m_oRedline.GetRedlineSnap().GetSnapPointPDF(lView, lView.ScreenToPDF(pScreenPoint), true, true);
                }

                // The new rectangle is computed in PDF space from the dragged handle and the
                // snapped point, then stored in screen coordinates.
                _PreviewRectangle = lView.PDFToScreen(lCircleAnnotation.CalculateNewRectangle(pControlPoint, liP));
                liR.Union(GetScreenPreviewRectangle());
                lView.Invalidate(liR);
                liR.Dispose();
            }
        }

        /// <summary>
        /// Gives the screen area the preview covers once the annotation's transform is applied. The
        /// stored screen rectangle is taken to PDF space, bounded through the annotation matrix,
        /// returned to screen space and widened by 2 pixels on each side. Returns an empty
        /// rectangle when no control point is being dragged.
        /// </summary>
        private RectangleF GetScreenPreviewRectangle()
        {
            if (m_oControlPoint == null)
            {
                return RectangleF.Empty;
            }

            DocumentView liActiveDocumentView = ActiveDocumentView;
            RectangleF liR = liActiveDocumentView.ScreenToPDF(_PreviewRectangle);
            RectangleF lrPDF = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(liR);
            RectangleF liScreenPreviewR = liActiveDocumentView.PDFToScreen(lrPDF);
            liScreenPreviewR.Inflate(2, 2);

            return liScreenPreviewR;
        }

        public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            DocumentView lDocView = ActiveDocumentView;
            PDFDocumentTab lPDFDoc = lDocView.DocumentTab as PDFDocumentTab;
            if (lPDFDoc == null)
            {
                return;
            }

            AnnotationArc lAnnotation = pControlPoint.Annotation as AnnotationArc;
            if (pControlPoint == lAnnotation.ControlPointStart ||
                pControlPoint == lAnnotation.ControlPointEnd)
            {
                // The angle changed for the start or end point.
                PointF lPDFPoint = lAnnotation.BackThroughTheAAMatrix(lDocView.ScreenToPDF(pScreenPoint));
                // The angle is measured on the ellipse inset by half the border width. lMaxX, the
                // middle of its right edge, is the zero-angle reference, and llLength is its
                // distance from the center, which is half the inset width.
                RectangleF lr = lAnnotation.RectangleF;
                lr.Inflate(-lAnnotation.BorderWidth / 2, -lAnnotation.BorderWidth / 2);
                PointF lMaxX = new PointF(lr.Right, lr.Y + lr.Height / 2);
                PointF lCenterPoint = DradeZa.Util.GraphicUtil.FindCenter(lr);
                PointF lCenter = lCenterPoint;
                lCenter = lCenterPoint;
                float llLength = DradeZa.Util.GraphicUtil.LineLength(lMaxX, lCenter);
                // GetLineIndent and AngleCircle turn the pointer position into an angle about the
                // center, relative to lMaxX. PaintControlPoint repeats the same steps, so the
                // preview and the committed angle agree.
                PointF lindent = DradeZa.Util.GraphicUtil.GetLineIndent(lCenter, lPDFPoint, -llLength);
                
                float lNewAngle = DradeZa.Util.GraphicUtil.AngleCircle(lMaxX, lCenter, lindent);

                // Rounds to the nearest 15 degrees: 37 gives 2.47 + 0.5, truncated to 2, so 30; 38
                // gives 3.03, truncated to 3, so 45.
                if (SHIFTDown)
                    lNewAngle = ((int)((lNewAngle / 15) + 0.5f)) * 15;

                // Nothing is written when the new angle matches either stored angle as judged by
                // CompareFloat. This covers both an unchanged handle and the start and end angles
                // landing on the same value.
                if (PDFUtil.CompareFloat(lNewAngle,lAnnotation.Angle1) || PDFUtil.CompareFloat(lNewAngle,lAnnotation.Angle2))
                {
                    return;
                }

                // Edit is called before either angle changes and Rebuild after, so the arc's
                // geometry is rebuilt from the new value.
                lAnnotation.Edit();
                if (pControlPoint == lAnnotation.ControlPointStart)
                {
                    lAnnotation.Angle1 = lNewAngle;
                }
                else
                {
                    lAnnotation.Angle2 = lNewAngle;
                }
                lAnnotation.Rebuild();
            }
            else
            {
                // For a resize the opposite control point stays fixed. With Shift it anchors the
                // diagonal constraint as in MouseMoveControlPoint, except that the last argument
                // of the snapping call is false here.
                ControlPoint lOppositeControlPoint = lAnnotation.GetOppositeControlPoint(pControlPoint);
                PointF lPDFPoint;

                if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.CenterPoint)
                {
                    lPDFPoint = lDocView.ScreenToPDF(pScreenPoint);
                    PointF liP2 = lOppositeControlPoint.PointF;
                    PDFVectorDataSnapAngle lsnapAngle;
                    PointF lEndPoint = GetShiftPoint(lPDFPoint, liP2, out lsnapAngle);
                    lPDFPoint = m_oRedline.GetRedlineSnap().GetSnapPointPDF(lDocView, lEndPoint, lsnapAngle, true, false); 
                }
                else
                {
                    lPDFPoint = m_oRedline.GetRedlineSnap().GetSnapPointPDF(lDocView, lDocView.ScreenToPDF(pScreenPoint), true, false); 
                }
                // The dropped point and the fixed corner are compared in the annotation's
                // unrotated space; when the helper returns true, the move is abandoned.
                if (DradeZa.Util.GraphicUtil.CompareWidthOrHeight(lAnnotation.BackThroughTheAAMatrix(lPDFPoint),lAnnotation.BackThroughTheAAMatrix( lOppositeControlPoint.PointF)))
                {
                    return;
                }

                lAnnotation.MoveControlPoint(pControlPoint, lPDFPoint);
            }

            // Clearing both values ends the previews that PaintControlPoint draws.
            m_oCachedScreenPoint = PointF.Empty;
            _PreviewRectangle = RectangleF.Empty;
            m_oRedline.UpdateColorAndWidth(lPDFDoc.Document);
        }


        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            AnnotationArc annArc = pControlPoint.Annotation as AnnotationArc;

            if (pControlPoint == annArc.ControlPointStart ||
                pControlPoint == annArc.ControlPointEnd)
            {
                // Handle painting of the start and end control points of an AnnotationArc.
                if (!m_oCachedScreenPoint.IsEmpty)
                {
                    // Reached only while a drag has cached a cursor position, so the angle preview
                    // appears only during a drag.
                    DocumentView lView = ActiveDocumentView;
                    PDFDocumentTab liPDFTab = lView.DocumentTab as PDFDocumentTab;
                    
                    // Generate an ArcBuilder to paint the current arc being edited.
                    PointF liP = annArc.BackThroughTheAAMatrix(lView.ScreenToPDF(m_oCachedScreenPoint));
                    RectangleF lr = annArc.RectangleF;
                    lr.Inflate(-annArc.BorderWidth / 2, -annArc.BorderWidth / 2);
                    PointF lMaxX = new PointF(lr.Right, lr.Y + lr.Height / 2);
                    PointF lCenterPoint;
                    PointF lCenter = lCenterPoint = DradeZa.Util.GraphicUtil.FindCenter(lr);
                    float llLength = DradeZa.Util.GraphicUtil.LineLength(lMaxX, lCenter);
                    PointF lindent = DradeZa.Util.GraphicUtil.GetLineIndent(lCenter, liP, -llLength);
                    float lNewAngle = DradeZa.Util.GraphicUtil.AngleCircle(lMaxX, lCenter, lindent);
                    if (SHIFTDown)
                        lNewAngle = ((int)((lNewAngle / 15) + 0.5f)) * 15;

                    // The inset rectangle supplies the radii as half its width and half its
                    // height. The dragged handle takes the new angle, and the other angle is kept
                    // from the annotation.
                    lr = annArc.RectangleF;
                    lr.Inflate(-annArc.BorderWidth / 2, -annArc.BorderWidth / 2);
                    ArcBuilder lBuilder = new ArcBuilder(lCenterPoint, lr.Width / 2, lr.Height / 2,
                    pControlPoint == annArc.ControlPointStart ? lNewAngle : annArc.Angle1,
                    pControlPoint == annArc.ControlPointEnd ? lNewAngle : annArc.Angle2);

                    PointF lLast = PointF.Empty;
                    // BuildPath reports the path's start through the first callback and each
                    // Bezier segment through the second. lLast carries the end of the previous
                    // segment, so each curve begins where the last one ended. Every point goes
                    // through the annotation matrix and then to screen space, because the arc is
                    // built in the annotation's unrotated PDF space.
                    lBuilder.BuildPath(lPoint =>
                    {
                        lLast = lView.PDFToScreen(annArc.ThroughTheAAMatrix(lPoint));

                    }, (pControlPt1, pControlPt2, pEndPt) =>
                    {
                        PointF lControlPoint1 = lView.PDFToScreen(annArc.ThroughTheAAMatrix(pControlPt1));
                        PointF lControlPoint2 = lView.PDFToScreen(annArc.ThroughTheAAMatrix(pControlPt2));
                        PointF lBezEndPoint = lView.PDFToScreen(annArc.ThroughTheAAMatrix(pEndPt));
                        pGraphics.DrawBezier(Pens.Black, lLast.X, lLast.Y, lControlPoint1.X, lControlPoint1.Y,
                               lControlPoint2.X, lControlPoint2.Y, lBezEndPoint.X, lBezEndPoint.Y);
                        lLast = lBezEndPoint;
                    });

                    // Draw the extra lines meant to represent the arc's starting and ending angle relative to the center.
                    if (!Annotation.IsColorTransparent(annArc.InteriorColor) || annArc.HasHatchPattern)
                    {
                        // The center and both arc ends are converted the same way as the path
                        // points before the guide lines are drawn.
                        lCenterPoint = lView.PDFToScreen(annArc.ThroughTheAAMatrix(lCenterPoint));
                        PointF lStartPoint = lView.PDFToScreen(annArc.ThroughTheAAMatrix(lBuilder.Start));
                        PointF lEndPoint = lView.PDFToScreen(annArc.ThroughTheAAMatrix(lBuilder.End));
                        pGraphics.DrawLine(Pens.Gray, lCenterPoint, lStartPoint);
                        pGraphics.DrawLine(Pens.Gray, lCenterPoint, lEndPoint);
                    }
                }
            }
            else
            {
                // The snap indicator is painted for every handle other than the two angle handles,
                // whether or not a resize preview exists.
                m_oRedline.GetRedlineSnap().DrawSnapContentWidget(ActiveDocumentView, pGraphics);

                if (_PreviewRectangle != RectangleF.Empty && m_oControlPoint != null)
                {
                    // There is a preview annotation we should draw.
                    ControlPoint lOppositeCP = annArc.GetOppositeControlPoint(m_oControlPoint);
                    // The graphics are set up for the annotation's rotation using the fixed
                    // opposite handle, so the preview, held in screen coordinates, is drawn in the
                    // annotation's orientation.
                    ActiveDocumentView.SetupGraphicsForAnnotationRotation(pGraphics, annArc, lOppositeCP);

                    PointF lrCP = DradeZa.Util.GraphicUtil.FindCenter(_PreviewRectangle);
                    float lrHW = _PreviewRectangle.Width / 2;
                    float lrHH = _PreviewRectangle.Height / 2;
                    // These three transforms mirror the vertical axis about the preview's center,
                    // which leaves the rectangle in place. Unlike the angle preview, this arc is
                    // built directly in the transformed screen space.
                    pGraphics.TranslateTransform(lrCP.X, lrCP.Y);
                    pGraphics.ScaleTransform(1.0f, -1.0f);
                    pGraphics.TranslateTransform(-lrCP.X, -lrCP.Y);

                    // Adjust the arc's starting and ending angles in the event that we are looking at a rotated page.
                    float lPageRotation = -annArc.Page.Rotate;
                    // Example: on a page with Rotate 90, an Angle1 of 0 gives a preview that
                    // starts at -90.
                    ArcBuilder lBuilder = new ArcBuilder(lrCP, lrHW, lrHH, annArc.Angle1 + lPageRotation, annArc.Angle2 + lPageRotation);

                    PointF lLast = PointF.Empty;
                    // Same callback pattern as the angle preview, but the points are used as given
                    // because the graphics transform already maps them.
                    lBuilder.BuildPath(lPt => { lLast = lPt; }, (pControlPt1, pControlPt2, pEndPt) =>
                    {
                        PointF lControlPoint1 = pControlPt1;
                        PointF lControlPoint2 = pControlPt2;
                        PointF lBezEndPoint = pEndPt;
                        pGraphics.DrawBezier(Pens.Black, lLast.X, lLast.Y, lControlPoint1.X, lControlPoint1.Y,
                               lControlPoint2.X, lControlPoint2.Y, lBezEndPoint.X, lBezEndPoint.Y);
                        lLast = lBezEndPoint;
                    });

                    // Draw the extra lines meant to represent the arc's starting and ending angle relative to the center.
                    if (!Annotation.IsColorTransparent(annArc.InteriorColor) || annArc.HasHatchPattern)
                    {
                        // Here the guide lines run from the preview's center to the ends of the
                        // built path and are drawn in black.
                        pGraphics.DrawLine(Pens.Black, lrCP, lBuilder.Start);
                        pGraphics.DrawLine(Pens.Black, lrCP, lBuilder.End);
                    }
                }
            }
        }
    }
}
