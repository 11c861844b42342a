/*
 * Checks a single project file in with a comment and an optional revision kind, reporting progress
 * on one bar. Task stores the cancellation token, shows the file name, and subscribes to the
 * project context's CheckInProgressEvent only while the agent runs. The agent checks the file in
 * through a ProjectFileToken and then updates the active document from the same token. Each
 * progress callback forwards percent and message and sets Cancel on the transfer once cancellation
 * is requested.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using System;
    using System.Threading;

    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Projects;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;


    using Resources = Mirilix.Windows.Properties.Resources;

    public class CheckInProjectFileModel : AbstractSingleProgressTask
    {
        #region Local Members

        private readonly IProjectContext m_projectContext;

        private readonly IStudioProjectFile m_projectFile;

        private readonly string m_comment;

        private readonly bool? m_isMajor;

        /// <summary>
        /// Created on first read of Agent; it can be set only once and only before that read.
        /// </summary>
        private ICheckinFileTransition m_agent;

        private CancellationToken m_cancelToken;

        #endregion Local Members

        /// <summary>Checks the file in without choosing the revision kind, so the server's default applies.</summary>
        public CheckInProjectFileModel(
            IProjectContext pProjectContext, IStudioProjectFile pProjectFile, string pComment)
            : this(pProjectContext, pProjectFile, pComment, null)
        {
        }

        public CheckInProjectFileModel(
            IProjectContext pProjectContext, IStudioProjectFile pProjectFile, string pComment, bool? pIsMajor)
        {
            this.m_projectContext = pProjectContext;
            this.m_projectFile = pProjectFile;
            this.m_comment = pComment;
            this.m_isMajor = pIsMajor;
        }

        /// <summary>Gets the agent.</summary>
        public ICheckinFileTransition Agent
        {
            get
            {
                if (m_agent == null)
                {
                    m_agent = new ActiveCheckinFileTransition((Models.Abstractions.IProjectContext)m_projectContext);
                }
                return m_agent;
            }
            // Both a null value and any assignment after the field is filled throw
            // InvalidOperationException.
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (m_agent != null)
                {
                    throw new InvalidOperationException();
                }
                m_agent = value;
            }
        }

        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        /// <summary>
        /// Kept so the progress handler, which has no access to Task's parameter, can see
        /// cancellation.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return this.m_cancelToken; }
            private set { this.m_cancelToken = value; }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            this.CancelToken = cancelToken;

            // Shown before subscribing, so the name is visible before the first progress callback.
            RaiseBottomMessageUpdatedEvent(
                String.Format(Resources.StrUploadingXDot3X, ((IStudioProjectItem)this.m_projectFile).Name));
            // The context's check-in event is subscribed only while this check-in runs.
            this.m_projectContext.CheckInProgressEvent += this.m_studioCheckInModel_CheckInProgressEvent;
            try
            {
                // The token is disposed once both agent calls finish or one of them throws.
                using (var projectFileToken = new ProjectFileToken(this.m_projectFile.FileNode()))
                {
                    Agent.CheckinWithComment(projectFileToken, this.m_comment, this.m_isMajor);
                    // Runs only if CheckinWithComment returned without throwing.
                    Agent.UpdateActiveDocument(projectFileToken);
                }
            }
            finally
            {
                this.m_projectContext.CheckInProgressEvent -= this.m_studioCheckInModel_CheckInProgressEvent;
            }
        }

        /// <summary>Handles the CheckInProgressEvent event of the m_studioContext control.</summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pArgs">The <see cref="Mirilix.Studio.Client.TransferEventArgs"/> instance containing the event data.</param>
        private void m_studioCheckInModel_CheckInProgressEvent(object pSender, TransferEventArgs pArgs)
        {
            this.RaiseBottomProgressUpdatedEvent(pArgs.Percent());
            this.RaiseFootNoteMessageUpdatedEvent(pArgs.Message());
            // The token is not checked before the check-in starts; cancellation takes effect only
            // through this flag during the transfer.
            pArgs.Cancel = this.CancelToken.IsCancellationRequested;
        }
    }
}
