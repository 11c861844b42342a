namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the EditOffline workflow process.
    /// </summary>
    public interface IEditOfflineWorkflowService
    {
        /// <summary>
        /// Throws if not ready for edit offline.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts the user that there are potential conflicts.
        /// </summary>
        void PromptUserOfPotentialConflicts();

        /// <summary>
        /// Throws if prompt for potential conflicts was canceled.
        /// </summary>
        void ThrowIfPotentialConflictsCanceled();

        /// <summary>
        /// Performs the offline edit.
        /// </summary>
        void PerformOfflineEdit();
    }
}
