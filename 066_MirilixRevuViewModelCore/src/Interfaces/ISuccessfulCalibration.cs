namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Interface for successful calibration
    /// </summary>
    public interface ISuccessfulCalibration
    {
        /// <summary>
        /// Records separately whether the X and Y axes calibrated, since a scale may have its own Y
        /// value.
        /// </summary>
        bool SuccessfulXCalibration { get; set; }
        bool SuccessfulYCalibration { get; set; }
    }
}
