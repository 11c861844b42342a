/*
 * Routes dial input to the dock tab registered under "Layers". It looks the tab up on every press
 * and rotation rather than holding it, so whatever is registered at the time of each event
 * receives the input. Haptics are switched on, but the rotation resolution is not set, so the
 * controller keeps whichever value it already had.
 */
using System.Windows.Forms;
using global::Windows.UI.Input;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Windows.Properties;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Wheel;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    public class LayersWheelFunction : AWheelFunction
    {
        public LayersWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = true;
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            DockTabLayers layersTab = Redline.Core.DockTabs["Layers"] as DockTabLayers;
            layersTab.WheelPress();
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            DockTabLayers layersTab = Redline.Core.DockTabs["Layers"] as DockTabLayers;
            // A positive delta steps forward; a zero or negative delta steps back.
            if (args.RotationDeltaInDegrees > 0)
            {
                layersTab.WheelNext();
            }
            else
            {
                layersTab.WheelPrevious();
            }
        }
    }
}
