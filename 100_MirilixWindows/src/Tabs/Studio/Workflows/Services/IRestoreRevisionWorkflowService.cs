namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the RestoreRevision workflow process.
    /// </summary>
    public interface IRestoreRevisionWorkflowService
    {
        /// <summary>
        /// Resets the head revision to the specified revision.
        /// </summary>
        bool ResetHeadRevision();

        /// <summary>
        /// Opens the head revision.
        /// </summary>
        void OpenHeadRevision();
    }
}
