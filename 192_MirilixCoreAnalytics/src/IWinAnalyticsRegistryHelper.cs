/*
 * Registry-backed analytics settings: enabled and allowed flags, a user id, an optional salt, an
 * internal-user flag and a method that returns the next session number.
 */
using System;

namespace Mirilix.Core.Analytics
{
    public interface IWinAnalyticsRegistryHelper
    {
        bool AnalyticsEnabled { get; set; }
        bool AnalyticsInitializedForUser { get; }
        bool AnalyticsAllowed { get; }
        string AnalyticsUserId { get; }
        Guid? AnalyticsMachineUniqueSalt { get; }
        bool IsAnalyticsInternalUser { get; }

        int AnalyticsIncrementSessionId();
    }
}
