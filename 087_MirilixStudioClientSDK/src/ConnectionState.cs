namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Represents the various connection states
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Ordered from no account to a live server connection.
        /// </summary>
        SignedOut,
        SignedInOffline,
        SignedInOnline
    }
}
