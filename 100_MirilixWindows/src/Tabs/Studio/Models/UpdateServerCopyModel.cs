using System;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    /// <summary>
    ///     Model of the task to update the server copy for a <see cref="IStudioProjectFile" />
    /// </summary>
    public class UpdateServerCopyModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;
        private readonly string mComment;
        /// <summary>
        /// Nullable. Null is passed through to the check-in unchanged.
        /// </summary>
        private readonly bool? mIsMajor;
        private ICheckinFileTransition mCheckinAgent;
        private ICheckoutFileTransition mCheckoutAgent;
        private CancellationToken mCancelToken;

        /// <summary>
        ///     Creates a new instance of the <see cref="UpdateServerCopyModel" />
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing <paramref name="pProjectFile" />
        /// </param>
        /// 
        /// <param name="pProjectFile">
        ///     The <see cref="IStudioProjectFile " /> instance to check in
        /// </param>
        /// 
        /// <param name="pComment">
        ///     The comment to insert with the new version indicating what changes were made since the last version.
        /// </param>
        /// 
        /// <param name="pIsMajor">
        ///     Indicates if this is a major change (complete file replacement) or a minor change (partial file replacement).
        /// </param>
        public UpdateServerCopyModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, string pComment, bool? pIsMajor)
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
            mComment = pComment;
            mIsMajor = pIsMajor;
        }

        /// <summary>Uploads the new version without choosing the revision kind, so the server's default applies.</summary>
        public UpdateServerCopyModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, string pComment)
            : this(pProjectContext, pProjectFile, pComment, null)
        {
        }

        /// <summary>
        ///     Title of a cancellation dialog that would be shown if there is an attempt to cancel the action
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        /// <summary>
        ///     Question to be shown via a cancellation dialog when there is an attempt to cancel the action
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        /// <summary>
        ///     Cancellation Token to be used to stop the task
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return mCancelToken; }
            set { mCancelToken = value; }
        }

        /// <summary>
        ///     The ICheckinFileTransition to use
        /// </summary>
        /// 
        /// <exception cref="InvalidOperationException">
        ///     Thrown if trying to set this property to null or after having gotten the value last
        /// </exception>
        public ICheckinFileTransition CheckinAgent
        {
            get
            {
                if (mCheckinAgent == null)
                {
                    // The first read locks in ActiveCheckinFileTransition. Inject an agent before
                    // Task runs.
                    mCheckinAgent = new ActiveCheckinFileTransition((Models.Abstractions.IProjectContext)mProjectContext);
                }
                return mCheckinAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (mCheckinAgent != null)
                {
                    throw new InvalidOperationException();
                }
                mCheckinAgent = value;
            }
        }

        /// <summary>
        ///     The ICheckoutFileTransition to use
        /// </summary>
        /// 
        /// <exception cref="InvalidOperationException">
        ///     Thrown if trying to set this property to null or after having gotten the value last
        /// </exception>
        public ICheckoutFileTransition CheckoutAgent
        {
            get
            {
                if (mCheckoutAgent == null)
                {
                    // The first read locks in ActiveCheckoutFileTransition. Inject an agent before
                    // Task runs.
                    mCheckoutAgent = new ActiveCheckoutFileTransition((Models.Abstractions.IProjectContext)mProjectContext);
                }
                return mCheckoutAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (mCheckoutAgent != null)
                {
                    throw new InvalidOperationException();
                }
                mCheckoutAgent = value;
            }
        }

        /// <summary>
        ///     Performs the task. 
        /// </summary>
        /// <param name="cancelToken"> The token to cancel the task.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            // Both handlers are attached only while the task runs.
            mProjectContext.CheckInProgressEvent += projectContextCheckInProgressEvent;
            mProjectContext.DownloadProgressEvent += projectContextDownloadProgressEvent;
            try
            {
                UpdateServerCopyForProjectFile();
            }
            finally
            {
                mProjectContext.CheckInProgressEvent -= projectContextCheckInProgressEvent;
                mProjectContext.DownloadProgressEvent -= projectContextDownloadProgressEvent;
            }
        }

        /// <summary>
        ///     Updates the server copy for the <see cref="IStudioProjectFile" />
        /// </summary>
        protected void UpdateServerCopyForProjectFile()
        {
            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrUploadingXDot3X, mProjectFile.Name));
            using (ProjectFileToken projectFileToken = new ProjectFileToken(mProjectFile.FileNode()))
            {
                // The check-in must finish before the checkout, because the file is checked out
                // again afterwards.
                CheckinAgent.CheckinWithComment(projectFileToken, mComment, mIsMajor);
                CheckinAgent.UpdateActiveDocument(projectFileToken);
            }

            // This is the only explicit cancellation point. Cancelling here leaves the new version
            // checked in but the file not checked out again.
            CancelToken.ThrowIfCancellationRequested();
            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrVerifyingDot3X, mProjectFile.Name));
            // A fresh token is created for the checkout, separate from the one used for the
            // check-in.
            using (ProjectFileToken projectFileToken = new ProjectFileToken(mProjectFile.FileNode()))
            {
                CheckoutAgent.Checkout(projectFileToken);
                CheckoutAgent.UpdateActiveDocument(projectFileToken);
            }
        }

        /// <summary>
        ///     Event handler for the checkin progress event
        /// </summary>
        /// 
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The TransferEventArgs filled with information about the current upload progress</param>
        private void projectContextCheckInProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Setting e.Cancel aborts an upload that is in progress when the user cancels.
            e.Cancel = CancelToken.IsCancellationRequested;
        }

        /// <summary>
        ///     Event handler for the download progress event
        /// </summary>
        /// 
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The TransferEventArgs filled with information about the current upload progress</param>
        private void projectContextDownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Setting e.Cancel aborts the download that happens during the checkout.
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
