namespace Mirilix.Core.Application.Rendering
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Mirilix.Core.Utilities.DataStructures;
	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.Annotations.DrawInfo;
	using DradeZa.Dependencies;
	using DradeZa.PDFGraphics;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
	using DradeZa.Stamp;
	using Core.Graphics;
	using DradeZa.Forms.Signature;
	using DradeZa.Util;

	#endregion

	#region Service

	/// <summary>
	/// Handler for managing all rendering related asynchronous tasks.
	/// </summary>
	public class RenderService : ITaskRunner
	{

		#region Fields (Private)

		/// <summary>
		/// Null while no worker runs; set under _syncRoot when a worker starts, and cleared by the
		/// worker when it finds the queue empty.
		/// </summary>
		private Task _processTask;
		/// <summary>
		/// Guards _tasks, _processTask and _allowProcessingTheQueue; every enqueue, dequeue and
		/// worker start or stop happens under this lock.
		/// </summary>
		private object _syncRoot = new object();
		private PDFContentCache _contentCache;
		private PriorityQueue<RenderRequestType, TaskRequest> _tasks 
			= new PriorityQueue<RenderRequestType, TaskRequest>();

		private bool _allowProcessingTheQueue = true;
		public IGpuContext GpuContext;
		#endregion

		public RenderService()
		{
			_contentCache = new PDFContentCache(this);
		}

		#region Methods (Public)

		/// <summary>
		/// Stops rendering work from being performed, even if queued requests exist.
		/// </summary>
		public void SuspendQueueProcessing()
		{
			lock (_syncRoot)
			{
				_allowProcessingTheQueue = false;
			}
		}

		/// <summary>
		/// Resumes rendering work that was queued.
		/// </summary>
		public void ResumeQueueProcessing()
		{
			lock (_syncRoot)
			{
				_allowProcessingTheQueue = true;
				if (_processTask == null)
				{
					// Starts a worker only if none is running, so queued requests never run on two
					// workers at once.
					_processTask = Task.Run(delegate() { ProcessQueue(); });
				}
			}
		}

		/// <summary>
		/// Queues up a single render request that is put at the bottom of the 
		/// priority queue based on priority type RenderRequestType.
		/// </summary>
		public Task<DrawResult> QueueRenderRequest(SingleRenderServiceRequest request)
		{
			// The task is created unstarted; only the queue worker runs it, by RunSynchronously,
			// so its result waits for its turn in the queue.
			Task<DrawResult> task = new Task<DrawResult>(delegate() {
				return ProcessRequest(request); });
			lock (_syncRoot)
			{
				// Must run before Enqueue, so the request is compared with the queue head as it
				// stood before this request joined.
				EnforceRunningTaskPriority(request);
				_tasks.Enqueue(request.RequestType, new TaskRequest(task, request));
				// While processing is suspended the request stays queued and no worker starts;
				// ResumeQueueProcessing starts one later.
				if (_processTask == null && _allowProcessingTheQueue)
				{
					_processTask = Task.Run(delegate() { ProcessQueue(); });
				}
			}
			return task;
		}

		/// <summary>
		/// Queues up a batch render request that is put at the bottom of the 
		/// priority queue based on priority type RenderRequestType.
		/// </summary>
		private Task<BatchRenderServiceResponse> QueueRenderRequest(
			BatchRenderServiceRequest request)
		{
			Task<BatchRenderServiceResponse> task = new Task<BatchRenderServiceResponse>(
				delegate () { return ProcessRequest(request); });
			lock (_syncRoot)
			{
				EnforceRunningTaskPriority(request);
				_tasks.Enqueue(request.RequestType, new TaskRequest(task, request));
				if (_processTask == null && _allowProcessingTheQueue)
				{
					_processTask = Task.Run(delegate() { ProcessQueue(); });
				}
			}
			return task;
		}

		public Task QueueTask(ActionRequest request)
		{
			Task task = new Task(delegate() { request.Action(); });
			lock (_syncRoot)
			{
				EnforceRunningTaskPriority(request);
				_tasks.Enqueue(request.RequestType, new TaskRequest(task, request));
				if (_processTask == null && _allowProcessingTheQueue)
				{
					_processTask = Task.Run(delegate() { ProcessQueue(); });
				}
			}
			return task;
		}

		public void ProcessTask(ActionRequest request)
		{
			// Blocks until the worker runs the action, so calling this from the worker thread
			// would never return.
			QueueTask(request).Wait();
		}

		/// <summary>
		/// If a task is started with a high priority while a current request takes place, 
		/// this will find that task and pause it allowing the higher priority task to do it's thing.
		/// </summary>
		/// <returns>True if the task associated with the request has been started</returns>
		private bool EnforceRunningTaskPriority(BaseRenderRequest request)
		{
			// Peek runs before the IsEmpty check, so the peek must cope with an empty queue.
			TaskRequest next = _tasks.Peek();
			// A larger RequestType value ranks below the new request; resetting the head's pause
			// event makes its running draw wait at its next sync point until the event is set
			// again.
			if (!_tasks.IsEmpty && next.Request.RequestType > request.RequestType)
			{
				next.Request.PauseEvent.Reset();
				return TaskHasStarted(next.RenderTask);
			}
			return false;
		}

		/// <summary>
		/// Queues up a render request and and blocks until it finishes.
		/// </summary>
		public DrawResult ProcessRenderRequest(SingleRenderServiceRequest request)
		{
			// Blocks the caller until the worker reaches this request, which can include every
			// request ahead of it in the queue.
			return QueueRenderRequest(request).Result;
		}

		/// <summary>
		/// Queues up a batch render request and blocks until they finish.
		/// </summary>
		public BatchRenderServiceResponse ProcessRenderRequest(BatchRenderServiceRequest request)
		{
			// An empty batch returns at once and is never queued.
			if (!request.RenderRequests.Any())
			{
				return new BatchRenderServiceResponse(request,
					new List<RenderServiceResponse>());
			}
			return QueueRenderRequest(request).Result;
		}

		/// <summary>
		/// Queues up a render request and allows the user to specify a callback to be 
		/// invoked when the render request is completed
		/// </summary>
		public void QueueRenderRequest(RenderServiceRequest request, 
			Action<RenderServiceResponse> onCompleted)
		{
			Task<DrawResult> task = QueueRenderRequest((SingleRenderServiceRequest) request);
			task.ContinueWith(delegate (Task<DrawResult> intask) {
				// The continuation runs whether the task completed, faulted or was canceled; a
				// fault rethrows from intask.Result inside the continuation.
				if (task.IsCanceled)
				{
					onCompleted(new RenderServiceResponse(request, DrawResult.Canceled));
				}
				else
				{
					onCompleted(new RenderServiceResponse(request, intask.Result));
				}
			});
		}

		/// <summary>
		/// Queues up a batch render request and allows the user to specify a callback to be 
		/// invoked when all the render requests are completed
		/// </summary>
		public void QueueRenderRequest(BatchRenderServiceRequest request, 
			Action<BatchRenderServiceResponse> onCompleted)
		{
			QueueRenderRequest(request)
				.ContinueWith(delegate(Task<BatchRenderServiceResponse> intask)
				{
					onCompleted(intask.Result);
				});
		}
		#endregion

		#region Methods (Private)

		/// <summary>
		/// This method takes a request and takes the appropriate actions to service the request
		/// </summary>
		private DrawResult ProcessRequest(SingleRenderServiceRequest request)
		{
			if (request is RenderServiceRequest)
			{
				return ProcessRequest(request as RenderServiceRequest);
			}
			if (request is AnnotationRenderServiceRequest)
			{
				return ProcessRequest(request as AnnotationRenderServiceRequest);
			}
			return DrawResult.Error;
		}

		private DrawResult ProcessRequest(AnnotationRenderServiceRequest request)
		{
			try
			{
				if (request.CancellationToken.IsCancellationRequested)
					return DrawResult.Canceled;

				// The graphics object is created once and stored back on the request, so a reused
				// request keeps drawing to the same graphics.
				if (request.Graphics == null)
					request.Graphics = request.RenderSurface.PDFGraphicsFactory.
						CreatePDFGraphics(request.RenderSurface);

				var graphics = request.Graphics;
				var renderSurface = graphics.GetRenderSurface();

				if (request.DrawParams == null)
					request.DrawParams = new DrawParams();

				DrawResult result = DrawResult.Error;
				var factory = graphics.PDFGraphicsFactory;
				try
				{
					// Every push is matched by the PopGS in finally, so the translation below
					// never outlives this request, even on an early Canceled return.
					graphics.PushGS(GSCloneEnum.DoNotClone);

					graphics.TranslateTransform(request.ScreenOffset.X, request.ScreenOffset.Y);

					var pageDrawInfo = request.Page.GetPageDrawInfo(null);

					AnnotationDrawInfo annotationDrawInfo = _contentCache.GetAnnotationDrawInfo(request.Annotation, pageDrawInfo, factory, 
						request.CancellationToken);

					if (request.CancellationToken.IsCancellationRequested)
						return DrawResult.Canceled;

					// Hands the draw this request's pause event plus ProcessQueue, so a paused
					// draw can let queued higher priority work run on this thread.
					var sync = new RenderServicePrioritySync(request.PauseEvent, ProcessQueue);
					if (annotationDrawInfo.Draw(graphics, request.CancellationToken, request.ClipRect, 
						request.DrawParams.DocRotation, request.Scale, request.BaseScale, 
						request.DrawParams, sync))
					{
						result = DrawResult.Drawn;
					}

				}
				finally
				{
					graphics.PopGS();
				}
				if (renderSurface != null)
				{
					renderSurface.Flush();
				}
				return result;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}

			return DrawResult.Error;
		}

		private DrawResult ProcessRequest(RenderServiceRequest request)
		{
			try
			{
				if (request.CancellationToken.IsCancellationRequested)
					return DrawResult.Canceled;

				if (request.Graphics == null)
					request.Graphics = request.RenderSurface.PDFGraphicsFactory.
						CreatePDFGraphics(request.RenderSurface);

				var graphics = request.Graphics;
				var renderSurface = graphics.GetRenderSurface();

				if (request.DrawParams == null)
					request.DrawParams = new DrawParams();

				DrawResult result = DrawResult.Error;
				var factory = graphics.PDFGraphicsFactory;
				var renderSync = new RenderServicePrioritySync(request.PauseEvent, ProcessQueue);

				try
				{
					graphics.PushGS(GSCloneEnum.DoNotClone);

					graphics.TranslateTransform(request.ScreenOffset.X, request.ScreenOffset.Y);

					PageDrawInfo pageDrawInfo;
					if (request.DrawParams.DrawPage)
					{
						// pageDrawInfo can request PDF parsing which should not block the ui thread.
						Task<PageDrawInfo> pageDrawInfoTask = _contentCache.GetPageDrawInfo(
							request.Page, factory.GetStringKey(),
							request.ProgressID, request.CancellationToken);
						// Polls every 25 ms and yields between polls, so a slow parse does not
						// hold up urgent requests queued meanwhile.
						while (!pageDrawInfoTask.Wait(TimeSpan.FromMilliseconds(25)))
						{
							renderSync.YieldToHigherPriorityTasks();
						}
						pageDrawInfo = pageDrawInfoTask.Result;
					}
					else
					{
						pageDrawInfo = request.Page.GetPageDrawInfo();
					}

					if (pageDrawInfo != null && request.DrawParams.DrawAnnotations)
					{
						// Loads the page's own annotations and, for a remote document, the
						// matching page of its temp document, before the annotation set is read.
						pageDrawInfo.Page.Annotations.Load(false, true);
						var doc = pageDrawInfo.Page.Document;
						if (doc.RemoteDocument != null && doc.RemoteDocument.TempDocument != null)
						{
							doc.RemoteDocument.TempDocument.DocCatalog.
								Pages[pageDrawInfo.Page.Index].Annotations.Load(false, true);
						}
						// An explicit AnnotationsToDraw list replaces the page's annotations
						// together with remote ones.
						IEnumerable<Annotation> annotationsToDraw =
							request.DrawParams?.AnnotationsToDraw ?? request.Page.Annotations.AnnotationsWithRemote;

						if (!request.DrawParams.ShowHyperlinks)
						{
							//Filter out Hyperlinks
							annotationsToDraw = annotationsToDraw.Where(
								ann => !(ann is AnnotationHyperlink) &&
								(!(ann as AnnotationSquare)?.BatchQuery?.Any() ?? true));
						}

						// This branch sits inside the DrawAnnotations check, so it never runs
						// here.
						if (!request.DrawParams.DrawAnnotations && graphics.IsPrinting)
						{
							annotationsToDraw = annotationsToDraw.Where(ann => ann is AnnotationWidget);
						}

						var annotationsDrawInfo = _contentCache.GetAnnotationsDrawInfo(pageDrawInfo,
							factory, request.CancellationToken, annotationsToDraw);

						// .Result blocks the worker until annotation draw info is ready.
						pageDrawInfo.AnnotationsDrawInfo = annotationsDrawInfo.Result;
					}

					if (request.CancellationToken.IsCancellationRequested)
						return DrawResult.Canceled;

					if (pageDrawInfo == null)
						return DrawResult.Error;

					// Read once, before the draw starts, so every progress callback reports the
					// same value.
					bool removeTransparencyBeforePaint = pageDrawInfo.RemoveTransparencyBeforePaint;
					Action drawProgress = () =>
					{
						request.InProgressCallback(removeTransparencyBeforePaint);
					};

					if (request.InProgressCallback != null && pageDrawInfo.Content != null)
					{
						pageDrawInfo.Content.DrawProgressing += drawProgress;
					}

					try
					{
						request.DrawParams.DoFirstDrawCheck = false;
						result = pageDrawInfo.DrawWithResult(graphics, request.ClipRect,
							request.CancellationToken, request.ProgressID, request.Scale, request.BaseScale,
							request.DrawParams, renderSync);
					}
					finally
					{
						// Unsubscribes in finally so a reused page content does not keep calling
						// back into a finished request.
						if (request.InProgressCallback != null && pageDrawInfo.Content != null)
						{
							pageDrawInfo.Content.DrawProgressing -= drawProgress;
						}
					}
				}
				finally
				{
					graphics.PopGS();
				}

				if (renderSurface != null)
				{
					renderSurface.Flush();
				}
				return result;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}

			return DrawResult.Error;
		}

		private BatchRenderServiceResponse ProcessRequest(BatchRenderServiceRequest request)
		{
			var response = new List<RenderServiceResponse>();

			foreach (RenderServiceRequest renderRequest in request.RenderRequests)
			{
				// Once the token is canceled, every remaining page is still listed in the
				// response, marked Canceled.
				if (request.CancellationToken.IsCancellationRequested)
				{
					response.Add(new RenderServiceResponse(renderRequest, DrawResult.Canceled));
				}
				else
				{
					// Blocks while a higher priority request has reset the batch's pause event;
					// each page starts with its own event set so nothing left over pauses it.
					request.PauseEvent.WaitOne();
					renderRequest.PauseEvent.Set();

					DrawResult result = ProcessRequest(renderRequest);
					response.Add(new RenderServiceResponse(renderRequest, result));
				}
			}

			return new BatchRenderServiceResponse(request, response);
		}

		/// <summary>
		/// Returns the next queued request to run, skipping requests that are canceled or already completed.
		/// </summary>
		private TaskRequest GetNextTask()
		{
			// While suspended this returns an empty TaskRequest, which ends the worker even if
			// requests are still queued.
			if (!_tasks.IsEmpty && _allowProcessingTheQueue)
			{
				TaskRequest taskRequest = _tasks.Peek();
				if (taskRequest.Request.CancellationToken.IsCancellationRequested
					|| taskRequest.RenderTask.IsCompleted)
				{
					// If we have already started it somewhere else without removing from the queue,
					// this might happen. The RunSynchronously seems more robust
					// when a task is started directly from the caller, but we could also be trying
					// to start the task from a periodic activity.
					if (!TaskHasStarted(taskRequest.RenderTask))
					{
						// A canceled or finished request is started before it is dropped, so a
						// caller waiting on its task is not left waiting forever.
						taskRequest.RenderTask.Start();
					}
					_tasks.Dequeue();
					// Recurses once for each stale request at the head of the queue.
					taskRequest = GetNextTask(); // hopefully doesn't recurse too much..
				}
				return taskRequest;
			}

			// A TaskRequest with a null RenderTask means there is nothing to run.
			return new TaskRequest();
		}

		/// <summary>
		/// Processes requests queued for service.
		/// </summary>
		private void ProcessQueue()
		{
			TaskRequest request;
			lock (_syncRoot)
			{
				request = GetNextTask();
				// The GPU context is made current on the worker thread for the whole run and
				// released when the worker stops.
				GpuContext?.MakeCurrent(true);
				if (request.RenderTask == null)
				{
					_processTask = null;
					GpuContext?.MakeCurrent(false);
					return;
				}
			}

			while (true)
			{
				// Sets the pause event before running, in case EnforceRunningTaskPriority reset it
				// while the request waited.
				request.Request.PauseEvent.Set();
				if (TaskHasStarted(request.RenderTask))
				{
					//We are using RunSynchronously so it should be impossible to hit this
					break;
				}

				try
				{
					// RunSynchronously runs the task on this thread; an exception from it is
					// reported here and the queue keeps going.
					request.RenderTask.RunSynchronously();
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
				}
				// Runs even if the task threw, so the request is always marked complete.
				request.Request.CompleteRequest();

				lock (_syncRoot)
				{
					// grab the next task while we're holding the lock
					request = GetNextTask();

					// if nothing to do, kill this processTask thread and end the loop
					if (request.RenderTask == null)
					{
						_processTask = null;
						GpuContext?.MakeCurrent(false);
						break;
					}
				}
			}
		}

		private bool TaskHasStarted(Task task)
		{
			// Canceled and Faulted do not count as started.
			return task.Status == TaskStatus.Running || 
					task.Status == TaskStatus.WaitingToRun || 
					task.Status == TaskStatus.WaitingForActivation || 
					task.Status == TaskStatus.RanToCompletion;
		}

		public void WaitForQueueToFinish()
		{
			Task processTask;
			lock (_syncRoot)
			{
				processTask = _processTask;
			}

			// we could end up waiting on the small bit of time 
			// between starting this wait and checking _processTask for
			// more stuff in the queue... but it probably won't happen...
			if (processTask != null)
			{
				processTask.Wait();
			}
		}

		Task ITaskRunner.RunTask(Action action)
		{
			// Actions run through the ITaskRunner interface are queued at Markups priority.
			return QueueTask(new ActionRequest(action, RenderRequestType.Markups));
		}

		#endregion

		#region Accessors

		public ILargeImageTracker GetImageTracker(Page page)
		{
			return _contentCache.GetImageTracker(page);
		}

		public IImageCache GetImageCache(DradeZa.Document doc)
		{
			return _contentCache.GetImageCache(doc);
		}
		#endregion

		public static void DrawStampWrapper(StampWrapper stampWrapper, RenderService renderService, APDFGraphics pGraphics, float pWidth, float pHeight, double pRotation, bool pDrawPageBackground)
		{
			if (stampWrapper.Document == null)
				return;

			Page openPDFPage = stampWrapper.Document.DocCatalog.Pages[0];

			float pageWidthOrig = openPDFPage.Width;
			float pageHeightOrig = openPDFPage.Height;

			// Brings negative angles into 0 to 360; for example -90 becomes 270.
			if (pRotation < 0)
				pRotation += 360;

			//we need to make sure we rotate the page box.
			BBPointF[] convertedPointsOrig = GraphicUtil.RectangleFToPointFArray(new BBRectangleF(0, 0, pageWidthOrig, pageHeightOrig));
			BBMatrix matrix = BBMatrix.Identity;
			matrix.Rotate((float) pRotation);
			matrix.TransformPoints(convertedPointsOrig);
			// The page corners are rotated and bounded, so a 90 degree turn swaps width and height
			// before fitting.
			BBRectangleF boundingBox = GraphicUtil.FindBoundingBoxPoints(convertedPointsOrig);

			float scaleW = pWidth / boundingBox.Width;
			float scaleH = pHeight / boundingBox.Height;
			// Uses the smaller scale so the whole rotated page fits; for example a 200 by 100 area
			// and a 100 by 100 box give min(2, 1) = 1.
			float scale = Math.Min(scaleW, scaleH);

			/************************************************************************/
			/* Center the viewport
			/************************************************************************/
			// Because we are scaling manually there is likely going to be a difference 
			// between the size we need and the size we have
			float uScaledViewPortWidth = scale*boundingBox.Width;
			float uScaledViewPortHeight = scale*boundingBox.Height;
			// Splits the leftover space evenly; with the numbers above the start is (200 - 100) /
			// 2 = 50 in x and 0 in y.
			float uxStart = (pWidth - uScaledViewPortWidth)/2;
			float uyStart = (pHeight - uScaledViewPortHeight)/2;

			// center the thumbnail image
			pGraphics.TranslateTransform(uxStart, uyStart);

			pGraphics.ScaleTransform(scale, scale);

			// Moves the rotated box's top-left corner to the origin, since rotating can push the
			// page into negative coordinates.
			pGraphics.TranslateTransform(-boundingBox.X,-boundingBox.Y);

			pGraphics.RotateTransform((float) pRotation);
			var drawParams = new DrawParams() { DrawPageBackgroundsTransparent = !pDrawPageBackground };

			if (renderService != null)
			{
				RenderServiceRequest request = new RenderServiceRequest
				{
					Page = openPDFPage,
					Graphics = pGraphics,
					ClipRect = openPDFPage.CropBox,
					DrawParams = drawParams
				};
				renderService.ProcessRenderRequest(request);
			}
			else
			{
				openPDFPage.Draw(pGraphics, openPDFPage.CropBox, -1, 1, 1, drawParams);
			}
		}

		public static bool DrawSignatureAppearance(SignatureAppearance signatureAppearance,
			Documents pDocuments, APDFGraphics pGraphics, BBSizeF pSize, float pBaseScale,
			bool pPreview, int pProgressID, RenderService renderService)
		{

			var contentPage = signatureAppearance.GetContentPage(pDocuments, pSize, pPreview, pProgressID);
			float width = pGraphics.BackgroundRectangle.Width;
			float height = pGraphics.BackgroundRectangle.Height;
			var cropBox = contentPage.CropBox;
			// Fits the crop box inside the graphics background rectangle, keeping its aspect
			// ratio, then centers it the same way as the stamp.
			float scaleW = width / cropBox.Width;
			float scaleH = height / cropBox.Height;
			float scale = Math.Min(scaleW, scaleH);
														 
			float uScaledViewPortWidth = cropBox.Width * scale;
			float uScaledViewPortHeight = cropBox.Height * scale;
			float uxStart = (width - uScaledViewPortWidth) / 2;
			float uyStart = (height - uScaledViewPortHeight) / 2;

			// center the appearance
			pGraphics.TranslateTransform(uxStart, uyStart);

			pGraphics.ScaleTransform(scale, scale);

			var drawParams = new DrawParams {DrawPageBackgroundsTransparent = true};
			if (renderService != null)
			{
				var request = new RenderServiceRequest
				{
					Page = contentPage,
					Graphics = pGraphics,
					ClipRect = cropBox,
					ProgressID = pProgressID,
					BaseScale = pBaseScale,
					DrawParams = drawParams
				};

				if (renderService.ProcessRenderRequest(request) == DrawResult.Drawn)
					return true;
			}
			else
			{
				if (contentPage.Draw(pGraphics, cropBox, pProgressID, 1, pBaseScale, drawParams))
					return true;
			}

			return false;
		}
	}

	#endregion


}
