/*
 * Progress data for a download: a BytesDownloaded count alongside the expected and downloaded
 * totals, all fixed at construction, plus the Cancel flag inherited from CancelEventArgs.
 */
using System.ComponentModel;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class DownloadEventArgs : CancelEventArgs
    {
        private readonly long _bytesDownloaded;
        private readonly long _totalBytesToDownload;
        private readonly long _totalBytesDownloaded;

        /// <summary>
        /// Unlike the counts, a public mutable field; left unassigned it is the default token,
        /// which can never be canceled.
        /// </summary>
        public CancellationToken CancelToken;

        public DownloadEventArgs(long pBytesDownloaded, long pTotalBytesToDownload, long pTotalBytesDownloaded)
        {
            _bytesDownloaded = pBytesDownloaded;
            _totalBytesToDownload = pTotalBytesToDownload;
            _totalBytesDownloaded = pTotalBytesDownloaded;
        }

        public long BytesDownloaded => _bytesDownloaded;
        public long TotalBytesToDownload => _totalBytesToDownload;
        public long TotalBytesDownloaded => _totalBytesDownloaded;
    }
}
