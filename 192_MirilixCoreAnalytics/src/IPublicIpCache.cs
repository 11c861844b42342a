namespace Mirilix.Core.Analytics
{
    /// <summary>
    /// Stores public IP in persistent storage to avoid unnecessary requests to an external service.
    /// </summary>
    public interface IPublicIpCache
    {
        /// <summary>
        /// Returns false when nothing is cached.
        /// </summary>
        bool ReadCachedIp(out string ip);

        /// <summary>
        /// Caches the specified IP and announces changes. Returns the new cached ip.
        /// </summary>
        string WriteCachedIp(string ip);
    }
}
