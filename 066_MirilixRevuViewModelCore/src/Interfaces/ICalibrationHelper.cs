using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface to help with the calibration process.
  /// </summary>
  public interface ICalibrationHelper
  {
    /// <summary>
    /// The previously selected <see cref="Scale"/> if any.
    /// </summary>
    Scale SelectedScale { get; set; }

    /// <summary>
    /// The <see cref="ICheckScale"/> to validate the scale.
    /// </summary>
    ICheckScale CheckScale { get; set; }

    /// <summary>
    /// To calibrate the document.
    /// </summary>
    void Calibrate();

    /// <summary>
    /// Once calibration has been attempted.
    /// </summary>
    void CompletedCalibration(bool success, bool shouldForceCancel = false);
  }
}
