/*
 * Turns the radial controller into a scroll dial for the active document view. Each rotation event
 * scrolls one unit, and the sign of the rotation delta picks the direction. A button click
 * switches between vertical and horizontal scrolling.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using global::Windows.UI.Input;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Windows.Wheel
{
    class ScrollWheelFunction : AWheelFunction
    {
        public ScrollWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Automatic haptics are off and the resolution is 2 degrees, so each 2 degrees of turn
            // produces one event and one scroll step.
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;
        }

        private bool _scrollHorizontal = false;

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            _scrollHorizontal = !_scrollHorizontal;
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // A zero delta falls into the else branch and scrolls right or down.
            if (args.RotationDeltaInDegrees < 0)
            {
                if (_scrollHorizontal)
                    Redline.Core.ActiveDocumentView.ScrollLeft(1f);
                else
                    Redline.Core.ActiveDocumentView.ScrollUp(1f);
            }
            else
            {
                if (_scrollHorizontal)
                    Redline.Core.ActiveDocumentView.ScrollRight(1f);
                else
                    Redline.Core.ActiveDocumentView.ScrollDown(1f);
            }
        }
    }
}
