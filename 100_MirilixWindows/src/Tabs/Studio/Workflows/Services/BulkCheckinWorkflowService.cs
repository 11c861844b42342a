/*
 * Drives a bulk check-in of several project files as steps a caller runs in turn: readiness check,
 * save prompt and its cancel check, comment prompt and its cancel check, then the check-in itself.
 * The comment prompt stores the dialog's text in Comment or records a cancel in
 * m_bCanceledPostComment, and PerformCheckin passes that comment to the progress model, so the
 * prompt must run before the check-in for the comment to be included. Prompt and integration
 * services are created on first use unless injected earlier.
 */
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using IRevuIntegrationService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IRevuIntegrationService;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class BulkCheckinWorkflowService : ICheckinWorkflowService
    {
        #region Member Variables
        private readonly IProjectContext m_oProjectContext;
        private readonly IEnumerable<IStudioProjectFile> m_oProjectFiles;
        private IStudioProjectFileSystem m_oProjectFileSystem;
        private IProjectDialogPromptService m_oProjectDialogPromptService;
        private bool m_bCanceledPostComment = false;
        private IRevuIntegrationService m_oRevuIntegrationService;
        private string m_sComment = null;
        private bool m_bEnablePromptForComment = true;
        #endregion

        #region Constructors
        public BulkCheckinWorkflowService (IProjectContext m_oProjectContext, IEnumerable<IStudioProjectFile> m_oProjectFiles)
        {
            this.m_oProjectContext = m_oProjectContext;
            this.m_oProjectFiles = m_oProjectFiles;
            EnablePromptForComment = true;
        }
        #endregion

        #region Service Accessors
        /// <summary>
        /// Builds a default service on first read; the setter accepts one non-null value and only
        /// while none exists, so injection has to happen before the first get.
        /// </summary>
        public IRevuIntegrationService RevuIntegrationService
        {
            get
            {
                if (m_oRevuIntegrationService == null)
                {
                    m_oRevuIntegrationService = new RevuIntegrationService();
                }
                return m_oRevuIntegrationService;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (m_oRevuIntegrationService != null)
                {
                    throw new InvalidOperationException();
                }
                m_oRevuIntegrationService = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Same one-time injection rule as RevuIntegrationService, except that a null value throws
        /// InvalidOperationException rather than ArgumentNullException.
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
                    throw new InvalidOperationException();
                }
                if (m_oProjectDialogPromptService != null)
                {
                    throw new InvalidOperationException();
                }
                m_oProjectDialogPromptService = value;
            }
        }
        public string Comment
        {
            get { return m_sComment; }
            private set { m_sComment = value; }
        }

        /// <summary>
        /// Assigned only in the constructor, to true; when false, both the comment prompt and its
        /// cancel check do nothing.
        /// </summary>
        public bool EnablePromptForComment
        {
            get { return m_bEnablePromptForComment; } 
            private set { m_bEnablePromptForComment = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Asks the context for the file system on each call and throws for the first file whose
        /// working copy is not ready, naming that file; an empty file list passes.
        /// </summary>
        public void ThrowIfNotReady ()
        {
            IStudioProjectFileSystem m_oProjectFileSystem = m_oProjectContext.GetFileSystem ();
            foreach (IStudioProjectFile m_oProjectFile in m_oProjectFiles)
            {
                if (!m_oProjectFileSystem.IsWorkingCopyReady (m_oProjectFile))
                {
                    throw new InvalidOperationException (string.Format(Properties.Resources.ErrStrTheWorkingCopyForXDoesNotExist, m_oProjectFile.Name));
                }
            }
        }

        public void PromptToSave ()
        {
            ProjectDialogPromptAgent.PromptToSave (m_oProjectFiles);
        }

        public void ThrowIfCanceledSave ()
        {
            ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled ();
        }

        /// <summary>
        /// Dialog work must run on the UI thread, so off that thread the method re-invokes itself
        /// through the application object, where InvokeRequired is false and the else branch shows
        /// the dialog.
        /// </summary>
        public void PromptForComment ()
        {
            if (EnablePromptForComment)
            {
                if (Revu.Application.InvokeRequired)
                {
                    Revu.Application.Invoke(new Action(PromptForComment));
                }
                else
                {
                    using (var m_oDialogBulkCheckIn = new DialogBulkCheckInProjectFile ())
                    {
                        DialogResult m_oResult = m_oDialogBulkCheckIn.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
                        switch (m_oResult)
                        {
                            case DialogResult.OK:
                                Comment = m_oDialogBulkCheckIn.Comment;
                                break;
                            // Recorded here and turned into an exception later by
                            // ThrowIfCanceledComment.
                            case DialogResult.Cancel:
                                m_bCanceledPostComment = true;
                                break;
                            // Any other result keeps Comment as it was, null unless an earlier OK
                            // set it, and the check-in can still go ahead.
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The cancel flag is never reset in this class, so after one canceled prompt every later
        /// call on this instance throws.
        /// </summary>
        public void ThrowIfCanceledComment ()
        {
            if (EnablePromptForComment)
            {
                if (m_bCanceledPostComment == true)
                {
                    throw new OperationCanceledException ();
                }
            }
        }

        /// <summary>
        /// Uses the client's active project rather than m_oProjectContext, together with the
        /// comment captured by PromptForComment; the progress view is modal and shown with the
        /// configured ShowDialogDelay.
        /// </summary>
        public void PerformCheckin ()
        {
            BulkCheckInProjectFilesModel m_oBulkCheckInProjectFilesModel = new BulkCheckInProjectFilesModel (StudioManager.Client.ActiveProject, m_oProjectFiles, m_sComment);
            using (var m_oView = new DualProgressTaskView (m_oBulkCheckInProjectFilesModel))
            {
                m_oView.ShowDialog (Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
        /// <summary>
        /// A false result from auto-save is reported as cancellation, so callers handle it the same
        /// way as a declined prompt.
        /// </summary>
        public void AutoSave(IEnumerable<Document> documents)
        {
            if (!RevuIntegrationService.AutoSave(documents))
            {
                throw new OperationCanceledException ();
            }
        }
        #endregion
    }
}
