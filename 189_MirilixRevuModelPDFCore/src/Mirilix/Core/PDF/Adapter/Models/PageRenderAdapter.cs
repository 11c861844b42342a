/*
 * Wraps one Page for a renderer, exposing its size, coordinate conversion, cached image and
 * document draw lock, and passing drawing on to an UpdatingPageDrawInfo that arrives later from a
 * load task. The constructor splits the given annotations into an active set and the page
 * annotations found above them, then starts awaiting the load task without blocking. Until that
 * task finishes, the draw methods do nothing and DrawPageContent returns false. The lock methods
 * pair with ReleaseDocumentDrawLock: the flag they return says whether a release is owed. Page
 * draw-progress events are filtered to this page and passed to a single stored handler.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core.Models;

#endregion

namespace Mirilix.Core.PDF.Adapter.Models
{
    public class PageRenderAdapter : IPageRenderAdapter
    {
        private readonly Page                  _page;
        private          Task<UpdatingPageDrawInfo> _pageLoadTask;
        private          UpdatingPageDrawInfo       _pageDrawInfo;
        /// <summary>
        /// Result of asking the page for the annotations above the active list; it is handed to
        /// both the foreground and background annotation draws.
        /// </summary>
        private readonly List<Annotation>           _foregroundAnnotations;
        private          Action<bool>               _pageOnDrawProgressingHandler;
        /// <summary>
        /// Copied from the draw info when a handler subscribes, so it stays false if the draw info
        /// had not loaded by then.
        /// </summary>
        private          bool                       _removeTransparencyBeforePaint;

        public PageRenderAdapter(Page page, Task<UpdatingPageDrawInfo> pageLoadTask, IEnumerable<Annotation> activeAnnotations)
        {
            _page = page;
            // Copying into a list means the caller's sequence is enumerated only once, and a null
            // sequence becomes an empty list rather than failing.
            var activeAnnotationList = new List<Annotation>();
	        // ReSharper disable once PossibleMultipleEnumeration
	        if(activeAnnotations != null)
		        activeAnnotationList.AddRange(activeAnnotations);
			ActiveAnnotations = new ActiveAnnotations(activeAnnotationList);
			// ReSharper disable once PossibleMultipleEnumeration
			var foregroundAnnotations = page.Annotations.GetAnnotationsAboveTarget(activeAnnotationList);
            _foregroundAnnotations = foregroundAnnotations;
            _pageLoadTask = pageLoadTask;
	        // Not awaited, so _pageDrawInfo stays null until the load task completes, and it stays
	        // null if that task faults.
	        LoadDrawInfo();
        }

        public Page Page => _page;
        object IPageRenderAdapter.PageHandle => _page;
        public IActiveAnnotations ActiveAnnotations { get; }

        internal IEnumerable<Annotation> ForegroundAnnotations => _foregroundAnnotations;

        public int  Index                  => _page.Index;
        public float Width                  => _page.Width;
        public float Height                 => _page.Height;
        public bool  HasActiveAnnotations   => ActiveAnnotations.HasAny;
        public bool  HasSelectedText        => _page.IsTextSelected;
        public bool  HasForegroundAnnotations => _foregroundAnnotations != null && _foregroundAnnotations.Count > 0;

        public void SubscribeToDrawProgressing(Action<bool> pageOnDrawProgressing)
        {
            // Reads the draw info once here instead of on every event, so each callback passes the
            // same value.
            _removeTransparencyBeforePaint = _pageDrawInfo?.RemoveTransparencyBeforePaint ?? false;
            _pageOnDrawProgressingHandler = pageOnDrawProgressing;
            // UnSubscribeToDrawProgressing removes this same handler and clears the stored
            // callback.
            _page.DrawProgressing += PageOnDrawProgressing;
        }

        public void UnSubscribeToDrawProgressing()
        {
            _page.DrawProgressing -= PageOnDrawProgressing;
            _pageOnDrawProgressingHandler = null;
        }

        private void PageOnDrawProgressing(Page page)
        {
            // The page event passes a page, and events for any other page are ignored.
            if (page != _page) return;
            _pageOnDrawProgressingHandler?.Invoke(_removeTransparencyBeforePaint);
        }

        public BBPointF ConvertToPDF(float x, float y)
        {
            return _page.ConvertToPDF(x, y);
        }

        public BBPointF ConvertFromPDF(float x, float y)
        {
            return _page.ConvertFromPDF(x, y);
        }

        public void DrawForegroundAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, int rotation, float currentScale, float baseScale)
        {
            // The draw frame supplies the cancellation token for this pass and is disposed once
            // drawing ends.
            using (var drawFrame = _page.GetDrawFrame())
            {
	            _pageDrawInfo?.DrawAnnotations(graphics, pdfClip, drawFrame.Cancel, rotation, currentScale, baseScale, _foregroundAnnotations);
            }
        }

        public void DrawBackgroundAnnotations(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale,bool drawSpaces)
        {
            using (var drawFrame = _page.GetDrawFrame())
            {
                // The linked token is cancelled if either the page's draw frame or the caller
                // cancels.
                using (var linkedCancel = CancellationTokenSource.CreateLinkedTokenSource(drawFrame.Cancel, cancel))
                {
                    cancel = linkedCancel.Token;
                    var annotations = _foregroundAnnotations;
                    _pageDrawInfo?.DrawBackgroundAnnotations(graphics, pdfClip, cancel, progressId, rotation, currentScale, baseScale,
                        drawSpaces,  annotations);
                }
            }
        }
	    
	    public async Task LoadDrawInfo()
	    {
		    await _pageLoadTask;
		    // The task has already completed after the await, so reading Result does not block.
		    _pageDrawInfo = _pageLoadTask.Result;
	    }
	    
        public bool DrawPageContent(IGraphicsContext graphics, BBRectangleF pdfClip, CancellationToken cancel, int progressId, int rotation, float currentScale, float baseScale, bool dim)
        {
            using (var drawFrame = _page.GetDrawFrame())
            {
                using (var linkedCancel = CancellationTokenSource.CreateLinkedTokenSource(drawFrame.Cancel, cancel))
                {
                    cancel = linkedCancel.Token;
                    // Returns false while the draw info is still loading, because the
                    // null-conditional call yields null.
                    return _pageDrawInfo?.DrawPageContent(graphics, pdfClip, cancel, progressId, rotation, currentScale, baseScale, dim) ?? false;
                }
            }
        }

        public void AbortDrawing(bool abortLoad)
        {
            // The second argument is always true for calls made through this adapter.
            _page.AbortDrawing(abortLoad, true);
        }

        public bool HasCachedImage()
        {
            // Reading, drawing and storing all use the BeforeTextSearch slot, so these three
            // methods share one cached image.
            return _page.HasCachedImage(PageCachedImageType.BeforeTextSearch);
        }

        public void DrawCachedImage(IGraphicsContext graphics, BBPointF offset, float currentScale, float baseScale)
        {
            _page.DrawCachedImage(graphics.ToPDFGraphics(), offset, currentScale, baseScale, false, PageCachedImageType.BeforeTextSearch);
        }

        public void SetCachedImage(IGraphicsSurface surface, float currentScale)
        {
            var nativeSurface = surface.ToIRenderSurface();
            // The bitmap is stored together with the scale it was rendered at, so a later
            // DrawCachedImage call can adjust for a different scale.
            _page.SetCachedImage(new CachedPDFBitmap(nativeSurface.GetPDFBitmap(), currentScale), PageCachedImageType.BeforeTextSearch);
        }

	    /// <summary>
	    /// This allows us to wait and grab the document draw lock only when the original draw info is used.  This in turn lets us wait for 
	    /// the original draw info to be complete to prevent render contention.
	    /// </summary>
	    /// <returns>true if we waited for and grabbed the draw lock, false if we didn't wait</returns>
	    public bool GetDocumentDrawLockIfNecessary()
	    {
		    // A null draw info also counts as not complete, so a page that is still loading blocks
		    // here until DrawSync is free.
		    if (_pageDrawInfo?.FirstDrawComplete != true)
		    {
			    _page.Document.DrawSync.Wait();
			    return true;
		    }
		    return false;
	    }

		/// <summary>
		/// Tries to grab the document draw lock without waiting.
		/// </summary>
		/// <param name="isValid">true if the lock was grabbed or no lock was needed, false if the lock could not be grabbed</param>
		/// <returns>true if we grabbed the draw lock, false otherwise</returns>
	    public bool TryGetDocumentDrawLockIfNecessary(out bool isValid)
	    {
		    if (_pageDrawInfo?.FirstDrawComplete != true)
		    {
				// Wait(0) returns at once: if the lock is busy, isValid and the result are both
				// false, and the caller should not draw.
				isValid = _page.Document.DrawSync.Wait(0);
			    return isValid;
		    }
		    // No lock is needed, so drawing may go ahead, but false tells the caller there is
		    // nothing to release.
		    isValid = true;
		    return false;
	    }

		/// <summary>
	    /// This releases the document's draw lock (if you have it) 
	    /// </summary>
	    /// <param name="gotLock">prepopulated with whether the draw lock was locked</param>
		public void ReleaseDocumentDrawLock(bool gotLock)
	    {
		    // Passing the flag returned by either lock method releases the lock only when it was
		    // actually taken.
		    if (gotLock) _page.Document.DrawSync.Release();
	    }
    }
}
