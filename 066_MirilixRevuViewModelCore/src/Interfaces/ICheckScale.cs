using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Interface to help display a scale mismatch view.
  /// </summary>
  public interface ICheckScale
  {
    /// <summary>
    /// Whether to update the Y scale of the page.
    /// </summary>
    bool UpdateYScale { get; set; }

    /// <summary>
    /// When calibration ends.
    /// </summary>
    /// <param name="success">Whether the calibration was successfu.</param>
    /// <param name="pScale">The resulting scale from calibration.</param>
    /// <param name="pCalibrateViewModel">The view model containing calibration options.</param>
    /// <param name="shouldForceCancel">Whether to forcefully cancel the calibration process.</param>
    void CompletedCalibration(bool success, Scale pScale, ICalibrateViewModel pCalibrateViewModel, bool shouldForceCancel);
  }
}
