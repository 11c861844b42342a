using System;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using AbstractSingleProgressTask = Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractSingleProgressTask;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// Opens a project file definition and downloads the file, if necessary.
    /// </summary>
    public class OpenProjectFileModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _mProjectContext;
        private readonly IProjectFile _mProjectFile;
        private readonly bool _mCheckOutOnOpen;
        private readonly bool _mForceRefresh;
        private IOpenFileTransition _mOpenFileAgent;
        private CancellationToken _mCancelToken;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pProjectFile">The file to open.</param>
        /// <param name="pCheckOutOnOpen">True to check out the file upon opening it.</param>
        public OpenProjectFileModel(IProjectContext pProjectContext,
            IProjectFile pProjectFile,
            bool pCheckOutOnOpen)
            : this(pProjectContext, pProjectFile, pCheckOutOnOpen, false)
        {
        }
        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pProjectFile">The file to open.</param>
        /// <param name="pCheckOutOnOpen">True to check out the file upon opening it.</param>
        /// <param name="pForceRefresh">True overwrites working copy folder if exists.</param>
        public OpenProjectFileModel(IProjectContext pProjectContext,
            IProjectFile pProjectFile,
            bool pCheckOutOnOpen,
            bool pForceRefresh)
        {
            _mProjectContext = pProjectContext;
            _mProjectFile = pProjectFile;
            _mCheckOutOnOpen = pCheckOutOnOpen;
            _mForceRefresh = pForceRefresh;
        }

        #region IOpenFileTransition

        /// <summary>
        /// Set custom Agent or initialize as new ActiveOpenFileTransition.
        /// </summary>
        public IOpenFileTransition OpenFileAgent
        {
            get
            {
                if (_mOpenFileAgent == null)
                    _mOpenFileAgent = new ActiveOpenFileTransition(_mProjectContext, _mCheckOutOnOpen, _mForceRefresh);

                return _mOpenFileAgent;
            }
            set
            {
                if (value == null)
                    throw new InvalidOperationException();
                if (_mOpenFileAgent != null)
                    throw new InvalidOperationException();

                _mOpenFileAgent = value;
            }
        }

        #endregion

        #region AbstractOperationWithCancelOptionTask Events

        /// <summary>
        /// The cancel title.
        /// </summary>
        public override string CancelTitle
        {
            get { return Properties.Resources.StrCancelDownload; }
        }
        /// <summary>
        /// The cancel question.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Properties.Resources.StrAreYouSureYouWantToCancelDownloading; }
        }

        #endregion

        #region CancellationToken

        /// <summary>
        /// The cancel token used to set the Cancel flag of the args.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return _mCancelToken; }
            private set { _mCancelToken = value; }
        }

        #endregion

        #region AbstractProjectFileTask Members

        /// <summary>
        /// Performs the download/checkout/open sequence with a cancellation option.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            _mCancelToken = cancelToken;

            // Subscribed only while this task runs.
            _mProjectContext.DownloadProgressEvent += DownloadEventHandler;
            try
            {
                RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrDownloadingDot3X, _mProjectFile.Name));

                using (var token = new ProjectFileToken(_mProjectFile))
                {
                    OpenFileAgent.DownloadIfNecessary(token);

                    CancelToken.ThrowIfCancellationRequested();

                    if(!_mProjectFile.IsOpen)
                        OpenFileAgent.UpdateActiveDocument(token);
                    else if (Revu.Application.InvokeRequired)
                        Revu.Application.Invoke(new MethodInvoker(SyncSetActive)); // since delay, make sure it hasn't close before processing.
                }
            }
            finally
            {
                _mProjectContext.DownloadProgressEvent -= DownloadEventHandler;
            }
        }

        /// <summary>
        /// Called by the _mProjectContext while doing tasks.
        /// </summary>
        /// <param name="pArgs">The event args.</param>
        private void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            double perComplete = (double)pArgs.TotalBytesDownloaded / Math.Max(1, pArgs.TotalBytesToDownload);

            var byteEstimate = String.Format(
                Properties.Resources.StrXOfY,
                pArgs.TotalBytesDownloaded.ToByteString(),
                pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(perComplete);
            RaiseNoteMessageUpdatedEvent(byteEstimate);

            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion

        private void SyncSetActive()
        {
            var t = new OpenFileTransition(_mProjectContext, _mProjectFile);
            var wc = t.SourceWorkingCopy();
            if (wc == null)
                wc = t.SourceProjectCopy();

            var service = new RevuIntegrationService();
            service.ActivateDocument(wc);
        }
    }
}
