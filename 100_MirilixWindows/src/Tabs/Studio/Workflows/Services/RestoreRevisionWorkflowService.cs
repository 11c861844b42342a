/*
 * Restores a project file to an earlier revision behind a busy dialog and can then reopen the
 * file. ResetHeadRevision closes any open document of the file's working copy before asking the
 * context to restore, and reports success through a flag that the background action sets.
 * OpenHeadRevision reopens the file with the checkout-on-open preference.
 */
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class RestoreRevisionWorkflowService : IRestoreRevisionWorkflowService
    {
        #region Member Variables
        private readonly IProjectContext m_oProjectContext;
        private readonly IProjectFileRevision m_oProjectFileRevision;
        #endregion

        public RestoreRevisionWorkflowService (IProjectContext pProjectContext, IProjectFileRevision pRevision)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oProjectFileRevision = pRevision;
        }

        #region Methods

        public bool ResetHeadRevision ()
        {
            bool restoreSuccessful = false;
            // restoreSuccessful is captured by the lambda and becomes true only after
            // RestoreRevision returns, so it stays false if the restore throws or the action never
            // finishes.
            using (var m_oView = new BusyTaskView(new GenericBusyTask(Mirilix.Windows.Properties.Resources.StrPleaseWaitWhileWeRestoreTheRevision, () =>
            {
                var sourceTransition = new Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.OpenFileTransition(m_oProjectFileRevision.FileNode());
                // Only a DMS working copy with a loaded document is closed; the close is marshaled
                // to the application thread through Invoke and is issued before the restore runs.
                if (sourceTransition.SourceWorkingCopy() is Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument dmsDocument && dmsDocument.Document != null)
                {
                    Revu.Application.Invoke(new Action(() => Revu.Application.CloseDocument(dmsDocument.Document, true)));
                }
                try
                {
                    m_oProjectContext.RestoreRevision(m_oProjectFileRevision);
                    restoreSuccessful = true;
                }
                catch
                {
                    throw;
                }
            })))
            {
                m_oView.ShowDialog (Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
            return restoreSuccessful;
        }

        public void OpenHeadRevision ()
        {
            // Casts the revision to a project file, so it must be one; whether the opened copy is
            // checked out follows the DMSProjectsCheckoutOnOpen preference.
            OpenProjectFileModel m_oOpenRevisionModel = new OpenProjectFileModel(m_oProjectContext, (IStudioProjectFile)m_oProjectFileRevision, DradeZa.APreferences.Keg.DMSProjectsCheckoutOnOpen, true);
            using (var m_oView = new ProgressTaskView (m_oOpenRevisionModel))
            {
                m_oView.ShowDialog (Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #endregion
    }
}
