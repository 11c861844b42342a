using Mirilix.Hydra.Acquisition;
using Mirilix.Configuration;

namespace Mirilix.Hydra.LightProgrammaticInterface.Implementation
{
    /// <summary>
    /// Each Create call returns the one shared LPIAcquirer instance, not a new one.
    /// </summary>
    class LPIAcquirerFactory : IAcquirerFactory, IFactory
    {
        #region IAcquirerFactory Members
        public IConfigurable Create()
        {
            return LPIAcquirer.instance;
        }

        #endregion

        #region IFactory Members

        /// <summary>
        /// Nothing is held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
