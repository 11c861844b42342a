/*
 * Downloads one markup's bytes from the web service into a file at a given path and reports the
 * transfer through DownloadProgressEvent. Download deletes any file already at the path, opens a
 * stream through the overridable CreateOutputStream, writes the whole reply at once and raises one
 * progress event with the received length and the markup's Size. On failure the error is logged
 * and the method calls itself with one fewer retry, so the default of 2 allows three attempts in
 * all.
 */
namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using DradeZa.Remote;
    using System.IO;
    using DradeZa.Util;
    using System.Threading;

    public class SessionMarkupDownloadOperation : IDownloadOperation
    {
        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        readonly IStudioWebService _studioWebService;
        readonly IStudioSession _studioSession;
        readonly StudioRemoteMarkup _studioRemoteMarkup;
        /// <summary>
        /// Stays null until CancelToken is read or set; the setter accepts only one token, and a
        /// read made first fixes a default token that can no longer be replaced.
        /// </summary>
        CancellationToken? _cancelToken;

        public SessionMarkupDownloadOperation(
            IStudioWebService pStudioWebService,
            IStudioSession pSession,
            StudioRemoteMarkup pStudioRemoteMarkup)
        {
            _studioWebService = pStudioWebService;
            _studioSession = pSession;
            _studioRemoteMarkup = pStudioRemoteMarkup;
        }

        public CancellationToken CancelToken
        {
            get
            {
                if (!_cancelToken.HasValue) _cancelToken = new CancellationToken();
                return _cancelToken.Value;
            }
            set
            {
                if (_cancelToken.HasValue) throw new InvalidOperationException();
                _cancelToken = value;
            }
        }

        public bool Download(string pFullPath)
        {
            return Download(pFullPath, 2);
        }

        public bool Download(string pFullPath, int pRetry)
        {
            byte[] data = null;

            if (File.Exists(pFullPath)) File.Delete(pFullPath);

            try
            {
                using (Stream stream = CreateOutputStream(pFullPath))
                {
                    // A null reply throws at the write and goes to the retry path.
                    data = _studioWebService.DownloadMarkup(_studioSession.SessionID, _studioRemoteMarkup.DocumentID, _studioRemoteMarkup.MarkupID);
                    stream.Write(data, 0, data.Length);
                    if (DownloadProgressEvent != null) DownloadProgressEvent(this, new TransferEventArgs(data.Length, data.Length, _studioRemoteMarkup.Size));
                    return true;
                }
            }
            catch (Exception ex) //FB156178
            {
                PDFUtil.Report.Err(ex);

                //Try Again
                if (pRetry > 0)
                {
                    // Each retry deletes the file that the failed attempt left behind and starts
                    // over.
                    return Download(pFullPath, pRetry = pRetry - 1);
                }
            }
            return false;
        }

        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
