using System.Data.Common;
using Mirilix.Configuration;


namespace Mirilix.Hydra.Jobs
{
    /// <summary>
    /// Each Create call returns a new FilterListenerSQL.
    /// </summary>
    class FilterListenerSQLFactory : IJobListenerFactory, IFactory
    {
        #region IFactory Members

        public IConfigurable Create()
        {
            return new FilterListenerSQL();
        }

        /// <summary>
        /// Nothing is held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
