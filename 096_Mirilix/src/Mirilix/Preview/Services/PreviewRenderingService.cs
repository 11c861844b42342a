/*
 * Renders preview page bitmaps on a background task and delivers them through a synchronization
 * context. ProcessRequests first drops queued work for pages absent from the new request list,
 * then answers each request from the cache when a cached result covers it, and otherwise queues it
 * under its page context ID. RenderBackground drains that queue, skips items a cache entry already
 * covers, expands the bounds, renders with a watchdog armed, then caches the result and posts it.
 * The cache, the queue, the current result and the task handle are shared between the caller and
 * the background thread, and every access to them takes _syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;

namespace Mirilix.Preview.Services
{
    /// <summary>
    /// Used to render the PDF bitmaps in a background thread so UI updates do not cause the UI to block
    /// </summary>
    public class PreviewRenderingService
    {
        /// <summary>
        /// Pairs the caller's callback with its request so the finished render goes back to whoever
        /// asked for it.
        /// </summary>
        private struct QueuedRenderItem
        {
            public RenderResponse RenderResponse;
            public PreviewRenderResult RenderResult;
        }

        /// <summary>
        /// A delegate representing the response to an request
        /// </summary>
        /// <param name="pResult">The result of the render</param>
        public delegate void RenderResponse(PreviewRenderResult pResult);

        /// <summary>
        /// Used whenever PagesCacheLimit has not been set to a positive value.
        /// </summary>
        private const int DEFAULT_PAGES_CACHE_LIMIT = 10;
        /// <summary>
        /// Allows for caching pages that had an overage of the viewport allowed
        /// This allows the viewer to have the page pre-rendered in case user navigates around.
        /// </summary>
        private const float PAGES_OVERAGE_ALLOWED = 0.2f;
        /// <summary>
        /// Milliseconds, used as both the due time and the period of the watchdog while a page
        /// renders.
        /// </summary>
        private const int WATCHDOG_TIME = 2000;

        /// <summary>
        /// One result per page context ID; a newer render for the same page replaces the older
        /// entry.
        /// </summary>
        private readonly Dictionary<string, PreviewRenderResult> _pageCacheDict;
        /// <summary>
        /// Keyed by page context ID, so queuing a page again replaces its pending request instead
        /// of adding a second one.
        /// </summary>
        private readonly Dictionary<string, QueuedRenderItem> _pageQueueDict;
        private readonly SynchronizationContext _synchronizationContext;
        private Mirilix.Core.Application.Rendering.RenderServices.RenderService _renderService = new Mirilix.Core.Application.Rendering.RenderServices.RenderService();
        
        /// <summary>
        /// Set to null by the loop when it finds the queue empty; AddToRenderingQueue starts a new
        /// task when this is null or completed.
        /// </summary>
        private Task _backgroundRenderTask;
        /// <summary>
        /// The item being rendered right now, read by CheckCache, CleanQueue and WatchDogCheck to
        /// cancel it or avoid queuing a duplicate.
        /// </summary>
        private PreviewRenderResult _currentRenderResult;
        private Timer _watchDogTimer;
        private object _syncRoot;
        private int _pagesCacheLimit;
        public int PagesCacheLimit
        {
            get
            {
                // A value of zero or below falls back to the default, so setting 0 or -5 gives a
                // limit of 10.
                if(_pagesCacheLimit <= 0)
                {
                    return DEFAULT_PAGES_CACHE_LIMIT;
                }
                return _pagesCacheLimit;
            }
            set
            {
                _pagesCacheLimit = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PreviewRenderingService class
        /// </summary>
        /// <param name="pSynchronizationContext">The context render responses are delivered on.</param>
        public PreviewRenderingService(SynchronizationContext pSynchronizationContext)
        {
            _synchronizationContext = pSynchronizationContext;
            _syncRoot = new object();
            _pageCacheDict = new Dictionary<string, PreviewRenderResult>();
            _pageQueueDict = new Dictionary<string, QueuedRenderItem>();
            _currentRenderResult = null;
            // The loop starts at once; with an empty queue it makes one pass and clears the task
            // handle.
            _backgroundRenderTask = Task.Factory.StartNew(RenderBackground);
            // Infinite due time and period keep the timer from firing until a render arms it with
            // Change.
            _watchDogTimer = new Timer(WatchDogCheck, null, Timeout.Infinite, Timeout.Infinite);
        }

        ~PreviewRenderingService()
        {
            lock(_syncRoot)
            {
                _pageCacheDict.Clear();
                _pageQueueDict.Clear();
                _backgroundRenderTask = null;
                _currentRenderResult = null;
                _watchDogTimer.Dispose();
            }
        }

        /// <summary>
        /// Returns null for a missing context or empty bounds; null entries in a request list are
        /// skipped by CleanQueue and treated as handled by CheckCache.
        /// </summary>
        public PreviewRenderResult BuildRequest(PreviewPageContext pPageContext, BBRectangleF pRenderBounds, float pScale, int pRotation, int pDPI)
        {
            if( pPageContext != null && pRenderBounds.IsEmpty == false)
            {
                return new PreviewRenderResult(pPageContext, pRenderBounds, pScale, pRotation, pDPI);
            }
            return null;
        }

        /// <summary>
        /// A null callback makes this do nothing at all, not even the queue clean-up. Cleaning runs
        /// first so stale pages are gone before new work is queued.
        /// </summary>
        public void ProcessRequests(RenderResponse pRenderResponse, List<PreviewRenderResult> pRenderRequests)
        {
            if (pRenderResponse != null)
            {
                CleanQueue(pRenderRequests);
                foreach (PreviewRenderResult renderResult in pRenderRequests)
                {
                    if (CheckCache(pRenderResponse, renderResult) == false)
                    {
                        AddToRenderingQueue(pRenderResponse, renderResult);
                    }
                }
            }
        }

        /// <summary>
        /// Treats the list as the full set of wanted pages: queued pages not in it are removed, and
        /// the render in progress is cancelled when its page is not in it.
        /// </summary>
        private void CleanQueue(List<PreviewRenderResult> pRenderRequests)
        {
            HashSet<string> requestIds = new HashSet<string>();
            foreach(PreviewRenderResult request in pRenderRequests)
            {
                if(request != null)
                {
                    requestIds.Add(request.PageContext.ContextID);
                }
            }
            lock(_syncRoot)
            {
                List<string> renderKeysToRemove = new List<string>(_pageQueueDict.Keys);
                foreach (string pageContextKey in renderKeysToRemove)
                {
                    if (requestIds.Contains(pageContextKey) == false)
                    {
                        _pageQueueDict.Remove(pageContextKey);
                    }
                }
                // Cancel only signals the token; the background loop carries on with the next
                // queued item.
                if(_currentRenderResult != null && requestIds.Contains(_currentRenderResult.Key) == false)
                {
                    _currentRenderResult.Cancel();
                }
            }
        }

        private void AddToRenderingQueue(RenderResponse pRenderResponse, PreviewRenderResult pRenderingResult)
        {
            lock (_syncRoot)
            {
                // The request holds its context weakly, so a collected context means the request
                // is dropped without a response.
                PreviewPageContext pageContext = pRenderingResult.PageContext;
                if(pageContext == null)
                {
                    return;
                }
                _pageQueueDict[pageContext.ContextID] = new QueuedRenderItem { RenderResponse = pRenderResponse, RenderResult = pRenderingResult };
                // Checked under the same lock the loop uses when it clears the task handle, so an
                // item added here is either seen by the running loop or gets a new task.
                if (_backgroundRenderTask == null || _backgroundRenderTask.IsCompleted)
                {
                    _backgroundRenderTask = Task.Factory.StartNew(RenderBackground);
                }
            }
        }

        /// <summary>
        /// Refreshes LastAccessed so delivered results count as recent for eviction. Send blocks
        /// the calling thread until the callback has run on the context; Post returns at once.
        /// </summary>
        private void PostRenderResponce(RenderResponse pRenderResponse, PreviewRenderResult pRenderResult, bool pSend)
        {
            if (pRenderResponse != null && pRenderResult != null)
            {
                pRenderResult.UpdateLastAccessed();
                if (pSend)
                {
                    _synchronizationContext.Send((object o) => { pRenderResponse?.Invoke(pRenderResult); }, null);
                }
                else
                {
                    _synchronizationContext.Post((object o) => { pRenderResponse?.Invoke(pRenderResult); }, null);
                }
            }
        }

        /// <summary>
        /// Renders the background.
        /// </summary>
        private void RenderBackground()
        {
            // Each pass works from a snapshot of the queue, and another pass runs if items arrived
            // meanwhile.
            bool shouldContinue = true;
            while (shouldContinue)
            {
                shouldContinue = false;
                List<string> keyValues = null;
                lock (_syncRoot)
                {
                    // Copying the keys lets the lock be released while pages render.
                    keyValues = new List<string>(_pageQueueDict.Keys);
                }
                foreach (string keyValue in keyValues)
                {
                    PreviewRenderingService.RenderResponse renderResponse;
                    QueuedRenderItem queuedRenderItem;
                    lock (_syncRoot)
                    {
                        // The entry may have been removed by CleanQueue, ClearCache or replaced
                        // since the snapshot; a missing key is skipped.
                        if (_pageQueueDict.TryGetValue(keyValue, out queuedRenderItem))
                        {
                            _pageQueueDict.Remove(keyValue);
                            _currentRenderResult = queuedRenderItem.RenderResult;
                            renderResponse = queuedRenderItem.RenderResponse;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Now that we have pulled the rendering from the queue make sure we were not beaten by an equal 
                    // scale for the same page context.

                    lock (_syncRoot)
                    {
                        PreviewRenderResult cachedResult;
                        if (_pageCacheDict.TryGetValue(keyValue, out cachedResult))
                        {
                            // A cached result whose context was collected is discarded and the
                            // page is rendered anyway.
                            if (cachedResult.PageContext == null)
                            {
                                _pageCacheDict.Remove(keyValue);
                            }
                            else if (cachedResult.ContainsBoundsAtScale(_currentRenderResult) == true)
                            {
                                continue;
                            }
                        }
                    }
                    PreviewPageContext pageContext = _currentRenderResult.PageContext;
                    if (pageContext != null)
                    {
                        if (_currentRenderResult.Bounds.IsEmpty == false)
                        {
                            // Each side grows by 20% of the size and is clamped to the page; for
                            // example a 500-pixel-wide view becomes 700 wide, which is still under
                            // 1000 and so is widened to 1000 or the full page width if smaller.
                            _currentRenderResult.ExpandBounds(PAGES_OVERAGE_ALLOWED);
                            // From here the watchdog fires after two seconds and then every two
                            // seconds until the render returns.
                            _watchDogTimer.Change(WATCHDOG_TIME, WATCHDOG_TIME);
                            bool success = pageContext?.RenderPage(_currentRenderResult, _renderService) ?? false;
                            _watchDogTimer.Change(Timeout.Infinite, Timeout.Infinite);
                            // A failed render is neither cached nor reported to the callback.
                            if (success)
                            {
                                AddToCache(keyValue, _currentRenderResult);
                                PostRenderResponce(renderResponse, _currentRenderResult, false);
                            }
                        }
                    }
                }
                lock(_syncRoot)
                {
                    _currentRenderResult = null;
                    // Items queued during this pass trigger another pass; otherwise the task
                    // handle is cleared under the lock so the next queued item starts a fresh
                    // task.
                    if(_pageQueueDict.Keys.Count > 0)
                    {
                        shouldContinue = true;
                        continue;
                    }
                    _backgroundRenderTask = null;
                }
            }
        }

        /// <summary>
        /// Cancels the render in progress only when a newer request for the same page is already
        /// waiting, so a slow render gives way to the newer one.
        /// </summary>
        private void WatchDogCheck(object renderResult)
        {
            lock(_syncRoot)
            {
                if (_currentRenderResult != null && _pageQueueDict.ContainsKey(_currentRenderResult.Key) == true)
                {
                    _currentRenderResult.Cancel();
                }
            }
        }

        private void AddToCache(string pKey, PreviewRenderResult pRenderResult)
        {
            lock(_syncRoot)
            {
                pRenderResult.UpdateLastAccessed();
                _pageCacheDict[pKey] = pRenderResult;
                // Eviction first drops entries whose context was collected; if the count is still
                // over the limit, the rest are sorted oldest access first and removed until it
                // fits. For example 12 live entries with limit 10 removes the two least recently
                // accessed.
                if (_pageCacheDict.Count > PagesCacheLimit)
                {
                    List<string> cacheKeys = new List<string>(_pageCacheDict.Keys);
                    List<PreviewRenderResult> sortedPages = new List<PreviewRenderResult>();
                    foreach (string key in cacheKeys)
                    {
                        PreviewRenderResult renderResult = _pageCacheDict[key];
                        if (renderResult.PageContext == null)
                        {
                            _pageCacheDict.Remove(key);
                            continue;
                        }
                        else
                        {
                            sortedPages.Add(renderResult);
                        }
                    }
                    if (sortedPages.Count > PagesCacheLimit)
                    {
                        sortedPages.Sort((PreviewRenderResult x, PreviewRenderResult y) => { return x.LastAccessed.CompareTo(y.LastAccessed); });
                        int lastMostRecentIndex = 0;
                        while (_pageCacheDict.Count > PagesCacheLimit && lastMostRecentIndex < sortedPages.Count)
                        {
                            // Release is called on each evicted page's context, if it still
                            // exists.
                            sortedPages[lastMostRecentIndex].PageContext?.Release();
                            _pageCacheDict.Remove(sortedPages[lastMostRecentIndex++].Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no render is needed: null or collected context, the in-progress render
        /// already covers the request, or a cached result covers it. A cached result that only
        /// overlaps is sent as an interim image and false is returned so a proper render is queued.
        /// </summary>
        private bool CheckCache(RenderResponse pRenderResponse, PreviewRenderResult pResult)
        {
            PreviewPageContext context = pResult?.PageContext;
            if(context == null)
            {
                return true;
            }
            PreviewRenderResult cachedResult = null;
            lock(_syncRoot)
            {
                if (_pageCacheDict.TryGetValue(context.ContextID, out cachedResult) == true)
                {
                    if (cachedResult?.PageContext == null)
                    {
                        // PreviewPageContext got released or Recycled 
                        _pageCacheDict.Remove(context.ContextID);
                        cachedResult = null;
                    }
                }
                if(_currentRenderResult != null)
                {
                    // Returns true without sending anything, so the caller gets no response here;
                    // only the in-progress render's own callback is invoked when it finishes.
                    if(_currentRenderResult.ContainsBoundsAtScale(pResult) == true)
                    {
                        return true;
                    }
                }
            }
            if (cachedResult != null)
            {
                if (cachedResult.ContainsBoundsAtScale(pResult) == true)
                {
                    // Sent synchronously from the caller's thread, so the callback has run before
                    // the request loop moves on.
                    PostRenderResponce(pRenderResponse, cachedResult, true);
                    return true;
                }
                else if(cachedResult.InterectsWithBounds(pResult) == true)
                {
                    PostRenderResponce(pRenderResponse, cachedResult, true);
                    return false;
                }
            }
            return false; 
        }

        /// <summary>
        /// Cancels the current render and empties both dictionaries; Release is not called on the
        /// contexts of the removed cache entries.
        /// </summary>
        public void ClearCache()
        {
            lock(_syncRoot)
            {
                _currentRenderResult?.Cancel();
                _pageCacheDict.Clear();
                _pageQueueDict.Clear();
            }
        }

    }
}
