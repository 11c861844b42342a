/*
 * Checks a set of project files in one after another with a single comment and revision kind,
 * reporting progress on two levels. The top level counts finished files, while the bottom level
 * and the footnote mirror the project context's CheckInProgressEvent for the file being uploaded.
 * The cancellation token passed to Task is stored so the progress handler can read it, and it is
 * checked before each file. Each file is wrapped in a ProjectFileToken and handed to the check-in
 * agent, which is created on first use unless one was set beforehand.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Projects;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;


    using Resources = Mirilix.Windows.Properties.Resources;

    public class BulkCheckInProjectFilesModel : AbstractDualProgressTask
    {
        #region Local Members

        private readonly IProjectContext m_projectContext;

        private readonly IEnumerable<IStudioProjectFile> m_projectFiles;

        private readonly string m_comment;

        /// <summary>
        /// Passed unchanged to every check-in of the batch.
        /// </summary>
        private readonly bool? m_isMajor;

        /// <summary>
        /// Created lazily by the Agent getter; it can be replaced only before that first read.
        /// </summary>
        private ICheckinFileTransition m_agent;
        private CancellationToken m_cancelToken;

        /// <summary>
        /// Written at the start of Task and read by the progress handler, which runs during the
        /// agent's check-in calls.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return this.m_cancelToken; }
            private set { this.m_cancelToken = value; }
        }

        #endregion Local Members

        /// <summary>Checks the files in without choosing the revision kind, so the server's default applies.</summary>
        public BulkCheckInProjectFilesModel(
            IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles, string pComment)
            : this(pProjectContext, pProjectFiles, pComment, null)
        {
        }

        public BulkCheckInProjectFilesModel(
            IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles, string pComment, bool? IsMajor)
        {
            this.m_projectContext = pProjectContext;
            this.m_projectFiles = pProjectFiles;
            this.m_comment = pComment;
            this.m_isMajor = IsMajor;
        }

        public override String CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        public override String CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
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
            // Null is rejected, and so is any second assignment; because the getter fills the
            // field, assigning after any read of Agent throws as well.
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

        protected override void Task(CancellationToken cancelToken)
        {
            this.CancelToken = cancelToken;

            // The handler is attached only while the check-in runs.
            this.m_projectContext.CheckInProgressEvent += m_studioCheckInModel_CheckInProgressEvent;
            try
            {
                // Count() enumerates the sequence once here, and the foreach enumerates it again,
                // so the sequence must yield the same files both times.
                int count = this.m_projectFiles.Count();
                int counter = 0;

                if (count < 1)
                {
                    // An empty batch is rejected before any message or progress is raised.
                    throw new InvalidOperationException();
                }

                this.RaiseTopMessageUpdatedEvent(String.Format(Resources.StrCheckingInXFiles, count));
                foreach (var file in this.m_projectFiles)
                {
                    // Checked between files only; an upload already in progress is stopped through
                    // pArgs.Cancel in the progress handler.
                    this.CancelToken.ThrowIfCancellationRequested();

                    // Progress is raised before each file, so with 4 files the top bar shows 0,
                    // 0.25, 0.5 and 0.75; this loop never reports 1.0.
                    this.RaiseTopProgressUpdatedEvent((double) counter / count);
                    this.RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrUploadingXDot3X, ((IStudioProjectItem) file).Name));
                    // The token is disposed after both agent calls, including when one of them
                    // throws.
                    using (var projectFileHandle = new ProjectFileToken(file.FileNode()))
                    {
                        Agent.CheckinWithComment(projectFileHandle, this.m_comment, this.m_isMajor);
                        Agent.UpdateActiveDocument(projectFileHandle);
                    }
                    counter++;
                }
            }
            finally
            {
                // Detached even on failure or cancellation, so a later check-in on the same
                // context does not report into this model.
                this.m_projectContext.CheckInProgressEvent -= m_studioCheckInModel_CheckInProgressEvent;
            }
        }

        /// <summary>Handles the CheckInProgressEvent event of the m_studioContext control.</summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pArgs">The <see cref="Mirilix.Studio.Client.TransferEventArgs"/> instance containing the event data.</param>
        private void m_studioCheckInModel_CheckInProgressEvent(object pSender, TransferEventArgs pArgs)
        {
            this.RaiseBottomProgressUpdatedEvent(pArgs.Percent());
            this.RaiseFootNoteMessageUpdatedEvent(pArgs.Message());
            // Tells the ongoing transfer to stop as soon as cancellation has been requested.
            pArgs.Cancel = this.CancelToken.IsCancellationRequested;
        }
    }
}
