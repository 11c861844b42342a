/*
 * Version-history workflow: a readiness check, then the history display.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IShowVersionHistoryWorkflowService
    {
        void ThrowIfNotReady();
        void PerformShowVersionHistory();
    }
}
