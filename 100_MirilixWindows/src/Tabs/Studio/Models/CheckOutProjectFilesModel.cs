/*
 * Checks out one or more project files, downloading each and reporting progress on two levels.
 * Task stores the cancellation token and attaches to the project context's DownloadProgressEvent
 * for the whole batch, detaching in finally. DownloadAndCheckout walks the files: it checks for
 * cancellation, names the file, checks it out through the agent, updates the active document and
 * advances the top bar by an equal share. Per-file transfer progress goes to the bottom bar and
 * footnote through the event handler.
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

    public class CheckOutProjectFilesModel : AbstractDualProgressTask
    {
        #region Local Member

        private readonly IProjectContext m_projectContext;

        private readonly IEnumerable<IStudioProjectFile> m_projectFiles;

        /// <summary>
        /// Built on first read of Agent unless a non-null agent was assigned before that.
        /// </summary>
        private ICheckoutFileTransition m_agent;

        private CancellationToken m_cancelToken;

        #endregion Local Member

        #region Override Properties

        public override String CancelTitle
        {
            get { return Resources.StrCancelCheckOut; }
        }

        public override String CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelCheckOut; }
        }

        #endregion Override Properties

        #region Properties

        /// <summary>
        /// We cache the CancelToken locally whenever we activate a BusyTask; this avoids any race conditions to share the cache
        /// </summary>
        /// <value>The cancel token.</value>
        protected CancellationToken CancelToken
        {
            get { return this.m_cancelToken; }
            private set { this.m_cancelToken = value; }
        }

        /// <summary>Gets the agent.</summary>
        public ICheckoutFileTransition Agent
        {
            get
            {
                if (m_agent == null)
                {
                    m_agent = new ActiveCheckoutFileTransition((Models.Abstractions.IProjectContext)m_projectContext);
                }
                return m_agent;
            }
            // Throws on null and on any assignment once the field is filled, including the default
            // filled by the getter.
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
        #endregion Properties

        public CheckOutProjectFilesModel(
            IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles)
        {
            this.m_projectContext = pProjectContext;
            this.m_projectFiles = pProjectFiles;
        }

        /// <summary>
        /// The single file is wrapped in a one-element list, so both constructors share the same
        /// batch code.
        /// </summary>
        public CheckOutProjectFilesModel(
           IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.m_projectContext = pProjectContext;
            this.m_projectFiles = new List<IStudioProjectFile>{pProjectFile};
        }

       

        protected override void Task(CancellationToken cancelToken)
        {
            this.CancelToken = cancelToken;
            // The handler is attached only while the checkout runs.
            this.m_projectContext.DownloadProgressEvent += this.studioDownloadFile_DownloadProgressEvent;
            try
            {
                DownloadAndCheckout();
            }
            finally
            {
                this.m_projectContext.DownloadProgressEvent -= this.studioDownloadFile_DownloadProgressEvent;
            }
        }

        private void DownloadAndCheckout()
        {
            
            double remain, progress;

            // Each finished file's share of the top bar; with 4 files this is 0.25, so the bar
            // reads 0.25, 0.5, 0.75 and 1.0 after each file.
            remain = 1.0 / this.m_projectFiles.Count();

            progress = 0.0;
            
            // The inner Format appends "..." to the resource text, and the outer one fills its
            // placeholder with the file count.
            this.RaiseTopMessageUpdatedEvent(String.Format(String.Format("{0}...",
                Resources.StrCheckingOutXFiles), this.m_projectFiles.Count()));
            foreach (IStudioProjectFile file in this.m_projectFiles)
            {
                // Checked before each file, so cancelling between files stops the batch before the
                // next download starts.
                this.CancelToken.ThrowIfCancellationRequested();

                this.RaiseBottomMessageUpdatedEvent(String.Format(Resources.StrDownloadingDot3X, ((IStudioProjectItem)file).Name));
                using (var projectFileToken = new ProjectFileToken(file.FileNode()))
                {
                    // Both calls share one token, which is disposed even if either call throws.
                    Agent.Checkout(projectFileToken);
                    Agent.UpdateActiveDocument(projectFileToken);
                }
                
                // Progress moves only after a file has been checked out, unlike the check-in
                // batch, which reports before each file.
                progress += remain;
                this.RaiseTopProgressUpdatedEvent(progress);
            }
        }

        /// <summary>Handles the DownloadProgressEvent event of the m_studioDownloadFile control.</summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pArgs">The <see cref="Mirilix.Studio.Client.TransferEventArgs"/> instance containing the event data.</param>
        private void studioDownloadFile_DownloadProgressEvent(object pSender, TransferEventArgs pArgs)
        {
            this.RaiseBottomProgressUpdatedEvent(pArgs.Percent());
            this.RaiseFootNoteMessageUpdatedEvent(pArgs.Message());
            // Asks the running download to stop once cancellation has been requested.
            pArgs.Cancel = this.CancelToken.IsCancellationRequested;
        }
    }
}
