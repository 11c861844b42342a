/*
 * Replace-file workflow with two prompts, each followed by its own ThrowIf check, before the
 * replace.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IReplaceFileWorkflowService
    {
        void PromptToReplaceFile();
        void ThrowIfPromptToReplaceFileCanceled();
        void PromptUserToSpecifyFile();
        void ThrowIfPromptUserToSpecifyFileCanceled();
        void PerformReplaceFile();
    }
}
