/*
 * Replace step contract: a file prompt, a ThrowIf check for a canceled prompt, and an
 * active-document refresh.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IReplaceFileAgentService
    {
        void PromptUserToSpecifyFile();
        void ThrowIfPromptUserToSpecifyFileCanceled();
        void UpdateActiveDocument();
    }
}
