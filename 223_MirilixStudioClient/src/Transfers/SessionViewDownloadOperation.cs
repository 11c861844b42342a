/*
 * Downloads one 3D view's bytes, selected by document ID and view ID, into a file at a given path
 * and reports the transfer through DownloadProgressEvent. Download deletes any file already at the
 * path, opens a stream through the overridable CreateFileStream, writes the full reply and raises
 * one progress event with the received length and the view's Size, all before the stream is
 * disposed. On failure the error is logged and the method calls itself with one fewer retry, so
 * the default of 2 gives three attempts.
 */
namespace Mirilix.Studio.Client.Transfers
{
    using DradeZa.Remote;
    using DradeZa.Util;
    using System;
    using System.IO;
    using System.Threading;

    public class SessionViewDownloadOperation : IDownloadOperation
    {
        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        readonly IStudioWebService _studioWebService;
        readonly IStudioSession _studioSession;
        readonly StudioRemoteView _studioRemoteView;
        /// <summary>
        /// Stays null until CancelToken is read or set; a second assignment, or an assignment after
        /// a read, throws InvalidOperationException.
        /// </summary>
        CancellationToken? _cancelToken;

        public SessionViewDownloadOperation(IStudioWebService pStudioWebService, IStudioSession pSession, StudioRemoteView pStudioRemoteView)
        {
            _studioWebService = pStudioWebService;
            _studioSession = pSession;
            _studioRemoteView = pStudioRemoteView;
        }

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
                    throw new System.InvalidOperationException();
                }
                _cancelToken = value;
            }
        }

        public bool Download(string pFullPath)
        {
            return Download(pFullPath, 2);
        }

        public bool Download(string pFullPath, int pRetry)
        {
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }
            try
            {
                byte[] view;
                using (Stream fileStream = this.CreateFileStream(pFullPath))
                {
                    // A null reply throws at the write and goes to the retry path.
                    view = _studioWebService.Download3DView(_studioSession.SessionID, _studioRemoteView.DocumentID, _studioRemoteView.ViewID);
                    fileStream.Write(view, 0, view.Length);

                    if (DownloadProgressEvent != null)
                    {
                        DownloadProgressEvent(this, new TransferEventArgs(view.Length, view.Length, _studioRemoteView.Size));
                    }
                }

                // True is returned only after the stream is disposed, so the whole view has been
                // written to the file by then.
                return true;
            }
            catch (System.Exception ex) //FB156178
            {
                PDFUtil.Report.Err(ex);
                //Try Again
                if (pRetry > 0)
                {
                    // The retry deletes the file from the failed attempt and starts again with one
                    // fewer attempt left.
                    return Download(pFullPath, pRetry = pRetry - 1);
                }
            }
            return false;
        }

        protected virtual Stream CreateFileStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
