/*
 * Copies one session document from the web service into a local output stream in 8 KB reads,
 * raising a progress event after each write. A signalled cancellation token stops the copy early.
 * Download does all the work with the document, service and session fixed by the constructor, and
 * returns whether it finished.
 */
using System;
using System.IO;
using System.Threading;
using DradeZa.Remote;
using Mirilix.Studio.Client.Sessions;

namespace Mirilix.Studio.Client
{
    public class StudioDBSessionFileDownloadOperation : IDownloadOperation
    {
        private readonly StudioRemoteDocument _sd;
        private readonly IStudioWebService _webService;
        private readonly IStudioSession _session;

        public StudioDBSessionFileDownloadOperation(StudioRemoteDocument pStudioRemoteDocument, IStudioWebService pStudioWebService, IStudioSession pSession)
        {
            _sd = pStudioRemoteDocument;
            _webService = pStudioWebService;
            _session = pSession;
        }

        public event EventHandler<TransferEventArgs> DownloadProgressEvent;
        private CancellationToken? _cancelToken = null;

        public CancellationToken CancelToken
        {
            // Reading the getter first stores a default token. The setter must therefore run
            // before any read, and afterwards it throws InvalidOperationException.
            get { return (CancellationToken)(_cancelToken ?? (_cancelToken = new CancellationToken())); }
            set
            {
                if (this._cancelToken != null)
                {
                    throw new InvalidOperationException();
                }
                this._cancelToken = value;
            }
        }

        public bool Download(string pFullPath)
        {
            using (Stream ReceiveStream = _webService.DownloadFile(_session.SessionID, _sd.DocumentID))
            {
                // A null stream means there is nothing to download. False is returned before any
                // output stream is created.
                if (ReceiveStream == null) return false;

                int BytesRead;
                int idx = 0;
                byte[] byteArray = new byte[8192];
                using (Stream writeStream = CreateOutputStream(pFullPath))
                {
                    while ((BytesRead = ReceiveStream.Read(byteArray, 0, byteArray.Length)) > 0)
                    {
                        // Cancellation is checked after a read but before writing, so the chunk
                        // just read is discarded and false is returned with only earlier chunks
                        // written.
                        if (CancelToken.IsCancellationRequested)
                        {
                            return false;
                        }

                        idx += BytesRead;
                        writeStream.Write(byteArray, 0, BytesRead);

                        if (DownloadProgressEvent != null)
                            DownloadProgressEvent(this, new TransferEventArgs(BytesRead, idx, Math.Max(_sd.Size, idx)));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Virtual so a subclass can send output elsewhere. The base passes the path, the
        /// document's CRC and three flags to TempFileStream.
        /// </summary>
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new TempFileStream(pFullPath, _sd.CRC, true, true, true);
        }

    }
}
