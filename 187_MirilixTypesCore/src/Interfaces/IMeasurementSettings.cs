namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// Used to store user settings for measurements
    /// </summary>
    public interface IMeasurementSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether [snap to content].
        /// </summary>
        /// <value><c>true</c> if [snap to content]; otherwise, <c>false</c>.</value>
        bool SnapToContent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [reuse measurement properties].
        /// </summary>
        /// <value><c>true</c> if [reuse measurement properties]; otherwise, <c>false</c>.</value>
        bool ReuseMeasurementProperties { get; set; }

        /// <summary>
        /// Delegate handler that is fired when Snap To Content has changed.
        /// </summary>
        event SnapToContentHandler OnSnapToContentChanged;
        /// <summary>
        /// Delegate handler that is fired when Reuse Measurement Properties has changed.
        /// </summary>
        event ReusePropertiesHandler OnReusePropertiesChanged;
        /// <summary>
        /// Delegate handler that is fired when User Settings have loaded.
        /// </summary>
        event UserSettingsLoadedHandler OnUserSettingsLoaded;
    }
}
