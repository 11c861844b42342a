/*
 * Replace workflow contract: two prompts, each with its own ThrowIf canceled check, plus a
 * parameterless PerformReplaceFile.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IReplaceFileWorkflowAgentService
    {
        void PromptToReplaceFile();
        void ThrowIfPromptToReplaceFileCanceled();

        void PromptUserToSpecifyFile();
        void ThrowIfPromptUserToSpecifyFileCanceled();

        void PerformReplaceFile();
    }
}
