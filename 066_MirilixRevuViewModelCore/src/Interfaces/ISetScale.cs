using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Interface for set scale
    /// </summary>
    public interface ISetScale
    {
        /// <summary>
        /// Clears PerformCalibrateRequested so a handled calibration request is not acted on again.
        /// </summary>
        void ResetCalibrationRequest();

        /// <summary>
        /// Gets or sets the value of the SelectedScale property
        /// </summary>
        Scale SelectedScale { get; set; }

        /// <summary>
        /// Gets or sets the value of the SelectedYScale property
        /// </summary>
        Scale SelectedYScale { get; set; }

        /// <summary>
        /// Gets the value of the PerformCalibrateRequested property
        /// </summary>
        bool PerformCalibrateRequested { get; }

        /// <summary>
        /// Get or set the value of the CheckScale property
        /// </summary>
        ICheckScale CheckScale { get; set; }
    }
}
