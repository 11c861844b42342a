using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa;
using System.Windows.Forms;
using Mirilix.Utilities.Extensions;

namespace Mirilix.Redline.Support.Annotations
{
    //The batch annotation manager allows for an group of annotations changes to be treated as on interaction, for instance an undo operation.
    //The batch manager is used by various viewer and editor operations to treat a group of annotation changes to be treated as one operation
    class BatchAnnotationManager
    {
        //MEMBER CLASSES/////////////////////////////////////////
        public enum AnnEventEnum { Add, Update, UpdateParent, Delete }
        /// <summary>
        /// A single recorded annotation change. Events are kept in arrival order, and duplicates
        /// are kept as separate entries.
        /// </summary>
        public class AnnEventItem
        {
            private AnnEventEnum myType;
            private Annotation myAnn;

            internal AnnEventItem(Annotation pAnnotation, AnnEventEnum pType)
            {
                myType = pType;
                myAnn = pAnnotation;
            }

            public Annotation Annotation
            {
                get { return myAnn; }
            }
            public AnnEventEnum ItemType
            {
                get { return myType; }
            }
        }
        //member class for storing a batch marker with a nest count
        private class BatchAnnotationDoc
        {
            private int myNest;
            private Document myBatchedDocument;
            private bool mySilent;
            private List<AnnEventItem> myAnnEventList;

            public BatchAnnotationDoc(Redline pRedline, Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos)
            {
                // The creating Begin counts as the first level. Each nested Begin adds one, and
                // each End or Cancel removes one.
                myNest = 1;
                myBatchedDocument = pDoc;
                mySilent = pSilent;
                myAnnEventList = new List<AnnEventItem>();
                // Exactly one document transaction is started, at the outermost Begin. Nested
                // Begins never start another one.
                switch (pRebuildType)
                {
                    case BatchRebuildType.AnnotationRebuild:
                        myBatchedDocument.TransactionStart(pTransaction, DocTransRebuildEnum.Annotation, pPagePos);
                        break;
                    case BatchRebuildType.DocumentRebuild:
                        myBatchedDocument.TransactionStart(pTransaction, DocTransRebuildEnum.Document, pPagePos);
                        break;
                }
            }
            public Document Document
            {
                get
                {
                    return myBatchedDocument;
                }
            }
            public bool Silent
            {
                get
                {
                    return mySilent;
                }
            }
            public List<AnnEventItem> AnnotEventList
            {
                get
                {
                    return myAnnEventList;
                }
            }

            public void NestAdd()
            {
                myNest++;
            }
            public bool NestSubtract()
            {
                myNest--;
                // True when the outermost level closes. Because the check is <= 0, extra Ends
                // still count as finished.
                return myNest <= 0;
            }

            internal void Add(Annotation pAnnotation, AnnEventEnum pEventEnum)
            {
                myAnnEventList.Add(new AnnEventItem(pAnnotation, pEventEnum));
            }
        }

        //DELEGATES/////////////////////////////////////////
        public delegate void BatchHander(Document pDoc);
        private delegate void BatchAnnotManBegin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos);
        private delegate void BatchAnnotManEnd(Document pDoc, string pText, System.Drawing.Image pImage);
        public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, bool pSilent);
        public enum BatchRebuildType { AnnotationRebuild, DocumentRebuild }

        //EVENTS/////////////////////////////////////////
        public event BatchHander OnBeginBatch;
        public event AnnotationListHandler OnEndBatch;

        //VARIABLES/////////////////////////////////////////
        private Redline myRedline;
        //holds the list of batch annoations operations in progress, if an item exists, then there is a batch operation going on. number is the nest count
        private System.Collections.Generic.Dictionary<Document, BatchAnnotationDoc> myBatchedDocuments;

        //INIT/////////////////////////////////////////
        public BatchAnnotationManager(Redline pRedline)
        {
            myRedline = pRedline;
            myBatchedDocuments = new System.Collections.Generic.Dictionary<Document, BatchAnnotationDoc>();

            //add events
            pRedline.Documents.OnAnnotationAdd += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationAdd);
            pRedline.Documents.OnAnnotationUpdate += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationUpdate);
            pRedline.Documents.OnAnnotationParentUpdate += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationParentUpdate);
            pRedline.Documents.OnAnnotationDelete += new DradeZa.Documents.AnnotationHandler(Documents_OnAnnotationDelete);

            //add events that may start an async rebuild, these need to be added last so the the subscriber is always called 
            //after the above annotation events
            pRedline.Documents.OnBatchAnnotationBegin += new DradeZa.Documents.DocumentHandlerString(Documents_OnBatchAnnotationBegin);
            pRedline.Documents.OnBatchAnntoationEnd += new DradeZa.Documents.DocumentHandler(Documents_OnBatchAnntoationEnd);
        }

        //EVENTS/////////////////////////////////////////
        void Documents_OnBatchAnnotationBegin(Document pDoc, string pTransactionName)
        {
            Begin(pDoc, pTransactionName, null);
        }

        void Documents_OnBatchAnntoationEnd(Document pDoc)
        {
            End(pDoc);
        }

        //add modified event
        void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            // Events for documents with no open batch are dropped, not queued.
            if (pAnnotation != null && (myBatchedDocuments.TryGetValue(pAnnotation.Doc, out BatchAnnotationDoc foundBatch)))
            {
                foundBatch.Add(pAnnotation, AnnEventEnum.Delete);
            }
        }

        void Documents_OnAnnotationParentUpdate(Annotation pAnnotation)
        {
            if (pAnnotation != null && (myBatchedDocuments.TryGetValue(pAnnotation.Doc, out BatchAnnotationDoc foundBatch)))
            {
                foundBatch.Add(pAnnotation, AnnEventEnum.UpdateParent);
            }
        }

        void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            if (pAnnotation != null && (myBatchedDocuments.TryGetValue(pAnnotation.Doc, out BatchAnnotationDoc foundBatch)))
            {
                foundBatch.Add(pAnnotation, AnnEventEnum.Update);
            }
        }

        //add modified event
        void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            if (pAnnotation != null && (myBatchedDocuments.TryGetValue(pAnnotation.Doc, out BatchAnnotationDoc foundBatch)))
            {
                foundBatch.Add(pAnnotation, AnnEventEnum.Add);
            }
        }

        //PROPERTIES/////////////////////////////////////////
        public bool AnyQueing
        {
            get
            {
                return myBatchedDocuments.Count > 0;
            }
        }

        public bool GetQueing(Document pDoc)
        {
            return myBatchedDocuments.ContainsKey(pDoc);
        }
        

        //BEGIN OPERATIONS/////////////////////////////////////////
        // Starts a Redline transaction.
        // Rebuilds all dirty annotations when the operation is ended.
        public void Begin(Document pDoc, string pTransaction, PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, false, BatchRebuildType.AnnotationRebuild, pPagePos);
        }
        // Starts a Redline transaction.
        // Rebuilds all dirty annotations when the operation is ended.
        public void Begin(Document pDoc, string pTransaction, bool pSilent, PagePosition pPagePos)
        {
            Begin(pDoc, pTransaction, pSilent, BatchRebuildType.AnnotationRebuild, pPagePos);
        }
        // Starts a Redline transaction.
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, PagePosition pPagePos)
        {
            if (myRedline.InvokeRequired)
            {
                // Calls are marshalled to the UI thread synchronously, so the dictionary is
                // touched from that thread only.
                myRedline.Invoke(new BatchAnnotManBegin(Begin), new object[] { pDoc, pTransaction, pSilent , pRebuildType, pPagePos});
            }
            else if (pDoc != null)
            {
                //see if the item already exists
                if (myBatchedDocuments.TryGetValue(pDoc, out BatchAnnotationDoc foundBatch))
                {
                    // Nested Begins ignore their own transaction name, silent flag, rebuild type
                    // and page position; the outermost call's values apply.
                    foundBatch.NestAdd();
                }
                else
                {//add document foud if it does not exist, and fire the opening event
                    myBatchedDocuments[pDoc] = new BatchAnnotationDoc(myRedline, pDoc, pTransaction, pSilent, pRebuildType, pPagePos);

                    if (OnBeginBatch != null)
                    {
                        OnBeginBatch(pDoc);
                    }
                    // SuspendLines runs once per outermost batch and is paired with a single
                    // ResumeLines in End or Cancel.
                    myRedline.SuspendLines();
                }
            }
        }

        //END OPERATIONS/////////////////////////////////////////
        // Up to caller to perform an annotation rebuild via Document.RebuildAnnotations if operations were silent
        // will fire the corresponding OnEndBatch event if its the last nest count for the document
        // Completes the Redline transaction
        public void End(Document pDoc)
        {
            End(pDoc, null, null);
        }
        // Up to caller to perform an annotation rebuild via Document.RebuildAnnotations if operations were silent
        // will fire the corresponding OnEndBatch event if its the last nest count for the document
        // Completes the Redline transaction
        public void End(Document pDoc, string pText, System.Drawing.Image pImage)
        {
            if (myRedline.InvokeRequired)
            {
                // Marshalled to the UI thread the same way as Begin.
                myRedline.Invoke(new BatchAnnotManEnd(End), new object[] { pDoc, pText, pImage });
            }
            else if (pDoc != null && myBatchedDocuments.TryGetValue(pDoc, out BatchAnnotationDoc foundBatch))
            {
                // Inner Ends only decrement the count. OnEndBatch, TransactionEnd and ResumeLines
                // happen only when the outermost level closes.
                if (foundBatch.NestSubtract())
                {//nest is finished
                    try
                    {
                        //remove item
                        myBatchedDocuments.Remove(pDoc);

                        if (OnEndBatch != null)
                        {
                            OnEndBatch(foundBatch.AnnotEventList, foundBatch.Silent);
                        }
                    }
                    finally
                    {
                        //perform end of operation
                        if (pDoc != null)
                        {
                            // The text/image overload is used only when both are supplied.
                            // Otherwise TransactionEnd is called without them.
                            if (pText != null && pImage != null)
                            {
                                pDoc.TransactionEnd(pText, pImage);
                            }
                            else
                            {
                                pDoc.TransactionEnd();
                            }
                        }
                        myRedline.ResumeLines();
                    }
                }
            }
        }

        /// <summary>
        /// Cancel has the same nesting rules as End, but the outermost level cancels the document
        /// transaction instead of ending it.
        /// </summary>
        public void Cancel(Document pDoc)
        {
            Cancel(pDoc, null, null);
        }
        public void Cancel(Document pDoc, string pText, System.Drawing.Image pImage)
        {
            if (myRedline.InvokeRequired)
            {
                myRedline.Invoke(new BatchAnnotManEnd(Cancel), new object[] { pDoc, pText, pImage });
            }
            else if (pDoc != null && myBatchedDocuments.TryGetValue(pDoc, out BatchAnnotationDoc foundBatch))
            {
                if (foundBatch.NestSubtract())
                {//nest is finished
                    try
                    {
                        //remove item
                        myBatchedDocuments.Remove(pDoc);

                        // OnEndBatch still fires on cancel with the recorded events. The silent
                        // flag is passed along, but no cancel indication is.
                        if (OnEndBatch != null)
                        {
                            OnEndBatch(foundBatch.AnnotEventList, foundBatch.Silent);
                        }
                    }
                    finally
                    {
                        if (pDoc != null)
                        {
                            // pText and pImage are accepted but not used on the cancel path.
                            pDoc.TransactionCancelInvoke(myRedline, true);
                        }
                        myRedline.ResumeLines();
                    }
                }
            }
        }
    }
}
