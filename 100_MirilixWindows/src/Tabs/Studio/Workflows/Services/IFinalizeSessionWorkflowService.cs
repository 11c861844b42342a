namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the FinalizeSession workflow process.
    /// </summary>
    public interface IFinalizeSessionWorkflowService
    {
        /// <summary>
        /// Kicks all users out of the session.
        /// </summary>
        void KickUsers();

        /// <summary>
        /// Bakes the documents.
        /// </summary>
        void BakeDocuments();

        /// <summary>
        /// Deletes the session.
        /// </summary>
        void DeleteSession();

        /// <summary>
        /// Refreshes the project documents.
        /// </summary>
        void RefreshProjectDocuments();  

        /// <summary>
        /// Rolls back the finalize.
        /// </summary>
        void FinalizeRollback();      

    }
}
