namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Measurements
{
    /// <summary>
    /// View model elements used when using the Auto Calibrate Scaling tool.
    /// </summary>
    public interface ICalibrateScaleModel
    {
        /// <summary>
        /// Determines whether we are able to calibrate the document
        /// </summary>
        bool CanCalibrate { get; }

        /// <summary>
        /// Determines whether we are calibrating the horizontal scale (or theoretically the vertical)
        /// </summary>
        bool CalibratingXScale { get; set; }
        
        /// <summary>
        /// Attempt to calibrate the document
        /// </summary>
        void CalibrateScale();
    }
}
