/*
 * Routes dial input to one given dock tab: a press calls its WheelPress, and each rotation step
 * calls WheelNext or WheelPrevious, with haptics on and the rotation resolution set to the default
 * passed in.
 */
using global::Windows.UI.Input;
using Mirilix.Windows.Dock;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.UWP.WheelManager
{
    public class DockTabWheelFunction : AWheelFunction
    {
        public DockTabWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, DockTab activeTab, double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {            
            _activeTab = activeTab;
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            if (_activeTab != null)
            {
                _activeTab.WheelPress();
            }
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            if (_activeTab != null)
            {
                // Only a positive delta counts as forward, so a zero or negative delta goes to
                // WheelPrevious; nothing happens when no tab was given.
                if (args.RotationDeltaInDegrees > 0)
                {
                    _activeTab.WheelNext();
                }
                else
                {
                    _activeTab.WheelPrevious();
                }
            }
        }
    }
}
