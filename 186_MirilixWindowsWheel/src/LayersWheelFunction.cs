/*
 * Maps the wheel onto the "Layers" dock tab: a press forwards WheelPress to that tab, and rotation
 * moves the layer selection forward or back. The tab is looked up by name on every event instead
 * of being cached, and the constructor sets no rotation resolution, so the controller keeps its
 * current one.
 */
using Mirilix.Core.Graphics;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs;

using Windows.UI.Input;

namespace Mirilix.Windows.Wheel
{
	internal class LayersWheelFunction : AWheelFunction
	{
        public LayersWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = true;
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            ((Redline.Core.DockTabLookup["Layers"] as DockTabLayers) as DockTab).WheelPress();
        }

		public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
		{
            var panel = (Redline.Core.DockTabLookup["Layers"] as DockTabLayers);
            // Positive delta selects the next layer, and zero or negative selects the previous
            // one.
            if (args.RotationDeltaInDegrees > 0)
                panel.SelectNext();
            else
                panel.SelectPrevious();
		}
	}
}
