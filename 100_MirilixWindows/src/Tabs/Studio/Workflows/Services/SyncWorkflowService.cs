/*
 * Synchronizes the project through a dual-progress dialog and, before that, lets the user save
 * open project copies. PromptToSave gathers the project files behind open documents that are
 * project copies and passes them to a prompt service, whose cancel state
 * ThrowIfPromptToSaveCanceled reports. The prompt service is created on first read unless injected
 * once beforehand.
 */
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Views;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class SyncWorkflowService : ISyncWorkflowService
    {
        #region Member Variables
        private readonly IProjectContext m_oProjectContext;
        private IProjectDialogPromptService m_oProjectDialogPromptService;
        #endregion

        #region Constructors
        public SyncWorkflowService (IProjectContext pProjectContext)
        {
            m_oProjectContext = pProjectContext;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// The setter throws InvalidOperationException for null or when a service already exists,
        /// including one created by an earlier get.
        /// </summary>
        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (m_oProjectDialogPromptService == null)
                {
                    m_oProjectDialogPromptService = new ProjectDialogPromptService (m_oProjectContext);
                }
                return m_oProjectDialogPromptService;
            }
            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }
                if (m_oProjectDialogPromptService != null)
                {
                    throw new System.InvalidOperationException();
                }
                m_oProjectDialogPromptService = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Unlike the other workflow views here, this dialog is shown without a ShowDialogDelay
        /// argument.
        /// </summary>
        public void PerformSync ()
        {
            SyncModel m_oSyncModel = new SyncModel (m_oProjectContext);
            using (var m_oView = new DualProgressTaskView (m_oSyncModel))
            {
                m_oView.ShowDialog (Framework.Redline.Core.DMSManager.ParentForm);
            }
        }

        public void PromptToSave ()
        {
            // Keeps only open documents backed by a DMSStudioProjectDocument marked IsProjectCopy
            // and takes their project files; ToList fixes the list before the prompt, so the open
            // documents are not queried again, and with no such documents an empty list is passed.
            IEnumerable<IStudioProjectFile> projectFilesThatNeedToBeSaved = Framework.Redline.Core.Documents.Where(a => a.DMSDocument != null).Where(a => a.DMSDocument is DMSStudioProjectDocument).Select(a => a.DMSDocument as DMSStudioProjectDocument).Where(a => a.IsProjectCopy).Select(a => a.ProjectFile).ToList();
            ProjectDialogPromptAgent.PromptToSave (projectFilesThatNeedToBeSaved);
        }

        public void ThrowIfPromptToSaveCanceled ()
        {
            ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled ();
        }
        #endregion
    }
}
