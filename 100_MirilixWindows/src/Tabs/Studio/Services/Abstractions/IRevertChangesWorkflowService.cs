/*
 * Revert workflow: readiness check, discard prompt with its paired ThrowIf check, then the revert.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IRevertChangesWorkflowService
    {
        void ThrowIfNotReady();
        void PromptToDiscardChanges();
        void ThrowIfDiscardChangesCanceled();
        void PerformRevertChanges();
    }
}
