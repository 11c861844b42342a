/*
 * Lets the user drag the control points of stamp annotations, drawing an outline preview during
 * the drag and applying the new box on release. During a drag, MouseMoveControlPoint stores the
 * stamp and a screen-space preview rectangle in shared fields. CreateInvalidRect and
 * PaintControlPoint read those fields to repaint the affected area and draw the outline, and
 * MouseUpControlPoint and Reset clear them. Unless Shift is held or the center point is dragged,
 * the dragged point is projected onto the stamp's diagonal so the box keeps its aspect ratio.
 * While manual stitching is locked, dragging the snapshot stamp is constrained to run parallel to
 * the stitching line, and ctrl-drag copying of that stamp is refused while manual stitching is on.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dock;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Core.Localization;
using Mirilix.Windows.Support.Annotations;
using System.Linq;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    public class EditStamp : EditCount
    {
        /// <summary>
        /// Screen-space outline of the stamp as it would be after the current drag; Empty means no
        /// preview is drawn. It is kept in the stamp's unrotated frame, and both painting and
        /// invalidation apply the annotation's rotation before using it.
        /// </summary>
        private BBRectangleF m_oRect = BBRectangleF.Empty;
        /// <summary>
        /// Stamp under the current drag, set on each control-point move and release. GetShiftPoint
        /// reads its bounding-box ratio and AA matrix from it and gives up while it is null.
        /// </summary>
        private AnnotationBRXStamp m_oAnnotationStamp = null;

        public EditStamp(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {

        }

        /// <summary>
        /// On reset clear the markup.
        /// </summary>
		public override void Reset()
		{
			// Both preview fields are cleared before the base reset, so no stale outline or stamp
			// carries into the next interaction.
			m_oRect = BBRectangleF.Empty;
            m_oAnnotationStamp = null;
			base.Reset();
		}

        /// <summary>
        /// Get the shift point which replaces Shift key, because Composite Stamp does not support this feature.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pStartPoint"></param>
        /// <returns></returns>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            // Without a stamp there is no ratio to keep, so Empty is returned.
            if (m_oAnnotationStamp == null)
            {
                return BBPointF.Empty;
            }

            // Convert to AA coordinates
            pPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pPoint);
            // Both points are taken back into the stamp's unrotated frame so the diagonal slope
            // can be read straight from the bounding box. The projected result is mapped forward
            // through the matrix again at the end.
            pStartPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pStartPoint);

            // Calculate slope using the ratio of the bounding box exactly
            float lSlope = (float)m_oAnnotationStamp.BBox.Height / (float)m_oAnnotationStamp.BBox.Width;

            // Remember the quadrant
            float lDeltaX = pPoint.X - pStartPoint.X;
            float lDeltaY = pPoint.Y - pStartPoint.Y;
            // The slope sign follows the drag direction: positive when dx and dy are both positive
            // or both non-positive, negative otherwise. The constraint line therefore runs along
            // the diagonal that lies in the quadrant of the drag.
            if (lDeltaX > 0)
            {
                if (lDeltaY <= 0)
                {
                    lSlope = -lSlope;
                }
            }
            else
            {
                if (lDeltaY > 0)
                {
                    lSlope = -lSlope;
                }
            }
            float lSlope2 = lSlope * lSlope;

            // Calculate the parameters of the projected points
            float lX = (lSlope2 * pStartPoint.X + pPoint.X - lSlope * pStartPoint.Y + lSlope * pPoint.Y) / (1 + lSlope2);
            float lY = (-lSlope * pStartPoint.X + lSlope * pPoint.X + pStartPoint.Y + lSlope2 * pPoint.Y) / (1 + lSlope2);

            // GetShiftPoint
            BBPointF lProjectedPoint = new BBPointF(lX, lY);

            return m_oAnnotationStamp.ThroughTheAAMatrix(lProjectedPoint);
        }

        /// <summary>
        /// On mouse moving the control point.
        /// </summary>
        /// <param name="pControlPoint"></param>
        /// <param name="pScreenPoint"></param>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;

            // Get current document canvas
            var documentCanvas = ActiveDocumentCanvas;

            // Calculate region for invalidation: reference to the earlier drawn rectangle + enlarge the rectangle
            var region = new System.Drawing.Region(CreateInvalidRect().ToGDI());

            // Create annotation
            m_oAnnotationStamp = pControlPoint.Annotation as AnnotationBRXStamp;

            // Calculate the resized annotation
            var newPointLocation = UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(pScreenPoint));
            // Holding Shift or dragging the center point leaves the snapped point unchanged. Every
            // other handle is projected onto the stamp's diagonal through the opposite control
            // point, so the preview keeps the box ratio.
            if (SHIFTDown == true || pControlPoint.BallType == ControlPoint.TypeEnum.CENTER)
            {
                m_oRect = documentCanvas.PDFToScreen(m_oAnnotationStamp.CalculateNewRectangle(pControlPoint, newPointLocation));
            }
            else
            {
                m_oRect = documentCanvas.PDFToScreen(m_oAnnotationStamp.CalculateNewRectangle(pControlPoint, GetShiftPoint(newPointLocation, pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF)));
            }

            // Rectangle calculated is smaller than the required rectangle, that is why add some values
            region.Union(CreateInvalidRect().ToGDI());

            // Invalidate
            documentCanvas.Invalidate(region);
            // The region was started from the old preview before m_oRect changed and then joined
            // with the new one, so a single invalidate erases the previous outline and exposes the
            // new one. The GDI region is disposed because it holds an unmanaged handle.
            region.Dispose();
        }

        /// <summary>
        /// Override left click to finish enabling grouping
        /// </summary>
        /// <param name="e"></param>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            var lDocumentContext = Redline.Core.ActiveDocumentContext;
            // Every change the base click handler makes is recorded between Begin and End as one
            // batch, labeled as a markup group at the current page position.
            this.BatchAnnotationManager.Begin(lDocumentContext.Document, CoreLoc.Translated.StrGroupMarkups, lDocumentContext.GetPagePosition());

            base.MouseUpLeft(e, pAnnotation);

			var items = lDocumentContext.ActiveAnnotations.ToArray();

            this.BatchAnnotationManager.End(lDocumentContext.Document);

            // The view is refreshed only after the batch has been closed.
            Redline.Core.DoViewRefresh(lDocumentContext.Document);
        }

        /// <summary>
        /// Create region for invalidating.
        /// </summary>
        /// <returns></returns>
        private BBRectangleF CreateInvalidRect()
        {
			// Check for m_oControlPoint being null
			if( m_oControlPoint == null )
			{
            // This reads m_oControlPoint rather than the control point passed to the mouse
            // handlers; when it is null the invalid area is empty.
            return BBRectangleF.Empty;
			}

            var documentCanvas = ActiveDocumentCanvas;
            var oldPDFRect = documentCanvas.ScreenToPDF(m_oRect);
            // The preview is drawn rotated with the stamp, so the unrotated rectangle is sent
            // through the annotation's matrix and its bounding box is taken. That box is then
            // inflated by 2 so the outline stroke is covered too.
            var pdfRect = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(oldPDFRect);
            var delta = 2;
            var screenRect = documentCanvas.PDFToScreen(pdfRect);
            screenRect.Inflate(delta, delta);

            return screenRect;
        }

        /// <summary>
        /// Mouse release on the control point.
        /// </summary>
        /// <param name="pControlPoint"></param>
        /// <param name="pScreenPoint"></param>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            // Get current document canvas and document
            var documentCanvas = ActiveDocumentCanvas;
            var document = documentCanvas.DocumentContext;
            // Without a document context the release is ignored and the stamp keeps its shape.
            if(document == null) 
            {
                return;
            }

            // Calculate the resized annotation
            var lAnnotationStamp = pControlPoint.Annotation as AnnotationBRXStamp;
            // Stored here so that GetShiftPoint, called just below, uses this stamp even when no
            // move event came first.
            m_oAnnotationStamp = lAnnotationStamp;
            var newPointLocation = UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(pScreenPoint));
            ControlPoint pControlPointOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            // This is the same constraint as during the move, so the applied point matches the
            // last drawn preview.
            if (!SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.CENTER)
            {
                newPointLocation = GetShiftPoint(newPointLocation, pControlPointOpposite.PointF);
            }
            
            // The check compares the new point with the opposite control point in the unrotated
            // frame. When it reports true the release is dropped without moving the stamp, and the
            // preview fields are left as they were.
            if (GraphicUtil.CompareWidthOrHeight(lAnnotationStamp.BackThroughTheAAMatrix(newPointLocation), lAnnotationStamp.BackThroughTheAAMatrix(pControlPointOpposite.PointF)))
            {
                return;
            }
            lAnnotationStamp.MoveControlPoint(pControlPoint, newPointLocation);

            // Clearing the preview fields stops PaintControlPoint from drawing the outline once
            // the stamp itself has moved.
            m_oCachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;

            // Repaint
            Redline.Core.DoViewRefresh(document.Document);
        }

        /// <summary>
        /// Paint additional elements (not control points).
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="pControlPoint"></param>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            // Draw rectangle converted from markupMarkup during MouseMove
            if (m_oRect != BBRectangleF.Empty && m_oControlPoint != null)
            {
                AnnotationBRXStamp lAnnotationStamp = m_oControlPoint.Annotation as AnnotationBRXStamp;
                if (lAnnotationStamp != null)
                {
                    ControlPoint lControlPointOpposite = lAnnotationStamp.GetOppositeControlPoint(m_oControlPoint);
                    float lScaleX = lAnnotationStamp.ScaleX;
                    float lScaleY = lAnnotationStamp.ScaleY;
                    // A page turned by 90 or 270 swaps the two scale factors so the drawing
                    // transform matches the page. Only the remainder modulo 360 is tested, so 450
                    // counts as 90.
                    int pagerotation = m_oControlPoint.Annotation.Page.Rotate % 360;
                    if (pagerotation == 90 || pagerotation == 270)
                    {
                        float temp = lScaleX;
                        lScaleX = lScaleY;
                        lScaleY = temp;
                    }
                    // The graphics are set up from the stamp, its opposite control point and the
                    // scales. This is why m_oRect can stay in the unrotated frame and still be
                    // drawn in place.
                    ActiveDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, lAnnotationStamp, lControlPointOpposite, lScaleX, lScaleY, true);

                    // The pen width is divided by the unswapped ScaleX to cancel the scaling
                    // applied to the graphics; a ScaleX of 2 gives a width of 0.5.
                    var lStrokeWidth = ((float)1 / (float)lAnnotationStamp.ScaleX);

                    // The color is chosen to contrast with the canvas, white when colors are
                    // inverted and black otherwise.
                    var pen = pGraphics.CreatePen(ActiveDocumentCanvas.InvertColors ? BBColor.White : BBColor.Black, lStrokeWidth);
                    pGraphics.DrawRectangle(pen, m_oRect);
                    
                    // The pen is created on every paint, so it is disposed right after drawing.
                    pen.Dispose();                    
                }
            }
        }

        #region GroupingStuff

        /// <summary>
        /// The getter passes through unchanged; only assignments can be redirected, and only for
        /// the manual stitching snapshot stamp.
        /// </summary>
        protected override BBPointF EndPoint
        {
            get
            {
                return base.EndPoint;
            }
            set
            {
                // The end point is altered only when the stitching_zone_hints flag is on and the
                // Stitching tab reports manual stitching as locked. Every other case falls through
                // to the plain assignment at the end.
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.stitching_zone_hints])
                {
                    ADockTabs lDocks = Redline.Core.DockTabs;
                    DockTabStitching lStitch = lDocks["Stitching"] as DockTabStitching;

                    if (lStitch.IsManualStitchingLocked == true)
                    {
                        // Null unless exactly one annotation is active, which leaves the end
                        // point unconstrained.
                        Annotation lTarget = m_oActiveAnnotations?.Count == 1 ? m_oActiveAnnotations[0] : null;
                        AnnotationBRXStamp lStitchMarker = lTarget as DradeZa.Annotations.AnnotationBRXStamp;
                        if (lStitchMarker != null && lStitchMarker.NameID == lStitch.ManualSnapshotNameID)
                        {
                            var lLine = lStitch.ManualStitchingLine;
                            // The stitching line's Y values are negated to build its start point
                            // and direction vector, which are then used together with StartPoint.
                            var lActualLineStart = new BBPointF(lLine.X1, -lLine.Y1);
                            var lActualLine = new BBPointF(lLine.X2, -lLine.Y2) - lActualLineStart;
                            var lActualStart = this.StartPoint - lActualLineStart;

                            var lActualEnd = value - lActualLineStart;
                            // Start and requested end are each projected onto the line as a
                            // parameter t = (v·L)/(L·L); the difference times L is added to
                            // StartPoint, so the drag moves only parallel to the line. Example:
                            // line (0,0) to (10,0), start (2,3), value (7,8): L·L = 100, tStart
                            // 0.2, tEnd 0.7, offset 0.5, vector (5,0), end point (7,3).
                            var lProjectedStart = (lActualLine.X * lActualStart.X + lActualLine.Y * lActualStart.Y) / (lActualLine.X * lActualLine.X + lActualLine.Y * lActualLine.Y);
                            var lProjectionOffset = ((lActualLine.X * lActualEnd.X + lActualLine.Y * lActualEnd.Y) / (lActualLine.X * lActualLine.X + lActualLine.Y * lActualLine.Y)) - lProjectedStart;
                            var lProjectionVec = new BBPointF(lActualLine.X * lProjectionOffset, lActualLine.Y * lProjectionOffset);
                            base.EndPoint = this.StartPoint + lProjectionVec;
                            return;
                        }
                    }
                }
                base.EndPoint = value;
            }
        }

        /// <summary>
        /// Disallow copying the manual stitching snapshot stamp by ctrl-dragging it
        /// </summary>
        public override bool AllowCtrlDragCopy
        {
            get
            {
                // Copying stays allowed unless the Stitching tab is loaded, manual stitching is on
                // and any active annotation carries the snapshot's NameID. This test uses
                // IsManualStitching, not the locked state that EndPoint checks.
                bool allow = true;
                ADockTabs lDockTabs = Redline.Core.DockTabs;
                if (lDockTabs.IsLoaded("Stitching"))
                {
                    var stitching = lDockTabs["Stitching"] as Tabs.DockTabStitching;
                    allow &= !stitching.IsManualStitching || !m_oActiveAnnotations.Any(annot => annot.NameID == stitching.ManualSnapshotNameID);
                }
                return allow;
            }
        }

        #endregion
    }
}
