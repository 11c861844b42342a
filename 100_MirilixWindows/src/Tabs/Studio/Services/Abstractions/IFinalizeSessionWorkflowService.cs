/*
 * Session finalization as five parameterless steps, so the session they act on is held by the
 * implementation.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IFinalizeSessionWorkflowService
    {
        void KickUsers();
        void BakeDocuments();
        void DeleteSession();
        void RefreshProjectDocuments();
        void FinalizeRollback();
    }
}
