namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Metric (timer) names of the studio analytics events.
    /// </summary>
    public static class AnalyticsMetrics
    {
        public const string ProcessDurationMs = "process_duration_ms";
    }
}
