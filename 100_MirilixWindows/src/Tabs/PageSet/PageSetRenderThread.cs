using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Dependencies;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// This is the thread class that builds the image cache for PageSet Items.  It basically just
    /// keeps going until all the page set items (or enough of them) in the grid's view have a
    /// cached bitmap image that is the right size.  It also takes care of keeping the memory
    /// usage down by popping off page images that have been sitting unused for awhile (if you
    /// don't look at 'em, we'll throw 'em away).  Another thing it does is clear page items'
    /// cached annotation image when an annotation for the page has changed.
    /// </summary>
    internal class PageSetRenderThread
    {
        /// <summary>
        /// Start means a worker has been queued but has not yet reached its loop; Running means the
        /// loop is active. Stopping asks the loop to exit at its next pass, and Stopped means no
        /// worker is active.
        /// </summary>
        public enum PageSetRenderStatus { Start, Running, Stopping, Stopped };

        private const int RENDER_SLEEP = 10;
        private const int MAX_RENDER_THREADS = 1;
        private static int THREAD_COUNT = 0;
        /// <summary>
        /// Shift binds looser than multiplication, so this is (32 * 1) &lt;&lt; 20 = 33,554,432
        /// bytes.
        /// </summary>
        private const int TOTAL_IMAGE_CACHE_MEMORY_LIMIT = 32 * 1 << 20;   // 32 MB
        private PageSetView m_oPageSetView;
        private PageSetRenderStatus m_ePageSetRenderStatus;
        private object m_oSyncRoot;
        public PageSetRenderThread(PageSetView pPageSetView)
        {
            m_oSyncRoot = new object();
            m_oPageSetView = pPageSetView;
            m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
            // Handlers are only attached when Core exists, so a thread made without it never
            // reacts to document or markup changes.
            if (Redline.Core != null)
            {
                Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
                Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;

                Documents oDocs = Redline.Core.Documents;
                oDocs.OnAnnotationAdd += Documents_OnAnnotationUpdate;
                oDocs.OnAnnotationDelete += Documents_OnAnnotationUpdate;
                oDocs.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
                oDocs.OnOptionalContentChanged += Documents_OnOptionalContentChanged;
                oDocs.OnPageUnloaded += docs_OnPageUnloaded;
                oDocs.OnPageLoaded += docs_OnPageLoaded;
                oDocs.OnDocClose += Documents_OnDocClose;
            }
        }

        private void Documents_OnDocClose(object sender, DocumentCloseEventArgs e)
        {
            // Only a document closed with unsaved changes has its thumbnails dropped, since its
            // page images may differ from the file on disk.
            if (e.Document == null || !e.Document.IsDirty)
                return;
            if (m_oPageSetView.PageSetBEXFile.ContainsDocument(e.Document))
            {
                this.ClearContents(e.Document, true);
            }
        }

        private void Documents_OnOptionalContentChanged(Document pDocument, DradeZa.OptionalContent.OCChangedModeEnum pChangeMode)
        {
            if (pDocument == null || pDocument.IsTemp)
                return;             // This code is overkill when OCs are changed and saved
            // Re-load thumbnails for pages that contain the changed document (Groups/Layers can span documents)
            if (pChangeMode != DradeZa.OptionalContent.OCChangedModeEnum.AutoVisDoc)
                this.ClearContents(pDocument, true);
        }

        /// <summary>
        /// This handles the rebuilding annotations (not redraw!) event and clears the cached
        /// annotation images for all page set items using that page.
        /// </summary>
        /// <param name="pDocument">Document that annotations are rebuilt on</param>
        /// <param name="pString">text passed with the rebuild event</param>
        private void Core_OnAnnotationsRebuild(Document pDocument, string pString)
        {
            // This covers every page set item using the document, not just the visible ones.
            List<PageSetItem> oPSIList = m_oPageSetView.PageSetBEXFile.GetPageSetItemList(pDocument);
            if (oPSIList != null && oPSIList.Count > 0)
            {
                foreach (var oPSI in oPSIList)
                {
                    oPSI.ImageCache.ClearAnnotations();
                }
                // BeginInvoke sends the repaint to the view's UI thread, because these events can
                // fire on other threads.
                m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
            }
        }

        private void Documents_OnAnnotationUpdate(DradeZa.Annotations.Annotation pAnnotation)
        {
            // Avoid flooding this method
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
                return;
            // Temp documents are skipped because they back no page set item.
            if (pAnnotation != null && !pAnnotation.Document.IsTemp)
            {
                this.ClearAnnotations(pAnnotation.Page, true);
            }
        }

        private void docs_OnPageUnloaded(Page pPage, bool pUnloadThumbnail)
        {
            // Cached images are only cleared when the unload also drops the thumbnail.
            if (pUnloadThumbnail && pPage != null && !pPage.Document.IsTemp)
            {
                this.ClearContents(pPage, true);
            }
        }
        private void docs_OnPageLoaded(Page pPage)
        {
            // When BEXFile.m_eBatchMatchType == SetsBatchMatchType.SlipSheet we are using a temporary PDF.
            if (m_oPageSetView.PageSetBEXFile.m_eBatchMatchType == PageSetBEXFile.SetsBatchMatchType.SlipSheet)
                if (pPage != null && !pPage.Document.IsTemp && !pPage.Document.IsClosed && Redline.Core.FindDocumentContext(pPage.Document) != null)
                    this.ClearContents(pPage, true);
        }

        private void BatchAnnotationManager_OnEndBatch(System.Collections.Generic.List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            bool bCleared = false;
            foreach (AnnEventItem oItem in pAnnots)
            {
                if (oItem != null)
                    bCleared |= this.ClearAnnotations(oItem.Annotation.Page, false);
            }
            if (bCleared)
                m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
        }

        /// <summary>
        /// Clears the cached annotation image for the page set item that uses the specified page
        /// </summary>
        /// <param name="pPage">page used by page set item</param>
        /// <param name="pInvalidate">true if cache should be invalidated after image has been cleared</param>
        /// <returns>true if page is used by a page set item</returns>
        private bool ClearAnnotations(Page pPage, bool pInvalidate)
        {
            if (pPage != null)
            {
                PageSetItem oPSI = m_oPageSetView.PageSetBEXFile.GetPageSetItem(pPage, false);
                if (oPSI != null)
                {
                    oPSI.ImageCache.ClearAnnotations();
                    if (pInvalidate)
                        m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the cached contents image for the page set item that uses the specified page
        /// </summary>
        /// <param name="pPage">page used by page set item</param>
        /// <param name="pInvalidate">true if cache should be invalidated after image has been cleared</param>
        /// <returns>true if page is used by a page set item</returns>
        private bool ClearContents(Page pPage, bool pInvalidate)
        {
            if (pPage != null)
            {
                PageSetItem oPSI = m_oPageSetView.PageSetBEXFile.GetPageSetItem(pPage, false);
                if (oPSI != null)
                {
                    oPSI.ImageCache.ClearContents(true);
                    if (pInvalidate)
                        m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the cached contents image for the page set item that uses the specified document
        /// </summary>
        /// <param name="pDocument">document used by page set item</param>
        /// <param name="pInvalidate">true if cache should be invalidated after image has been cleared</param>
        /// <returns>true if at least one page in the document is used by a page set item</returns>
        private bool ClearContents(Document pDocument, bool pInvalidate)
        {
            if (pDocument != null)
            {
                List<PageSetItem> oPSIList = m_oPageSetView.PageSetBEXFile.GetPageSetItemList(pDocument);
                if (oPSIList != null && oPSIList.Count > 0)
                {
                    foreach (var oPSI in oPSIList)
                    {
                        oPSI.ImageCache.ClearContents(true);
                    }
                    if (pInvalidate)
                        m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This is true when nothing is visible, since an empty or null list counts as all built.
        /// </summary>
        private bool CheckAllBuilt()
        {
            bool bReturn = true;
            List<PageSetItem> oVisiblePSIList = m_oPageSetView.GetVisiblePageSetItems();
            if (oVisiblePSIList != null && oVisiblePSIList.Count > 0)
                foreach (PageSetItem oPSI in oVisiblePSIList)
                {
                    if ((bReturn &= oPSI.ImageCache.HasCachedImage()) == false)
                        break;
                }
            return bReturn;
        }

        public void Start()
        {
            lock (m_oSyncRoot)
            {
                // All transitions happen under m_oSyncRoot, so Start and Stop cannot race the
                // worker's check at the top of its loop.
                switch (m_ePageSetRenderStatus)
                {
                    case PageSetRenderStatus.Start:
                        // A queued worker has not started yet; if everything is already cached,
                        // setting Stopped makes it exit on its first check.
                        if (CheckAllBuilt())
                            m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
                        break;
                    case PageSetRenderStatus.Stopped:
                        if (CheckAllBuilt())
                            m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
                        else
                        {
                            // A new worker is queued only from Stopped, so at most one loop runs
                            // for each instance.
                            ThreadPool.QueueUserWorkItem(PageRender);
                            m_ePageSetRenderStatus = PageSetRenderStatus.Start;
                        }
                        break;
                    case PageSetRenderStatus.Running:
                    case PageSetRenderStatus.Stopping:
                        // A loop that is still active is told to keep going, which cancels a
                        // pending Stop without queuing a second worker.
                        m_ePageSetRenderStatus = PageSetRenderStatus.Running;
                        break;
                    default:
                        break;
                }
            }
        }

        public void Stop()
        {
            lock (m_oSyncRoot)
            {
                // This only sets a request; the worker sees it at the top of its next pass and
                // then sets Stopped itself. With no worker running the state stays Stopped.
                if (m_ePageSetRenderStatus != PageSetRenderStatus.Stopped)
                    m_ePageSetRenderStatus = PageSetRenderStatus.Stopping;
            }
        }

        // CanClose returns TRUE if the Doc doesn’t contain any stamps in any visible grid 
        // thumbnail, that have not already been cached.
        private void UpdatePageSetItemsCanClose(bool pCanClose, List<PageSetItem> pVisiblePSIList)
        {
            // Several items can share one document, so the last write to a document's CanClose
            // wins.
            foreach (PageSetItem oPSI in pVisiblePSIList)
            {
                PageSetDocument oPSDoc = m_oPageSetView.PageSetBEXFile.GetPageSetDocument(oPSI.DocumentFileName);
                if (oPSDoc != null)
                    oPSDoc.CanClose = pCanClose;

            }
        }


        /// <summary>
        /// The method is async void so it can await the cache build. Any exception after the first
        /// await cannot reach the caller, so the catch below is the only handler.
        /// </summary>
        private async void PageRender(Object pParam)
        {
            List<PageSetItem> oHeldPSIList = null;
            try
            {
                #region Standard Thread Startup
                // This only reports the problem; it does not prevent a second loop from running.
                if (Interlocked.Increment(ref THREAD_COUNT) > MAX_RENDER_THREADS)
                    PDFUtil.Report.Err("PageSets:", "Too many threads running simultaneously!");
                // The counter is static and updated atomically, so it is shared by all views.
                bool bAllBuilt = false;
                #endregion
                while (true)
                {
                    lock (m_oSyncRoot)
                    {
                        switch (m_ePageSetRenderStatus)
                        {
                            case PageSetRenderStatus.Start:
                            case PageSetRenderStatus.Running:
                                // bAllBuilt is from the previous pass, so the loop makes at least
                                // one render pass. It ends by trimming memory once everything
                                // visible is cached.
                                if (bAllBuilt)
                                {
                                    ReduceCachedImages();
                                    m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
                                    return;
                                }
                                m_ePageSetRenderStatus = PageSetRenderStatus.Running;
                                break;
                            case PageSetRenderStatus.Stopping:
                            case PageSetRenderStatus.Stopped:
                                m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
                                return;
                        }
                    }
                    // The short sleep gives the UI thread room between passes.
                    Thread.Sleep(RENDER_SLEEP);
                    List<PageSetItem> oVisiblePSIList = m_oPageSetView.GetVisiblePageSetItems();
                    bAllBuilt = true;
                    if (oVisiblePSIList != null)
                    {
                        if (oVisiblePSIList.Count > 0)
                        {
                            // Items held by an earlier pass that are no longer visible can close again.
                            if (oHeldPSIList != null)
                                UpdatePageSetItemsCanClose(true, oHeldPSIList.FindAll(oPSI => !oVisiblePSIList.Contains(oPSI)));
                            // Conversion of ClearAllCanClose from PageSetThumbnail
                            UpdatePageSetItemsCanClose(false, oVisiblePSIList);
                            oHeldPSIList = oVisiblePSIList;
                            // Conversion of BuildAllCachedPage and CheckAllBuilt from PageSetThumbnail
                            foreach (PageSetItem oPSI in oVisiblePSIList)
                            {
                                // This only records whether every item already has an image; it
                                // stops at the first missing one.
                                if ((bAllBuilt &= oPSI.ImageCache.HasCachedImage()) == false)
                                    break;
                            }
                            foreach (PageSetItem oPSI in oVisiblePSIList)
                            {
                                // Only one image is built per pass, and the view is redrawn after
                                // each, so thumbnails appear one at a time and Stop is checked
                                // between them.
                                if (await oPSI.ImageCache.TryBuildCachedImage())
                                {
                                    m_oPageSetView.BeginInvoke(new Handler(m_oPageSetView.Invalidate));
                                    break;
                                }
                            }
                            // CanClose is false while the images build and is set back to true
                            // once every visible image is cached.
                            UpdatePageSetItemsCanClose(bAllBuilt, oVisiblePSIList);
                            oHeldPSIList = bAllBuilt ? null : oVisiblePSIList;
                        }
                    }
                    //false out the canClose flag for Pageset Items seen here
                    //run BuildCachedImage if at least which the visible pageset items builds
                    //if a pageset item builds invalidate the display
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                lock (m_oSyncRoot)
                {
                    // Any failure leaves the state Stopped, so the next Start can queue a new
                    // worker.
                    if (m_ePageSetRenderStatus != PageSetRenderStatus.Stopped)
                        m_ePageSetRenderStatus = PageSetRenderStatus.Stopped;
                }
            }
            finally
            {
                // This runs on every exit path, including the returns made from inside the lock.
                // Documents still held for uncached images can close once rendering stops.
                try
                {
                    if (oHeldPSIList != null)
                        UpdatePageSetItemsCanClose(true, oHeldPSIList);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
                Interlocked.Decrement(ref THREAD_COUNT);
            }
        }

        /// <summary>
        /// This method decreases the size of cached images when the total amount of memory
        /// used for cached images surpasses a set limit.
        /// </summary>
        private void ReduceCachedImages()
        {
            List<PageSetItem> oPSIList = m_oPageSetView.PageSetBEXFile.GetPageSetItemList();
            List<PageSetItemImageCache> oIDList = new List<PageSetItemImageCache>();
            int nTotalMemory = 0;
            // first add all the ones that have been sitting idle a long time to purge list
            foreach (PageSetItem oPSI in oPSIList)
            {
                // Every item counts toward the memory total, but only idle items that have an
                // image can be compressed.
                if (oPSI.ImageCache.HasCachedImage() && oPSI.ImageCache.CheckLastDrawTimeLimit())
                    oIDList.Add(oPSI.ImageCache);
                nTotalMemory += oPSI.ImageCache.GetTotalMemory();
            }
            // The sort order comes from PageSetItemImageCache's comparison. The loop below works
            // from the end of the list.
            oIDList.Sort();
            // if total memory usage is too great, trash extra cached entries that haven't been used in awhile
            const int MIN_CACHES = 4;
            if ((oIDList.Count > MIN_CACHES) && (nTotalMemory > TOTAL_IMAGE_CACHE_MEMORY_LIMIT))
            {
                // The loop stops above index MIN_CACHES, so entries 0 through 4 (five of them) are
                // never compressed. It ends as soon as the total drops under the limit.
                for (int i = oIDList.Count - 1; (i > MIN_CACHES) && (nTotalMemory > TOTAL_IMAGE_CACHE_MEMORY_LIMIT); i--)
                {
                    // The memory figure is re-measured after compressing, so the total reflects
                    // the real saving, not an estimate.
                    nTotalMemory -= oIDList[i].GetTotalMemory();
                    oIDList[i].CompressContentsBmp(true);
                    nTotalMemory += oIDList[i].GetTotalMemory();
                }
            }
        }
    }
}
