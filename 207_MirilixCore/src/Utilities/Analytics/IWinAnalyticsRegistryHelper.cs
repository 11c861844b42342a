using System;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Interface for the Analytics Registry Helper.
    /// Responsible for getting/setting keys in the registry.
    /// </summary>
    public interface IWinAnalyticsRegistryHelper
    {
        /// <summary>
        /// Get/Set value which indicates if analytics collection has been enabled or not
        /// 1 == enabled, 0 == disabled
        /// </summary>
        bool AnalyticsEnabled { get; set; }

        /// <summary>
        /// Returns true if we know the user that we are running under.  (If this is a per-user install, this will be the current user.
        /// If it's a per-machine install, this will be the most recent user that we ran as.)
        /// </summary>
        bool AnalyticsInitializedForUser { get; }

        /// <summary>
        /// Has the user elected to share analytics data?
        /// </summary>
        bool AnalyticsAllowed { get; }

        /// <summary>
        /// Gets the BB User ID if it has been set in the registry.
        /// </summary>
        string AnalyticsUserId { get; }

        /// <summary>
        /// Gets the relay machine unique salt if it has been set in the registry.
        /// </summary>
        Guid? AnalyticsMachineUniqueSalt { get; }

        /// <summary>
        /// Return true if the user is internal Mirilix staff
        /// </summary>
        bool IsAnalyticsInternalUser { get; }

        /// <summary>
        /// Increments the session id counter on a machine
        /// </summary>
        /// <returns>a new session id</returns>
        int AnalyticsIncrementSessionId();
    }
}
