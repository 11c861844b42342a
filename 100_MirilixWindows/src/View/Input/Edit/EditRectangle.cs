using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using System.Drawing;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Resize interaction for rectangle markups. While a handle is dragged, a screen-space preview
    /// rectangle is shown, and the change is applied on release.
    /// </summary>
    public class EditRectangle : EditMarkup
    {
        #region fields

        /// <summary>
        /// Contains the screen rectangle during editing of the markup
        /// </summary>
        protected BBRectangleF m_oRect;
        #endregion

        /// <summary>
        /// Constructs a new <see cref="EditRectangle"/> with the specified arguments.
        /// </summary>
        /// <param name="pInputManager">The current input manager</param>
        /// <param name="pUnitsManager">The current units manager</param>
        /// <param name="pBatchAnnotationManager">The batch annotation manager</param>
        /// <param name="pKey">The key for which set of interactions are used to edit this markup</param>
        public EditRectangle(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Empty means no drag preview is shown.
            m_oRect = BBRectangleF.Empty;
        }

        #region operations

        /// <summary>
        /// Overridden check for security rights to change a rectangle.
        /// </summary>
        /// <param name="pDocSecurityFlags">The current document security rights</param>
        /// <returns>true if the user has enough rights to change the area on the document</returns>
        public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Missing flags deny the edit.
            if (pDocSecurityFlags == null) { return false; }
            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Removes state for editing
        /// </summary>
        public override void Reset()
        {
            // The preview is cleared before the base state is reset.
            m_oRect = BBRectangleF.Empty;

            base.Reset();
        }

        /// <summary>
        /// The Shift constraint makes the rectangle square in the annotation's unrotated space. For
        /// example, start (0,0) and point (30,−10) give (10,−10). This reads
        /// m_oActiveAnnotations[0], so at least one active annotation is required.
        /// </summary>
        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;
            Annotation annotBeingEdited = m_oActiveAnnotations[0];
            if (annotBeingEdited == null) return pPoint;

            // Working unrotated keeps the square aligned with the annotation's own axes. The
            // result is mapped back at the end.
            pPoint = annotBeingEdited.BackThroughTheAAMatrix(pPoint);
            pStartPoint = annotBeingEdited.BackThroughTheAAMatrix(pStartPoint);

            float x = pPoint.X - pStartPoint.X;
            float y = pPoint.Y - pStartPoint.Y;

            // The shorter side wins, so the square never extends past the pointer on either axis.
            float minVal = System.Math.Min(System.Math.Abs(x), System.Math.Abs(y));

            if (x < 0)
            {
                x = -minVal; //minus sign forces output to be the negative of the input
                if (y < 0)
                {
                    y = -minVal; //minus sign forces output to be the negative of the input
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
                else
                {
                    y = minVal;
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
            }
            else
            {
                x = minVal;
                if (y < 0)
                {
                    y = -minVal; //minus sign forces output to be the negative of the input
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                }
                else
                {
                    y = minVal;
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                }
            }

            BBPointF outVal = new BBPointF(pStartPoint.X + x, pStartPoint.Y + y);
            return annotBeingEdited.ThroughTheAAMatrix(outVal);
        }

        /// <summary>
        /// Adds the bounds of the current pen size to the specified region
        /// </summary>
        /// <returns>The region of the screen that is invalid</returns>
        BBRectangleF CreateInvalidRect()
        {
            // Without a dragged handle there is nothing to repaint.
            if (m_oControlPoint == null) return BBRectangleF.Empty;

            DocumentCanvas documentView = ActiveDocumentCanvas;
            BBRectangleF pdfRect = documentView.ScreenToPDF(m_oRect);
            // The bounding box of the rotated preview in page space.
            BBRectangleF annotClientRect = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(pdfRect);
            BBRectangleF clientRect = documentView.PDFToScreen(annotClientRect);

            // Two pixels of slack for the preview outline.
            clientRect.Inflate(2, 2);
            return clientRect;
        }
        #endregion

        #region markup edits

        public override bool SupportSnapToContent => true;

        /// <summary>
        /// Pure virtual subclasses must provide a mechanism for moving markups to a new size.
        /// </summary>
        /// <param name="pControlPoint">ControlPoint for this markup</param>
        /// <param name="pScreenPoint">The location pControlPoint should be located.</param>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;

            DocumentCanvas documentView = ActiveDocumentCanvas;
            //store off the previous invalid region
            var invalid = new System.Drawing.Region(CreateInvalidRect().ToGDI());

            AnnotationSquare pAnnotationSquare = pControlPoint.Annotation as AnnotationSquare;
            BBPointF pdfAdjustedPoint;

            // Middle handles move a single edge and are never squared.
            if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Middle)
            {
                pdfAdjustedPoint = documentView.ScreenToPDF(pScreenPoint);

                // The opposite handle is the fixed corner of the square.
                BBPointF startPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;

                PDFVectorDataSnapAngle snap;
                BBPointF ScreenPoint = GetShiftPoint(pdfAdjustedPoint, startPoint, out snap);
                pdfAdjustedPoint = UnitsManager.GetSnapPointPDF(documentView, ScreenPoint, snap, SupportSnapToContent, SupportSnapToMarkup, true);
            }
            else
            {
                pdfAdjustedPoint = UnitsManager.GetSnapPointPDF(documentView, documentView.ScreenToPDF(pScreenPoint), SupportSnapToContent, SupportSnapToMarkup, true);
            }

            // This assumes the annotation is an AnnotationSquare; any other type would fail on the
            // cast result.
            m_oRect = documentView.PDFToScreen(pAnnotationSquare.CalculateNewRectangle(pControlPoint, pdfAdjustedPoint));

            //expand the invalid region to included the new invalid region
            invalid.Union(CreateInvalidRect().ToGDI());
            //force a refresh
            documentView.Invalidate(invalid);
            invalid.Dispose();
        }

        /// <summary>
        /// Pure virtual subclasses must react to the resizing of a associated markup.
        /// </summary>
        /// <param name="pControlPoint">ControlPoint for the markup</param>
        /// <param name="pScreenPoint">The location where the control point should be set to.</param>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas documentView = ActiveDocumentCanvas;
            DocumentContext documentContext = documentView.DocumentContext;
            if (documentContext == null)
            {
                return;
            }

            AnnotationSquare pAnnotationSquare = pControlPoint.Annotation as AnnotationSquare;
            var pOpposite = pAnnotationSquare.GetOppositeControlPoint(pControlPoint);

            BBPointF pdfAdjustedPoint;

            if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Middle)
            {
                pdfAdjustedPoint = documentView.ScreenToPDF(pScreenPoint);
                BBPointF startPoint = pOpposite.PointF;
                PDFVectorDataSnapAngle snap;
                BBPointF ScreenPoint = GetShiftPoint(pdfAdjustedPoint, startPoint, out snap);
                pdfAdjustedPoint = UnitsManager.GetSnapPointPDF(documentView, ScreenPoint, snap, SupportSnapToContent, SupportSnapToMarkup, false);
            }
            else
            {
                pdfAdjustedPoint = UnitsManager.GetSnapPointPDF(documentView, documentView.ScreenToPDF(pScreenPoint), SupportSnapToContent, SupportSnapToMarkup, false);
            }

            // When this check between the new point and the opposite handle is true, the release
            // is dropped without moving anything.
            if (pAnnotationSquare.BackThroughTheAAMatrix(pdfAdjustedPoint).CompareWidthOrHeight(
                     pAnnotationSquare.BackThroughTheAAMatrix(pOpposite.PointF)))
            {
                return;
            }

            // Log a swap event if this is a midpoint control point
            if (pControlPoint.BallType == ControlPoint.TypeEnum.Middle)
            {
                // Analytics are sent only for middle handles on annotations that opt in.
                if (pAnnotationSquare.SupportsMidPointControlPointMoveAnalyticsLogging)
                {
                    UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Canvas, "MovedMidPointControlPoint");
                }
            }

            // The move is applied before the preview state is cleared and the view refreshed.
            pAnnotationSquare.MoveControlPoint(pControlPoint, pdfAdjustedPoint);

            m_oCachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;

            (Redline.Core as IRefreshView).DoViewRefresh(documentContext.Document, GraphicsUtil.RefreshFlags.NewAnnotations);
        }

        /// <summary>
        /// Pure virtual subclasses must display their content for editing.  Current editing state is stored in the markup class
        /// </summary>
        /// <param name="pGraphics">The graphics to which the control point is to be painted</param>
        /// <param name="pControlPoint">ControlPoint that should be painted</param>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            if (this.SupportSnapToContent || this.SupportSnapToMarkup)
            {
                UnitsManager.DrawSnapContentWidget(ActiveDocumentCanvas, pGraphics);
            }

            // The preview is drawn only while a drag is in progress.
            if (m_oRect != BBRectangleF.Empty && m_oControlPoint != null)
            {
                AnnotationSquare annot = m_oControlPoint.Annotation as AnnotationSquare;
                if (annot != null)
                {
                    var opposite = annot.GetOppositeControlPoint(m_oControlPoint);
                    // The rotation is set up around the opposite handle so the screen rectangle
                    // lines up with the rotated markup.
                    ActiveDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, annot, opposite, 1f, 1f, false);
                    pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Black), m_oRect);
                }
            }
        }
        #endregion
    }
}
