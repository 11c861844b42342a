/*
 * Downloads a session document to a local path through TempFileStream. A document smaller than a
 * download chunk is fetched in one call; a larger one is fetched in chunks tied to a transfer ID.
 * The chunked loop watches both the session's TransferCancelToken and this operation's
 * CancelToken, and a non-zero response code aborts it. Cancel and failure are also recorded in the
 * document's TransferStatus. In the chunked path the stream is closed and the transfer finalized
 * on every exit.
 */
#region Using Directives

using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Utilities;

using System;
using System.Threading;
using System.IO;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Transfers
{   
    public class StudioDBSessionFileDownloadOperation : IDownloadOperation
    {
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        private readonly StudioRemoteDocument _studioRemoteDocument;
        private readonly IStudioWebService _studioWebService;        
        private readonly ISession _session;
        private CancellationToken? _cancelToken;

        #endregion

        #region "​ Construction "

        public StudioDBSessionFileDownloadOperation(StudioRemoteDocument pStudioRemoteDocument, 
                                                    IStudioWebService pStudioWebService,
                                                    ISession pSession)
        {
            _studioRemoteDocument = pStudioRemoteDocument;
            _studioWebService = pStudioWebService;
            _session = pSession;
        }

        #endregion

        #region "​ Properties "

        /// <summary>
        /// Can be set only once, and only before it is first read, because reading stores a default
        /// token and the setter then throws.
        /// </summary>
        public CancellationToken CancelToken 
        { 
            get 
            {
                if (_cancelToken == null)
                {
                    _cancelToken = new CancellationToken();
                }

                return _cancelToken.Value;
            }

            set 
            {
                if (_cancelToken != null)
                {
                    throw new InvalidOperationException();
                }

                _cancelToken = (value);
            }
        }

        #endregion

        #region "​ "

        public bool Download(string pFullPath)
        {            
            // The comparison is strict, so a document exactly one chunk long is fetched in chunks.
            if (_studioRemoteDocument.Size < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
            {
                byte[] rawFile = _studioWebService.DownloadFile(_studioRemoteDocument.DocumentID);
                // A null result returns false before the output stream is created, so no file is
                // written.
                if (rawFile == null)
                {
                    return false;
                }

                using (Stream fStream = CreateOutputStream(pFullPath))
                {
                    fStream.Write(rawFile, 0, rawFile.Length);
                }
                
                if (DownloadProgressEvent != null)
                {
                    // Raised once after the file is closed, with the array length passed as the
                    // chunk size, the total and the expected size.
                    DownloadProgressEvent(this, new TransferEventArgs(rawFile.Length, rawFile.Length, rawFile.Length));
                }

                return true;
            }

            // A null or empty transfer ID returns false without creating the output stream.
            string transferID = _studioWebService.DownloadFileStart(_studioRemoteDocument.DocumentID);
            if (!string.IsNullOrEmpty(transferID))
            {
                Stream fStream = CreateOutputStream(pFullPath);
                try
                {
                    int downloadNumber = 0;
                    int responseCode = 0;

                    // The counter changes only through the ref argument, so the loop runs until
                    // the service sets it below zero. The session's token is tested before each
                    // chunk request as well.
                    while (downloadNumber > -1 && !_session.TransferCancelToken.IsCancellationRequested)
                    {
                        // Reading CancelToken here stores a default token if none was set, after
                        // which the setter throws. When cancellation is requested, the document is
                        // marked DownloadCancelled and false is returned, with the finally still
                        // closing and finalizing.
                        if (CancelToken.IsCancellationRequested)
                        {
                             _studioRemoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadCancelled;

                            return false;
                        }
                        
                        byte[] tempArray = _studioWebService.DownloadFileChunk(transferID,
                                                                       StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, 
                                                                       ref downloadNumber,
                                                                       out responseCode);
                        // Any non-zero response code marks the document DownloadFailed and returns
                        // false before that chunk is written.
                        if (responseCode != 0)
                        {
                            _studioRemoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;

                            return false;
                        }

                        if (tempArray != null)
                        {
                            fStream.Write(tempArray, 0, tempArray.Length);

                            if (DownloadProgressEvent != null)
                            {
                                // Each event describes only the current array, passing its length
                                // as the chunk size, the total and the expected size.
                                DownloadProgressEvent(this, new TransferEventArgs(tempArray.Length, tempArray.Length, tempArray.Length));
                            }
                        }
                    }
                }
                finally
                {
                    if (fStream != null)
                    {
                        fStream.Close();
                    }

                    // Finalize runs after the close on every exit from the chunked path, whether
                    // it ends in success, cancel, a failure code or an exception.
                    _studioWebService.DownloadFileFinalize(transferID);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Virtual so a subclass can supply another stream. The default passes the path and the
        /// document's CRC to TempFileStream.
        /// </summary>
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new TempFileStream(pFullPath, _studioRemoteDocument.CRC, true, true);
        }


        #endregion

    }
}
