namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the DiscardChanges workflow process.
    /// </summary>
    public interface IDiscardChangesWorkflowService
    {
        /// <summary>
        /// Prompts the user so they can choose to discard the changes.
        /// </summary>
        void PromptToDiscardChanges();    

        /// <summary>
        /// Throws if prompt for discard changes was canceled.
        /// </summary>
        void ThrowIfPromptToDiscardChangesCanceled();

        /// <summary>
        /// Performs the discard changes.
        /// </summary>
        void PerformDiscardChanges();
    }
}
