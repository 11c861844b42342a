/*
 * Opens a file revision by choosing one of three progress models from the revision's state and
 * showing it in a modal progress view. ThrowIfNotReady is the guard a caller can run first; it
 * throws when the revision is not available.
 */
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class OpenRevisionWorkflowService : IOpenRevisionWorkflowService
    {
        #region Member Variables
        private readonly IProjectContext m_oProjectContext;
        #endregion

        #region Constructor
        public OpenRevisionWorkflowService (IProjectContext pProjectContext)
        {
            m_oProjectContext = pProjectContext;
        }
        #endregion

        #region Methods

        public void ThrowIfNotReady (IProjectFileRevision pRevision)
        {
            if (!pRevision.RevisionAvailable)
            {
                throw new InvalidOperationException (Properties.Resources.ErrTheRevisionIsNotAvailable);
            }
        }

        /// <summary>
        /// True only when the revision is marked latest and its CRC equals RevisionCRC; a latest
        /// revision with CRC 5 and RevisionCRC 7 counts as not latest.
        /// </summary>
        private bool IsRevisionLatest (IProjectFileRevision pRevision)
        {
            bool bIsLatest = true;
            bIsLatest = bIsLatest && pRevision.IsLatestRevision;
            bIsLatest = bIsLatest && pRevision.CRC == pRevision.RevisionCRC;
            return bIsLatest;
        }


        public void OpenRevision (IProjectFileRevision pRevision)
        {
            AbstractSingleProgressTask asp = null;
            // Runs before the branch below, which reads the revision's latest flag, its CRCs and
            // its Type.
            m_oProjectContext.UpdateProjectFileInfo (pRevision);

            if (IsRevisionLatest (pRevision))
            {
                asp = new OpenProjectCopyModel (m_oProjectContext, pRevision);
            }
            else if (pRevision.Type != ProjectItemHistoryRecordType.Pending)
            {
                asp = new OpenRevisionModel (m_oProjectContext, pRevision);
            }
            else
            {
                asp = new OpenProjectFileModel (m_oProjectContext, (IStudioProjectFile)pRevision, false);
            }
            using (var f = new ProgressTaskView (asp))
            {
                f.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #endregion
    }
}
