/*
 * Server-copy update workflow: readiness check, save and comment prompts each with a ThrowIf
 * check, then the update.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IUpdateServerCopyWorkflowService
    {
        void ThrowIfNotReady();

        void PromptToSave();

        void ThrowIfPromptToSaveCanceled();

        void PromptForComment();

        void ThrowIfPromptForCommentCanceled();

        void PerformUpdateServerCopy();
    }
}
