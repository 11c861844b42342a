/*
 * Session finalization steps: removing users, baking documents, deleting the session, refreshing
 * project documents, and a rollback.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IFinalizeSessionWorkflow : IWorkflow
    {
        void KickUsers();
        void BakeDocuments();
        void DeleteSession();
        void RefreshProjectDocuments();
        void FinalizeRollback();
    }
}
