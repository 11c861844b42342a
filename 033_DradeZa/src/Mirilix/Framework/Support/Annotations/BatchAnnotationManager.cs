/*
 * Collects annotation change events per document while a batch transaction is open and hands the
 * collected list to subscribers when the batch ends or is cancelled. Begin creates a per-document
 * entry that starts the document transaction and can suspend redraw. Nested Begin calls only raise
 * a nesting count. Annotation add, update, parent-update and delete events from the shared
 * document collection are appended to the matching entry's list. The End or Cancel call that
 * brings the count to zero removes the entry, raises OnEndBatch, finishes or rolls back the
 * transaction and resumes redraw. Begin, End and Cancel marshal onto the UI thread of
 * Redline.Core.ParentControl before touching the dictionary.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Support.Annotations
{
    public class BatchAnnotationManager
    {
        /// <summary>
        /// Raised only when the first Begin for a document creates its entry; nested Begin calls
        /// for the same document do not raise it again.
        /// </summary>
        public event BatchHander OnBeginBatch;
        /// <summary>
        /// Raised by both End and Cancel with the collected event list; the pCancelled argument is
        /// false from End and true from Cancel.
        /// </summary>
        public event AnnotationListHandler OnEndBatch;
        /// <summary>
        /// Holds one entry per document with an open batch. The presence of a key is what AnyQueing
        /// and GetQueing report, and the key is removed only when the outermost End or Cancel
        /// unwinds the nesting.
        /// </summary>
        private Dictionary<Document, BatchAnnotationDoc> mDocHandleDict;

        public BatchAnnotationManager()
        {
            mDocHandleDict = new Dictionary<Document, BatchAnnotationDoc>();

            // Annotation events from every document arrive in these handlers; each one records the
            // change only if that document currently has an open batch.
            Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(OnAddAnnot);
            Redline.Core.Documents.OnAnnotationUpdate += new HandlerAnnotation(OnUpdateAnnot);
            Redline.Core.Documents.OnAnnotationParentUpdate += new HandlerAnnotation(OnUpdateParentAnnot);
            Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(OnDeleteAnnot);
            Redline.Core.Documents.OnBatchAnnotationBegin += new HandlerDocumentStringBool(OnRemoteBatchAnnotationBegin);
            Redline.Core.Documents.OnBatchAnntoationEnd += new HandlerDocument(OnRemoteBatchAnnotationEnd);
        }

        /// <summary>
        /// Opens a batch for a transaction started elsewhere, with no page position, not silent, an
        /// annotation rebuild and redraw suspended. The aUndoable value is passed in the last,
        /// pRemoteLoading position.
        /// </summary>
        private void OnRemoteBatchAnnotationBegin(Document aDoc, string aTransactionText, bool aUndoable)
        {
            Begin(aDoc, aTransactionText, false, BatchRebuildType.AnnotationRebuild, 
              null, true, aUndoable);
        }

        private void OnRemoteBatchAnnotationEnd(Document aDoc)
        {
            // Goes through the normal End, so the nesting rules apply to remotely started batches
            // too.
            End(aDoc);
        }

        /// <summary>
        /// A null annotation is ignored. So is an annotation whose document has no open batch: it
        /// is dropped, not queued for later. Repeated events for the same annotation are kept as
        /// separate entries in the order they arrive.
        /// </summary>
        private void OnAddAnnot(Annotation aAnnotation)
        {
            if (aAnnotation == null)
                return;
            if (mDocHandleDict.TryGetValue(aAnnotation.Document, out BatchAnnotationDoc batchDocHandle))
            {
                batchDocHandle.AddAnnotationItem(aAnnotation, AnnEventEnum.Add);
            }
        }

        private void OnUpdateAnnot(Annotation aAnnotation)
        {
            if (aAnnotation == null)
                return;
            if (mDocHandleDict.TryGetValue(aAnnotation.Document, out BatchAnnotationDoc batchDocHandle))
            {
                batchDocHandle.AddAnnotationItem(aAnnotation, AnnEventEnum.Update);
            }
        }

        private void OnUpdateParentAnnot(Annotation aAnnotation)
        {
            if (aAnnotation == null)
                return;
            if (mDocHandleDict.TryGetValue(aAnnotation.Document, out BatchAnnotationDoc batchDocHandle))
            {
                batchDocHandle.AddAnnotationItem(aAnnotation, AnnEventEnum.UpdateParent);
            }
        }

        private void OnDeleteAnnot(Annotation aAnnotation)
        {
            if (aAnnotation == null)
                return;
            if (mDocHandleDict.TryGetValue(aAnnotation.Document, out BatchAnnotationDoc batchDocHandle))
            {
                batchDocHandle.AddAnnotationItem(aAnnotation, AnnEventEnum.Delete);
            }
        }

        /// <summary>
        /// True while at least one document has an open batch.
        /// </summary>
        public bool AnyQueing
        {
            get { return mDocHandleDict.Count > 0; }
        }

        public bool GetQueing(Document pDoc)
        {
            return mDocHandleDict.ContainsKey(pDoc);
        }

        /// <summary>
        /// The shorter overloads fill in defaults: not silent, annotation rebuild, redraw
        /// suspended, not remote loading.
        /// </summary>
        public void Begin(Document pDoc, string pTransaction, DocumentContext.PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, false, BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
        }

        public void Begin(Document pDoc, string pTransaction, bool pSilent, DocumentContext.PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, pSilent, BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
        }

        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, true, false);
        }

        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh)
        {
            Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, false);
        }

        /// <summary>
        /// Lets Begin re-invoke itself on the UI thread with all seven arguments.
        /// </summary>
        private delegate void BatchAnnotManBegin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading);

        /// <summary>
        /// Control.Invoke is synchronous, so a caller on a worker thread gets control back only
        /// after the UI-thread call has created or nested the batch.
        /// </summary>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
        {
            Control parentControl = Redline.Core.ParentControl;
            if (parentControl.InvokeRequired)
            {
                parentControl.Invoke(new BatchAnnotManBegin(Begin), pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, pRemoteLoading);
                return;
            }

            // A null document is ignored. For a new document, the BatchAnnotationDoc constructor
            // starts the document transaction before OnBeginBatch is raised and before redraw is
            // suspended.
            if (pDoc != null)
            {
                // look for the document in the dictionary
                if (mDocHandleDict.TryGetValue(pDoc, out BatchAnnotationDoc batchDocHandle))
                {
                    // For a nested call, only the count grows. The transaction text, flags and
                    // page position given here are ignored, and there is no second transaction
                    // start or redraw suspension.
                    batchDocHandle.NestAdd();
                }
                else
                {
                    // doc is not in queing build new
                    mDocHandleDict[pDoc] = new BatchAnnotationDoc(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, pRemoteLoading);
                    // Raise the begin eventing
                    if (OnBeginBatch != null)
                        OnBeginBatch(pDoc);
                    // lock the redraw while the batch is running
                    if (pSuspendRefresh)
                        Redline.Core.DoSuspendRefresh();
                }
            }
        }

        /// <summary>
        /// Without text or image, the transaction text falls back to the document's TransactionText
        /// and the argument-less TransactionEnd is used.
        /// </summary>
        public void End(Document pDoc)
        {
            End(pDoc, null, null);   
        }

        private delegate void BatchAnnotManEnd(Document pDoc, string pText, Image pImage);

        /// <summary>
        /// Works only when the document has an entry. Each call decrements the count, and only the
        /// call that reaches zero completes the batch. For example, Begin, Begin, End leaves the
        /// count at 1 and does nothing; the next End reaches 0 and completes the batch.
        /// </summary>
        public void End(Document pDoc, string pText, Image pImage)
        {
            Control parentControl = Redline.Core.ParentControl;
            if (parentControl.InvokeRequired)
            {
                parentControl.Invoke(new BatchAnnotManEnd(End), pDoc, pText, pImage);
                return;
            }

            if (pDoc != null && mDocHandleDict.TryGetValue(pDoc, out BatchAnnotationDoc batchDocHandle) && batchDocHandle.NestSubtract())
            {
                try
                {
                    string transactionText = pText;
                    // Null or empty text both fall back to the document's current TransactionText.
                    if (string.IsNullOrEmpty(transactionText))
                        transactionText = pDoc.TransactionText;

                    // remove doc from Queing
                    mDocHandleDict.Remove(pDoc);
                    // The entry is removed before OnEndBatch fires. Handlers therefore see
                    // GetQueing as false for this document, and annotation events they cause are
                    // not added to the list being delivered.
                    if (OnEndBatch != null)
                        OnEndBatch(batchDocHandle.AnnotEventList, transactionText, batchDocHandle.Silent, false /*pCancelled*/, batchDocHandle.RemoteLoading);
                }
                finally
                {
                    // invalidate all of the transaction helpers for the document
                    if (pDoc != null)
                    {
                        // The text-and-image overload of TransactionEnd is used only when both are
                        // supplied; with only one of them, the plain TransactionEnd runs. Being in
                        // finally, the transaction end and the redraw resume still happen if an
                        // OnEndBatch handler throws.
                        if (pText != null && pImage != null)
                        {
                            pDoc.TransactionEnd(pText, pImage);
                        }
                        else
                        {
                            pDoc.TransactionEnd();
                        }
                    }
                    // now we can unlock redraw calc again
                    if (batchDocHandle.SuspendRefresh)
                        Redline.Core.DoResumeRefresh();
                }
            }
        }

        public void Cancel(Document pDoc)
        {
            // Cancel without replacement text or image; the text reported to OnEndBatch falls back
            // to the document's TransactionText.
            Cancel(pDoc, null, null);
        }

        /// <summary>
        /// Signature of OnBeginBatch, which receives the document whose first Begin opened the
        /// batch.
        /// </summary>
        public delegate void BatchHander(Document pDoc);
        /// <summary>
        /// Signature of OnEndBatch: collected events, transaction text, silent flag, cancelled flag
        /// and remote-loading flag.
        /// </summary>
        public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);

        /// <summary>
        /// Cancel and End share one nesting count, so whichever call brings it to zero decides the
        /// outcome. For example, Begin, Begin, Cancel, End ends the transaction normally, with
        /// pCancelled false.
        /// </summary>
        public void Cancel(Document pDoc, string pText, Image pImage)
        {
            Control parentControl = Redline.Core.ParentControl;
            if (parentControl.InvokeRequired)
            {
                // Reuses the End delegate because Cancel has the same parameter list.
                parentControl.Invoke(new BatchAnnotManEnd(Cancel), pDoc, pText, pImage);
                return;
            }

            if (pDoc != null && mDocHandleDict.TryGetValue(pDoc, out BatchAnnotationDoc batchDocHandle) && batchDocHandle.NestSubtract())
            {
                try
                {
                    string transactionText = pText;
                    if (string.IsNullOrEmpty(transactionText))
                        transactionText = pDoc.TransactionText;

                    // remove doc from Queing
                    mDocHandleDict.Remove(pDoc);
                    if (OnEndBatch != null)
                        OnEndBatch(batchDocHandle.AnnotEventList, transactionText, batchDocHandle.Silent, true /*pCancelled*/, batchDocHandle.RemoteLoading);
                }
                finally
                {
                    // The rebuild kind used below is the one returned by TransactionCancelInvoke,
                    // which is given the parent control and a page-refresh flag.
                    DocTransRebuildEnum transactionHelper = DocTransRebuildEnum.doc;
                    if (pDoc != null)
                    {
                        transactionHelper = pDoc.TransactionCancelInvoke(Redline.Core.ParentControl, true /*pRefreshPage*/);
                    }

                    // now we can unlock redraw calc again
                    if (batchDocHandle.SuspendRefresh)
                        Redline.Core.DoResumeRefresh();

                    // Unlike End, the cancel path follows the rollback with a forced rebuild of
                    // the kind the cancel reported, after redraw has been resumed.
                    RebuildDocument(transactionHelper, pDoc, true /*force*/, string.Empty /*no register text*/);
                }
            }
        }

        /// <summary>
        /// Forwards to Redline.Core.RebuildDocument, with the document moved to the first argument.
        /// </summary>
        private void RebuildDocument(DocTransRebuildEnum aDocTransRebuildEnum, Document aDocument, bool aForce, string aRegisterText)
        {
            Redline.Core.RebuildDocument(aDocument, aDocTransRebuildEnum, aForce, aRegisterText);
        }

        /// <summary>
        /// Chooses which DocTransRebuildEnum value the batch passes to TransactionStart.
        /// </summary>
        public enum BatchRebuildType
        {
            AnnotationRebuild = 0,  // If the redraw includes annotations this is what to use to rebuild it
            DocumentRebuild   = 1,  // Use the document rebuild if you actually changed the document in some way
        }

        /// <summary>
        /// State of one open batch: nesting count, the flags from the first Begin, and the ordered
        /// list of collected annotation events.
        /// </summary>
        private class BatchAnnotationDoc
        {
            /// <summary>
            /// Number of Begin calls not yet matched by End or Cancel. It starts at 1 for the Begin
            /// that created the entry.
            /// </summary>
            private int mNest;
            private Document mDoc;
            private bool mSilent;
            private List<AnnEventItem> mAnnotList;
            private bool mSuspendRefresh;
            private bool mRemoteLoading;

            /// <summary>
            /// Constructing an entry has a side effect: it immediately starts the document
            /// transaction.
            /// </summary>
            public BatchAnnotationDoc(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, DocumentContext.PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
            {
                mNest = 1;
                mDoc = pDoc;
                mSilent = pSilent;
                mAnnotList = new List<AnnEventItem>();
                mSuspendRefresh = pSuspendRefresh;
                RemoteLoading = pRemoteLoading;

                // DocumentRebuild starts a doc transaction. Any other value, including
                // AnnotationRebuild, starts an annot transaction.
                switch (pRebuildType)
                {
                    case BatchRebuildType.DocumentRebuild:
                        mDoc.TransactionStart(pTransaction, DocTransRebuildEnum.doc, pPagePos);
                        break;
                    default:
                        mDoc.TransactionStart(pTransaction, DocTransRebuildEnum.annot, pPagePos);
                        break;
                }
            }

            public Document Document
            {
                get { return mDoc; }
            }

            public bool Silent
            {
                get { return mSilent; }
            }

            /// <summary>
            /// Returns the live list, and OnEndBatch receives this same list object.
            /// </summary>
            public List<AnnEventItem> AnnotEventList
            {
                get { return mAnnotList; }
            }

            public bool SuspendRefresh
            {
                get { return mSuspendRefresh; }
            }

            public bool RemoteLoading
            {
                get { return mRemoteLoading; }
                private set { mRemoteLoading = value; }
            }

            public void NestAdd()
            {
                mNest++;
            }

            /// <summary>
            /// Returns true once the count reaches zero or below, which tells End or Cancel to
            /// complete the batch.
            /// </summary>
            public bool NestSubtract()
            {
                mNest--;
                return mNest <= 0;
            }

            /// <summary>
            /// Appends in arrival order; nothing is merged or deduplicated.
            /// </summary>
            internal void AddAnnotationItem(Annotation aAnnotation, AnnEventEnum aType)
            {
                mAnnotList.Add(new AnnEventItem(aAnnotation, aType));
            }
        }

        /// <summary>
        /// Which document event produced an AnnEventItem.
        /// </summary>
        public enum AnnEventEnum
        {
            Add,
            Update,
            UpdateParent,
            Delete,
        }

        /// <summary>
        /// Pairs an annotation with the kind of event that touched it. Both values are set once at
        /// construction and are only readable afterwards.
        /// </summary>
        public class AnnEventItem
        {
            private AnnEventEnum mType;
            private Annotation mAnnotation;

            internal AnnEventItem(Annotation pAnnotation, AnnEventEnum pType)
            {
                mType = pType;
                mAnnotation = pAnnotation;
            }

            public Annotation Annotation
            {
                get { return mAnnotation; }
            }

            public AnnEventEnum ItemType
            {
                get { return mType; }
            }
        }

    }
}
