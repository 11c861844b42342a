using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Core.Application.Annotations;

namespace Mirilix.Framework.Support.Annotations
{
	/// <summary>
	/// Groups markup changes on a document into one transaction. Begin calls nest and only the
	/// outermost matching End or Cancel closes the transaction and raises OnEndBatch with every
	/// queued change.
	/// </summary>
	public class BatchAnnotationManager : IBatchDataManager, IBatchAnnotationManager
	{
		/// <summary>
		/// A batch manager over the markup changes of pDocuments that also batches the document
		/// models of pDocumentsCollection, and names the ended batch's model in BatchEnded.
		/// </summary>
		public BatchAnnotationManager(Documents pDocuments, IDocumentsCollection pDocumentsCollection)
		{
			this.m_documentsCollection = pDocumentsCollection;
			this.m_queingMap = new Dictionary<Document, BatchAnnotationManager.BatchAnnotationDoc>();
			pDocuments.OnAnnotationAdd += new HandlerAnnotation(this.OnAnnotationAdd);
			pDocuments.OnAnnotationUpdate += new HandlerAnnotation(this.OnAnnotationUpdate);
			pDocuments.OnAnnotationParentUpdate += new HandlerAnnotation(this.OnAnnotationParentUpdate);
			pDocuments.OnAnnotationDelete += new HandlerAnnotation(this.OnAnnotationDelete);
			pDocuments.OnBatchAnnotationBegin += new HandlerDocumentStringBool(this.OnBatchAnnotationBegin);
			pDocuments.OnBatchAnnotationEnd += new HandlerDocument(this.OnBatchAnnotationEnd);
		}

		public BatchAnnotationManager() : this(Redline.Core.Documents, null)
		{
		}

		public event BatchAnnotationManager.BatchHander OnBeginBatch;

		public event BatchAnnotationManager.AnnotationListHandler OnEndBatch;

		/// <summary>
		/// Raised by the outermost End while the batch is still open, with the changes queued so
		/// far, so the changes its listeners make join the batch's transaction.
		/// </summary>
		public event BatchAnnotationManager.AnnotationListHandler OnBeforeEndBatch;

		private void OnBatchAnnotationBegin(Document a, string e, bool g)
		{
			this.Begin(a, e, false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, null, true, g);
		}

		private void OnBatchAnnotationEnd(Document a)
		{
			this.End(a);
		}

		/// <summary>
		/// Change events are recorded only while the document has an open batch; outside one they
		/// are ignored here.
		/// </summary>
		private void OnAnnotationAdd(Annotation a)
		{
			if (a != null)
			{
				BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
				if (this.m_queingMap.TryGetValue(a.Document, out batchAnnotationDoc))
				{
					batchAnnotationDoc.AddAnnotEvent(a, BatchAnnotationManager.AnnEventEnum.Add);
				}
			}
		}

		private void OnAnnotationUpdate(Annotation a)
		{
			if (a != null)
			{
				BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
				if (this.m_queingMap.TryGetValue(a.Document, out batchAnnotationDoc))
				{
					batchAnnotationDoc.AddAnnotEvent(a, BatchAnnotationManager.AnnEventEnum.Update);
				}
			}
		}

		private void OnAnnotationParentUpdate(Annotation a)
		{
			if (a != null)
			{
				BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
				if (this.m_queingMap.TryGetValue(a.Document, out batchAnnotationDoc))
				{
					batchAnnotationDoc.AddAnnotEvent(a, BatchAnnotationManager.AnnEventEnum.UpdateParent);
				}
			}
		}

		private void OnAnnotationDelete(Annotation a)
		{
			if (a != null)
			{
				BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
				if (this.m_queingMap.TryGetValue(a.Document, out batchAnnotationDoc))
				{
					batchAnnotationDoc.AddAnnotEvent(a, BatchAnnotationManager.AnnEventEnum.Delete);
				}
			}
		}

		/// <summary>
		/// True while any document has an open batch.
		/// </summary>
		public bool AnyQueing
		{
			get
			{
				return this.m_queingMap.Count > 0;
			}
		}

		public bool GetQueing(Document pDoc)
		{
			return this.m_queingMap.ContainsKey(pDoc);
		}

		public void Begin(Document pDoc, string pTransaction)
		{
			this.Begin(pDoc, pTransaction, null);
		}

		public void Begin(Document pDoc, string pTransaction, DocumentContext.PagePosition pPagePos)
		{
			this.Begin(pDoc, pTransaction, false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
		}

		/// <summary>
		/// The core framework's page position is taken over as the one of its context, as
		/// DocumentContext.ApplyPagePosition does.
		/// </summary>
		void IBatchAnnotationManager.Begin(Document pDoc, string pTransaction, Mirilix.Core.Framework.DocumentView.PagePosition pPagePos)
		{
			DocumentContext context = pPagePos?.DocumentContext as DocumentContext;
			this.Begin(pDoc, pTransaction, context != null ? new DocumentContext.PagePosition(context, pPagePos.ToString()) : null);
		}

		public void Begin(Document pDoc, string pTransaction, bool pSilent)
		{
			this.Begin(pDoc, pTransaction, pSilent, null);
		}

		public void Begin(Document pDoc, string pTransaction, bool pSilent, DocumentContext.PagePosition pPagePos)
		{
			this.Begin(pDoc, pTransaction, pSilent, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
		}

		public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos)
		{
			this.Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, true, false);
		}

		/// <summary>
		/// Begins the batch with the core batch manager's rebuild type, read as the member of the
		/// same name here.
		/// </summary>
		public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManagerBase.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos)
		{
			this.Begin(pDoc, pTransaction, pSilent, (BatchAnnotationManager.BatchRebuildType)Enum.Parse(typeof(BatchAnnotationManager.BatchRebuildType), pRebuildType.ToString()), pPagePos);
		}

		public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh)
		{
			this.Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, false);
		}

		/// <summary>
		/// Always runs on the interface thread, marshalling synchronously, so the queue map is only
		/// touched from that thread.
		/// </summary>
		public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new BatchAnnotationManager.BatchAnnotManBegin(this.Begin), new object[]
				{
				pDoc,
				pTransaction,
				pSilent,
				pRebuildType,
				pPagePos,
				pSuspendRefresh,
				pRemoteLoading
				});
				return;
			}
			if (pDoc != null)
			{
				BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
				// A nested Begin only raises the count; its transaction text, silent flag and
				// other options are ignored in favour of the outer call.
				if (this.m_queingMap.TryGetValue(pDoc, out batchAnnotationDoc))
				{
					batchAnnotationDoc.NestAdd();
					return;
				}
				// The batch entry's constructor starts the document transaction, so it begins
				// before OnBeginBatch listeners run.
				this.m_queingMap[pDoc] = new BatchAnnotationManager.BatchAnnotationDoc(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, pRemoteLoading);
				if (this.OnBeginBatch != null)
				{
					this.OnBeginBatch(pDoc);
				}
				if (pSuspendRefresh)
				{
					Redline.Core.DoSuspendRefresh();
				}
			}
		}

		public void End(Document pDoc)
		{
			this.End(pDoc, null, (Image)null);
		}

		public void End(Document pDoc, string pText, Image pImage)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new BatchAnnotationManager.BatchAnnotManEnd(this.End), new object[]
				{
				pDoc,
				pText,
				pImage
				});
				return;
			}
			this.EndBatch(pDoc, pText, pText != null && pImage != null, null);
		}

		public void Cancel(Document pDoc)
		{
			this.Cancel(pDoc, null, null);
		}

		/// <summary>
		/// Same nesting rules as End, but OnEndBatch gets the cancelled flag set, the transaction
		/// is rolled back, and the document is rebuilt at the level the rollback reports.
		/// </summary>
		public void Cancel(Document pDoc, string pText, Image pImage)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new BatchAnnotationManager.BatchAnnotManEnd(this.Cancel), new object[]
				{
				pDoc,
				pText,
				pImage
				});
				return;
			}
			BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
			if (pDoc != null && this.m_queingMap.TryGetValue(pDoc, out batchAnnotationDoc) && batchAnnotationDoc.NestSubtract())
			{
				try
				{
					string transaction = pText;
					if (string.IsNullOrEmpty(transaction))
					{
						transaction = pDoc.TransactionText;
					}
					this.m_queingMap.Remove(pDoc);
					if (this.OnEndBatch != null)
					{
						this.OnEndBatch(batchAnnotationDoc.AnnotEventList, transaction, batchAnnotationDoc.Silent, true, batchAnnotationDoc.RemoteLoading);
					}
				}
				finally
				{
					// Defaults to a full document rebuild, used when there is no document to
					// report a narrower level.
					DocTransRebuildEnum docTransRebuildEnum = DocTransRebuildEnum.doc;
					if (pDoc != null)
					{
						docTransRebuildEnum = pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
					}
					if (batchAnnotationDoc.SuspendRefresh)
					{
						Redline.Core.DoResumeRefresh();
					}
					// Rebuild comes after resuming refresh so the restored state is drawn.
					this.RebuildDocument(docTransRebuildEnum, pDoc, true, string.Empty);
				}
			}
		}

		private void RebuildDocument(DocTransRebuildEnum docRebuild, Document pDoc, bool pSuspendRefresh, string pText)
		{
			Redline.Core.RebuildDocument(pDoc, docRebuild, pSuspendRefresh, pText);
		}

		private Dictionary<Document, BatchAnnotationManager.BatchAnnotationDoc> m_queingMap;

		private IDocumentsCollection m_documentsCollection;

		public event EventHandler<BatchEndedEventArgs> BatchEnded;

		/// <summary>
		/// Raised after the outermost End, once the transaction is closed and the refresh resumed,
		/// with the document model of the ended batch's document.
		/// </summary>
		private void DoBatchEnded(Document pDoc)
		{
			if (this.BatchEnded != null && pDoc != null && this.m_documentsCollection != null)
			{
				this.BatchEnded(this, new BatchEndedEventArgs(this.m_documentsCollection.FindKey(pDoc.Key)));
			}
		}

		/// <summary>
		/// The batch's events followed by one event of the same kind for each child of a group
		/// parent in them that has no event of its own, so a group's members show up one by one.
		/// </summary>
		public static List<BatchAnnotationManager.AnnEventItem> GetAnnEventItemsWithAllGroupChildern(List<BatchAnnotationManager.AnnEventItem> pAnnots)
		{
			return WithAllGroupChildren(pAnnots, item => item.Annotation, (child, item) => new BatchAnnotationManager.AnnEventItem(child, item.ItemType));
		}

		/// <summary>
		/// The same for the events of the core framework's batch managers.
		/// </summary>
		public static List<Mirilix.Core.Framework.Support.Annotations.AnnEventItem> GetAnnEventItemsWithAllGroupChildern(List<Mirilix.Core.Framework.Support.Annotations.AnnEventItem> pAnnots)
		{
			return WithAllGroupChildren(pAnnots, item => item.Annotation, (child, item) => new Mirilix.Core.Framework.Support.Annotations.AnnEventItem(child, item.ItemType));
		}

		private static List<T> WithAllGroupChildren<T>(List<T> pAnnots, Func<T, Annotation> pAnnotation, Func<Annotation, T, T> pChildEvent)
		{
			List<T> items = new List<T>(pAnnots);
			HashSet<Annotation> annotations = new HashSet<Annotation>();
			foreach (T item in pAnnots)
			{
				annotations.Add(pAnnotation(item));
			}
			foreach (T item in pAnnots)
			{
				if (pAnnotation(item) is AnnotationMarkup markup && markup.IsGroupedParent)
				{
					foreach (AnnotationMarkup child in markup.GetGroupChildren())
					{
						if (annotations.Add(child))
						{
							items.Add(pChildEvent(child, item));
						}
					}
				}
			}
			return items;
		}

		/// <summary>
		/// The document behind a document model; null for models that are not PDF documents, for
		/// which Begin, End and Cancel do nothing.
		/// </summary>
		private static Document GetDocumentFromModel(IDocumentModel pDoc)
		{
			return (pDoc as PDFDocumentModel)?.GetInternalDocument();
		}

		public void Begin(IDocumentModel pDoc, string pTransactionText)
		{
			Document document = GetDocumentFromModel(pDoc);
			if (document != null)
			{
				this.Begin(document, pTransactionText);
			}
		}

		public void End(IDocumentModel pDoc)
		{
			Document document = GetDocumentFromModel(pDoc);
			if (document != null)
			{
				this.End(document);
			}
		}

		public void Cancel(IDocumentModel pDoc)
		{
			Document document = GetDocumentFromModel(pDoc);
			if (document != null)
			{
				this.Cancel(document);
			}
		}

		public bool IsInBatch(IDocumentModel pDoc)
		{
			Document document = GetDocumentFromModel(pDoc);
			return document != null && this.m_queingMap.ContainsKey(document);
		}

		/// <summary>
		/// Whether the open batch of the markup's document has queued this markup under the event
		/// type (an Add is not reported for Update).
		/// </summary>
		public bool IsInBatch(AnnotationMarkup pMarkup, BatchAnnotationManager.AnnEventEnum pAnnEventType)
		{
			BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
			return pMarkup != null && this.m_queingMap.TryGetValue(pMarkup.Document, out batchAnnotationDoc) && batchAnnotationDoc.AnnotEventList.Exists((BatchAnnotationManager.AnnEventItem x) => x.ItemType == pAnnEventType && x.Annotation == pMarkup);
		}

		/// <summary>
		/// Ends the batch; the canvases are redrawn when the refresh suspended by its Begin resumes.
		/// </summary>
		public void EndAndForceCanvasRefresh(IDocumentModel pDoc)
		{
			this.End(pDoc);
		}

		/// <summary>
		/// Per-document state for one open batch: nesting depth, queued change events and the
		/// options of the outermost Begin.
		/// </summary>
		private class BatchAnnotationDoc
		{
			public BatchAnnotationDoc(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
			{
				// Starts at one for the Begin that creates it; NestSubtract reports true once the
				// count falls to zero or below.
				this.m_nesting = 1;
				this.m_doc = pDoc;
				this.m_silent = pSilent;
				this.m_queueAnnotEvents = new List<BatchAnnotationManager.AnnEventItem>();
				this.m_suspendRefresh = pSuspendRefresh;
				this.RemoteLoading = pRemoteLoading;
				BatchAnnotationManager.BatchRebuildType batchRebuildType = pRebuildType;
				// A document rebuild is requested only for DocumentRebuild and RebuildBoth; every
				// other value starts an annotation-level transaction.
				if (batchRebuildType == BatchAnnotationManager.BatchRebuildType.DocumentRebuild)
				{
					this.m_doc.TransactionStart(pTransaction, DocTransRebuildEnum.doc, pPagePos);
					return;
				}
				if (batchRebuildType == BatchAnnotationManager.BatchRebuildType.RebuildBoth)
				{
					this.m_doc.TransactionStart(pTransaction, DocTransRebuildEnum.doc | DocTransRebuildEnum.annot, pPagePos);
					return;
				}
				this.m_doc.TransactionStart(pTransaction, DocTransRebuildEnum.annot, pPagePos);
			}

			public Document Document
			{
				get
				{
					return this.m_doc;
				}
			}

			public bool Silent
			{
				get
				{
					return this.m_silent;
				}
			}

			public List<BatchAnnotationManager.AnnEventItem> AnnotEventList
			{
				get
				{
					return this.m_queueAnnotEvents;
				}
			}

			public bool SuspendRefresh
			{
				get
				{
					return this.m_suspendRefresh;
				}
			}

			public bool RemoteLoading { get; private set; }

			public void NestAdd()
			{
				this.m_nesting++;
			}

			public bool NestSubtract()
			{
				this.m_nesting--;
				return this.m_nesting <= 0;
			}

			/// <summary>
			/// Whether the next End closes the batch.
			/// </summary>
			public bool IsOutermost
			{
				get
				{
					return this.m_nesting <= 1;
				}
			}

			internal void AddAnnotEvent(Annotation a, BatchAnnotationManager.AnnEventEnum e)
			{
				this.m_queueAnnotEvents.Add(new BatchAnnotationManager.AnnEventItem(a, e));
			}

			private int m_nesting;

			private Document m_doc;

			private bool m_silent;

			private List<BatchAnnotationManager.AnnEventItem> m_queueAnnotEvents;

			private bool m_suspendRefresh;
		}

		public delegate void AnnotationListHandler(List<BatchAnnotationManager.AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);

		private delegate void BatchAnnotManBegin(Document pDoc, string pTransaction, bool pSilent, BatchAnnotationManager.BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading);

		private delegate void BatchAnnotManEnd(Document pDoc, string pText, Image pImage);

		public delegate void BatchHander(Document pDoc);

		public enum AnnEventEnum
		{
			Add,
			Update,
			UpdateParent,
			Delete,
			Place
		}

		public enum BatchRebuildType
		{
			AnnotationRebuild,
			DocumentRebuild,
			RebuildBoth,
			// the markups are rebuilt when the batch ends, as with AnnotationRebuild
			Always
		}

		public class AnnEventItem
		{
			internal AnnEventItem(Annotation pAnnotation, BatchAnnotationManager.AnnEventEnum pType)
			{
				this.m_itemType = pType;
				this.m_annotation = pAnnotation;
			}

			public Annotation Annotation
			{
				get
				{
					return this.m_annotation;
				}
			}

			public BatchAnnotationManager.AnnEventEnum ItemType
			{
				get
				{
					return this.m_itemType;
				}
			}

			private BatchAnnotationManager.AnnEventEnum m_itemType;

			private Annotation m_annotation;
		}

		/// <summary>
		/// Ends the batch under the given transaction text, without a transaction image.
		/// </summary>
		public void End(Document pDoc, string pText)
		{
			this.End(pDoc, pText, (Image)null);
		}

		/// <summary>
		/// Ends the batch as End(Document, string, Image) does; the step that the outermost End
		/// closes keeps pText and pImageName, the theme's name of its icon
		/// (AnnotationImages.GetImageName).
		/// </summary>
		public void End(Document pDoc, string pText, string pImageName)
		{
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new Action<Document, string, string>(this.End), new object[]
				{
				pDoc,
				pText,
				pImageName
				});
				return;
			}
			this.EndBatch(pDoc, pText, pText != null, pImageName);
		}

		/// <summary>
		/// Closes the document's batch: inner ends only lower the nesting count; the outermost
		/// raises OnEndBatch and ends the document's transaction, named pText with the image name
		/// pImageName when pNamed, else unnamed.
		/// </summary>
		private void EndBatch(Document pDoc, string pText, bool pNamed, string pImageName)
		{
			BatchAnnotationManager.BatchAnnotationDoc batchAnnotationDoc;
			if (this.OnBeforeEndBatch != null && pDoc != null && this.m_queingMap.TryGetValue(pDoc, out batchAnnotationDoc) && batchAnnotationDoc.IsOutermost)
			{
				this.OnBeforeEndBatch(new List<BatchAnnotationManager.AnnEventItem>(batchAnnotationDoc.AnnotEventList), string.IsNullOrEmpty(pText) ? pDoc.TransactionText : pText, batchAnnotationDoc.Silent, false, batchAnnotationDoc.RemoteLoading);
			}
			// Inner End calls only lower the nesting count. An End without an open batch does
			// nothing, so no transaction is ended for it.
			if (pDoc != null && this.m_queingMap.TryGetValue(pDoc, out batchAnnotationDoc) && batchAnnotationDoc.NestSubtract())
			{
				try
				{
					string transaction = pText;
					if (string.IsNullOrEmpty(transaction))
					{
						transaction = pDoc.TransactionText;
					}
					// The entry is removed before OnEndBatch is raised, so listeners see the
					// document as no longer queuing.
					this.m_queingMap.Remove(pDoc);
					if (this.OnEndBatch != null)
					{
						this.OnEndBatch(batchAnnotationDoc.AnnotEventList, transaction, batchAnnotationDoc.Silent, false, batchAnnotationDoc.RemoteLoading);
					}
				}
				finally
				{
					if (pDoc != null)
					{
						if (pNamed)
						{
							pDoc.TransactionEnd(pText, pImageName);
						}
						else
						{
							pDoc.TransactionEnd();
						}
					}
					if (batchAnnotationDoc.SuspendRefresh)
					{
						Redline.Core.DoResumeRefresh();
					}
					this.DoBatchEnded(pDoc);
				}
			}
		}
	}
}
