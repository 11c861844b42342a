using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Amazon.S3;
using DradeZa;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// UIModel for uploading to a session
    /// </summary>
    public class UploadSessionDocumentsModel : Models.AbstractDualProgressTask
    {
        #region Fields.

        private ISession mSession;

        private IEnumerable<Document> mDocuments;

        private CancellationToken mCancelToken;

        private CancellationToken mLeaveSessionCancelToken;

        private bool mUploadSuccessful;

        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the UploadSessionDocumentsModel class.
        /// </summary>
        public UploadSessionDocumentsModel(ISession session, IEnumerable<Document> documents, CancellationToken sessionToken)
        {
            Session = session;
            Documents = documents;
            LeaveSessionCancelToken = sessionToken;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Gets the cancel window title for this task.
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelUpload; }
        }

        /// <summary>
        /// Gets the cancel confirmation message for this task.
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        /// <summary>
        /// Gets the session to upload documents to.
        /// </summary>
        protected ISession Session
        {
            get { return mSession; }
            private set { mSession = value; }
        }

        /// <summary>
        /// Gets the documents to be uploaded to the session.
        /// </summary>
        protected IEnumerable<Document> Documents
        {
            get { return mDocuments; }
            private set { mDocuments = value; }
        }

        /// <summary>
        /// Gets the cancellation token used to determine if the task is cancelled.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return mCancelToken; }
            private set { mCancelToken = value; }
        }

        /// <summary>
        /// Gets a CancellationToken that is used when the session gets left.
        /// </summary>
        protected CancellationToken LeaveSessionCancelToken
        {
            get { return mLeaveSessionCancelToken; }
            private set { mLeaveSessionCancelToken = value; }
        }

        /// <summary>
        /// Gets whether the document upload was successful
        /// </summary>
        public bool UploadSuccessful
        {
            get { return mUploadSuccessful; }
            private set { mUploadSuccessful = value; }
        }

        #endregion

        #region Methods.

        /// <summary>
        /// The task to be run. The given token can be used to indicate if the task has been cancelled.
        /// </summary>
        /// <param name="cancelToken">A CancellationToken that can be used to determine if the task needs to be aborted.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            // Linking the tokens means the task stops either when the user cancels or when the
            // session-leave token fires.
            using (var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, LeaveSessionCancelToken))
            {
                CancelToken = linkedSource.Token;
                UploadAllDocuments();
            }
        }

        private void UploadAllDocuments()
        {
            RaiseTopMessageUpdatedEvent(string.Format(string.Format("{0}...", Resources.StrUploadingXFiles), Documents.Count()));
            var uploadSuccessful = true;

            // Documents is re-enumerated for every Count and ElementAt call, so it is walked again
            // on each iteration.
            for (var i = 0; i < Documents.Count(); i++)
            {
                CancelToken.ThrowIfCancellationRequested();
                // Because of short-circuit evaluation, once one upload returns false, later
                // documents are not uploaded at all. Failures that throw end the whole task
                // instead.
                uploadSuccessful = uploadSuccessful && UploadDocument(Documents.ElementAt(i));
                // Overall progress advances by one document at a time. For 4 documents it reports
                // 0.25, 0.5, 0.75 and then 1.0.
                RaiseTopProgressUpdatedEvent((i + 1) / (double)Documents.Count());
            }

            UploadSuccessful = uploadSuccessful;
        }

        private bool UploadDocument(Document document)
        {
            // Determine the sub path of the document (if it's a DMS document).
            var remoteSubpath = document.DMSDocument == null ? document.FileName : document.DMSDocument.RemoteFilePath;

            // Determine where to place the file in the session.
            var fileName = Path.GetFileName(document.LocalFileName);

            // Create the correct upload operation.
            var uploadOp = CreateUploadOperation(document, remoteSubpath, fileName);

            try
            {
                RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrUploadingDot3X, fileName));
                uploadOp.Upload(document.LocalFileName, args => UpdateProgress(args));
                return true;
            }
            catch (AmazonS3Exception e)
            {
                // S3 clock-skew errors are rethrown with a message telling the user to fix the
                // system clock. All other S3 errors propagate unchanged.
                switch (e.ErrorCode)
                {
                    // If the error is caused by the client and server time being off by more than 15 minutes
                    case "RequestTimeTooSkewed":
                        throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                    default:
                        throw;
                }
            }
        }

        private IUploadOperation CreateUploadOperation(Document document, string remoteSubpath, string fileName)
        {
            // Create the correct upload operation.
            IUploadOperation uploadOp = null;

            // For a storage location other than these two, null is returned, and the Upload call
            // will then throw.
            if (Session.StorageLocation == StorageLocationType.AmazonS3Cloud)
            {
                // S3
                uploadOp = new AmazonS3SessionFileUploadOperation(
                    Session.StudioWebService,
                    Session.SessionID,
                    fileName, remoteSubpath,
                    60,
                    86400,
                    500);
            }
            else if (Session.StorageLocation == StorageLocationType.StudioServerDB)
            {
                // STUDIODB
                uploadOp = new StudioDBSessionFileUploadOperation(document, Session.SessionID, fileName, remoteSubpath, Session.StudioWebService, Session.Active);
            }

            return uploadOp;
        }

        private void UpdateProgress(UploadEventArgs e)
        {
            // Math.Max stops a zero-byte upload from dividing by zero. For example, 0 of 0 bytes
            // reports a progress of 0.
            var progress = e.TotalBytesUploaded / (double)Math.Max(1L, e.TotalBytesToUpload);
            var noteText = string.Format(Resources.StrXOfY, e.TotalBytesUploaded.ToByteString(), e.TotalBytesToUpload.ToByteString());

            RaiseBottomProgressUpdatedEvent(progress);
            RaiseFootNoteMessageUpdatedEvent(noteText);

            // Setting Cancel asks the operation to stop when the user cancels, the session is
            // left, or the session becomes inactive. This is checked on each progress callback.
            e.Cancel = CancelToken.IsCancellationRequested || !Session.Active;
        }

        #endregion
    }
}
