using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the ReplaceFile workflow process.
    /// </summary>
    public interface IReplaceFileWorkflowService
    {
        /// <summary>
        /// Prompts the user to confirm the file replace.
        /// </summary>
        void PromptToReplaceFile();

        /// <summary>
        /// Throws if prompt for replace was canceled.
        /// </summary>
        void ThrowIfPromptToReplaceFileCanceled();

        /// <summary>
        /// Prompts the user to specify a file.
        /// </summary>
        void PromptUserToSpecifyFile();

        /// <summary>
        /// Throws if the specify file prompt was canceled.
        /// </summary>
        void ThrowIfPromptUserToSpecifyFileCanceled();

        /// <summary>
        /// Performs the replace of the file.
        /// </summary>
        void PerformReplaceFile();
    }
}
