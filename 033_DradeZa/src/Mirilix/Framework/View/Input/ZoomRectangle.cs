using System;
using DradeZa.Annotations;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Framework.View.Input.Select;
using DradeZa.Misc;

namespace Mirilix.Framework.View.Input
{
    /// <summary>
    /// Drag zooms to the dragged rectangle. A click zooms around the point, and holding Ctrl makes
    /// the click zoom out.
    /// </summary>
    public class ZoomRectangle : SelectRectangle
    {
        private System.Windows.Forms.Cursor m_cCursorZoomIn;
        private System.Windows.Forms.Cursor m_cCursorZoomOut;
        private System.Windows.Forms.Cursor m_cCursor;

        public ZoomRectangle(string pKey)
            : base(pKey)
        {
            m_cCursorZoomIn = LoadCursor("ZoomIn.cur");
            m_cCursorZoomOut = LoadCursor("ZoomOut.cur");

            m_cCursor = m_cCursorZoomIn;

            OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(ZoomRectangle_OnSelectRectangle);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            PointF ptDown = ScreenRectangleMousePosition;

            // Test to see if we are looking for a rectangle or if there was a single point clicked
            if (Math.Abs(ptDown.X - e.X) < 6 && Math.Abs(ScreenRectangleMousePosition.Y - e.Y) < 6)
            {
                // Interrupt the rectangle zoom
                m_bGettingRectangle = false;

                // 1.333 and 0.75 are near reciprocals, so a click followed by a Ctrl-click roughly
                // restores the zoom.
                float fZoom = 1.333333f; // 133% by default
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    fZoom = 0.75f; // 75% when control is held

                ActiveDocumentCanvas.ZoomToPoint(e.Location, fZoom);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        public override string Message
        {
            get
            {
                return Properties.Resources.StrZoomRectangleMsg;
            }
        }

        private void ZoomRectangle_OnSelectRectangle(RectangleF theRect, bool theCancel)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
            oCanvas.ZoomToRectangle(theRect);
        }

        /// <summary>
        /// Gets the cursor to use.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return m_cCursor;
            }
        }

        /// <summary>
        /// Switches the cursor when the control is pressed to zoom out instead of in.
        /// </summary>
        protected internal override void OnCTRLDown()
        {
            // The view cursor and the field are changed together so the Cursor property matches
            // what is shown.
            Redline.Core.InputManager.SetDocumentViewCursor(m_cCursorZoomOut);
            m_cCursor = m_cCursorZoomOut;
        }

        /// <summary>
        /// Switches the cursor when the control is released to zoom in instead of out.
        /// </summary>
        protected internal override void OnCTRLUp()
        {
            Redline.Core.InputManager.SetDocumentViewCursor(m_cCursorZoomIn);
            m_cCursor = m_cCursorZoomIn;
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
    }
}
