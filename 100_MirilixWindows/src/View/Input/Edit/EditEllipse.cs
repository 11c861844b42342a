/*
 * Handles dragging the control points of circle annotations, including diameter measures. While
 * the mouse moves, MouseMoveControlPoint computes a preview rectangle in screen space and
 * invalidates the union of the old and new preview bounds, and PaintControlPoint draws that
 * preview as a red ellipse. MouseUpControlPoint then writes the final geometry to the annotation
 * and clears the preview. For diameter measures, or while Shift is held, corner handles are held
 * to a 45 degree diagonal by GetShiftPoint, and stretch handles resize through
 * CalculateStretchRect, which keeps the shape square. Reset clears the preview along with the base
 * state.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using DradeZa.Util;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    public class EditEllipse : EditMarkup
    {
        /// <summary>
        /// Preview rectangle in screen coordinates. Empty means no preview, which PaintControlPoint
        /// checks before drawing.
        /// </summary>
        Core.Graphics.BBRectangleF m_oRect;

        public EditEllipse(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oRect = BBRectangleF.Empty;
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Editing needs comment permission, and null flags deny it.
            return pDocSecurityFlags?.CanComment ?? false;
        }

        public override void Reset()
        {
            m_oRect = BBRectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// Works in the annotation's unrotated frame, reached through BackThroughTheAAMatrix, so
        /// the constraint follows the shape's own axes. Both offsets are clamped to the shorter one
        /// with their signs kept. Example: start (0,0) and point (10,-4) give width 10, height -4
        /// and iMin 4, so the result is (4,-4) with DegreeMinus45, mapped back through the matrix.
        /// </summary>
        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.Degree0;
            
            // The first active annotation supplies the matrix. If it is null, the point is
            // returned unconstrained and the angle stays Degree0.
            Annotation pAnnotation = m_oActiveAnnotations[0];
            if (pAnnotation == null)
                return pPoint;
            // Transform coordinates
            pPoint = pAnnotation.BackThroughTheAAMatrix(pPoint);
            pStartPoint = pAnnotation.BackThroughTheAAMatrix(pStartPoint);
            // Calculate dimensions
            float iTempWidth = pPoint.X - pStartPoint.X;
            float iTempHeight = pPoint.Y - pStartPoint.Y;

            float iMin = Math.Min(Math.Abs(iTempWidth), Math.Abs(iTempHeight));

            // Same-sign offsets report Degree45 and opposite-sign offsets DegreeMinus45, so the snap
            // runs along the matching diagonal of the drag.
            if (iTempWidth < 0)
            {
                iTempWidth = -iMin;
                if (iTempHeight < 0)
                {
                    iTempHeight = -iMin;
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
                else
                {
                    iTempHeight = iMin;
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
            }
            else
            {
                iTempWidth = iMin;
                if (iTempHeight < 0)
                {
                    iTempHeight = -iMin;
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
                else
                {
                    iTempHeight = iMin;
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
            }

            BBPointF oCalculatedPoint = new BBPointF(pStartPoint.X + iTempWidth, pStartPoint.Y + iTempHeight);
            
            // transform point back into screen space.
            return pAnnotation.ThroughTheAAMatrix(oCalculatedPoint);
        }

        /// <summary>
        /// Builds the current bounds from the corner control points in the unrotated frame, then
        /// resizes them by how far the dragged stretch handle moved outward. For the left handle a
        /// target further left gives a positive iSize, and for the right handle a target further
        /// right does. Returns Empty when there is no active annotation, and both callers check for
        /// that.
        /// </summary>
        private BBRectangleF CalculateStretchRect(ControlPoint pControlPoint, BBPointF pPdfPoint)
        {
            Annotation pAnnotation = m_oActiveAnnotations[0];
            if (pAnnotation == null)
                return BBRectangleF.Empty;

            BBPointF oLowerLeft = pAnnotation.BackThroughTheAAMatrix(pAnnotation.ControlPointData.ControlPointLowerLeft.PointF);
            BBPointF oUpperRight = pAnnotation.BackThroughTheAAMatrix(pAnnotation.ControlPointData.ControlPointUpperRight.PointF);
            BBPointF oUpperLeft = pAnnotation.BackThroughTheAAMatrix(pAnnotation.ControlPointData.ControlPointUpperLeft.PointF);
            pAnnotation.BackThroughTheAAMatrix(pAnnotation.ControlPointData.ControlPointLowerRight.PointF);

            BBPointF oPoint = pAnnotation.BackThroughTheAAMatrix(pControlPoint.PointF);
            BBPointF oTargetPoint = pAnnotation.BackThroughTheAAMatrix(pPdfPoint);

            BBRectangleF oRect = new BBRectangleF(oLowerLeft.X, oLowerLeft.Y, oUpperRight.X - oUpperLeft.X, oUpperLeft.Y - oLowerLeft.Y);
            
            // Calculate new dimension
            float iSize = 0;
            // Handles are compared by reference against the four stretch handles; any other point
            // leaves iSize at 0.
            if (pControlPoint == pControlPoint.Annotation.ControlPointStretchLeft)
            {
                iSize = oPoint.X - oTargetPoint.X;
            }
            else if (pControlPoint == pControlPoint.Annotation.ControlPointStretchRight)
            {
                iSize = oTargetPoint.X - oPoint.X;
            }
            else if (pControlPoint == pControlPoint.Annotation.ControlPointStretchTop)
            {
                iSize = oTargetPoint.Y - oPoint.Y;
            }
            else if (pControlPoint == pControlPoint.Annotation.ControlPointStretchBottom)
            {
                iSize = oPoint.Y - oTargetPoint.Y;
            }

            // The same amount is passed for both axes, so width and height change together.
            oRect.Inflate(iSize, iSize);

            // Circle!
            if (oRect.Width != oRect.Height)
            {
                BBPointF oCenter = GraphicUtil.FindCenter(oRect);
                float iMaxSize = Math.Min(oRect.Width, oRect.Height) / 2;
                oRect.X = oCenter.X - iMaxSize;
                oRect.Y = oCenter.Y - iMaxSize;
                oRect.Width = iMaxSize * 2;
                oRect.Height = iMaxSize * 2;
            }

            return oRect;
        }

        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            // The screen point is cached here, and mouse up resets it to Empty.
            m_oCachedScreenPoint = pScreenPoint;
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
            // The region starts with the current preview bounds, so the invalidation erases the
            // old preview as well as painting the new one.
            System.Drawing.Region oInvalid = new System.Drawing.Region(CreateInvalidRect().ToGDI());
            AnnotationCircle pCircle = pControlPoint.Annotation as AnnotationCircle;
            BBPointF oPdfPoint;

            if (pControlPoint.Annotation is AnnotationMeasureDiameter || this.SHIFTDown)
            {
                // Corner-style handles are constrained to the diagonal through the opposite
                // control point, and the snap call receives the resulting angle.
                if (pControlPoint.BallType != ControlPoint.TypeEnum.Stretch)
                {
                    // Apply the shift point
                    BBPointF pScreenPdfPoint = oCanvas.ScreenToPDF(pScreenPoint);
                    BBPointF pShiftPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                    PDFVectorDataSnapAngle iSnapAngle;
                    BBPointF oShiftScreenPoint = this.GetShiftPoint(pScreenPdfPoint, pShiftPoint, out iSnapAngle);
                    oPdfPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oShiftScreenPoint, iSnapAngle, true, true, true);
                }
                else
                {
                    // Stretch handles update only the preview and return early after disposing the
                    // region. An Empty result leaves the preview unchanged and invalidates
                    // nothing.
                    BBPointF oShiftScreenPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oCanvas.ScreenToPDF(pScreenPoint), true, true, true);
                    BBRectangleF oNewRect = this.CalculateStretchRect(pControlPoint, oShiftScreenPoint);
                    if (!oNewRect.IsEmpty)
                    {
                        m_oRect = oCanvas.PDFToScreen(oNewRect);
                        oInvalid.Union(this.CreateInvalidRect().ToGDI());
                        oCanvas.Invalidate(oInvalid);
                    }

                    oInvalid.Dispose();
                    return;
                }
            }
            else
            {
                oPdfPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oCanvas.ScreenToPDF(pScreenPoint), true, true, true);
            }

            // In the unconstrained and diagonal cases, the circle computes the rectangle spanned
            // by the moved handle, which is converted to screen space for the preview.
            m_oRect = oCanvas.PDFToScreen(pCircle.CalculateNewRectangle(pControlPoint, oPdfPoint));
            oInvalid.Union(this.CreateInvalidRect().ToGDI());
            oCanvas.Invalidate(oInvalid);
            oInvalid.Dispose();
        }

        /// <summary>
        /// Maps the screen preview into PDF space, takes the bounds of its rotated form through the
        /// annotation matrix and converts back with a margin of 2, so a rotated preview is fully
        /// repainted. Returns Empty when no control point is being dragged.
        /// </summary>
        private BBRectangleF CreateInvalidRect()
        {
            if (m_oControlPoint == null)
                return BBRectangleF.Empty;

            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
            BBRectangleF pPdfRect = oCanvas.ScreenToPDF(m_oRect);
            BBRectangleF pRotatedRect = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(pPdfRect);
            BBRectangleF pInvalidRect = oCanvas.PDFToScreen(pRotatedRect);
            pInvalidRect.Inflate(2, 2);

            return pInvalidRect;
        }

        /// <summary>
        /// Repeats the move logic but commits. Stretch handles set the circle's RectangleF,
        /// reformat its measure and rebuild it inside Edit, then refresh the whole window. Other
        /// handles go through MoveControlPoint and refresh annotations only. An Empty stretch
        /// rectangle falls through to the MoveControlPoint path with the snapped point.
        /// </summary>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
            DocumentContext oContext = oCanvas.DocumentContext;
            if (oContext == null)
                return;

            AnnotationCircle pCircle = pControlPoint.Annotation as AnnotationCircle;
            ControlPoint pOpposite = pCircle.GetOppositeControlPoint(pControlPoint);
            BBPointF oPdfPoint;

            if (pControlPoint.Annotation is AnnotationMeasureDiameter || this.SHIFTDown)
            {
                if (pControlPoint.BallType != ControlPoint.TypeEnum.Stretch)
                {
                    // Apply the shift point
                    BBPointF pScreenPdfPoint = oCanvas.ScreenToPDF(pScreenPoint);
                    BBPointF pShiftPoint = pOpposite.PointF;
                    PDFVectorDataSnapAngle iSnapAngle;
                    BBPointF oShiftScreenPoint = this.GetShiftPoint(pScreenPdfPoint, pShiftPoint, out iSnapAngle);
                    oPdfPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oShiftScreenPoint, iSnapAngle, true, true, false);
                }
                else
                {
                    oPdfPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oCanvas.ScreenToPDF(pScreenPoint), true, true, true);
                    BBRectangleF oNewRect = this.CalculateStretchRect(pControlPoint, oPdfPoint);
                    if (!oNewRect.IsEmpty)
                    {
                        pCircle.Edit();
                        pCircle.RectangleF = oNewRect;
                        pCircle.ReformatMeasure(false, false);
                        pCircle.Rebuild();

                        m_oCachedScreenPoint = BBPointF.Empty;
                        m_oRect = BBRectangleF.Empty;
                        ((IRefreshView)Redline.Core).DoViewRefresh(oContext.Document, GraphicsUtil.RefreshFlags.RefreshWindow);
                        return;
                    }
                }
            }
            else
            {
                // Check snap point
                oPdfPoint = this.UnitsManager.GetSnapPointPDF(oCanvas, oCanvas.ScreenToPDF(pScreenPoint), true, true, false);
            }

            // Make sure this isn't the same point, near it, or a snap point near it
            if (pCircle.BackThroughTheAAMatrix(oPdfPoint).CompareWidthOrHeight(pCircle.BackThroughTheAAMatrix(pOpposite.PointF)))
                return;

            // Reached only when CompareWidthOrHeight is false for the drop point against the
            // opposite point in the unrotated frame. When it is true, the method returns without
            // moving anything and leaves the preview fields set.
            pCircle.MoveControlPoint(pControlPoint, oPdfPoint);

            // Clearing the cached point and the preview stops PaintControlPoint from drawing the
            // outline after the commit.
            m_oCachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;
            ((IRefreshView)Redline.Core).DoViewRefresh(oContext.Document, GraphicsUtil.RefreshFlags.Annotations);
        }

        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            this.UnitsManager.DrawSnapContentWidget(this.ActiveDocumentCanvas, pGraphics);
            // The snap widget is drawn on every paint, but the preview ellipse only while a
            // rectangle is set and a control point is active. The graphics are set up for the
            // circle's rotation relative to the opposite handle.
            if (!m_oRect.IsEmpty && m_oControlPoint != null)
            {
                AnnotationCircle pCircle = m_oControlPoint.Annotation as AnnotationCircle;
                if (pCircle != null)
                {
                    ControlPoint pOpposite = pCircle.GetOppositeControlPoint(m_oControlPoint);
                    this.ActiveDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, pCircle, pOpposite, 1.0f, 1.0f, false);
                    pGraphics.DrawEllipse(pGraphics.CreatePen(PDFColors.Red), m_oRect);
                }
            }
        }
    }
}
