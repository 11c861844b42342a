namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the RevertChanges workflow process.
    /// </summary>
    public interface IRevertChangesWorkflowService
    {
        /// <summary>
        /// Throws if not ready for revert changes.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts the user to revert changes.
        /// </summary>
        void PromptToDiscardChanges();

        /// <summary>
        /// Throws if revert changes was canceled.
        /// </summary>
        void ThrowIfDiscardChangesCanceled();

        /// <summary>
        /// Performs the revert changes.
        /// </summary>
        void PerformRevertChanges();
    }
}
