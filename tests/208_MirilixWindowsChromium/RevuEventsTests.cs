using System.IO;
using System.Windows.Forms;
using CefSharp;
using Mirilix.Windows.Chromium;
using Xunit;

namespace Mirilix.Tests.Chromium
{
    // The page calls the program through the browser's bridge with "key(data)"; RevuEvents parses it and
    // runs the callback registered for the key on the window's thread. The download handler keeps a PDF
    // for the program to open and asks where to save anything else.
    public class RevuEventsTests
    {
        [Fact]
        public void PageEventsCallTheRegisteredCallbacks()
        {
            using (var window = new Control())
            {
                window.CreateControl();
                var events = new RevuEvents(window);
                string opened = null, zoom = null;
                bool closed = false;
                events.RegisterCallback("openFile", p => opened = p);
                events.RegisterCallback("zoom", p => zoom = p);
                events.RegisterCallback("close", () => closed = true);

                events.dispatchEvent(@"openFile(""C:\\Plans\\Level \""2\"".pdf"")");
                events.dispatchEvent("zoom( 5 )");
                events.dispatchEvent("close()");
                events.dispatchEvent("print(1)");
                events.dispatchEvent("zoom 7");

                Assert.Equal(@"C:\Plans\Level ""2"".pdf", opened);
                Assert.Equal("5", zoom);
                Assert.True(closed);
            }
        }

        [Fact]
        public void DownloadsKeepPdfsAndAskForOtherFiles()
        {
            var handler = new DownloadHandler(() => null);
            var pdf = new SavedTo();
            var sheet = new SavedTo();

            handler.OnBeforeDownload(null, null, new DownloadItem { Url = "https://example.com/get?id=3", SuggestedFileName = "Plan.PDF", MimeType = "application/octet-stream" }, pdf);
            handler.OnBeforeDownload(null, null, new DownloadItem { Url = "https://example.com/get?id=4", SuggestedFileName = "Costs.xlsx", MimeType = "application/vnd.ms-excel" }, sheet);

            Assert.False(pdf.ShowDialog);
            Assert.True(sheet.ShowDialog);
            Assert.StartsWith(Path.Combine(Path.GetTempPath(), "Mirilix Temp"), pdf.Path);
            Assert.EndsWith("Plan.PDF", pdf.Path);
            Assert.True(pdf.IsDisposed);
        }

        // The user cancels in the progress window: the download is cancelled and the window closed once, and the
        // cancelled download's later updates open no new window.
        [Fact]
        public void ACancelledDownloadIsCancelledOnceAndShowsNoNewProgress()
        {
            var progress = new ProgressShown();
            int shown = 0;
            var handler = new DownloadHandler(() => { shown++; return progress; });
            var item = new DownloadItem { Url = "https://example.com/get?id=4", PercentComplete = 50, ReceivedBytes = 50, TotalBytes = 100 };
            var callback = new Cancels();

            handler.OnDownloadUpdated(null, null, item, callback);
            progress.Source.Cancel();
            handler.OnDownloadUpdated(null, null, item, callback);
            item.IsCancelled = true;
            handler.OnDownloadUpdated(null, null, item, callback);
            handler.OnDownloadUpdated(null, null, item, callback);

            Assert.Equal(1, callback.Count);
            Assert.Equal(1, progress.Closed);
            Assert.Equal(1, shown);
        }

        private class ProgressShown : Mirilix.Core.Utilities.Web.IProgressNoUIViewModel
        {
            public readonly System.Threading.CancellationTokenSource Source = new System.Threading.CancellationTokenSource();
            public int Closed;
            public double Progress { get; set; }
            public string Message { get; set; }
            public string SecondaryMessage { get; set; }
            public string ProgressBarMessage { get; set; }
            public System.Threading.CancellationToken CancellationToken => Source.Token;
            public void CloseProgress() { Closed++; }
        }

        private class Cancels : IDownloadItemCallback
        {
            public int Count;
            public void Cancel() { Count++; }
        }

        private class SavedTo : IBeforeDownloadCallback
        {
            public string Path;
            public bool ShowDialog;
            public bool IsDisposed { get; private set; }
            public void Continue(string downloadPath, bool showDialog) { Path = downloadPath; ShowDialog = showDialog; }
            public void Dispose() { IsDisposed = true; }
        }
    }
}
