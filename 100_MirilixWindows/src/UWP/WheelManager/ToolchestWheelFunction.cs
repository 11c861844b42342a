/*
 * Uses the dial to browse the tool chest. The constructor picks the unified or the classic tool
 * chest tab from a feature flag, shows it, makes it the active tab of its dock parent, turns on
 * haptics at the default resolution and reselects the current item. A click moves to the next
 * section, and rotation steps to the next or previous item. Each handler checks the flag again and
 * fetches the tool chest afresh, so all of them follow the same branch as long as the flag does
 * not change.
 */
using Mirilix.Windows.Wheel;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;

    public class ToolchestWheelFunction : AWheelFunction
    {
        public ToolchestWheelFunction(global::Windows.UI.Input.RadialController controller, bool onScreen, Mirilix.Core.Graphics.BBPointF screenPos, Mirilix.Core.Graphics.BBRectangleF screenBounds, double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // The flag chooses the dock tab key, either "Tool Chest" for the unified chest or
            // "Tool Chest Classic" for the older one.
            if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.RevuUnifiedToolChest])
            {
                _activeTab = Redline.Core.DockTabs["Tool Chest"];
            }
            else
            {
                _activeTab = Redline.Core.DockTabs["Tool Chest Classic"];
            }

            _activeTab.ShowTab();
            // Setting the tab as its dock parent's active tab brings it to the front, after
            // ShowTab has made it visible.
            _activeTab.DockParent.ActiveTab = _activeTab;

            controller.UseAutomaticHapticFeedback = true;
            // _defaultResolution comes from the base constructor, unlike the fixed 2 degrees used
            // by the scroll and split-zoom functions.
            controller.RotationResolutionInDegrees = _defaultResolution;

            if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.RevuUnifiedToolChest])
            {
                // ReselectItem is called on whichever tool chest the flag selected, following the
                // same branch choice as the tab lookup above.
                Revu.Application.ToolSetManager.DockTabToolChestViewModel.ReselectItem();
            }
            else
            {
                (Redline.Core.DockTabs["Tool Chest Classic"] as Mirilix.Windows.Tabs.DockTabToolChest).ReselectItem();
            }
        }

        public override void ButtonClicked(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerButtonClickedEventArgs args)
        {
            // The unified chest is reached through the tool set manager's view model, and the
            // classic one through its dock tab cast to DockTabToolChest.
            if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.RevuUnifiedToolChest])
            {
                Revu.Application.ToolSetManager.DockTabToolChestViewModel.SelectNextSection();
            }
            else
            {
                (Redline.Core.DockTabs["Tool Chest Classic"] as Mirilix.Windows.Tabs.DockTabToolChest).SelectNextSection();
            }
        }

        public override void RotationChanged(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerRotationChangedEventArgs args)
        {
            if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.RevuUnifiedToolChest])
            {
                Mirilix.Windows.Tabs.DockTabToolChestViewModel dockTabToolChest = Revu.Application.ToolSetManager.DockTabToolChestViewModel;

                // A positive delta selects the next item, and a zero or negative delta selects the
                // previous one.
                if (args.RotationDeltaInDegrees > 0)
                {
                    dockTabToolChest.SelectNextItem();
                }
                else
                {
                    dockTabToolChest.SelectPreviousItem();
                }
            }
            else
            {
                Mirilix.Windows.Tabs.DockTabToolChest dockTabToolChest = (Redline.Core.DockTabs["Tool Chest Classic"] as Mirilix.Windows.Tabs.DockTabToolChest);

                // This follows the same direction rule as the unified branch above.
                if (args.RotationDeltaInDegrees > 0)
                {
                    dockTabToolChest.SelectNextItem();
                }
                else
                {
                    dockTabToolChest.SelectPreviousItem();
                }
            }

        }
    }
}
