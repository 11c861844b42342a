/*
 * Keeps track of which document pages are loaded, using document events, and unloads them again on
 * a timer or under memory pressure. Load and draw events create or refresh a PageManagerItem
 * holding a loaded flag and a last-use timestamp. A timer runs CollectPages, which unloads
 * timed-out pages and then, while paged memory is above the limit, the least recently used
 * unprotected pages. Pages are protected by document views, search results or the text page.
 * Switching the active page starts a background prefetch of nearby pages, and a document close
 * drops that document's pages from every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DradeZa;
using DradeZa.Fonts.TextData;
using DradeZa.Util;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Common;
using Mirilix.Windows.View;
using Redline;

using ARenderEngine = DradeZa.APreferences.RenderingEngine2D; //To distinguish from RenderEngine used in native code

namespace Mirilix.Windows.Support.PageMan
{
    public class PageManager
    {
        #region Constants
        /// <summary>
        /// Normal collector interval in milliseconds. CollectPagesNow restores it after each run.
        /// </summary>
        private const int PAGE_COLLECTOR_TIME = 60000;
        /// <summary>
        /// Used only after a document closes, so the next collection comes about two seconds later.
        /// </summary>
        private const int PAGE_COLLECTOR_TIME_FAST = 2000;
        /// <summary>
        /// The memory pass stops unloading once the count of kept loaded pages falls to this value.
        /// </summary>
        private const int MIN_PAGE_CACHE = 3;
        /// <summary>
        /// 2 GiB in bytes, compared with the process's PagedMemorySize64.
        /// </summary>
        private const long MAX_PAGED_MEMORY = 2147483648;

        /// <summary>
        /// Prefetch loops i from 1 while below this value, so it requests 3 pages on each side.
        /// RemovePrefetched uses the full ±4 window.
        /// </summary>
        private const int PREFETCH_DISTANCE = 4;
        #endregion

        #region Fields / Properties
        /// <summary>
        /// Guards _pageManDict, the protected page lists and, in most places, _prefetched. Monitor
        /// locks are reentrant, so ClosePages can lock again inside Documents_OnDocClose.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Elapsed fires on a thread-pool thread. Handlers call Stop and Start around their
        /// updates, which restarts the full interval each time.
        /// </summary>
        private readonly System.Timers.Timer _pageCollector = null;

        private readonly Dictionary<DocumentView, List<Page>> _protectedPagesDictionary = null;
        /// <summary>
        /// Holds the very list passed to DoSearchResultsUpdated, not a copy.
        /// </summary>
        private List<Page> _protectedSearchResults = null;
        private Page _protectedTextPage = null;

        /// <summary>
        /// One entry per page seen drawn or loaded outside a prefetch. Entries are removed only
        /// when their document closes.
        /// </summary>
        private readonly Dictionary<Page, PageManagerItem> _pageManDict = null;

        private CancellationTokenSource _prefetchCancel = new CancellationTokenSource();
        /// <summary>
        /// Pages requested by Prefetch. ProcessOnPageLoaded ignores them, and they enter
        /// _pageManDict only once drawn.
        /// </summary>
        private readonly HashSet<Page> _prefetched = new HashSet<Page>();

        private bool _isQuitting = false;
        /// <summary>
        /// Counts CollectPages runs for the debug output.
        /// </summary>
        private int m_iHitCount;
        #endregion

        #region Initialization

        public PageManager()
        {
            _isQuitting = false;

            _protectedPagesDictionary = new Dictionary<DocumentView, List<Page>>();
            _protectedSearchResults = new List<Page>();
            _protectedTextPage = null;

            _pageManDict = new Dictionary<Page, PageManagerItem>();

            // Set up the page collector
            _pageCollector = new System.Timers.Timer(PAGE_COLLECTOR_TIME);
            // The timer starts only once some handler or collection calls Start.
            _pageCollector.Enabled = false;

            _pageCollector.Elapsed += m_oPageCollector_Elapsed;

            //  React to RenderingEngine preference changes
            PDF.APreferences.Keg.OnPreferencesUpdated += PreferenceKeg_OnPreferencesUpdated;
            // Undefined makes the first preference update record the engine without unloading
            // anything.
            _cachedRenderingEngine = ARenderEngine.Undefined;

            // Catch DocClose
            Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;
            Redline.Core.Documents.OnDocClose += Documents_OnDocClose;
            Redline.Core.Documents.OnDocUnactivatedClose += Documents_OnDocUnactivatedClose;

            // Catch Page Loading and Unloaded
            Redline.Core.Documents.OnPageLoading += Documents_OnPageLoading;
            Redline.Core.Documents.OnPageUnloaded += Documents_OnPageUnloaded;

            Redline.Core.Documents.OnPageDraw += Documents_OnPageDraw;

            // Catch TextData Loaded etc
            Redline.Core.Documents.OnPageTextDataLoaded += Documents_OnPageTextDataLoaded;
            Redline.Core.Documents.OnPageTextDataUnloaded += Documents_OnPageTextDataUnloaded;
            Redline.Core.Documents.OnPageTextProtect += Documents_OnPageTextProtect;

            // Catch Context Page Switch
            Redline.Core.OnDocumentContextPageSwitch += OnContextPageSwitch;
        }

        #endregion

        #region Rendering Engine Preference Change
        private ARenderEngine _cachedRenderingEngine;

        /// <summary>
        /// The first call records the engine. A later change of engine unloads every page and
        /// refreshes all views, so pages are drawn again with the new engine.
        /// </summary>
        void PreferenceKeg_OnPreferencesUpdated()  //In preferences shared between Editor and Redline (e.g. Rendering Engine)
        {
            if (_cachedRenderingEngine == ARenderEngine.Undefined)
            {
                _cachedRenderingEngine = PDF.APreferences.Keg.RenderEngine;
                return;
            }

            if (_cachedRenderingEngine != PDF.APreferences.Keg.RenderEngine)
            {
                _cachedRenderingEngine = PDF.APreferences.Keg.RenderEngine;
                UnloadAll();

                Redline.Core.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.Legacy);
            }
        }
        #endregion

        #region Handlers for page collecting

        // We're handling OnRedlineClosing to make sure we're not deallocating pages in our page
        // manager after PDFCore is gone...
        void Core_OnRedlineClosing()
        {
            _isQuitting = true;
        }

        // This is the routine that purges the actual memory of unused/old pages.  It does so in a synced
        // lock, using the page dictionary's TimeStamp.  It then goes through through the SortedList and
        // unloads them until a MAX memory limit is reached.
        public void CollectPages(bool pForceCollection, bool pMemoryUsageTooHigh, Page loadingPage = null)
        {
            // Counts pages still loaded after the timeout pass. It drives the MIN_PAGE_CACHE check
            // below.
            int iLoadedPages = 0;
            var loaded = new List<Page>();
            lock (_syncRoot)
            {
                // View, search and text pages are collected into one list. They are exempt only
                // from the memory pass below.
                List<Page> protectedPages = new List<Page>();

                if (loadingPage != null)
                {
                    protectedPages.Add(loadingPage);
                }

                // Gather the protected pages of all document views.
                foreach (List<Page> pageList in _protectedPagesDictionary.Values)
                {
                    protectedPages.AddRange(pageList);
                }

                protectedPages.AddRange(_protectedSearchResults);
                if (_protectedTextPage != null)
                {
                    protectedPages.Add(_protectedTextPage);
                }

                // note: because of the TimeStamp, the list is always going to be in order of when
                // they were loaded, w/ the first item being the oldest.  Technically we could skip
                // the SortedList, but just keep the list in order and avoid the second sort.
                SortedList<DateTime, Page> unloadedPages = new SortedList<DateTime, Page>();

                // Timeout pass. Only search results, loadingPage and the text page are exempt, so
                // a page protected by a view alone can still be unloaded here.
                foreach (PageManagerItem pageItem in _pageManDict.Values)
                {
                    if (pageItem.Loaded)
                    {
                        var oTimeSpan = DateTime.Now - pageItem.TimeStamp;

                        // PageManagerTimeout is compared in milliseconds. With a 60000 timeout, a
                        // page last stamped 90 s ago is unloaded, and one stamped 30 s ago is
                        // kept.
                        if (oTimeSpan.TotalMilliseconds > PDF.APreferences.Keg.PageManagerTimeout &&
                                !_protectedSearchResults.Contains(pageItem.Page) &&
                                pageItem.Page != loadingPage && pageItem.Page != _protectedTextPage)
                        {
                            // Unload pages older than the timeout...if they can be unloaded
                            if (UnloadPage(pageItem.Page, false, false))
                            {
                                protectedPages.Remove(pageItem.Page);
                            }
                        }
                        else
                        {
                            // Reached for recent or exempt pages. A timed-out page whose unload
                            // returns false is neither counted nor made a candidate.
                            ++iLoadedPages;
                            loaded.Add(pageItem.Page);

                            // Only pages outside every protected list become memory candidates.
                            if (!protectedPages.Contains(pageItem.Page))
                            {
                                // Keyed by TimeStamp, so the first entry is always the least
                                // recently used. A page whose timestamp is already taken is
                                // keyed one tick later, so every candidate is kept.
                                DateTime key = pageItem.TimeStamp;
                                while (unloadedPages.ContainsKey(key))
                                {
                                    key = key.AddTicks(1);
                                }
                                unloadedPages[key] = pageItem.Page;
                            }
                        }
                    }
                }

                Process curProcess = Process.GetCurrentProcess();
                // Example: 5 kept pages, 2.5 GiB paged and 4 candidates. The loop unloads the
                // oldest candidates until 3 pages remain, memory drops to the limit or below, or
                // the candidates run out.
                while (iLoadedPages > MIN_PAGE_CACHE && curProcess.PagedMemorySize64 > MAX_PAGED_MEMORY && unloadedPages.Count > 0)
                {
                    //Since we're close to maxing out memory, we unload the oldest unprotected page
                    Page page = unloadedPages.First().Value;
                    var pageItem = _pageManDict[page];
                    // The page leaves unloadedPages whether or not it can be locked and unloaded,
                    // so the loop moves on to the next oldest page.
                    unloadedPages.RemoveAt(0);
                    // A page whose write lock is busy is skipped, not waited for.
                    if (pageItem.Page.TryEnterWriteLock())
                    {
                        try
                        {
                            if (UnloadPage(page, false, false))
                            {
                                loaded.Remove(page);
                                // This reads unloadedPages after RemoveAt; when loadingPage is
                                // null and the list is now empty, the unloaded page's index is used.
                                int lastPageIndex = loadingPage != null ? loadingPage.Index : unloadedPages.Count > 0 ? unloadedPages.Last().Value.Index : page.Index;
                                // Cancels any running prefetch and unloads prefetched pages that
                                // lie far from lastPageIndex.
                                RemovePrefetched(page, lastPageIndex);
                                --iLoadedPages;
                            }
                        }
                        finally
                        {
                            pageItem.Page.ExitWriteLock();
                        }
                    }
                    // Process caches its counters, so without Refresh the loop would keep seeing
                    // the first memory reading.
                    curProcess.Refresh();
                }
            }
            Redline.Core.Documents.DoDebug("PMC TotalPages", _pageManDict.Keys.Count.ToString());
            Redline.Core.Documents.DoDebug("PMC LoadedPages", (iLoadedPages.ToString() + PageListToString(loaded)));
            // Debug output runs outside the collection lock, which is taken again only to read the
            // search list.
            lock (_syncRoot)
            {
                Redline.Core.Documents.DoDebug("PMC pro Search", (_protectedSearchResults.Count.ToString() + PageListToString(_protectedSearchResults)));
            }
            Redline.Core.Documents.DoDebug("PMC HitCount", (++m_iHitCount).ToString());
        }

        /// <summary>
        /// Lets PageAnalyticsHelper inspect the page before Page.UnloadPage runs, and returns its
        /// result. CollectPages passes forceUnload false, while the other callers pass true.
        /// </summary>
        private bool UnloadPage(Page page, bool unloadThumbnail, bool forceUnload = true)
        {
            PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(page);

            return page.UnloadPage(unloadThumbnail, forceUnload);
        }

        /// <summary>
        /// Formats 1-based page numbers, so indices 0 and 2 give " [1, 3]".
        /// </summary>
        private string PageListToString(List<Page> pPages)
        {
            var oSB = new System.Text.StringBuilder();

            oSB.Append(" [");
            for (int i = 0; i < pPages.Count; i++)
            {
                if (i > 0)
                {
                    oSB.Append(", ");
                }
                oSB.Append(pPages[i].Index + 1);
            }
            oSB.Append(']');

            return oSB.ToString();
        }

        /// <summary>
        /// Stops the timer and restores the normal interval, undoing the fast one set after a
        /// close. An exception is reported and the timer restarts. The early return on quitting
        /// skips Start, so the timer stays stopped from then on.
        /// </summary>
        private void CollectPagesNow(bool pForceColection, bool pMemoryUsageTooHigh, Page loadingPage = null)
        {
            _pageCollector.Stop();
            _pageCollector.Interval = PAGE_COLLECTOR_TIME;

            try
            {
                if (_isQuitting)
                {
                    return;
                }
                CollectPages(pForceColection, pMemoryUsageTooHigh, loadingPage);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            _pageCollector.Start();
        }

        #endregion

        #region PageManager Timer Handling


        /// <summary>
        /// The handler for the Page Collector callback.
        /// </summary>
        void m_oPageCollector_Elapsed(object sender, ElapsedEventArgs e)
        {
            CollectPagesNow(false, false);
        }

        #endregion

        #region Handlers for Page Events

        /// <summary>
        /// Bookkeeping runs on a pool thread with a zero load time, so the loading event is not
        /// held up.
        /// </summary>
        void Documents_OnPageLoading(Page pPage)
        {
            Task.Run(() =>
            {
                ProcessOnPageLoaded(pPage, new TimeSpan());
            });
        }

        void Documents_OnPageTextDataLoaded(Page pPage, PDFTextData pTextData)
        {
            Task.Run(() =>
            {
                ProcessOnPageLoaded(pPage, new TimeSpan());
            });
        }

        //Remove unloaded pages from our list
        void Documents_OnPageTextDataUnloaded(Page pPage)
        {
            _pageCollector.Stop();
            if (_pageManDict.TryGetValue(pPage, out var item) && !pPage.Loaded)
            {
                item.Unload();
            }
            _pageCollector.Start();
        }

        /// <summary>
        /// Cancels and awaits any running prefetch, then starts one around the new active page. A
        /// null context is ignored.
        /// </summary>
        private async void OnContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            if (pDocumentContext == null)
            {
                return;
            }

            Page page = pDocumentContext.ActivePage;

            // Only one prefetch runs at a time. A running one is cancelled and awaited first. A
            // new token source is made only when the old source was cancelled.
            if (_prefetchTask != null)
            {
                // another prefetch task is in process, ask it to stop
                while (!_prefetchTask.IsCompleted)
                {
                    // Cancelling makes Prefetch or FetchPage return early, so the awaited task
                    // completes.
                    _prefetchCancel.Cancel();
                    await _prefetchTask;
                }

                if (_prefetchCancel.IsCancellationRequested)
                {
                    _prefetchCancel = new CancellationTokenSource();
                }
            }

            if (_prefetchTask?.IsCompleted ?? true)
            {
                // The lambda reads _prefetchCancel when it runs, so it picks up the source
                // replaced just above.
                _prefetchTask = Task.Run(() => Prefetch(page, _prefetchCancel.Token));
            }
        }

        //Load the pages on both sides of the active page, alternating forward and backward.

        private Task _prefetchTask;

        /// <summary>
        /// Requests pages around the active one, alternating forward and backward. For active index
        /// 10 the order is 11, 9, 12, 8, 13, 7. It stops at the first FetchPage that returns false.
        /// </summary>
        private void Prefetch(Page page, CancellationToken cancel)
        {
            // An active page that a prefetch already requested starts no new round.
            if (_prefetched.Contains(page))
                return;
            if (_isQuitting)
                return;

            var pages = page.Document.Pages;
            long paged = Process.GetCurrentProcess().PagedMemorySize64;

            for (int i = 1; i < PREFETCH_DISTANCE; i++)
            {
                if (_isQuitting || cancel.IsCancellationRequested)
                    return;
                if (!FetchPage(pages, i+page.Index, cancel))
                    return;
                if (!FetchPage(pages, page.Index-i, cancel))
                    return;
            }
        }

        /// <summary>
        /// Returns false only when pages is null or the prefetch was cancelled after the request.
        /// Out-of-range indices and pages already loaded or prefetched return true, so the
        /// alternating loop goes on past document edges.
        /// </summary>
        private bool FetchPage(Pages pages, int index, CancellationToken cancel)
        {
            if (pages == null)
                return false;

            if (index < 0 || index >= pages.Count)
                return true;

            var page = pages[index];

            if (_prefetched.Contains(page))
                return true;

            if (_pageManDict.TryGetValue(page, out var pmi) && pmi.Loaded)
                return true;

            lock (_syncRoot)
            {
                // The page is marked before the request, so ProcessOnPageLoaded skips it while it
                // loads.
                _prefetched.Add(page);
            }

            var request = new PageLoadRequest(page, PDF.Dependencies.PDFFactory.Worker.GetActiveGraphicsFactory());
            // Merging the token lets a later cancel stop this load request.
            request.MergeCancellationToken(cancel);
            Revu.Application.RenderService.ProcessRenderRequest(request);

            // Checks the shared source rather than the passed token. On cancel it makes a fresh
            // source, undoes this page's load and ends the prefetch.
            if (_prefetchCancel.IsCancellationRequested)
            {
                _prefetchCancel = new CancellationTokenSource();
                UnloadPage(page, true, true);
                _prefetched.Remove(page);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancels any running prefetch, then unloads prefetched pages that are within ±4 of pPage
        /// and more than 4 above latestPageIndex, or more than 4 below it. With pPage 20 and latest
        /// 10, pages 16–24 and any page below 6 are unloaded.
        /// </summary>
        private void RemovePrefetched(Page pPage, int latestPageIndex)
        {
            // Don't want the async task to unload pages we _just_ fetched
            _prefetchCancel.Cancel();

            var toRemove = _prefetched.Where(x =>
                ((x.Index <= pPage.Index + PREFETCH_DISTANCE) && (x.Index >= pPage.Index - PREFETCH_DISTANCE) && (x.Index > latestPageIndex + PREFETCH_DISTANCE)) ||
                (x.Index < latestPageIndex - PREFETCH_DISTANCE)).ToList();

            // just in case, reverse order, should have less chance of other
            // side effects
            for (int i = toRemove.Count() - 1; i >= 0; --i)
            {
                UnloadPage(toRemove[i], true, true);
                _prefetched.Remove(toRemove[i]);
            }
        }

        /// <summary>
        /// Forwards the page to ProtectTextPage, which makes it the single protected text page.
        /// </summary>
        void Documents_OnPageTextProtect(Page pPage)
        {
            ProtectTextPage(pPage);
        }
        #endregion
        #region Page Dictionary

        /// <summary>
        /// Prefetched pages get no entry here. Other pages are stamped, and if paged memory is
        /// already above the limit a collection runs at once with this page protected.
        /// </summary>
        private void ProcessOnPageLoaded(Page pPage, TimeSpan pTimeSpan)
        {
            if (!_prefetched.Contains(pPage))
            {
                RefreshPagesDictionary(pPage, pTimeSpan);

                using Process curProcess = Process.GetCurrentProcess();
                long nPagedMemorySize64 = curProcess.PagedMemorySize64;
                if (nPagedMemorySize64 > MAX_PAGED_MEMORY)
                {
                    // The second argument is always true here, because it repeats the check just
                    // made.
                    CollectPagesNow(true, nPagedMemorySize64 > MAX_PAGED_MEMORY, pPage);
                }
            }
        }

        /// <summary>
        /// Only clears the loaded flag. The entry and its timestamp stay until the document closes.
        /// </summary>
        void Documents_OnPageUnloaded(Page pPage, bool pUnloadThumbnail)
        {
            _pageCollector.Stop();
            if (_pageManDict.TryGetValue(pPage, out var item))
            {
                item.Unload();
            }
            _pageCollector.Start();
        }

        /// <summary>
        /// A drawn page leaves the prefetched set, so later loads of it are tracked and collected
        /// like any other page. Its timestamp is refreshed.
        /// </summary>
        void Documents_OnPageDraw(Page pPage)
        {
            lock (_syncRoot)
            {
                _prefetched.Remove(pPage);
            }
            RefreshPagesDictionary(pPage, new TimeSpan());
        }

        /// <summary>
        /// An existing entry is marked loaded and stamped now. A new one starts loaded with the
        /// current time. The timer is stopped meanwhile, so no collection starts in the middle.
        /// </summary>
        private void RefreshPagesDictionary(Page pPage, TimeSpan pTimeSpan)
        {
            _pageCollector.Stop();

            lock (_syncRoot)
            {
                if (_pageManDict.TryGetValue(pPage, out var item))
                {
                    item.Reload();
                }
                else
                {
                    item = new PageManagerItem(pPage, pTimeSpan);
                    _pageManDict[pPage] = item;
                }
            }

            _pageCollector.Start();
        }

        #endregion

        #region Doc Close Handling

        /// <summary>
        /// Removes each distinct page of pDocument from pList and from _pageManDict. Null entries
        /// and pages of other documents stay.
        /// </summary>
        private void ClosePages(Document pDocument, List<Page> pList)
        {
            lock (_syncRoot)
            {
                var pagesToRemove = new List<Page>();
                foreach (var page in pList)
                {
                    if (page != null && page.Document == pDocument && !pagesToRemove.Contains(page))
                    {
                        pagesToRemove.Add(page);
                    }
                }

                // Remove the document's pages
                foreach (var page in pagesToRemove)
                {
                    _pageManDict.Remove(page);
                    pList.Remove(page);
                }
            }
        }

        /// <summary>
        /// An unactivated close gets the same cleanup as a normal close.
        /// </summary>
        private void Documents_OnDocUnactivatedClose(object sender, DocumentCloseEventArgs e)
        {
            Documents_OnDocClose(sender, e);
        }

        /// <summary>
        /// Closes and removes every entry of the closing document, and cancels prefetch. Prefetched
        /// pages are forgotten without being unloaded. The document's pages also leave every
        /// protected list. The timer then runs on the fast interval once.
        /// </summary>
        private void Documents_OnDocClose(object sender, DocumentCloseEventArgs e)
        {
            _pageCollector.Stop();

            lock (_syncRoot)
            {
                var pagesToRemove = new List<Page>();

                // Remove pages from page dictionary
                foreach (Page page in _pageManDict.Keys)
                {
                    if (page != null && page.Document == e.Document)
                    {
                        var managerItem = _pageManDict[page];
                        pagesToRemove.Add(page);
                        managerItem.Close();
                    }
                }

                _prefetchCancel.Cancel();
                _prefetched.Clear();

                // Removal happens after the loop, because changing a Dictionary while enumerating
                // its keys throws.
                foreach (Page page in pagesToRemove)
                {
                    _pageManDict.Remove(page);
                }

                // Remove normal pages list
                foreach (List<Page> pageList in _protectedPagesDictionary.Values)
                {
                    ClosePages(e.Document, pageList);
                }

                // Remove search results pages list

                ClosePages(e.Document, _protectedSearchResults);

                // Remove text page list
                if (_protectedTextPage != null && e.Document == _protectedTextPage.Document)
                {
                    _protectedTextPage = null;
                }
            }

            _pageCollector.Interval = PAGE_COLLECTOR_TIME_FAST;
            _pageCollector.Start();
        }
        #endregion

        #region User calls

        /// <summary>
        /// Takes a snapshot of the keys under the lock, then force-unloads each page and its
        /// thumbnail outside the lock. Pages with no document are skipped. Prefetched pages are
        /// unloaded too and the set is emptied.
        /// </summary>
        public void UnloadAll()
        {
            List<Page> pages;
            lock (_syncRoot)
            {
                pages = _pageManDict.Keys.ToList();
            }
            foreach (Page page in pages)
            {
                if (page != null && page.Document != null)
                {
                    UnloadPage(page, true, true);
                }
            }
            foreach (var page in _prefetched)
            {
                UnloadPage(page, true, true);
            }
            _prefetched.Clear();
        }

        /// <summary>
        /// Replaces the view's protected list with the pages of pPageViews, or empties it when that
        /// is null. The view's entry itself is kept.
        /// </summary>
        public void DoDocumentViewRefreshed(DocumentView pDocumentView, List<PageView> pPageViews)
        {
            _pageCollector.Stop();

            List<Page> pageList;
            lock (_syncRoot)
            {
                if (!_protectedPagesDictionary.TryGetValue(pDocumentView, out pageList))
                {
                    pageList = new List<Page>();
                    _protectedPagesDictionary[pDocumentView] = pageList;
                }

                pageList.Clear();

                if (pPageViews != null)
                {
                    foreach (PageView pageView in pPageViews)
                    {
                        pageList.Add(pageView.Page);
                    }
                }
            }

            _pageCollector.Start();
        }

        /// <summary>
        /// Stores the caller's list itself. Null instead clears whichever list is held, which may
        /// be one an earlier caller passed in.
        /// </summary>
        public void DoSearchResultsUpdated(List<Page> pPageList)
        {
            _pageCollector.Stop();

            lock (_syncRoot)
            {
                if (pPageList != null)
                {
                    _protectedSearchResults = pPageList;
                }
                else
                {
                    _protectedSearchResults.Clear();
                }
            }

            _pageCollector.Start();
        }

        /// <summary>
        /// Only one text page is protected at a time, and each call replaces the previous one.
        /// </summary>
        public void ProtectTextPage(Page pPage)
        {
            _pageCollector.Stop();

            _protectedTextPage = pPage;

            _pageCollector.Start();
        }
        #endregion
    }

    /// <summary>
    /// Records, for one page, whether it counts as loaded and when it was last loaded or drawn.
    /// CollectPages compares that timestamp with the timeout and sorts candidates by it.
    /// </summary>
    [DebuggerDisplay("PageManagerItem: Loaded: {m_bLoaded}, Page index {m_oPage.Index}")]
    internal class PageManagerItem
    {
        private Page _page;
        private DateTime _timeStamp;
        private TimeSpan _loadTime;
        private bool _loaded = false;

        /// <summary>
        /// A new item starts loaded, with the current time as its timestamp.
        /// </summary>
        internal PageManagerItem(Page pPage, TimeSpan pTimeSpan)
        {
            _page = pPage;
            _timeStamp = DateTime.Now;
            _loadTime = pTimeSpan;
            _loaded = true;
        }

        ~PageManagerItem()
        {
            if (_loaded)
            {
                _loaded = false;
            }
        }

        internal bool Loaded => _loaded;

        internal Page Page => _page;

        internal DateTime TimeStamp => _timeStamp;

        internal TimeSpan LoadTime => _loadTime;

        /// <summary>
        /// Call this when the page has been detached from Native memory...'cept there's nothing we can
        /// do here, since we're short on Reverse Interop...
        /// </summary>
        internal void Unload()
        {
            _loaded = false;
        }

        /// <summary>
        /// Marks the page loaded again and restarts its timeout from now.
        /// </summary>
        internal void Reload()
        {
            _loaded = true;
            Update();
        }

        internal void Update()
        {
            _timeStamp = DateTime.Now;
        }

        /// <summary>
        /// Same effect on the flag as Unload. Documents_OnDocClose calls it just before removing
        /// the entry.
        /// </summary>
        internal void Close()
        {
            _loaded = false;
        }
    }
}
