namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the UpdateServerCopy workflow process.
    /// </summary>
    public interface IUpdateServerCopyWorkflowService
    {
        /// <summary>
        /// Throws if not ready for UpdateServerCopy.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts the user to save the open document's changes.
        /// </summary>
        void PromptToSave();

        /// <summary>
        /// Throws if prompt to save was canceled.
        /// </summary>
        void ThrowIfPromptToSaveCanceled();

        /// <summary>
        /// Prompts for comment.
        /// </summary>
        void PromptForComment();

        /// <summary>
        /// Throws if prompt for comment was canceled.
        /// </summary>
        void ThrowIfPromptForCommentCanceled();

        /// <summary>
        /// Performs the update server copy.
        /// </summary>
        void PerformUpdateServerCopy();
    }
}
