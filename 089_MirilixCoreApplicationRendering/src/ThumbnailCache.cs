/*
 * Keeps a bounded, least-recently-used cache of page thumbnails that a background task renders.
 * RequestPagesHaveValidThumbnails replaces the pending queue with the visible pages, cancels the
 * in-flight request if it no longer fits, and starts a worker task if none is running. The worker
 * dequeues requests one at a time, renders each through the RenderService, stores the surface
 * under a fresh, increasing key and raises ThumbnailBuilt. Each lookup moves an entry to a new
 * highest key, so trimming by lowest key evicts the least recently used entry. Entries are removed
 * and their surfaces disposed when a page rotates or unloads, when its document's optional content
 * changes, or on Clear. Three locks guard the queue state, the dictionary and thumbnail
 * generation; generation and Clear take the generation lock before the dictionary lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering
{
    public class ThumbnailCache
    {
        public delegate void ThumbnailBuiltDelegate(Page page, IRenderSurface thumbnail);
 
        /// <summary>
        /// Raised on the worker thread after the cache lock is released but while generation is
        /// still serialized; the surface passed in stays owned by the cache, and eviction or Clear
        /// may dispose it later.
        /// </summary>
        public event ThumbnailBuiltDelegate ThumbnailBuilt;

        /// <summary>
        /// Holds one cached thumbnail with the factory and scale it was rendered with; those two
        /// values decide whether a later request can reuse it, and Dispose releases only the
        /// surface.
        /// </summary>
        private class PageCacheEntry
        {
            public Page Page;
            public IPDFGraphicsFactory Factory;
            public float RenderedScale;
            public IRenderSurface Thumbnail;

            public void Dispose()
            {
                Thumbnail.Dispose();
            }
        }

        /// <summary>
        /// Each request has its own cancellation source, so the in-flight request can be cancelled
        /// without touching the ones still queued.
        /// </summary>
        private class ThumbnailBuildRequest
        {
            public Page Page;
            public int Size;
            public IPDFGraphicsFactory Factory;

            private CancellationTokenSource _cancellationTokenSource;

            public ThumbnailBuildRequest(Page page, int renderSize, IPDFGraphicsFactory factory)
            {
                Page = page;
                Size = renderSize;
                Factory = factory;
                _cancellationTokenSource = new CancellationTokenSource();
            }

            public CancellationToken CancellationToken { get { return _cancellationTokenSource.Token; } }

            public void Cancel()
            {
                _cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// For the thumbnail view we pre-render a cache of thumbnails. The key records how recently an entry
        /// was used; the entries with the lowest keys are removed first.
        /// </summary>
        private Dictionary<ulong, PageCacheEntry> _pageCacheEntries = new Dictionary<ulong, PageCacheEntry>();
        private RenderService _renderService;

        /// <summary>
        /// This object is held while modifing or querying the state of the cache.
        /// </summary>
        private object _pageCacheEntriesSyncRoot = new object();

        /// <summary>
        /// This is the max number of thumbnails we should keep in memory. When the cache grows beyond this number
        /// the least recently used thumbnails are removed.
        /// </summary>
        private const int MAX_THUMBNAIL_COUNT = 100;

        /// <summary>
        /// Incremented each time an entry is added or used, and used as that entry's key so the least recently
        /// used entry has the lowest key.
        /// </summary>
        private ulong _index;

        /// <summary>
        /// The queue of thumbnail build requests. This queue is processed by the background process task.
        /// </summary>
        private Queue<ThumbnailBuildRequest> _thumbnailBuildRequestQueue = new Queue<ThumbnailBuildRequest>();

        /// <summary>
        /// This value stores the minimum allowed scale we'll render a thumbnail at.
        /// </summary>
        private const float CACHED_MIN_SCALE = 0.125f;

        /// <summary>
        /// This object is held while modifying the build request queue, the active request and the process task.
        /// </summary>
        private object _thumbnailBuildSyncRoot = new object();

        /// <summary>
        /// Held while a thumbnail is being generated and while the cache is being cleared, so that clearing
        /// does not happen in the middle of a thumbnail build.
        /// </summary>
        private object _activeTaskSyncRoot = new object();

        /// <summary>
        /// The task associated with processing the thumbnail build queue. It is reset to null once the queue
        /// is empty.
        /// </summary>
        private Task _processTask;

        /// <summary>
        /// This object is used to keep track of the active request. Useful for request cancalation.
        /// </summary>
        private ThumbnailBuildRequest _activeRequest;

        private Documents _documents;

        /// <summary>
        /// Documents is optional; without it, rotation and optional-content changes do not
        /// invalidate thumbnails, and only page unload, eviction and Clear remove entries.
        /// </summary>
        public ThumbnailCache(RenderService renderService, Documents documents = null)
        {
            _renderService = renderService;
            _documents = documents;
            if (documents != null)
            {
                documents.OnOptionalContentChanged += DocumentsOnOnOptionalContentChanged;
                documents.OnPageRotate += DocumentsOnOnPageRotate;
            }
        }

        /// <summary>
        /// Rotation makes the stored image stale, so the entry is removed and its surface disposed;
        /// the next build request renders it again.
        /// </summary>
        private void DocumentsOnOnPageRotate(Page page)
        {
            ReleasePage(page);
        }

        private void DocumentsOnOnOptionalContentChanged(Document document, OCChangedModeEnum pChangeMode)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                // Keys are copied into a list first because removing from the dictionary while
                // enumerating it would throw.
                List<ulong> keysToBeDel = _pageCacheEntries.Where(entry => entry.Value.Page.Document == document).Select(entry => entry.Key).ToList();
                foreach (var key in keysToBeDel)
                {
                    var entry = _pageCacheEntries[key];
                    _pageCacheEntries.Remove(key);
                    if (entry == null)
                    {
                        continue;
                    }
                    entry.Dispose();
                }
            }
        }

        public void RequestPagesHaveValidThumbnails(List<Page> visiblePages, int renderSize, IPDFGraphicsFactory factory)
        {
            lock (_thumbnailBuildSyncRoot)
            {
                if (_activeRequest != null)
                {
                    // The in-flight build keeps running only if it has the same factory and size
                    // and its page is still visible. A kept build may also have a queued copy, but
                    // GenerateThumbnail finds the finished entry and returns without rendering
                    // again.
                    if (_activeRequest.Factory != factory || _activeRequest.Size != renderSize || !visiblePages.Contains(_activeRequest.Page))
                    {
                        _activeRequest.Cancel();
                    }
                }
                // The queue is replaced, not appended to, so pages that scrolled out of view since
                // the last call are never rendered.
                _thumbnailBuildRequestQueue.Clear();
                foreach (var page in visiblePages)
                {
                    _thumbnailBuildRequestQueue.Enqueue(new ThumbnailBuildRequest(page, renderSize, factory));
                }
                // A running worker picks up the new queue on its next GetNextRequest. A new task
                // starts only after the worker has seen an empty queue and cleared _processTask
                // under this same lock, so at most one worker processes requests.
                if (_processTask == null)
                {
                    _processTask = Task.Run(() => ProcessThumbnailBuildQueue()); 
                }
            }
        }

        /// <summary>
        /// Returns false while a build is active or queued, so true means the worker is idle and
        /// every visible page with a nonzero size has an entry made with this factory at the scale
        /// renderSize implies. Pages with zero width or height are skipped. Each check also marks
        /// the entry as recently used.
        /// </summary>
        public bool PagesHaveValidThumbnails(List<Page> visiblePages, int renderSize, IPDFGraphicsFactory factory)
        {
            lock (_thumbnailBuildSyncRoot)
            {
                if (_activeRequest != null)
                {
                    return false;
                }
                if (_thumbnailBuildRequestQueue.Any())
                {
                    return false;
                }
                foreach (var page in visiblePages)
                {
                    float width = page.Width;
                    float height = page.Height;
                    if (0 != height && 0 != width)
                    {
                        float widthScale = renderSize / width;
                        float heightScale = renderSize / height;
                        // The smaller scale fits the whole page inside a renderSize square. For
                        // example, a 600x800 page at renderSize 200 gives 0.333 and 0.25, so 0.25
                        // is chosen (150x200).
                        float scale = widthScale > heightScale ? heightScale : widthScale;
                        // The floor can make a large page exceed renderSize: 4000x4000 at 200
                        // gives 0.05, which is raised to 0.125 and produces a 500x500 surface.
                        if (scale < CACHED_MIN_SCALE)
                        {
                            scale = CACHED_MIN_SCALE;
                        }

                        lock (_pageCacheEntriesSyncRoot)
                        {
                            PageCacheEntry entry;
                            // Scales match within a 0.0003 tolerance. This test must stay in step
                            // with the matching test in GenerateThumbnail, or this method would
                            // report as missing thumbnails that the worker treats as current.
                            if (!TryGetEntry(page, out entry) || entry.Factory != factory || Math.Abs(entry.RenderedScale - scale) >= 0.0003f)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cancels the in-flight build and empties the queue. The running worker then ends after
        /// its current request, because GetNextRequest finds nothing.
        /// </summary>
        public void StopThumbnailLoad()
        {
            lock (_thumbnailBuildSyncRoot)
            {
                if (_activeRequest != null)
                {
                    _activeRequest.Cancel();
                }
                _thumbnailBuildRequestQueue.Clear();
            }
        }

        /// <summary>
        /// Runs on a thread-pool task until GetNextRequest returns null. An exception from one
        /// request is reported silently and the loop moves on, so one failing page does not stop
        /// the worker.
        /// </summary>
        private void ProcessThumbnailBuildQueue()
        {
            for (var nextRequest = GetNextRequest(); nextRequest != null; nextRequest = GetNextRequest())
            {
                // _activeTaskSyncRoot prevents modification to PageCacheEntries while making thumbnails
                try
                {
                    lock (_activeTaskSyncRoot)
                    {
                        GenerateThumbnail(nextRequest);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.ErrSilent(e);
                }
                // Clearing the active request after each build lets PagesHaveValidThumbnails
                // report true once the queue drains.
                lock (_thumbnailBuildSyncRoot)
                {
                    _activeRequest = null;
                }
            }    
        }

        /// <summary>
        /// Dequeuing and clearing _processTask share a lock with RequestPagesHaveValidThumbnails,
        /// so a concurrently enqueued request is either taken here or starts a new task.
        /// </summary>
        private ThumbnailBuildRequest GetNextRequest()
        {
            lock (_thumbnailBuildSyncRoot)
            {
                if (_thumbnailBuildRequestQueue.Count == 0)
                {
                    _processTask = null;
                    return null;
                }
                _activeRequest = _thumbnailBuildRequestQueue.Dequeue();
                return _activeRequest;
            }
        }

        /// <summary>
        /// On a hit, the entry is re-inserted under the next counter value and so becomes the most
        /// recently used. For example, with keys 3, 7 and 9, a hit on key 3 moves it to 10, and key
        /// 7 becomes the next to evict.
        /// </summary>
        private PageCacheEntry GetEntry(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                // When nothing matches, FirstOrDefault on the dictionary yields a default pair
                // with a null Value, which the check below relies on.
                var kvp = _pageCacheEntries.FirstOrDefault(p => p.Value?.Page == page);
                if (kvp.Value != null)
                {
                    _pageCacheEntries.Remove(kvp.Key);
                    _pageCacheEntries.Add(++_index, kvp.Value);
                    return kvp.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns whether an entry existed. The page's Unloaded subscription is left attached.
        /// </summary>
        private bool ReleasePage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                var kvp = _pageCacheEntries.FirstOrDefault(p => p.Value?.Page == page);
                if (kvp.Value != null)
                {
                    _pageCacheEntries.Remove(kvp.Key);
                    kvp.Value.Dispose();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Monitor locks are reentrant, so callers that already hold this lock do not deadlock
        /// here.
        /// </summary>
        private bool TryGetEntry(Page page, out PageCacheEntry entry)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                entry = GetEntry(page);
                return entry != null;
            }
        }

        /// <summary>
        /// Called only from the worker while _activeTaskSyncRoot is held.
        /// </summary>
        private void GenerateThumbnail(ThumbnailBuildRequest request)
        {
            // Cancellation is checked here and again after the cache check, so a request cancelled
            // while waiting costs no render.
            if (request.CancellationToken.IsCancellationRequested)
            {
                return;
            }
            var page = request.Page;
            int renderSize = request.Size;
            var factory = request.Factory;

            float pageWidth = page.Width;
            float pageHeight = page.Height;
            if (0 == pageHeight || 0 == pageWidth)
            {
                return;
            }
            float widthScale = renderSize / pageWidth;
            float heightScale = renderSize / pageHeight;
            float scale = widthScale > heightScale ? heightScale : widthScale;
            if (scale < CACHED_MIN_SCALE)
            {
                scale = CACHED_MIN_SCALE;
            }

            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry entry;
                // A matching entry means an earlier build already made this thumbnail, for example
                // an in-flight build kept when the queue was rebuilt.
                if (TryGetEntry(page, out entry) && entry.Factory == factory && Math.Abs(entry.RenderedScale - scale) < 0.0003f)
                {
                    return;
                }
            }
            if (request.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            var floatRenderWidth = pageWidth * scale;
            var floatRenderHeight = pageHeight * scale;

            // Rounding up keeps the surface at least as large as the scaled page: 610x800 at
            // renderSize 200 gives scale 0.25 and 152.5x200, so the surface is 153x200.
            var renderWidth = (int)Math.Ceiling(floatRenderWidth);
            var renderHeight = (int)Math.Ceiling(floatRenderHeight);

            var thumbnail = factory.CreateRenderSurface(renderWidth, renderHeight);

            var renderRequest = new RenderServiceRequest()
                                {
                                    ClipRect = BBRectangleF.Empty,
                                    Scale = scale,
                                    BaseScale = 1F,
                                    DrawParams =
                                        new DrawParams() {DrawAnnotations = false},
                                    RenderSurface = thumbnail,
                                    Page = page,
                                    RequestType = RenderRequestType.Thumbnail
                                };

            renderRequest.MergeCancellationToken(request.CancellationToken);
            // Any result other than Success disposes the new surface and leaves the cache
            // unchanged.
            if (_renderService.ProcessRenderRequest(renderRequest) == DrawResult.Success)
            {
                lock (_pageCacheEntriesSyncRoot)
                {
                    // ReleasePage disposes any older surface for this page. If there was none, the
                    // handler is removed before it is added, so it is attached only once even when
                    // ThinCache evicted the page without detaching it.
                    if (!ReleasePage(page))
                    {                        
                        page.Unloaded -= PageOnUnloaded;
                        page.Unloaded += PageOnUnloaded;
                    }
                    _pageCacheEntries.Add(++_index, new PageCacheEntry()
                    {
                        Page = page,
                        Factory = factory,
                        RenderedScale = scale,
                        Thumbnail = thumbnail
                    });
                    // Trimming happens in the same locked block as the insert, so once the lock is
                    // released the count is back within MAX_THUMBNAIL_COUNT.
                    ThinCache();
                }

                if (ThumbnailBuilt != null)
                {
                    ThumbnailBuilt(page, thumbnail);
                }
            }
            else
            {
                thumbnail.Dispose();
            }
        }

        private void ThinCache()
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                while (_pageCacheEntries.Count > MAX_THUMBNAIL_COUNT)
                {
                    // The lowest key is the entry least recently added or looked up. Keys.Min
                    // scans every key, so each eviction takes time linear in the cache size.
                    var minKey = _pageCacheEntries.Keys.Min();
                    var removeEntry = _pageCacheEntries[minKey];
                    _pageCacheEntries.Remove(minKey);
                    if (removeEntry == null)
                    {
                        continue;
                    }
                    removeEntry.Dispose();
                }
            }
        }

        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            // Only unloads that also discard the thumbnail remove the entry; other unloads keep it
            // cached.
            if (!pUnloadThumbnail)
            {
                return;
            }
            ReleasePage(page);
        }

        /// <summary>
        /// Matches on page alone, so a surface rendered with any factory is returned, and the
        /// lookup marks it recently used. The cache still owns the surface and may dispose it after
        /// this returns.
        /// </summary>
        public IRenderSurface GetCachedThumbnail(Page page, IPDFGraphicsFactory factory)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry entry;
                if (TryGetEntry(page, out entry))
                {
                    return entry.Thumbnail;
                }
                return null;
            }
        }

        /// <summary>
        /// Runs the action on the cached thumbnail of the page while the cache lock is held.
        /// </summary>
        /// <returns>True if a cached thumbnail was found and the action was run.</returns>
        public bool TryProcessActionWithCachedThumbnail(Page page, IPDFGraphicsFactory factory, Action<IRenderSurface> action)
        {
            // Holding the lock while the action runs keeps eviction, release and Clear from
            // disposing the surface during use. The worker's insert also waits on this lock until
            // the action finishes.
            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry entry;
                if (TryGetEntry(page, out entry))
                {
                    action(entry.Thumbnail);
                    return true;
                }
                return false;
            }
        }

        public void WaitForThumbnailQueueToComplete()
        {
            Task localTask = null;
            lock (_pageCacheEntriesSyncRoot)
            {
                // Only the task reference is read under the lock. The wait happens outside it, so
                // the worker can still take the locks it needs to finish. Requests queued after
                // this point start a task that is not waited for.
                localTask = _processTask;
            }
            if (localTask != null)
            {
                localTask.Wait();
            }
        }

        /// <summary>
        /// Takes _activeTaskSyncRoot first, so it waits for any thumbnail being generated and never
        /// clears mid-build. Queued requests are left in place and rebuild entries afterwards.
        /// Unloaded handlers are detached so cleared pages stop calling back into the cache.
        /// </summary>
        public Task Clear()
        {
            return Task.Run(() =>
            {
                lock (_activeTaskSyncRoot)
                {
                    lock (_pageCacheEntriesSyncRoot)
                    {
                        foreach (var entry in _pageCacheEntries)
                        {
                            entry.Value.Page.Unloaded -= PageOnUnloaded;
                            entry.Value.Dispose();
                        }
                        _pageCacheEntries.Clear();
                    }
                }
            });
        }
    }
}
