namespace Mirilix.Studio.Collaboration
{
    /// <summary>
    /// Commands that the socket layer itself sends.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// The heartbeat the server sends on an idle socket; sending it does not count as activity.
        /// </summary>
        public const string STUDIO_PING = "Ping";
    }
}
