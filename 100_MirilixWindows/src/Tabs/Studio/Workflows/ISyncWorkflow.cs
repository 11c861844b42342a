/*
 * Sync steps: a save prompt with its cancel check, plus the sync.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface ISyncWorkflow : IWorkflow
    {
        void PromptToSave();
        void ThrowIfPromptToSaveCanceled();
        void PerformSync();
    }
}
