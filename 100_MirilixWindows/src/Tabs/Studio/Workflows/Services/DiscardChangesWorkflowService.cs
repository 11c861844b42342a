/*
 * Discards local changes for a set of checked-out project files in three steps: show a reminder
 * prompt, throw if it was canceled, then hand each file to a discard transition. The transition
 * and the reminder service are created with defaults on first read unless a single non-null
 * instance is injected before that; any later injection throws.
 */
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using System.Collections.Generic;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class DiscardChangesWorkflowService : IDiscardChangesWorkflowService
    {
        #region Member Variables
        private readonly IProjectContext m_oProjectContext;
        private readonly IEnumerable<IStudioProjectFile> m_oCheckedOutProjectFiles;
        private IRevuReminderService m_oRevuReminderService;
        private IDiscardChangesFileTransition m_oDiscardChangesAgent;
        #endregion

        #region Constructors

        public DiscardChangesWorkflowService (IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles)
        {
            m_oProjectContext = pProjectContext;
            m_oCheckedOutProjectFiles = pProjectFiles;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// The default transition is built on the project context; the setter throws
        /// InvalidOperationException for null or once a value exists, including one created by an
        /// earlier get.
        /// </summary>
        public IDiscardChangesFileTransition DiscardChangesAgent
        {
            get
            {
                if (m_oDiscardChangesAgent == null)
                {
                    m_oDiscardChangesAgent = new ActiveDiscardChangesFileTransition (m_oProjectContext);
                }
                return m_oDiscardChangesAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }
                if (m_oDiscardChangesAgent != null)
                {
                    throw new System.InvalidOperationException();
                }
                m_oDiscardChangesAgent = value;
            }
        }

        /// <summary>
        /// Follows the same lazy-default and one-time injection rule as DiscardChangesAgent.
        /// </summary>
        public IRevuReminderService RevuReminder
        {
            get
            {
                if (m_oRevuReminderService == null)
                {
                    m_oRevuReminderService = new RevuReminderService ();
                }
                return m_oRevuReminderService;
            }
            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException ();
                }
                if (m_oRevuReminderService != null)
                {
                    throw new System.InvalidOperationException ();
                }
                m_oRevuReminderService = value;
            }
        }

        #endregion

        #region Methods
        public void PromptToDiscardChanges ()
        {
            RevuReminder.DiscardChangesPrompt ();
        }

        /// <summary>
        /// Meant to follow PromptToDiscardChanges; deciding whether the prompt was canceled and
        /// throwing is left to the reminder service.
        /// </summary>
        public void ThrowIfPromptToDiscardChangesCanceled ()
        {
            RevuReminder.ThrowIfDiscardChangesPromptCanceled ();
        }

        /// <summary>
        /// Each file's node is wrapped in a token that is disposed as soon as that file's update
        /// returns, even when it throws, so no token outlives its file; an empty list does nothing.
        /// </summary>
        public void PerformDiscardChanges ()
        {
            foreach (var m_oProjectFile in m_oCheckedOutProjectFiles)
            {
                using (var m_oToken = new ProjectFileToken(m_oProjectFile.FileNode()))
                {
                    DiscardChangesAgent.UpdateActiveDocument (m_oToken);
                }
            }
        }
        #endregion
    }
}
