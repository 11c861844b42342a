/*
 * Caches thumbnail bitmap responses from the render services with least-recently-used eviction,
 * using the same scheme as the other page cache. A counter that only grows supplies the keys: a
 * stored response takes the next value, and a cache hit is re-keyed with a new one. ThinCache then
 * removes the smallest keys, which are the oldest uses. Document events subscribed in the
 * constructor dispose stale entries, per page or per document. Only requests whose RequestType is
 * Thumbnail are stored or served, and every dictionary access locks on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Core.Application.Rendering.RenderServices.Bitmap;

namespace Mirilix.Core.Application.Rendering
{
  public class PageRenderCache_RS: IPageRenderCache_RS, IDisposable
  {
    private const int MAX_THUMBNAIL_CACHE_SIZE_DEFAULT = 100;

    /// <summary>
    /// The ascending order of the keys is the order of last use. Responses stored here are disposed
    /// by the cache when they are evicted or purged.
    /// </summary>
    private readonly Dictionary<ulong, RenderToBitmapResponse> _thumbnailCache;
    /// <summary>
    /// A weak reference, so the cache alone does not keep the documents alive. DisconnectEvents
    /// does nothing once the target has been collected.
    /// </summary>
    private readonly WeakReference<Documents> _docs;
    /// <summary>
    /// Pre-incremented on every insertion, so keys start at 1 and never repeat while the counter
    /// grows.
    /// </summary>
    private ulong _index = 0;
    /// <summary>
    /// Set to zero only by Dispose, which turns ThinCache into a full clear.
    /// </summary>
    private int _maxThumbnailCacheSize;

    public PageRenderCache_RS(Documents docs, int maxThumbnailCacheSize = 0)
    {
      if(docs == null)
      {
        throw new ArgumentException("docs cannot be null");
      }
      _docs = new WeakReference<Documents>(docs);
      // Values of zero or less give the default of 100.
      _maxThumbnailCacheSize = maxThumbnailCacheSize > 0 ? maxThumbnailCacheSize : MAX_THUMBNAIL_CACHE_SIZE_DEFAULT;
      _thumbnailCache = new Dictionary<ulong, RenderToBitmapResponse>();
      ConnectEvents();
    }

    public bool ContainsResponse(RenderToBitmapRequest renderRequest)
    {
      lock(_thumbnailCache)
      {
        // Matches thumbnail requests on page only, so any cached response for the page counts,
        // whatever its scale.
        return renderRequest.RequestType == RenderRequestType.Thumbnail && _thumbnailCache.Values.Any(r => r.Request.Page == renderRequest.Page);
      }
    }

    /// <summary>
    /// Finds the first cached entry for the same page and moves it to a new, highest key so
    /// eviction treats it as just used. The response is returned without being removed. Null is
    /// returned for other request types, on a miss, or after an exception is reported.
    /// </summary>
    public RenderToBitmapResponse GetReponse(RenderToBitmapRequest renderPageRequest)
    {
      lock(_thumbnailCache)
      {
        if(renderPageRequest.RequestType == RenderRequestType.Thumbnail)
        {
          try
          {
            KeyValuePair<ulong, RenderToBitmapResponse> value = _thumbnailCache.FirstOrDefault(p => p.Value?.Request.Page == renderPageRequest.Page);
            if(value.Value != null)
            {
              _thumbnailCache.Remove(value.Key);
              // Example: with a limit of 2, A at key 1 and B at key 2, reading A gives it key 3.
              // The next put uses key 4 and evicts B, the smallest key.
              _thumbnailCache.Add(++_index, value.Value);
              return value.Value;
            }
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
        }
        return null;
      }
    }

    public void PutResponse(RenderToBitmapResponse response)
    {
      // Any other request type is ignored, and the caller keeps the response.
      if(response.Request.RequestType == RenderRequestType.Thumbnail)
      {
        try
        {
          lock (_thumbnailCache)
          {
            _thumbnailCache.Add(++_index, response);
            // Evicts at once, so after a put the count never exceeds the limit.
            ThinCache();
          }
        }
        catch (Exception ex)
        {
          PDFUtil.Report.Err(ex);
        }
      }
    }

    public void PurgeResponses(List<Page> pages)
    {
      lock(_thumbnailCache)
      {
        try
        {
          // ToList materialises the matching keys first, which lets the lazy Select remove each
          // key from the dictionary without invalidating an enumeration.
          foreach (RenderToBitmapResponse val in _thumbnailCache.Where(c => pages.Any(p => c.Value.Request.Page == p)).Select(c => c.Key).ToList().Select(c =>
          {
            RenderToBitmapResponse renderResponse = _thumbnailCache[c];
            _thumbnailCache.Remove(c);
            return renderResponse;
          }))
          {
            if(val != null)
            {
              val.Dispose();
            }
          }
        }
        catch (Exception ex)
        {
          PDFUtil.Report.Err(ex);
        }
      }
    }

    public void Dispose()
    {
      // A limit of zero makes the following ThinCache remove and dispose every entry.
      _maxThumbnailCacheSize = 0;
      // Runs under the same lock as every other access to the dictionary.
      lock (_thumbnailCache)
      {
        ThinCache();
      }
      DisconnectEvents();
    }

    private void ConnectEvents()
    {
      Documents docs;
      if(_docs.TryGetTarget(out docs))
      {
        docs.OnPagesDeleted += PagesDeleted;
        docs.OnPageRotate += PageRotated;
        docs.OnPageUnloaded += PageUnloaded;
        docs.OnOptionalContentChanged += OptionalContentChanged;
        docs.OnAnnotationAdd += AnnotationUpdated;
        docs.OnAnnotationUpdate += AnnotationUpdated;
        docs.OnAnnotationDelete += AnnotationUpdated;
      }
    }

    private void DisconnectEvents()
    {
      Documents docs;
      if(_docs.TryGetTarget(out docs))
      {
        docs.OnPagesDeleted -= PagesDeleted;
        docs.OnPageRotate -= PageRotated;
        docs.OnPageUnloaded -= PageUnloaded;
        docs.OnOptionalContentChanged -= OptionalContentChanged;
        docs.OnAnnotationAdd -= AnnotationUpdated;
        docs.OnAnnotationUpdate -= AnnotationUpdated;
        docs.OnAnnotationDelete -= AnnotationUpdated;
      }
    }

    /// <summary>
    /// Ignores the page numbers and drops every entry whose page belongs to the document.
    /// </summary>
    private void PagesDeleted(Document doc, List<int> pages)
    {
      lock(_thumbnailCache)
      {
        foreach(RenderToBitmapResponse val in _thumbnailCache.Where(delegate(KeyValuePair<ulong, RenderToBitmapResponse> entry)
        {
          // The page is read as a DocObject to reach its Document.
          DocObject pageObject = entry.Value.Request.Page;
          return pageObject.Document == doc;
        }).Select(entry => entry.Key).ToList().Select(c =>
        {
          RenderToBitmapResponse renderResponse = _thumbnailCache[c];
          _thumbnailCache.Remove(c);
          return renderResponse;
        }))
        {
          if(val != null)
          {
            val.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Shared by the rotation, thumbnail-unload and annotation handlers.
    /// </summary>
    private void RemovePageEntries(Page page)
    {
      lock (_thumbnailCache)
      {
        // Enumerates a copy of the entries, so every entry for the page is removed even though the
        // dictionary changes during the loop.
        foreach (KeyValuePair<ulong, RenderToBitmapResponse> kvp in _thumbnailCache.ToList())
        {
          if (kvp.Value.Request.Page == page)
          {
            _thumbnailCache.Remove(kvp.Key);
            kvp.Value.Dispose();
          }
        }
      }
    }

    private void PageRotated(Page page)
    {
      RemovePageEntries(page);
    }

    /// <summary>
    /// Entries are kept when the page is unloaded without its thumbnail.
    /// </summary>
    private void PageUnloaded(Page page, bool unloadThumbnail)
    {
      if (!unloadThumbnail)
      {
        return;
      }
      RemovePageEntries(page);
    }

    /// <summary>
    /// Every optional content change drops all of the document's entries, whatever the mode.
    /// </summary>
    private void OptionalContentChanged(Document doc, OCChangedModeEnum mode)
    {
      lock(_thumbnailCache)
      {
        foreach(RenderToBitmapResponse val in _thumbnailCache.Where(delegate(KeyValuePair<ulong, RenderToBitmapResponse> entry)
        {
          DocObject pageObject = entry.Value.Request.Page;
          return pageObject.Document == doc;
        }).Select(entry => entry.Key).ToList().Select(c =>
        {
          RenderToBitmapResponse renderResponse = _thumbnailCache[c];
          _thumbnailCache.Remove(c);
          return renderResponse;
        }))
        {
          if(val != null)
          {
            val.Dispose();
          }
        }
      }
    }

    private void AnnotationUpdated(Annotation pAnnot)
    {
      RemovePageEntries(pAnnot.Page);
    }

    /// <summary>
    /// Callers must already hold the lock on the dictionary. Each pass finds the smallest key, the
    /// least recently used entry, with a linear scan. A null value is removed but not disposed.
    /// </summary>
    private void ThinCache()
    {
      while(_thumbnailCache.Count > _maxThumbnailCacheSize)
      {
        ulong minKey = _thumbnailCache.Keys.Min();
        RenderToBitmapResponse IRenderResponse = _thumbnailCache[minKey];
        _thumbnailCache.Remove(minKey);
        if(IRenderResponse == null) continue;
        IRenderResponse.Dispose();
      }
    }
  }
}
