/*
 * Holds progress arguments for downloads, uploads and check-ins. Each carries byte counts that are
 * set once in its constructor and a Cancel flag inherited from CancelEventArgs that a handler can
 * set.
 */
using System;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio
{
	public class DownloadEventArgs : CancelEventArgs
	{
		/// <summary>
		/// The arguments map one to one onto the three properties in the same order. All three are
		/// long, so swapped arguments still compile.
		/// </summary>
		public DownloadEventArgs( long pBytesDownloaded, long pTotalBytesToDownload, long pTotalBytesDownloaded )
		{
			this.BytesDownloaded = pBytesDownloaded;
			this.TotalBytesToDownload = pTotalBytesToDownload;
			this.TotalBytesDownloaded = pTotalBytesDownloaded;
		}

		public Int64 BytesDownloaded { get; private set; }
		public Int64 TotalBytesToDownload { get; private set; }
		public Int64 TotalBytesDownloaded { get; private set; }
	}

	public class UploadEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Upload and check-in arguments share the same shape: TotalBytesToUpload first, then
		/// TotalBytesUploaded.
		/// </summary>
		public UploadEventArgs( long pTotalBytesToUpload, long pTotalBytesUploaded )
		{
			this.TotalBytesToUpload = pTotalBytesToUpload;
			this.TotalBytesUploaded = pTotalBytesUploaded;
		}

		public Int64 TotalBytesToUpload { get; private set; }
		public Int64 TotalBytesUploaded { get; private set; }
	}

	public class CheckInEventArgs : CancelEventArgs
	{
		public CheckInEventArgs( long pTotalBytesToUpload, long pTotalBytesUploaded )
		{
			this.TotalBytesToUpload = pTotalBytesToUpload;
			this.TotalBytesUploaded = pTotalBytesUploaded;
		}

		public Int64 TotalBytesToUpload { get; private set; }
		public Int64 TotalBytesUploaded { get; private set; }
	}

}
