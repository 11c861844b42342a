using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Studio.Logging
{
    /// <summary>
    /// Analytics categories of a Studio project's drawing logs.
    /// </summary>
    public static class ProjectLogs
    {
        /// <summary>
        /// The drawing log's show-latest / show-all filter.
        /// </summary>
        public const AnalyticsCategory Category_LogFilterInterface = AnalyticsCategory.Drawings;
    }
}
