/*
 * Tracks a background annotation load for each open document and keeps a cached list of
 * file-attachment annotations per document. Opening a document queues a thread-pool worker that
 * loads each page's annotations in parallel tasks, gathers the file attachments and, if not
 * cancelled, stores them, reloads the legend and signals that annotations are loaded. Save and
 * close cancel the load through a status object that the caller and the worker share; saved and
 * closed remove that status so a later open starts afresh. Annotation add, delete and update
 * events keep the attachment cache and the Flags tab current, except inside a batch, where the
 * end-of-batch handler applies the changes instead.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Legend;
using DradeZa.Util;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Windows.Support.Annotations
{
	using Redline = Mirilix.Framework.Redline;

	public class AnnotationManager
	{
		/// <summary>
		/// Raised asynchronously through the core invoker by DoFileAttachmentsLoaded, never on the
		/// calling thread.
		/// </summary>
		public event Handler OnFileAttachmentsLoaded;

		/// <summary>
		/// Passed to the legend collection's Reload after a load completes.
		/// </summary>
		public static MarkupLegend.AutomaticRebuildHandler NofityAutomaticLegendRebuildOnLoad;

		/// <summary>
		/// An entry exists from LoadAnnotationsStart until LoadAnnotationsReset; while it exists,
		/// no second worker is queued for that document.
		/// </summary>
		private readonly ConcurrentDictionary<Document, MarkupsLoadStatus> _loadStatusDict;

		/// <summary>
		/// True between the batch begin and end events; the add, delete and update handlers do
		/// nothing while it is set.
		/// </summary>
		private bool _inBatchAnnotation;

		/// <summary>
		/// Created lazily on the first store and null until then; every access goes through
		/// _fileAttachmentsLock.
		/// </summary>
		private Dictionary<Document, List<AnnotationFileAttachment>> _fileAttachments;

		private readonly object _fileAttachmentsLock = new object();

		public enum LoadStatus
		{
			None,
			Start,
			Canceling,
			Canceled,
			Complete
		}

		/// <summary>
		/// One instance is shared by the caller and the worker thread; the worker polls Status
		/// between pages, and cancel callers poll it while waiting.
		/// </summary>
		private class MarkupsLoadStatus
		{
			public Document Document { get; }
			public LoadStatus Status { get; private set; }

			public MarkupsLoadStatus(Document pDocumnet)
			{
				Document = pDocumnet;
				Status = LoadStatus.Start;
			}

			/// <summary>
			/// Start may move to Canceling, Canceled or Complete; Canceling may move only to
			/// Canceled; Canceled and Complete take no further change. For example, a Complete
			/// request after Canceling is ignored, so a cancelled load never turns complete.
			/// </summary>
			public void UpdateStatus(LoadStatus pNewStatus)
			{
				switch (Status)
				{
					case LoadStatus.Start:
						switch (pNewStatus)
						{
							case LoadStatus.None:
							case LoadStatus.Start:
								break;
							case LoadStatus.Canceling:
								Status = LoadStatus.Canceling;
								break;
							case LoadStatus.Canceled:
								Status = LoadStatus.Canceled;
								break;
							case LoadStatus.Complete:
								Status = LoadStatus.Complete;
								break;
						}

						break;

					case LoadStatus.Canceling:
						switch (pNewStatus)
						{
							case LoadStatus.None:
							case LoadStatus.Start:
							case LoadStatus.Complete:
								break;
							case LoadStatus.Canceled:
								Status = LoadStatus.Canceled;
								break;
							case LoadStatus.Canceling:
								break;
						}

						break;
				}
			}
		}

		internal AnnotationManager()
		{
			_loadStatusDict = new ConcurrentDictionary<Document, MarkupsLoadStatus>();
			_fileAttachments = null;
			_inBatchAnnotation = false;

			// Setup handlers
			Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
			Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
			Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
			Redline.Core.Documents.OnDocOpen += Documents_OnDocOpen;
			Redline.Core.Documents.OnDocClose += Documents_OnDocClose;
			Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
			Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
			Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

			Redline.Core.BatchAnnotationManager.OnBeginBatch += BatchAnnotationManager_OnBeginBatch;
			Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
		}

		private void Documents_OnDocOpen(Document pDocument, bool pBool)
		{
			LoadAnnotationsStart(pDocument);
		}

		private void Documents_OnDocSave(Document pDocument)
		{
			LoadAnnotationsCancel(pDocument);
		}

		private void Documents_OnDocSaved(Document pDocument)
		{
			LoadAnnotationsReset(pDocument);
		}

		/// <summary>
		/// Cancels without waiting, since the document is still closing; the status entry stays
		/// until the closed event.
		/// </summary>
		private void Documents_OnDocClose(object sender, DocumentCloseEventArgs e)
		{
			LoadAnnotationsCancel(e.Document, true);
		}

		private void Documents_OnDocClosed(Document pDocument, bool pBool)
		{
			// Does not wait, then drops the status and cached attachments so a reopen reloads from
			// scratch.
			LoadAnnotationsCancel(pDocument, true);
			LoadAnnotationsReset(pDocument);
			lock (_fileAttachmentsLock)
			{
				if (_fileAttachments != null)
				{
					_fileAttachments.Remove(pDocument);
				}
			}
		}

		public LoadStatus LoadAnnotationsStart(Document pDocument)
		{
			// The lock makes lookup and add one step, so two opens of the same document queue only
			// one worker; the second call returns the existing status.
			lock (_loadStatusDict)
			{
				MarkupsLoadStatus loadStatus;
				if (!_loadStatusDict.TryGetValue(pDocument, out loadStatus))
				{
					loadStatus = new MarkupsLoadStatus(pDocument);

					if (_loadStatusDict.TryAdd(pDocument, loadStatus))
					{
						ThreadPool.QueueUserWorkItem(LoadAnnotations_Thread, loadStatus);
					}
				}

				return loadStatus?.Status ?? LoadStatus.None;
			}
		}

		/// <summary>
		/// Returns None when no load was started or it has been reset.
		/// </summary>
		public LoadStatus GetLoadStatus(Document pDocument)
		{
			lock (_loadStatusDict)
			{
				MarkupsLoadStatus loadStatus;
				if (_loadStatusDict.TryGetValue(pDocument, out loadStatus))
				{
					return loadStatus.Status;
				}

				return LoadStatus.None;
			}
		}

		// Load anntations on background thread
		private void LoadAnnotations_Thread(object pArg)
		{
			try
			{
				var markupLoadStatus = pArg as MarkupsLoadStatus;
				if (markupLoadStatus != null)
				{
					var document = markupLoadStatus.Document;
					var pages = document.Pages;

					// Tasks add to this list concurrently, so its order follows task completion
					// rather than page order.
					var fileAttachments = new ListThreadSafe<AnnotationFileAttachment>();
					var tasks = new List<Task>();

					if (pages != null)
					{
						for (int n = 0; n < pages.Count; n++)
						{
							// Cancellation is checked only while page tasks are being queued;
							// tasks already queued still run to the end before WaitAll returns.
							if (document.IsClosing || markupLoadStatus.Status == LoadStatus.Canceling)
							{
								markupLoadStatus.UpdateStatus(LoadStatus.Canceled);
								break;
							}

							Page page = pages[n];

							if (!page.Annotations.IsLoaded)
							{
								// page is declared inside the loop, so each delegate captures its
								// own page.
								Action taskAction = delegate
								{
									page.Annotations.Load(false, true);
									fileAttachments.AddRange(page.Annotations.AnnotationsWithRemote.OfType<AnnotationFileAttachment>());
									page.UpdateHasHeaderFooter();
								};

								tasks.Add(Task.Run(taskAction));
							}
							else
							{
								Action taskAction = delegate
								{
									fileAttachments.AddRange(page.Annotations.AnnotationsWithRemote.OfType<AnnotationFileAttachment>());
								};

								tasks.Add(Task.Run(taskAction));
							}
						}
					}

					Task.WaitAll(tasks.ToArray());

					// Only a load still in Start is promoted; a load moved to Canceling meanwhile
					// falls through and is set to Canceled, which releases a waiting
					// LoadAnnotationsCancel.
					if (markupLoadStatus.Status == LoadStatus.Start && !document.IsClosing)
					{
						markupLoadStatus.UpdateStatus(LoadStatus.Complete);
						// The cache is stored before the legend reload and the loaded
						// notification, so handlers of either can read the attachments.
						DoFileAttachmentsLoaded(document, fileAttachments.ToList());
						document.LegendCollection.Reload(document, NofityAutomaticLegendRebuildOnLoad);
						Redline.Core.DoAnnotationsLoaded(document);
					}
					else
					{
						markupLoadStatus.UpdateStatus(LoadStatus.Canceled);
					}
				}
			}
			catch (Exception ex)
			{
				// There could be very specific cases where the thread is still running, and we switch to a new document
				// let's just log it for now
				PDFUtil.Report.Err(ex);

				// Try to recover
				MarkupsLoadStatus failedLoadStatus = pArg as MarkupsLoadStatus;
				// Marking Canceled releases cancel waiters, but the entry stays, so
				// LoadAnnotationsStart returns Canceled without reloading until the document is
				// reset.
				failedLoadStatus?.UpdateStatus(LoadStatus.Canceled);
			}

		}

		/// <summary>
		/// Re-inits the file attachment dictionary for the given document
		/// </summary>
		/// <param name="pDocument"></param>
		public void ReloadFileAttachments(Document pDocument)
		{
			// Runs synchronously on the caller's thread, reloads every page from DocCatalog.Pages
			// and replaces the cached list; it does nothing unless the load is Complete.
			MarkupsLoadStatus loadStatus;
			// Only reload if loaded already
			if (pDocument != null && _loadStatusDict.TryGetValue(pDocument, out loadStatus) && loadStatus.Status == LoadStatus.Complete)
			{
				var fileAttachments = new List<AnnotationFileAttachment>();
				Pages pages = pDocument.DocCatalog.Pages;
				for (int n = 0; n < pages.Count; n++)
				{
					var page = pages[n];
					page.Annotations.Load(false, true);
					foreach (Annotation annotation in page.Annotations.AnnotationsWithRemote)
					{
						if (annotation is AnnotationFileAttachment)
						{
							fileAttachments.Add(annotation as AnnotationFileAttachment);
						}
					}
				}

				DoFileAttachmentsLoaded(pDocument, fileAttachments);
			}
		}

		/// <summary>
		/// Returns true if the old thread has actually been canceled
		/// </summary>
		/// <param name="pDocument"></param>
		/// <returns></returns>
		public bool LoadAnnotationsCancel(Document pDocument, bool pSkipWait = false)
		{
			// Returns true when there is no entry or the load is already finished or cancelled,
			// and false when pSkipWait is set or the wait times out.
			MarkupsLoadStatus loadStatus;
			int count = 0;
			if (_loadStatusDict.TryGetValue(pDocument, out loadStatus))
			{
				switch (loadStatus.Status)
				{
					case LoadStatus.None:
						return true;
					case LoadStatus.Start:
					case LoadStatus.Canceling:
						loadStatus.UpdateStatus(LoadStatus.Canceling);
						if (pSkipWait)
						{
							return false;
						}

						// The wait also ends if the entry is removed by a reset. Polling every 100
						// ms with a limit of 100 gives roughly ten seconds before returning false.
						while (_loadStatusDict.ContainsKey(pDocument) && loadStatus.Status == LoadStatus.Canceling && !pSkipWait)
						{
							if (count++ >= 100)
							{
								break;
							}

							Thread.Sleep(100);
						}

						if (count >= 100)
						{
							return false;
						}

						return true;
					case LoadStatus.Canceled:
						return true;
					case LoadStatus.Complete:
						return true;
				}
			}

			return true;
		}

		/// <summary>
		/// Reset the load status state for the given document
		/// </summary>
		/// <param name="pDocument"></param>
		public void LoadAnnotationsReset(Document pDocument)
		{
			// Removes only the status entry; a worker still running keeps its own status object,
			// and the next LoadAnnotationsStart queues a new load.
			MarkupsLoadStatus loadStatus;
			_loadStatusDict.TryRemove(pDocument, out loadStatus);
		}

		private void BatchAnnotationManager_OnBeginBatch(Document pDoc)
		{
			_inBatchAnnotation = true;
		}

		/// <summary>
		/// Batch changes skip the per-annotation handlers, so this applies their file-attachment
		/// changes to the cache and refreshes the Flags tab once for the whole batch.
		/// </summary>
		private void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
		{
			_inBatchAnnotation = false;
			bool refreshFileAttachments = false;
			bool refreshFlags = false;
			foreach (AnnEventItem aei in pAnnots)
			{
				//The batch manager takes the annotation before any event is consumed
				//this means it is safe to change the annotation.  Since the add/delete
				//handlers are bypassed for batch changes, we need to do this here
				//so we can have an accurate cached list of file attachment annotations
				if (aei.Annotation is AnnotationFileAttachment)
				{
					// Forces an entry so a batch on a document with no cached list still records
					// the change.
					List<AnnotationFileAttachment> embeds = GetFileAttachments(aei.Annotation.Document, true);
					refreshFileAttachments = true;
					switch (aei.ItemType)
					{
						case AnnEventEnum.Added:
							embeds.Add(aei.Annotation as AnnotationFileAttachment);
							break;
						case AnnEventEnum.Deleted:
							// A deletion removes the first cached attachment with the same
							// FileName, not necessarily the same instance.
							embeds.Remove(embeds.Find(x => x.FileName.Equals((aei.Annotation as AnnotationFileAttachment).FileName)));
							break;
					}
				}

				//Make sure we catch TextboxFlag updates, if changed batched
				if (aei.ItemType == AnnEventEnum.Added)
				{
					AnnotationFreeText anno = aei.Annotation as AnnotationFreeText;
					if (anno != null && anno.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.TextboxFlag)
					{
						refreshFlags = true;
					}
				}
			}

			if (refreshFileAttachments)
			{
				// Listeners are notified once after the loop rather than once per item.
				DoFileAttachmentsLoaded();
			}

			if (refreshFlags)
			{
				DockTabFlags flags = Redline.Core.DockTabs["Flags"] as DockTabFlags;
				flags?.FlagsView.Update();
			}
		}

		/// <summary>
		/// Temporary documents are skipped entirely, while the delete handler below has no such
		/// check.
		/// </summary>
		private void Documents_OnAnnotationAdd(Annotation pAnnotation)
		{
			if (!_inBatchAnnotation)
			{
				// Don't update when the document is temporary
				// This is introduced to prevent Envelope check from generating flags for a temporary copy of the document.
				if (!pAnnotation.Document.IsTemp)
				{
					if (pAnnotation is AnnotationFileAttachment)
					{
						GetFileAttachments(pAnnotation.Document, true).Add(pAnnotation as AnnotationFileAttachment);
						DoFileAttachmentsLoaded();
					}

					UpdateFlags(pAnnotation);
				}
			}
		}

		private void Documents_OnAnnotationDelete(Annotation pAnnotation)
		{
			if (!_inBatchAnnotation)
			{
				if (pAnnotation is AnnotationFileAttachment)
				{
					GetFileAttachments(pAnnotation.Document, true).Remove(pAnnotation as AnnotationFileAttachment);
					DoFileAttachmentsLoaded();
				}
			}
		}

		private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
		{
			// Don't update when the document is temporary
			// This is introduced to prevent Envelope check from generating flags for a temporary copy of the document.
			if (!_inBatchAnnotation && !pAnnotation.Document.IsTemp)
			{
				// A hidden annotation, other than a widget, is dropped from focus or from the
				// active selection of the active document context.
				if (pAnnotation.HiddenFlag && !(pAnnotation is AnnotationWidget))
				{
					DocumentContext context = Redline.Core.ActiveDocumentContext;
					if (context != null && context.Document == pAnnotation.Document)
					{
						if (context.FocusedAnnotation == pAnnotation)
						{
							context.ClearFocusedAnnotation();
						}
						else if (context.ActiveAnnotations.Contains(pAnnotation))
						{
							context.ActiveAnnotation = null;
						}
					}
				}

				UpdateFlags(pAnnotation);

				// Check local vs server context file attachment counts
				int? cachedEmbedCount = Redline.Core.AnnotationManager.GetFileAttachments(pAnnotation.Document)?.Count;
				int? embedCount = pAnnotation.Document.DocCatalog.FileAttachments?.Count;
				// Package documents are excluded; otherwise listeners are notified whenever either
				// the catalog count or the cached count is above zero.
				if (!pAnnotation.Document.IsPackage && ((embedCount != null && embedCount > 0) || (cachedEmbedCount != null && cachedEmbedCount > 0)))
				{
					DoFileAttachmentsLoaded();
				}
			}
		}

		/// <summary>
		/// Update Flag issues
		/// </summary>
		/// <param name="pAnnotation"></param>
		private void UpdateFlags(Annotation pAnnotation)
		{
			DockTabFlags flags = Redline.Core.DockTabs["Flags"] as DockTabFlags;
			if (flags != null)
			{
				AnnotationFreeText anno = pAnnotation as AnnotationFreeText;
				if (anno != null && anno.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.TextboxFlag)
				{
					flags.FlagsView.Update();
				}
			}
		}

		/// <summary>
		/// Replaces any list already cached for the document, then notifies listeners.
		/// </summary>
		internal void DoFileAttachmentsLoaded(Document pDocument, List<AnnotationFileAttachment> pFileAttachments)
		{
			lock (_fileAttachmentsLock)
			{
				if (_fileAttachments == null)
				{
					_fileAttachments = new Dictionary<Document, List<AnnotationFileAttachment>>();
				}

				_fileAttachments[pDocument] = pFileAttachments;
			}

			DoFileAttachmentsLoaded();
		}

		internal void DoFileAttachmentsLoaded()
		{
			// If nobody subscribes, or the core or its parent window is missing, the notification
			// is dropped.
			if (OnFileAttachmentsLoaded != null &&
				Redline.Core != null && Redline.Core.ParentWindow != null)
			{
				Redline.Core.GetInvoker().BeginInvoke(OnFileAttachmentsLoaded);
			}
		}

		public List<AnnotationFileAttachment> GetFileAttachments(Document pDocument)
		{
			return GetFileAttachments(pDocument, false);
		}

		/// <summary>
		/// Returns the cached list instance itself, so callers that add or remove items change the
		/// cache directly. With pForce an empty entry is created when none exists; without it the
		/// result is null.
		/// </summary>
		private List<AnnotationFileAttachment> GetFileAttachments(Document pDocument, bool pForce)
		{
			List<AnnotationFileAttachment> fileAttachments;
			lock (_fileAttachmentsLock)
			{
				if (_fileAttachments != null && _fileAttachments.TryGetValue(pDocument, out fileAttachments))
				{
					return fileAttachments;
				}
				else if (pForce)
				{
					if (_fileAttachments == null)
					{
						_fileAttachments = new Dictionary<Document, List<AnnotationFileAttachment>>();
					}

					fileAttachments = new List<AnnotationFileAttachment>();
					_fileAttachments[pDocument] = fileAttachments;
					return fileAttachments;
				}

				return null;
			}
		}
	}
}
