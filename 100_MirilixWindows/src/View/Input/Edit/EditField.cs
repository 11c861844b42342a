using System.Diagnostics.CodeAnalysis;

using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

using BBPoint = Mirilix.Core.Graphics.BBPointF;
using BBRectangle = Mirilix.Core.Graphics.BBRectangleF;
using GDIPoint = System.Drawing.Point;
using GDIRectangle = System.Drawing.Rectangle;
using GDIRegion = System.Drawing.Region;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit  {
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// This is an abstract base class to edit an rectangular area markup
    /// </summary>
    public abstract class EditField : EditMarkup {
        /// <summary>
        /// Screen-space preview outline of the resized markup, or Empty when no drag is in
        /// progress. Painting and invalidation both read it.
        /// </summary>
        protected BBRectangle m_oRect;

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="pInputManager">Instance of InputManager class to link in program</param>
        /// <param name="pUnitsManager">An instance of the UnitsManager</param>
        /// <param name="pBatchAnnotationManager">An instance of the BatchAnnotationManager</param>
        /// <param name="pKey">The key to register this object with the input manager</param>
        public EditField(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) :
            base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey) {
            m_oRect = BBRectangle.Empty;
        }

        public override void Reset() {
            m_oRect = BBRectangle.Empty;
            base.Reset();
        }

        /// <summary>
        /// Called when the mouse moves while scaling
        /// </summary>
        /// <param name="pControlPoint">The control point the mouse is over</param>
        /// <param name="pScreenPoint">The position in the view coordinates</param>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPoint pScreenPoint) {
            //we don't want to actully redraw the markup, just draw a rectangle to show the markup would be resized
            m_oCachedScreenPoint = pScreenPoint;
            // The old outline is captured before m_oRect changes and the new one is added after,
            // so one invalidate clears the old outline and draws the new one.
            DocumentCanvas oDocCanvas = this.ActiveDocumentCanvas;

            //calc a region of painted stuff to invalidate the view 
            var refinval = new GDIRegion(CreateInvalidRect().ToGDI());

            Annotation oAnn = pControlPoint.Annotation;
            BBPoint oPointToSnap = oDocCanvas.ScreenToPDF(pScreenPoint);
            // The trailing argument is true here and false on mouse up, so the preview and the
            // applied point may snap under different settings.
            BBPoint oSnapPDFPoint = this.UnitsManager.GetSnapPointPDF(oDocCanvas, oPointToSnap, SupportSnapToContent, SupportSnapToMarkup, true);
            // The snapped point goes through the annotation's own resize math and is then brought
            // back to screen space, because the outline is stored in view coordinates.
            m_oRect = oDocCanvas.PDFToScreen(oAnn.CalculateNewRectangle(pControlPoint, oSnapPDFPoint));

            //add new area to reigon to invalidate
            refinval.Union(CreateInvalidRect().ToGDI());

            oDocCanvas.Invalidate(refinval);
            refinval.Dispose();
        }

        /// <summary>
        /// Creates the rect used for invalidatePaint
        /// </summary>
        /// <returns>The rect computed</returns>
        private BBRectangle CreateInvalidRect() {
            // Grows the outline by one unit on every side so the invalidated area covers the whole
            // stroke. For example, {10,20,100,50} becomes {9,19,102,52}.
            return new BBRectangle(m_oRect.X - 1, m_oRect.Y - 1, m_oRect.Width + 2, m_oRect.Height + 2);
        }

        /// <summary>
        /// Called when we have the mouse up over the view
        /// </summary>
        /// <param name="pControlPoint">The control point the mouse is over</param>
        /// <param name="pScreenPoint">The position in the view coordinates</param>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPoint pScreenPoint) {
            DocumentCanvas oDocCanvas = ActiveDocumentCanvas;
            DocumentContext oDocContext = oDocCanvas.DocumentContext;
            if (oDocContext == null) {
                return;
            }
            // The release position is snapped again rather than reusing the preview, so the
            // applied size comes from the final mouse position.
            BBPoint oPoint = UnitsManager.GetSnapPointPDF(oDocCanvas, oDocCanvas.ScreenToPDF(pScreenPoint), SupportSnapToContent, SupportSnapToMarkup, false);
            ControlPoint oOppositeCP = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            // Stops the resize when the dragged point and its opposite control point match in
            // width or height. Such a resize would collapse the markup to zero size.
            if (GraphicUtil.CompareWidthOrHeight(oPoint, oOppositeCP.PointF)) {
                return;
            }
            pControlPoint.Annotation.MoveControlPoint(pControlPoint, oPoint);
            ((IRefreshView)Redline.Core).DoViewRefresh(oDocContext.Document, GraphicsUtil.RefreshFlags.Refresh100);
        }

        /// <summary>
        /// Asks the object to paint anything it wants to overlay on the control point
        /// </summary>
        /// <param name="pGraphics">The graphics object to use to paint</param>
        /// <param name="pControlPoint">The control point being painted</param>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint) {
            UnitsManager.DrawSnapContentWidget(ActiveDocumentCanvas, pGraphics);

            // When no move has happened since the last Reset, m_oRect is Empty and only the snap
            // widget is drawn.
            if (m_oRect != BBRectangle.Empty) {
                pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Red), m_oRect);
            }
        }
    }
}
