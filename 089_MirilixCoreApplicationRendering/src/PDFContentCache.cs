/*
 * Caches parsed PDF content for pages and annotation appearance streams, keyed by graphics factory
 * name, and caches decoded bitmaps per document, xref pointer and factory key. Callers get a
 * Task<PDFContent> that is started on first request and shared by later ones until the page
 * unloads or the appearance stream is disposed; those events queue release work on the dispose
 * task runner. Each page has a PageCacheEntry that is handed to its PDFContent as an
 * ILargeImageTracker and records resource pointers; its release disposes the content and drops
 * those bitmaps from the document's BitmapCache, which is removed once empty. Within one
 * BitmapCache, bitmap builds run one at a time through a queue.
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

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Entry point used by renderers to obtain page and annotation content plus draw info; all
    /// dictionaries here are shared across threads and each has its own lock object.
    /// </summary>
    public class PDFContentCache
    {
        /// <summary>
        /// Runs the deferred release actions for unloaded pages and disposed appearance streams; a
        /// BasicTaskRunner is used when none is supplied.
        /// </summary>
        private readonly ITaskRunner _disposeTaskRunner;

        /// <summary>
        /// One BitmapCache per document, created lazily by GetBitmapCache and removed after a page
        /// release leaves it empty; guarded by _bitmapCachesSync.
        /// </summary>
        private Dictionary<Document, BitmapCache> _bitmapCaches;
        /// <summary>
        /// Per-page load tasks and resource tracking; read and written only under
        /// _contentLoadTasksSyncRoot.
        /// </summary>
        private Dictionary<Page, PageCacheEntry> _pageCacheEntries = new Dictionary<Page, PageCacheEntry>();
        /// <summary>
        /// Guards _pageCacheEntries and every PageCacheEntry.ContentLoadTasks dictionary.
        /// </summary>
        private object _contentLoadTasksSyncRoot = new object();

        // a set of all bitmaps that are currently being loaded. While loading, these should not be rerendered into
        // another bitmap.
        private HashSet<Task> _activeTasks = new HashSet<Task>();
        private object _activeTasksSyncRoot = new object();

        /// <summary>
        /// Guards only the _bitmapCaches dictionary, not the contents of each BitmapCache.
        /// </summary>
        private object _bitmapCachesSync = new object();

        #region AppearanceStream Content Cache

        /// <summary>
        /// Parsed appearance content per appearance stream; guarded by
        /// _annotationContentLoadTasksSyncRoot.
        /// </summary>
        private Dictionary<AppearanceStream, AppearanceStreamEntry> _annotationAppearanceCacheEntries =
            new Dictionary<AppearanceStream, AppearanceStreamEntry>();

        private object _annotationContentLoadTasksSyncRoot = new object();

        /// <summary>
        /// Holds one load task per graphics factory name for a single appearance stream.
        /// </summary>
        private class AppearanceStreamEntry
        {
            // Dictionary<PDFGraphicsFactoryName, Task<PDFContent>>
            public Dictionary<string, Task<PDFContent>> ContentLoadTasks = new Dictionary<string, Task<PDFContent>>();

            /// <summary>
            /// Reading Result waits for each load to finish, so releasing an entry blocks until
            /// every pending appearance parse is done before disposing its content.
            /// </summary>
            public void Release()
            {
                foreach (var loadTask in ContentLoadTasks.Values)
                {
                    loadTask.Result.Dispose();
                }
            }
        }

        #endregion

        // The DisposeTaskRunner should have a capacity of 1 unless the disposal tasks have concurrent access to the cache (allowing an arbitrary capacity).
        // Without concurrent access, it is essential that the disposal of a previous page is complete before beginning a subsequent task, since tasks
        // such as disposing of a page of a new document will attempt to create a new BitmapCache (which is only removed after the disposal task of the
        // previous document completes).
        public PDFContentCache(ITaskRunner disposeTaskRunner = null)
        {
            // is using null coalescing operator, execute right side if left is null and assign to disposeTaskRunner
            _disposeTaskRunner = disposeTaskRunner ?? new BasicTaskRunner();
            _bitmapCaches = new Dictionary<Document, BitmapCache>();
        }

        /// <summary>
        /// Returns the document's bitmap cache, creating an empty one if the document has none yet.
        /// </summary>
        public IImageCache GetImageCache(Document doc)
        {
            return GetBitmapCache(doc);
        }

        private BitmapCache GetBitmapCache(Document doc)
        {
            lock (_bitmapCachesSync)
            {
                BitmapCache bitmapCache;

                // A missing document gets a fresh cache, so this never returns null.
                if (!_bitmapCaches.TryGetValue(doc, out bitmapCache))
                {
                    _bitmapCaches.Add(doc, bitmapCache = new BitmapCache());
                }

                return bitmapCache;
            }
        }

        /// <summary>
        /// Only forgets the cache; the bitmaps it held have already been released through the page
        /// entries.
        /// </summary>
        private void ReleaseBitmapCache(Document doc)
        {
            lock (_bitmapCachesSync)
            {
                _bitmapCaches.Remove(doc);
            }
        }

        #region Page Drawing

        /// <summary>
        /// Returns a shared load task per page and factory name, so repeated calls reuse one parse.
        /// The task result is null when the page is already disposed, has no content stream, or
        /// parsing was cancelled; only the cancelled case removes the task so that the next call
        /// parses again.
        /// </summary>
        public Task<PDFContent> GetPageContent(Page page, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                PageCacheEntry entry = GetOrCreatePageCacheEntry(page);

                Task<PDFContent> cachedPageContentTask;

                // when the task does not exist then create it and add to the cache (per factory), start loading
                if (!entry.ContentLoadTasks.TryGetValue(graphicsFactoryName, out cachedPageContentTask))
                {
                    // The task is started while _contentLoadTasksSyncRoot is held; the body only
                    // takes that lock on the cancellation path, where it simply waits until this
                    // call has added the task and returned.
                    cachedPageContentTask = Task.Run(() =>
                    {
                        PDFContent content = null;
                        // The document read lock is taken before the page write lock, and the
                        // finally block releases them in reverse order.
                        page.Document.EnterReadLock();// required for asp_DocumentRead calls in PDFContentParse.ParsePage() 
                        page.EnterWriteLock();// required for disposing of a page during iteration through annotations

                        try
                        {
                            // A disposed page yields a null result, and that task stays cached
                            // until the page entry is released.
                            if (page.Disposed)
                            {
                                return null;
                            }

                            // Page loading is announced before LoadPage runs; DoPageLoaded follows
                            // only after a successful parse.
                            page.Document.Documents.DoPageLoading(page);

                            page.LoadPage(progressID);

                            // if the page has resources and annots then parse them (call this only before calling PDFContentParse)
                            if (page.PageContentStream != null)
                            {
                                var parse = new PDFContentParse(page.PageContentStream);
                                // this will be added to the docView through the BuildPageInfo - the content will not be disposed when released.
                                content = new PDFContent(GetImageCache(page.Document), entry);

                                // The crop box is divided by the page's UserUnit before parsing,
                                // e.g. a UserUnit of 2 halves each crop box dimension; a false
                                // return is handled as cancellation.
                                if (parse.ParsePage(content, progressID, page.CropBox.Scale(1f / page.UserUnit), cancel))
                                {									
                                    page.Document.Documents.DoPageLoaded(page);
                                }
                                else
                                {
                                    // parsing failed due to cancellation. Remove load task so that parse can be called again.
                                    lock (_contentLoadTasksSyncRoot)
                                    {
                                        PageCacheEntry currentEntry;
                                        // The task is removed only if this entry is still the
                                        // page's current one, so an entry created after a release
                                        // of the same page is left untouched.
                                        if (_pageCacheEntries.TryGetValue(page, out currentEntry) && currentEntry == entry)
                                        {
                                            entry.ContentLoadTasks.Remove(graphicsFactoryName);
                                        }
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
                    });

                    // Adding the task under the same lock that the cancellation path takes
                    // guarantees this Add happens before any Remove of the same key.
                    entry.ContentLoadTasks.Add(graphicsFactoryName, cachedPageContentTask);
                }

                return cachedPageContentTask;
            }
        }

        /// <summary>
        /// Callers may already hold _contentLoadTasksSyncRoot; the lock is re-entrant on the same
        /// thread, so nesting is allowed.
        /// </summary>
        private PageCacheEntry GetOrCreatePageCacheEntry(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                PageCacheEntry entry;

                if (!_pageCacheEntries.TryGetValue(page, out entry))
                {
                    _pageCacheEntries.Add(page, entry = new PageCacheEntry(page));
                    // Removing before adding keeps exactly one Unloaded subscription per page,
                    // even if an earlier entry's handler is still attached.
                    page.Unloaded -= PageOnUnloaded;
                    page.Unloaded += PageOnUnloaded;
                }

                return entry;
            }
        }

        /// <summary>
        /// Unloading releases the page's cached content and detaches the handler; a later request
        /// for the page creates a new entry and subscribes again.
        /// </summary>
        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            ReleasePageContent(page);
            page.Unloaded -= PageOnUnloaded;
        }

        /// <summary>
        /// Per-page record of load tasks, large-image byte total and resource pointers, released as
        /// one unit when the page is unloaded.
        /// </summary>
        private class PageCacheEntry : ILargeImageTracker
        {
            private Page _page;
            // Dictionary<PDFGraphicsFactoryName, Task<PDFContent>>
            public Dictionary<string, Task<PDFContent>> ContentLoadTasks = new Dictionary<string, Task<PDFContent>>();
            /// <summary>
            /// Running total of large image bytes reported for this page since the last Release.
            /// </summary>
            private int m_iSumLargeImageByteSize = 0;
            private const int MAX_LARGE_IMAGE_IN_MEMORY = 268435456;  //256MB of memory for images
            /// <summary>
            /// Xref pointers recorded through ResourceAdd; each one is released from the bitmap
            /// cache and the document on Release.
            /// </summary>
            private List<PDFXRefPtr> _resourcePtrs =
                new List<PDFXRefPtr>();

            public PageCacheEntry(Page page)
            {
                _page = page;
            }

            /// <summary>
            /// Disposes all loaded content first, then frees each recorded resource from the given
            /// bitmap cache; the content tasks are awaited inside, so this must not run while
            /// holding _contentLoadTasksSyncRoot.
            /// </summary>
            public void Release(BitmapCache bitmapCache)
            {
                // release the loaded page content
                foreach (var loadTask in ContentLoadTasks.Values)
                {
                    // Waiting on the continuation blocks until the load task finishes, so release waits
                    // for any parse still in progress. Null results from cancelled or disposed loads,
                    // and faulted loads, are skipped.
                    var content = loadTask.ContinueWith(t => t.Status == TaskStatus.RanToCompletion ? t.Result : null).Result;
                    if (content != null)
                    {
                        content.Dispose();
                    }
                }

                // clear the large image byte size
                m_iSumLargeImageByteSize = 0;

                // remove all the references to resources that were added to the cache
                foreach (var pdfResourcePtr in _resourcePtrs)
                {
                    // Removes every factory's bitmap for this pointer; the document's xref item is
                    // released only while the document is still open.
                    bitmapCache.Release(pdfResourcePtr);
                    if (!_page.Document.IsClosed)
                        _page.Document.ReleaseXRefItem(pdfResourcePtr);
                }
            }

            /// <summary>
            /// Adds the image size to the page total and reports whether it is still below 256 MB,
            /// e.g. two 100,000,000-byte images give 200,000,000 and true, while a third gives
            /// 300,000,000 and false.
            /// </summary>
            public bool LargeImageAdded(float pImageByteSize)
            {
                m_iSumLargeImageByteSize += (int)pImageByteSize;
                return (m_iSumLargeImageByteSize < MAX_LARGE_IMAGE_IN_MEMORY);
            }

            /// <summary>
            /// Records the pointer for release; duplicates are kept as separate list items.
            /// </summary>
            public void ResourceAdd(PDFXRefPtr pdfStreamPtr)
            {
                _resourcePtrs.Add(pdfStreamPtr);
            }
        }

        // Only one bitmap is necessary for each xRefPtr/DocObject and graphics factory, since it only
        // contains the bitmap loaded for that object.
        //
        // Even if multiple copies (PDFContent) of the page are in view, the page will only load its
        // bitmap(s) once from this cache.
        private class BitmapCache : IImageCache
        {

            /// <summary>
            /// The stream is kept so its DataModified handler can be removed when the entry is
            /// released.
            /// </summary>
            private class BitmapLookup : Dictionary<string, Task<IRenderableBitmap>>
            {
                public PDFStream Stream;
            }

            private class PDFXRefPtrLookup : Dictionary<PDFXRefPtr, BitmapLookup> { }

            /// <summary>
            /// Guarded by _lookupSync, which covers both dictionary levels.
            /// </summary>
            private readonly PDFXRefPtrLookup _xRefLookup = new PDFXRefPtrLookup();

            private readonly object _lookupSync = new object();

            /// <summary>
            /// Cold build tasks waiting for the single worker; guarded by _buildSync together with
            /// _buildTask.
            /// </summary>
            private Queue<Task> _buildQueue = new Queue<Task>();

            private object _buildSync = new object();

            /// <summary>
            /// The running worker, or null when the queue has drained; a non-null value means new
            /// builds are picked up without starting another worker.
            /// </summary>
            private Task _buildTask;

            /// <summary>
            /// Returns null when nothing is cached for the pointer and factory; if a build is still
            /// pending, reading Result blocks until it completes.
            /// </summary>
            public IRenderableBitmap GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
            {
                BitmapLookup bitmapLookup;
                Task<IRenderableBitmap> result;

                lock (_lookupSync)
                {
                    if (!_xRefLookup.TryGetValue(xrefPtr, out bitmapLookup))
                    {
                        return null;
                    }

                    bitmapLookup.TryGetValue(pdfGraphicsFactory.GetStringKey(), out result);
                }

                return result?.Result;
            }

            /// <summary>
            /// Returns the cached or newly queued build task for the pointer and factory. Image
            /// masks are never stored, so each request for a mask queues a new build.
            /// </summary>
            public Task<IRenderableBitmap> GetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory,
                Func<IRenderableBitmap> buildMethod)
            {
                // The as-cast yields a null stream when the xref item is not a PDFStream; a null
                // stream is then stored and never subscribed.
                var stream = doc.GetXRefItem(xrefPtr) as PDFStream;
                var image = new PDFImage(doc, stream);

                if (image.CheckImageMask())
                {
                    return QueueBitmapBuild(buildMethod); //embedded ImageMask don't cache because they are almost always tiny
                }

                BitmapLookup bitmapLookup;
                Task<IRenderableBitmap> bitmapBuildTask;

                lock (_lookupSync)
                {
                    // A new pointer entry subscribes to the stream's DataModified so that editing
                    // the stream drops its bitmaps.
                    if (!_xRefLookup.TryGetValue(xrefPtr, out bitmapLookup))
                    {
                        if (stream != null)
                        {
                            stream.DataModified += StreamOnDataModified;
                        }

                        _xRefLookup.Add(xrefPtr, bitmapLookup = new BitmapLookup { Stream = stream });
                    }

                    // The first caller for a factory key queues the build and later callers
                    // receive the same task.
                    if (!bitmapLookup.TryGetValue(pdfGraphicsFactory.GetStringKey(), out bitmapBuildTask))
                    {
                        bitmapBuildTask = QueueBitmapBuild(buildMethod);
                        bitmapLookup.Add(pdfGraphicsFactory.GetStringKey(), bitmapBuildTask);
                    }
                }

                // This continuation is attached on every call, including cache hits; a null bitmap
                // removes the whole pointer entry, every factory key included, so the next request
                // rebuilds it.
                bitmapBuildTask.ContinueWith(t =>
                {
                    if (t.Result == null)
                    {
                        // Invalid image data is cleaned up here. i.e. Image build failed
                        Release(xrefPtr);
                    }
                });

                return bitmapBuildTask;
            }

            /// <summary>
            /// The task is created cold and is only started by ProcessQueue through
            /// RunSynchronously, which is why builds never overlap.
            /// </summary>
            private Task<IRenderableBitmap> QueueBitmapBuild(Func<IRenderableBitmap> buildMethod)
            {
                Task<IRenderableBitmap> bitmapBuildTask = new Task<IRenderableBitmap>(() =>
                {
                    var renderableBitmap = buildMethod();
                    return renderableBitmap;
                });

                lock (_buildSync) // queue builds as soon as possible, but never build them at the same time
                {
                    _buildQueue.Enqueue(bitmapBuildTask);

                    // A worker is started only when none is running, so at most one ProcessQueue
                    // loop exists per cache.
                    if (_buildTask == null)
                    {
                        _buildTask = Task.Run(() =>
                        {
                            ProcessQueue();
                        });
                    }
                }

                return bitmapBuildTask;
            }

            /// <summary>
            /// Dequeues and runs builds one after another on the worker thread. _buildTask is
            /// cleared under the same lock used for enqueueing, so a build queued just after the
            /// queue empties starts a new worker instead of being stranded.
            /// </summary>
            private void ProcessQueue()
            {
                while (true)
                {
                    Task task;

                    lock (_buildSync)
                    {
                        task = _buildQueue.Count > 0 ? _buildQueue.Dequeue() : null;

                        if (task == null) //nothing else to do
                        {
                            _buildTask = null;
                            break;
                        }
                    }

                    // Runs outside _buildSync so new builds can be queued while one is executing.
                    task.RunSynchronously();
                }
            }

            /// <summary>
            /// True as soon as a build is queued for the key, even if it has not finished yet.
            /// </summary>
            public bool ContainsKey(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory)
            {
                lock (_lookupSync)
                {
                    BitmapLookup bitmapLookup;

                    if (!_xRefLookup.TryGetValue(xrefPtr, out bitmapLookup))
                    {
                        return false;
                    }

                    return bitmapLookup.ContainsKey(pdfGraphicsFactory.GetStringKey());
                }
            }

            /// <summary>
            /// Stores an already built bitmap as a completed task. Dictionary.Add throws
            /// ArgumentException when the factory key is already present, for example after
            /// GetCachedBitmap queued a build for it.
            /// </summary>
            public void SetCachedBitmap(Document doc, PDFXRefPtr xrefPtr, IPDFGraphicsFactory pdfGraphicsFactory, IRenderableBitmap pdfBitmap)
            {
                lock (_lookupSync)
                {
                    BitmapLookup bitmapLookup;

                    if (!_xRefLookup.TryGetValue(xrefPtr, out bitmapLookup))
                    {
                        var stream = doc.GetXRefItem(xrefPtr) as PDFStream;

                        if (stream != null)
                        {
                            stream.DataModified += StreamOnDataModified;
                        }

                        _xRefLookup.Add(xrefPtr, bitmapLookup = new BitmapLookup { Stream = stream });
                    }

                    bitmapLookup.Add(pdfGraphicsFactory.GetStringKey(), Task.FromResult(pdfBitmap));
                }
            }

            /// <summary>
            /// Drops all bitmaps of a modified stream so they are rebuilt from the new data, then
            /// detaches the handler.
            /// </summary>
            private void StreamOnDataModified(PDFStream stream)
            {
                if (stream == null) return;

                lock (_lookupSync)
                {
                    BitmapLookup bitmaps;

                    if (!_xRefLookup.TryGetValue(stream.PDFXRefPtr, out bitmaps))
                    {
                        return;
                    }

                    // Disposal waits on a continuation instead of blocking under the lock, so
                    // pending builds are disposed when they finish.
                    foreach (var loadTask in bitmaps.Values)
                    {
                        loadTask.ContinueWith(t =>
                        {
                            t.Result?.Dispose();
                        });
                    }

                    _xRefLookup.Remove(stream.PDFXRefPtr);
                    stream.DataModified -= StreamOnDataModified;
                }
            }

            /// <summary>
            /// Removes every factory's bitmap for the pointer; a null pointer or an unknown one
            /// does nothing.
            /// </summary>
            public void Release(PDFXRefPtr xRefPtr)
            {
                if (xRefPtr == null) return;

                lock (_lookupSync)
                {
                    BitmapLookup bitmaps;

                    if (!_xRefLookup.TryGetValue(xRefPtr, out bitmaps))
                    {
                        return;
                    }

                    foreach (var loadTask in bitmaps.Values)
                    {
                        loadTask.ContinueWith(t =>
                        {
                            t.Result?.Dispose();
                        });
                    }

                    _xRefLookup.Remove(xRefPtr);
                    if (bitmaps.Stream != null)
                    {
                        bitmaps.Stream.DataModified -= StreamOnDataModified;
                    }
                }
            }

            /// <summary>
            /// Used after a page release to decide whether the document's cache can be dropped.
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
        /// Removes the page entry at once under the lock, so new requests start a fresh entry, and
        /// hands the actual disposal to the dispose task runner.
        /// </summary>
        public void ReleasePageContent(Page page)
        {
            Action releaseAction = null;
            lock (_contentLoadTasksSyncRoot)
            {
                PageCacheEntry entry;

                if (_pageCacheEntries.TryGetValue(page, out entry))
                {
                    // remove the BitmapCache - otherwise when the doc is reloaded,
                    // the old bitmaps are still referenced in the page - causing incorrectly sized bitmaps to be used in the PageView.
                    releaseAction = () =>
                    {
                        // GetBitmapCache creates an empty cache if the document's cache was
                        // already removed; that cache is then empty and removed again straight
                        // after.
                        var bitmapCache = GetBitmapCache(page.Document);
                        entry.Release(bitmapCache);

                        if (bitmapCache.IsEmpty())
                        {
                            ReleaseBitmapCache(page.Document);
                        }
                    };

                    _pageCacheEntries.Remove(page);
                }
            }

            // The release runs outside the lock, since it waits for loads that take the lock when
            // their parse is cancelled.
            if (releaseAction != null)
            {
                // With the default runner's behavior unknown here, the action may still be running
                // when this method returns.
                _disposeTaskRunner.RunTask(releaseAction);
            }
        }

        /// <summary>
        /// True from the first content or appearance request for the page until its release removes
        /// the entry.
        /// </summary>
        public bool HasPageContentEntry(Page page)
        {
            lock (_contentLoadTasksSyncRoot)
            {
                return _pageCacheEntries.ContainsKey(page);
            }
        }

        #endregion

        /// <summary>
        /// Waits for the shared page content on a pool thread, then builds the draw info; a null
        /// content result is passed on unchanged.
        /// </summary>
        public Task<PageDrawInfo> GetPageDrawInfo(Page page, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            Task<PDFContent> loadTask = GetPageContent(page, graphicsFactoryName, progressID, cancel);

            return Task.Run(async () =>
            {
                await loadTask; //get on BG thread

                return page.GetPageDrawInfo(loadTask.Result);
            });
        }

        /// <summary>
        /// Annotations keep the order of the supplied sequence, or of the page's
        /// AnnotationsWithRemote list when none is given; popups always come from the page.
        /// </summary>
        public Task<PageAnnotationsDrawInfo> GetAnnotationsDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory graphicsFactory, CancellationToken cancel,
            IEnumerable<Annotation> annotations = null)
        {
            return Task.Run(() =>
            {
                var retVal = new PageAnnotationsDrawInfo();

                //add annotation with popup info - maintain order
                var annots = annotations ?? pageInfo.Page.Annotations.AnnotationsWithRemote;
                // Each item may block on its appearance content task, so this list is built inside
                // Task.Run rather than on the caller's thread.
                retVal.AnnotationsToDraw = annots.Select(ann => GetAnnotationDrawInfo(ann, pageInfo, graphicsFactory, cancel)).ToList();

                retVal.PopupsToDraw = pageInfo.Page.Annotations.PopupsWithRemote.Select(ann => GetAnnotationDrawInfo(ann, pageInfo, graphicsFactory, cancel)).ToList();

                return retVal;
            });
        }

        #region Annot appearance stream Drawing

        /// <summary>
        /// this should not be used directly, instead use the IPDFGraphicsFactory - this call is something used internally
        /// </summary>
        public bool HasAppearanceStreamEntry(AppearanceStream appearanceStream)
        {
            // Reports only whether an entry exists, not whether its loads have finished.
            lock (_annotationContentLoadTasksSyncRoot)
            {
                return _annotationAppearanceCacheEntries.ContainsKey(appearanceStream);
            }
        }

        /// <summary>
        /// Returns a shared parse task per appearance stream and factory name. This takes
        /// _annotationContentLoadTasksSyncRoot and then _contentLoadTasksSyncRoot, so any code
        /// holding both must take them in that order.
        /// </summary>
        public Task<PDFContent> GetAnnotationPageContent(AppearanceStream appearanceStream, string graphicsFactoryName, int progressID, CancellationToken cancel)
        {
            lock (_annotationContentLoadTasksSyncRoot)
            {
                AppearanceStreamEntry entry;

                if (!_annotationAppearanceCacheEntries.TryGetValue(appearanceStream, out entry))
                {
                    _annotationAppearanceCacheEntries.Add(appearanceStream, entry = new AppearanceStreamEntry());
                    // Subscribed once, when the entry is created, so disposing the stream queues
                    // its release.
                    appearanceStream.Disposed += AppearanceStreamOnDisposed;
                }

                // The page entry is created here if needed so the appearance content reports to
                // the same per-page tracker as the page content.
                PageCacheEntry pageEntry = GetOrCreatePageCacheEntry(appearanceStream.Annotation.Page);

                Task<PDFContent> rtn;
                if (!entry.ContentLoadTasks.TryGetValue(graphicsFactoryName, out rtn))
                {
                    // Unlike page loads, this takes no document or page locks and never removes
                    // itself on cancellation; the content is returned whatever the parse did.
                    rtn = Task.Run(() =>
                    {
                        var appearanceParse = new PDFContentParse(appearanceStream.BaseStream);
                        var content = new PDFContent(GetBitmapCache(appearanceStream.Annotation.Document), pageEntry);

                        appearanceStream.Annotation.ParseAppearanceStream(appearanceParse, content, appearanceStream.FormObject, cancel);

                        return content;
                    });
                    entry.ContentLoadTasks.Add(graphicsFactoryName, rtn);
                }

                return rtn;
            }
        }

        /// <summary>
        /// Blocks under the lock until every load for the stream has finished, then disposes the
        /// content and forgets the entry.
        /// </summary>
        public void ReleaseAnnotationContent(AppearanceStream appearanceStream)
        {
            lock (_annotationContentLoadTasksSyncRoot)
            {
                AppearanceStreamEntry entry;

                if (_annotationAppearanceCacheEntries.TryGetValue(appearanceStream, out entry))
                {
                    entry.Release();
                    _annotationAppearanceCacheEntries.Remove(appearanceStream);
                }
            }
        }

        /// <summary>
        /// Release is deferred to the dispose task runner while the handler is removed at once, so
        /// a second Disposed event does not queue another release.
        /// </summary>
        private void AppearanceStreamOnDisposed(AppearanceStream appearanceStream)
        {
            _disposeTaskRunner.RunTask(() =>
            {
                ReleaseAnnotationContent(appearanceStream);
            });

            appearanceStream.Disposed -= AppearanceStreamOnDisposed;
        }

        #endregion

        /// <summary>
        /// Uses cached appearance content when the annotation has an appearance stream, waiting on
        /// it synchronously with progress ID -1; otherwise the annotation renders directly with the
        /// document's bitmap cache and the page's tracker.
        /// </summary>
        public AnnotationDrawInfo GetAnnotationDrawInfo(Annotation annotation, PageDrawInfo pageInfo, IPDFGraphicsFactory graphicsFactory,
            CancellationToken cancel)
        {
            //use IAnnotationRenderer route so app's creating their own don't have to use additional dependencies
            IAnnotationRenderer renderer;

            AppearanceStream ap = annotation.GetAppearanceStream(); //get the AP or DrawInfoAppearance

            if (ap != null)
            {
                //fetch from the content cache
                var info = GetAnnotationPageContent(ap, graphicsFactory.GetStringKey(), -1, cancel).Result;
                var matrix = ap?.AAMatrix;
                renderer = new AppearanceStreamRender(info, matrix, annotation.Rect);
            }
            else
            {
                // The tracker is null when the page has no cache entry yet.
                var imageTracker = this.GetImageTracker(annotation.Page); //get the ILargeImageTracker
                renderer = new NoApStreamRender(
                    annotation.GetNoApStreamRenderer(graphicsFactory, GetBitmapCache(annotation.Document), imageTracker));
            }

            return annotation.GetAnnotationDrawInfo(pageInfo, graphicsFactory, renderer);
        }

        /// <summary>
        /// Returns the page's entry as its large image tracker, or null when no content or
        /// appearance has been requested for the page.
        /// </summary>
        public ILargeImageTracker GetImageTracker(Page page)
        {
            PageCacheEntry entry;
            // This is read under _contentLoadTasksSyncRoot.
            lock (_contentLoadTasksSyncRoot)
            {
                _pageCacheEntries.TryGetValue(page, out entry);
            }
            return entry;
        }
    }
}
