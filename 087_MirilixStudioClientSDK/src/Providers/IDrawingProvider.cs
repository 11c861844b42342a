/*
 * Declares access to sheet PDFs and thumbnails as file sources, fetched asynchronously with
 * cancellation and optional transfer progress. It also tells whether a version is cached, cancels
 * pending requests, reports queue progress and cache updates through events, and exposes an
 * uploader.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Services.FilingCabinet;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public interface IDrawingProvider
	{
		Task<IFileSource> GetPDFSheet(DrawingSheetVersionInfo sheet, CancellationToken token, IProgress<TransferEventArgs> progress = null);

		Task<IFileSource> GetThumbnail(DrawingSheetVersionInfo sheet, CancellationToken token, IProgress<TransferEventArgs> progress = null);

		Task CancelAllPendingRequests();

		bool GetIsSheetVersionCached(DrawingSheetVersionInfo sheet);

		QueueProgress Progress { get; }

		event EventHandler ProgressChanged;

		event EventHandler<SheetCacheUpdatedEventArgs> SheetCacheUpdated;

		IDrawingUploader Uploader { get; }
	}
}
