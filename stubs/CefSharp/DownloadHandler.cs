// Stand-in for CefSharp (the Chromium Embedded Framework for .NET, not served by any registry): the download
// handler interface, the download item and the callbacks that 208_MirilixWindowsChromium's DownloadHandler
// uses.
using System;

namespace CefSharp
{
	/// <summary>
	/// A download and how far it has got.
	/// </summary>
	public class DownloadItem
	{
		public string Url { get; set; }
		public string OriginalUrl { get; set; }
		public string SuggestedFileName { get; set; }
		public string FullPath { get; set; }
		public string MimeType { get; set; }
		public int PercentComplete { get; set; }
		public long ReceivedBytes { get; set; }
		public long TotalBytes { get; set; }
		public bool IsComplete { get; set; }
		public bool IsCancelled { get; set; }
	}

	/// <summary>
	/// Says where a download goes before it starts.
	/// </summary>
	public interface IBeforeDownloadCallback : IDisposable
	{
		bool IsDisposed { get; }

		/// <summary>
		/// Downloads to downloadPath; with showDialog the user is asked for the path first.
		/// </summary>
		void Continue(string downloadPath, bool showDialog);
	}

	/// <summary>
	/// Controls a running download.
	/// </summary>
	public interface IDownloadItemCallback
	{
		void Cancel();
	}

	public interface IDownloadHandler
	{
		bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod);

		void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

		void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
	}
}
