using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// Associated with discard changes operations.
    /// </summary>
    public class DiscardChangesWorkflowService : IDiscardChangesWorkflowService
    {
        /// <summary>
        /// The project context.
        /// </summary>
        private readonly IProjectContext m_oProjectContext;
        /// <summary>
        /// The collection of project files to discard changes for.
        /// </summary>
        private readonly IEnumerable<IProjectFile> m_oProjectFiles;
        /// <summary>
        /// Service that handles prompting the user for a decision.
        /// </summary>
        private IRevuReminderService m_oRevuReminder;
        /// <summary>
        /// Service used to discard the changes.
        /// </summary>
        private IDiscardChangesFileTransition m_oDiscardChangesAgent;
        /// <summary>
        /// Constructs an object.
        /// </summary>
        /// <param name="pProjectContext">The active project context.</param>
        /// <param name="pProjectFiles">The collection of project files whose 
        /// changes need to be discarded.</param>
        public DiscardChangesWorkflowService(IProjectContext pProjectContext, 
                               IEnumerable<IProjectFile> pProjectFiles)
        {
            // The sequence is kept as given and is enumerated again on every call to
            // PerformDiscardChanges.
            m_oProjectContext = pProjectContext;
            m_oProjectFiles = pProjectFiles;
        }
        /// <summary>
        /// Service that handles discarding the changes.
        /// </summary>
        public IDiscardChangesFileTransition DiscardChangesAgent
        {
            get
            {
                // The agent is created on first use; a substitute has to be assigned before the
                // first read, since the setter throws once a value exists.
                if (m_oDiscardChangesAgent == null)
                {
                    m_oDiscardChangesAgent =
                        new ActiveDiscardChangesFileTransition(m_oProjectContext);
                }
                return m_oDiscardChangesAgent;
            }
            set
            {
                if (value == null) throw new System.InvalidOperationException();
                if (m_oDiscardChangesAgent != null) throw new System.InvalidOperationException();

                m_oDiscardChangesAgent = value;
            }
        }
        /// <summary>
        /// Service that handles prompting the user for a decision.
        /// </summary>
        public IRevuReminderService RevuReminder
        { 
            get
            {
                if (m_oRevuReminder == null)
                {
                    m_oRevuReminder = new RevuReminderService();
                }
                return m_oRevuReminder;
            }
            set
            {
                if (value == null) throw new System.InvalidOperationException();
                if (m_oRevuReminder != null) throw new System.InvalidOperationException();
                m_oRevuReminder = value;
            }
        }
        /// <summary>
        /// Prompts the user asking if they really want to discard changes.
        /// </summary>
        public void PromptToDiscardChanges()
        {
            // The answer to the prompt is kept by RevuReminder, so
            // ThrowIfPromptToDiscardChangesCanceled must be called on the same reminder
            // afterwards.
            RevuReminder.DiscardChangesPrompt();
        }

        /// <summary>
        /// Causes an OperationCanceledException if the user canceled
        /// the prompt on if they really want to discard changes.
        /// </summary>
        public void ThrowIfPromptToDiscardChangesCanceled()
        {
            RevuReminder.ThrowIfDiscardChangesPromptCanceled();
        }

        /// <summary>
        /// Performs the actual discard changes operations.
        /// </summary>
        public void PerformDiscardChanges()
        {
            // An empty sequence does nothing. Each token is disposed right after
            // UpdateActiveDocument returns, while the deletion that was queued may still be
            // pending.
            foreach (var oProjectFile in m_oProjectFiles)
            {
                using (var oToken = new ProjectFileToken(oProjectFile))
                {
                    DiscardChangesAgent.UpdateActiveDocument(oToken);
                }
            }
        }
    }
}
