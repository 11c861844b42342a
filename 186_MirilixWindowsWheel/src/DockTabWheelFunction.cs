/*
 * Drives the active dock tab from the wheel: a press calls WheelPress, and each rotation step
 * calls WheelNext or WheelPrevious. The constructor turns on automatic haptics and sets the
 * rotation step to the default resolution, so one event fires per step of that size.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dock;

using Windows.UI.Input;

namespace Mirilix.Windows.Wheel
{
	internal class DockTabWheelFunction : AWheelFunction
	{
        public DockTabWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, DockTab activeTab, double defaultResolution) : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
		{
			_activeTab = activeTab;
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
		}

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            // _activeTab may be null when no tab was active at creation, and then presses are
            // ignored.
            if (_activeTab != null)
                _activeTab.WheelPress();
        }

		public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
		{
			if(_activeTab != null)
			{
				// A zero delta counts as backward, so only strictly positive rotation calls
				// WheelNext.
				if(args.RotationDeltaInDegrees > 0)
					_activeTab.WheelNext();
				else
					_activeTab.WheelPrevious();
			}
		}
	}
}
