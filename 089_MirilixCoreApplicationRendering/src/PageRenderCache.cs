/*
 * Keeps a bounded, least-recently-used cache of thumbnail render responses and drops entries when
 * the documents change. Each entry's key comes from a counter that only grows, so a smaller key
 * means older use. PutResponse adds under the next key, GetReponse moves a hit to a new key, and
 * ThinCache evicts the smallest keys until the count fits the limit. Handlers wired in the
 * constructor dispose the entries for a page on rotation, thumbnail unload or annotation change,
 * and all of a document's entries on page deletion or optional content change. Every dictionary
 * access locks on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Util;
using DradeZa.Annotations;

namespace Mirilix.Core.Application.Rendering
{
  public class PageRenderCache: IPageRenderCache, IDisposable
  {
    private const int MAX_THUMBNAIL_CACHE_SIZE_DEFAULT = 100;

    /// <summary>
    /// The order of the keys is the order of last use, and the cache owns and disposes each
    /// response it stores.
    /// </summary>
    private readonly Dictionary<ulong, RenderResponse> _thumbnailCache;
    /// <summary>
    /// Held weakly so the cache does not keep the document set alive; events are unsubscribed only
    /// if the target can still be reached.
    /// </summary>
    private readonly WeakReference<Documents> _docs;
    /// <summary>
    /// Incremented before each insertion, so the first key is 1 and every later insertion gets a
    /// larger key.
    /// </summary>
    private ulong _index = 0;
    private int _maxThumbnailCacheSize;

    public PageRenderCache(Documents docs, int maxThumbnailCacheSize = 0)
    {
      if(docs == null)
      {
        throw new ArgumentException("docs cannot be null");
      }
      _docs = new WeakReference<Documents>(docs);
      // A zero or negative limit falls back to 100 entries, so passing -5 gives a limit of 100.
      _maxThumbnailCacheSize = maxThumbnailCacheSize > 0 ? maxThumbnailCacheSize : MAX_THUMBNAIL_CACHE_SIZE_DEFAULT;
      _thumbnailCache = new Dictionary<ulong, RenderResponse>();
      ConnectEvents();
    }

    public bool ContainsResponse(RenderRequest renderRequest)
    {
      lock(_thumbnailCache)
      {
        // Only thumbnail requests can be served from the cache.
        return renderRequest.Type == RenderRequestType.Thumbnail && _thumbnailCache.Values.Any(r => r.Request.Page == renderRequest.Page);
      }
    }

    /// <summary>
    /// Matches on page reference only, and on a hit re-inserts the entry under a fresh key so it
    /// becomes the newest. The returned response stays in the cache, which disposes it on eviction.
    /// Non-thumbnail requests, misses and reported exceptions all return null.
    /// </summary>
    public RenderResponse GetReponse(RenderRequest renderPageRequest)
    {
      lock(_thumbnailCache)
      {
        if(renderPageRequest.Type == RenderRequestType.Thumbnail)
        {
          try
          {
            KeyValuePair<ulong, RenderResponse> value = _thumbnailCache.FirstOrDefault(p => p.Value?.Request.Page == renderPageRequest.Page);
            if(value.Value != null)
            {
              // Trace: with a limit of 2, A at key 1 and B at key 2, a hit on A moves it to key 3,
              // so a put at key 4 evicts B.
              _thumbnailCache.Remove(value.Key);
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

    public void PutResponse(RenderResponse response)
    {
      // Responses of other request types are neither stored nor disposed here.
      if(response.Request.Type == RenderRequestType.Thumbnail)
      {
        try
        {
          lock (_thumbnailCache)
          {
            _thumbnailCache.Add(++_index, response);
            // Thinning right after each add keeps the count at or below the limit.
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
          // The keys are copied with ToList before the removing Select runs, so the dictionary is
          // not being enumerated while entries are removed.
          foreach (RenderResponse val in _thumbnailCache.Where(c => pages.Any(p => c.Value.Request.Page == p)).Select(c => c.Key).ToList().Select(c =>
          {
            RenderResponse renderResponse = _thumbnailCache[c];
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
      // With a limit of zero, ThinCache empties and disposes the whole cache. This runs under
      // the lock.
      lock (_thumbnailCache)
      {
        _maxThumbnailCacheSize = 0;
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
    /// Removes every entry whose request belongs to the document, whatever page numbers the list
    /// holds.
    /// </summary>
    private void PagesDeleted(Document doc, List<int> pages)
    {
      lock(_thumbnailCache)
      {
        foreach(RenderResponse val in _thumbnailCache.Where(entry => entry.Value.Request.Document == doc).Select(entry => entry.Key).ToList().Select(c =>
        {
          RenderResponse renderResponse = _thumbnailCache[c];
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

    private void RemovePageEntries(Page page)
    {
      lock (_thumbnailCache)
      {
        // Entries are copied first so that every match for the page can be removed during
        // enumeration.
        foreach (KeyValuePair<ulong, RenderResponse> kvp in _thumbnailCache.ToList())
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

    private void PageUnloaded(Page page, bool unloadThumbnail)
    {
      if (!unloadThumbnail)
      {
        return;
      }
      RemovePageEntries(page);
    }

    /// <summary>
    /// Any optional content change drops all thumbnails of the document, whatever the mode.
    /// </summary>
    private void OptionalContentChanged(Document doc, OCChangedModeEnum mode)
    {
      lock(_thumbnailCache)
      {
        foreach(RenderResponse val in _thumbnailCache.Where(entry => entry.Value.Request.Document == doc).Select(entry => entry.Key).ToList().Select(c =>
        {
          RenderResponse renderResponse = _thumbnailCache[c];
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
    /// Adding, updating and deleting an annotation all end here and drop the thumbnails of the
    /// annotation's page.
    /// </summary>
    private void AnnotationUpdated(Annotation pAnnot)
    {
      RemovePageEntries(pAnnot.Page);
    }

    /// <summary>
    /// Callers must hold the lock. Each pass does a linear search for the smallest key, which is
    /// the least recently used entry. A null value is removed without being disposed.
    /// </summary>
    private void ThinCache()
    {
      while(_thumbnailCache.Count > _maxThumbnailCacheSize)
      {
        ulong minKey = _thumbnailCache.Keys.Min();
        RenderResponse IRenderResponse = _thumbnailCache[minKey];
        _thumbnailCache.Remove(minKey);
        if(IRenderResponse == null) continue;
        IRenderResponse.Dispose();
      }
    }
  }
}
