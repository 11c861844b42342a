using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Tabs
{
    /// <summary>
    /// Anything that wants to be exposed to the MeasureRibbon must implement this interface first.
    /// </summary>
    public interface IMeasureSource
    {
        /// <summary>
        /// Get the source measurement unit
        /// </summary>
        MeasureUnit ScaleBaseUnit { get; }

        /// <summary>
        /// Get the user specified target unit
        /// </summary>
        MeasureUnit ScaleTargetUnit { get; }

        /// <summary>
        /// Get the user specified target value
        /// </summary>
        string ScaleTargetValue { get; }

        /// <summary>
        /// Converting a scale relative value to a system understandable value
        /// </summary>
        string FormatBaseLengthForCalibration(float pBaseScale);

    }
}
