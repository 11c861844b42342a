/*
 * Zooms the active document with the radial controller: each rotation event zooms in or out by one
 * fixed step about the on-screen contact point, or about the mouse cursor when nothing is on
 * screen, and a click fits the page. The step size comes from the mouse wheel sensitivity and
 * invert preferences.
 */
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Framework.View;

using Windows.UI.Input;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Windows.Wheel
{
    class ZoomWheelFunction : AWheelFunction
    {
        public ZoomWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Haptics are turned off, and rotation events arrive every 2 degrees of turn instead
            // of the default resolution.
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;
        }

        /// <summary>
        /// Fits the whole page; with no active document the click does nothing.
        /// </summary>
        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            var vDocumentContext = Redline.Core.ActiveDocumentContext;
            if (vDocumentContext is not null)
            {
                vDocumentContext.ZoomFit(ZoomFitEnu.Page);
            }
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // Only the sign of the delta is used, and a delta of exactly 0 takes the zoom-out
            // branch.
            if (args.RotationDeltaInDegrees > 0)
            {
                Zoom(true);
            }
            else
            {
                Zoom(false);
            }
        }

        private void Zoom(bool pIn)
        {
            DocumentContext vDocumentContext = Redline.Core.ActiveDocumentContext;
            if (vDocumentContext is not null)
            {
                BBPointF vMousePoint = BBPointF.Empty;
                // The stored contact position goes from form-client coordinates to screen
                // coordinates and then to canvas-client coordinates; otherwise the cursor's screen
                // position is mapped to the canvas.
                if (_onScreen)
                {
                    Point pt = new Point((int)_screenPos.X, (int)_screenPos.Y);
                    pt = _form.PointToScreen(pt);
                    pt = vDocumentContext.DocumentView.DocumentCanvas.PointToClient(pt);
                    vMousePoint = new BBPointF(pt.X, pt.Y);
                }
                else
                {
                    var pt = vDocumentContext.DocumentView.DocumentCanvas.PointToClient(Cursor.Position);
                    vMousePoint = new BBPointF(pt.X, pt.Y);
                }

                // With a sensitivity of 10, vSensitivity is 10 / 10 * 0.5 = 0.5, so zooming in
                // uses 1.5 and zooming out 1 / 1.5 ≈ 0.667; vRotation is fixed at 1, so the step
                // ignores how far the dial turned.
                float vSensitivity = APreferences.Keg.MouseWheelSensitivity / 10.0f * 0.5f;
                float vMod = 1.0f;
                int vRotation = 1;

                if (pIn)
                {
                    vMod = 1.0f + (vSensitivity * vRotation);
                }
                else
                {
                    vMod = 1.0f / (1.0f + (vSensitivity * vRotation));
                }

                // Inverting takes the reciprocal, so 1.5 becomes 0.667 and the dial's direction is
                // reversed.
                if (APreferences.Keg.MouseWheelInvert)
                {
                    vMod = 1.0f / vMod;
                }

                vDocumentContext.ZoomToPoint(vMousePoint, vMod);
            }
        }
    }
}
