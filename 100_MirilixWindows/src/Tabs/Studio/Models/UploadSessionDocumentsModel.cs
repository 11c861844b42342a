/*
 * Uploads a set of session documents as a cancellable background task that reports two levels of
 * progress: the top bar advances once per document and the bottom bar follows the transfer of the
 * current file. Task links the caller's token with the leave-session token and stores the result
 * in CancelToken before UploadFiles runs, because both the per-document loop and the progress
 * handler read it. Each document gets an upload operation chosen by the session's storage
 * location, and UploadSuccessful is set only when the loop completes without an exception.
 */
using Amazon.S3;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Transfers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class UploadSessionDocumentsModel : AbstractDualProgressTask
    {
        #region Member Varables
        private IStudioSession m_oSession;
            
        private IEnumerable<Document> m_oDocuments;

        private CancellationToken m_oCancelToken;

        private CancellationToken m_oLeaveSessionCancelToken;


        private bool m_bUploadSuccessful = false;
        #endregion

        #region Constructors
        public UploadSessionDocumentsModel (IStudioSession session, IEnumerable<Document> documents, CancellationToken sessionToken)
        {
            this.Session = session;
            this.Documents = documents;
            this.LeaveSessionCancelToken = sessionToken;
        }
        #endregion

        #region Overrides

        public override string CancelTitle
        {
            get { return Properties.Resources.StrCancelUpload; }
        }

        public override string CancelQuestion
        {
            get { return Properties.Resources.StrAreYouSureYouWantToCancelUploading; }
        }

        #endregion

        #region Accessors
        protected IStudioSession Session
        {
            get { return m_oSession; }
            private set { m_oSession = value; }
        }

        protected IEnumerable<Document> Documents 
        {
            get { return m_oDocuments; } 
            private set { m_oDocuments = value; } 
        }

        protected CancellationToken CancelToken
        {
            get { return m_oCancelToken; }
            private set { m_oCancelToken = value; }
        }

        protected CancellationToken LeaveSessionCancelToken
        {
            get { return m_oLeaveSessionCancelToken; }
            private set { m_oLeaveSessionCancelToken = value; }
        }

        public bool UploadSuccessful
        {
            get { return m_bUploadSuccessful; }
            private set { m_bUploadSuccessful = value;}
        }
        #endregion

        #region Methods
        protected override void Task (CancellationToken cancelToken)
        {
            // Either token firing cancels the linked token; disposing the source at the end of the
            // block ties its lifetime to this one upload run.
            using (CancellationTokenSource oLinkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, LeaveSessionCancelToken))
            {
                this.CancelToken = oLinkedSource.Token;
                UploadFiles ();
            }
        }

        private void UploadFiles ()
        {
            RaiseTopMessageUpdatedEvent (string.Format("{0}...", string.Format(Properties.Resources.StrUploadingXFiles, Documents.Count())));
            bool allUploadsSucceeded = true;
            // Cancellation is checked between documents, so a request made mid-file is seen here
            // only after the current upload returns; within a file it reaches the operation
            // through OperationOnUploadProgress.
            for (int i = 0; i < Documents.Count (); i++)
            {
                CancelToken.ThrowIfCancellationRequested();
                // UploadDocument returns true or throws, so in the shown code the flag stays true
                // whenever the loop runs to the end.
                allUploadsSucceeded = allUploadsSucceeded && UploadDocument(Documents.ElementAt(i));
                // Top progress is a fraction from 0 to 1; with 4 documents it reads 0.25, 0.5,
                // 0.75 and 1.0 after each one.
                RaiseTopProgressUpdatedEvent ((double)(i + 1) / Documents.Count ());
            }
            UploadSuccessful = allUploadsSucceeded;
        }

        private bool UploadDocument (Document doc)
        {
            // Documents linked to a DMS document upload to its remote path; others use their own
            // FileName as the target.
            string sTargetFilePath = doc.DMSDocument != null ? doc.DMSDocument.RemoteFilePath : doc.FileName;
            string sLocalFileName = Path.GetFileName (doc.LocalFileName);

            IUploadOperation oUploadOperation = GetUploadOperation (doc, sTargetFilePath, sLocalFileName);
            try
            {
                RaiseBottomMessageUpdatedEvent(string.Format(Properties.Resources.StrUploadingDot3X, sLocalFileName));

                oUploadOperation.UploadProgressEvent += OperationOnUploadProgress;
                oUploadOperation.Upload(doc.LocalFileName);
                return true;
            }
            catch(AmazonS3Exception ex)
            {
                // RequestTimeTooSkewed is the S3 error for a local clock too far from server time,
                // turned here into a readable message; any other S3 error is rethrown with its
                // stack intact, and non-S3 exceptions pass through untouched.
                switch(ex.ErrorCode)
                {
                    case "RequestTimeTooSkewed":
                        throw new InvalidOperationException(Properties.Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Picks the operation from the session's storage location; a location other than the two
        /// handled here leaves the result null.
        /// </summary>
        private IUploadOperation GetUploadOperation(Document doc, string sTargetFilePath, string sLocalFileName)
        {
            IUploadOperation oUploadOperation = null;

            if (Session.StorageLocation == StorageLocationType.AmazonS3Cloud)
            {
                oUploadOperation = new AmazonS3SessionFileUploadOperation(Session.StudioWebService, Session.SessionID, sLocalFileName,
                    sTargetFilePath, 60, 86400, 500);
            }
            else if (Session.StorageLocation == StorageLocationType.StudioServerDB)
            {
                oUploadOperation = new StudioDBSessionFileUploadOperation(doc, Session.SessionID, sLocalFileName,
                    sTargetFilePath, Session.StudioWebService, Session.Active);
            }
            return oUploadOperation;
        }

        /// <summary>
        /// Forwards per-file progress and message to the bottom bar and footnote, and sets e.Cancel
        /// on every callback so that a cancel request or a session that has gone inactive is passed
        /// back to the running operation.
        /// </summary>
        private void OperationOnUploadProgress (object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent (e.Percent ());
            RaiseFootNoteMessageUpdatedEvent(e.Message ());
            e.Cancel = CancelToken.IsCancellationRequested || !Session.Active;
        }

        #endregion
     }
}
