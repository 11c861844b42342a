/*
 * Renders page set thumbnails on a thread-pool thread and keeps the item image caches in step with
 * document events. Start and Stop move a four-state status under a lock. CacheImages reads that
 * status on each pass, builds at most one item per pass, and repaints the view through
 * BeginInvoke. When every item has its annotations drawn, the loop runs memory management and
 * stops. Event handlers either clear whole caches, deleting their disk files, or clear only the
 * annotation layers, and then request a repaint on the view's thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Utilities.Threading;
using DradeZa;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Framework.Support.Annotations;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Framework.Tabs.PageSet
{
  class PageSetRenderThread
  {
    /// <summary>
    /// The render status
    /// </summary>
    public enum PageSetRenderStatus
    {
      Start,
      Running,
      Stopping,
      Stopped
    }

    #region Private Variables
    /// <summary>
    /// Counts running CacheImages calls; an error is reported when a second one starts while
    /// another is still running.
    /// </summary>
    static int count = 0;

    private PageSetView pageSetView;        // page set view
    private PageSetRenderStatus renderStatus;    // the status of our render
    private object locker;                  // the lock for accessing renderStatus
    #endregion

    #region Constructor
    public PageSetRenderThread(PageSetView pPageSetView)
    {
      // Setup
      locker = new object();
      pageSetView = pPageSetView;
      renderStatus = PageSetRenderStatus.Stopped;

      // Listen to the annotation manager
      if (Redline.Core != null)
      {
        // Handlers are attached only if Redline.Core exists when this object is constructed.
        Redline.Core.OnAnnotationsRebuild += new HandlerDocumentString(Core_OnAnnotationsRebuild);
        Redline.Core.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler(BatchAnnotationManager_OnEndBatch);

        DradeZa.Documents docs = Redline.Core.Documents;
        docs.OnAnnotationAdd += new HandlerAnnotation(docs_OnAnnotationChanged);
        docs.OnAnnotationDelete += new HandlerAnnotation(docs_OnAnnotationChanged);
        docs.OnAnnotationUpdate += new HandlerAnnotation(docs_OnAnnotationChanged);
        docs.OnOptionalContentChanged += new HandlerDocument(docs_OnOptionalContentChanged);
        docs.OnPageUnloaded += new HandlerPageBool(docs_OnPageUnloaded);
        docs.OnDocClose += new HandlerDocument(docs_OnDocClose);
      }
    }
    #endregion

    #region Document Events

    void docs_OnDocClose(Document doc)
    {
      // Closing a document that is not dirty leaves its cached images in place.
      if (doc == null || !doc.IsDirty)
        return;

      // only clear the images if the document is in the file
      if (pageSetView.PageSetBEXFile.ContainsDocument(doc))
        SetPageSetImageCacheToDirty(doc, true);
    }


    void docs_OnOptionalContentChanged(Document doc)
    {
        // Temp documents are ignored; for other documents every item's cache is fully cleared.
        if (doc != null && !doc.IsTemp)
            SetPageSetImageCacheToDirty(doc, true);
    }

    /// <summary>
    /// This method clears the image caches of all items of a document
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="pIssueRepaint"></param>
    private bool SetPageSetImageCacheToDirty(Document doc, bool pIssueRepaint)
    {
      if (doc != null)
      {
        // Each matching item gets ClearContents(true), which also deletes its disk file and forces
        // a full render; returns true when at least one item was found.
        List<PageSetItem> list = pageSetView.PageSetBEXFile.GetPageSetItemsFromDoc(doc);
        if (list != null && list.Count > 0)
        {
          foreach (var item in list)
            item.ImageCache.ClearContents(true);
          if (pIssueRepaint)
            pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));
          return true;
        }
      }
      return false;
    }

    void docs_OnAnnotationChanged(Annotation annot)
    {
      // Single changes are ignored while a batch is queuing; BatchAnnotationManager_OnEndBatch
      // handles those pages when the batch ends.
      if (Redline.Core.BatchAnnotationManager.AnyQueing)
        return;

      if (annot != null  && !annot.Document.IsTemp)
      {
        Invalidate(annot.Page, true);
      }
    }

    private void docs_OnPageUnloaded(Page pPage, bool loaded)
    {
        // Acts only when the loaded flag is true and the document is not temp, and clears the
        // item's whole cache.
        if (loaded && pPage != null && !pPage.Document.IsTemp)
        {
            MarkPageSetImageCacheDirty(pPage, true);
        }
    }

    void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pAnnList, string pDoc, bool pEndBatchCall, bool pIsDelete, bool pEndUndoRedoBatch)
    {
      // Clears each page's annotation layer without a repaint, then issues a single repaint if any
      // item matched.
      bool dirty = false;
      foreach (BatchAnnotationManager.AnnEventItem item in pAnnList)
      {
        if (item != null)
          dirty |= Invalidate(item.Annotation.Page, false);
      }

      if (dirty)
        pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));
    }

    /// <summary>
    /// This method clears the annotation image of the page's item
    /// </summary>
    /// <param name="pPage"></param>
    private bool Invalidate(Page pPage, bool pIssueRepaint)
    {
      if (pPage != null)
      {
        // Only the annotation layer is cleared, so the next Build redraws annotations over the
        // kept page image.
        PageSetItem pp = pageSetView.PageSetBEXFile.GetPageSetItem(pPage, false);
        if (pp != null)
        {
          pp.ImageCache.ClearAnnotations();
          if (pIssueRepaint)
            pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));

          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// This method clears the image cache of the page's item
    /// </summary>
    /// <param name="pPage"></param>
    private bool MarkPageSetImageCacheDirty(Page pPage, bool pIssueRepaint)
    {
        if (pPage != null)
        {
            PageSetItem pp = pageSetView.PageSetBEXFile.GetPageSetItem(pPage, false);
            if (pp != null)
            {
                pp.ImageCache.ClearContents(true);
                if (pIssueRepaint)
                    pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This handles an annotation rebuild event for the renderer
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="newCmd"></param>
    void Core_OnAnnotationsRebuild(Document doc, string newCmd)
    {
      // Clears the annotation layers of every item of the document and repaints once.
      List<PageSetItem> list = pageSetView.PageSetBEXFile.GetPageSetItemsFromDoc(doc);
      if (list != null && list.Count > 0)
      {
        foreach (var item in list)
          item.ImageCache.ClearAnnotations();
        pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));
      }
    }
    #endregion

    private bool Match()
    {
      // Also true when there are no items, which keeps Start from queuing a worker.
      bool match = true;
      List<PageSetItem> list = pageSetView.GetPageSetItems();
      if (list != null && list.Count > 0)
      {
        foreach (PageSetItem item in list)
        {
          match = match & item.ImageCache.AreAnnotationsDrawn();
          if (!match)
            break;
        }
      }
      return match;
    }

    /// <summary>
    /// Starts our thread
    /// </summary>
    public void Start()
    {
      bool acquired = false;
      try
      {
          Monitor.Enter(locker, ref acquired);
        switch (renderStatus)
        {
          // If the queued worker has not started yet and everything is already drawn, the status
          // is set to Stopped, so the worker returns on its first check.
          case PageSetRenderStatus.Start:
            if (Match())
              renderStatus = PageSetRenderStatus.Stopped;
            break;
          case PageSetRenderStatus.Stopped:
            if (Match())
              renderStatus = PageSetRenderStatus.Stopped;
            else
            {
              // A new worker is queued only from Stopped and only when some item still needs
              // drawing.
              ThreadPool.QueueUserWorkItem(new WaitCallback(CacheImages));
              renderStatus = PageSetRenderStatus.Start;
            }
            break;
          case PageSetRenderStatus.Running:
            renderStatus = PageSetRenderStatus.Running;
            break;
          case PageSetRenderStatus.Stopping:
            // Cancels a pending stop, so the running loop keeps going instead of a second worker
            // being queued.
            renderStatus = PageSetRenderStatus.Running;
            break;
        }
      }
      finally
      {
        if(acquired)
            Monitor.Exit(locker);
      }
    }

    /// <summary>
    /// Stops our thread
    /// </summary>
    public void Stop()
    {
      bool acquired = false;
      try
      {
          Monitor.Enter(locker, ref acquired);
        // Only requests a stop; the loop sees Stopping at its next check and sets Stopped itself.
        if (renderStatus != PageSetRenderStatus.Stopped)
          renderStatus = PageSetRenderStatus.Stopping;
      }
      finally
      {
        if(acquired)
            Monitor.Exit(locker);
      }
    }

    /// <summary>
    /// Builds the item images until all of them are drawn
    /// </summary>
    /// <param name="state"></param>
    private void CacheImages(object state)
    {
      try
      {
        if (count > 0)
          PDFUtil.Report.Err("PageSets:", "Too many threads running symotaniously!");
        count++;
        bool match = false;
        while (true)
        {
          bool acquiredL = false;
          try
          {
              Monitor.Enter(locker, ref acquiredL);
            // match holds the result from the previous pass; it is false on the first pass, so at
            // least one pass always runs.
            switch (renderStatus)
            {
              case PageSetRenderStatus.Start:
              case PageSetRenderStatus.Running:
                // Check for a full match
                if (match)
                {
                  PageSetMemoryManagment();
                  renderStatus = PageSetRenderStatus.Stopped;
                  return;
                }
                else
                  renderStatus = PageSetRenderStatus.Running;
                break;
              case PageSetRenderStatus.Stopping:
              case PageSetRenderStatus.Stopped:
                renderStatus = PageSetRenderStatus.Stopped;
                return;
            }
          }
          finally
          {
            if(acquiredL)
                Monitor.Exit(locker);
          }

          // Sleeps outside the lock so that Start and Stop can change the status between passes.
          Thread.Sleep(10);

          // Run through all the items, in case the data has changed
          match = true;
          List<PageSetItem> list = pageSetView.GetPageSetItems();
          if (list != null)
          {
            if (list.Count > 0)
            {
              // Check and build
              foreach (PageSetItem item in list)
              {
                // Checks whether every item is already drawn before building, so a pass that finds
                // nothing left to build exits on the next iteration.
                match = match & item.ImageCache.AreAnnotationsDrawn();
                if (!match)
                {
                  break;
                }
              }
              foreach (PageSetItem item in list)
              {
                // Builds items in list order and stops after the first Build that reports success,
                // so each pass draws at most one item before repainting.
                if (item.ImageCache.Build())
                {
                  pageSetView.BeginInvoke(new Handler(pageSetView.Invalidate));
                  break;
                }
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e);
        // Kill it off
        bool acquired = false;
        try
        {
            Monitor.Enter(locker, ref acquired);
          // After an error the status is forced to Stopped, so the next Start can queue a new
          // worker.
          if (renderStatus != PageSetRenderStatus.Stopped)
            renderStatus = PageSetRenderStatus.Stopped;
        }
        finally
        {
          if(acquired)
              Monitor.Exit(locker);
        }
      }
      finally
      {
        count--;
      }
    }

    private void PageSetMemoryManagment()
    {
      // Uses every item in the file, not just the ones the view returns.
      List<PageSetItem> list = pageSetView.PageSetBEXFile.GetAllPageSetItemsInFile();
      List<PageSetItemImageCache> caches =
        new List<PageSetItemImageCache>();

      // Figure out how big we are here.
      int sizeBytes = 0;
      foreach (PageSetItem item in list)
      {
        // Candidates must be fully drawn and not drawn for more than 2 seconds, but every item's
        // size counts towards the total.
        if (item.ImageCache.AreAnnotationsDrawn() && item.ImageCache.IsPressley())
          caches.Add(item.ImageCache);
        sizeBytes += item.ImageCache.Size();
      }
      caches.Sort();
      // Acts only when there are more than four candidates and the total exceeds 33554432 bytes
      // (32 MiB).
      if (caches.Count > 4 && sizeBytes > 33554432)
      {
        // Walks from the least recently drawn candidate and stops before index 4, so the five most
        // recent candidates stay in memory; with 8 candidates, indices 7, 6 and 5 are written to
        // disk.
        for (int i = caches.Count - 1; i > 4 && sizeBytes > 33554432; i--)
        {
          // Cache(true) drops the bitmaps, so the size added back is usually 0 and the total falls
          // by that item's former size.
          sizeBytes -= caches[i].Size();
          caches[i].Cache(true);
          sizeBytes += caches[i].Size();
        }
      }
    }
  }
}
