/*
 * Restore-revision workflow: resetting the head revision returns a bool, plus a call that opens
 * the head revision.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IRestoreRevisionWorkflow : IWorkflow
    {
        bool ResetHeadRevision();
        void OpenHeadRevision();
    }
}
