/*
 * Downloads one project file to a given destination path and records whether it completed. Task
 * stores the cancellation token, checks it, shows the file name and attaches to the project
 * context's DownloadProgressEvent only for the duration of DownloadProjectFileTo. The handler
 * forwards percent and message to the progress display and sets Cancel on the transfer once
 * cancellation is requested. DownloadSuccessful becomes true only if the download call returns and
 * no cancellation is pending afterwards.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using System.Threading;

    using Mirilix.Studio.Client;
    using Resources = Mirilix.Windows.Properties.Resources;

    public class DownloadProjectFileCopyModel : AbstractSingleProgressTask
    {
        #region Local Member

        /// <summary>
        /// False until Task reaches its last line; it is not reset, so an instance shows the
        /// outcome of its first complete run.
        /// </summary>
        private bool m_downloadSuccessful;

        private IProjectContext m_projectContext;

        private IStudioProjectFile m_targetFile;

        private string m_destinationFile;

        private CancellationToken m_cancelToken;

        #endregion Local Member

        #region Properties
        public override string CancelTitle
        {
            get { return Resources.StrCancelDownload; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelDownloading; }
        }

        public bool DownloadSuccessful
        {
            get { return this.m_downloadSuccessful; }
            private set { this.m_downloadSuccessful = value; }
        }
        #endregion Properties

        /// <summary>
        /// We cache the CancelToken locally whenever we activate a BusyTask; this avoids any race conditions to share the cache
        /// </summary>
        /// <value>The cancel token.</value>
        private CancellationToken CancelToken
        {
            get { return this.m_cancelToken; }
            set { this.m_cancelToken = value; }
        }

        #region Helpers Properties
        protected IProjectContext ProjectContext
        {
            get { return this.m_projectContext; }
            private set { this.m_projectContext = value; }
        }

        protected IStudioProjectFile TargetFile
        {
            get { return this.m_targetFile; }
            private set { this.m_targetFile = value; }
        }

        protected string DestinationFile
        {
            get { return this.m_destinationFile; }
            private set { this.m_destinationFile = value; }
        }
        #endregion Helpers Properties

        public DownloadProjectFileCopyModel(IProjectContext projectContext, IStudioProjectFile targetFile, string destinationFile)
        {
            this.ProjectContext = projectContext;
            this.TargetFile = targetFile;
            this.DestinationFile = destinationFile;
        }

        protected override void Task(CancellationToken cancelToken)
        {
            this.CancelToken = cancelToken;

            // Stops before any message is shown or handler attached if cancellation was requested
            // in advance.
            this.CancelToken.ThrowIfCancellationRequested();

            this.RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, ((IStudioProjectItem)this.TargetFile).Name));

            // Subscribed only while this download runs.
            this.ProjectContext.DownloadProgressEvent += studioDownloadFile_DownloadProgressEvent;
            try
            {
                this.ProjectContext.DownloadProjectFileTo(this.DestinationFile, this.TargetFile);
            }
            finally
            {
                // Detached whether the download returns or throws.
                this.ProjectContext.DownloadProgressEvent -= studioDownloadFile_DownloadProgressEvent;
            }

            // If the download call returns after cancellation was requested, for example after the
            // handler set pArgs.Cancel, this throws, so DownloadSuccessful stays false.
            this.CancelToken.ThrowIfCancellationRequested();

            this.DownloadSuccessful = true;
        }

        /// <summary>Handles the DownloadProgressEvent event of the m_studioDownloadFile control.</summary>
        /// <param name="pSender">The source of the event.</param>
        /// <param name="pArgs">
        /// The <see cref="Mirilix.Studio.Client.TransferEventArgs"/> instance containing the event data.
        /// </param>
        private void studioDownloadFile_DownloadProgressEvent(object pSender, TransferEventArgs pArgs)
        {
            this.RaiseBottomProgressUpdatedEvent(pArgs.Percent());
            this.RaiseFootNoteMessageUpdatedEvent(pArgs.Message());
            pArgs.Cancel = this.CancelToken.IsCancellationRequested;
        }
    }
}
