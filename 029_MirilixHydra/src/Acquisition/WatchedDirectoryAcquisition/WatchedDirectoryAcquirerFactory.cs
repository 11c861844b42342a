using Mirilix.Configuration;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    /// <summary>
    /// Factory that creates a WatchedDirectoryAcquierer.
    /// </summary>
    public class WatchedDirectoryAcquirerFactory : IAcquirerFactory
    {
        #region IDisposable Members

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IAcquirerFactory Members

        /// <summary>
        /// Creates a WatchedDirectoryAcquierer.
        /// </summary>
        /// <returns>A newly created WatchedDirectoryAcquierer.</returns>
        public IConfigurable Create()
        {
            // Each call returns a fresh, unconfigured acquirer; the caller configures it and owns
            // its lifetime.
            return new WatchedDirectoryAcquirer();
        }
    }

    #endregion
}
