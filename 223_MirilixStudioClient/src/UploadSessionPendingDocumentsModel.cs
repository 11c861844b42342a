/*
 * Uploads a session's pending documents one at a time and records whether all succeeded. Task
 * links an optional caller token with the session transfer token. The loop then links that with
 * each document's own token and stores the result in CancelToken, which the upload operation and
 * the progress handler read. Each upload picks an operation by storage location, begins it with
 * the CRC and size, then streams a temp file. TransferStatus moves to Uploading, then to Ready on
 * success or UploadRequired on most failures. ErrorCode and UploadSuccessful are left for the
 * caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Remote;
using Amazon.S3;
using Amazon.Runtime;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Client
{
    //This model relies ona  property getting set outside of Task(), and so Task() should remain public and instantiation of the model should also ideally occur outside the scope of the function.
    public class UploadSessionPendingDocumentsModel
    {
        #region Fields

        /// <summary>
        /// Set at the start of each UploadDocument so that UploadProgressEvent, which only receives
        /// the operation as sender, updates that document's progress.
        /// </summary>
        private IStudioSessionDocument _lastUploadingDocument;

        #endregion

        public UploadSessionPendingDocumentsModel(IStudioSession session, IEnumerable<IStudioSessionDocument> documents)
        {
            Session = session;
            Documents = documents;
            SessionCancelToken = Session.TransferCancelToken;
        }

        /// <summary>
        /// Set to -1 on an Amazon S3 failure or to the StudioException code; nothing resets it
        /// between documents or runs.
        /// </summary>
        public int ErrorCode;
        #region Properties

        protected IStudioSession Session { get; private set; }

        protected IEnumerable<IStudioSessionDocument> Documents { get; private set; }

        protected CancellationToken CancelToken { get; private set; }

        protected CancellationToken SessionCancelToken { get; private set; }

        /// <summary>
        /// Set only after the loop finishes; if a document throws, it keeps its previous value,
        /// which is false for a fresh model.
        /// </summary>
        public bool UploadSuccessful { get; private set; } = false;

        #endregion

        public void Task(CancellationToken? cancelToken)
		{
			// The linked source is disposed when the run ends, so no registration stays on the
			// session token.
			CancellationTokenSource linkedSource = cancelToken.HasValue ? CancellationTokenSource.CreateLinkedTokenSource(cancelToken.Value, SessionCancelToken) : null;
			try
			{
				// With no caller token, CancelToken is the session transfer token itself; with
				// one, either token cancels the run.
				CancelToken = linkedSource != null ? linkedSource.Token : SessionCancelToken;
				UploadPendingDocuments();
			}
			finally
			{
				if (linkedSource != null)
					linkedSource.Dispose();
			}
		}

        private void UploadPendingDocuments()
        {
			// Results are combined with &&, which short-circuits, so after the first failure
			// UploadDocument is no longer called. With documents A, B and C where A returns false,
			// B and C are not uploaded and UploadSuccessful ends false.
			bool successful = true;
			CancellationToken runToken = CancelToken;
            foreach (var document in Documents)
            {
                // Each document's token is linked onto the run's token only, so a document's cancel
                // does not reach the tokens of the documents after it.
                using (var documentSource = CancellationTokenSource.CreateLinkedTokenSource(runToken, document.TransferCancellationToken))
                {
                    CancelToken = documentSource.Token;
                    // Throws OperationCanceledException out of Task before the document starts if
                    // the run or the document was cancelled.
                    CancelToken.ThrowIfCancellationRequested();
                    successful = successful && UploadDocument(document);
                }
            }

            UploadSuccessful = successful;
        }

        private bool UploadDocument(IStudioSessionDocument pDocument)
        {
            _lastUploadingDocument = pDocument;

            var upLoadOp = CreateUploadOperation(pDocument.SourcePath, pDocument.Name);
            try
            {
                pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Uploading;
                pDocument.ProgressReset(pDocument.Size);

                //If this document is being uploaded, set it for progress in the pending panel.
                upLoadOp.UploadProgressEvent += UploadProgressEvent;

                // The CRC is held as hexadecimal text and parsed base 16, so "1A" gives 26 and
                // "FFFFFFFF" gives -1.
                var crc = Convert.ToInt32(pDocument.CRC, 16);

                // A refused begin goes back to Pending, like the failed Upload path.
                if (!upLoadOp.BeginUpload(crc, pDocument.Size))
                {
                    pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
                    return false;
                }

                using (var tempFileStream = new TempFileStream(pDocument.Location, pDocument.CRC, false, true))
                {
                    // Success needs both a true result and a positive DocumentID; otherwise the
                    // document goes back to UploadRequired.
                    if (upLoadOp.Upload(tempFileStream, crc, tempFileStream.Length, CancelToken) && upLoadOp.DocumentID > 0)
                    {
                        pDocument.DocumentID = upLoadOp.DocumentID;
                        pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Ready;

                        return true;
                    }
					pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
	                return false;
                }
            }
            catch (AmazonS3Exception amazonS3Exception)
            {
                ErrorCode = -1;

                var resultExceptionString = amazonS3Exception.ErrorCode;
                switch (resultExceptionString)
                {
                    // A clock skew error becomes an InvalidOperationException with a localized
                    // message; other S3 codes rethrow the original.
                    case "RequestTimeTooSkewed":
                        throw new InvalidOperationException(StudioContainer.Instance.Strings.StrYourSystemClockIsNotSetToTheCorrectTime);
                    default:
                        throw;
                }
            }
            catch (OperationCanceledException)
            {
                // Resets the status so a cancelled document does not stay marked Uploading.
                pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
                throw;
            }
            catch (Mirilix.Core.Utilities.Collaboration.StudioException ex)
            {
                ErrorCode = ex.ErrorCode;

                // Code 14000 removes the document and shows an error but returns true, so the run
                // still counts as successful. Code 30000 returns false and keeps the document
                // pending.
                if(ex.ErrorCode == 14000)
                {
                    //Remove from document list if a duplicate document is detected
                    var sessionDocuments = pDocument.SessionDocuments;
                    sessionDocuments.RemoveFromList(pDocument);
                    StudioContainer.Instance.Dialogs.DoErrorMessage(string.Format(StudioContainer.Instance.Strings.StrFileAlreadyExistsCanNotAdd, pDocument.FileName));
                    return true;
                }
                else if (ex.ErrorCode == 30000)
                {
                    pDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
                	return false;//return false to keep the document in pending, cleanup and restart
                }
                else
                {
                    throw;
                }
            }
        }

        private ISessionDocumentUploadOperation CreateUploadOperation(string sourcePath, string filename)
        {
            ISessionDocumentUploadOperation uploadOp = null;

            // The storage location picks the operation; any other location leaves the result null.
            // The StudioDB operation gets CancelToken as it stands, which is the current
            // document's linked token.
            if (Session.StorageLocation == StorageLocationType.AmazonS3Cloud)
                uploadOp = new AmazonS3SessionFileUploadOperation(Session.StudioWebService, Session.SessionID, filename, sourcePath, 60, 86400, 500);
            else if (Session.StorageLocation == StorageLocationType.StudioServerDB)
                uploadOp = new StudioDBSessionFileUploadOperation(Session.SessionID, filename, sourcePath, Session.StudioWebService, CancelToken);

            return uploadOp;
        }

        private void UploadProgressEvent(object sender, TransferEventArgs e)
        {
            e.Cancel = (CancelToken.IsCancellationRequested || Session.ExitSessionCancelToken.IsCancellationRequested);
            // Progress is rebuilt from the event's totals each time, so with Expected 1000 and
            // Transferred 400 the document shows 400 of 1000.
            _lastUploadingDocument.ProgressReset(-1); //reset timer as well
            _lastUploadingDocument.ProgressReset((int)e.Expected);
            _lastUploadingDocument.ProgressAdd((int)e.Transferred);
        }
    }
}
