/*
 * Keeps per-document state for annotation loading and file attachments, and follows document and
 * annotation events from the core document collection. When a document opens, a thread-pool worker
 * loads every page's annotations and collects the file attachment annotations. Close and save
 * events cancel that worker, and the status is then reset. The status dictionary is only changed
 * through locked compare-and-set steps. Add, delete and update events then keep the attachment
 * list current, except during a batch, whose items are applied in one pass when it ends. Each
 * change to the list raises OnFileAttachmentsLoaded on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.IO;
using DradeZa.Util;
using Mirilix.Framework.View;
using System.IO;
using Redline.Support.Com.Lowagie.Text;
using DradeZa.Serialization;
using Mirilix.Services;
using System.Threading;

namespace Mirilix.Framework.Support.Annotations
{
	/// <summary>
	/// Built once, internally; the constructor wires all handlers, so an instance starts tracking
	/// documents as soon as it exists.
	/// </summary>
	public class AnnotationManager
	{
		#region Private members

		/// <summary>
		/// The background worker and the UI-thread handlers share this dictionary; every read and
		/// write takes a lock on it.
		/// </summary>
		private Dictionary<Document, LoadStatus> AnnotationLoadStatus;
		/// <summary>
		/// True between OnBeginBatch and OnEndBatch; while set, the single add, delete and update
		/// handlers do nothing.
		/// </summary>
		private bool mbBatchMode;
		/// <summary>
		/// Created lazily by the first write, so it stays null until a document's attachments are
		/// recorded.
		/// </summary>
		private Dictionary<Document, List<AnnotationFileAttachment>> mFileAttachments;
		/// <summary>
		/// The background worker and the UI-thread handlers both write mFileAttachments; every
		/// access takes this lock.
		/// </summary>
		private readonly object mFileAttachmentsLock = new object();

		#endregion

		#region Core Events

        /// <summary>
        /// Occurs after reloading File Attachments.
        /// </summary>
        public event Handler OnFileAttachmentsLoaded;

		#endregion

		#region Constructors

		/// <summary>
		/// Redline.Core, with its Documents collection and BatchAnnotationManager, must already
		/// exist here, because every handler is attached in this constructor.
		/// </summary>
		internal AnnotationManager()
		{
            AnnotationLoadStatus = new Dictionary<Document, LoadStatus>();
            mFileAttachments = null;

            mbBatchMode = false;

            Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(Document_OnAnnotationAdd);
            Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(Document_OnAnnotationDelete);
            Redline.Core.Documents.OnAnnotationUpdate += new HandlerAnnotation(Document_OnAnnotationUpdate);

            Redline.Core.Documents.OnDocOpen += new HandlerDocumentBool(Document_OnDocOpen);
            Redline.Core.Documents.OnDocClose += new HandlerDocument(Document_OnDocClose);
            Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(Document_OnDocClosed);
            Redline.Core.Documents.OnDocSave += new HandlerDocument(Document_OnDocSave);
            Redline.Core.Documents.OnDocSaved += new HandlerDocument(Document_OnDocSaved);

			Redline.Core.BatchAnnotationManager.OnBeginBatch += new BatchAnnotationManager.BatchHander(Document_OnBeginBatch);
			Redline.Core.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler(Document_OnEndBatch);			
        }

        /// <summary>
        /// Each open, initial or not, asks for a load; LoadAnnotationsStart ignores documents that
        /// already have a status entry.
        /// </summary>
        void Document_OnDocOpen(Document pDocument, bool pInitial)
        {
            LoadAnnotationsStart(pDocument);
        }

        void Document_OnDocClose(Document pDocument)
        {
            LoadAnnotationsCancel(pDocument);
        }

        /// <summary>
        /// After closing, any worker is stopped and the status entry is removed, along with the
        /// document's attachment list, so no state for a closed document is kept.
        /// </summary>
        void Document_OnDocClosed(Document pDocument, bool pInitial)
        {
            LoadAnnotationsCancel(pDocument);
            LoadAnnotationsReset(pDocument);
            lock (mFileAttachmentsLock)
            {
                if (mFileAttachments != null)
                    mFileAttachments.Remove(pDocument);
            }
        }

        /// <summary>
        /// A save first stops the worker, and the status is reset only after the save, in
        /// Document_OnDocSaved. Until then the entry stays Canceled, so a LoadAnnotationsStart call
        /// in between queues nothing.
        /// </summary>
        void Document_OnDocSave(Document pDocument)
        {
            LoadAnnotationsCancel(pDocument);
        }

        void Document_OnDocSaved(Document pDocument)
        {
            LoadAnnotationsReset(pDocument);
        }

        /// <summary>
        /// Starts loading the annotations of the document in the background, unless loading was already started
        /// </summary>
        /// <param name="pDocument">Document</param>
        public LoadStatus LoadAnnotationsStart(Document pDocument)
        {
            // The returned value is the status found or set under the lock. For example, an
            // existing Complete entry returns Complete, and a new document returns Start.
            LoadStatus status = LoadStatus.None;
            lock (AnnotationLoadStatus)
            {
                // Only a document with no entry gets a worker, so repeated calls never queue a
                // second load for the same document.
                if (!AnnotationLoadStatus.TryGetValue(pDocument, out status))
                {
                    status = LoadStatus.Start;
                    AnnotationLoadStatus[pDocument] = status;
                    ThreadPool.QueueUserWorkItem(LoadAnnotationsCallback, pDocument);
                }
            }
            return status;
        }
	

        public LoadStatus GetLoadStatus(Document pDocument)
        {
            LoadStatus status;
            lock (AnnotationLoadStatus)
            {
                if (AnnotationLoadStatus.TryGetValue(pDocument, out status))
                    return status;
                else
                    return LoadStatus.None;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread with the document as its state. It walks the pages in order
        /// and stops at the first check that finds a cancel request.
        /// </summary>
        void LoadAnnotationsCallback(object state)
        {
            try
            {
                Document pDocument = state as Document;
                // If a cancel already turned Start into Canceled, this compare-and-set fails and
                // the worker leaves without loading anything.
                if ((pDocument != null) && TrySetLoadStatus(pDocument, LoadStatus.Start, LoadStatus.Loading))
                {
                    List<AnnotationFileAttachment> fileAttachments = new List<AnnotationFileAttachment>();
                    Pages pages = pDocument.DocCatalog.Pages;

                    // The page index is advanced inside the body and not in the loop header, so a
                    // page whose locks could not be taken is tried again.
                    for (int pageNumber = 0; pageNumber < pages.Count; )
                    {
                        bool lockDocument = false;
                        bool lockAnnotations = false;
                        Page page = pages[pageNumber];
                        try
                        {
                            // Stop if loading was cancelled
                            if (TrySetLoadStatus(pDocument, LoadStatus.Canceling, LoadStatus.Canceled))
                            {
                                return;
                            }

                            // Try briefly for both locks; the page is retried if either is not acquired
                            if (lockDocument = Monitor.TryEnter(pDocument.LockObject, 5))
                            {
                                if (lockAnnotations = Monitor.TryEnter(page.LockObject, 5))
                                {
                                    page.LoadAnnotations(false);
                                    pageNumber++; // Only progress if everything was loaded successfully...

                                    foreach (Annotation annotation in page.AnnotationsWithRemote)
                                    {
                                        if (annotation is AnnotationFileAttachment)
                                        {
                                            fileAttachments.Add(annotation as AnnotationFileAttachment);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Only the locks actually acquired are released. The cancel return
                            // above leaves both flags false, so nothing is released on that path.
                            if (lockAnnotations)
                            {
                                Monitor.Exit(page.LockObject);
                            }
                            if (lockDocument)
                            {
                                Monitor.Exit(pDocument.LockObject);
                            }
                        }
                    }
                    // Complete is set only if the status is still Loading. A cancel that arrived
                    // after the last page leaves Canceling, which is finished as Canceled, and the
                    // collected attachments are dropped.
                    if (!TrySetLoadStatus(pDocument, LoadStatus.Loading, LoadStatus.Complete))
                    {
                        TrySetLoadStatus(pDocument, LoadStatus.Canceling, LoadStatus.Canceled);
                        return;
                    }
                    // The collected list replaces any earlier one for the document and raises
                    // OnFileAttachmentsLoaded.
                    UpdateFileAttachments(pDocument, fileAttachments);

                    Redline.Core.OnWidgetLoad(pDocument);
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported and the load ends as Complete, or Canceled when a cancel
                // waits for it.
                PDFUtil.Report.Err(ex);
                // The document is read again from state because the variable in the try block is
                // out of scope here.
                Document failedDocument = state as Document;
                if ((failedDocument != null) && !TrySetLoadStatus(failedDocument, LoadStatus.Loading, LoadStatus.Complete))
                    TrySetLoadStatus(failedDocument, LoadStatus.Canceling, LoadStatus.Canceled);
            }
        }

        /// <summary>
        /// Reloads the file attachment list of the specified document once its annotations have been loaded.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        public void ReloadFileAttachments(Document pDocument)
        {
            // Works only after a completed load. It runs on the calling thread and takes neither
            // the document nor the page locks that the worker uses.
            if ((pDocument != null) && (GetLoadStatus(pDocument) == LoadStatus.Complete))
            {
                List<AnnotationFileAttachment> fileAttachments = new List<AnnotationFileAttachment>();
                Pages pages = pDocument.DocCatalog.Pages;

                for (int pageNumber = 0; pageNumber < pages.Count; pageNumber++)
                {
                    Page page = pages[pageNumber];
                    page.LoadAnnotations(false);

                    foreach (Annotation annotation in page.AnnotationsWithRemote)
                    {
                        if (annotation is AnnotationFileAttachment)
                        {
                            fileAttachments.Add(annotation as AnnotationFileAttachment);
                        }
                    }
                }
                UpdateFileAttachments(pDocument, fileAttachments);
            }
        }

        /// <summary>
        /// Returns false only when a cancel request is still pending after about ten seconds: 100
        /// polls of 100 ms each.
        /// </summary>
        public bool LoadAnnotationsCancel(Document pDocument)
        {
            LoadStatus status = LoadStatus.None;
            int tries = 0;
            // The switch is entered only when the document has a status entry. None is returned
            // when there is no entry, so the None case does nothing.
            if ((status = GetLoadStatus(pDocument)) != LoadStatus.None)
            {
                switch (status)
                {
                    case LoadStatus.None:
                        break;

                    case LoadStatus.Start:
                        // A load whose worker has not begun is cancelled at once.
                        if (TrySetLoadStatus(pDocument, LoadStatus.Start, LoadStatus.Canceled))
                            break;
                        // If the worker moved Start to Loading between the read and the
                        // compare-and-set, the request falls through and is handled as a running
                        // load.
                        goto case LoadStatus.Loading;
                    case LoadStatus.Loading:
                    case LoadStatus.Canceling:
                        {
                            // This only changes Loading. If the status is already Canceling, the
                            // method just waits, and a second caller therefore waits on the same
                            // request.
                            TrySetLoadStatus(pDocument, LoadStatus.Loading, LoadStatus.Canceling);
                            // The wait ends as soon as the worker turns Canceling into Canceled or
                            // Complete, or when the 100 tries are used up.
                            while ((GetLoadStatus(pDocument) == LoadStatus.Canceling) && (tries++ < 100))
                            {
                                Thread.Sleep(100);
                            }
                            if (GetLoadStatus(pDocument) == LoadStatus.Canceling)
                            {
                                return false;
                            }
                        }
                        break;

                    case LoadStatus.Canceled:
                        break;

                    case LoadStatus.Complete:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Removing the entry puts the document back to None, so a later LoadAnnotationsStart
        /// queues a new load.
        /// </summary>
        public void LoadAnnotationsReset(Document pDocument)
        {
            lock (AnnotationLoadStatus)
            {
                AnnotationLoadStatus.Remove(pDocument);
            }
        }

        /// <summary>
        /// A compare-and-set under the dictionary lock. It fails when the document has no entry or
        /// its status differs from pExpected, and leaves the value unchanged in that case.
        /// </summary>
        private bool TrySetLoadStatus(Document pDocument, LoadStatus pExpected, LoadStatus pValue)
        {
            lock (AnnotationLoadStatus)
            {
                LoadStatus status;
                if (!AnnotationLoadStatus.TryGetValue(pDocument, out status) || (status != pExpected))
                    return false;
                AnnotationLoadStatus[pDocument] = pValue;
                return true;
            }
        }

        void Document_OnBeginBatch(Document pDocument)
        {
            mbBatchMode = true;
        }

        /// <summary>
        /// Applies the batch items that the single handlers skipped. OnFileAttachmentsLoaded is
        /// raised at most once and the views are refreshed at most once, however many items there
        /// are.
        /// </summary>
        void Document_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pItems, string pProgressPageLabel, bool pFastRenderIsSet, bool pSuppressMissingAPChanges, bool pIsFromActionEditor)
        {
            
            mbBatchMode = false;
            bool mAnnotationFilesChanged = false;
            bool mUpdateViewWindow = false;

            foreach (BatchAnnotationManager.AnnEventItem item in pItems)
            {
                if (item.Annotation is AnnotationFileAttachment)
                {
                    // Any batch item on a file attachment marks the list as changed, even when its
                    // item type is neither Add nor Delete.
                    List<AnnotationFileAttachment> files = this.GetSetFileAttachments(item.Annotation.Document, true);
                    mAnnotationFilesChanged = true;
                    switch (item.ItemType)
                    {
                        case BatchAnnotationManager.AnnEventEnum.Add:
                            files.Add(item.Annotation as AnnotationFileAttachment);
                            break;
                        case BatchAnnotationManager.AnnEventEnum.Delete:
                            files.Remove(item.Annotation as AnnotationFileAttachment);
                            break;
                    }
                }
                // If a FreeText annotation of type FreeTextFlag is deleted, refresh the document views.
                if (item.ItemType == BatchAnnotationManager.AnnEventEnum.Delete)
                {
                    if (item.Annotation is AnnotationFreeText)
                    {
                        AnnotationFreeText annotation = item.Annotation as AnnotationFreeText;
                        if (annotation != null)
                        {
                            if (annotation.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)
                            {
                                mUpdateViewWindow = true;
                            }
                        }

                    }
                }

            }
            if (mAnnotationFilesChanged)
            {
                this.RaiseOnFileAttachmentsLoaded();
            }
            // Views are refreshed only if a deleted FreeText annotation has the FreeTextFlag type.
            if ((mUpdateViewWindow))
            {
                foreach (DocumentView view in Redline.Core.DocumentViews)
                {
                    view.RefreshPages();
                }
            }
        }

        void Document_OnAnnotationAdd(Annotation pAnnotation)
        {
			if (!mbBatchMode)
			{
				// Annotations of temporary documents neither enter the attachment list nor refresh
				// views.
				if (!pAnnotation.Document.IsTemp)
				{
					if (pAnnotation is AnnotationFileAttachment)
					{
						List<AnnotationFileAttachment> files = this.GetSetFileAttachments(pAnnotation.Document, true);
						files.Add(pAnnotation as AnnotationFileAttachment);

                        this.RaiseOnFileAttachmentsLoaded();
					}
					Document_OnAnnotationAddToView(pAnnotation);
				}
			}
        }

        /// <summary>
        /// A delete is applied whatever the document's IsTemp flag. GetSetFileAttachments may
        /// create an empty list just to remove the item from it.
        /// </summary>
        void Document_OnAnnotationDelete(Annotation pAnnotation)
        {
			if (!mbBatchMode)
			{
				if (pAnnotation is AnnotationFileAttachment)
				{
					List<AnnotationFileAttachment> files = this.GetSetFileAttachments(pAnnotation.Document, true);
					files.Remove(pAnnotation as AnnotationFileAttachment);

                    this.RaiseOnFileAttachmentsLoaded();
				}
			}
        }

        /// <summary>
        /// Raises OnFileAttachmentsLoaded on every non-batch update of a non-temporary document,
        /// whatever the annotation type.
        /// </summary>
        void Document_OnAnnotationUpdate(Annotation pAnnotation)
        {
			if (!mbBatchMode)
			{
				if (!pAnnotation.Document.IsTemp)
				{
					// A hidden annotation loses focus and is no longer active
					if (pAnnotation.HiddenFlag && !(pAnnotation is AnnotationWidget))
					{
						DocumentContext context = Redline.Core.ActiveDocumentContext;
						if ((context != null) && (context.Document == pAnnotation.Document))
						{
                            // Only the active document context is checked. Annotations of other
                            // documents keep their focus and active state.
                            if (context.FocusedAnnotation == pAnnotation)
                            {
                                context.ClearFocusedAnnotation();
                            }
                            else if (context.ActiveAnnotations.Contains(pAnnotation))
                            {
                                // The annotation is in the active set but not focused, so the
                                // active annotation is reset to null.
                                context.ActiveAnnotation = null;
                            }
						}
					}
					Document_OnAnnotationAddToView(pAnnotation);
                    
                    this.RaiseOnFileAttachmentsLoaded();
				}
			}
        }

        /// <summary>
        /// Called from the add and update handlers. Every open document view is repainted when the
        /// annotation is a FreeText annotation of the FreeTextFlag type.
        /// </summary>
        void Document_OnAnnotationAddToView(Annotation pAnnotation)
		{
            // If a FreeText annotation of type FreeTextFlag, then redraw the view window
			if (pAnnotation is AnnotationFreeText && ((pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag))
			{
				foreach (DocumentView view in Redline.Core.DocumentViews)
				{
					view.RefreshPages();
				}
			}
		}

        /// <summary>
        /// Replaces the document's whole list under the lock. The event is raised after the lock is
        /// released.
        /// </summary>
        internal void UpdateFileAttachments(Document pDocument, List<AnnotationFileAttachment> pFileAttachments)
        {
            lock (mFileAttachmentsLock)
            {
                if (mFileAttachments == null)
                {
                    mFileAttachments = new Dictionary<Document, List<AnnotationFileAttachment>>();
                }
                mFileAttachments[pDocument] = pFileAttachments;
            }

            RaiseOnFileAttachmentsLoaded();
        }

        internal void RaiseOnFileAttachmentsLoaded()
        {
            if ((this.OnFileAttachmentsLoaded != null) && (Redline.Core != null) && (Redline.Core.ParentControl != null))
            {
                // BeginInvoke posts the event to the parent control's UI thread and returns at
                // once, so handlers run on the UI thread even when a worker thread calls this.
                // Nothing is raised if there are no subscribers or no parent control.
                Redline.Core.ParentControl.BeginInvoke(this.OnFileAttachmentsLoaded);
            }
        }

        /// <summary>
        /// Gets the file attachments for a document.
        /// </summary>
        /// <param name="pDocument">Document.</param>
        /// <returns>List of AnnotationFileAttachment objects, or null if none were recorded for the document</returns>
        public List<AnnotationFileAttachment> GetFileAttachments(Document pDocument)
        {
            return this.GetSetFileAttachments(pDocument, false);
        }

        /// <summary>
        /// Returns the stored list itself, so callers who Add or Remove change the recorded
        /// attachments directly. With pbWrite set, a missing entry is created as an empty list.
        /// </summary>
        private List<AnnotationFileAttachment> GetSetFileAttachments(Document pDocument, bool pbWrite)
        {
            List<AnnotationFileAttachment> files;
            lock (mFileAttachmentsLock)
            {
                if ((mFileAttachments != null) && (mFileAttachments.TryGetValue(pDocument, out files)))
                {
                    return files;
                }
                else
                {
                    if (pbWrite)
                    {
                        if (mFileAttachments == null)
                        {
                            mFileAttachments = new Dictionary<Document, List<AnnotationFileAttachment>>();
                        }
                        files = new List<AnnotationFileAttachment>();
                        mFileAttachments[pDocument] = files;
                        return files;
                    }
                    else
                    {
                        // A read for a document with no entry returns null, not an empty list.
                        return null;
                    }
                }
            }
        }

        #endregion Constructors
		
        /// <summary>
        /// Stored per document in AnnotationLoadStatus. None is never stored; it stands for a
        /// document with no entry.
        /// </summary>
        public enum LoadStatus
        {
            None,
            /// <summary>
            /// Set by LoadAnnotationsStart when the worker is queued; a cancel at this point goes
            /// straight to Canceled.
            /// </summary>
            Start,
            /// <summary>
            /// Set by the worker as it begins the page loop.
            /// </summary>
            Loading,
            /// <summary>
            /// A cancel request on a running worker; the worker answers it by setting Canceled.
            /// </summary>
            Canceling,
            Canceled,
            /// <summary>
            /// Set by the worker once the last page has loaded, or after an exception while the
            /// status was still Loading.
            /// </summary>
            Complete
        }
    }
}
