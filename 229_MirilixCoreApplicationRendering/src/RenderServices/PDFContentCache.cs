/*
 * Caches parsed page content, annotation appearance content and decoded bitmaps, so that repeated
 * draw requests share one load per page (or appearance stream) and per graphics factory key.
 * GetPageContent starts one background parse per key and hands later callers that same task. The
 * parse gets a per-page entry that collects resource pointers and a running total of large image
 * bytes. Decoded bitmaps sit in a per-document BitmapCache keyed by XRef pointer and factory key,
 * which also records the pages that use each image. Releasing a page, through its Unloaded event
 * or directly, disposes its content, frees bitmaps no other recorded page uses, and drops the
 * document's bitmap cache once it is empty or the document is closing or closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class PDFContentCache
    {
        /// <summary>
        /// Runs the release actions queued by ReleasePageContent and AppearanceStreamOnDisposed;
        /// the internal constructor accepts another runner, and a null argument falls back to
        /// BasicTaskRunner.
        /// </summary>
        private readonly ITaskRunner _disposeTaskRunner;

        public PDFContentCache()
            : this(new BasicTaskRunner())
        { }

        /// <summary>
        /// One entry per page whose content has been requested, added by GetOrCreatePageCacheEntry
        /// and removed by ReleasePageContent; guarded by _contentLoadTasksSyncRoot, which also
        /// guards each entry's ContentLoadTasks.
        /// </summary>
        private readonly Dictionary<Page, PageCacheEntry> _pageCacheEntries = new Dictionary<Page, PageCacheEntry>();
        private readonly object _contentLoadTasksSyncRoot = new object();
        /// <summary>
        /// Per-document bitmap caches, guarded by their own lock rather than the page content lock;
        /// the page release action fetches its cache before it takes the content lock.
        /// </summary>
        private readonly Dictionary<Document, BitmapCache> _bitmapCaches;
        private readonly object _bitmapCachesSync = new object();

        /// <summary>
        /// Appearance stream content, keyed by stream and then by factory key, guarded by
        /// _annotationContentLoadTasksSyncRoot; GetAnnotationPageContent adds entries and
        /// ReleaseAnnotationContent removes them.
        /// </summary>
        private readonly Dictionary<AppearanceStream, AppearanceStreamEntry> _annotationAppearanceCacheEntries =
            new Dictionary<AppearanceStream, AppearanceStreamEntry>();

        private readonly object _annotationContentLoadTasksSyncRoot = new object();


        internal PDFContentCache(ITaskRunner disposeTaskRunner)
        {
            _disposeTaskRunner = disposeTaskRunner ?? new BasicTaskRunner();
            _bitmapCaches = new Dictionary<Document, BitmapCache>();
        }

        /// <summary>
        /// Exposes the document's BitmapCache as an IImageCache, creating it on first request; each
        /// PDFContent is given this cache, so images parsed for any page of the document share one
        /// store.
        /// </summary>
        public IImageCache GetImageCache(Document doc)
        {
            return GetBitmapCache(doc);
        }

        /// <summary>
        /// Creates at most one BitmapCache per document while the dictionary holds it, so
        /// concurrent callers get the same instance. After ReleaseBitmapCache removes it, the next
        /// call creates a fresh, empty cache.
        /// </summary>
        private BitmapCache GetBitmapCache(Document doc)
        {
            lock (_bitmapCachesSync)
            {
                if (!_bitmapCaches.TryGetValue(doc, out BitmapCache bitmapCache))
                {
                    _bitmapCaches.Add(doc, bitmapCache = new BitmapCache());
                }

                return bitmapCache;
            }
        }

        /// <summary>
        /// Only drops the dictionary reference; it disposes no bitmaps itself.
        /// </summary>
        private void ReleaseBitmapCache(Document doc)
        {
            lock (_bitmapCachesSync)
            {
                _bitmapCaches.Remove(doc);
            }
        }

        /// <summary>
        /// Returns the content parse for a page and factory key, starting it at most once per key
        /// while the page entry exists. The first caller creates the progress reporter and the
        /// Task.Run parse and stores both. Later callers register their progress ID and token with
        /// that shared reporter and wait on the same task. All of this runs under
        /// _contentLoadTasksSyncRoot, so two callers cannot both start a parse for the same key.
        /// </summary>
        public Task<PDFContent> GetPageContent(Page page, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                PageCacheEntry entry = GetOrCreatePageCacheEntry(page);

                if (!entry.ContentLoadTasks.TryGetValue(graphicsFactoryName, out PageLoadEntry loadEntry))
                {
                    DocumentProgressReporter progressUpdate = new DocumentProgressReporter(page, progressID, cancel);
                    // The page entry is handed to the new PDFContent as its large image tracker,
                    // so resources found during parsing are recorded against this page.
                    Task<PDFContent> t = Task.Run(() => GetPDFContentFromPage(progressUpdate, entry, page, graphicsFactoryName, progressID, cancel));
                    loadEntry = new PageLoadEntry
                    {
                        LoadTask = t,
                        ProgressUpdate = progressUpdate,
                    };

                    entry.ContentLoadTasks.Add(graphicsFactoryName, loadEntry);
                    return loadEntry.LoadTask;
                }

                // Joins the existing load: this caller's progress ID and cancellation token are
                // added to the reporter that the first caller created.
                loadEntry.ProgressUpdate.RegisterProgressID(progressID, cancel);

                // A null result while this caller's token is not cancelled is treated as the
                // content having been torn down during loading, so the request is made again and
                // its result waited on synchronously inside this task.
                return Task.Run(async () =>
                {
                    PDFContent content = await loadEntry.LoadTask;
                    //If the content is null but we didn't cancel the issue was that we also hit the destruction of the content
                    if (content == null && !cancel.IsCancellationRequested)
                    {
                        return GetPageContent(page, graphicsFactoryName, progressID, cancel).Result;
                    }
                    return content;
                });
            }
        }

        /// <summary>
        /// Runs on a pool thread. It holds the document read lock and the page write lock for the
        /// whole load and parse, and the finally block releases them in reverse order. It returns
        /// null when the page is already disposed or ParsePage returns false. A null
        /// PageContentStream yields an empty content and no DoPageLoaded notification.
        /// </summary>
        private PDFContent GetPDFContentFromPage(DocumentProgressReporter progressUpdate, PageCacheEntry entry, Page page, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            PDFContent content = null;

            page.Document.EnterReadLock();
            page.EnterWriteLock();

            try
            {
                // Checked only after both locks are taken, so a dispose that finished while this
                // thread waited for them is seen here.
                if (page.Disposed)
                {
                    return null;
                }

                page.Document.Documents.DoPageLoading(page);

                page.LoadPage(progressID);

                content = new PDFContent(GetImageCache(page.Document), entry);

                if (page.PageContentStream != null)
                {
                    PDFContentParse contentParse = new PDFContentParse(page.PageContentStream);

                    if (contentParse.ParsePage(content, progressUpdate, BBRectangleF.Scale(page.CropBox, 1 / page.UserUnit), cancel))
                    {
                        page.Document.Documents.DoPageLoaded(page);
                    }
                    else
                    {
                        // On a failed parse the factory key is removed under the content lock, so
                        // the next GetPageContent starts a new parse instead of sharing this null
                        // result.
                        lock (_contentLoadTasksSyncRoot)
                        {
                            entry.ContentLoadTasks.Remove(graphicsFactoryName);
                        }

                        return null;
                    }
                }
            }
            finally
            {
                page.ExitWriteLock();
                page.Document.ExitReadLock();
            }

            return content;
        }

        /// <summary>
        /// Called both with and without _contentLoadTasksSyncRoot already held; Monitor locks are
        /// reentrant on the same thread, so the nested acquire from GetPageContent does not block.
        /// The Unloaded handler is removed before it is added, so a page that gets a new entry
        /// after an earlier release keeps a single subscription.
        /// </summary>
        private PageCacheEntry GetOrCreatePageCacheEntry(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                if (!_pageCacheEntries.TryGetValue(page, out PageCacheEntry entry))
                {
                    entry = new PageCacheEntry(page);
                    _pageCacheEntries.Add(page, entry);
                    page.Unloaded -= PageOnUnloaded;
                    page.Unloaded += PageOnUnloaded;
                }

                return entry;
            }
        }

        /// <summary>
        /// Releases the page's cached content and unsubscribes; GetOrCreatePageCacheEntry
        /// subscribes again if content is requested later. The pUnloadThumbnail flag is not
        /// consulted.
        /// </summary>
        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            ReleasePageContent(page);
            page.Unloaded -= PageOnUnloaded;
        }

        /// <summary>
        /// Removes the page entry at once under the content lock, so new GetPageContent calls start
        /// fresh, and queues the actual disposal on _disposeTaskRunner. If a finished load reports
        /// DidDraw, ReleasingContent subscribers first get that content on a pool task and are then
        /// cleared, and the release is queued after that task ends. Otherwise the release is queued
        /// directly.
        /// </summary>
        public void ReleasePageContent(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                if (_pageCacheEntries.TryGetValue(page, out PageCacheEntry entry))
                {
                    _pageCacheEntries.Remove(page);

                    // Disposes all loaded content and gives back the page's resource pointers
                    // under the content lock.
                    Action releaseAction = () =>
                    {
                        BitmapCache bitmapCache = GetBitmapCache(page.Document);
                        lock (_contentLoadTasksSyncRoot)
                        {
                            entry.Release(bitmapCache);
                        }
                        // Checked after this page's pointers were released, so the document's
                        // cache is dropped when no pointer lookups remain or when the document is
                        // closing or closed.
                        if (bitmapCache.IsEmpty() || page.Document.IsClosing || page.Document.IsClosed)
                        {
                            ReleaseBitmapCache(page.Document);
                        }
                    };

                    // Result is read only after RanToCompletion is confirmed, so this scan does
                    // not block on loads still in progress.
                    PageLoadEntry drawnContent = entry.ContentLoadTasks.Values.FirstOrDefault(t => t.LoadTask.Status == TaskStatus.RanToCompletion && (t.LoadTask.Result?.DidDraw ?? false));
                    if (drawnContent != null)
                    {
                        // The ContinueWith has no status filter, so the release is queued even if
                        // a subscriber threw.
                        Task.Run(() =>
                        {
                            //Right now just releasing the content we last drew
                            entry.OnReleasingContent(page, drawnContent.LoadTask.Result);
                            entry.ClearReleasingContentSubscribers();
                        }).ContinueWith(task => _disposeTaskRunner.RunTask(releaseAction));
                    }
                    else
                    {
                        _disposeTaskRunner.RunTask(releaseAction);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a page parse task with the progress reporter that later callers join.
        /// </summary>
        class PageLoadEntry
        {
            public Task<PDFContent> LoadTask;
            public DocumentProgressReporter ProgressUpdate;
        }

        /// <summary>
        /// Per-page state shared by GetPageContent, the parse and the release: one load per factory
        /// key, the resource XRef pointers recorded during parsing, and a running byte total of
        /// large images. It is also the ILargeImageTracker given to annotations that have no
        /// appearance stream.
        /// </summary>
        class PageCacheEntry : ILargeImageTracker
        {
            private readonly Page _page;
            private long _sumLargeImageByteSize;
            /// <summary>
            /// 256 * 1048576 = 268,435,456 bytes, a 256 MiB budget of large image data per page.
            /// </summary>
            private const int MAX_LARGE_IMAGE_IN_MEMORY = 256 * 1048576;
            public readonly Dictionary<string, PageLoadEntry> ContentLoadTasks = new Dictionary<string, PageLoadEntry>();
            private readonly List<PDFXRefPtr> _resourcePtrs = new List<PDFXRefPtr>();

            public event Action<Page, PDFContent> ReleasingContent;

            public PageCacheEntry(Page page)
            {
                _page = page;
            }

            /// <summary>
            /// Called under _contentLoadTasksSyncRoot. The ContinueWith turns a faulted or
            /// cancelled load into null, so reading Result waits for every load to end without
            /// rethrowing its exception, and completed content is disposed. Each recorded resource
            /// pointer is then released from the bitmap cache for this page and, while the document
            /// is open, from the document.
            /// </summary>
            public void Release(BitmapCache bitmapCache)
            {
                foreach (PageLoadEntry content in ContentLoadTasks.Values)
                {
                    content.LoadTask.ContinueWith(t => t.Status == TaskStatus.RanToCompletion ? t.Result : null).Result?.Dispose();
                }

                _sumLargeImageByteSize = 0;

                foreach (PDFXRefPtr item in _resourcePtrs)
                {
                    //release the bitmap if the page and image are the only things to refer to it
                    bitmapCache.Release(item, _page);

                    if (!_page.Document.IsClosed)
                    {
                        _page.Document.ReleaseXRefItem(item);
                    }
                }
            }

            /// <summary>
            /// Adds an image's size (fraction truncated) to the page total and reports whether the
            /// total is still under the budget. Once it reaches the budget the total is clamped to
            /// exactly the budget, so later non-negative additions return false until Release
            /// resets it. Example: 200 MiB brings the total to 209,715,200 and returns true;
            /// another 100 MiB reaches 314,572,800, is clamped to 268,435,456 and returns false.
            /// </summary>
            public bool LargeImageAdded(float pImageByteSize)
            {
                _sumLargeImageByteSize += (long)pImageByteSize;

                if (_sumLargeImageByteSize < MAX_LARGE_IMAGE_IN_MEMORY)
                {
                    return true;
                }
                _sumLargeImageByteSize = MAX_LARGE_IMAGE_IN_MEMORY;
                return false;
            }
            /// <summary>
            /// Duplicates are kept, so Release processes a pointer once for each time it was added.
            /// </summary>
            public void ResourceAdd(PDFXRefPtr pdfStreamPtr)
            {
                _resourcePtrs.Add(pdfStreamPtr);
            }

            public void OnReleasingContent(Page page, PDFContent content)
            {
                ReleasingContent?.Invoke(page, content);
            }

            /// <summary>
            /// Leaves the event with no handlers after its one notification.
            /// </summary>
            public void ClearReleasingContentSubscribers()
            {
                ReleasingContent = null;
            }
        }

        /// <summary>
        /// Decoded image store for one document: XRef pointer, then factory key, then the bitmap
        /// build task, with the PDFStream kept so its DataModified subscription can be removed
        /// later. _sharedResources records which pages use each pointer, and Release frees the
        /// bitmaps only when that page set becomes empty. All dictionary access is under
        /// _lookupSync.
        /// </summary>
        class BitmapCache : IImageCache
        {
            class BitmapLookup : Dictionary<string, Task<IRenderableBitmap>>
            {
                public PDFStream Stream;
            }

            class PDFXRefPtrLookup : Dictionary<PDFXRefPtr, BitmapLookup>
            { }

            readonly PDFXRefPtrLookup _xRefLookup = new PDFXRefPtrLookup();
            readonly Dictionary<PDFXRefPtr, HashSet<Page>> _sharedResources = new Dictionary<PDFXRefPtr, HashSet<Page>>();
            readonly object _lookupSync = new object();

            /// <summary>
            /// Lookup only: returns null when the pointer or key is absent; otherwise it waits on
            /// the build task after leaving the lock.
            /// </summary>
            public IRenderableBitmap GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
            {
                Task<IRenderableBitmap> bitmapTask;
                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(xrefPtr, out BitmapLookup bitmapLookup))
                    {
                        return null;
                    }

                    bitmapLookup.TryGetValue(pdfGraphicsFactory.GetStringKey(), out bitmapTask);
                }

                return bitmapTask?.Result;
            }

            /// <summary>
            /// Image masks and temp documents skip the cache and get a fresh build on every call.
            /// Otherwise the first request for a pointer and key queues the build and stores its
            /// task, later requests share that task, and a non-null page is recorded as a user of
            /// the pointer. When the build yields null, this page's use is released, which can drop
            /// the whole lookup, so the failure is not cached.
            /// </summary>
            public Task<IRenderableBitmap> GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, Func<IRenderableBitmap> buildMethod, Page page)
            {
                PDFStream pdfStream = doc.GetXRefItem(xrefPtr) as PDFStream;

                if (new PDFImage(doc, pdfStream).CheckImageMask() || doc.IsTemp)
                {
                    return QueueBitmapBuild(buildMethod);
                }

                Task<IRenderableBitmap> bitmapTask;
                lock (_lookupSync)
                {
                    // The DataModified subscription is made once, when the XRef first gets a lookup.
                    // StreamOnDataModified or Release removes it again.
                    if (!_xRefLookup.TryGetValue(xrefPtr, out BitmapLookup bitmapLookup))
                    {
                        if (pdfStream != null)
                        {
                            pdfStream.DataModified += StreamOnDataModified;
                        }

                        _xRefLookup.Add(xrefPtr, bitmapLookup = new BitmapLookup { Stream = pdfStream });
                    }

                    if (page != null)
                    {
                        if (!_sharedResources.TryGetValue(xrefPtr, out HashSet<Page> pages))
                        {
                            _sharedResources[xrefPtr] = new HashSet<Page> { page };
                        }
                        else
                        {
                            pages.Add(page);
                        }
                    }

                    if (!bitmapLookup.TryGetValue(pdfGraphicsFactory.GetStringKey(), out bitmapTask))
                    {
                        bitmapTask = QueueBitmapBuild(buildMethod);
                        bitmapLookup.Add(pdfGraphicsFactory.GetStringKey(), bitmapTask);
                    }
                }

                bitmapTask.ContinueWith(t =>
                {
                    //if it fails, we need to release the xref item so it doesn't become cached as a failure
                    if (t.Result == null)
                    {
                        Release(xrefPtr, page);
                    }
                });

                return bitmapTask;
            }

            /// <summary>
            /// Start only schedules the build, so calling this while _lookupSync is held does not
            /// keep the lock during decoding.
            /// </summary>
            private Task<IRenderableBitmap> QueueBitmapBuild(Func<IRenderableBitmap> buildMethod)
            {
                Task<IRenderableBitmap> bitmapTask = new Task<IRenderableBitmap>(buildMethod);
                bitmapTask.Start();
                return bitmapTask;
            }

            /// <summary>
            /// True when a task is stored for the pointer and key, even if that build is still
            /// running or produced null.
            /// </summary>
            public bool ContainsKey(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
            {
                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(xrefPtr, out BitmapLookup bitmapLookup))
                    {
                        return false;
                    }

                    return bitmapLookup.ContainsKey(pdfGraphicsFactory.GetStringKey());
                }
            }

            /// <summary>
            /// Stores a ready bitmap as a completed task and subscribes to DataModified the same
            /// way as the building overload. No page is recorded for it, and Dictionary.Add throws
            /// if the key is already present.
            /// </summary>
            public void SetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, IRenderableBitmap pdfBitmap)
            {
                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(xrefPtr, out BitmapLookup bitmapLookup))
                    {
                        PDFStream pdfStream = doc.GetXRefItem(xrefPtr) as PDFStream;
                        if (pdfStream != null)
                        {
                            pdfStream.DataModified += StreamOnDataModified;
                        }

                        _xRefLookup.Add(xrefPtr, bitmapLookup = new BitmapLookup { Stream = pdfStream });
                    }

                    bitmapLookup.Add(pdfGraphicsFactory.GetStringKey(), Task.FromResult(pdfBitmap));
                }
            }

            /// <summary>
            /// Drops every cached bitmap of a stream whose data changed: each build task is
            /// disposed once it finishes, the page set and lookup are removed, and the handler is
            /// unsubscribed, so the next request rebuilds from the new data.
            /// </summary>
            private void StreamOnDataModified(PDFStream stream)
            {
                if (stream == null)
                {
                    return;
                }

                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(stream.PDFXRefPtr, out BitmapLookup bitmapLookup))
                    {
                        return;
                    }

                    foreach (Task<IRenderableBitmap> bitmapTask in bitmapLookup.Values)
                    {
                        bitmapTask.ContinueWith(t =>
                        {
                            t.Result?.Dispose();
                        });
                    }

                    _sharedResources.Remove(stream.PDFXRefPtr);
                    _xRefLookup.Remove(stream.PDFXRefPtr);

                    stream.DataModified -= StreamOnDataModified;
                }
            }

            /// <summary>
            /// Removes one page's use of a pointer. Only when a page set exists and becomes empty
            /// are the bitmaps disposed as their tasks finish and the lookup removed. A pointer
            /// with no page set, one stored by SetCachedBitmap or requested without a page, stays
            /// cached because pages?.Count is then null, which is not equal to 0.
            /// </summary>
            public void Release(PDFXRefPtr xRefPtr, Page page)
            {
                if (xRefPtr == null)
                {
                    return;
                }

                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(xRefPtr, out BitmapLookup bitmapLookup))
                    {
                        return;
                    }

                    if (_sharedResources.TryGetValue(xRefPtr, out HashSet<Page> pages))
                    {
                        pages.Remove(page);
                    }

                    if (pages?.Count == 0)
                    {
                        foreach (Task<IRenderableBitmap> bitmapTask in bitmapLookup.Values)
                        {
                            bitmapTask.ContinueWith(t =>
                            {
                                t.Result?.Dispose();
                            });
                        }

                        _xRefLookup.Remove(xRefPtr);
                        if (bitmapLookup.Stream != null)
                        {
                            bitmapLookup.Stream.DataModified -= StreamOnDataModified;
                        }
                    }
                }
            }

            /// <summary>
            /// The page release action uses this to decide whether the whole document cache can be
            /// dropped.
            /// </summary>
            public bool IsEmpty()
            {
                lock (_lookupSync)
                {
                    return _xRefLookup.Count == 0;
                }
            }
        }

        /// <summary>
        /// Chains draw info onto the shared page load; the loaded content, null included, is passed
        /// to page.GetPageDrawInfo as is.
        /// </summary>
        public Task<PageDrawInfo> GetPageDrawInfo(Page page, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            Task<PDFContent> loadTask = GetPageContent(page, graphicsFactoryName, progressID, cancel);

            return Task.Run(async () =>
            {
                await loadTask;

                return page.GetPageDrawInfo(loadTask.Result);
            });
        }

        /// <summary>
        /// Builds draw info for the given annotations, or for the page's AnnotationsWithRemote when
        /// none are given, and for all of the page's popups regardless of that argument. Each
        /// GetAnnotationDrawInfo call may wait on an appearance stream parse, so the whole loop
        /// runs as one pool task.
        /// </summary>
        public Task<PageAnnotationsDrawInfo> GetAnnotationsDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory graphicsFactory, IEnumerable<Annotation> annotations = null)
        {
            return Task.Run(() =>
            {
                var drawInfo = new PageAnnotationsDrawInfo();

                var toDraw = annotations ?? pageInfo.Page.Annotations.AnnotationsWithRemote;
                drawInfo.AnnotationsToDraw = toDraw.Select(ann => GetAnnotationDrawInfo(ann, pageInfo, graphicsFactory)).ToList();

                drawInfo.PopupsToDraw = pageInfo.Page.Annotations.PopupsWithRemote.Select(ann => GetAnnotationDrawInfo(ann, pageInfo, graphicsFactory)).ToList();
                return drawInfo;
            });
        }

        public bool HasPageContentEntry(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                return _pageCacheEntries.ContainsKey(page);
            }
        }

        public bool HasAppearanceStreamEntry(AppearanceStream appearanceStream)
        {
            lock (_annotationContentLoadTasksSyncRoot)
            {
                return _annotationAppearanceCacheEntries.ContainsKey(appearanceStream);
            }
        }

        /// <summary>
        /// Shares parses like GetPageContent, but per appearance stream, with no progress reporting
        /// or retry; progressID is unused. The stream's Disposed event is subscribed when its entry
        /// is first created. The parse uses the annotation page's PageCacheEntry as tracker,
        /// creating one if needed, so the annotation lock is taken before the content lock here. It
        /// also uses the entry's own token, which Release cancels.
        /// </summary>
        public Task<PDFContent> GetAnnotationPageContent(AppearanceStream appearanceStream, string graphicsFactoryName, int progressID)
        {
            lock (_annotationContentLoadTasksSyncRoot)
            {
                if (!_annotationAppearanceCacheEntries.TryGetValue(appearanceStream, out AppearanceStreamEntry entry))
                {
                    entry = new AppearanceStreamEntry();
                    _annotationAppearanceCacheEntries.Add(appearanceStream, entry);
                    appearanceStream.Disposed += AppearanceStreamOnDisposed;
                }

                PageCacheEntry pageEntry = GetOrCreatePageCacheEntry(appearanceStream.Annotation.Page);

                if (!entry.ContentLoadTasks.TryGetValue(graphicsFactoryName, out Task<PDFContent> drawTask))
                {
                    drawTask = Task.Run(() =>
                    {
                        PDFContentParse pdfParse = new PDFContentParse(appearanceStream.BaseStream);
                        PDFContent content = new PDFContent(GetBitmapCache(appearanceStream.Annotation.Document), pageEntry);
                        //We don't care about the progress of small annotations because they are usually quick to draw
                        appearanceStream.Annotation.ParseAppearanceStream(pdfParse, content, appearanceStream.FormObject, entry.CancellationToken);

                        return content;
                    });

                    entry.ContentLoadTasks.Add(graphicsFactoryName, drawTask);
                }

                return drawTask;
            }
        }

        /// <summary>
        /// Cancels in-flight parses and disposes their content, then forgets the stream; a later
        /// GetAnnotationPageContent builds a new entry.
        /// </summary>
        public void ReleaseAnnotationContent(AppearanceStream appearanceStream)
        {
            lock (_annotationContentLoadTasksSyncRoot)
            {
                if (_annotationAppearanceCacheEntries.TryGetValue(appearanceStream, out AppearanceStreamEntry entry))
                {
                    entry.Release();
                    _annotationAppearanceCacheEntries.Remove(appearanceStream);
                }
            }
        }

        /// <summary>
        /// The release is queued on _disposeTaskRunner instead of running inside the Disposed
        /// event.
        /// </summary>
        private void AppearanceStreamOnDisposed(AppearanceStream appearanceStream)
        {
            _disposeTaskRunner.RunTask(() => ReleaseAnnotationContent(appearanceStream));
            appearanceStream.Disposed -= AppearanceStreamOnDisposed;
        }

        /// <summary>
        /// Holds one token source per appearance stream entry, shared by all of its parses.
        /// </summary>
        class AppearanceStreamEntry
        {
            public readonly Dictionary<string, Task<PDFContent>> ContentLoadTasks = new Dictionary<string, Task<PDFContent>>();
            private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            public CancellationToken CancellationToken => _cancellationTokenSource.Token;

            /// <summary>
            /// The token is cancelled before the wait, so parses that observe it can stop early;
            /// each Result then blocks until its task ends.
            /// </summary>
            public void Release()
            {
                _cancellationTokenSource.Cancel();

                foreach (Task<PDFContent> content in ContentLoadTasks.Values)
                {
                    content.Result.Dispose();
                }
            }
        }

        /// <summary>
        /// With an appearance stream, the renderer gets the parsed stream content (waiting on the
        /// shared parse, with progress ID -1), its AAMatrix and the annotation rect. Without one,
        /// the annotation's own renderer gets the document bitmap cache and the page's tracker,
        /// which is null if the page has no entry yet.
        /// </summary>
        public AnnotationDrawInfo GetAnnotationDrawInfo(Annotation annotation, PageDrawInfo pageInfo, IPDFGraphicsFactory graphicsFactory)
        {
            IAnnotationRenderer rendererInfo;
            AppearanceStream asStream = annotation.GetAppearanceStream();
            if (asStream != null)
            {
                PDFContent content = GetAnnotationPageContent(asStream, graphicsFactory.GetStringKey(), -1).Result;

                BBMatrix adjustment = asStream?.AAMatrix;
                rendererInfo = new AppearanceStreamRender(content, adjustment, annotation.Rect);
            }
            else
            {
                ILargeImageTracker largeImageTracker = GetImageTracker(annotation.Page);
                rendererInfo = new NoApStreamRender(annotation.GetNoApStreamRenderer(graphicsFactory, GetBitmapCache(annotation.Document), largeImageTracker));
            }

            return annotation.GetAnnotationDrawInfo(pageInfo, graphicsFactory, rendererInfo);
        }

        /// <summary>
        /// Never creates an entry; returns null for a page whose content has not been requested or
        /// was already released.
        /// </summary>
        public ILargeImageTracker GetImageTracker(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                _pageCacheEntries.TryGetValue(page, out PageCacheEntry entry);
                return entry;
            }
        }

        /// <summary>
        /// Only attaches to an existing entry, so the handler is dropped when the page has none.
        /// Handlers fire once on release and are then cleared, so a later entry needs a new
        /// subscription.
        /// </summary>
        public void SubscribeToContentRelease(Page page, Action<Page, PDFContent> pContentAction)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                if (_pageCacheEntries.TryGetValue(page, out PageCacheEntry entry))
                {
                    entry.ReleasingContent += pContentAction;
                }
            }
        }
    }
}
