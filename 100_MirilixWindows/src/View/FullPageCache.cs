/*
 * Keeps one rendered Skia image per page, built in the background by a bitmap render service, so
 * callers can fetch a full-page picture without waiting for a render. Two concurrent maps share
 * the work: one holds pending render requests, the other holds finished images. A page moves from
 * the first map to the second when its render completes successfully. Page unload, document close,
 * a preference change, explicit removal and disposal all cancel pending requests and dispose
 * cached images for the affected pages. Entries are taken out with TryRemove before being
 * cancelled or disposed, so when threads race for the same entry only the one that removed it
 * releases it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.Bitmap;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphicsWin.Skia;
using SkiaSharp;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    public class FullPageCache : IDisposable
    {
        /// <summary>
        /// Finished images by page. Each image is owned by this cache and is disposed whenever its
        /// entry is replaced or removed.
        /// </summary>
        private readonly ConcurrentDictionary<Page, PageCacheEntry> _fullPageDict = new ConcurrentDictionary<Page, PageCacheEntry>();
        private readonly RenderToBitmapService _renderToBitmapService;
        /// <summary>
        /// Renders in flight by page. A new request for a page that already has one either returns
        /// early or cancels and replaces the old one.
        /// </summary>
        private readonly ConcurrentDictionary<Page, RenderToBitmapRequest> _pageBuilds = new ConcurrentDictionary<Page, RenderToBitmapRequest>();

        public FullPageCache(RenderService renderService)
        {
            _renderToBitmapService = new RenderToBitmapService(renderService);

            Redline.Core.Documents.OnPageUnloaded += OnPageUnloaded;
            Redline.Core.Documents.OnDocClose += OnDocClose;
            APreferences.Keg.OnPreferencesUpdated += OnPreferencesUpdated;
        }

        public void Dispose()
        {
            Redline.Core.Documents.OnPageUnloaded -= OnPageUnloaded;
            Redline.Core.Documents.OnDocClose -= OnDocClose;
            APreferences.Keg.OnPreferencesUpdated -= OnPreferencesUpdated;

            // Keys are copied to a list first so entries can be removed while iterating.
            foreach (var page in _pageBuilds.Keys.ToList())
            {
                if (_pageBuilds.TryRemove(page, out var pendingRequest))
                {
                    pendingRequest.Cancel();
                }
            }

            foreach (var page in _fullPageDict.Keys.ToList())
            {
                if (_fullPageDict.TryRemove(page, out var cachedEntry))
                {
                    cachedEntry.Render.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null when the page has no finished render. The image stays owned by the cache,
        /// so it is disposed when the entry is later removed or replaced.
        /// </summary>
        public SKImage TryGetFullPageRender(Page page)
        {
            return !_fullPageDict.TryGetValue(page, out var cacheEntry) ? null : cacheEntry.Render;
        }

        /// <summary>
        /// With RefreshFlags.None, an existing image or a pending request is enough and nothing is
        /// queued. Any other flag value forces a new render even when an image or request already
        /// exists.
        /// </summary>
        public void RequestPageHasValidCache(Page page, IAnnotationDimInfo annotationDimInfo, GraphicsUtil.RefreshFlags refreshFlags, CancellationToken cancel)
        {
            if (TryGetFullPageRender(page) != null && refreshFlags == GraphicsUtil.RefreshFlags.None)
            {
                return;
            }

            if (_pageBuilds.TryGetValue(page, out var existingRequest))
            {
                if (refreshFlags == GraphicsUtil.RefreshFlags.None)
                {
                    return;
                }

                //Remove the existing request if the refresh flags are not none.
                if (_pageBuilds.TryRemove(page, out existingRequest))
                {
                    existingRequest.Cancel();
                }
            }

            var request = new RenderToBitmapRequest
            {
                Page = page,
                RequestType = Core.Application.Rendering.RenderRequestType.PageThumbnail,
                DrawParams = new DrawParams
                {
                    AnnotationDimInfo = annotationDimInfo,
                },
                GraphicsFactory = PDFGraphicsFactorySkia.Instance,
            };

            request.MergeCancellationToken(cancel);
            // Stored before queueing so that the completion callback finds this request as the
            // page's current build, even if the render finishes at once.
            _pageBuilds[page] = request;

            _renderToBitmapService.QueueRenderRequest(request, response =>
            {
                // Runs on completion, including failure or cancel. Clearing the build entry lets a
                // later call queue again. A failed surface is disposed here because nothing else
                // holds it. Only this request's own entry is cleared; a request that is no longer
                // current keeps no image.
                if (!((ICollection<KeyValuePair<Page, RenderToBitmapRequest>>)_pageBuilds).Remove(new KeyValuePair<Page, RenderToBitmapRequest>(page, request))
                    || response.Result != DrawResult.Success)
                {
                    response.RenderSurface?.Dispose();
                    return;
                }

                // The previous image is disposed before the new one is stored, so replacing a
                // render does not leave the old SKImage alive.
                if (_fullPageDict.TryRemove(page, out var existingEntry))
                {
                    existingEntry.Render.Dispose();
                }

                // Snapshot turns the surface contents into an SKImage, which becomes the cache
                // entry.
                var render = (response.RenderSurface as RenderSurfaceSk).Surface.Snapshot();
                var newEntry = new PageCacheEntry(page, render);
                _fullPageDict[page] = newEntry;
            });
        }

        /// <summary>
        /// Drops both pending and finished renders for each listed page. A null sequence does
        /// nothing, and pages with no entries are skipped.
        /// </summary>
        public void RemovePageCaches(IEnumerable<Page> pages)
        {
            if (pages is null)
            {
                return;
            }

            foreach (Page page in pages)
            {
                if (_pageBuilds.TryRemove(page, out var pageBuild))
                {
                    pageBuild.Cancel();
                }

                if (_fullPageDict.TryRemove(page, out var pageCache))
                {
                    pageCache.Render.Dispose();
                }
            } 
        }

        /// <summary>
        /// Cancels the page's pending render and disposes its cached image.
        /// </summary>
        private void OnPageUnloaded(Page page, bool unloadThumbnail)
        {
            if (_pageBuilds.TryRemove(page, out var existingRequest))
            {
                existingRequest.Cancel();
            }

            if (_fullPageDict.TryRemove(page, out var existingCache))
            {
                existingCache.Render.Dispose();
            }
        }

        private void OnDocClose(Document document)
        {
            // The scan over all entries runs on a thread-pool task, so the close handler returns
            // at once. Entries are matched by their page's Document reference.
            _ = Task.Run(() =>
            {
                foreach (var kvp in _pageBuilds.Where(kvp => kvp.Key.Document == document).ToList())
                {
                    if (_pageBuilds.TryRemove(kvp.Key, out var existingRequest))
                    {
                        existingRequest.Cancel();
                    }
                }

                foreach (var kvp in _fullPageDict.Where(kvp => kvp.Value.Page.Document == document).ToList())
                {
                    if (_fullPageDict.TryRemove(kvp.Key, out var existingEntry))
                    {
                        existingEntry.Render.Dispose();
                    }
                }
            });
        }

        private void OnPreferencesUpdated()
        {
            // Turning off preview-when-panning empties both maps. Values are copied and the maps
            // cleared first, then requests are cancelled and images disposed from the copies.
            // Turning it on changes nothing here.
            if (!APreferences.Keg.EnableRenderPreviewWhenPanning)
            {
                var pageBuildValues = _pageBuilds.Values.ToList();
                _pageBuilds.Clear();
                foreach (var request in pageBuildValues)
                {
                    request.Cancel();
                }

                var cachedEntryValues = _fullPageDict.Values.ToList();
                _fullPageDict.Clear();

                foreach (var entry in cachedEntryValues)
                {
                    entry.Render.Dispose();
                }
            }
        }

        /// <summary>
        /// Pairs an image with its page so that document-close cleanup can reach the document from
        /// the entry value.
        /// </summary>
        private class PageCacheEntry
        {
            public Page Page { get; }
            public SKImage Render { get; }

            public PageCacheEntry(Page page, SKImage render)
            {
                Page = page;
                Render = render;
            }
        }
    }
}
