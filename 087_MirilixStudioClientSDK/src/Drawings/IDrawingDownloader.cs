/*
 * Declares download priorities, internal callbacks that fire when a download thread or operation
 * starts, and a downloader that queues requests and can change a request's priority.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Drawings
{
	public enum DownloadPriority
	{
		Immediate,
		Thumbnail,
		BackgroundThumbnail,
		BackgroundSheet,
		HistoricalSheet
	}

	internal delegate void DownloadThreadStartHandler(Task downloadthread);

	internal delegate void DownloadOperationStartHandler(DownloadOperation downloadOperation);

	public interface IDrawingDownloader
	{
		void ChangePriority(DownloadRequest request, DownloadPriority priority);

		DownloadResponse EnqueueDownload(DownloadRequest request);
	}
}
