/*
 * Revert-changes steps: a readiness check, a discard prompt with its cancel check, and the revert.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IRevertChangesWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PromptToDiscardChanges();

        void ThrowIfDiscardChangesCanceled();

        void PerformRevertChanges();
    }
}
