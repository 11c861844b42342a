/*
 * Zooms the document view either to a dragged rectangle or, for a near-click, by a fixed step
 * around the click. ZoomRectangle extends SelectRectangle, whose rectangle drag raises
 * OnSelectRectangle, and ZoomToSelection handles that event. MouseUpLeft catches releases within 6
 * pixels of ScreenRectangleMousePosition before the base class sees them. Holding Ctrl switches
 * both paths to zooming out, and OnCTRLDown and OnCTRLUp swap the cursor to match.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Properties;

namespace Mirilix.Framework.View.Input
{
    /// <summary>
    /// Action for zooming into a rectangle on the canvas
    /// </summary>
    public class ZoomRectangle : SelectRectangle
    {
        #region Private Members

        private Cursor zoomInCursor;
        private Cursor zoomOutCursor;
        private Cursor currentCursor;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiate the zoom in action
        /// </summary>
        public ZoomRectangle(string pKey) : base( pKey, false, false )
        {
            zoomInCursor = LoadCursor("ZoomIn.cur" );
            zoomOutCursor = LoadCursor("ZoomOut.cur" );
            // Starts with the zoom-in cursor; only the Ctrl callbacks change it.
            currentCursor = zoomInCursor;
            // Every completed rectangle selection from the base class is routed to
            // ZoomToSelection.
            this.OnSelectRectangle += this.ZoomToSelection;
        }

        #endregion

        #region Properties

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // A release less than 6 pixels from ScreenRectangleMousePosition on both axes counts
            // as a click, e.g. a press at (100, 100) released at (104, 97).
            bool small = (Math.Abs(this.ScreenRectangleMousePosition.X - (float) e.X) < 6.0 && Math.Abs(this.ScreenRectangleMousePosition.Y - (float) e.Y) < 6.0);
            if (small)
            {
                // Clearing m_bGettingRectangle and returning before the base call means no
                // rectangle is reported for a click.
                this.m_bGettingRectangle = false;
                bool isCtrl = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                // The factors are reciprocals (0.75 × 1.3333 = 1), so a Ctrl-click undoes a plain
                // click at the same point.
                float zoomFactor = isCtrl ? 0.75f : 1.33333337f;
                this.ActiveDocumentCanvas.ZoomToPoint(new BBPointF(e.X, e.Y), zoomFactor);
                return;
            }
            base.MouseUpLeft(e, pAnnotation);
        }
        public override string Message
        {
            get { return Resources.StrZoomRectangleMsg; }
        }

        public override Cursor Cursor
        {
            get { return currentCursor; }
        }

        protected internal override void OnCTRLDown()
        {
            // Sets the view cursor at once and also stores it, so later reads of Cursor return the
            // same one.
            Redline.Core.InputManager.SetDocumentViewCursor(zoomOutCursor);
            currentCursor = zoomOutCursor;
        }

        protected internal override void OnCTRLUp()
        {
            Redline.Core.InputManager.SetDocumentViewCursor(zoomInCursor);
            currentCursor = zoomInCursor;
        }

        public override bool AllowAnnotationSelection => false;

        #endregion

        #region Private Methods

        /// <summary>
        /// Zoom the document to match the selected cliprect
        /// </summary>
        private void ZoomToSelection(BBRectangleF pRectangle, bool pIsKeyDown)
        {
            // Ctrl is read when the selection is reported, so its state at release decides between
            // zooming out and zooming to the rectangle.
            if((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                var doc = Redline.Core.ActiveDocumentContext;
                if (doc != null)
                {
                    var pageRect = doc.DocumentCanvas.PDFPageViewRectangleNoOffset;
                    // The selection is converted with ScreenToPDF before being compared with
                    // PDFPageViewRectangleNoOffset.
                    var screenRect = doc.DocumentCanvas.ScreenToPDF(pRectangle);
                    // The smaller of the two ratios is used, so the current view fits within the
                    // selection. For example, a selection that is half the page wide and a quarter
                    // high zooms by 0.25.
                    var w = screenRect.Width / pageRect.Width;
                    var h = screenRect.Height / pageRect.Height;
                    // The zoom keeps the selection's centre in place; with no active document
                    // context nothing happens.
                    ActiveDocumentCanvas.ZoomToPoint(pRectangle.CenterPoint, System.Math.Min(w, h));
                }
            }
            else 
            {
                this.ActiveDocumentCanvas.ZoomToRectangle(pRectangle);         
            }
        }
        #endregion
    }
}
