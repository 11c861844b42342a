namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the Sync workflow process.
    /// </summary>
    public interface ISyncWorkflowService
    {
        /// <summary>
        /// Prompts to save the project file.
        /// </summary>
        void PromptToSave();

        /// <summary>
        /// Throws if the user cancelled the prompt to save.
        /// </summary>
        void ThrowIfPromptToSaveCanceled();

        /// <summary>
        /// Performs the sync.
        /// </summary>
        void PerformSync();
    }
}
