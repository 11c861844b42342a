using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// This object contains all of the prompt, Mark-up Studio logic associated 
    /// with checking in a IProjectFile.
    /// </summary>
    /// <CreationDate>5/6/2013</CreationDate>
    public class CheckinWorkflowService : ICheckinWorkflowService
    {
        /// <summary>
        /// The project context to interact with.
        /// </summary>
        private readonly IProjectContext m_oProjectContext;
        /// <summary>
        /// The IProjectFile to check in.
        /// </summary>
        private readonly IProjectFile m_oProjectFile;
        /// <summary>
        /// Service that handles marshalling project files around the file
        /// system.
        /// </summary>
        private IProjectFileMarshallingService m_oMarshal;
        /// <summary>
        /// Service that handles checkin dialog prompts.
        /// </summary>
        private IProjectDialogPromptService m_oProjectDialogPromptAgent;
        /// <summary>
        /// Indicates that the user canceled prompting for comment.
        /// </summary>
        private bool m_bPromptForCommentCanceled;
        /// <summary>
        /// Comment used in checkin operations.
        /// </summary>
        private string m_strComment;
        /// <summary>
        /// Indicates if prompts are enabled.
        /// </summary>
        private bool m_bEnablePromptForComment;

        /// <summary>
        /// Constructs an object.
        /// </summary>
        /// <param name="pProjectContext">The project context to interact with.</param>
        /// <param name="pProjectFile">The project file to check in.</param>
        /// <param name="pEnablePromptForComment">Indicates prompts are enabled.</param>
        /// <param name="pDefaultComment">Default comment.</param>
        public CheckinWorkflowService(IProjectContext pProjectContext, 
                                      IProjectFile pProjectFile,
                                      bool pEnablePromptForComment,
                                      string pDefaultComment)
        {
            // Comment is set from the default here and is replaced only when the prompt returns
            // OK.
            m_oProjectContext = pProjectContext;
            m_oProjectFile = pProjectFile;
            EnablePromptForComment = pEnablePromptForComment;
            Comment = pDefaultComment;
            m_bPromptForCommentCanceled = false;
        }
        /// <summary>
        /// Service that handles marshalling project files around the file
        /// system.
        /// </summary>
        public IProjectFileMarshallingService Marshal
        {
            get
            {
                if (m_oMarshal == null)
                {
                    m_oMarshal = new ProjectFileMarshallingService(m_oProjectContext);
                }
                return m_oMarshal;
            }
            set
            {
                if (value == null) throw new System.InvalidOperationException();
                if (m_oMarshal != null) throw new System.InvalidOperationException();
                m_oMarshal = value;
            }
        }
        /// <summary>
        /// Service that handles checkin dialog prompts.
        /// </summary>
        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (m_oProjectDialogPromptAgent == null)
                {
                    m_oProjectDialogPromptAgent =
                        new ProjectDialogPromptService(m_oProjectContext);
                }
                return m_oProjectDialogPromptAgent;
            }
            set
            {
                if (value == null) throw new System.InvalidOperationException();
                if (m_oProjectDialogPromptAgent != null) throw new System.InvalidOperationException();
                m_oProjectDialogPromptAgent = value;
            }
        }
        /// <summary>
        /// The comment associated with the checkin. This may be null.
        /// </summary>
        public string Comment
        {
            get { return m_strComment; }
            private set { m_strComment = value; }
        }
        /// <summary>
        /// Indicates that prompts to the user are to be displayed for processes
        /// preformed by the service.
        /// </summary>
        public bool EnablePromptForComment
        {
            get { return m_bEnablePromptForComment; }
            private set { m_bEnablePromptForComment = value; }
        }
        /// <summary>
        /// Throws an InvalidOperationException if the project file that is to be checked in
        /// has not yet been downloaded.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // Check-in is refused when the working copy is not ready, with an error message that
            // names the file.
            if (!Marshal.IsWorkingCopyReady(m_oProjectFile))
            {
                throw new System.InvalidOperationException(
                        string.Format(Resources.ErrStrTheWorkingCopyForXDoesNotExist, 
                                      m_oProjectFile.Name));
            }
        }
        /// <summary>
        /// Prompts the user to save the file before proceeding.
        /// </summary>
        public void PromptToSave()
        {
            ProjectDialogPromptAgent.PromptToSave(
                                       new List<IProjectFile> { m_oProjectFile });
        }
        /// <summary>
        /// Throws an OperationCanceledException if the user cancels the save prompt.
        /// </summary>
        public void ThrowIfCanceledSave()
        {
            ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }

        /// <summary>
        /// Prompts the user to enter a comment before proceeding.
        /// </summary>
        public void PromptForComment()
        {
            // When prompting is disabled, the default comment is used and the cancel check below
            // never throws.
            if (!EnablePromptForComment)
            {
                return;
            }

            // The comment dialog must run on the UI thread; the early return above runs before the
            // marshalling.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action(PromptForComment));
                return;
            }

            using (var oDialog = new DialogCheckInProjectFile())
            {
                oDialog.ProjectFilePath = m_oProjectContext.GetURIFor(m_oProjectFile);

                DialogResult result = oDialog.ShowDialog(Revu.Application);
                // Results other than OK or Cancel keep the default comment and do not count as a
                // cancel.
                switch (result)
                {
                    case DialogResult.OK:
                        Comment = oDialog.Comment;
                        break;
                    case DialogResult.Cancel:
                        m_bPromptForCommentCanceled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Throws an OperationCanceledException if the user cancels the prompt for a comment.
        /// </summary>
        public void ThrowIfCanceledComment()
        {
            if (!EnablePromptForComment)
            {
                return;
            }

            if (m_bPromptForCommentCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        public void PerformCheckin()
        {
            // Check-in goes to the client's active project, not through m_oProjectContext, with
            // the comment from the prompt or the default.
            var oCheckIn = new CheckInProjectFileModel(StudioManager.Client.ActiveProject,
                                                       m_oProjectFile,
                                                       Comment);

            using (var oTaskView = new ProgressTaskView(oCheckIn))
            {
                // The progress view is shown modally after the configured delay and is disposed
                // once it closes.
                oTaskView.ShowDialog(Revu.Application, 
                                    StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
