/*
 * Keeps one page's draw info in step with document and annotation events, and draws page content
 * and annotations from it. The constructor subscribes handlers to page, document-collection and
 * annotation events, and Dispose removes that same set. Annotation add, update, delete and reorder
 * edits are chained onto one task so they run in call order, each under the write lock, while the
 * draw methods and RemoveTransparencyBeforePaint hold the read lock. Rotation and text data are
 * set on separate pool tasks under a plain monitor. ReloadDrawInfo loads a whole new draw info,
 * swaps it in under the write lock and then invalidates everything.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
    public class UpdatingPageDrawInfo
    {
        /// <summary>
        /// The current draw info. ReloadDrawInfo replaces it as a whole, and most handlers check it
        /// for null before touching it.
        /// </summary>
        private PageDrawInfo _pageDrawInfo;
        /// <summary>
        /// Rotation and text data changes take this monitor instead of _drawInfoLock,
        /// so they do not exclude readers or annotation tasks using the reader/writer lock.
        /// </summary>
        private object _drawInfoSyncRoot = new object();
        /// <summary>
        /// Taken for reading by the draw methods and the transparency property. Annotation list
        /// edits, ReloadAnnotationInfo and the swap in ReloadDrawInfo take it for writing, so a
        /// draw never sees a list half rebuilt.
        /// </summary>
        private ReaderWriterLockSlim _drawInfoLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Read without taking either lock, straight from whichever draw info is current.
        /// </summary>
        public DradeZa.PDFGraphics.PDFContent Content => _pageDrawInfo.Content;

        public bool RemoveTransparencyBeforePaint
        {
            get
            {
                try
                {
                    _drawInfoLock.EnterReadLock();
                    return _pageDrawInfo.RemoveTransparencyBeforePaint;
                }
                finally
                {
                    _drawInfoLock.ExitReadLock();
                }
            }
        }

        private Page _page;
        private IPDFGraphicsFactory _graphicsFactory;
        private int _progressID;
        /// <summary>
        /// Callback that asks the owner to redraw; the flags say which layers changed.
        /// </summary>
        private Action<RefreshFlags> Invalidate;

        /// <summary>
        /// Set by DrawPageContent after a successful draw and never cleared again.
        /// </summary>
        public bool FirstDrawComplete { get; private set; }

        /// <summary>
        /// Tail of the chain built by QueueAnnotationTask. Each new edit is appended after it.
        /// </summary>
        private Task _lastAnnotationTask;
        /// <summary>
        /// True while a reload is in flight. DrawPageContent reads it so that a disposed content
        /// starts at most one reload.
        /// </summary>
        private bool _isReloadingDrawInfo = false;

        /// <summary>
        /// The page comes from the given draw info. The subscriptions made here hold this instance
        /// from the document's events until Dispose removes them.
        /// </summary>
        public UpdatingPageDrawInfo(PageDrawInfo pageDrawInfo, IPDFGraphicsFactory graphicsFactory, int progressID, Action<RefreshFlags> invalidateAction)
        {
            _pageDrawInfo = pageDrawInfo;
            _page = _pageDrawInfo.Page;
            _graphicsFactory = graphicsFactory;
            _progressID = progressID;
            Invalidate = invalidateAction;

            _page.ReloadRequired += PageOnReloadRequired;

            _page.Document.Documents.OnAnnotationAdd += DocumentsOnOnAnnotationAdd;
            _page.Document.Documents.OnAnnotationUpdate += DocumentsOnOnAnnotationUpdate;
            _page.Document.Documents.OnAnnotationDelete += DocumentsOnOnAnnotationDelete;
            _page.Document.Documents.OnAnnotationUpdateOrder += DocumentsOnOnAnnotationUpdateOrder;
            _page.Document.Documents.OnOptionalContentChanged += DocumentsOnOnOptionalContentChanged;
            _page.Document.Documents.OnAnnotation3DUpdate2DMarkupMode += DocumentsOnOnAnnotation3DUpdate2DMarkupMode;
            _page.Document.Documents.OnPageTextDataLoaded += DocumentsOnOnPageTextDataLoaded;
            _page.Document.Documents.OnPageTextDataUnloaded += DocumentsOnOnPageTextDataUnloaded;

            _page.Document.Documents.OnDocRebuild += DocumentsOnOnDocRebuild;
            _page.Document.Documents.OnSpacesRebuild += DocumentsOnOnDocRebuild;
            
            _page.Document.Documents.OnPageRotate += DocumentsOnOnPageRotate;

            _page.Document.Annotations.Rebuilt += AnnotationsOnRebuilt;
            _page.Document.Annotations.Migrated3DAnnot += AnnotationsOnMigrated3DAnnot;
        }

        public void Dispose()
        {
            _page.ReloadRequired -= PageOnReloadRequired;

            _page.Document.Documents.OnAnnotationAdd -= DocumentsOnOnAnnotationAdd;
            _page.Document.Documents.OnAnnotationUpdate -= DocumentsOnOnAnnotationUpdate;
            _page.Document.Documents.OnAnnotationDelete -= DocumentsOnOnAnnotationDelete;
            _page.Document.Documents.OnAnnotationUpdateOrder -= DocumentsOnOnAnnotationUpdateOrder;
            _page.Document.Documents.OnPageTextDataLoaded -= DocumentsOnOnPageTextDataLoaded;
            _page.Document.Documents.OnPageTextDataUnloaded -= DocumentsOnOnPageTextDataUnloaded;
            _page.Document.Documents.OnOptionalContentChanged -= DocumentsOnOnOptionalContentChanged;
            _page.Document.Documents.OnAnnotation3DUpdate2DMarkupMode -= DocumentsOnOnAnnotation3DUpdate2DMarkupMode;

            _page.Document.Documents.OnDocRebuild -= DocumentsOnOnDocRebuild;
            _page.Document.Documents.OnSpacesRebuild -= DocumentsOnOnDocRebuild;

            _page.Document.Documents.OnPageRotate -= DocumentsOnOnPageRotate;

            _page.Document.Annotations.Rebuilt -= AnnotationsOnRebuilt;
            _page.Document.Annotations.Migrated3DAnnot -= AnnotationsOnMigrated3DAnnot;
        }

        /// <summary>
        /// A page matches if it is this page or this page's PhantomPage, so events raised for
        /// either one update the same draw info.
        /// </summary>
        private bool IsMyPage(Page page)
        {
            return page == _page || page == _page.PhantomPage;
        }

        /// <summary>
        /// Each rotate event starts its own pool task. Unlike annotation edits, these tasks are not
        /// chained to one another.
        /// </summary>
        private void DocumentsOnOnPageRotate(Page pPage)
        {
            if (IsMyPage(pPage))
            {
                Task.Run(() =>
                {
                    lock (_drawInfoSyncRoot)
                    {
                        if (_pageDrawInfo != null)
                            _pageDrawInfo.Rotation = pPage.Rotate;
                    }
                });
            }
        }

        private void DocumentsOnOnPageTextDataLoaded(Page pPage, PDFTextData pTextData)
        {
            if (IsMyPage(pPage))
            {
                Task.Run(() =>
                {
                    lock (_drawInfoSyncRoot)
                    {
                        if (_pageDrawInfo != null)
                            _pageDrawInfo.TextData = pTextData;
                    }
                });
            }
        }

        /// <summary>
        /// Unlike the loaded handler, this matches only the page itself and not its PhantomPage.
        /// </summary>
        private void DocumentsOnOnPageTextDataUnloaded(Page pPage)
        {
            if (pPage == _page)
            {
                Task.Run(() =>
                {
                    lock (_drawInfoSyncRoot)
                    {
                        if (_pageDrawInfo != null)
                            _pageDrawInfo.TextData = null;
                    }
                });
            }
        }

        /// <summary>
        /// The returned task is not awaited, so a failure in ReloadDrawInfo is not observed by this
        /// handler.
        /// </summary>
        private void PageOnReloadRequired()
        {
            Task.Run(new Func<Task>(ReloadDrawInfo));
        }

        private void DocumentsOnOnDocRebuild(Document pDocument)
        {
            Task.Run(new Func<Task>(ReloadDrawInfo));
        }

        /// <summary>
        /// Runs synchronously on the thread raising the event, outside the annotation task chain.
        /// </summary>
        private void AnnotationsOnRebuilt()
        {
            ReloadAnnotationInfo();
        }

        /// <summary>
        /// The hidden flags are refreshed first, so the invalidated redraw sees the migrated
        /// annotations' current visibility.
        /// </summary>
        private void AnnotationsOnMigrated3DAnnot()
        {
            RefreshHiddenState();
            Invalidate(RefreshFlags.Annotations | RefreshFlags.Contents);
        }

        /// <summary>
        /// Searches the annotation list first and then the popup list. The matching entry is
        /// replaced by fresh draw info at the same index, so draw order is kept. An annotation in
        /// neither list is left alone.
        /// </summary>
        public void RefreshAnnotation(Annotation pAnnotation)
        {
            QueueAnnotationTask(() =>
            {
                try
                {
                    _drawInfoLock.EnterWriteLock();
                    if (_pageDrawInfo != null && _pageDrawInfo.AnnotationsToDraw != null)
                    {
                        int index;
                        // FindIndex returns -1 when no entry refers to this annotation, which
                        // drops through to the popup search.
                        if ((index = _pageDrawInfo.AnnotationsToDraw.FindIndex((AnnotationDrawInfo adi) => adi.Annotation == pAnnotation)) != -1)
                            _pageDrawInfo.AnnotationsToDraw[index] = pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory));
                        else if ((index = _pageDrawInfo.PopupsToDraw.FindIndex((AnnotationDrawInfo adi) => adi.Annotation == pAnnotation)) != -1)
                            _pageDrawInfo.PopupsToDraw[index] = pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory));
                    }
                }
                finally
                {
                    _drawInfoLock.ExitWriteLock();
                }
            });
        }

        private void DocumentsOnOnAnnotationUpdate(Annotation pAnnotation)
        {
            if (IsMyPage(pAnnotation.Page))
            {
                RefreshAnnotation(pAnnotation);
            }
        }

        /// <summary>
        /// The first call starts a pool task. Every later call continues from the previous tail, so
        /// edits run one after another in the order they were queued. For example, an add followed
        /// by a delete of the same annotation always applies the add first.
        /// </summary>
        private void QueueAnnotationTask(Action pTask)
        {
            if (_lastAnnotationTask == null)
            {
                _lastAnnotationTask = Task.Run(pTask);
            }
            else
            {
                // A plain ContinueWith runs however the previous task ended, so one edit that
                // throws does not stop the edits queued after it.
                _lastAnnotationTask = _lastAnnotationTask.ContinueWith(antecedent => pTask());
            }
        }

        private void DocumentsOnOnAnnotationAdd(Annotation pAnnotation)
        {
            if (IsMyPage(pAnnotation.Page))
            {
                QueueAnnotationTask(() =>
                {
                    try
                    {
                        _drawInfoLock.EnterWriteLock();
                        // Popups and other annotations live in separate lists. New entries are
                        // appended, so a newly added annotation draws last.
                        if (pAnnotation is AnnotationPopup)
                            _pageDrawInfo?.PopupsToDraw.Add(pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory)));
                        else
                            _pageDrawInfo?.AnnotationsToDraw.Add(pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory)));
                    }
                    finally
                    {
                        _drawInfoLock.ExitWriteLock();
                    }
                });
            }
        }

        /// <summary>
        /// Builds a new list without the annotation and assigns it back, rather than removing in
        /// place. This drops every entry that refers to the annotation, and an annotation not in
        /// the list leaves the contents unchanged.
        /// </summary>
        private void DocumentsOnOnAnnotationDelete(Annotation pAnnotation)
        {
            if (IsMyPage(pAnnotation.Page))
            {
                QueueAnnotationTask(() =>
                {
                    try
                    {
                        _drawInfoLock.EnterWriteLock();
                        if (_pageDrawInfo != null)
                        {
                            if (pAnnotation is AnnotationPopup)
                                _pageDrawInfo.AnnotationsDrawInfo.PopupsToDraw = _pageDrawInfo.PopupsToDraw.Where(ann => ann.Annotation != pAnnotation).ToList();
                            else
                                _pageDrawInfo.AnnotationsDrawInfo.AnnotationsToDraw = _pageDrawInfo.AnnotationsToDraw.Where(ann => ann.Annotation != pAnnotation).ToList();
                        }
                    }
                    finally
                    {
                        _drawInfoLock.ExitWriteLock();
                    }
                });
            }
        }

        /// <summary>
        /// Removes the annotation's entry and inserts fresh draw info at pTargetPos, counted in the
        /// list after removal. For example, [A,B,C] with A moved to 2 becomes [B,C] and then
        /// [B,C,A]. A position past the new count makes Insert throw ArgumentOutOfRangeException
        /// inside the queued task.
        /// </summary>
        private void DocumentsOnOnAnnotationUpdateOrder(int pTargetPos, Annotation pAnnotation)
        {
            if (IsMyPage(pAnnotation.Page))
            {
                QueueAnnotationTask(() =>
                {
                    try
                    {
                        _drawInfoLock.EnterWriteLock();
                        if (_pageDrawInfo != null)
                        {
                            if (pAnnotation is AnnotationPopup)
                            {
                                _pageDrawInfo.AnnotationsDrawInfo.PopupsToDraw = _pageDrawInfo.PopupsToDraw.Where(ann => ann.Annotation != pAnnotation).ToList();
                                _pageDrawInfo.AnnotationsDrawInfo.PopupsToDraw.Insert(pTargetPos, pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory)));
                            }
                            else
                            {
                                _pageDrawInfo.AnnotationsDrawInfo.AnnotationsToDraw = _pageDrawInfo.AnnotationsToDraw.Where(ann => ann.Annotation != pAnnotation).ToList();
                                _pageDrawInfo.AnnotationsDrawInfo.AnnotationsToDraw.Insert(pTargetPos, pAnnotation.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, pAnnotation.GetAnnotationRenderer(_graphicsFactory)));
                            }
                        }
                    }
                    finally
                    {
                        _drawInfoLock.ExitWriteLock();
                    }
                });
            }
        }

        /// <summary>
        /// Hard reset of page annotations.
        /// </summary>
        private void ReloadAnnotationInfo()
        {
            // Runs under the write lock and invalidates before releasing it. With no draw info it
            // throws InvalidOperationException back to the code raising the Rebuilt event.
            try
            {
                _drawInfoLock.EnterWriteLock();
                if (_pageDrawInfo != null)
                {
                    // Both lists are rebuilt from the page's annotations including remote ones, so
                    // edits queued earlier are replaced by the page's own current set.
                    _pageDrawInfo.AnnotationsDrawInfo.AnnotationsToDraw = _page.Annotations.AnnotationsWithRemote.Select(ann =>
                        ann.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, ann.GetAnnotationRenderer(_graphicsFactory))).ToList();
                    _pageDrawInfo.AnnotationsDrawInfo.PopupsToDraw = _page.Annotations.PopupsWithRemote.Select(ann =>
                        ann.GetAnnotationDrawInfo(_pageDrawInfo, _graphicsFactory, ann.GetAnnotationRenderer(_graphicsFactory))).ToList();
                    Invalidate(RefreshFlags.Annotations | RefreshFlags.Contents);
                }
                else
                    throw new InvalidOperationException("we don't have any pagedrawinfo to update annotations on :(");
            }
            finally
            {
                _drawInfoLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies each annotation's Hidden flag onto its draw info. Only the non-popup list is
        /// touched, and no redraw is requested here.
        /// </summary>
        private void RefreshHiddenState()
        {
            try
            {
                _drawInfoLock.EnterReadLock();
                if (_pageDrawInfo != null)
                {
                    foreach (var ann in _pageDrawInfo.AnnotationsDrawInfo.AnnotationsToDraw)
                        ann.Hidden = ann.Annotation.Hidden;
                }
                else
                    throw new InvalidOperationException("we don't have any pagedrawinfo to update annotations on :(");
            }
            finally
            {
                _drawInfoLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Sets the reload flag, then releases the page's content and annotation infos for this
        /// factory's string key. It awaits a new load outside the lock, so draws keep using the old
        /// info meanwhile.
        /// </summary>
        public async Task ReloadDrawInfo()
        {
            _isReloadingDrawInfo = true;
            _page.ReleasePDFContentAndAnnotationInfos(_graphicsFactory.GetStringKey());
            PageDrawInfo temp;
            try
            {
                // If loading fails, the flag is cleared and the exception rethrown, and the old
                // draw info stays in place.
                temp = await _page.LoadPDFContentAndAnnotationsForDraw(_graphicsFactory, _progressID);
            }
            catch
            {
                _isReloadingDrawInfo = false;
                throw;
            }
            try
            {
                _drawInfoLock.EnterWriteLock();
                // Once the swap is done, draws see the new info.
                _pageDrawInfo = temp;
            }
            finally
            {
                _drawInfoLock.ExitWriteLock();
                _isReloadingDrawInfo = false;
            }
            // Called after the write lock is released, so a redraw it triggers can take the read
            // lock.
            Invalidate(RefreshFlags.All);
        }

        /// <summary>
        /// Maps each requested annotation to its entry in AnnotationsToDraw, keeping the caller's
        /// order and dropping annotations without one. The query is lazy and is enumerated by
        /// PrepAndDrawAnnotations while the read lock is still held.
        /// </summary>
        public void DrawAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int rotation, float currentScale, float baseScale, IEnumerable<Annotation> annotations)
        {
            try
            {
                _drawInfoLock.EnterReadLock();
                IEnumerable<AnnotationDrawInfo> annotationDrawInfos = annotations
                    .Select(ann => _pageDrawInfo.AnnotationsToDraw.FirstOrDefault(x => x.Annotation == ann))
                    .Where(ann => ann != null);
                _pageDrawInfo?.PrepAndDrawAnnotations(graphics.ToPDFGraphics(), pdfClip, cancel, rotation, currentScale, baseScale, annotationDrawInfos);
            }
            finally
            {
                _drawInfoLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Draws all background annotations.
        /// </summary>
        /// <returns>Whether or not there was text selected, and all background annotations should be redrawn in subsequent calls.</returns>
        public bool DrawBackgroundAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale, bool drawSpaces, List<Annotation> foregroundAnnotations)
        {
            try
            {
                _drawInfoLock.EnterReadLock();
                // Starts from all of the page's annotations including remote ones. The foreground
                // set is removed, and the foreground annotations are drawn separately.
                IEnumerable<Annotation> annotationsWithRemote = _page.Annotations.AnnotationsWithRemote;
                // Except has set semantics, so it also collapses any duplicate entries in the
                // sequence.
                if (foregroundAnnotations != null)
                    annotationsWithRemote = annotationsWithRemote.Except(foregroundAnnotations);
                // The list is built while the read lock is held. With no draw info the result is
                // false.
                return _pageDrawInfo?.DrawAnnotationsAndTextSelection(graphics.ToPDFGraphics(), pdfClip, cancel, progressId, rotation, currentScale, baseScale, drawSpaces, annotationsWithRemote.ToList()) ?? false;
            }
            finally
            {
                _drawInfoLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Draws page content only, with annotations switched off in the draw parameters. It
        /// returns false when there is no draw info, when the content is disposed and a reload is
        /// started or already running, or when the draw itself fails.
        /// </summary>
        public bool DrawPageContent(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale, bool dim)
        {
            DradeZa.PDFGraphics.DrawParams drawParams = new DradeZa.PDFGraphics.DrawParams()
            {
                DocRotation = rotation,
                DrawAnnotations = false,
                Dim = dim
            };
            bool success = false;
            try
            {
                _drawInfoLock.EnterReadLock();
                if (_pageDrawInfo == null) return false;
                // Content that is disposed while no reload is in flight means the draw info was
                // released and must be loaded again.
                if (_pageDrawInfo.Content != null && _pageDrawInfo.Content.IsDisposed && !_isReloadingDrawInfo)
                {
                    // when the drawinfo is invalidated (released) then the content becomes disposed by the render thread meaning we need to reload.
                    // we invoke reload here because it's possible that this draw happens before the render thread disposes.
                    lock (_drawInfoSyncRoot)
                    {
                        // Testing and setting the flag inside the monitor lets only one of several
                        // concurrent draws start the reload.
                        if (_isReloadingDrawInfo)
                            return false;
                        _isReloadingDrawInfo = true;
                    }
                    // ReloadDrawInfo sets the flag true again itself, then clears it when it
                    // finishes or fails.
                    Task.Run(new Func<Task>(ReloadDrawInfo));
                    return false;
                }
                success = _pageDrawInfo.Draw(graphics.ToPDFGraphics(), pdfClip, cancel, progressId, currentScale, baseScale, drawParams);
            }
            finally
            {
                _drawInfoLock.ExitReadLock();
                // Set after the read lock is released, and only when the draw reported success.
                if (success)
                    FirstDrawComplete = true;
            }
            return success;
        }

        /// <summary>
        /// Load-state changes of optional content are ignored. Every other change mode refreshes
        /// the hidden flags.
        /// </summary>
        private void DocumentsOnOnOptionalContentChanged(Document pDocument, OCChangedModeEnum pChangeMode)
        {
            if (pChangeMode != OCChangedModeEnum.OCLoadStateChanged)
                RefreshHiddenState();
        }

        /// <summary>
        /// Refreshes the hidden flags whichever 3D annotation or mode value is passed.
        /// </summary>
        private void DocumentsOnOnAnnotation3DUpdate2DMarkupMode(Annotation3D pAnnotation3D, bool pBool)
        {
            RefreshHiddenState();
        }
    }
}
