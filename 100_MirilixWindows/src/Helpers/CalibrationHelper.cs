using Mirilix.Revu.ViewModel.Core.Measurements;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Runs a calibration with the program's Calibrate tool: the tool draws the line, and the
    /// check that asked for the calibration gets the scale. The start message is the one the
    /// measure tab shows before calibrating, and its do-not-show-again choice is kept under the
    /// same key.
    /// </summary>
    public class CalibrationHelper : ACalibrationHelper
    {
        private const string CALIBRATION_START_KEY = "CalibrationStart";

        public CalibrationHelper(InputManager pInputManager, bool pReturnToPreviousInteractionOnEnd = true)
            : base(pInputManager, pReturnToPreviousInteractionOnEnd, null, null)
        {
        }

        public override bool CanShowCalibrationWarning
        {
            get
            {
                bool showAgain;
                Mirilix.Framework.Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(CALIBRATION_START_KEY, out showAgain);
                return showAgain;
            }
            set
            {
                Mirilix.Framework.Redline.Core.DialogShowAgainManager.SetShowAgainState(CALIBRATION_START_KEY, value);
            }
        }

        protected override string StrCalibrateInteraction => "Calibrate";
    }
}
