namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enumeration of possible client modes.
    /// </summary>
    public enum StudioClientMode
    {
        /// <summary>
        /// The client is in exactly one mode at a time.
        /// </summary>
        LoggedOffMode,
        LoggingInMode,
        OnlineMode,
        OfflineMode
    }
}
