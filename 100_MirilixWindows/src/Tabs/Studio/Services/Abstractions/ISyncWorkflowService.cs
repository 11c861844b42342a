/*
 * Sync workflow: save prompt, its paired cancel check, then the sync.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ISyncWorkflowService
    {
        void PromptToSave();
        void ThrowIfPromptToSaveCanceled();
        void PerformSync();
    }
}
