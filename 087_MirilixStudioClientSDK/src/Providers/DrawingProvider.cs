/*
 * Serves drawing sheet PDFs and thumbnails from local storage, and downloads missing files through
 * a queued downloader. A lookup checks storage first, then either joins a pending download keyed
 * by file path or enqueues a new one. Each finished download removes its entry and advances a
 * shared queue progress. An async lock guards the pending table across lookups, cancellation and
 * cache pruning. When the filing cabinet reports an update, a background task prunes stale version
 * directories and then queues background downloads of the latest and older sheet versions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public class DrawingProvider : IDrawingProvider
	{
		/// <summary>
		/// Guards _pendingRequests and directory deletion; some paths take it by blocking on
		/// .Result because their method is not async.
		/// </summary>
		private readonly AsyncLock _sync = new AsyncLock();
		private readonly WeakEventManager _weakEventManager = new WeakEventManager();

		/// <summary>
		/// Keyed by the target file path, so a PDF and a thumbnail of one version are separate
		/// entries, and concurrent callers for the same file share a single download.
		/// </summary>
		private readonly Dictionary<string, DrawingPendingRequest> _pendingRequests = new Dictionary<string, DrawingPendingRequest>();
		/// <summary>
		/// Per version id, whether the sheet PDF (not the thumbnail) exists on disk; filled lazily,
		/// overwritten on each check and completed download, and dropped when its directory is
		/// deleted.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> _areSheetsCached = new ConcurrentDictionary<string, bool>();

		private readonly Func<bool> _isOnlineAndActive;
		private readonly IServicesClientFactory _servicesClientFactory;
		private readonly IFilingCabinetProvider _cabinetProvider;
		private readonly IProjectSettings _settings;

		/// <summary>
		/// Replaced by each cabinet update with the new background cleanup-and-update task.
		/// </summary>
		internal Task FilingCabinetUpdateTask;

		public DrawingProvider(IDrawingDownloader downloader, IDrawingStorage drawingStorage, IStudioLogger logger, Func<bool> getOnlineAndActive, IServicesClientFactory servicesClientFactory, IFilingCabinetProvider cabinetProvider, IDrawingUploader uploader, IProjectSettings settings)
		{
			DrawingDownloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
			DrawingCache = drawingStorage ?? throw new ArgumentNullException(nameof(drawingStorage));
			_isOnlineAndActive = getOnlineAndActive ?? throw new ArgumentNullException(nameof(getOnlineAndActive));
			_servicesClientFactory = servicesClientFactory ?? throw new ArgumentNullException(nameof(servicesClientFactory));
			_cabinetProvider = cabinetProvider ?? throw new ArgumentNullException(nameof(cabinetProvider));
			_cabinetProvider.UpdateCompleted += OnFilingCabinetUpdateCompleted;
			Logger = logger ?? throw new ArgumentNullException(nameof(logger));
			Uploader = uploader ?? throw new ArgumentNullException(nameof(uploader));
			_settings = settings ?? throw new ArgumentNullException(nameof(settings));
		}


		public IStudioLogger Logger { get; }

		public IDrawingUploader Uploader { get; }

		private IDrawingDownloader DrawingDownloader { get; }

		internal IDrawingStorage DrawingCache { get; }

		private IPathProvider<IDrawingSheetVersionId> PathProvider { get; }

    #region Progress Tracking

    private QueueProgress _progress = QueueProgress.Empty;
		public QueueProgress Progress
		{
			get => _progress;
			private set
			{
				// Comparison uses the type's != operator, so assigning an equal value raises no
				// ProgressChanged.
				if (_progress != value)
				{
					_progress = value ?? throw new ArgumentNullException(nameof(value));
					RaiseProgressChanged();
				}
			}
		}

    public event EventHandler ProgressChanged
    {
      add => _weakEventManager.Subscribe<EventArgs>(nameof(ProgressChanged), value);
      remove => _weakEventManager.Unsubscribe<EventArgs>(nameof(ProgressChanged), value);
    }

    private void RaiseProgressChanged()
    {
      _weakEventManager.InvokeEvent<EventArgs>(nameof(ProgressChanged), this, EventArgs.Empty);
    }

    #endregion

    #region Cache Tracking

    public event EventHandler<SheetCacheUpdatedEventArgs> SheetCacheUpdated
    {
      add => _weakEventManager.Subscribe<SheetCacheUpdatedEventArgs>(nameof(SheetCacheUpdated), value);
      remove => _weakEventManager.Unsubscribe<SheetCacheUpdatedEventArgs>(nameof(SheetCacheUpdated), value);
    }

    private void RaiseSheetCacheUpdated(SheetCacheUpdatedEventArgs e)
    {
      _weakEventManager.InvokeEvent(nameof(SheetCacheUpdated), this, e);
    }

    #endregion

    /// <summary>
    /// Immediate priority; the returned source is null when the file is neither cached nor
    /// downloadable.
    /// </summary>
    public Task<IFileSource> GetPDFSheet(DrawingSheetVersionInfo sheet, CancellationToken token, IProgress<TransferEventArgs> progress = null)
    {
      return GetFile(sheet, false, DownloadPriority.Immediate, token, progress);
    }

    public Task<IFileSource> GetThumbnail(DrawingSheetVersionInfo sheet, CancellationToken token, IProgress<TransferEventArgs> progress = null)
    {
      return GetFile(sheet, true, DownloadPriority.Thumbnail, token, progress);
    }

    public bool GetIsSheetVersionCached(DrawingSheetVersionInfo versionInfo)
    {
      // The disk check runs only for an id not yet in the map; later changes arrive through
      // UpdateSheetCacheStatus, so this is a memo, not a live probe.
      return _areSheetsCached.GetOrAdd(versionInfo.Id, _ =>
      {
        var sheetVersionId = CreateVersionId(versionInfo);
        var source = CreateFileSource(sheetVersionId, false);
        return source.FileExists();
      });
    }

    public DownloadRequest GetRequestFromSheetVersionInfo(DrawingSheetVersionInfo versionInfo, bool isThumbnail)
    {
      var id = CreateVersionId(versionInfo);
      var fileSource = CreateFileSource(id, isThumbnail);
      var key = fileSource?.FilePath;
      using (_sync.LockAsync().Result)
      {
        // Yields a request only while its download is in flight; once cleanup removes the entry
        // this returns null.
        return _pendingRequests.TryGetValue(key, out var request) ? request.Response?.Request : null;
      }
    }

    public async Task CancelAllPendingRequests()
    {
			using (await _sync.LockAsync().ConfigureAwait(false))
			{
				// Cancelling each source cancels the token handed to its DownloadRequest; later
				// cleanup continuations find no entry and leave Progress untouched.
				foreach (var task in _pendingRequests.Values)
				{
					task.TokenSource.Cancel();
				}
        _pendingRequests.Clear();
        Progress = QueueProgress.Empty;
        // Explicit raise so subscribers hear the reset even when Progress was already Empty and
        // the setter stayed silent.
        RaiseProgressChanged();
			}
		}

		/// <summary>
		/// WithCancellation lets the caller's token end only this wait while the shared download
		/// continues. The continuation turns success into the file source, and turns false, fault
		/// or cancellation into null rather than an exception.
		/// </summary>
		internal async Task<IFileSource> GetFile(DrawingSheetVersionInfo versionInfo, bool isThumbnail, DownloadPriority downloadPriority, CancellationToken token, IProgress<TransferEventArgs> progress = null, bool whocares = false)
		{
			var task = GetIsCachedOrDownloaded(versionInfo, isThumbnail, downloadPriority, token, progress);
			var fileSource = await task.WithCancellation(token)
        .ContinueWith(t =>
        {
	        // Status is checked before Result, so a faulted or cancelled antecedent yields null.
	        if (t.Status == TaskStatus.RanToCompletion && t.Result)
	        {
						var id = CreateVersionId(versionInfo);
						return CreateFileSource(id, isThumbnail);
					}

					return null;
				});
			return fileSource;
		}

		/// <summary>
		/// Resolves to true when the file is on disk or its download completes successfully, and to
		/// false when offline, cancelled before enqueue, or on any error. The result comes from the
		/// downloader's shared completion task.
		/// </summary>
		private Task<bool> GetIsCachedOrDownloaded(DrawingSheetVersionInfo versionInfo, bool isThumbnail, DownloadPriority downloadPriority, CancellationToken token, IProgress<TransferEventArgs> progress = null)
		{
			var id = CreateVersionId(versionInfo);
			var fileSource = CreateFileSource(id, isThumbnail);
			bool isCached = fileSource.FileExists();
			if (!isThumbnail)
			{
				// Only PDF availability feeds the cache-status map and its event.
				UpdateSheetCacheStatus(versionInfo, isCached);
			}

			if (isCached)
			{
				return Task.FromResult(true);
			}

	    if (!_isOnlineAndActive())
	    {
		    return Task.FromResult(false);
	    }

      try
      {
        DrawingPendingRequest request = null;
        using (_sync.LockAsync().Result)
        {
          // Checked inside the lock so a cancelled caller never creates a new download.
          if (token.IsCancellationRequested)
          {
	          return Task.FromResult(false);
          }

					var key = fileSource.FilePath;
					if (_pendingRequests.TryGetValue(key, out request))
          {
	          // Priority only moves toward lower enum values, so a later, weaker request for the
	          // same file never changes the queued one.
	          if (downloadPriority < request.Response.Request.Priority)
	          {
		          DrawingDownloader.ChangePriority(request.Response.Request, downloadPriority);
	          }
          }
          else
          {
	          // Check again in case the drawing was downloaded just after the cache status check
	          if (fileSource.FileExists())
	          {
		          return Task.FromResult(true);
	          }

	          if (!_isOnlineAndActive())
	          {
		          return Task.FromResult(false);
	          }


	          // The request token comes only from this source, so CancelAllPendingRequests can stop
	          // the download; a caller's token only ends that caller's wait.
	          var internetCts = new CancellationTokenSource();
						var drawingDownloadRequest = CreateDownloadRequest(versionInfo, isThumbnail, downloadPriority, fileSource, internetCts.Token);
	          var downloadResponse = DrawingDownloader.EnqueueDownload(drawingDownloadRequest);
            request = new DrawingPendingRequest(downloadResponse, internetCts);
            _pendingRequests.Add(key, request);
            // Total grows by one per new download, and Completed advances in cleanup; e.g. (1, 3)
            // becomes (1, 4) here.
            Progress = new QueueProgress(Progress.Completed, Progress.Total + 1);

            // Runs whatever the download outcome. Cleanup finishes before the token source is
            // disposed, so the request's token stays valid throughout.
            request.Response.OnDownloadComplete.ContinueWith(async t =>
            {
              await OnRequestCleanup(key, versionInfo, fileSource, isThumbnail);
              internetCts.Dispose();
            }).Ignore();
          }
        }

        // Attached outside the lock for every caller, including ones that joined an existing
        // request, so each gets its own progress callbacks.
        if (progress != null)
        {
          request.Response.Request.OnProgress += (s, e) => { progress.Report(e); };
        }

        return request.Response.OnDownloadComplete;
      }
      catch (Exception e)
      {
        // Any failure while registering the request is logged and reported as not available
        // instead of thrown.
        Logger.Error("Unable to retrieve the drawing from the drawing provider: " + e.Message);
        Logger.Error(e.ToString());
        return Task.FromResult(false);
      }
    }

		private async Task OnRequestCleanup(string key, DrawingSheetVersionInfo versionInfo, IFileSource fileSource, bool isThumbnail)
		{
      using (await _sync.LockAsync())
      {
        // Remove returns false when CancelAllPendingRequests already cleared the table; the
        // counters are then left alone.
        if (_pendingRequests.Remove(key))
        {
          // e.g. (1, 3) with one request still pending becomes (2, 3); removing the last entry
          // resets to Empty, so the next batch counts from zero.
          Progress = _pendingRequests.Any() ? new QueueProgress(Progress.Completed + 1, Progress.Total) : QueueProgress.Empty;
        }
      }

      if (!isThumbnail)
      {
        // Rechecking the disk after completion lets a false-to-true transition raise
        // SheetCacheUpdated.
        UpdateSheetCacheStatus(versionInfo, fileSource.FileExists());
      }
    }

		/// <summary>
		/// Fallback URL source for DownloadRequest; returns null when no drawings client is
		/// available or the call throws, logging only at debug level.
		/// </summary>
		private async Task<Uri> GetPDFUrl(DrawingSheetVersionInfo versionInfo)
		{
			try
			{
				var client = _servicesClientFactory.CreateDrawings();
				return client == null ? null : await client.GetPDFUrl(versionInfo.FilingCabinetId, versionInfo.SheetId, versionInfo.Id);
			}
			catch (Exception e)
			{
				Logger.Debug("Unable to retrieve url for sheet " + versionInfo.SheetId);
				Logger.Debug(e.ToString());

				return null;
			}

		}

		private async Task<Uri> GetThumbnailUrl(DrawingSheetVersionInfo versionInfo)
		{
			try
			{
				var client = _servicesClientFactory.CreateDrawings();
				return client == null ? null : await client.GetThumbnailUrl(versionInfo.FilingCabinetId, versionInfo.SheetId, versionInfo.Id);
			}
			catch (Exception e)
			{
				Logger.Debug("Unable to retrieve url for sheet " + versionInfo.SheetId);
				Logger.Debug(e.ToString());

				return null;
			}

		}

		/// <summary>
		/// Runs cleanup and then Update on the thread pool. Each step catches its own exception, so
		/// a failed cleanup still lets Update queue downloads.
		/// </summary>
		private void OnFilingCabinetUpdateCompleted(object sender, FilingCabinetUpdateCompleteEventArgs e)
		{
			// Fire and forget task
			FilingCabinetUpdateTask = Task.Run(async () =>
			{
				try
				{
					await CleanDrawingsCache();
				}
				catch (Exception ex)
				{
					Logger.Error($"Failed to clean drawings cache: {ex.Message}");
				}

				try
				{
					Update();
				}
				catch (Exception ex)
				{
					Logger.Error($"Unable to update drawing provider: {ex.Message}");
				}
			});
		}

		/// <summary>
		/// Queues all latest thumbnails before any latest sheets, and then older sheets, each at
		/// its own background priority. None of these tasks are awaited.
		/// </summary>
		private void Update()
		{
			var latestVersions = _cabinetProvider.GetLatestPublishedVersions();
			foreach (var version in latestVersions)
			{
				GetIsCachedOrDownloaded(version, true, DownloadPriority.BackgroundThumbnail, CancellationToken.None).Ignore();
			}

			foreach (var version in latestVersions)
			{
				GetIsCachedOrDownloaded(version, false, DownloadPriority.BackgroundSheet, CancellationToken.None).Ignore();
			}

			var versionOption = _settings.DownloadVersionsOption;

			var historicalVersions = _cabinetProvider.GetAllActivePublishedVersions().GroupBy(x => x.DrawingNumber);
			foreach (var version in historicalVersions)
			{
				// Per drawing number, the newest version is skipped as already queued above. Then
				// only the next one is kept, or all of them under All; e.g. versions 5, 4, 3 give
				// [4] or [4, 3].
				var historicalMatches = version.OrderByDescending(info => info.PublishVersion).Skip(1)
					.Where((info, i) => i == 0 || versionOption == DownloadVersionsOptions.All).ToArray();
				foreach (var historicalVersion in historicalMatches)
				{
					GetIsCachedOrDownloaded(historicalVersion, false, DownloadPriority.HistoricalSheet, CancellationToken.None).Ignore();
				}
			}
		}

    private DrawingSheetVersionId CreateVersionId(DrawingSheetVersionInfo sheet)
    {
	    return new DrawingSheetVersionId(sheet.UserId, sheet.StudioProjectId, sheet.FilingCabinetId, sheet.SheetId, sheet.Id);
    }

    private IFileSource CreateFileSource(DrawingSheetVersionId versionId, bool isThumbnail)
    {
    	return DrawingCache.GetFileLocation(versionId, isThumbnail);
    }

    /// <summary>
    /// The version's stored URL goes first, and the delegate can fetch a fresh one from the
    /// services client.
    /// </summary>
    private DownloadRequest CreateDownloadRequest(DrawingSheetVersionInfo versionInfo, bool isThumbnail, DownloadPriority priority, IFileSource fileSource, CancellationToken token)
    {
	    if (!isThumbnail)
	    {
		    return new DownloadRequest(priority, versionInfo.Title, versionInfo.PdfUrl, () => GetPDFUrl(versionInfo), fileSource, token);
	    }

	    return new DownloadRequest(priority, versionInfo.Title, versionInfo.ThumbnailUrl, () => GetThumbnailUrl(versionInfo), fileSource, token);
    }

		private void UpdateSheetCacheStatus(DrawingSheetVersionInfo versionInfo, bool newValue)
		{
			bool? oldValue = null;
			// The update delegate runs only for an existing key, so oldValue stays null on first
			// insert and no event fires; e.g. true then false raises, absent then true does not.
			_areSheetsCached.AddOrUpdate(versionInfo.Id, newValue, (k, v) => // Replace with the new value
			{
				oldValue = v;
				return newValue;
			});
			if (oldValue != null && oldValue != newValue)
			{
				RaiseSheetCacheUpdated(new SheetCacheUpdatedEventArgs(versionInfo));
			}
		}

		private async Task CleanDrawingsCache()
		{
			// Skips cleanup until the configured interval has passed since the stored UTC tick
			// timestamp.
			if (DateTime.UtcNow - new DateTime(_settings.LastDrawingCacheCleanupTimeUtcTicks) <
			    TimeSpan.FromMinutes(_settings.CacheCleanupIntervalMinutes))
			{
				// Periodically check if our sheet version cache has become stale and remove any old versions that are no longer used.
				return;
			}

			IEnumerable<DrawingSheetVersionInfo> latestVersions = null;

			// Check if the user has requested a different version handling
			switch (_settings.DownloadVersionsOption)
			{
				case DownloadVersionsOptions.All:
					latestVersions = _cabinetProvider.GetAllActivePublishedVersions();
					break;
				case DownloadVersionsOptions.LatestTwo:
					latestVersions = _cabinetProvider.GetLatestVersions(2);
					break;
				default:
					Logger.Error("Failed to clean drawings cache: Download version option not supported.");
					return;
			}

			if (latestVersions == null)
			{
				Logger.Error("Failed to get latest versions when attempting to clean the drawings cache");
				return;
			}

			// Get a set of the GUIDs we want to keep.
			var versionsToKeep = new HashSet<string>(latestVersions.Select(v => v.Id));
			// Held while deleting so no download is registered against a directory being removed.
			using (await _sync.LockAsync())
			{
				var baseDirectoryInfo = DrawingCache.GetDrawingsBasePath();
				if (baseDirectoryInfo.Exists())
				{
					var versionDirectories = baseDirectoryInfo.GetDirectorySources();
					foreach (var directory in versionDirectories)
					{
						var versionId = directory.GetDirectoryName();

						// Delete every sheet version that we are not interested in.
						if (!versionsToKeep.Contains(versionId))
						{
							var lastAccessTime = directory.GetLastAccessTime();
							// A grace period on last access time spares recently used versions
							// even when they are outside the keep set.
							if (DateTime.Now - lastAccessTime >= TimeSpan.FromMinutes(_settings.FileDeleteGracePeriodMinutes))
							{
								try
								{
									directory.Delete(true);
									// Drops the memo so the next status query probes the disk
									// again.
									_areSheetsCached.TryRemove(versionId, out var _);
								}
								catch (Exception e)
								{
									Logger.ErrorException(
										$"Failed to delete sheet version in {directory.DirectoryPath} when cleaning the drawings cache\r\n", e);
								}
							}
						}
					}
				}

				// Recorded even when the base directory is missing or some deletions failed, so
				// the next attempt waits a full interval.
				_settings.LastDrawingCacheCleanupTimeUtcTicks = DateTime.UtcNow.Ticks;
			}
		}
	}

	/// <summary>
	/// Update-completed event arguments that also carry whether the cabinet update found changes.
	/// </summary>
	public class FilingCabinetUpdateCompleteEventArgs : UpdateCompletedEventArgs
	{
		public FilingCabinetUpdateCompleteEventArgs(UpdateOrigin origin, UpdateResult result, Exception exception, bool pHasUpdates)
			: base(origin, result, exception)
		{
			HasUpdates = pHasUpdates;
		}

		public bool HasUpdates { get; }
	}
}
