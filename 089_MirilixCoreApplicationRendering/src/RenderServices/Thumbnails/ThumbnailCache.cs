/*
 * Keeps rendered page thumbnails in a least-recently-used cache of at most 100 entries and builds
 * missing or stale ones on one background worker. RequestPagesHaveValidThumbnails replaces the
 * pending queue with the visible pages and starts the worker if none runs. The worker renders one
 * request at a time through the RenderService, stores the surface and raises ThumbnailBuilt. An
 * entry counts as valid when its factory matches and its scale is within 0.0003 of the scale
 * derived from the page size. Document close, rotation, optional-content changes and page unloads
 * drop affected entries on thread-pool tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.RenderServices.Thumbnails
{
    public class ThumbnailCache : IDisposable
    {
        private readonly RenderService _renderService;
        private readonly Documents _documents;
        /// <summary>
        /// Lower bound for the render scale; for example renderSize 50 on a 612×792 page gives
        /// 50/792 ≈ 0.063, which is raised to 0.125.
        /// </summary>
        private const float CACHED_MIN_SCALE = 0.125f;
        private const int MAX_THUMBNAIL_COUNT = 100;

        public delegate void ThumbnailBuiltDelegate(Page page, IRenderSurface thumbnail);

        public event ThumbnailBuiltDelegate ThumbnailBuilt;

        /// <summary>
        /// Keys are a running counter, not page ids: each lookup or insert stores the entry under
        /// ++_index, so the smallest key is the least recently used entry.
        /// </summary>
        private readonly Dictionary<ulong, ThumbnailCacheEntry> _pageCacheEntries = new Dictionary<ulong, ThumbnailCacheEntry>();
        private readonly object _pageCacheEntriesSyncRoot = new object();
        private ulong _index = 0;

        /// <summary>
        /// Holds only the latest visible set; each RequestPagesHaveValidThumbnails clears it before
        /// refilling.
        /// </summary>
        private readonly Queue<ThumbnailBuildRequest> _thumbnailBuildRequestQueue = new Queue<ThumbnailBuildRequest>();
        private readonly object _thumbnailBuildSyncRoot = new object();
        /// <summary>
        /// Null when no worker runs; it is set and cleared only under _thumbnailBuildSyncRoot, so a
        /// new worker starts once the previous one has seen an empty queue.
        /// </summary>
        private Task _processTask;

        /// <summary>
        /// The build in progress, or null; while set, PagesHaveValidThumbnails reports not ready.
        /// </summary>
        private ThumbnailBuildRequest _activeRequest;
        /// <summary>
        /// Held for the whole of each GenerateThumbnail and by Clear, so a clear waits for the
        /// build in progress to finish.
        /// </summary>
        private readonly object _activeTaskSyncRoot = new object();

        /// <summary>
        /// With no documents given, no events are subscribed, and entries leave only through
        /// eviction, page unload, Clear or Dispose.
        /// </summary>
        public ThumbnailCache(RenderService renderService, Documents documents = null)
        {
            _renderService = renderService;
            _documents = documents;

            if (documents != null) {
                documents.OnDocClosed += OnDocClosed;
                documents.OnOptionalContentChanged += DocumentsOnOnOptionalContentChanged;
                documents.OnPageRotate += DocumentsOnOnPageRotate;
            }
        }

        public void Dispose()
        {
            if (_documents != null) {
                _documents.OnDocClosed -= OnDocClosed;
                _documents.OnOptionalContentChanged -= DocumentsOnOnOptionalContentChanged;
                _documents.OnPageRotate -= DocumentsOnOnPageRotate;
            }

            ClearEntries();
        }

        private void OnDocClosed(Document pDocument, bool pExiting)
        {
            if (pExiting) //no need to do this during shutdown as we're about to delete everything
                return;

            // Runs off the caller's thread; the keys are copied with ToList first because removing
            // from the dictionary while enumerating it would throw.
            Task.Run(() => {
                lock (_pageCacheEntriesSyncRoot) {
                    foreach (var keyValuePair in _pageCacheEntries.Where(entry => entry.Value.Page.Document == pDocument).Select(p => p.Key).ToList()) {
                        var cacheEntry = _pageCacheEntries[keyValuePair];
                        _pageCacheEntries.Remove(keyValuePair);
                        cacheEntry?.Dispose();
                    }
                }
            });
        }

        private void DocumentsOnOnPageRotate(Page page)
        {
            // A rotated page's thumbnail no longer matches, so it is dropped in the background and
            // rebuilt on a later request.
            Task.Run(() => ReleasePage(page));
        }

        private void DocumentsOnOnOptionalContentChanged(Document document, OCChangedModeEnum changeMode)
        {
            // Changed optional-content visibility alters what a page renders, so every entry of
            // that document is dropped.
            Task.Run(() => {
                lock (_pageCacheEntriesSyncRoot) {
                    foreach (var keyValuePair in _pageCacheEntries.Where(entry => entry.Value.Page.Document == document).Select(p => p.Key).ToList()) {
                        var cacheEntry = _pageCacheEntries[keyValuePair];
                        _pageCacheEntries.Remove(keyValuePair);
                        cacheEntry?.Dispose();
                    }
                }
            });
        }

        public void RequestPagesHaveValidThumbnails(List<Page> visiblePages, int renderSize, IPDFGraphicsFactory factory)
        {
            lock (_thumbnailBuildSyncRoot) {
                //cancel the active _task if it is no longer required
                if (_activeRequest != null) {
                    // The running build is kept only if it still matches the new factory, size and
                    // page set; otherwise its token is cancelled. GenerateThumbnail checks that
                    // token before rendering, and the render service receives it through the
                    // merged token.
                    if (_activeRequest.Factory != factory
                        || _activeRequest.Size != renderSize
                        || !visiblePages.Contains(_activeRequest.Page)) {
                        _activeRequest.Cancel();
                    }
                }

                // Pending requests are discarded rather than merged, so pages that left view are
                // not built; a page that is still queued again returns early in GenerateThumbnail
                // once its entry is valid.
                _thumbnailBuildRequestQueue.Clear();
                foreach (var page in visiblePages) {
                    _thumbnailBuildRequestQueue.Enqueue(new ThumbnailBuildRequest(page, renderSize, factory));
                }

                //now that we have the task ready, we should kick off the processing task if it isn't already running
                if (_processTask == null) {
                    _processTask = Task.Run(() => ProcessThumbnailBuildQueue());
                }
            }
        }

        /// <summary>
        /// True only when nothing is queued or building and every visible page with a nonzero size
        /// has a valid entry; with no pages and an idle worker it returns true.
        /// </summary>
        public bool PagesHaveValidThumbnails(List<Page> visiblePages, int renderSize, IPDFGraphicsFactory factory)
        {
            lock (_thumbnailBuildSyncRoot) {
                if (_activeRequest != null) {
                    //when there is an _active _task, we know that the above check will be true
                    return false;
                }

                //and if the _queue isn't empty
                if (_thumbnailBuildRequestQueue.Any())
                    return false;

                foreach (var page in visiblePages) {
                    float pageWidth = page.Width;
                    float pageHeight = page.Height;
                    // A zero side would make the ratio infinite; GenerateThumbnail never builds
                    // such pages, so they are skipped rather than counted as missing.
                    if (pageHeight == 0 || pageWidth == 0) {
                        continue;
                    }

                    //we are trying to get the whole page into our thumbnail
                    //thus we will compare which side of the page is the largest
                    //and then the scale, is going to be the renderSize divided by that side

                    float heightRatio = renderSize / pageWidth;
                    float widthRatio = renderSize / pageHeight;
                    // The smaller ratio fits the longer side into renderSize; for example
                    // renderSize 200 on a 612×792 page gives min(0.327, 0.253) = 0.253.
                    float finalRatio = heightRatio > widthRatio ? widthRatio : heightRatio;

                    if (finalRatio < CACHED_MIN_SCALE) {
                        finalRatio = CACHED_MIN_SCALE;
                    }

                    lock (_pageCacheEntriesSyncRoot) {
                        // TryGetEntry also marks the entry most recently used, so checking the
                        // visible pages protects them from eviction.
                        if (TryGetEntry(page, out var entry)) {
                            if ((entry.Factory != factory)    //not generated with correct generator
                                || Math.Abs(entry.RenderedScale - finalRatio) >= 0.0003f) //not generated with the correct scalle 
                                return false;
                        } else {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The worker then finds the queue empty, clears _processTask and exits after the current
        /// request.
        /// </summary>
        public void StopThumbnailLoad()
        {
            lock (_thumbnailBuildSyncRoot) {
                _activeRequest?.Cancel();
                _thumbnailBuildRequestQueue.Clear();
            }
        }

        private void ProcessThumbnailBuildQueue()
        {
            //workflow
            //1. Get next _task
            //2. Complete _task
            //repeat until there is no more

            ThumbnailBuildRequest request;
            // GetNextRequest clears _processTask under the queue lock when it returns null. A
            // concurrent request therefore either has its pages taken by this loop or starts a
            // fresh worker.
            while ((request = GetNextRequest()) != null) {
                try {
                    lock (_activeTaskSyncRoot) {
                        GenerateThumbnail(request);
                    }
                } catch (Exception e) {
                    // Errors are reported silently so that one failing page does not stop the rest
                    // of the queue.
                    PDFUtil.Report.ErrSilent(e);
                }

                // Cleared after every request, including cancelled, skipped and failed ones.
                lock (_thumbnailBuildSyncRoot) {
                    _activeRequest = null;
                }
            }
        }

        private ThumbnailBuildRequest GetNextRequest()
        {
            lock (_thumbnailBuildSyncRoot) {
                if (_thumbnailBuildRequestQueue.Count == 0) {
                    _processTask = null;
                    return null;
                }

                // Dequeue and _activeRequest are set in one lock, so a build is never seen with
                // the queue empty and no request marked active.
                _activeRequest = _thumbnailBuildRequestQueue.Dequeue();
                return _activeRequest;
            }
        }

        /// <summary>
        /// Linear search by page; a hit is moved to a new key, so an entry under key 5 with _index
        /// at 12 becomes key 13.
        /// </summary>
        private ThumbnailCacheEntry GetEntry(Page page)
        {
            lock (_pageCacheEntriesSyncRoot) {
                var entry = _pageCacheEntries.FirstOrDefault(p => p.Value?.Page == page);

                // On a miss FirstOrDefault yields a default pair whose Value is null.
                if (entry.Value != null) {
                    _pageCacheEntries.Remove(entry.Key);
                    _pageCacheEntries.Add(++_index, entry.Value);
                    return entry.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// Removes and disposes the page's entry and reports whether one existed; the Unloaded
        /// handler stays subscribed.
        /// </summary>
        private bool ReleasePage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot) {
                var entry = _pageCacheEntries.FirstOrDefault(p => p.Value?.Page == page);
                if (entry.Value != null) {
                    _pageCacheEntries.Remove(entry.Key);
                    entry.Value.Dispose();
                    return true;
                }

                return false;
            }
        }

        private bool TryGetEntry(Page page, out ThumbnailCacheEntry entry)
        {
            // The lock is re-entrant, so GetEntry can take it again on the same thread.
            lock (_pageCacheEntriesSyncRoot) {
                entry = GetEntry(page);
                return entry != null;
            }
        }

        private void GenerateThumbnail(ThumbnailBuildRequest request)
        {
            if (request.CancellationToken.IsCancellationRequested) {
                return;
            }

            var page = request.Page;
            var renderSize = request.Size;
            var factory = request.Factory;
            float pageWidth = page.Width;
            float pageHeight = page.Height;
            // Zero-size pages get no entry.
            if (pageHeight == 0 || pageWidth == 0) {
                return;
            }

            //we are trying to get the whole page into our thumbnail
            //thus we will compare which side of the page is the largest
            //and then the scale, is going to be the renderSize divided by that side

            float heightRatio = renderSize / pageWidth;
            float widthRatio = renderSize / pageHeight;
            float finalRatio = heightRatio > widthRatio ? widthRatio : heightRatio;

            if (finalRatio < CACHED_MIN_SCALE) {
                finalRatio = CACHED_MIN_SCALE;
            }

            lock (_pageCacheEntriesSyncRoot) {
                //if there is an entry
                if (TryGetEntry(page, out var entry)) {
                    //confirm that the scale and the factory are the same
                    if ((entry.Factory == factory) && Math.Abs(entry.RenderedScale - finalRatio) < 0.0003f)
                        return;
                }
            }

            // Checked again because waiting for the entries lock and validating can take time,
            // during which the request may be cancelled.
            if (request.CancellationToken.IsCancellationRequested) {
                return;
            }

            //since the entry isn't valid, we will need to create it
            float imageWidth = pageWidth * finalRatio;
            float imageHeight = pageHeight * finalRatio;
            // Ceiling keeps the whole scaled page inside the surface; 612×792 at 0.125 gives
            // 76.5×99, so a 77×99 surface.
            int intImageWidth = (int)Math.Ceiling(imageWidth);
            int intImageHeight = (int)Math.Ceiling(imageHeight);
            IRenderSurface thumbnail = factory.CreateRenderSurface(intImageWidth, intImageHeight);

            var serviceRequest = new RenderServiceRequest(page) {
                ClipRect = BBRectangleF.Empty,
                Scale = finalRatio,
                BaseScale = 1.0f, // thumbnail rendering is not affected by device scale
                DrawParams = new DrawParams {
                    DrawAnnotations = false
                },
                RenderSurface = thumbnail,
                RequestType = RenderRequestType.Thumbnail
            };
            // The merged token lets the render service stop this render when the build request is
            // cancelled.
            serviceRequest.MergeCancellationToken(request.CancellationToken);
            var renderResult = _renderService.ProcessRenderRequest(serviceRequest);

            // Only a successful render is cached; a failed or cancelled surface is disposed here.
            if (renderResult.DrawResult == DrawResult.Success) {
                lock (_pageCacheEntriesSyncRoot) {
                    // Unsubscribing before subscribing keeps a rebuild of the same page from adding
                    // another Unloaded handler.
                    if (!ReleasePage(page)) {
                        page.Unloaded -= PageOnUnloaded;
                        page.Unloaded += PageOnUnloaded;
                    }

                    _pageCacheEntries.Add(++_index, new ThumbnailCacheEntry() {
                        Page = page,
                        Factory = factory,
                        RenderedScale = finalRatio,
                        Thumbnail = thumbnail,
                    });

                    ThinCache();
                }

                // Raised after the entries lock is released, on the worker thread.
                ThumbnailBuilt?.Invoke(page, thumbnail);
            } else {
                thumbnail.Dispose();
            }
        }

        private void ThinCache()
        {
            lock (_pageCacheEntriesSyncRoot) {
                while (_pageCacheEntries.Count > MAX_THUMBNAIL_COUNT) {
                    // Evicts the smallest key each pass; with 101 entries, the one least recently
                    // touched is removed and disposed.
                    var minKey = _pageCacheEntries.Keys.Min();
                    var val = _pageCacheEntries[minKey];
                    _pageCacheEntries.Remove(minKey);
                    val?.Dispose();
                }
            }
        }

        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            Task.Run(() => {
                // Only unloads that ask for the thumbnail to be dropped release the entry; the
                // release runs on a pool thread.
                if (pUnloadThumbnail) {
                    ReleasePage(page);
                }
            });
        }

        /// <summary>
        /// Returns whatever surface is cached, without checking scale; the cache keeps ownership,
        /// and eviction can dispose it later.
        /// </summary>
        public IRenderSurface GetCachedThumbnail(Page page, IPDFGraphicsFactory factory)
        {
            lock (_pageCacheEntriesSyncRoot) {
                if (TryGetEntry(page, out var entry)) {
                    return entry.Thumbnail;
                }
            }

            return null;
        }

        /// <summary>
        /// The action runs while the entries lock is held, so the surface cannot be evicted or
        /// disposed during it; other cache work waits until it returns.
        /// </summary>
        public bool TryProcessActionWithCachedThumbnail(Page page, IPDFGraphicsFactory factory, Action<IRenderSurface> action)
        {
            lock (_pageCacheEntriesSyncRoot) {
                if (TryGetEntry(page, out var entry)) {
                    action(entry.Thumbnail);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Waits only for the worker running at call time; a worker started afterwards is not
        /// awaited.
        /// </summary>
        public void WaitForThumbnailQueueToComplete()
        {
            Task task;
            lock (_thumbnailBuildSyncRoot) {
                task = _processTask;
            }

            task?.Wait(); //should be safe with null _task
        }

        public Task Clear()
        {
            // Waits on _activeTaskSyncRoot so a build in progress finishes first; the returned
            // task completes once the entries are gone.
            return Task.Run(() => {
                lock (_activeTaskSyncRoot) {
                    ClearEntries();
                }
            });
        }

        private void ClearEntries()
        {
            lock (_pageCacheEntriesSyncRoot) {
                foreach (var entry in _pageCacheEntries) {
                    // Each entry's Unloaded handler is detached before it is disposed, so unloads
                    // of pages that are no longer cached do nothing.
                    entry.Value.Page.Unloaded -= PageOnUnloaded;
                    entry.Value.Dispose();
                }

                _pageCacheEntries.Clear();
            }
        }
    }
}
