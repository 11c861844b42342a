/*
 * Server-copy update steps: a readiness check, save and comment prompts each with a cancel check,
 * and the update.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IUpdateServerCopyWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PromptToSave();
        void ThrowIfPromptToSaveCanceled();
        void PromptForComment();
        void ThrowIfPromptForCommentCanceled();
        void PerformUpdateServerCopy();
    }
}
