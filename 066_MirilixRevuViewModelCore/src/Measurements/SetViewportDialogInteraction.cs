using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// Scale check for a viewport about to be drawn: the picker dialog (and calibration) only fill the
    /// dialog's view model, from which the caller creates the viewport once the check resolves true.
    /// </summary>
    public class SetViewportDialogInteraction : CheckScaleModel
    {
        public SetViewportDialogInteraction(ICalibrationHelper pCalibrationHelper, ScaleNotSetViewModel pScaleNotSetViewModel)
            : base(pCalibrationHelper, pScaleNotSetViewModel)
        {
            SetScale = pScaleNotSetViewModel;
            pScaleNotSetViewModel.CheckScale = this;
        }

        /// <summary>
        /// The viewport does not stand yet, so there is nothing to store the chosen scale on.
        /// </summary>
        protected override void DoSetScale()
        {
        }
    }
}
