/*
 * Downloads one remote Studio view of a session to a local file, using a single web service call
 * for small views or a start, chunk and finalize sequence for larger ones. Download gets its
 * output stream from the overridable CreateFileStream and raises DownloadProgressEvent after each
 * write. It reports the outcome as a bool instead of throwing. The optional CancelToken is checked
 * between chunks, and a chunked transfer that received an ID is finalized on every exit.
 */
#region Using Directives

using System;
using System.Threading;
using System.IO;


using Mirilix.Windows.Tabs.Studio.Utilities;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Transfers
{   
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    public class SessionViewDownloadOperation : IDownloadOperation
    {
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        private readonly IStudioWebService _studioWebService;
        private readonly ISession _session;
        private readonly DradeZa.Remote.StudioRemoteView _studioRemoteView;
        /// <summary>
        /// Null until CancelToken is read or set. The chunk loop checks it only when it holds a
        /// value, so a token assigned before Download can stop the transfer between chunks.
        /// </summary>
        private CancellationToken? _cancelToken;

        #endregion

        #region "​ Construction "

        public SessionViewDownloadOperation(IStudioWebService pStudioWebService, ISession pSession,
                                            DradeZa.Remote.StudioRemoteView pStudioRemoteView)
        {                
            _studioWebService = pStudioWebService;
            _session = pSession;
            _studioRemoteView = pStudioRemoteView;
        }

        #endregion

        #region "​ Properties "

        /// <summary>
        /// Can be set only once, and only before it is first read: reading stores a default token,
        /// after which the setter throws InvalidOperationException.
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

        /// <summary>
        /// Downloads the Studio view to the specified path.
        /// </summary>
        /// <param name="pFullPath">Destination file path.</param>
        public bool Download(string pFullPath)
        {
            if (File.Exists(pFullPath)) File.Delete(pFullPath);

            using (Stream outputStream = CreateFileStream(pFullPath))
            {
                // Every exception from either path is caught and turned into false, including the
                // OperationCanceledException thrown by the token. The using block still closes the
                // stream.
                try
                {
                    byte[] tempArray;

                    // The comparison is <=, so a view exactly one chunk in size is also fetched in
                    // one call.
                    if (_studioRemoteView.Size <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        tempArray = _studioWebService.Download3DView(_session.SessionID, _studioRemoteView.ViewID);

                        outputStream.Write(tempArray, 0, tempArray.Length);

                        if (DownloadProgressEvent != null)
                        {
                            // A single event reports the whole array as both this chunk and the
                            // running total.
                            DownloadProgressEvent(this, new TransferEventArgs(tempArray.Length, tempArray.Length, _studioRemoteView.Size));
                        }
                    }
                    else
                    {
                        string tempID = null;

                        // This inner finally runs before the outer catch, so the server transfer
                        // is finalized even when a chunk call fails or cancellation is thrown.
                        try
                        {
                            tempID = _studioWebService.Download3DViewStart(_session.SessionID, _studioRemoteView.DocumentID, _studioRemoteView.ViewID);

                            int tempBytesWritten = 0;
                            int tempDownloadNumber = 0;

                            // The counter changes only through the ref argument of
                            // Download3DViewChunk. The loop therefore runs until the service sets
                            // it below zero or returns a null chunk.
                            while (tempDownloadNumber > -1)
                            {
                                if (_cancelToken.HasValue)
                                    _cancelToken.Value.ThrowIfCancellationRequested();

                                // The request is capped at Size minus the counter. For example,
                                // with a chunk size of 1000, Size 2500 and counter 2000, the
                                // request is for 500.
                                var tempUpperBounds = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, _studioRemoteView.Size - tempDownloadNumber);

                                tempArray = _studioWebService.Download3DViewChunk(_session.SessionID, _studioRemoteView.ViewID, 
                                                                               tempID, tempUpperBounds, ref tempDownloadNumber);

                                if (tempArray == null) break;

                                outputStream.Write(tempArray, 0, tempArray.Length);

                                // The running total is kept locally and is reported in the event
                                // alongside Size.
                                tempBytesWritten += tempArray.Length;

                                if (DownloadProgressEvent != null)
                                {
                                    DownloadProgressEvent(this, new TransferEventArgs(tempArray.Length, tempBytesWritten, _studioRemoteView.Size));
                                }
                            }
                        }
                        finally
                        {
                            // Finalize is skipped when Download3DViewStart threw or returned a
                            // null or empty ID.
                            if (!string.IsNullOrEmpty(tempID))
                            {
                                _studioWebService.Download3DViewFinalize(_session.SessionID, _studioRemoteView.ViewID, tempID);
                            }
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another stream. The default creates or truncates the
        /// file and holds it exclusively while writing.
        /// </summary>
        protected virtual Stream CreateFileStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        #endregion
    }
}
