/*
 * Uploads a new server copy of one project file and then checks it out again, as a cancellable
 * task with a single progress bar. Task subscribes both the check-in and the download progress
 * handlers and runs UploadServerCopy, which checks the file in with the comment and updates the
 * active document, then checks the file out and updates the document again. Each phase uses its
 * own ProjectFileToken, with a cancellation check between them. Both agents are created lazily
 * from the project context unless they were injected before first use. Both handlers are detached
 * in a finally block.
 */
#region Imports

using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class UpdateServerCopyModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly IProjectFile _projectFile;
        /// <summary>
        /// Passed unchanged to CheckinWithComment.
        /// </summary>
        private readonly string _comment;
        private ICheckinFileTransition _checkinAgent;
        private ICheckoutFileTransition _checkoutAgent;
        private CancellationToken _cancelToken;

        public UpdateServerCopyModel(IProjectContext pProjectContext, IProjectFile pProjectFile, string pComment)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
            _comment = pComment;
        }

        #region AbstractModel<IStudioProgressPanel> Implementation

        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        #endregion

        #region AbstractBusyTask<StudioProgressPanelModel> Implementation

        /// <summary>
        /// Set at the start of Task and read by both progress handlers while transfers run.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return _cancelToken; }
            set { _cancelToken = value; }
        }

        /// <summary>
        /// Lazily creates an ActiveCheckinFileTransition on the first read. The setter takes one
        /// non-null agent, and only before any read; otherwise it throws InvalidOperationException.
        /// </summary>
        public ICheckinFileTransition CheckinAgent
        {
            get
            {
                if (_checkinAgent == null)
                {
                    _checkinAgent = new ActiveCheckinFileTransition(_projectContext);
                }
                return _checkinAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_checkinAgent != null)
                {
                    throw new InvalidOperationException();
                }
                _checkinAgent = value;
            }
        }

        /// <summary>
        /// Same once-only lazy pattern as CheckinAgent, creating an ActiveCheckoutFileTransition by
        /// default.
        /// </summary>
        public ICheckoutFileTransition CheckoutAgent {
            get
            {
                if (_checkoutAgent == null)
                {
                    _checkoutAgent = new ActiveCheckoutFileTransition(_projectContext);
                }
                return _checkoutAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_checkoutAgent != null)
                {
                    throw new InvalidOperationException();
                }
                _checkoutAgent = value;
            }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            // Both handlers are subscribed for the duration of this run, so progress from either
            // phase updates the same operation bar.
            _projectContext.CheckInProgressEvent += CheckInEventHandler;
            _projectContext.DownloadProgressEvent += DownloadEventHandler;
            try
            {
                UploadServerCopy();
            }
            finally
            {
                _projectContext.CheckInProgressEvent -= CheckInEventHandler;
                // Both handlers are removed on every exit path, including cancellation and a
                // failed check-in or check-out.
                _projectContext.DownloadProgressEvent -= DownloadEventHandler;
            }
        }

        /// <summary>
        /// The check-in phase runs to completion before the check-out phase. A failure in check-in
        /// throws before any check-out is attempted.
        /// </summary>
        private void UploadServerCopy()
        {
            RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrUploadingDot3X, _projectFile.Name));

            // The token is disposed when the check-in phase ends, and a separate token is created
            // for the check-out phase below.
            using (var token = new ProjectFileToken(_projectFile))
            {
                CheckinAgent.CheckinWithComment(token, _comment);
                CheckinAgent.UpdateActiveDocument(token);
            }

            // A cancel requested during check-in takes effect here, after the upload has finished
            // and before the check-out begins.
            CancelToken.ThrowIfCancellationRequested();

            RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrVerifyingDot3X, _projectFile.Name));

            using (var token = new ProjectFileToken(_projectFile))
            {
                // The check-out can raise download progress, which DownloadEventHandler reports on
                // the same operation bar that the upload used.
                CheckoutAgent.Checkout(token);
                CheckoutAgent.UpdateActiveDocument(token);
            }
        }

        #endregion

        #region File Upload Handlers

        /// <summary>
        /// Turns uploaded byte counts into an operation fraction and an "X of Y" note. For example,
        /// 1024 of 4096 bytes gives 0.25. A total of 0 is treated as 1, so the result is 0 instead
        /// of a division error.
        /// </summary>
        private void CheckInEventHandler(CheckInEventArgs pArgs)
        {
            var progress = (double)pArgs.TotalBytesUploaded / Math.Max(1, pArgs.TotalBytesToUpload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesUploaded.ToByteString(),
                                     pArgs.TotalBytesToUpload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);

            // Passes the cancellation state back through the event args, so the raiser can see a
            // cancel request during the upload.
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        private void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            var progress = pArgs.TotalBytesDownloaded / Math.Max(1, (double)pArgs.TotalBytesToDownload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesDownloaded.ToByteString(),
                                     pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
