/*
 * Decides when document pages get unloaded by listening to document events and keeping one
 * PageManagerItem per page, which holds the page's loaded flag and last activation time. Views,
 * thumbnail strips, search results and the text-protect event tell it which pages are wanted, and
 * these lists share the syncRoot lock with the item table. A timer runs a collection pass after a
 * minute with no tracked activity. A page load runs a pass at once when the loaded count or the
 * process's paged memory gets too high. A pass unloads long-idle pages, then the oldest unwanted
 * pages down to a count of 12, trims thumbnail memory and requests a garbage collection.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Util;

#endregion

namespace Mirilix.Framework.Support.PageMan
{
    public class PageManager
    {
        /// <summary>
        /// Every handler below stops and restarts this timer, and Start restarts the full interval,
        /// so a pass fires only after a quiet spell. Elapsed is raised on a thread-pool thread,
        /// which is why the shared state below is locked.
        /// </summary>
        private Timer collectionTimer;

        /// <summary>
        /// Pages on screen in each view; UpdateViewedPages refills a view's list in place.
        /// </summary>
        private Dictionary<DocumentView, List<Page>> viewedPages;
        /// <summary>
        /// Pages whose thumbnails TrimThumbnails never drops; after UpdateThumbnailPages this is
        /// the caller's own list object.
        /// </summary>
        private List<Page> protectedThumbnailPages;
        /// <summary>
        /// Pages that collection passes never unload; after DoSearchResultsUpdated this is the
        /// caller's own list object.
        /// </summary>
        private List<Page> searchResultPages;
        /// <summary>
        /// The single page whose text data must stay; set by ProtectTextPage and cleared when its
        /// document closes.
        /// </summary>
        private Page protectedTextPage;

        /// <summary>
        /// Guards viewedPages, the three protected fields and pageItems; Monitor locks are
        /// reentrant, so OnDocClose can call RemoveDocumentPages while already holding it.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// One tracking item per registered page; entries leave only when their document closes.
        /// </summary>
        private Dictionary<Page, PageManagerItem> pageItems;

        /// <summary>
        /// Set once the application starts closing; CollectPages then returns without a pass.
        /// </summary>
        private bool closing;

        /// <summary>
        /// Limits GC.Collect to at most one call every 500 ms.
        /// </summary>
        private DateTime lastGarbageCollection = DateTime.MinValue;

        /// <summary>
        /// Last seen render engine as an int; -1 means none has been recorded yet.
        /// </summary>
        private int renderEngine;
        /// <summary>
        /// Count of collection passes, used only in debug output.
        /// </summary>
        private int hitCount;

        internal PageManager()
        {
            closing = false;
            viewedPages = new Dictionary<DocumentView, List<Page>>();
            protectedThumbnailPages = new List<Page>();
            searchResultPages = new List<Page>();
            protectedTextPage = null;
            pageItems = new Dictionary<Page, PageManagerItem>();

            // The timer is created disabled, so nothing is collected until the first tracked event
            // calls Start.
            collectionTimer = new Timer(60 * 1000.0);
            collectionTimer.Enabled = false;
            collectionTimer.Elapsed += OnTimerElapsed;

            APreferences.Keg.OnPreferencesUpdated += OnPreferencesUpdated;
            renderEngine = -1;

            Redline.Core.OnRedlineClosing += OnRedlineClosing;

            // Register all the events for loading and unloading pages
            Redline.Core.Documents.OnDocClose += OnDocClose;
            Redline.Core.Documents.OnDocUnactivatedClose += OnDocUnactivatedClose;
            Redline.Core.Documents.OnPageLoading += OnPageLoading;
            Redline.Core.Documents.OnPageUnloaded += OnPageUnloaded;
            Redline.Core.Documents.OnPageDraw += OnPageDraw;

            // text data handlers
            Redline.Core.Documents.OnPageTextDataLoaded += OnPageTextDataLoaded;
            Redline.Core.Documents.OnPageTextDataUnloaded += OnPageTextDataUnloaded;
            Redline.Core.Documents.OnPageTextProtect += OnPageTextProtect;
        }


        /// <summary>
        /// The first call only records the engine. A later call with a different engine unloads
        /// every tracked page and refreshes the document so pages are drawn again. An unchanged
        /// engine does nothing.
        /// </summary>
        private void OnPreferencesUpdated()
        {
            if (renderEngine == -1)
            {
                renderEngine = (int)APreferences.Keg.RenderEngine;
            }
            else
            {
                if (renderEngine != (int)APreferences.Keg.RenderEngine)
                {
                    // engine changed: unload all pages and text datas
                    renderEngine = (int)APreferences.Keg.RenderEngine;
                    UnloadAllPages();
                    Redline.Core.RefreshDocument(true);
                }
            }
        }

        private void OnRedlineClosing()
        {
            closing = true;
        }


        /// <summary>
        /// Collects all of the unused pages and unloads them
        /// </summary>
        /// <param name="pForceCollection"></param>
        /// /// <param name="pMemoryUsageTooHigh"></param>
        public void PageCollection(bool pForceCollection, bool pMemoryUsageTooHigh)
        {
            // Counts loaded pages that survive the 30-minute rule; the second pass compares it
            // with 12.
            var loadedPageCount = 0;

            // Survivors, kept only for the debug line.
            var stillAttached = new List<Page>();

            List<Page> inUse;

            lock (syncRoot)
            {
                inUse = new List<Page>();

                foreach (var currentPages in viewedPages.Values)
                {
                    inUse.AddRange(currentPages);
                }

                inUse.AddRange(searchResultPages);

                if (protectedTextPage != null)
                {
                    inUse.Add(protectedTextPage);
                }

                var otherPages = new SortedList<DateTime, Page>();

                foreach (PageManagerItem pageItem in pageItems.Values)
                {
                    if (pageItem.IsLoaded)
                    {
                        TimeSpan time = DateTime.Now - pageItem.LoadDateTime;

                        // 1000 * 30 * 60 is 30 minutes, measured from the last draw because
                        // Activate moves LoadDateTime. Only search results and the protected text
                        // page are exempt from this rule.
                        if (time.TotalMilliseconds > 1000 * 30 * 60 &&
                            !searchResultPages.Contains(pageItem.CurrentValue) &&
                            pageItem.CurrentValue != protectedTextPage)
                        {
                            // If UnloadPage returns false, the page is neither counted nor offered
                            // as a candidate.
                            if (pageItem.CurrentValue.UnloadPage(false, false))
                            {
                                inUse.Remove(pageItem.CurrentValue);
                            }
                        }
                        else
                        {
                            loadedPageCount++;
                            stillAttached.Add(pageItem.CurrentValue);

                            if (!inUse.Contains(pageItem.CurrentValue))
                            {
                                // Keyed by activation time, so the loop below unloads the least
                                // recently drawn pages first. A page whose timestamp is already
                                // taken is keyed one tick later, so every candidate is kept.
                                var key = pageItem.LoadDateTime;
                                while (otherPages.ContainsKey(key))
                                {
                                    key = key.AddTicks(1);
                                }
                                otherPages[key] = pageItem.CurrentValue;
                            }
                        }
                    }
                }

                var currentPageCollated = 0;

                // The second pass runs only with more than 12 surviving loaded pages or when
                // forced. Example: 20 loaded, 15 of them unwanted, no memory pressure: the oldest
                // 8 are unloaded and the loop stops at 12.
                if (loadedPageCount > 12 || pForceCollection)
                {
                    foreach (Page pageToDelete in otherPages.Values)
                    {
                        PageManagerItem pageItem = pageItems[pageToDelete];

                        // A page whose SyncRoot is held elsewhere is skipped, so the pass does not
                        // wait on a busy page.
                        if (System.Threading.Monitor.TryEnter(pageItem.CurrentValue.SyncRoot))
                        {
                            try
                            {
                                if (pageItem.CurrentValue.UnloadPage(false, false))
                                {
                                    stillAttached.Remove(pageItem.CurrentValue);
                                    loadedPageCount--;
                                    currentPageCollated++;

                                    // Memory pressure suppresses this stop until one page has
                                    // gone. Example, forced with 5 loaded and pressure: the first
                                    // unload leaves 4 and continues, clearing the flag; the second
                                    // leaves 3 and stops, so two pages go instead of one.
                                    if (loadedPageCount <= 12 && !pMemoryUsageTooHigh)
                                    {
                                        break;
                                    }

                                    // Because the check follows the increment, a pass stops after
                                    // 26 unloads.
                                    if (currentPageCollated > 25)
                                    {
                                        break;
                                    }

                                    if (pMemoryUsageTooHigh && currentPageCollated >= 1)
                                    {
                                        pMemoryUsageTooHigh = false;
                                    }
                                }
                            }
                            finally
                            {
                                System.Threading.Monitor.Exit(pageItem.CurrentValue.SyncRoot);
                            }
                        }
                    }
                }
            }

            // Runs outside syncRoot; it takes the lock only to copy the protected list.
            TrimThumbnails();

            // do not force a GC if the last one was under .5 seconds ago
            var now = DateTime.Now;
            // When this throttle skips the collection, the time logged below is near zero.
            if ((now - lastGarbageCollection).TotalMilliseconds >= 500)
            {
                GC.Collect(); lastGarbageCollection = now;
            }

            TimeSpan gcTime = DateTime.Now - now;

            Redline.Core.Documents.DoDebug("PMC GC Time", gcTime.TotalMilliseconds.ToString());
            Redline.Core.Documents.DoDebug("PMC TotalPages", pageItems.Keys.Count.ToString());
            Redline.Core.Documents.DoDebug("PMC LoadedPages", loadedPageCount + ShowPages(stillAttached));
            // Handlers may replace or clear these lists, so the debug text is built under the
            // lock.
            lock (syncRoot)
            {
                Redline.Core.Documents.DoDebug("PMC pro Thumb", protectedThumbnailPages.Count + ShowPages(protectedThumbnailPages));
                Redline.Core.Documents.DoDebug("PMC pro Search", searchResultPages.Count + ShowPages(searchResultPages));
            }
            Redline.Core.Documents.DoDebug("PMC HitCount", (++hitCount).ToString());
        }

        /// <summary>
        /// Estimates thumbnail memory at 4 bytes per pixel across every open document, leaving out
        /// protected pages. Above 24,000,000 bytes it drops thumbnails of pages that are not
        /// loaded, oldest ThumbnailDate first, until the sum is under 16,000,000. Example: with
        /// 30,000,000 in total it drops old thumbnails until under 16,000,000, or stops at the end
        /// of the list if loaded pages hold the rest. Errors are reported, not thrown.
        /// </summary>
        private void TrimThumbnails()
        {
            try
            {
                var thumbnailSpace = 0;
                var thumbnailPages = new List<Page>();
                List<Page> protectedPages;

                lock (syncRoot)
                {
                    // Copied under the lock so the walk over documents runs without holding
                    // syncRoot.
                    protectedPages = new List<Page>(protectedThumbnailPages);
                }

                foreach (Document document in Redline.Core.Documents)
                {
                    if (document.DocCatalog != null)
                    {
                        foreach (Page page in document.DocCatalog.Pages)
                        {
                            if (page.HasCachedImage(PageCachedImageType.Thumbnail) &&
                                !protectedPages.Contains(page))
                            {
                                BBSize thumbnailSize = page.ThumbnailSize;
                                thumbnailSpace += thumbnailSize.Height * thumbnailSize.Width * 4;
                                thumbnailPages.Add(page);
                            }
                        }
                    }
                }

                if (thumbnailSpace > 24000000)
                {
                    thumbnailPages.Sort(CompareTumbnailDates);

                    foreach (Page page in thumbnailPages)
                    {
                        if (!page.Loaded)
                        {
                            BBSize thumbnailSize = page.ThumbnailSize;
                            thumbnailSpace -= thumbnailSize.Height * thumbnailSize.Width * 4;
                            page.UnloadThumbnail();

                            if (thumbnailSpace < 16000000)
                            {
                                break;
                            }
                        }
                    }
                }

                Redline.Core.Documents.DoDebug("PMC Thumb after", (thumbnailSpace / 1000000f).ToString());

                thumbnailPages.Clear();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Null pages sort first; otherwise pages are ordered by ascending thumbnail date, so the
        /// oldest are dropped first.
        /// </summary>
        private static int CompareTumbnailDates(Page pX, Page pY)
        {
            if (pX == null)
            {
                return (-1);
            }

            if (pY == null)
            {
                return (1);
            }

            return (pX.ThumbnailDate.CompareTo(pY.ThumbnailDate));
        }

        /// <summary>
        /// For debug purposes to watch the list of loaded pages.
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        private string ShowPages(List<Page> pList)
        {
            var pagesText = new System.Text.StringBuilder();
            pagesText.Append(" [");

            for (var index = 0; index < pList.Count; index++)
            {
                if (index > 0)
                {
                    pagesText.Append(", ");
                }

                pagesText.Append(pList[index].Index + 1);
            }

            pagesText.Append(']');

            return (pagesText.ToString());
        }

        /// <summary>
        /// Collects all of the unused pages and unloads them
        /// </summary>
        /// <param name="pForceCollection"></param>
        /// <param name="pMemoryUsageTooHigh"></param>
        private void CollectPages(bool pForceCollection, bool pMemoryUsageTooHigh)
        {
            collectionTimer.Stop();

            collectionTimer.Interval = 60 * 1000.0;

            try
            {
                if (closing)
                {
                    return;
                }

                PageCollection(pForceCollection, pMemoryUsageTooHigh);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// An unforced pass after a minute without tracked activity.
        /// </summary>
        private void OnTimerElapsed(object pSender, ElapsedEventArgs pEa)
        {
            CollectPages(false, false);
        }

        /// <summary>
        /// Both load events register the page with a zero view time.
        /// </summary>
        private void OnPageLoading(Page pPage)
        {
            RegisterPage(pPage, new TimeSpan(0));
        }

        private void OnPageTextDataLoaded(Page pPage, DradeZa.Fonts.TextData.PDFTextData pTextData)
        {
            RegisterPage(pPage, new TimeSpan(0));
        }

        /// <summary>
        /// Marks the item unloaded only when the page itself is no longer loaded, so dropping text
        /// data from a page still in memory keeps it counted.
        /// </summary>
        private void OnPageTextDataUnloaded(Page pPage)
        {
            collectionTimer.Stop();

            PageManagerItem deAllocatePageItem = null;

            lock (syncRoot)
            {
                if (pageItems.TryGetValue(pPage, out deAllocatePageItem))
                {
                    if (!pPage.Loaded)
                    {
                        deAllocatePageItem.MarkUnloaded();
                    }
                }
            }

            collectionTimer.Start();
        }

        private void OnPageTextProtect(Page pPage)
        {
            ProtectTextPage(pPage);
        }

        /// <summary>
        /// An existing item is marked loaded again but keeps its activation time. A new item starts
        /// loaded and activated now, which raises LOADED_PAGES by one.
        /// </summary>
        private void RegisterPage(Page pPage, TimeSpan pTimeSpan)
        {
            collectionTimer.Stop();
            PageManagerItem pageItem;

            lock (syncRoot)
            {
                pageItem = null;

                // Create a new PageManagerItem if it doesn't exist already
                if (pageItems.TryGetValue(pPage, out pageItem))
                {
                    pageItem.MarkLoaded();
                }
                else
                {
                    pageItem = new PageManagerItem(pPage, pTimeSpan);
                    pageItems[pPage] = pageItem;
                }
            }

            collectionTimer.Start();

            // Paged memory is read after the lock is released.
            var currentProcess = Process.GetCurrentProcess();
            var allocatedPageBytes = currentProcess.PagedMemorySize64; // current process size in bytes
            currentProcess.Dispose();

            // A forced pass runs right here on the loading thread when more than 40 items are
            // marked loaded or paged memory exceeds 400,000,000 bytes. In the memory case the pass
            // also goes past the 12-page stop once.
            if (PageManagerItem.LOADED_PAGES > 40 || allocatedPageBytes > 400000000)
            {
                CollectPages(true, allocatedPageBytes > 400000000);
            }
        }

        /// <summary>
        /// Marking an already unloaded item changes nothing, so repeated events do not lower
        /// LOADED_PAGES twice.
        /// </summary>
        private void OnPageUnloaded(Page pPage, bool pUnneeded)
        {
            collectionTimer.Stop();

            PageManagerItem deAllocatePageItem = null;

            lock (syncRoot)
            {
                if (pageItems.TryGetValue(pPage, out deAllocatePageItem))
                {
                    deAllocatePageItem.MarkUnloaded();
                }
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// A draw refreshes the activation time, which orders the candidates and restarts the
        /// 30-minute clock. Pages never registered are ignored.
        /// </summary>
        private void OnPageDraw(Page pPage)
        {
            collectionTimer.Stop();

            PageManagerItem pageItem = null;
            lock (syncRoot)
            {
                if (pageItems.TryGetValue(pPage, out pageItem) && pageItem != null)
                {
                    pageItem.Activate();
                }
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// Removes every page of the document from the given list and from pageItems. Null pages
        /// are skipped, and a page listed twice is dropped from the list every time it appears.
        /// </summary>
        private void RemoveDocumentPages(Document pDocument, List<Page> pPageList)
        {
            lock (syncRoot)
            {
                List<Page> pagesToUnload = new List<Page>();

                foreach (Page page in pPageList)
                {
                    if ((page != null) && (page.Document == pDocument) && !pagesToUnload.Contains(page))
                    {
                        pagesToUnload.Add(page);
                    }
                }

                foreach (Page page in pagesToUnload)
                {
                    pageItems.Remove(page);
                    while (pPageList.Remove(page)) { }
                }
            }
        }

        /// <summary>
        /// Handled the same as a normal close.
        /// </summary>
        private void OnDocUnactivatedClose(Document pDocument)
        {
            OnDocClose(pDocument);
        }

        /// <summary>
        /// Release is called on each matching item. Entries are removed in a second loop because
        /// the key collection cannot change while it is enumerated.
        /// </summary>
        private void OnDocClose(Document pDocument)
        {
            collectionTimer.Stop();

            lock (syncRoot)
            {
                var removalList = new List<Page>();

                foreach (Page page in pageItems.Keys)
                {
                    if (page != null)
                    {
                        if (page.Document == pDocument)
                        {
                            PageManagerItem pageManangerItem = pageItems[page];
                            removalList.Add(page);
                            pageManangerItem.Release();
                        }
                    }
                }

                foreach (Page p in removalList)
                {
                    pageItems.Remove(p);
                }

                foreach (List<Page> pagelist in viewedPages.Values)
                {
                    RemoveDocumentPages(pDocument, pagelist);
                }

                // Removes pages in place, so lists handed over by UpdateThumbnailPages and
                // DoSearchResultsUpdated lose the pages too.
                RemoveDocumentPages(pDocument, protectedThumbnailPages);
                RemoveDocumentPages(pDocument, searchResultPages);

                if (protectedTextPage != null && pDocument == protectedTextPage.Document)
                {
                    protectedTextPage = null;
                }
            }

            // schedule timer to run again soon to cleanup any now-unreferenced pages
            collectionTimer.Interval = 2000;
            collectionTimer.Start();
        }

        /// <summary>
        /// Used when the render engine changes. It unloads every registered page that has a
        /// document, including viewed and protected pages.
        /// </summary>
        private void UnloadAllPages()
        {
            foreach (Page page in pageItems.Keys)
            {
                if ((page != null) && (page.Document != null))
                {
                    page.UnloadPage(true);
                }
            }
        }


        /// <summary>
        /// Update when pages are viewed
        /// </summary>
        internal void UpdateViewedPages(DocumentView pDocumentView, List<PageView> pPageViewList)
        {
            // The view's list object is kept and refilled, so a null list clears it; a view's
            // entry is never removed here.
            collectionTimer.Stop();

            List<Page> pageList = null;

            lock (syncRoot)
            {
                if (!viewedPages.TryGetValue(pDocumentView, out pageList))
                {
                    pageList = new List<Page>();
                    viewedPages[pDocumentView] = pageList;
                }

                pageList.Clear();

                if (pPageViewList != null)
                {
                    foreach (PageView pageView in pPageViewList)
                    {
                        pageList.Add(pageView.Page);
                    }
                }
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// The caller's list object itself becomes the protected set; null empties the current set.
        /// </summary>
        internal void UpdateThumbnailPages(List<Page> pPageList)
        {
            collectionTimer.Stop();

            lock (syncRoot)
            {
                if (pPageList != null)
                {
                    protectedThumbnailPages = pPageList;
                }
                else
                {
                    protectedThumbnailPages.Clear();
                }
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// Same rule as UpdateThumbnailPages: the caller's list becomes the search set, and null
        /// empties it.
        /// </summary>
        public void DoSearchResultsUpdated(List<Page> pPageList)
        {
            collectionTimer.Stop();

            lock (syncRoot)
            {
                if (pPageList != null)
                {
                    searchResultPages = pPageList;
                }
                else
                {
                    searchResultPages.Clear();
                }
            }

            collectionTimer.Start();
        }

        /// <summary>
        /// Only one page is text-protected at a time; a new call replaces the old page, and null
        /// removes protection.
        /// </summary>
        public void ProtectTextPage(Page pPage)
        {
            collectionTimer.Stop();

            protectedTextPage = pPage;

            collectionTimer.Start();
        }
    }
}
