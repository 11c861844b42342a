/*
 * Save-as workflow: a readiness check, then the save-as prompt.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ISaveAsWorkflowService
    {
        void ThrowIfNotReady();
        void PromptToSaveAs();
    }
}
