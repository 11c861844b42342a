/*
 * Uploads a batch of studio session documents one at a time, to Amazon S3 or to the studio server
 * database depending on the session's StorageLocation. Task links an optional caller token to the
 * session's transfer token. The loop then narrows that token per document into CancelToken, the
 * shared field that the progress handler and new upload operations read. Each document goes from
 * Uploading to Ready with its server DocumentID, or back to UploadRequired. Per-document failures
 * are folded into UploadSuccessful, while cancellation and most service errors propagate out of
 * Task.
 */
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Transfers;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Properties;
using Amazon.S3;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
	/// <summary>
	/// This class is a helper class that is intended to encapsulate all the logic for uploading documents to a studio session
	/// </summary>
	public class UploadSessionPendingDocumentsModel
	{
		/// <summary>
		/// Set to -1 for an S3 error or to the StudioException code. Successful uploads leave it
		/// alone, so it may still hold an earlier document's code.
		/// </summary>
		public int ErrorCode;

		//stepping through this class everything should be based off document or session, nothing needs to know about FileInfos once in this class
		private IStudioSessionDocument mCurrentDocument;  //document currently uploading, used for progress updates
		private IStudioSession mSession;
		private IEnumerable<IStudioSessionDocument> mDocuments;
		/// <summary>
		/// The token in effect at the moment: the batch token between documents, and a per-document
		/// linked token during each upload.
		/// </summary>
		private CancellationToken mCancelToken;
		private CancellationToken mSessionCancelToken;
		private bool mUploadSuccessful;

        public UploadSessionPendingDocumentsModel(IStudioSession session, IEnumerable<IStudioSessionDocument> documents)
		{
			Session = session;
			Documents = documents;

			//get cancel token from session
			SessionCancelToken = Session.TransferCancelToken;
		}


		protected IStudioSession Session
		{
			get { return mSession; }
			private set { mSession = value; }
		}

		protected IEnumerable<IStudioSessionDocument> Documents
		{
			get { return mDocuments; }
			private set { mDocuments = value; }
		}

		protected CancellationToken CancelToken
		{
			get { return mCancelToken; }
			private set { mCancelToken = value; }
		}

		protected CancellationToken SessionCancelToken
		{
			get { return mSessionCancelToken; }
			private set { mSessionCancelToken = value; }
		}

		public bool UploadSuccessful
		{
			get { return mUploadSuccessful; }
			private set { mUploadSuccessful = value; }
		}

		/// <summary>
		/// Uploads the documents, optionally linking an additional cancellation token.
		/// </summary>
		public void Task(CancellationToken? cancelToken)
		{
			//add any additional cancellationToken in
			using (CancellationTokenSource linkedSource = (cancelToken.HasValue ? CancellationTokenSource.CreateLinkedTokenSource(cancelToken.Value, SessionCancelToken) : null))
			{
				// Without a caller token the session token is used as it is. The linked source is
				// disposed once the upload returns or throws.
				CancelToken = (linkedSource != null ? linkedSource.Token : SessionCancelToken);
				UploadDocumentsToSession();
			}
		}

		private void UploadDocumentsToSession()
		{
			// Starts true, so an empty list reports success. Each upload runs before the && is
			// evaluated, so one failure does not skip the remaining documents.
			bool successful = true;
			CancellationToken batchToken = CancelToken;

			foreach (var doc in Documents)
			{
				// Each document's token is linked onto the batch token only, so a document's cancel
				// does not reach the tokens of the documents after it.
				using (var docSource = CancellationTokenSource.CreateLinkedTokenSource(batchToken, doc.TransferCancellationToken))
				{
					CancelToken = docSource.Token;

					// A cancelled batch or document token stops the whole batch here with
					// OperationCanceledException, and UploadSuccessful is left unchanged.
					CancelToken.ThrowIfCancellationRequested();
					var uploadSuccess = UploadSessionDocument(doc);
					successful = successful && uploadSuccess;
				}
			}

			CancelToken = batchToken;
			UploadSuccessful = successful;
		}

		private bool UploadSessionDocument(IStudioSessionDocument file)
		{
			mCurrentDocument = file;

			IStudioSession session = file.SessionDocuments.Session;
			ISessionDocumentUploadOperation upload = CreateUploadOperation(file.SourcePath, file.Name);

			try
			{
				file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Uploading;
				file.ProgressReset(file.Size);

				upload.UploadProgressEvent += UploadProgressEvent;

				// Parses the CRC as hexadecimal, for example "1A" gives 26. Eight-digit values
				// above 7FFFFFFF come back negative, so "FFFFFFFF" gives -1.
				var crc = Convert.ToInt32(file.CRC, 16);
				if (!upload.BeginUpload(crc, file.Size))
				{
					file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
					return false;
				}

			    using (var stream = new TempFileStream(file.Location, file.CRC, false, true))
			    {
			        // Success needs both a true Upload result and a positive DocumentID; otherwise
			        // the document is left as UploadRequired.
			        if (upload.Upload(stream, crc, stream.Length) && upload.DocumentID > 0)
			        {
			            file.DocumentID = upload.DocumentID;
			            file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Ready;

			            //refresh the cloud icon in the session page viewer
			            session.SessionView.Invalidate();
			        }
			        else
			        {
			            file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
			            return false;
			        }
			    }
			}
			catch (AmazonS3Exception e)
			{
				ErrorCode = -1;
				// Only the clock-skew S3 error becomes a localized InvalidOperationException;
				// other S3 errors are rethrown unchanged.
				switch (e.ErrorCode)
				{
					case "RequestTimeTooSkewed":
						throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
					default:
						throw;
				}
			}
			catch (OperationCanceledException)
			{
				// Resets the status so a cancelled document is not left showing Uploading.
				file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
				throw;
			}
			catch (StudioException e)
			{
				ErrorCode = e.ErrorCode;
				// Code 14000 removes the linked file, reports its name, and counts as success.
				if (e.ErrorCode == 14000)
				{
					SessionDocuments sessionDocuments = file.SessionDocuments;
					sessionDocuments.RemoveLinkedFileWithFileID(file);
					Mirilix.Framework.Redline.Core.DoErrorMessage(string.Format(Resources.StrFileAlreadyExistsCanNotAdd, file.FileName));
					return true;
				}

				// Code 30000 fails only this document, so the batch goes on; any other code
				// propagates.
				if (e.ErrorCode == 30000)
				{
					file.TransferStatus = StudioRemoteDocument.TransferStatusEnum.UploadRequired;
					return false;
				}

				throw;
			}

			return true;
		}

		/// <summary>
		/// The database operation captures CancelToken when it is built, and inside the loop that
		/// is the current document's token.
		/// </summary>
		private ISessionDocumentUploadOperation CreateUploadOperation(string path, string fileName)
		{
			ISessionDocumentUploadOperation op = null;
			if( Session.StorageLocation == StorageLocationType.AmazonS3Cloud )
				op = new AmazonS3SessionFileUploadOperation(Session.StudioWebService, Session.SessionID, fileName, path, 60, 86400, 500);
			else if (Session.StorageLocation == StorageLocationType.StudioServerDB)
				op = new StudioDBSessionFileUploadOperation(Session.SessionID, fileName, path, Session.StudioWebService, CancelToken);

			return op;
		}

		private void UploadProgressEvent(object sender, TransferEventArgs e)
		{
			// Asks the operation to stop when either the current token or the session's exit token
			// is cancelled.
			e.Cancel = CancelToken.IsCancellationRequested || Session.ExitSessionCancelToken.IsCancellationRequested;
			// Progress is rebuilt from the absolute Expected and Transferred values on every
			// event, instead of adding Increment.
			mCurrentDocument.ProgressReset(-1);
			mCurrentDocument.ProgressReset((int)e.Expected);
			mCurrentDocument.ProgressAdd((int)e.Transferred);
            //update draw page when not in the background
		    if (StudioManager.Client.ActiveSession != null)
		    {
		        StudioManager.Client.ActiveSession.SessionView.Invalidate();
		    }
		}
	}
}
