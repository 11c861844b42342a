/*
 * Resizes stamp annotations by dragging a control point, keeping the stamp's height-to-width ratio
 * unless SHIFT is held or the point is of the Creating type. GetShiftPoint removes the stamp's
 * matrix with BackThroughTheAAMatrix, projects the cursor onto a ratio-sloped line through the
 * opposite control point, and maps the result back with ThroughTheAAMatrix. MouseMoveControlPoint
 * stores the stamp and a screen-space preview rectangle that CreateInvalidRect and
 * PaintControlPoint read; MouseUpControlPoint commits the move and clears the preview. MouseUpLeft
 * wraps the base placement in one annotation batch.
 */
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;

    public class EditStamp : EditCount
    {
        #region Data

        /// <summary>
        /// Preview rectangle in screen coordinates; Empty when nothing is being dragged.
        /// </summary>
        BBRectangleF m_oRect;
        /// <summary>
        /// Stamp under the current drag, set by the mouse handlers; GetShiftPoint returns Empty
        /// while it is null.
        /// </summary>
        AnnotationBRXStamp m_oAnnotationStamp;

        #endregion

        #region Ctors

        public EditStamp(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
          : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oRect = BBRectangleF.Empty;
            m_oAnnotationStamp = null;
        }

        #endregion

        #region Implementation

        public override void Reset()
        {
            m_oRect = BBRectangleF.Empty;
            m_oAnnotationStamp = null;
            base.Reset();
        }

        /// <summary>
        /// Orthogonal projection of pPoint onto the line through pStartPoint with slope aAR, done
        /// in unrotated stamp space. Example: ratio 1, start (0,0), point (4,2) gives
        /// aX=(0+4-0+2)/2=3 and aY=(-0+4+0+2)/2=3, so the corner lands on (3,3).
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            if (m_oAnnotationStamp == null)
                return BBPointF.Empty;

            pPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pPoint);
            pStartPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pStartPoint);

            float aAR = (float)m_oAnnotationStamp.BBox.Height / m_oAnnotationStamp.BBox.Width;
            float aDX = pPoint.X - pStartPoint.X;
            float aDY = pPoint.Y - pStartPoint.Y;

            // When the drag goes right and down or left and up, the slope is negated so the line
            // runs along the diagonal of the quadrant being dragged into.
            if (aDX > 0 && aDY <= 0) aAR = -aAR;
            else if (aDX <= 0 && aDY > 0) aAR = -aAR;

            float aARsqr = aAR * aAR;

            float aX = (aARsqr * pStartPoint.X + pPoint.X - aAR * pStartPoint.Y + aAR * pPoint.Y) / (1 + aARsqr);
            float aY = (-aAR * pStartPoint.X + aAR * pPoint.X + pStartPoint.Y + aARsqr * pPoint.Y) / (1 + aARsqr);

            BBPointF aResultPoint = new BBPointF(aX, aY);

            return m_oAnnotationStamp.ThroughTheAAMatrix(aResultPoint);
        }

        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;
            DocumentCanvas aCanvas = ActiveDocumentCanvas;

            Region invalidRegion = new Region(CreateInvalidRect().ToGDI());
            m_oAnnotationStamp = pControlPoint.Annotation as AnnotationBRXStamp;
            BBPointF aPDFPoint = UnitsManager.GetSnapPointPDF(aCanvas, aCanvas.ScreenToPDF(pScreenPoint));

            // Without the ratio lock the snapped point is used as is; otherwise it is first
            // projected relative to the opposite control point.
            if (SHIFTDown || pControlPoint.BallType == ControlPoint.TypeEnum.Creating)
                m_oRect = aCanvas.PDFToScreen(m_oAnnotationStamp.CalculateNewRectangle(pControlPoint, aPDFPoint));
            else
            {
                var aPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                m_oRect = aCanvas.PDFToScreen(m_oAnnotationStamp.CalculateNewRectangle(pControlPoint, GetShiftPoint(aPDFPoint, aPoint)));
            }

            invalidRegion.Union(CreateInvalidRect().ToGDI());

            aCanvas.Invalidate(invalidRegion);
            invalidRegion.Dispose();
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentContext aDocumentContext = Redline.Core.ActiveDocumentContext;
            // The base placement is recorded as one batch named with the grouped-markups string at
            // the current page position.
            BatchAnnotationManager.Begin(aDocumentContext.Document, CoreLoc.Translated.StrGroupMarkups, aDocumentContext.GetPagePosition());
            base.MouseUpLeft(e, pAnnotation);
            aDocumentContext.ActiveAnnotations.ToArray();
            BatchAnnotationManager.End(aDocumentContext.Document);
            ((IRefreshView)Redline.Core).DoViewRefresh(aDocumentContext.Document, GraphicsUtil.RefreshFlags.Annotations);
        }

        /// <summary>
        /// Converts the preview to PDF, takes the bounding box after the annotation's matrix so a
        /// rotated outline is fully covered, converts back, and adds 2 on each side.
        /// </summary>
        private BBRectangleF CreateInvalidRect()
        {
            if (m_oControlPoint == null) return BBRectangleF.Empty;
            var aCanvas = ActiveDocumentCanvas;

            BBRectangleF aTempRect = aCanvas.ScreenToPDF(m_oRect);
            BBRectangleF aMybounds = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(aTempRect);
            BBRectangleF aInvalidRect = aCanvas.PDFToScreen(aMybounds);
            aInvalidRect.Inflate(2f, 2f);
            return aInvalidRect;
        }

        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            var aCanvas = ActiveDocumentCanvas;
            var aDocumentContext = aCanvas.DocumentContext;
            if (aDocumentContext == null) return;

            var aStampAnnotation = pControlPoint.Annotation as AnnotationBRXStamp;
            m_oAnnotationStamp = aStampAnnotation;
            var aOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            var aPDFPoint = UnitsManager.GetSnapPointPDF(aCanvas, aCanvas.ScreenToPDF(pScreenPoint));

            // The same ratio lock as during the move, so the committed corner matches the drawn
            // preview.
            if (!SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Creating)
                aPDFPoint = GetShiftPoint(aPDFPoint, aOpposite.PointF);

            var aPDFRoatedPoint = aStampAnnotation.BackThroughTheAAMatrix(aPDFPoint);
            var aRotatedOppositePoint = aStampAnnotation.BackThroughTheAAMatrix(aOpposite.PointF);

            // The comparison is done after removing the stamp's matrix, so it is measured on the
            // unrotated stamp.
            if (aPDFRoatedPoint.CompareWidthOrHeight(aRotatedOppositePoint)) return;

            aStampAnnotation.MoveControlPoint(pControlPoint, aPDFPoint);
            // Clearing the cached point and the preview stops PaintControlPoint from drawing a
            // stale outline.
            m_oCachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;
            ((IRefreshView)Redline.Core).DoViewRefresh(aDocumentContext.Document, GraphicsUtil.RefreshFlags.Annotations);
        }

        #endregion

        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            if (m_oRect != BBRectangleF.Empty && m_oControlPoint != null)
            {
                var aStampAnnotation = m_oControlPoint.Annotation as AnnotationBRXStamp;
                if (aStampAnnotation != null)
                {
                    ControlPoint aRotateOpposite = aStampAnnotation.GetOppositeControlPoint(m_oControlPoint);

                    float aScaleX = aStampAnnotation.ScaleX;
                    float aScaleY = aStampAnnotation.ScaleY;
                    // On pages rotated by 90 or 270 degrees the X and Y scales are swapped before
                    // the graphics are set up for the stamp's rotation around the opposite control
                    // point.
                    int aPDFPageRotation = aStampAnnotation.Page.Rotate % 360;
                    if (aPDFPageRotation == 90 || aPDFPageRotation == 270)
                    {
                        var aTemp = aScaleX;
                        aScaleX = aScaleY;
                        aScaleY = aTemp;
                    }

                    ActiveDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, aStampAnnotation, aRotateOpposite, aScaleX, aScaleY, true);

                    // The pen width is the reciprocal of ScaleX, e.g. 0.5 for a ScaleX of 2.
                    float aPenWidth = 1.0f / aStampAnnotation.ScaleX;
                    var aPen = pGraphics.CreatePen(BBColor.Black, aPenWidth);
                    pGraphics.DrawRectangle(aPen, m_oRect);
                    aPen.Dispose();
                }
            }
        }
    }
}
