namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Used to track when a cached object is dirty and needs to be updated on the server.
    /// </summary>
    public enum UIState
    {
        /// <summary>
        /// Clean means the cached object matches the server. Each Marked* value names the server
        /// action still pending.
        /// </summary>
        Clean,
        MarkedForUpdate,
        MarkedForDelete,
        MarkedForCreate,
        MarkedForUnload,
        Version
    }
}
