using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Web;
using CefSharp;
using System;
using System.Diagnostics;
using System.IO;

namespace Mirilix.Windows.Chromium
{
    internal class DownloadHandler : IDownloadHandler
    {
        private IProgressNoUIViewModel _progressVm;
        private readonly Func<IProgressNoUIViewModel> _progressDel;

        public event EventHandler<DownloadRequest> OnDownloadComplete;

        private const string MIME_TYPE_PDF = "application/pdf";
        private const string PDF_EXTENSION = ".pdf";

        /// <summary>
        /// This is required to prevent an issue where we would invoke the _progressDel only once, but then close the window
        /// without ever calling _progressVm.CloseProgress().
        /// The result was a window that stayed open for the rest of the session.
        /// </summary>
        private bool _progressShown;

        public DownloadHandler (Func<IProgressNoUIViewModel> progress)
        {
            _progressDel = progress;
        }

        public bool CanDownload (IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
        {
            return true;
        }

        public static bool IsPdfDownloadRequest (DownloadItem request)
        {
            return request.MimeType == MIME_TYPE_PDF ||
                   IsPdfPath(request.SuggestedFileName) ||
                   IsPdfPath(request.FullPath);
        }

        public static bool IsPdfPath (string path)
        {
            return Path.GetExtension(path) == PDF_EXTENSION;
        }

        public void OnBeforeDownload (IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            _progressShown = false;

            // Open pdf files in our desktop app by default.
            bool openInPDF = IsPdfDownloadRequest(downloadItem);

            // If the file is pointing to a network location, it's probably PCC-related.
            // We want PCC to handle it, so we open it in the default program instead of downloading it.
            if (new Uri(downloadItem.Url).IsFile && !openInPDF)
            {
                try
                {
                    Process.Start(downloadItem.OriginalUrl);
                }
                catch (Exception e)
                {
                    UtilitiesFactory.Worker.GetLogger().Log(e.Message);
                }
                return;
            }

            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    string path = Path.Combine(Path.Combine(Path.GetTempPath(), "Mirilix Temp\\"), downloadItem.SuggestedFileName);
                    callback.Continue(path, !openInPDF);
                }
            }
        }

        public void OnDownloadUpdated (IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (_progressShown == false)
            {
                if (downloadItem.PercentComplete > 0 && downloadItem.PercentComplete < 100 && !downloadItem.IsCancelled && !new Uri(downloadItem.Url).IsFile)
                {
                    _progressVm = _progressDel();
                    _progressShown = true;
                }
            }
            else
            {

                if (_progressVm.CancellationToken.IsCancellationRequested)
                {
                    callback.Cancel();
                    if (_progressShown)
                    {
                        _progressVm.CloseProgress();
                        _progressShown = false;
                    }
                    return;
                }

                // Update the (already created) progress bar
                _progressVm.Progress = (double)(downloadItem.ReceivedBytes * 100.0f / downloadItem.TotalBytes);
                _progressVm.Message = Path.GetFileName(downloadItem.FullPath);
            }

            // Close the progress bar and finish the download
            if (downloadItem.IsComplete)
            {
                if (_progressShown)
                {
                    _progressVm.CloseProgress();
                }
                OnDownloadComplete?.Invoke(this, new DownloadRequest(downloadItem.Url, downloadItem.SuggestedFileName, downloadItem.FullPath, downloadItem.MimeType));
            }
        }
    }
}
