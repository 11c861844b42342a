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
        OfflineMode,

        /// <summary>
        /// Signed in to a hosted server, whose web pages (notifications, shared links) open in a web tab.
        /// </summary>
        Hosted
    }
}
