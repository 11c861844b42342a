using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the Checkin workflow process.
    /// </summary>
    public interface ICheckinWorkflowService
    {
        /// <summary>
        /// Gets the comment.
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Gets if prompting for comment is enabled.
        /// </summary>
        bool EnablePromptForComment { get; }

        /// <summary>
        /// Throws if not ready for checkin.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts the user to save the project file.
        /// </summary>
        void PromptToSave();

        /// <summary>
        /// Throws if prompt to save was canceled.
        /// </summary>
        void ThrowIfCanceledSave();

        /// <summary>
        /// Saves all the <paramref name="documents"/>.
        /// </summary>
        void AutoSave( IEnumerable<Document> documents );

        /// <summary>
        /// Prompts the user for comment.
        /// </summary>
        void PromptForComment();

        /// <summary>
        /// Throws if prompt for comment was canceled.
        /// </summary>
        void ThrowIfCanceledComment();

        /// <summary>
        /// Performs the checkin.
        /// </summary>
        void PerformCheckin();
    }
}
