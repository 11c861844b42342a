namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Attribute names of the studio analytics events, as the accumulators' literal keys beside them spell them.
    /// </summary>
    public static class AnalyticsAttributes
    {
        public const string Status = "status";
        public const string NameLength = "name_length";
        public const string Exception = "exception";
    }
}
