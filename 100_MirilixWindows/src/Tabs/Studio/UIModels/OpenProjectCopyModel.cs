using System;
using System.Threading;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using AbstractSingleProgressTask = Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.AbstractSingleProgressTask;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// Open the project copy of the candidate file, even if the document is
    /// considered open.
    /// </summary>
    public class OpenProjectCopyModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _mProjectContext;
        private readonly IProjectFile _mProjectFile;
        private IOpenProjectCopyFileTransition _mOpenFileAgent;
        private CancellationToken _mCancelToken;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pProjectFile">The file to open.</param>
        public OpenProjectCopyModel(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            _mProjectContext = pProjectContext;
            _mProjectFile = pProjectFile;
        }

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

        #region IOpenFileTransition

        /// <summary>
        /// Set custom Agent or initialize as new ActiveOpenProjectCopyFileTransition.
        /// </summary>
        public IOpenProjectCopyFileTransition Agent
        {
            get
            {
                if (_mOpenFileAgent == null)
                    _mOpenFileAgent = new ActiveOpenProjectCopyFileTransition(_mProjectContext);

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

        #region AbstractProjectFileTask Members

        /// <summary>
        /// Performs the download/open sequence with a cancellation option.
        /// </summary>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            // The handler is attached only while the download runs.
            _mProjectContext.DownloadProgressEvent += new Action<DownloadEventArgs>(DownloadEventHandler);

            try
            {
                RaiseOperationMessageUpdatedEvent(string.Format(Properties.Resources.StrDownloadingDot3X, _mProjectFile.Name));

                using (var token = new ProjectFileToken(_mProjectFile))
                {
                    Agent.DownloadIfNecessary(token);

                    CancelToken.ThrowIfCancellationRequested();

                    Agent.UpdateActiveDocument(token);
                }
            }
            finally
            {
                _mProjectContext.DownloadProgressEvent -= new Action<DownloadEventArgs>(DownloadEventHandler);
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
    }
}
