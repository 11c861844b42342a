/*
 * Numeric category codes for analytics events; AnalyticsPreference tags the event that records
 * whether tracking was switched on or off.
 */
namespace Mirilix.Core.Analytics
{
    // ReSharper disable InconsistentNaming
    public enum AnalyticsCategoryBase
    {
        Unknown = 0,
        EventLogException = 80,
        UnhandledException = 81,
        DatabaseException = 82,
        UnexpectedCondition = 90,
        HandledException = 91,
        FatalException = 98,
        AppSession = 99,
        AnalyticsPreference = 101,
    }
}
