/*
 * Version-history workflow with a readiness check and the history display.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IShowVersionHistoryWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PerformShowVersionHistory();
    }
}
