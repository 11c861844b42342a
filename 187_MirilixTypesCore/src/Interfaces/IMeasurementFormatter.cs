namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// Provides an object that must implement to convert a value into a formatted string,
    /// preserving rounding and following rules the selected measurement.
    /// </summary>
    public interface IMeasurementFormatter
    {
        /// <summary>
        /// Gets the conversion of the Target unit.
        /// </summary>
        /// <value>The target unit conversion.</value>
        float TargetUnitConversion { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has angle format.
        /// </summary>
        /// <value><c>true</c> if this instance has angle format; otherwise, <c>false</c>.</value>
        bool HasAngleFormat { get; }
        /// <summary>
        /// Formats the area.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns>Formatted area measure string.</returns>
        string FormatArea(float pValue);
        /// <summary>
        /// Formats the area.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <param name="pScaledDepth">The p scaled depth.</param>
        /// <returns>Formatted area measure string.</returns>
        string FormatArea(float pValue, float pScaledDepth);
        /// <summary>
        /// Formats the area scaled.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns>Formatted area measure string.</returns>
        string FormatAreaScaled(float pValue);
        /// <summary>
        /// Formats the area scaled.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <param name="pScaledDepth">The p scaled depth.</param>
        /// <returns>Formatted area measure string.</returns>
        string FormatAreaScaled(float pValue, float pScaledDepth);
        /// <summary>
        /// Formats the scaled measure of an angle.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns>Formatted scaled angle measure string.</returns>
        string FormatAngleScaled(float pValue);
        /// <summary>
        /// Formats the volume.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <param name="pScaledDepth">The p scaled depth.</param>
        /// <returns>Formatted volume measure string.</returns>
        string FormatVolume(float pValue, float pScaledDepth);
        /// <summary>
        /// Formats the volume scaled.
        /// </summary>
        /// <param name="pValueScaled">The p value scaled.</param>
        /// <param name="pScaledDepth">The p scaled depth.</param>
        /// <returns>Formatted volume measure string.</returns>
        string FormatVolumeScaled(float pValueScaled, float pScaledDepth);
        /// <summary>
        /// Formats the volume scaled.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns>Formatted volume measure string.</returns>
        string FormatVolumeScaled(float pValue);
        /// <summary>
        /// Formats the distance scaled.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns>Formatted distance measure string.</returns>
        string FormatDistanceScaled(float pValue);
        /// <summary>
        /// Formats the count token
        /// </summary>
        /// <param name="pValue">The number of this count</param>
        /// <returns>Formatted count string.</returns>
        string FormatCount(int pValue);
    }
}
