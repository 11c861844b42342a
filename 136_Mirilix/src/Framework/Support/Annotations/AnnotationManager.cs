/*
 * Loads the markups of each opened document on a thread-pool thread, tracks each load in a
 * per-document status map, and keeps a list of each document's file-attachment markups. Document
 * events drive the status: open queues a load, save and close cancel it, and saved and closed drop
 * the status. Status changes go through a compare-and-set under the map's lock, which is how the
 * loader and a canceller hand off to each other. While a markup batch is open, single change
 * events are skipped and the batch's items are replayed at its end. Changes to the lists end in an
 * asynchronous notification on the main thread.
 */
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.PDF;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Mirilix.Framework.Support.Annotations
{
	public class AnnotationManager
	{
		/// <summary>
		/// Hooks the core's document lifecycle, markup change and batch events to the handlers
		/// below.
		/// </summary>
		internal AnnotationManager()
		{
			this.m_loadStatus = new Dictionary<Document, AnnotationManager.LoadStatus>();
			this.m_AttachListMap = null;
			this.m_suspendAnnLoad = false;
			Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(this.HandleAnnotationAdd);
			Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(this.HandleAnnotationDelete);
			Redline.Core.Documents.OnAnnotationUpdate += new HandlerAnnotation(this.HandleAnnotationUpdate);
			Redline.Core.Documents.OnDocOpen += new HandlerDocumentBool(this.OnDocOpen);
			Redline.Core.Documents.OnDocClose += new HandlerDocument(this.OnDocClose);
			Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(this.OnDocClosed);
			Redline.Core.Documents.OnDocSave += new HandlerDocument(this.OnDocSave);
			Redline.Core.Documents.OnDocSaved += new HandlerDocument(this.OnDocSaved);
			Redline.Core.BatchAnnotationManager.OnBeginBatch += new BatchAnnotationManager.BatchHander(this.OnBeginBatch);
			Redline.Core.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler(this.OnEndBatch);
		}

		/// <summary>
		/// Raised with no arguments through the main-thread invoker's BeginInvoke, so listeners run
		/// later on the UI thread; read the lists with GetFileAttachments.
		/// </summary>
		public event Handler OnFileAttachmentsLoaded;

		/// <summary>
		/// Told, for each automatic legend of a document whose markups have loaded, whether the legend was rebuilt.
		/// </summary>
		public static DradeZa.Legend.MarkupLegend.AutomaticRebuildHandler NofityAutomaticLegendRebuildOnLoad;

		private void OnDocOpen(Document pDocument, bool pValue)
		{
			this.LoadAnnotationsStart(pDocument);
		}

		private void OnDocSave(Document pDocument)
		{
			this.LoadAnnotationsCancel(pDocument);
		}

		private void OnDocSaved(Document pDocument)
		{
			this.LoadAnnotationsReset(pDocument);
		}

		private void OnDocClose(Document pDocument)
		{
			this.LoadAnnotationsCancel(pDocument);
		}

		private void OnDocClosed(Document pDocument, bool pValue)
		{
			this.LoadAnnotationsCancel(pDocument);
			this.LoadAnnotationsReset(pDocument);
			lock (this.m_AttachListLock)
			{
				if (this.m_AttachListMap != null)
				{
					this.m_AttachListMap.Remove(pDocument);
				}
			}
		}

		/// <summary>
		/// Queues a load only when the document has no entry. An entry in any state, even Canceled
		/// or Complete, is returned as it is, so a document loads again only after
		/// LoadAnnotationsReset. The check and the insert share one lock, so two callers cannot
		/// queue two loads.
		/// </summary>
		public AnnotationManager.LoadStatus LoadAnnotationsStart(Document pDocument)
		{
			AnnotationManager.LoadStatus loadStatus;
			lock (this.m_loadStatus)
			{
				if (!this.m_loadStatus.TryGetValue(pDocument, out loadStatus))
				{
					loadStatus = AnnotationManager.LoadStatus.Start;
					this.m_loadStatus[pDocument] = loadStatus;
					ThreadPool.QueueUserWorkItem(new WaitCallback(this.LoadAnnotationsThread), pDocument);
				}
			}
			return loadStatus;
		}

		/// <summary>
		/// None is never stored in the map; it stands for a document with no entry.
		/// </summary>
		public AnnotationManager.LoadStatus GetLoadStatus(Document pDocument)
		{
			AnnotationManager.LoadStatus loadStatus;
			lock (this.m_loadStatus)
			{
				if (this.m_loadStatus.TryGetValue(pDocument, out loadStatus))
				{
					return loadStatus;
				}
			}
			return AnnotationManager.LoadStatus.None;
		}

		/// <summary>
		/// The swap from Start to Loading fails when LoadAnnotationsCancel has already set
		/// Canceled, and the thread then does nothing.
		/// </summary>
		private void LoadAnnotationsThread(object a)
		{
			try
			{
				Document document = a as Document;
				if (document != null && this.TrySetLoadStatus(document, AnnotationManager.LoadStatus.Start, AnnotationManager.LoadStatus.Loading))
				{
					List<AnnotationFileAttachment> fileAttachments = new List<AnnotationFileAttachment>();
					Pages pages = document.DocCatalog.Pages;
					int i = 0;
					while (i < pages.Count)
					{
						Page page = pages[i];
						// Cancellation is polled before each page: a cancel turns Loading into
						// Canceling and waits for this swap to Canceled.
						if (this.TrySetLoadStatus(document, AnnotationManager.LoadStatus.Canceling, AnnotationManager.LoadStatus.Canceled))
						{
							return;
						}
						// The page index advances only inside this delegate. When
						// TryLockDocumentAndPage does not run it, the same page is tried again,
						// after another cancel check.
						Handler @delegate = delegate()
						{
							page.Annotations.Load(false);
							i++;
							foreach (Annotation annotation in page.Annotations.AnnotationsWithRemote)
							{
								if (annotation is AnnotationFileAttachment)
								{
									fileAttachments.Add(annotation as AnnotationFileAttachment);
								}
							}
						};
						document.TryLockDocumentAndPage(page.Index, 5, @delegate);
					}
					// This fails when a cancel has set Canceling after the last page's check. The
					// status is then moved to Canceled so the waiting canceller returns.
					if (!this.TrySetLoadStatus(document, AnnotationManager.LoadStatus.Loading, AnnotationManager.LoadStatus.Complete))
					{
						this.TrySetLoadStatus(document, AnnotationManager.LoadStatus.Canceling, AnnotationManager.LoadStatus.Canceled);
						return;
					}
					this.HandleFileAttachmentLoad(document, fileAttachments);
					document.LegendCollection.Reload(document, NofityAutomaticLegendRebuildOnLoad);
					Redline.Core.DoAnnotationsLoaded(document);
				}
			}
			catch (Exception ex)
			{
				// On failure the status still leaves Loading, as Complete or, when a cancel is
				// waiting, Canceled, so that wait ends; no attachment list is stored.
				PDFUtil.Report.Err(ex);
				Document failedDocument = a as Document;
				if (failedDocument != null && !this.TrySetLoadStatus(failedDocument, AnnotationManager.LoadStatus.Loading, AnnotationManager.LoadStatus.Complete))
				{
					this.TrySetLoadStatus(failedDocument, AnnotationManager.LoadStatus.Canceling, AnnotationManager.LoadStatus.Canceled);
				}
			}
		}

		/// <summary>
		/// Rebuilds the list on the caller's thread, only after a finished load and without the
		/// page locks the loader takes, then replaces the stored list.
		/// </summary>
		public void ReloadFileAttachments(Document pDocument)
		{
			if (pDocument != null && this.GetLoadStatus(pDocument) == AnnotationManager.LoadStatus.Complete)
			{
				List<AnnotationFileAttachment> list = new List<AnnotationFileAttachment>();
				Pages pages = pDocument.DocCatalog.Pages;
				int i = 0;
				while (i < pages.Count)
				{
					Page page = pages[i];
					page.Annotations.Load(false);
					foreach (Annotation annotation in page.Annotations.AnnotationsWithRemote)
					{
						if (annotation is AnnotationFileAttachment)
						{
							list.Add(annotation as AnnotationFileAttachment);
						}
					}
					i++;
				}
				this.HandleFileAttachmentLoad(pDocument, list);
			}
		}

		/// <summary>
		/// Returns false only when a running load is still Canceling after the wait. Complete,
		/// Canceled and no status return true.
		/// </summary>
		public bool LoadAnnotationsCancel(Document pDocument)
		{
			AnnotationManager.LoadStatus loadStatus = AnnotationManager.LoadStatus.None;
			int waitCount = 0;
			if ((loadStatus = this.GetLoadStatus(pDocument)) != AnnotationManager.LoadStatus.None)
			{
				AnnotationManager.LoadStatus loadStatus2 = loadStatus;
				if (loadStatus2 != AnnotationManager.LoadStatus.None)
				{
					switch (loadStatus2)
					{
					case AnnotationManager.LoadStatus.Start:
						// A load that is still queued is cancelled outright. If the thread has
						// already moved it to Loading, the swap fails and the Loading case handles
						// it.
						if (this.TrySetLoadStatus(pDocument, AnnotationManager.LoadStatus.Start, AnnotationManager.LoadStatus.Canceled))
						{
							return true;
						}
						goto case AnnotationManager.LoadStatus.Loading;
					case AnnotationManager.LoadStatus.Loading:
					case AnnotationManager.LoadStatus.Canceling:
						// When the status is already Canceling, this swap fails and the call just
						// waits alongside the earlier canceller.
						this.TrySetLoadStatus(pDocument, AnnotationManager.LoadStatus.Loading, AnnotationManager.LoadStatus.Canceling);
						// waitCount is post-incremented, so at most 100 sleeps of 100 ms run. That
						// gives about 10 seconds before the method gives up with Canceling still
						// set.
						while (this.GetLoadStatus(pDocument) == AnnotationManager.LoadStatus.Canceling && waitCount++ < 100)
						{
							Thread.Sleep(100);
						}
						if (this.GetLoadStatus(pDocument) == AnnotationManager.LoadStatus.Canceling)
						{
							return false;
						}
						return true;
					case AnnotationManager.LoadStatus.Canceled:
					case AnnotationManager.LoadStatus.Complete:
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// After this, GetLoadStatus reports None and the next LoadAnnotationsStart queues a new
		/// load.
		/// </summary>
		public void LoadAnnotationsReset(Document pDocument)
		{
			lock (this.m_loadStatus)
			{
				this.m_loadStatus.Remove(pDocument);
			}
		}

		/// <summary>
		/// Compare-and-set: pValue is written only when the document has an entry equal to
		/// pExpected. Example: with Loading stored, (Canceling, Canceled) returns false and leaves
		/// Loading.
		/// </summary>
		private bool TrySetLoadStatus(Document pDocument, AnnotationManager.LoadStatus pExpected, AnnotationManager.LoadStatus pValue)
		{
			lock (this.m_loadStatus)
			{
				AnnotationManager.LoadStatus loadStatus;
				if (!this.m_loadStatus.TryGetValue(pDocument, out loadStatus) || loadStatus != pExpected)
				{
					return false;
				}
				this.m_loadStatus[pDocument] = pValue;
				return true;
			}
		}

		private void OnBeginBatch(Document a)
		{
			// The flag is shared by all documents, so while any batch is open the single-change
			// handlers skip events of every document.
			this.m_suspendAnnLoad = true;
		}

		/// <summary>
		/// Replays the batch's items. An attachment Add or Delete edits the document's list, any
		/// attachment item marks a change, and an added callout rescales the views. Listeners get
		/// one notification, not one per item.
		/// </summary>
		private void OnEndBatch(List<BatchAnnotationManager.AnnEventItem> a, string e, bool g, bool i, bool m)
		{
			this.m_suspendAnnLoad = false;
			bool attachmentsChanged = false;
			bool calloutAdded = false;
			foreach (BatchAnnotationManager.AnnEventItem annEventItem in a)
			{
				if (annEventItem.Annotation is AnnotationFileAttachment)
				{
					List<AnnotationFileAttachment> fileAttachments = this.GetAttachList(annEventItem.Annotation.Document, true);
					attachmentsChanged = true;
					switch (annEventItem.ItemType)
					{
					case BatchAnnotationManager.AnnEventEnum.Add:
						fileAttachments.Add(annEventItem.Annotation as AnnotationFileAttachment);
						break;
					case BatchAnnotationManager.AnnEventEnum.Delete:
						fileAttachments.Remove(annEventItem.Annotation as AnnotationFileAttachment);
						break;
					}
				}
				if (annEventItem.ItemType == BatchAnnotationManager.AnnEventEnum.Add)
				{
					AnnotationFreeText annotationFreeText = annEventItem.Annotation as AnnotationFreeText;
					if (annotationFreeText != null && annotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
					{
						calloutAdded = true;
					}
				}
			}
			if (attachmentsChanged)
			{
				this.HandleFileAttachmentLoad();
			}
			if (calloutAdded)
			{
				foreach (DocumentView documentView in Redline.Core.DocumentViews)
				{
					documentView.InvokeCalloutsScaled();
				}
			}
		}

		private void HandleAnnotationAdd(Annotation a)
		{
			// Temp documents are skipped. The document's list is created on first use.
			if (!this.m_suspendAnnLoad && !a.Document.IsTemp)
			{
				if (a is AnnotationFileAttachment)
				{
					List<AnnotationFileAttachment> list = this.GetAttachList(a.Document, true);
					list.Add(a as AnnotationFileAttachment);
					this.HandleFileAttachmentLoad();
				}
				this.HandleCalloutsScaling(a);
			}
		}

		private void HandleAnnotationDelete(Annotation a)
		{
			if (!this.m_suspendAnnLoad && a is AnnotationFileAttachment)
			{
				List<AnnotationFileAttachment> list = this.GetAttachList(a.Document, true);
				list.Remove(a as AnnotationFileAttachment);
				this.HandleFileAttachmentLoad();
			}
		}

		private void HandleAnnotationUpdate(Annotation a)
		{
			if (!this.m_suspendAnnLoad && !a.Document.IsTemp)
			{
				// A markup that became hidden, other than a widget, loses focus or active
				// selection in its document's active context.
				if (a.HiddenFlag && !(a is AnnotationWidget))
				{
					DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
					if (activeDocumentContext != null && activeDocumentContext.Document == a.Document)
					{
						if (activeDocumentContext.FocusedAnnotation == a)
						{
							activeDocumentContext.ClearFocusedAnnotation();
						}
						else if (activeDocumentContext.ActiveAnnotations.Contains(a))
						{
							activeDocumentContext.ActiveAnnotation = null;
						}
					}
				}
				this.HandleCalloutsScaling(a);
				// Listeners are notified on every markup update, not only on attachment updates.
				this.HandleFileAttachmentLoad();
			}
		}

		private void HandleCalloutsScaling(Annotation a)
		{
			if (a is AnnotationFreeText && (a as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
			{
				foreach (DocumentView documentView in Redline.Core.DocumentViews)
				{
					documentView.InvokeCalloutsScaled();
				}
			}
		}

		/// <summary>
		/// Stores pAttachList itself, so later adds and deletes edit that same object.
		/// </summary>
		internal void HandleFileAttachmentLoad(Document pDocument, List<AnnotationFileAttachment> pAttachList)
		{
			lock (this.m_AttachListLock)
			{
				if (this.m_AttachListMap == null)
				{
					this.m_AttachListMap = new Dictionary<Document, List<AnnotationFileAttachment>>();
				}
				this.m_AttachListMap[pDocument] = pAttachList;
			}
			this.HandleFileAttachmentLoad();
		}

		internal void HandleFileAttachmentLoad()
		{
			// Nothing is sent without listeners, a core, or its parent window.
			if (this.OnFileAttachmentsLoaded != null && Redline.Core != null && Redline.Core.ParentWindow != null)
			{
				Redline.Core.GetInvoker().BeginInvoke(this.OnFileAttachmentsLoaded, new object[0]);
			}
		}

		/// <summary>
		/// Returns the stored list itself, or null when the document has none; it never creates
		/// one.
		/// </summary>
		public List<AnnotationFileAttachment> GetFileAttachments(Document pDocument)
		{
			return this.GetAttachList(pDocument, false);
		}

		/// <summary>
		/// When e is set, an empty list is created and stored for a document that has none.
		/// </summary>
		private List<AnnotationFileAttachment> GetAttachList(Document a, bool e)
		{
			List<AnnotationFileAttachment> list;
			lock (this.m_AttachListLock)
			{
				if (this.m_AttachListMap != null && this.m_AttachListMap.TryGetValue(a, out list))
				{
					return list;
				}
				if (e)
				{
					if (this.m_AttachListMap == null)
					{
						this.m_AttachListMap = new Dictionary<Document, List<AnnotationFileAttachment>>();
					}
					list = new List<AnnotationFileAttachment>();
					this.m_AttachListMap[a] = list;
					return list;
				}
				return null;
			}
		}

		/// <summary>
		/// The dictionary also serves as the lock for every read and write of itself.
		/// </summary>
		private Dictionary<Document, AnnotationManager.LoadStatus> m_loadStatus;

		private bool m_suspendAnnLoad;

		private Dictionary<Document, List<AnnotationFileAttachment>> m_AttachListMap;

		private readonly object m_AttachListLock = new object();

		/// <summary>
		/// Start is set on queueing, Loading by the loader, and Canceling by a cancel during
		/// loading. Complete and Canceled stay until the entry is reset.
		/// </summary>
		public enum LoadStatus
		{
			None,
			Start,
			Loading,
			Canceling,
			Canceled,
			Complete
		}
	}
}
