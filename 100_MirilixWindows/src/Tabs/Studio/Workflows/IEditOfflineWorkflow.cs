/*
 * Offline-edit steps: a readiness check, a potential-conflicts prompt with its cancel check, and
 * the edit.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IEditOfflineWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PromptUserOfPotentialConflicts();
        void ThrowIfPotentialConflictsCanceled();
        void PerformOfflineEdit();
    }
}
