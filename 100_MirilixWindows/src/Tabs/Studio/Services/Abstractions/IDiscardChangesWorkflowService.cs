/*
 * Discard-changes workflow: prompt, its paired ThrowIf check, then the discard.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IDiscardChangesWorkflowService
    {
        void PromptToDiscardChanges();
        void ThrowIfPromptToDiscardChangesCanceled();
        void PerformDiscardChanges();
    }
}
