namespace Mirilix.Studio.Client.Cache.Migration
{
    /// <summary>
    /// This interface is part of the Chain of Responsibility Pattern for detecting old caches. See
    /// http://en.wikipedia.org/wiki/Chain-of-responsibility_pattern.
    /// </summary>
    public interface ICacheUpgradeDetector
    {
        /// <summary>
        /// The next object in the Chain of Responsibility.
        /// </summary>
        ICacheUpgradeDetector NextDetector { get; set; }

        /// <summary>
        /// Objects which implement this method should execute logic to determine where an older cache with
        /// projects exists on the filesystem. If a cache is found the ICacheUpgradeDetector should return an instance
        /// of CacheUpgradeConfig that is properly populated. Otherwise, the upgrader should return null and not handle
        /// the detection.
        /// </summary>
        CacheUpgradeConfig UpgradeCheck();
    }
}
