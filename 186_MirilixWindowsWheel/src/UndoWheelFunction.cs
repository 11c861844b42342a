/*
 * Turns the radial controller into an undo and redo dial. Each rotation event runs one command
 * from FeatureManager: a backward turn runs "Edit.Undo" and any other turn runs "Edit.Redo".
 */
using Mirilix.Core.Graphics;
using Mirilix.Windows;
using global::Windows.UI.Input;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Windows.Wheel
{
    class UndoWheelFunction : AWheelFunction
    {
        public UndoWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution) :
            base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            // Automatic haptics and the default resolution apply, so each event that arrives is
            // one undo or redo step.
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = _defaultResolution;
        }

        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {

        }

        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            // A zero delta is treated as a forward turn and runs redo.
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
