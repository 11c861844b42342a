/*
 * Lets a radial controller scroll the active document view, one scroll step for each rotation
 * event. A click switches between vertical and horizontal scrolling. The constructor turns off
 * automatic haptics and sets the rotation resolution to 2 degrees, so a rotation event is raised
 * for every 2 degrees the dial turns.
 */
using Mirilix.Core.Graphics;
using Mirilix.Windows.UWP;

namespace Mirilix.Windows.UWP.WheelManager
{
    public class ScrollWheelFunction : AWheelFunction
    {
        /// <summary>
        /// Starts false, so scrolling is vertical until the first click, and each click flips it.
        /// </summary>
        private bool _scrollHorizontal;

        public ScrollWheelFunction(global::Windows.UI.Input.RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = false;
            controller.RotationResolutionInDegrees = 2;
        }

        public override void ButtonClicked(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerButtonClickedEventArgs args)
        {
            _scrollHorizontal = !_scrollHorizontal;
        }

        public override void RotationChanged(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerRotationChangedEventArgs args)
        {
            // A negative delta scrolls up or left, and a zero or positive delta scrolls down or
            // right, depending on the toggle.
            if (args.RotationDeltaInDegrees < 0)
            {
                if (_scrollHorizontal)
                {
                    Redline.Core.ActiveDocumentView.ScrollLeft();
                }
                else
                {
                    Redline.Core.ActiveDocumentView.ScrollUp();
                }
            }
            else
            {
                if (_scrollHorizontal)
                {
                    Redline.Core.ActiveDocumentView.ScrollRight();
                }
                else
                {
                    Redline.Core.ActiveDocumentView.ScrollDown();
                }
            }
        }
    }
}
