using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;

namespace Mirilix.Core.Application.Annotations
{
    //Revu annotation batch manager common functionality members that are not based on the IDocumentDataManager pattern
    //Create a new root class if ever needed
    public class BatchAnnotationManagerBase : IBatchAnnotationManager, IBatchDataManager
    {

        #region batch events

        public delegate void BatchHander(Document pDoc);

        public event BatchHander OnBeginBatch;

        public event AnnotationListHandler OnBeforeEndBatch;

        // Item cleanup output
        public event AnnotationListHandler OnEndBatch;
        
        #endregion

        #region queue handling

        /// <summary>
        /// Raises the final notification for a batch, both on End and on Cancel (where pCancelled
        /// is true). After that it clears per-annotation temp data.
        /// </summary>
        protected void DoEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            if (OnEndBatch != null)
            {
                OnEndBatch(pAnnots, pText, pSilent, pCancelled, pRemoteLoading);
            }
                            
            // Loop over the annots and clean-up our personal temp data. 
            foreach (var item in pAnnots)
            {
                // Temp data is cleaned up only after every OnEndBatch handler has returned, so
                // handlers can still read it. The null-conditional skips items that have no
                // annotation.
                item.Annotation?.CleanUpTempData();
            }
        }

        /// <summary>
        /// Runs while the batch is still registered, so annotation changes made by handlers here
        /// are still collected into pAnnots.
        /// </summary>
        protected void DoBeforeEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            //if adding some event to each annot, send it here as well to the listeners before clean up
            if (OnBeforeEndBatch != null)
            {
                OnBeforeEndBatch(pAnnots, pText, pSilent, pCancelled, pRemoteLoading);
            }
        }

        //Store active batch info in document to dictionary
        protected Dictionary<Document, BatchAnnotationDoc> m_oBatchAnnotDict = new Dictionary<Document, BatchAnnotationDoc>();

        /// <summary>
        /// Per-document state of an open batch. Only the outermost Begin creates it, which also
        /// starts the document transaction. Nested Begins only raise the depth, so their
        /// transaction text, silent flag, rebuild type and refresh flag are ignored.
        /// </summary>
        protected class BatchAnnotationDoc
        {
            #region constructor
            public BatchAnnotationDoc(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
            {
                m_iNestedDepth = 1;
                m_oDoc = pDoc;
                m_bSilent = pSilent;
                m_oAnnotEventList = new List<AnnEventItem>();
                m_bSuspendRefresh = pSuspendRefresh;
                RemoteLoading = pRemoteLoading;

                // DocumentRebuild starts a document-level transaction. Any other value, including
                // AnnotationRebuild, starts an annotation-level one.
                switch (pRebuildType)
                {
                    case BatchRebuildType.DocumentRebuild:
                        m_oDoc.TransactionStart(pTransaction, DocTransRebuildEnum.doc, pPagePos);
                        break;
                    case BatchRebuildType.RebuildBoth:
                        m_oDoc.TransactionStart(pTransaction, DocTransRebuildEnum.doc | DocTransRebuildEnum.annot, pPagePos);
                        break;
                    default:
                        m_oDoc.TransactionStart(pTransaction, DocTransRebuildEnum.annot, pPagePos);
                        break;
                }
            }
            #endregion
            #region public property
            public Document Document { get { return m_oDoc; } }
            public bool Silent { get { return m_bSilent; } }
            public List<AnnEventItem> AnnotEventList { get { return m_oAnnotEventList; } }
            public bool SuspendRefresh { get { return m_bSuspendRefresh; } }

            /// <summary>
            /// Indicates the annot has been remotely loaded
            /// </summary>
            public bool RemoteLoading { get; private set; }
            #endregion

            /// <summary>
            /// Indents the nested level
            /// </summary>
            public void NestAdd()
            {
                m_iNestedDepth++;
            }

            /// <summary>
            /// Decrements the nested level
            /// </summary>
            /// <returns>Indicates the nest reaches to the bottom</returns>
            public bool NestSubtract()
            {
                m_iNestedDepth--;
                // Uses <= so that calls beyond the matching End still report the bottom. In
                // practice the entry has already been removed by then.
                return (m_iNestedDepth <= 0);
            }

            /// <summary>
            /// Reports whether the next NestSubtract would end the batch, without changing the
            /// depth.
            /// </summary>
            public bool PeekNestSubtract()
            {
                return (m_iNestedDepth - 1 <= 0);
            }
            
            #region internal methods

            internal void Add(Annotation pAnnotation, AnnEventEnum annEventEnum)
            {
                //if this is the second time an update item is added. Return;
                if (annEventEnum == AnnEventEnum.Update && m_oAnnotEventList.Exists(x => x.ItemType == AnnEventEnum.Update && x.Annotation == pAnnotation))
                {
                    return;
                }

                m_oAnnotEventList.Add(new AnnEventItem(pAnnotation, annEventEnum));
            }

            internal bool IsInBatch(AnnotationMarkup pMarkup, AnnEventEnum pAnnEventType)
            {
                return m_oAnnotEventList.Exists(x => x.ItemType == pAnnEventType && x.Annotation == pMarkup);
            }
            #endregion

            #region private member variables
            private int m_iNestedDepth;
            private Document m_oDoc;
            private bool m_bSilent;
            private List<AnnEventItem> m_oAnnotEventList;
            private bool m_bSuspendRefresh;
            #endregion
        }

        private readonly IDocumentsCollection _documentsCollection;
        public BatchAnnotationManagerBase(Documents documents, IDocumentsCollection documentsCollection)
        {
            _documentsCollection = documentsCollection;

            // These handlers queue events only while the annotation's document has an open batch.
            // Outside a batch they do nothing, and a null annotation is ignored.
            documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
            documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            documents.OnAnnotationParentUpdate += Documents_OnAnnotationParentUpdate;
            documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
            documents.OnBatchAnnotationBegin += Documents_OnBatchAnnotationBegin;
            documents.OnBatchAnnotationEnd += Documents_OnBatchAnnotationEnd;
        }

        private void Documents_OnBatchAnnotationBegin(Document pDocument, string pTransaction, bool pRemoteLoading)
        {
            // External batch starts always use an annotation rebuild, are never silent and always
            // suspend refresh.
            this.Begin(pDocument, pTransaction, false, BatchRebuildType.AnnotationRebuild, null, true, pRemoteLoading);
        }

        private void Documents_OnBatchAnnotationEnd(Document pDocument)
        {
            this.End(pDocument);
        }



        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            BatchAnnotationDoc nBatchDoc;

            if (pAnnotation != null && m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out nBatchDoc))
            {
                nBatchDoc.Add(pAnnotation, AnnEventEnum.Add);
            }
        }

        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            BatchAnnotationDoc nBatchDoc;

            if (pAnnotation != null && m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out nBatchDoc))
            {
                nBatchDoc.Add(pAnnotation, AnnEventEnum.Update);
            }
        }

        private void Documents_OnAnnotationParentUpdate(Annotation pAnnotation)
        {
            BatchAnnotationDoc nBatchDoc;

            if (pAnnotation != null && m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out nBatchDoc))
            {
                nBatchDoc.Add(pAnnotation, AnnEventEnum.UpdateParent);
            }
        }

        private void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            BatchAnnotationDoc nBatchDoc;

            if (pAnnotation != null && m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out nBatchDoc))
            {
                nBatchDoc.Add(pAnnotation, AnnEventEnum.Delete);
            }
        }
        #endregion

        #region public member methods
        /// <summary>
        /// Gets indicator of the some of documents are in batch process
        /// </summary>
        public bool AnyQueing { get { return (m_oBatchAnnotDict.Count > 0); } }

        /// <summary>
        /// Gets indicator of a document is in batch process
        /// </summary>
        public bool GetQueing(Document pDoc)
        {
            return m_oBatchAnnotDict.ContainsKey(pDoc);
        }

        /// <summary>
        /// Begins batch annotation and stores annotation changed event until batch annotation ends
        /// </summary>
        /// <param name="pDoc">Target document</param>
        /// <param name="pTransaction">Transaction name</param>
        public void Begin(Document pDoc, string pTransaction)
        {
            Begin(pDoc, pTransaction, null);
        }

        /// <summary>
        /// Begins batch annotation and stores annotation changed event until batch annotation ends
        /// </summary>
        /// <param name="pDoc">Target document</param>
        /// <param name="pTransaction">Transaction name</param>
        /// <param name="pPagePos">Stored page position at the end of batch process</param>
        public void Begin(Document pDoc, string pTransaction, PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, false, BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
        }

        /// <summary>
        /// Begins batch annotation and stores annotation changed event until batch annotation ends
        /// </summary>
        /// <param name="pDoc">Target document</param>
        /// <param name="pTransaction">Transaction name</param>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, pSilent, BatchRebuildType.AnnotationRebuild, pPagePos, true, false);
        }

        /// <summary>
        /// Batch rebuild type
        /// </summary>
        public enum BatchRebuildType
        {
            /// <summary>
            /// Non document rebuild type(without undo)
            /// </summary>
            AnnotationRebuild,

            /// <summary>
            /// With document rebuild type(with undo)
            /// </summary>
            DocumentRebuild,

            /// <summary>
            /// Markups rebuilt when the batch ends
            /// </summary>
            Always,

            /// <summary>
            /// Both the document and the annotation rebuild
            /// </summary>
            RebuildBoth
        }

        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, true, false);
        }

        /// <summary>
        /// Begins batch annotation and stores annotation changed event until batch annotation ends
        /// </summary>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos, bool pSuspendRefresh)
        {
           this.Begin(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, false);
        }

        
        /// <summary>
        /// Begins batch annotation and stores annotation changed event until batch annotation ends
        /// </summary>
        /// <param name="pDoc">Target document</param>
        /// <param name="pTransaction">Transaction name</param>
        /// <param name="pSilent">Returns whether events should made silent </param>
        /// <param name="pRebuildType">Returns type of rebuild once batched events are complete</param>
        /// <param name="pPagePos">Stored page position at the end of batch process</param>
        /// <param name="pSuspendRefresh">Returns whether update should be suspended until batch complete</param>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos, bool pSuspendRefresh, bool pRemoteLoading)
        {
            // A null document is ignored here, as it is by End and Cancel.
            if (pDoc != null)
            {
                BatchAnnotationDoc nBatchDoc;

                if (m_oBatchAnnotDict.TryGetValue(pDoc, out nBatchDoc))
                {
                    nBatchDoc.NestAdd();
                }
                else
                {
                    // Only the first Begin for a document raises OnBeginBatch and suspends
                    // refresh. Each of these is balanced once, by the outermost End or Cancel.
                    m_oBatchAnnotDict[pDoc] = new BatchAnnotationDoc(pDoc, pTransaction, pSilent, pRebuildType, pPagePos, pSuspendRefresh, pRemoteLoading);

                    if (OnBeginBatch != null)
                    {
                        OnBeginBatch(pDoc);
                    }

                    if (pSuspendRefresh)
                    {
                        SuspendRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Ends batch annotation and send all stored events as one transacted batch event
        /// </summary>
        /// <param name="pDoc"></param>
        public virtual void End(Document pDoc)
        {
            End(pDoc, (string)null);
        }

        /// <summary>
        /// Ends batch annotation and send all stored events as one transacted batch event
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pText"></param>
        public void End(Document pDoc, string pText)
        {
            BatchAnnotationDoc nBatchDoc;

            // End on a document with no open batch does nothing.
            if (pDoc != null && m_oBatchAnnotDict.TryGetValue(pDoc, out nBatchDoc))
            {
                //call before calling the end batch to allow developers to add an event 
                //before the batch ends
                if (nBatchDoc.PeekNestSubtract())
                {
                    DoBeforeEndBatch(nBatchDoc.AnnotEventList, pText, nBatchDoc.Silent, false, nBatchDoc.RemoteLoading);
                }

                // Only the call that takes the depth from 1 to 0 finishes the batch. Inner Ends
                // just decrement, so with Begin, Begin, End, End only the second End raises events
                // and closes the transaction.
                if (nBatchDoc.NestSubtract())
                {
                    try
                    {
                        string nLocText = pText;

                        // An empty or null pText falls back to the document's own transaction
                        // text.
                        if (String.IsNullOrEmpty(nLocText))
                        {
                            nLocText = pDoc.TransactionText;
                        }

                        //remove here because handlers will then be autoanno again
                        m_oBatchAnnotDict.Remove(pDoc);

                        DoEndBatch(nBatchDoc.AnnotEventList, nLocText, nBatchDoc.Silent, false, nBatchDoc.RemoteLoading);
                    }
                    finally
                    {
                        // The finally block runs even if an OnEndBatch handler throws, so the
                        // document transaction is always closed and a suspended refresh is always
                        // resumed once the outermost End is reached.
                        if (pDoc != null) { pDoc.TransactionEnd(); }

                        if (nBatchDoc.SuspendRefresh)
                        {
                            ResumeRefresh();
                        }

                        // BatchEnded is raised last, after TransactionEnd and ResumeRefresh, so
                        // its subscribers see the committed, refreshed document.
                        DoBatchEnded(pDoc);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels batch annotation and also all stored events are going to canceled
        /// </summary>
        /// <param name="pDoc"></param>
        public virtual void Cancel(Document pDoc)
        {
            Cancel(pDoc, (string)null);
        }

        /// <summary>
        /// Cancels batch annotation and also all stored events are going to canceled
        /// </summary>
        /// <param name="pDoc"></param>
        private void Cancel(Document pDoc, string pText)
        {
            BatchAnnotationDoc nBatchDoc;

            // Cancel with no open batch does nothing. Inner Cancels only decrement the depth, so
            // nothing rolls back until the outermost one; until then the batch keeps collecting
            // events.
            if (pDoc != null && m_oBatchAnnotDict.TryGetValue(pDoc, out nBatchDoc))
            {
                //call before calling the end batch to allow developers to add an event 
                //before the batch ends
                if (nBatchDoc.PeekNestSubtract())
                {
                    DoBeforeEndBatch(nBatchDoc.AnnotEventList, pText, nBatchDoc.Silent, true, nBatchDoc.RemoteLoading);
                }

                //Nested more than one and there is a begin batch mostly called within DocumentServices
                //this could happen when annotation becomes stale and rebuild document while editing annotation
                if (nBatchDoc.NestSubtract())
                {
                    DocTransRebuildEnum nRebuildType = DocTransRebuildEnum.doc;

                    try
                    {
                        string nLocText = pText;

                        if (String.IsNullOrEmpty(nLocText))
                        {
                            nLocText = pDoc.TransactionText;
                        }

                        // Falls back a second time, to the localised edit string, when neither the
                        // caller nor the document gives transaction text. This gives the cancel
                        // notification a label. End has no such fallback and may pass null or
                        // empty.
                        if (String.IsNullOrEmpty(nLocText))
                        {
                            nLocText = CoreLoc.Translated.StrEdit;
                        }

                        //remove here because handlers will then be autoanno again
                        m_oBatchAnnotDict.Remove(pDoc);

                        //Call end document batch no matter if end or cancel batch event are used
                        DoEndBatch(nBatchDoc.AnnotEventList, nLocText, nBatchDoc.Silent, true, nBatchDoc.RemoteLoading);
                    }
                    finally
                    {
                        // The rebuild type comes from TransactionCancel. If pDoc is null, or
                        // DoEndBatch throws before the finally runs, the default of Document is
                        // used, which is the widest rebuild.
                        nRebuildType = (pDoc != null) ? pDoc.TransactionCancel(true) : DocTransRebuildEnum.doc;

                        if (nBatchDoc.SuspendRefresh)
                        {
                            ResumeRefresh();
                        }

                        // The rebuild runs after ResumeRefresh, so the rolled-back state is drawn
                        // with refresh active. It is passed as an undo, with the generic edit
                        // text.
                        RebuildDocument(nRebuildType, pDoc, true, CoreLoc.Translated.StrEdit);
                    }
                }
            }
        }
        #endregion

        #region protected member methods
        protected virtual void RebuildDocument(DocTransRebuildEnum pDocTransRebuildEnum, Document pDoc, bool pIsUndo, string pText)
        {
        }

        protected virtual void ResumeRefresh()
        {
        }

        protected virtual void SuspendRefresh()
        {
        }
        #endregion

        public void Begin(IDocumentModel pDoc, string pTransactionText)
        {
            Document nDoc = GetDocumentFromModel(pDoc);
            if (nDoc != null)
            {
                Begin(nDoc, pTransactionText);
            }
        }

        public void End(IDocumentModel pDoc)
        {
            Document nDoc = GetDocumentFromModel(pDoc);
            if (nDoc != null)
            {
                End(nDoc);
            }
        }

        public void Cancel(IDocumentModel pDoc)
        {
            Document nDoc = GetDocumentFromModel(pDoc);
            if (nDoc != null)
            {
                Cancel(nDoc);
            }
        }

        public bool IsInBatch(IDocumentModel pDoc)
        {
            Document nDoc = GetDocumentFromModel(pDoc);
            // Only PDFDocumentModel instances can map to a document. Any other model reports
            // false, and Begin, End and Cancel with such a model do nothing.
            return nDoc != null && m_oBatchAnnotDict.ContainsKey(nDoc);
        }

        public bool IsInBatch(AnnotationMarkup pMarkup, AnnEventEnum pAnnEventType)
        {
            BatchAnnotationDoc nBatchDoc;
            // Matches on both event type and annotation, so an annotation queued as Add is not
            // reported for Update.
            return pMarkup != null ? m_oBatchAnnotDict.TryGetValue(pMarkup.Document, out nBatchDoc) && nBatchDoc.IsInBatch(pMarkup, pAnnEventType) : false;
        }

        /// <summary>
        /// The base version only ends the batch. Overrides may add the forced refresh.
        /// </summary>
        public virtual void EndAndForceCanvasRefresh(IDocumentModel pDoc)
        {
            End(pDoc);
        }

        private Document GetDocumentFromModel(IDocumentModel pDoc)
        {
            return (pDoc as PDFDocumentModel)?.GetInternalDocument();
        }

        #region Events

        protected void DoBatchEnded(Document pDoc)
        {
            // pDoc must not be null here, since its Key is read.
            BatchEnded?.Invoke(this, new BatchEndedEventArgs(_documentsCollection.FindKey(pDoc.Key)));
        }

        public event EventHandler<BatchEndedEventArgs> BatchEnded;

        #endregion
    }
}
