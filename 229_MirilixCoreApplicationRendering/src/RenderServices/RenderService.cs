using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.DataStructures;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Stamp;
using DradeZa.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    /// <summary>
    /// Manages the queuing and prioritization of page load and annotation draw requests
    /// </summary>
    public class RenderService : ITaskRunner
    {
        #region [Fields]

        /// <summary>
        /// Period each wait loop blocks on a cache load before yielding, so a higher priority
        /// request queued meanwhile is noticed within about 25 ms.
        /// </summary>
        private const int WaitTimeInMS = 25;

        private readonly PDFContentCache _contentCache;
        private readonly object _syncRoot = new object();
        private Task _processTask;
        /// <summary>
        /// Keyed by request type; a lower RenderRequestType value is more urgent, as
        /// EnforceRunningTaskPriority treats it. The head stays in the queue while it runs and is
        /// removed only when the next lookup finds it completed.
        /// </summary>
        private readonly PriorityQueue<RenderRequestType, TaskRequest> _tasks = new PriorityQueue<RenderRequestType, TaskRequest>();

        /// <summary>
        /// Guarded by _syncRoot. While false, requests still queue but no worker starts and
        /// GetNextTask hands out nothing.
        /// </summary>
        private bool _allowProcessingTheQueue = true;

        /// <summary>
        /// The GPU context of the surfaces drawn here, if any. Canvas caches turn GPU drawing off
        /// when it reports MakeCurrentFailed.
        /// </summary>
        public IGpuContext GpuContext;
        #endregion

        #region [Construction]

        public RenderService()
        {
            // The cache gets this service as its task runner, so its work is queued here as
            // Markups requests through ITaskRunner.RunTask.
            this._contentCache = new PDFContentCache(this);
        }

        #endregion [Construction]

        #region Public methods

        /// <summary>
        /// This function suspends the background queue processing
        /// this is useful if you have to do a bunch of queuing in a row and dont want to context switch to repeatedly
        /// </summary>
        public void SuspendQueueProcessing()
        {
            lock (this._syncRoot)
            {
                this._allowProcessingTheQueue = false;
            }
        }

        /// <summary>
        /// This function begins the processing of any requests that have been queued since SuspendQueueProcessing was called
        /// </summary>
        public void ResumeQueueProcessing()
        {
            lock (this._syncRoot)
            {
                this._allowProcessingTheQueue = true;

                // A worker already running sees the flag on its next GetNextTask, so only a
                // missing worker needs starting.
                if (this._processTask == null)
                {
                    this._processTask = Task.Run(this.ProcessQueue);
                }
            }
        }

        /// <summary>
        /// Add a single render request to the queue to be processed
        /// </summary>
        /// <param name="request">Request to render a page or annotation</param>
        public Task<RenderServiceResponse> QueueRenderRequest(SingleRenderServiceRequest request)
        {
            // Created cold: the worker starts it with RunSynchronously, so the caller's task only
            // completes once the queue reaches it.
            var task = new Task<RenderServiceResponse>(() => this.ProcessRequest(request));

            lock (this._syncRoot)
            {
                // Runs before Enqueue so it compares against the request at the head, which is the
                // one the worker is running.
                this.EnforceRunningTaskPriority(request);

                this._tasks.Enqueue(request.RequestType, new TaskRequest(task, request));

                if (this._allowProcessingTheQueue)
                {
                    if (this._processTask == null)
                    {
                        this._processTask = Task.Run(this.ProcessQueue);
                    }
                    else
                    {
                        // A worker that has finished but not yet cleared the field would leave a
                        // new request stranded, so a finished worker is replaced here.
                        switch (this._processTask.Status)
                        {
                            case TaskStatus.Canceled:
                            case TaskStatus.Faulted:
                            case TaskStatus.RanToCompletion:
                                this._processTask = null;
                                this._processTask = Task.Run(this.ProcessQueue);
                                break;
                        }
                    }
                }
            }

            return task;
        }

        /// <summary>
        /// Add multiple render requests to the queue to be processed
        /// </summary>
        /// <param name="request">Request to render multiple pages/annotations</param>
        private Task<BatchRenderServiceResponse> QueueRenderRequest(BatchRenderServiceRequest request)
        {
            var task = new Task<BatchRenderServiceResponse>(() => this.ProcessRequest(request));

            lock (this._syncRoot)
            {
                this.EnforceRunningTaskPriority(request);

                this._tasks.Enqueue(request.RequestType, new TaskRequest(task, request));

                // Unlike the single request overload, a finished worker that has not yet cleared
                // _processTask is not replaced here.
                if (this._processTask == null && this._allowProcessingTheQueue)
                {
                    this._processTask = Task.Run(this.ProcessQueue);
                }
            }

            return task;
        }

        /// <summary>
        /// Queue actions that have nothing to do with PDF rendering in this RenderService queue
        /// </summary>
        /// <param name="request">Request tagged to a RenderRequestType - for the PDF viewing framework should use Markups type</param>
        /// <returns>Task</returns>
        internal Task QueueTask(ActionRequest request)
        {
            var task = new Task(() => request.Action());

            lock (this._syncRoot)
            {
                this.EnforceRunningTaskPriority(request);

                this._tasks.Enqueue(request.RequestType, new TaskRequest(task, request));

                if (this._processTask == null && this._allowProcessingTheQueue)
                {
                    this._processTask = Task.Run(this.ProcessQueue);
                }
            }

            return task;
        }

        #endregion Public methods

        #region Process Requests

        /// <summary>
        /// Draws the Page
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private RenderServiceResponse ProcessRequest(PageLoadRequest request)
        {
            try
            {
                // cancelled requests should be cheap so dont log them
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return new RenderServiceResponse(request, DrawResult.Cancelled);
                }

                var graphicsForPage = request.PDFGraphicsFactory;
                var prioritySync = new RenderServicePrioritySync(request.Blocker, this.ProcessQueue);

                // load the page an wait
                var pageDrawInfoTask = this._contentCache.GetPageDrawInfo(request.Page, graphicsForPage.GetStringKey(), request.ProgressID, request.CancellationToken);

                while (!pageDrawInfoTask.Wait(WaitTimeInMS))
                {
                    prioritySync.YieldToHigherPriorityTasks();
                }

                return new RenderServiceResponse(request, DrawResult.Success);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return new RenderServiceResponse(request, DrawResult.GenericFailure);
            }
        }

        /// <summary>
        /// The following should NOT be used by plugins
        /// Called when signing to render an annotation immediately instead of through the queue
        /// </summary>
        public DrawResult ProcessAnnotationRenderRequestImmediately(AnnotationRenderServiceRequest request)
        {
            return this.ProcessRequest(request).DrawResult;
        }

        /// <summary>
        /// This function ensures IsBlocked is set on any lower priority tasks that may already be running
        /// </summary>
        /// <param name="request"></param>
        private void EnforceRunningTaskPriority(BaseRenderRequest request)
        {
            // Peek runs before the IsEmpty check, so PriorityQueue.Peek must tolerate an empty
            // queue.
            var runningTask = this._tasks.Peek();

            // Only a strictly less urgent head is flagged; equal types never interrupt each other.
            if (!this._tasks.IsEmpty && runningTask.Request.RequestType > request.RequestType)
            {
                runningTask.Request.Blocker.IsBlocked = true;
            }
        }

        /// <summary>
        /// Draws the page with or without annotations based on parameters given
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public RenderServiceResponse ProcessRenderRequest(SingleRenderServiceRequest request)
        {
            var task = this.QueueRenderRequest(request);
            // Blocks the caller until the worker runs the request. Called from the worker itself,
            // the new request can be reached through the running request's yields, because
            // ProcessRequest does not let exceptions escape.
            return task.Result;
        }

        /// <summary>
        /// Draws multiple pages/annotations
        /// </summary>
        /// <param name="request"></param>
        public BatchRenderServiceResponse ProcessRenderRequest(BatchRenderServiceRequest request)
        {
            // An empty batch returns at once with an empty list instead of occupying the worker.
            if (!request.RenderRequests.Any())
            {
                return new BatchRenderServiceResponse(request, new List<RenderServiceResponse>());
            }
            var task = this.QueueRenderRequest(request);
            return task.Result;
        }

        /// <summary>
        /// Draws the page with or without annotations based on parameters given and calls a function on completion
        /// </summary>
        /// <param name="request"></param>
        public void QueueRenderRequest(RenderServiceRequest request, Action<RenderServiceResponse> onCompleted)
        {
            var task = this.QueueRenderRequest(request);
            task.ContinueWith(intask =>
            {
                // Checks the queued task instead of the continuation argument; both refer to the
                // same task.
                if (task.IsCanceled)
                {
                    onCompleted(new RenderServiceResponse(request, DrawResult.Cancelled));
                }
                else
                {
                    onCompleted(intask.Result);
                }
            });
        }

        /// <summary>
        /// Draws multiples pages/annotations and calls a function on completion
        /// </summary>
        /// <param name="request"></param>
        public void QueueRenderRequest(BatchRenderServiceRequest request, Action<BatchRenderServiceResponse> onCompleted)
        {
            var task = this.QueueRenderRequest(request);
            task.ContinueWith(intask => onCompleted(intask.Result));
        }

        /// <summary>
        /// Figure out which type of request and call the specific method for the request type
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private RenderServiceResponse ProcessRequest(SingleRenderServiceRequest request)
        {
            // RenderServiceRequest is tested first, so a type deriving from another request type
            // is dispatched by the first match.
            if (request is RenderServiceRequest)
            {
                return this.ProcessRequest(request as RenderServiceRequest);
            }
            if (request is PageLoadRequest)
            {
                return this.ProcessRequest(request as PageLoadRequest);
            }
            if (request is AnnotationRenderServiceRequest)
            {
                return this.ProcessRequest(request as AnnotationRenderServiceRequest);
            }

            // Unknown request types report Errors instead of throwing.
            return new RenderServiceResponse(request, DrawResult.GenericFailure);
        }

        /// <summary>
        /// Draws an Annotation
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private RenderServiceResponse ProcessRequest(AnnotationRenderServiceRequest request)
        {
            try
            {
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return new RenderServiceResponse(request, DrawResult.Cancelled);
                }

                // early out if there is no render surface
                if (request.Graphics == null && request.RenderSurface == null)
                {
                    return new RenderServiceResponse(request, DrawResult.GenericFailure);
                }

                if (request.Graphics == null)
                {
                    // Graphics built from the surface are written back to the request, so a reused
                    // request keeps them.
                    request.Graphics = request.RenderSurface.PDFGraphicsFactory.CreatePDFGraphics(request.RenderSurface, APDFGraphicsType.Normal, 1.0f);
                }

                var pGraphics = request.Graphics;

                if (request.DrawParams == null)
                {
                    request.DrawParams = new DrawParams();
                }

                var pdfGraphicsFactory = pGraphics.PDFGraphicsFactory;
                var prioritySync = new RenderServicePrioritySync(request.Blocker, this.ProcessQueue);

                try
                {
                    // Every exit path below, including the cancellation returns, reaches the PopGS
                    // in the finally block, which keeps the graphics state stack balanced.
                    pGraphics.PushGS(GSCloneEnum.Full);
                    pGraphics.TranslateTransform(request.ScreenOffset.X, request.ScreenOffset.Y);

                    PageDrawInfo currectContent;

                    // Page space draws go through the shared cache and then draw the page with
                    // only this annotation attached.
                    if (request.DrawInPageSpace)
                    {
                        // page content in PageSpace, must do a cached request to possibly have time to subscribe
                        var cachedTask = this._contentCache.GetPageDrawInfo(request.Page, pdfGraphicsFactory.GetStringKey(), request.ProgressID, request.CancellationToken);

                        while (!cachedTask.Wait(WaitTimeInMS))
                        {
                            if (request.CancellationToken.IsCancellationRequested)
                            {
                                return new RenderServiceResponse(request, DrawResult.Cancelled);
                            }
                            prioritySync.YieldToHigherPriorityTasks();
                        }

                        currectContent = cachedTask.Result;
                    }
                    else
                    {
                        currectContent = request.Page.GetPageDrawInfo(null) as PageDrawInfo;
                    }

                    if (currectContent != null)
                    {
                        var annTask = this._contentCache.GetAnnotationDrawInfo(request.Annotation,
                            currectContent, pdfGraphicsFactory);

                        if (request.CancellationToken.IsCancellationRequested)
                        {
                            return new RenderServiceResponse(request, DrawResult.Cancelled);
                        }

                        if (request.DrawInPageSpace)
                        {
                            // Replaces the cached page's annotation list, so the cached entry now
                            // holds only this annotation.
                            currectContent.AnnotationsDrawInfo = new PageAnnotationsDrawInfo()
                            {
                                AnnotationsToDraw = new List<AnnotationDrawInfo>()
                                {
                                    annTask
                                }
                            };

                            var result = currectContent.DrawWithResult(pGraphics, request.ClipRect, request.CancellationToken, request.ProgressID, request.Scale, request.BaseScale, request.DrawParams, prioritySync);

                            return new RenderServiceResponse(request, result);
                        }
                        else if (annTask.Draw(pGraphics, request.CancellationToken, request.ClipRect, request.DrawParams.DocRotation, request.Scale, request.BaseScale, request.DrawParams, prioritySync))
                        {
                            return new RenderServiceResponse(request, DrawResult.Success);
                        }
                    }
                }
                finally
                {
                    pGraphics.PopGS();
                }

                // Reached when no page draw info was found or the annotation draw returned false.
                return new RenderServiceResponse(request, DrawResult.GenericFailure);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return new RenderServiceResponse(request, DrawResult.GenericFailure);
            }
        }


        /// <summary>
        /// Draws a Page with annotations
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private RenderServiceResponse ProcessRequest(RenderServiceRequest request)
        {
            try
            {
                // cancelled requests should be cheap so dont log them
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return new RenderServiceResponse(request, DrawResult.Cancelled);
                }

                // early out if there is no render surface
                if (request.Graphics == null && request.RenderSurface == null)
                {
                    return new RenderServiceResponse(request, DrawResult.GenericFailure);
                }

                if (request.Graphics == null)
                {
                    // As in the annotation path, graphics created from the surface are stored back
                    // on the request.
                    request.Graphics = request.RenderSurface.PDFGraphicsFactory.CreatePDFGraphics(request.RenderSurface, APDFGraphicsType.Normal, 1.0f);
                }

                var pGraphics = request.Graphics;

                if (request.DrawParams == null)
                {
                    request.DrawParams = new DrawParams();
                }

                DrawResult result;

                #region load/draw metrics

                long curLoadTime = 0;
                long curDrawTime = 0;
                bool isFirstDraw = false;

                #endregion

                var pdfGraphicsFactory = pGraphics.PDFGraphicsFactory;
                var prioritySync = new RenderServicePrioritySync(request.Blocker, this.ProcessQueue);

                try
                {
                    pGraphics.PushGS(GSCloneEnum.Full);

                    pGraphics.TranslateTransform(request.ScreenOffset.X, request.ScreenOffset.Y);

                    PageDrawInfo currectContent;
                    if (request.DrawParams.DrawPage)
                    {
                        var cachedDocPage = this._contentCache.GetPageDrawInfo(request.Page, pdfGraphicsFactory.GetStringKey(), request.ProgressID, request.CancellationToken);
                        Stopwatch cachedDocPageWatch = Stopwatch.StartNew();
                        while (!cachedDocPage.Wait(WaitTimeInMS))
                        {
                            if (request.CancellationToken.IsCancellationRequested)
                            {
                                return new RenderServiceResponse(request, DrawResult.Cancelled);
                            }
                            prioritySync.YieldToHigherPriorityTasks();
                        }

                        currectContent = cachedDocPage.Result;
                        long pageLoadTime = cachedDocPageWatch.ElapsedMilliseconds;
                        curLoadTime += pageLoadTime;
                        // Read after the wait, so it reports whether this page's content had not
                        // yet drawn before this request.
                        isFirstDraw = currectContent?.Content?.DidDraw == false;
                    }
                    else
                    {
                        // we need the page for other calls below but dont need to draw content
                        currectContent = request.Page.GetPageDrawInfo(null) as PageDrawInfo;
                    }
                    if (currectContent == null)
                    {
                        return new RenderServiceResponse(request, DrawResult.GenericFailure);
                    }

                    // Annotations are loaded while printing even if not asked for, so form widgets
                    // still print.
                    if (request.DrawParams.DrawAnnotations || pGraphics.IsPrinting)
                    {
                        currectContent.Page.Annotations.Load(false);

                        var document = currectContent.Page.Document;
                        if (document.RemoteDocument?.TempDocument != null)
                        {
                            // The same page index is loaded in the temp remote document so that
                            // its annotations are available in AnnotationsWithRemote.
                            document.RemoteDocument.TempDocument.DocCatalog.Pages[currectContent.Page.Index].Annotations.Load(false);
                        }

                        // An explicit annotation list in DrawParams replaces the page's own
                        // annotations.
                        var annotationsWithRemote = request.DrawParams?.AnnotationsToDraw ?? request.Page.Annotations.AnnotationsWithRemote;

                        if (!request.DrawParams.ShowHyperlinks)
                        {
                            // Remove hyperlinks and batch squares
                            annotationsWithRemote = annotationsWithRemote.Where(ann =>
                            {
                                if (ann is AnnotationHyperlink)
                                {
                                    return false;
                                }
                                if ((ann as AnnotationSquare)?.BatchQuery != null)
                                {
                                    return false;
                                }

                                return true;
                            });
                        }

                        // When printing without annotations, only widgets remain after the
                        // hyperlink filter.
                        if (!request.DrawParams.DrawAnnotations && pGraphics.IsPrinting)
                        {
                            // Only draw interactive annotations
                            annotationsWithRemote = annotationsWithRemote.Where(ann =>
                            {
                                return ann is AnnotationWidget;
                            });
                        }

                        var annotationsTask = this._contentCache.GetAnnotationsDrawInfo(currectContent, pdfGraphicsFactory, annotationsWithRemote);

                        Stopwatch sw = Stopwatch.StartNew();
                        // Waits without yielding, unlike the page load above, so a slow annotation
                        // load holds the worker.
                        currectContent.AnnotationsDrawInfo = annotationsTask.Result;
                        sw.Stop();

                        long annotationLoadTime = sw.ElapsedMilliseconds;
                        curLoadTime += annotationLoadTime;
                    }

                    if (request.CancellationToken.IsCancellationRequested)
                    {
                        return new RenderServiceResponse(request, DrawResult.Cancelled);
                    }

                    // Captured once so the callback reports the value from this point even if it
                    // changes during drawing.
                    var remTran = currectContent.RemoveTransparencyBeforePaint;

                    void TryDrawProgressCallback() => request.InProgressCallback(remTran);
                    var inProgressCallback = new Action(TryDrawProgressCallback);
                    // The handler is removed in the finally below, so a cached content object
                    // keeps no reference to this request.
                    if (request.InProgressCallback != null && currectContent.Content != null)
                    {
                        currectContent.Content.DrawProgressing += inProgressCallback;
                    }

                    try
                    {
                        Stopwatch sw = Stopwatch.StartNew();
                        result = currectContent.DrawWithResult(pGraphics, request.ClipRect, request.CancellationToken, request.ProgressID, request.Scale,
                        request.BaseScale, request.DrawParams, prioritySync);

                        long pageVectorTime = sw.ElapsedMilliseconds;
                        curDrawTime += pageVectorTime;

                        // FirstDrawTime is set only once, by the first successful draw, and holds
                        // the vector draw time in ms.
                        if (result == DrawResult.Success && currectContent.Content != null && currectContent.Content.FirstDrawTime == 0)
                        {
                            currectContent.Content.FirstDrawTime = curDrawTime;
                        }
                    }
                    finally
                    {
                        if (request.InProgressCallback != null && currectContent.Content != null)
                        {
                            currectContent.Content.DrawProgressing -= inProgressCallback;
                        }
                    }
                }
                finally
                {
                    pGraphics.PopGS();
                }

                return new RenderServiceResponse(request, result, curLoadTime, curDrawTime, isFirstDraw);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return new RenderServiceResponse(request, DrawResult.GenericFailure);
            }
        }

        /// <summary>
        /// Draws multiple pages with or without annotations
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private BatchRenderServiceResponse ProcessRequest(BatchRenderServiceRequest request)
        {
            var responses = new List<RenderServiceResponse>();

            foreach (var currentRequest in request.RenderRequests)
            {
                // After cancellation each remaining request still gets a Cancelled response, so
                // responses line up one to one with the requests.
                if (request.CancellationToken.IsCancellationRequested)
                {
                    responses.Add(new RenderServiceResponse(currentRequest, DrawResult.Cancelled));
                    continue;
                }
                var response = this.ProcessRequest(currentRequest);
                responses.Add(response);
            }

            return new BatchRenderServiceResponse(request, responses);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Caller must hold _syncRoot. Returns an empty TaskRequest, with RenderTask null, when the
        /// queue is empty or suspended; the worker stops on that.
        /// </summary>
        private TaskRequest GetNextTask()
        {
            if (!this._tasks.IsEmpty && this._allowProcessingTheQueue)
            {
                var requested = this._tasks.Peek();
                // Make sure the page in the queue is still relevant
                if (requested.RenderTask.IsCompleted)
                {
                    // If it's already complete, pop it off and look for the next one recursively
                    this._tasks.Dequeue();
                    // The recursive result may be the empty TaskRequest, so the Blocker check
                    // below uses a null-conditional.
                    requested = GetNextTask();
                }

                // now let the task know we found a new priority so they dont spin while waiting for higher priority tasks
                if (requested.Request?.Blocker != null)
                {
                    // The new head runs next, so its flag is cleared to stop it yielding for work
                    // that is already done.
                    requested.Request.Blocker.IsBlocked = false;
                }

                return requested;
            }

            return new TaskRequest();
        }

        /// <summary>
        /// The worker loop and also the yield callback given to RenderServicePrioritySync, so it
        /// can run reentrantly on the same thread inside a running request and drain more urgent
        /// work.
        /// </summary>
        private void ProcessQueue()
        {
            while (true)
            {
                // Pop off the list to check for a task to work on
                TaskRequest requested;
                lock (this._syncRoot)
                {
                    requested = this.GetNextTask();
                    if (requested.RenderTask == null)
                    {
                        // here because it becomes null if the queue empties
                        this._processTask = null;
                        return;
                    }
                }

                // something else has stepped in and taken this task out of the queue and is processing it now
                if (this.TaskHasStarted(requested.RenderTask))
                {
                    return;
                }

                // Only perform the Do work if we've made it this far
                try
                {
                    requested.RenderTask.RunSynchronously();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                }
                // Runs even when the task threw, so the request is always completed.
                requested.Request.CompleteRequest();
            }
        }

        private bool TaskHasStarted(Task task)
        {
            // Faulted and Canceled are not listed, so such a task is handed to RunSynchronously,
            // which throws; that is caught and logged above.
            return task.Status == TaskStatus.Running ||
                task.Status == TaskStatus.WaitingToRun ||
                task.Status == TaskStatus.WaitingForActivation ||
                task.Status == TaskStatus.RanToCompletion;
        }

        public void WaitForQueueToFinish()
        {
            Task t;
            lock (this._syncRoot)
            {
                // Waits only for the worker running at this moment; a worker started later is not
                // awaited.
                t = this._processTask;
            }

            t?.Wait();
        }

        #endregion Private Methods

        /// <summary>
        /// Runs the action through the queue at its request type and waits for it, so calling this
        /// from the worker thread would never return.
        /// </summary>
        public void ProcessTask(ActionRequest request)
        {
            this.QueueTask(request).Wait();
        }

        #region ITaskRunner

        Task ITaskRunner.RunTask(Action action)
        {
            // Cache work runs at Markups priority, sharing this one queue with the draws.
            return this.QueueTask(new ActionRequest(action, RenderRequestType.Markups));
        }

        #endregion ITaskRunner


        public ILargeImageTracker GetImageTracker(Page page)
        {
            return this._contentCache.GetImageTracker(page);
        }

        /// <summary>
        /// This function is used to draw the signature appearance in the UI.
        /// We need this as the page's ImageCache is in a different place based on which caching mode we are using and this makes sure we go to the right place to find that ImageCache
        /// </summary>
        public IImageCache GetImageCache(Document doc)
        {
            return this._contentCache.GetImageCache(doc);
        }

        /// <summary>
        /// This function is specifically used to draw the stamp images in the UI.
        /// Used in the places that sit above plugins and consume stamps but do not exist in IPlugin land to normalize with traditional stamp loading in the rendervice queue
        /// We need this method here instead of somewhere in Stamp so we can normalize the stamps resolutions with other things being loaded and thus batch request the stamps
        /// </summary>
        public void DrawStampWrapper(StampWrapper stampWrapper, APDFGraphics pGraphics, float pWidth, float pHeight, double pRotation, bool pDrawPageBackground)
        {
            if (stampWrapper.Document == null)
            {
                return;
            }

            var stampPage = stampWrapper.Document.DocCatalog.Pages[0];

            float w = stampPage.Width;
            float h = stampPage.Height;

            // Adds 360 once, so angles below -360 stay negative.
            if (pRotation < 0)
            {
                pRotation += 360;
            }

            // Bounding box of the rotated page, so rotated stamps fit. Example: a 100x50 page
            // rotated 90 gives a 50x100 box.
            BBPointF[] pts = GraphicUtil.RectangleFToPointFArray(new BBRectangleF(0, 0, w, h));
            BBMatrix m = BBMatrix.Identity;
            m.Rotate((float)pRotation);
            m.TransformPoints(pts);
            BBRectangleF r = GraphicUtil.FindBoundingBoxPoints(pts);

            float w_scale = pWidth / r.Width;
            float h_scale = pHeight / r.Height;
            // Uniform scale to the smaller fit. Example: a box of 50x100 in 200x200 gives scale 2,
            // then 100x200 centred at (50,0).
            float scale = w_scale < h_scale ? w_scale : h_scale;

            float w_actual = scale * r.Width;
            float h_actual = scale * r.Height;

            float w_trans = (pWidth - w_actual) / 2;
            float h_trans = (pHeight - h_actual) / 2;

            pGraphics.TranslateTransform(w_trans, h_trans);
            pGraphics.ScaleTransform(scale, scale);
            // Transforms apply in reverse order: rotate, shift the box to the origin, scale, then
            // centre.
            pGraphics.TranslateTransform(-r.X, -r.Y);
            pGraphics.RotateTransform((float)pRotation);

            var drawParams = new DrawParams()
            {
                DrawPageBackgroundsTransparent = !pDrawPageBackground
            };

            // Render stamp page with requested parameters
            var renderReq = new RenderServiceRequest(stampPage)
            {
                Graphics = pGraphics,
                ClipRect = stampPage.CropBox, // Use the page's crop box as the clip rect
                DrawParams = drawParams
            };

            this.ProcessRenderRequest(renderReq);
        }

        /// <summary>
        /// This function draws a signature appearance - is a backup to the one in the Signature class for the normal rendervice driven way of drawing things
        /// </summary>
        public bool DrawSignatureAppearance(SignatureAppearance signatureAppearance, Documents pDocuments, APDFGraphics pGraphics, BBSizeF pSize, float pBaseScale, bool pPreview, int pProgressID, CancellationToken cancel)
        {
            // Fits the crop box uniformly and centres it, the same way as stamps, but without
            // rotation.
            var sigPage = signatureAppearance.GetContentPage(pDocuments, pSize, pPreview, pProgressID);

            float w = pGraphics.BackgroundRectangle.Width;
            float h = pGraphics.BackgroundRectangle.Height;

            BBRectangleF pageRect = sigPage.CropBox;

            float w_scale = w / pageRect.Width;
            float h_scale = h / pageRect.Height;
            float scale = w_scale < h_scale ? w_scale : h_scale;

            var w_actual = pageRect.Width * scale;
            var h_actual = pageRect.Height * scale;

            var w_trans = (w - w_actual) / 2;
            var h_trans = (h - h_actual) / 2;

            pGraphics.TranslateTransform(w_trans, h_trans);
            pGraphics.ScaleTransform(scale, scale);

            var drawParams = new DrawParams() { DrawPageBackgroundsTransparent = true };
            var renderReq = new RenderServiceRequest(sigPage)
            {
                Graphics = pGraphics,
                ClipRect = pageRect,
                ProgressID = pProgressID,
                BaseScale = pBaseScale,
                DrawParams = drawParams
            };
            renderReq.MergeCancellationToken(cancel);

            var result = this.ProcessRenderRequest(renderReq);
            return result.DrawResult == DrawResult.Success;
        }

        public struct PrintSettings
        {
            public bool HasTransparency;
            public bool EnableBlending;
            public bool HasGSSMask;
        }
        /// <summary>
        /// Every failure or cancellation returns the default, with all flags false.
        /// </summary>
        public PrintSettings GetPagePrintSettings(PageDrawInfoRequest request)
        {
            try
            {
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return new PrintSettings();
                }

                var pdfGraphicsFactory = request.PDFGraphicsFactory;
                var prioritySync = new RenderServicePrioritySync(request.Blocker, this.ProcessQueue);

                // Load the page an wait
                var currentTask = this._contentCache.GetPageDrawInfo(request.Page, pdfGraphicsFactory.GetStringKey(), request.ProgressID, request.CancellationToken);

                // Does not check cancellation while waiting, unlike the draw paths; it relies on
                // the cache task ending.
                while (!currentTask.Wait(WaitTimeInMS))
                {
                    prioritySync.YieldToHigherPriorityTasks();
                }

                PageDrawInfo pageDrawInfo = currentTask.Result;
                if (pageDrawInfo == null)
                {
                    return new PrintSettings();
                }

                pageDrawInfo.Page.Annotations.Load(false);

                var document = pageDrawInfo.Page.Document;
                if (document.RemoteDocument?.TempDocument != null)
                {
                    document.RemoteDocument.TempDocument.DocCatalog.Pages[pageDrawInfo.Page.Index].Annotations.Load(false);
                }

                var annotationsTask = this._contentCache.GetAnnotationsDrawInfo(pageDrawInfo, pdfGraphicsFactory, request.Page.Annotations.AnnotationsWithRemote);
                // Annotation draw info is attached before reading the flags, so they reflect page
                // and annotations together.
                pageDrawInfo.AnnotationsDrawInfo = annotationsTask.Result;
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return new PrintSettings();
                }

                return new PrintSettings()
                {
                    HasTransparency = pageDrawInfo.HasTransparency,
                    EnableBlending = pageDrawInfo.EnableBlending,
                    HasGSSMask = pageDrawInfo.HasGSSMask
                };
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return new PrintSettings();
            }
        }

        public void SubscribeToContentRelease(Page page, Action<Page, PDFContent> pAnalyzeContent)
        {
            this._contentCache.SubscribeToContentRelease(page, pAnalyzeContent);
        }
    }
}
