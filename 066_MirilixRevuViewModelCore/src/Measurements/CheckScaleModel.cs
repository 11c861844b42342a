/*
 * Runs a modal scale check that resolves a single boolean task. CheckScale either starts
 * calibration or shows the scale picker dialog, and the dialog result decides the outcome. OK runs
 * the subclass's DoSetScale and completes with true. Cancel completes with false unless the dialog
 * asked for calibration, and Error resets the view model and reopens the dialog. Calibration hands
 * the selected X or Y scale to the calibration helper, which reports back through
 * CompletedCalibration; that stores the calibrated scale and reopens the picker. Throughout,
 * _updateYScale chooses whether the X or the Y scale is being worked on.
 */
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public abstract class CheckScaleModel : ICheckScale
    {
        protected ISetScale SetScale;
        /// <summary>
        /// This source is completed once by the dialog or calibration flow. SetResult on an already
        /// completed TaskCompletionSource throws, so an instance serves one check run.
        /// </summary>
        protected readonly TaskCompletionSource<bool> _taskCompletion = new TaskCompletionSource<bool>();

        /// <summary>
        /// When true, calibration and the success path read and write the Y scale instead of the X
        /// scale.
        /// </summary>
        protected bool _updateYScale;

        private readonly ICalibrationHelper _calibrationHelper;
        private readonly WindowViewModel _viewModel;

        protected CheckScaleModel(ICalibrationHelper pCalibrationHelper, WindowViewModel pViewModel)
        {
            _calibrationHelper = pCalibrationHelper;
            _viewModel = pViewModel;
        }

        protected abstract void DoSetScale();

        protected virtual void UpdatePrecisionAndScale(APrecision pPrecision, Scale pScale, Scale pYScale, bool pSaveScaleOnPage, IPageRangeViewModel pPageRangeViewModel)
        {
        }

        /// <summary>
        /// The calibration request on SetScale is reset first because ShowScalePickerDialog reads
        /// PerformCalibrateRequested on Cancel to decide whether to calibrate again.
        /// </summary>
        private void Calibrate()
        {
            SetScale?.ResetCalibrationRequest();
            if (_updateYScale)
            {
                _calibrationHelper.SelectedScale = SetScale?.SelectedYScale;
            }
            else
            {
                _calibrationHelper.SelectedScale = SetScale?.SelectedScale;
            }

            // Registering this instance lets the helper report back through CompletedCalibration.
            _calibrationHelper.CheckScale = this;
            _calibrationHelper.Calibrate();
        }

        /// <summary>
        /// A forced cancel ends the check with false without reopening the dialog. Otherwise a
        /// successful calibration stores pScale as the X or Y selection and flags success on the
        /// view model if it supports ISuccessfulCalibration. In every non-forced case, including a
        /// failed calibration, the picker opens again so the user can confirm.
        /// </summary>
        public void CompletedCalibration(bool success, Scale pScale, ICalibrateViewModel pCalibrateViewModel, bool shouldForceCancel)
        {
            if (shouldForceCancel)
            {
                _taskCompletion.SetResult(false);
                return;
            }

            if (success)
            {
                if (_updateYScale)
                {
                    SetScale.SelectedYScale = pScale;
                    if (_viewModel is ISuccessfulCalibration roleWithSuccess)
                    {
                        roleWithSuccess.SuccessfulYCalibration = true;
                    }
                }
                else
                {
                    SetScale.SelectedScale = pScale;
                    if (_viewModel is ISuccessfulCalibration roleWithSuccess)
                    {
                        roleWithSuccess.SuccessfulXCalibration = true;
                    }
                }
            }

            ShowScalePickerDialog();
        }

        /// <summary>
        /// Returns the shared task, which completes only when the dialog or calibration flow
        /// finishes, not when this method returns.
        /// </summary>
        public virtual Task<bool> CheckScale(bool pForceCheck = false, bool pCalibrate = false)
        {
            if (pCalibrate)
                Calibrate();
            else
                ShowScalePickerDialog();
            return _taskCompletion.Task;
        }

        /// <summary>
        /// Because this is async void, CheckScale cannot await it, and the outcome reaches callers
        /// only through _taskCompletion.
        /// </summary>
        private async void ShowScalePickerDialog()
        {
            var result = await _viewModel.DialogService.ShowModalAsync(_viewModel, null);
            switch (result)
            {
                case Mirilix.Core.Utilities.GUI.BBDialogResult.OK:
                    DoSetScale();
                    _taskCompletion.SetResult(true);
                    break;

                // This guarded case must come before the plain Cancel so that a Cancel raised by a
                // calibration request restarts calibration instead of ending the check with false.
                case Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel when SetScale.PerformCalibrateRequested:
                    Calibrate();
                    break;
                case Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel:
                    _taskCompletion.SetResult(false);
                    break;
                // Error clears the view model's result and reopens the dialog, repeating until OK
                // or Cancel.
                case Mirilix.Core.Utilities.GUI.BBDialogResult.Error:
                    _viewModel.ResetResult();
                    ShowScalePickerDialog();
                    break;
            }
        }

        public bool UpdateYScale
        {
            get => _updateYScale;
            set => _updateYScale = value;
        }
    }
}
