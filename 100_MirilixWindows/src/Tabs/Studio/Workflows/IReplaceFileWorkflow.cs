/*
 * Replace-file steps: a confirmation prompt and a file-choice prompt, each with its cancel check,
 * plus the replace.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IReplaceFileWorkflow : IWorkflow
    {
        void PromptToReplaceFile();
        void ThrowIfPromptToReplaceFileCanceled();
        void PromptUserToSpecifyFile();
        void ThrowIfPromptUserToSpecifyFileCanceled();
        void PerformReplaceFile();
    }
}
