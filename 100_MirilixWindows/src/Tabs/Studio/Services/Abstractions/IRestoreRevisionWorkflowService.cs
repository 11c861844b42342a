/*
 * Restore: reset the head revision, then open it; both parameterless.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IRestoreRevisionWorkflowService
    {
        void ResetHeadRevision();
        void OpenHeadRevision();
    }
}
