/*
 * Save-as workflow with a readiness check and a save-as prompt.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface ISaveAsWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PromptToSaveAs();
    }
}
