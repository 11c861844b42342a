/*
 * Uploads one file into a collaboration session in chunks and records the document ID the server
 * returns. Upload(string) computes the CRC32 and length, opens the transfer with BeginUpload, then
 * hands a file stream to Upload(Stream, ...). Callers using the stream overload directly must call
 * BeginUpload first, because the chunk loop relies on the stored transfer ID. The loop stops on a
 * non-zero response, session cancellation or a handler's Cancel flag, and then either finalizes or
 * cancels the transfer on the server.
 */
#region Using Directives

using Mirilix.Studio.Client;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Utilities;

using System;
using System.IO;
using System.Linq;
using System.Threading;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Transfers
{    
    /// <summary>
    /// Performs a single file upload to the collaboration server in chunked transfers.
    /// </summary>
    public class StudioDBSessionFileUploadOperation : ISessionDocumentUploadOperation, IUploadOperation
    {        
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> UploadProgressEvent;
        
        private readonly string _publicSessionID = null;    //  Public Session UID
        private readonly string _fileName = null;           //  File name
        private readonly string _sourcePath = null;         //  Source path
        private readonly IStudioWebService _studioWebService = null;
        /// <summary>
        /// Checked before every chunk and again before finalize. Once cancelled, the transfer is
        /// cancelled on the server instead of finalized.
        /// </summary>
        private readonly CancellationToken _activeSessionCancelToken;

        /// <summary>
        /// Set by BeginUpload and used by every later call to the service.
        /// </summary>
        private string _transferID = null;
        /// <summary>
        /// Backing field for DocumentID. It stays -1 until a finalize returns a session document.
        /// </summary>
        private int _documentID = (-1);

        #endregion

        #region "​ Construction "

        public StudioDBSessionFileUploadOperation(string pPublicSessionID, string pFileName, 
                                                  string pSourcePath, IStudioWebService pStudioWebService,
                                                  CancellationToken pActiveSessionCancelToken)
        {
            _publicSessionID = pPublicSessionID;
            _fileName = pFileName;
            _sourcePath = pSourcePath;
            _studioWebService = pStudioWebService;

            _activeSessionCancelToken = pActiveSessionCancelToken;

            DocumentID = -1;
        }
        #endregion

        #region "​ Methods "

        /// <summary>
        /// If the server rejects the start, false is returned before the file is opened.
        /// </summary>
        public bool Upload(string pFullPath)
        {
            //  CRC calculation
            int tempCrc = CRC32.CalculateCRC(pFullPath);
            long tempTotalFileSize = new FileInfo(pFullPath).Length;

            if (!BeginUpload(tempCrc, tempTotalFileSize))
                return false;

            using (FileStream tempReader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The stream overload closes the stream in its finally, so this using block
                // disposes a stream that is already closed.
                return Upload(tempReader, tempCrc, tempTotalFileSize);
            }
        }

        /// <summary>
        /// Returns true only when the start call reports response code 0. The transfer ID is stored
        /// whatever the code is.
        /// </summary>
        public bool BeginUpload(int icrc, long totalBytesToUpload)
        {
            int reponseCode;
            // The CRC is sent as uppercase hex without padding. For example, 255 becomes "FF" and
            // -1 becomes "FFFFFFFF".
            string tempCrc = icrc.ToString("X");
            _transferID = _studioWebService.UploadFileStart(_publicSessionID, _fileName, _sourcePath, ((int)totalBytesToUpload),
                                                         tempCrc, out reponseCode);

            return reponseCode == 0;
        }

        /// <summary>
        /// Takes ownership of fStream, which is closed in the finally on every path.
        /// </summary>
        public bool Upload(Stream fStream, int icrc, long totalBytesToUpload)
        {
            try
            {
                bool isCanceled = false;

                BinaryReader tempReader = new BinaryReader(fStream);                
                long tempBytesTransfered = 0;

                // When the transfer ID is the empty string, nothing is sent and the method returns
                // false without a cancel call.
                if (_transferID != string.Empty)
                {
                    int responseCode = 0;
                    while (responseCode == 0 &&
                         ((!_activeSessionCancelToken.IsCancellationRequested) && (!isCanceled)))
                    {                      
                        // ReadBytes returns a shorter array near the end of the stream and an
                        // empty array once the stream is exhausted, which ends the loop. Chunks
                        // are sized by FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD.
                        byte[] fileChunk = tempReader.ReadBytes(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD);

                        if (fileChunk == null || fileChunk.Length == 0)
                            break;

                        // A non-zero response ends the loop, but only after this chunk has been
                        // counted and reported.
                        responseCode = _studioWebService.UploadFileChunk(fileChunk, _transferID);
                        
                        tempBytesTransfered += fileChunk.Length;

                        if (UploadProgressEvent != null)
                        {
                            TransferEventArgs earg = new TransferEventArgs(fileChunk.Length, tempBytesTransfered, 
                                                                               totalBytesToUpload);
                            UploadProgressEvent(this, earg);
                            // Only an attached handler can request a cancel. The flag is read back
                            // from the args and ends the loop before the next read.
                            isCanceled = earg.Cancel;
                        }
                    }
                    // Finalize runs only when the loop ended because the stream ran out, with no
                    // error code and no cancel from either source.
                    if ((responseCode == 0) && ((!_activeSessionCancelToken.IsCancellationRequested) && (!isCanceled)))
                    {
                        try
                        {
                            MirilixCollaborationResponse result = _studioWebService.UploadFileFinalize(_transferID);

                            // Only the first returned session document is used. When there is
                            // none, DocumentID keeps its previous value and true is still
                            // returned.
                            SessionDocument sessionDocument = result.SessionDocuments.FirstOrDefault();
                            if (sessionDocument != null)
                            {
                                DocumentID = sessionDocument.DocumentID;
                            }
                            return true;
                        }
                        catch (StudioException ex)
                        {
                            // A StudioException from finalize is absorbed into responseCode, and
                            // the method returns false.
                            responseCode = ex.ErrorCode;
                        }                        
                    }
                    else
                    {
                        responseCode = _studioWebService.UploadFileCancel(_transferID);   
                    }
                }
                // The method returns true only when finalize succeeds, so a failed chunk or a
                // cancel returns false.
                return false;
            }
            catch (Exception e)
            {
                // Any other exception is reported and, if a transfer ID exists, the transfer is
                // cancelled. The method then falls through to return false.
                PDFUtil.Report.Err(e);                
                
                if (!string.IsNullOrEmpty(_transferID))
                {
                    _studioWebService.UploadFileCancel(_transferID);
                }
            }
            finally
            {
                if (fStream != null)
                    fStream.Close();                
            }
            return false;
        }

        #endregion

        #region "​ Properties "

        /// <summary>
        /// Read-only outside the class. It is set to -1 at construction and changed only after a
        /// successful finalize.
        /// </summary>
        public int DocumentID
        {
            get { return _documentID; }
            private set { _documentID = value; }
        }
        #endregion
    }    
}
