using System;
using Mirilix.Configuration;
using Mirilix.Converters;

namespace Mirilix.Hydra.Jobs
{
    /// <summary>
    /// Factory to create the FilterListenerMutex.
    /// </summary>
    internal class FilterListenerMutexFactory : IJobListenerFactory
    {
        /// <summary>
        /// Creates one of the FilterListenerMutex.
        /// </summary>
        /// <returns>The one of this possible FilterListenerMutexes.</returns>
        public IConfigurable Create()
        {
            // A new listener on every call; the factory keeps no state, which is why Dispose has
            // nothing to release.
            return new FilterListenerMutex();
        }

        #region IDisposable Members

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
