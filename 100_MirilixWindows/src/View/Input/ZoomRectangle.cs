using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.View.Input
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>Zooms to a clicked point or a selected rectangle</summary>
    public class ZoomRectangle : SelectRectangle
    {
        #region Constructors

        /// <summary>
        /// Zoom in and out are reciprocals, 1.333333 * 0.75 ≈ 1, so one click in and one Ctrl-click
        /// out return to about the starting zoom.
        /// </summary>
        internal const float ZOOM_IN_SCALE = 1.333333f;
        internal const float ZOOM_OUT_SCALE = 0.75f;
        private Cursor m_oCurrent;

        /// <summary>Constructor for ZoomRectangle</summary>

        public ZoomRectangle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
        {
            m_oCurrent = CursorManager.ZoomIn;

            OnSelectRectangle += new SelectRectangleHandler(ZoomRectangle_OnSelectRectangle);
        }

        #endregion Constructors

        #region Events

        /// <summary>Occurs when mouse released</summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Check for a "click" where the mouse doesn't move more than 6 pixels.
            if (Math.Abs(ScreenRectangleMousePosition.X - e.X) < 6 &&
                 Math.Abs(ScreenRectangleMousePosition.Y - e.Y) < 6)
            {
                // A click is not a rectangle selection, so the base rectangle handling is skipped
                // entirely.
                m_bGettingRectangle = false;
                // Reset the screen rect since we are no longer selecting with it.
                var factor = (Control.ModifierKeys & Keys.Control) == Keys.Control ? ZOOM_OUT_SCALE : ZOOM_IN_SCALE;
                
                // Ctrl is read at release time, not at press time.
                ActiveDocumentCanvas.DocumentContext.ZoomToPoint(new BBPointF(e.X, e.Y), factor);
            }
            else
            {
                // A drag of 6 px or more on either axis is handled as a rectangle and ends in
                // ZoomRectangle_OnSelectRectangle.
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        #endregion Events

        #region Properties

        /// <summary>Gets the message</summary>
        public override string Message { get { return CoreLoc.Translated.StrZoomRectangleMsg; } }

        public override Cursor Cursor { get { return m_oCurrent; } }

        /// <summary>
        /// The cursor field and the displayed cursor are kept in step so that Cursor reports what
        /// is shown.
        /// </summary>
        protected internal override void OnCTRLDown()
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;

            InputManager.SetDocumentViewCursor(CursorManager.ZoomOut);
            m_oCurrent = CursorManager.ZoomOut;
        }

        protected internal override void OnCTRLUp()
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;

            InputManager.SetDocumentViewCursor(CursorManager.ZoomIn);
            m_oCurrent = CursorManager.ZoomIn;
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
        #endregion Properties

        /// <summary>
        /// Ctrl-drag zooms out, by the smaller of the rectangle's width and height ratios to the
        /// visible page, so the current view fits within the drawn area.
        /// </summary>
        private void ZoomRectangle_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {

                var context = Redline.Core.ActiveDocumentContext;
                if (context != null)
                {
                    BBRectangleF unscaledScreenExtents = context.DocumentCanvas.GetPDFPageViewRectangleNoOffset();

                    var pageExtents = context.DocumentCanvas.ScreenToPDF(pRectangle);

                    // Example: a rectangle covering half the view width and a quarter of its
                    // height gives 0.5 and 0.25, so the zoom factor is 0.25.
                    var xRatio = pageExtents.Width / unscaledScreenExtents.Width;
                    var yRatio = pageExtents.Height / unscaledScreenExtents.Height;
                    var smallerFactor = Math.Min(xRatio, yRatio);

                    context.ZoomToPoint(pRectangle.CenterPoint, smallerFactor);
                }
            }
            else
            {
                // Without Ctrl, the dragged screen rectangle fills the view.
                ActiveDocumentCanvas.DocumentContext.ZoomToRectangle(pRectangle);
            }
        }
    }
}
