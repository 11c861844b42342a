/*
 * Downloads one markup resource's bytes, selected by markup ID and resource ID, into a file at a
 * given path and reports the transfer through DownloadProgressEvent. Download deletes any file
 * already at the path, opens a stream through the overridable CreateOutputStream, writes the full
 * reply at once and raises a single progress event with the received length and the resource's
 * Size. A failure is logged and the method calls itself with one fewer retry, so the default of 2
 * gives three attempts in all.
 */
namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using DradeZa.Remote;
    using System.IO;
    using DradeZa.Util;
    using System.Threading;

    public class SessionMarkupResourceDownloadOperation : IDownloadOperation
    {
        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        readonly IStudioWebService _studioWebService;
        readonly IStudioSession _studioSession;
        readonly StudioRemoteMarkupResource _studioRemoteMarkupResource;
        /// <summary>
        /// Stays null until CancelToken is read or set; the setter accepts only one token, and
        /// reading first fixes a default token that cannot be replaced.
        /// </summary>
        CancellationToken? _cancelToken;

        public SessionMarkupResourceDownloadOperation(
            IStudioWebService pStudioWebService,
            IStudioSession pSession,
            StudioRemoteMarkupResource pStudioRemoteMarkupResource)
        {
            _studioWebService = pStudioWebService;
            _studioSession = pSession;
            _studioRemoteMarkupResource = pStudioRemoteMarkupResource;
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
                    // A null reply throws at the write and is handled like any other failure.
                    data = _studioWebService.DownloadMarkupResource(_studioSession.SessionID, _studioRemoteMarkupResource.MarkupID, _studioRemoteMarkupResource.ResourceID);
                    stream.Write(data, 0, data.Length);
                    if (DownloadProgressEvent != null) DownloadProgressEvent(this, new TransferEventArgs(data.Length, data.Length, _studioRemoteMarkupResource.Size));
                    return true;
                }
            }
            catch (Exception ex) //FB156178
            {
                PDFUtil.Report.Err(ex);

                //Try Again
                if (pRetry > 0)
                {
                    // The retry deletes the partial file from the failed attempt before trying
                    // again.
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
