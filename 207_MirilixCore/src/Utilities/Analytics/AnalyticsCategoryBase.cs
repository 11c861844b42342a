namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// 80 to 99 must keep their numbers, because they are tied to warehouse table names;
    /// renumbering them breaks where data lands.
    /// </summary>
    public enum AnalyticsCategoryBase
    {
        Unknown = 0,
        /***     VALUES IN THIS BLOCK ARE HARDCODED TO TABLE NAMES USED IN DATA WAREHOUSE      ***/
        EventLogException = 80,
        UnhandledException = 81,
        DatabaseException = 82,
        UnexpectedCondition = 90,
        HandledException = 91,
        FatalException = 98,
        AppSession = 99,
        /***     INSERT CATEGORIES BELOW      ***/
        AnalyticsPreference = 101,
    }
}
