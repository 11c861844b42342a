using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The drawings downloader fetching sheets from a loopback server into the drawing cache.
    /// </summary>
    public class DrawingDownloaderTests
    {
        private static readonly byte[] Sheet = { 0x25, 0x50, 0x44, 0x46, 0x2d, 0x31, 0x2e, 0x37 };

        /// <summary>Answers /expired with 404 and everything else with the sheet's bytes, handing onRequest each request's path first.</summary>
        private static HttpListener Serve(out string url, Action<string> onRequest = null)
        {
            url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    onRequest?.Invoke(ctx.Request.Url.AbsolutePath);
                    if (ctx.Request.Url.AbsolutePath == "/expired") ctx.Response.StatusCode = 404;
                    else ctx.Response.OutputStream.Write(Sheet, 0, Sheet.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static bool Download(Uri address, Func<Task<Uri>> fallback, string destination)
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var downloader = new DrawingDownloader(null, () => new HttpClient(), 2);
            var dest = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(destination);
            var response = downloader.EnqueueDownload(new DownloadRequest(DownloadPriority.Immediate, "A-101", address, fallback, dest, CancellationToken.None));
            Assert.True(response.OnDownloadComplete.Wait(TimeSpan.FromSeconds(20)));
            return response.OnDownloadComplete.Result;
        }

        [Fact]
        public void A_sheet_is_downloaded_from_its_address_into_the_drawing_cache()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g10-drawings-" + Guid.NewGuid().ToString("N"));
            using (Serve(out string url))
            {
                string destination = Path.Combine(dir, "A-101.pdf");
                Assert.True(Download(new Uri(url + "sheet"), null, destination));
                Assert.Equal(Sheet, File.ReadAllBytes(destination));
                Assert.False(File.Exists(destination + ".download"));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_failing_address_is_retried_at_the_fallback_address_and_without_one_nothing_is_written()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g10-drawings-" + Guid.NewGuid().ToString("N"));
            using (Serve(out string url))
            {
                string destination = Path.Combine(dir, "A-102.pdf");
                Assert.False(Download(new Uri(url + "expired"), null, destination));
                Assert.False(File.Exists(destination));

                Assert.True(Download(new Uri(url + "expired"), () => Task.FromResult(new Uri(url + "sheet")), destination));
                Assert.Equal(Sheet, File.ReadAllBytes(destination));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_waiting_download_moved_up_twice_is_fetched_once_and_the_downloader_goes_on_serving()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "g10-drawings-" + Guid.NewGuid().ToString("N"));
            var release = new ManualResetEventSlim();
            int fetched = 0;
            using (Serve(out string url, path =>
            {
                if (path == "/held") release.Wait();
                if (path == "/sheet") Interlocked.Increment(ref fetched);
            }))
            {
                var downloader = new DrawingDownloader(null, () => new HttpClient(), 1);
                var files = UtilitiesFactory.Worker.CreateFileSourceFactory();
                DownloadRequest Request(string name, DownloadPriority priority) =>
                    new DownloadRequest(priority, name, new Uri(url + name), files.Create(Path.Combine(dir, name + ".pdf")), CancellationToken.None);

                var held = downloader.EnqueueDownload(Request("held", DownloadPriority.Immediate));
                var waiting = Request("sheet", DownloadPriority.HistoricalSheet);
                var sheet = downloader.EnqueueDownload(waiting);
                downloader.ChangePriority(waiting, DownloadPriority.BackgroundSheet);
                downloader.ChangePriority(waiting, DownloadPriority.Thumbnail);
                release.Set();

                Assert.True(held.OnDownloadComplete.Wait(TimeSpan.FromSeconds(20)));
                Assert.True(sheet.OnDownloadComplete.Wait(TimeSpan.FromSeconds(20)));
                var later = downloader.EnqueueDownload(Request("later", DownloadPriority.HistoricalSheet));
                Assert.True(later.OnDownloadComplete.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(1, fetched);
            }
            Directory.Delete(dir, true);
        }
    }
}
