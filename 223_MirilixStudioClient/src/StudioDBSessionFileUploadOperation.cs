/*
 * Uploads one local file to a Studio session through the web service and keeps the document ID the
 * server returns. The path overload computes a CRC32 and the file length, opens a read-only stream
 * and passes it to the stream overload. That overload sends the checksum as eight lowercase hex
 * digits, cancels on either the caller's token or the session token, and relays progress callbacks
 * to subscribers. Any exception makes it return false, and the stream is closed either way.
 */
using System;
using System.Threading;

using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Model;
using System.IO;

namespace Mirilix.Studio.Client
{
	public class StudioDBSessionFileUploadOperation : ISessionDocumentUploadOperation
	{
		public event EventHandler<TransferEventArgs> UploadProgressEvent;

		readonly string _mSessionID;
		readonly string _mPdfFilename;
		readonly string _mSourceFullPath;
		readonly IStudioWebService _mWebService;
		readonly CancellationToken _mCancelToken;

		string _mrevisionID;
		int _mDocumentID;

		public StudioDBSessionFileUploadOperation(string pPublicSessionID, string pFileName, string pSourcePath, IStudioWebService pStudioWebService, CancellationToken pActiveSessionCancelToken)
		{
			_mSessionID = pPublicSessionID;
			_mPdfFilename = pFileName;
			_mSourceFullPath = pSourcePath;
			_mWebService = pStudioWebService;
			_mCancelToken = pActiveSessionCancelToken;
			// -1 means no upload has completed yet.
			DocumentID = -1;
		}

		public bool Upload(string pFullPath)
		{
			int crc = CRC32.CalculateCRC(pFullPath);
			FileInfo fInfo = new FileInfo(pFullPath);
			long totalBytesToUpload = fInfo.Length;
			using(FileStream fStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return Upload(fStream, crc, totalBytesToUpload, _mCancelToken);
			}
		}

		public bool BeginUpload(int icrc, long totalBytesToUpload)
		{
            return true;
		}

		public bool Upload(Stream fStream, int icrc, long totalBytesToUpload, CancellationToken cancelToken)
		{
			try
			{
				using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, _mCancelToken))
					DocumentID = _mWebService.UploadFile(_mSessionID, fStream, _mPdfFilename, _mSourceFullPath, icrc.ToString("x8"), TransferEvent, linkedSource.Token);

				return true; //If upload didn't fail
			}
			catch( Exception ex ) 
			{
				// Only the caller's token is checked, so a cancellation coming from the session
				// token alone is still reported as an error.
				if(!cancelToken.IsCancellationRequested)
                    PDFUtil.Report.Err( ex );
			}
			finally
			{
				// Caller-supplied streams are closed too and cannot be reused after this returns.
				if( fStream != null )
					fStream.Close();
			}

			return false;
		}

		public int DocumentID
		{
			get { return _mDocumentID; }
			private set { _mDocumentID = value; }
		}

		/// <summary>
		/// Passes the web service's progress callbacks on to UploadProgressEvent subscribers.
		/// </summary>
		private void TransferEvent(object obj, TransferEventArgs args)
		{
			if (UploadProgressEvent != null)
				UploadProgressEvent(obj, args);
		}
	}
}
