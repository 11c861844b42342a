/*
 * Discard-changes steps: a confirmation prompt, its cancel check, and the discard.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IDiscardChangesWorkflow : IWorkflow
    {
        void PromptToDiscardChanges();
        void ThrowIfPromptToDiscardChangesCanceled();
        void PerformDiscardChanges();
    }
}
