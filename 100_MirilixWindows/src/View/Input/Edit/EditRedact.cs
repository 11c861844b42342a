using System;
using Mirilix.Core.Graphics;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Resize interaction for redaction marks. While a handle is dragged, only a preview rectangle
    /// in screen coordinates changes; the annotation itself is moved on release.
    /// </summary>
    public class EditRedact : EditMarkup
    {
        #region Constructor

        /// <summary>
        /// Initiate the object.
        /// </summary>
        protected BBRectangleF m_oRect = BBRectangleF.Empty;

        public EditRedact(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {

        }

        /// <summary>
        /// Redaction marks are editable only where the document allows commenting; missing security
        /// flags deny editing.
        /// </summary>
        public override Boolean ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }

            return pDocSecurityFlags.CanComment;
        }

        public override void Reset()
        {
            // The preview rectangle is cleared before the base reset so that PaintControlPoint
            // stops drawing a stale outline.
            m_oRect = BBRectangleF.Empty;
            base.Reset();
        }

        #endregion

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
            var markupRedact = pControlPoint.Annotation as AnnotationRedact;

            // Calculate the resized annotation
            var newPointLocation = UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(pScreenPoint));
            // The region was built from the previous rectangle before m_oRect is replaced, so one
            // invalidation both erases the old outline and draws the new one.
            m_oRect = documentCanvas.PDFToScreen(markupRedact.CalculateNewRectangle(pControlPoint, newPointLocation));

            // Rectangle calculated is smaller than the required rectangle, that is why add some values
            region.Union(CreateInvalidRect().ToGDI());

            // Invalidate
            documentCanvas.Invalidate(region);
            region.Dispose();
        }

        /// <summary>
        /// Create region for invalidating.
        /// </summary>
        /// <returns></returns>
        private BBRectangleF CreateInvalidRect()
        {
            // Grows the rectangle by one pixel on every side so the outline stroke is repainted;
            // (10,20,30,40) becomes (9,19,32,42).
            return new BBRectangleF(m_oRect.X - 1, m_oRect.Y - 1, m_oRect.Width + 2, m_oRect.Height + 2);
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
            // Without a document context there is nothing to move.
            if (document == null) 
            {
                return;
            }

            // Calculate the resized annotation
            var newPointLocation = UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(pScreenPoint));
            ControlPoint pControlPointOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            // When GraphicUtil.CompareWidthOrHeight matches the new point against the opposite
            // handle, the release is dropped and the mark keeps its size.
            if (GraphicUtil.CompareWidthOrHeight(newPointLocation, pControlPointOpposite.PointF))
            {
                return;
            }
            (pControlPoint.Annotation as AnnotationRedact).MoveControlPoint(pControlPoint, newPointLocation);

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
            if (m_oRect != BBRectangleF.Empty)
            {
                // m_oRect stays Empty until the first drag move, so nothing is drawn before then.
                pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Purple), m_oRect);
            }
        }
    }
}
