using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Framework.View.Input;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Framework.View.Input.Get
{
    /// <summary>
    /// Interaction mode to pick PDF colors.
    /// </summary>
    public class GetPDFColor : AInteraction, IGetPDF
    {
        /// <summary>
        /// The preview is a 64 px square placed 16 px from the canvas's bottom-right corner.
        /// Example: on an 800x600 canvas it starts at 720,520.
        /// </summary>
        private static int CIRCLE_SIZE = 64;
        private static int CIRCLE_OFFSET = 16;

        private GetStatusEnu eStatus;
        private BBColor oColor;
        private Cursor m_pCustomCursor;

        /// <summary>
        /// Mode constructor
        /// </summary>
        /// <param name="pKey">Unique key</param>
        public GetPDFColor(string pKey)
            : base(pKey)
        {
            m_pCustomCursor = AInteraction.LoadCursor("EyeDropper.cur");
            // Closing the application cancels a pick that is still in progress.
            Redline.Core.OnRedlineClosing += new Handler(this.AbortBeforeExit);
        }

        /// <summary>
        /// Picking a color is allowed regardless of document security
        /// </summary>
        /// <param name="pDocSecurityFlags">Document security flags</param>
        /// <returns>Always true</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        /// <summary>
        /// Gets the cursor to apply
        /// </summary>
        public override Cursor Cursor
        {
            get { return m_pCustomCursor; }
        }

        /// <summary>
        /// Gets the message to display in the status bar
        /// </summary>
        public override string Message
        {
            get { return Mirilix.Properties.Resources.StrSelectColor; }
        }

        /// <summary>
        /// Gets a boolean indicating if it is allowed to select objects in Edit Mode
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a boolean indicating if allows temporary of permanent creation of Annotations, Forms and Measurements while in this Input Mode
        /// </summary>
        public override bool SupportsTempAnnotations
        {
            get { return true; }
        }

        /// <summary>
        /// Retrieves the flag indicating document switching support.
        /// </summary>
        public bool AllowDocumentSwitching
        {
            get { return false; }
        }

        private void AbortBeforeExit()
        {
            // Only a pick in progress becomes Cancelled. A completed pick keeps its colour.
            if (eStatus == GetStatusEnu.InProgress)
                eStatus = GetStatusEnu.Cancelled;
        }

        /// <summary>
        /// Called just before switching the active document of the DocumentCanvas occurs
        /// </summary>
        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            // Switching between views of the same document keeps the pick going. A switch to
            // another document, or to or from no document, cancels it.
            if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document)
            {
                // Document is same, so no worries.
                return;
            }

            // Active canvas is switching. Stop getting color.
            if (eStatus == GetStatusEnu.InProgress)
                eStatus = GetStatusEnu.Cancelled;
        }

        /// <summary>
        /// Called just before switching to a new interaction mode occurs
        /// </summary>
        /// <param name="pNewMode">New Interaction mode that will be switched to</param>
        /// <param name="pPush">True if pNewMode is to be pushed onto the stack, false if popped</param>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Any mode switch cancels a pick that is still in progress.
            if (eStatus == GetStatusEnu.InProgress)
                eStatus = GetStatusEnu.Cancelled;
        }

        #region Mouse Overrides
        /// <summary>
        /// Called when the mouse moves
        /// </summary>
        /// <param name="DocumentCanvas">DocumentCanvas that the event occurred in</param>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            BBColor backgroundColor = GetBackgroundColorAtPoint(e.X, e.Y);
            // Comparing ARGB values means the preview is redrawn only when the sampled colour
            // changes. The 8 px margin also covers the preview's outline.
            if (eStatus == GetStatusEnu.InProgress && backgroundColor.ToArgb() != oColor.ToArgb())
            {
                oColor = backgroundColor;
                RectangleF rect = GetPreviewCircleRect().ToGDI();
                rect.Inflate(8f, 8f);
                pDocumentCanvas.Invalidate(Rectangle.Round(rect));
            }
        }

        /// <summary>
        /// Called when the left mouse button is pressed down
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="annotation">The top-most annotation</param>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Color picked. Stop.
            if (eStatus == GetStatusEnu.InProgress)
            {
                // Only the first click while the pick is in progress records a colour. Later
                // clicks leave it unchanged.
                oColor = GetBackgroundColorAtPoint(e.X, e.Y);
                eStatus = GetStatusEnu.Complete;
            }
        }

        /// <summary>
        /// Gets color from UI
        /// </summary>
        private BBColor GetBackgroundColorAtPoint(int x, int y)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            // Do nothing.
            if (pDocumentCanvas == null)
                return BBColor.Transparent;

            // Hover preview is in target area.
            BBRectangleF rcPreview = GetPreviewCircleRect();
            // The preview is skipped, with a 2 px margin for its outline, so the eyedropper never
            // samples its own swatch. Transparent is returned there instead.
            rcPreview.Inflate(2f, 2f);
            if (rcPreview.Contains((float)x, (float)y))
                return BBColor.Transparent;
            
            // Get screen RGB values
            Graphics oGraphics = pDocumentCanvas.CreateGraphics();
            IntPtr hdc = oGraphics.GetHdc();
            // GetPixel reads the pixel shown on the canvas, so it samples whatever is drawn there.
            // FromWin32 turns the result into a colour.
            Color oColor = ColorTranslator.FromWin32((int) GDI32.GetPixel(hdc, x, y));
            // The device context is released before the Graphics object is disposed.
            oGraphics.ReleaseHdc(hdc);
            oGraphics.Dispose();

            return oColor.ToBBColor(); 
        }

        /// <summary>
        /// Gets the rectangle of the circular hover preview of the color under the cursor
        /// </summary>
        private BBRectangleF GetPreviewCircleRect()
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

            // Do nothing.
            if (pDocumentCanvas == null)
                return BBRectangleF.Empty;
            
            return new BBRectangleF(pDocumentCanvas.Width - CIRCLE_OFFSET - CIRCLE_SIZE, pDocumentCanvas.Height - CIRCLE_OFFSET - CIRCLE_SIZE, CIRCLE_SIZE, CIRCLE_SIZE);
        }
        #endregion

        #region AInteraction Overrides

        /// <summary>
        /// Paints the input
        /// </summary>
        /// <param name="pdfGraphics">PDFGraphics to paint to</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
            IPDFBrush pBrush = pGraphics.CreateBrush(oColor);
            // The swatch is a rectangle with corners of radius 6, filled with the current colour
            // and outlined in black.
            IPDFGraphicsPath pHoverCircle = pGraphics.CreateGraphicsPathRoundedRectangle(GetPreviewCircleRect(), 6);
            pGraphics.FillPath(pBrush, pHoverCircle);
            IPDFPen pPen = pGraphics.CreatePen(PDFColors.Black);
            pGraphics.DrawPath(pPen, pHoverCircle);
            pPen.Dispose();
            pHoverCircle.Dispose();
            ((IDisposable)pBrush).Dispose();
        }

        /// <summary>
        /// Called when this interaction is switched to
        /// </summary>
        public override void Init()
        {
            // Every pick starts transparent and in progress, so no colour carries over from an
            // earlier pick.
            oColor = BBColor.Transparent;
            eStatus = GetStatusEnu.InProgress;
        }

        /// <summary>
        /// Current status
        /// </summary>
        public GetStatusEnu Status
        {
            get { return eStatus; }
        }

        /// <summary>
        /// Returns the BBColor.
        /// </summary>
        public BBColor AquireColor()
        {
            // Reading the colour ends the pick. It returns the last colour hovered or clicked,
            // which is transparent if none was sampled.
            eStatus = GetStatusEnu.Cancelled;
            return oColor;
        }
        #endregion
    }
}
