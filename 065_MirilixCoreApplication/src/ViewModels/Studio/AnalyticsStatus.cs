namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Values of the studio analytics events' status attribute.
    /// </summary>
    public static class AnalyticsStatus
    {
        public const string Success = "success";
    }
}
