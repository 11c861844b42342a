/*
 * Drives the "Tool Chest" dock tab from the radial controller. On creation, the tab is shown, made
 * the active tab of its dock parent, and its current item is selected again. Rotation steps to the
 * next or previous item, and a button click moves to the next section.
 */
using Mirilix.Core.Graphics;
using Mirilix.Windows;
using Mirilix.Windows.Tabs;
using global::Windows.UI.Input;

namespace Mirilix.Windows.Wheel
{
    class ToolchestWheelFunction : AWheelFunction
    {
        public ToolchestWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            _activeTab = Redline.Core.DockTabLookup["Tool Chest"];
            _activeTab.ShowTab();
            _activeTab.DockParent.ActiveTab = _activeTab;

            // Automatic haptics stay on and the default resolution from the base is used, so each
            // rotation event steps exactly one item.
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;

            (Redline.Core.DockTabLookup["Tool Chest"] as DockTabToolChest).ReselectItem();
        }

        /// <summary>
        /// Each handler looks the tab up again by its "Tool Chest" key and casts it to
        /// DockTabToolChest.
        /// </summary>
        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            (Redline.Core.DockTabLookup["Tool Chest"] as DockTabToolChest).SelectNextSection();
        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            var oToolchest = Redline.Core.DockTabLookup["Tool Chest"] as DockTabToolChest;
            // A positive delta selects the next item. A zero or negative delta selects the
            // previous one.
            if (args.RotationDeltaInDegrees > 0)
            {
                oToolchest.SelectNextItem();
            }
            else
            {
                oToolchest.SelectPreviousItem();
            }
        }
    }
}
