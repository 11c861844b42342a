namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the SaveAs workflow process.
    /// </summary>
    public interface ISaveAsWorkflowService
    {
        /// <summary>
        /// Throws if not ready.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts to save as.
        /// </summary>
        void PromptToSaveAs();
    }
}
