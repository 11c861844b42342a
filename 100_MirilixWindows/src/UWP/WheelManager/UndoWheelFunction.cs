/*
 * Maps dial rotation to undo and redo, using haptics at the default resolution. Each rotation
 * event runs one Edit.Undo when the delta is negative and one Edit.Redo otherwise.
 */
using Mirilix.Core.Graphics;
using Mirilix.Windows.UWP;
using Redline;

namespace Mirilix.Windows.UWP.WheelManager
{
    public class UndoWheelFunction : AWheelFunction
    {
        public UndoWheelFunction(global::Windows.UI.Input.RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
    : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
        }

        public override void RotationChanged(global::Windows.UI.Input.RadialController sender, global::Windows.UI.Input.RadialControllerRotationChangedEventArgs args)
        {
            // A zero delta falls into the else branch and counts as redo.
            if (args.RotationDeltaInDegrees < 0)
            {
                Redline.Core.FeatureManager["Edit.Undo"].Execute();
            }
            else
            {
                Redline.Core.FeatureManager["Edit.Redo"].Execute();
            }
        }
    }
}
