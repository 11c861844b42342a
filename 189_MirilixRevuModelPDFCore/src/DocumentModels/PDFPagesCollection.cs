using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    /// <summary>
    /// The collection of pages that belongs to a document.
    /// </summary>
    public class PDFPagesCollection : BasePDFModel, IPagesCollection
    {
        #region Private Attributes
        /// <summary>
        /// Pages are kept in the same order as the engine's page list, and each page is also
        /// reachable by its key through Find.
        /// </summary>
        private readonly RangeObservableCollectionKeyed<IPageModel> _pages;
        #endregion
        #region Public Events

        /// <summary>
        /// Notifies observers of CollectionChanged events.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the page at a specific index in the collection
        /// </summary>
        /// <param name="index">Index of page to retrieve</param>
        /// <returns>The page at the index</returns>
        public IPageModel this[int index] { get { return _pages[index]; } }
        /// <summary>
        /// Gets the total number of pages available.
        /// </summary>
        public int Count { get { return _pages.Count; } }
        #endregion
        #region Internal Properties
        internal PDFDocumentModel DocumentModel
        {
            get;
        }
        #endregion
        #region Constructor / Destructor
        public PDFPagesCollection(PDFDocumentModel pDocumentModel)
        {
            DocumentModel = pDocumentModel;
            //Populate collection of pages
            _pages = new RangeObservableCollectionKeyed<IPageModel>();
            // Notifications stay suspended while the collection is filled, so observers get a
            // single Reset instead of one event per page.
            lock (_pages)
            {
                try
                {
                    _pages.SuspendNotification();
                    foreach (var vPage in DocumentModel.GetInternalDocument().Pages)
                    {
                        _pages.Add(new PDFPageModel(vPage, DocumentModel));
                    }
                }
                finally
                {
                    _pages.ResumeNotification();
                    // This fires while the constructor is still running, so only handlers attached
                    // in that time can receive it; normally there are none yet.
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    NotifyPropertyChanged(nameof(Count));
                }
            }
            // Subscribing after the initial fill means engine events cannot interleave with the
            // population above.
            DocumentModel.GetInternalDocument().Documents.OnPagesInserted += DocumentsOnPagesInserted;
            DocumentModel.GetInternalDocument().Documents.OnPagesDeleted += DocumentsOnPagesDeleted;
        }
        public override void Dispose()
        {
            base.Dispose();
            // Detaching from the engine before the pages are disposed stops an insert or delete
            // event from reaching a collection that is being torn down.
            Documents vDoc = DocumentModel?.GetInternalDocument()?.Documents;
            if (vDoc != null)
            {
                vDoc.OnPagesInserted -= DocumentsOnPagesInserted;
                vDoc.OnPagesDeleted -= DocumentsOnPagesDeleted;
            }
            //This block will dispose of all internal pages
            lock (_pages)
            {
                foreach (IPageModel page in _pages)
                {
                    page.Dispose();
                }
                _pages.Clear();
            }
        }


        #endregion
        /// <summary>
        /// Brings the page list back in line with the engine. When the counts match, pages are
        /// reordered or replaced one position at a time and existing models are reused by key. When
        /// the counts differ, the list is rebuilt. Observers get a single Reset, and only if
        /// something changed.
        /// </summary>
        internal void ReSyncModel(ReSyncModelOptions pResyncOptions)
        {
            bool vNeedRefresh = false;
            try
            {
                lock (_pages)
                {
                    Pages vDocPages = DocumentModel.GetInternalDocument().Pages;
                    // This snapshot is taken before any edits, so every existing model that is not
                    // disposed can still be found by key after it is removed or moved below.
                    Dictionary<string, IPageModel> vTmpPages = _pages.ToDictionary();
                    _pages.SuspendNotification();
                    if (vDocPages.Count == _pages.Count)
                    {
                        for (int i = 0; i < vDocPages.Count; i++)
                        {
                            IPageModel vCurr = _pages[i];
                            Page vNew = vDocPages[i];
                            // Page position changed keys will be different and will need manual intervention.
                            if (vCurr.Key != vNew.Key)
                            {
                                // The page already exists at another position, so its model is
                                // moved here rather than recreated, which keeps its state.
                                if (vTmpPages.ContainsKey(vNew.Key))
                                {
                                    vCurr = vTmpPages[vNew.Key];
                                    _pages.Remove(vCurr);
                                    _pages.Insert(i, vCurr);
                                    vNeedRefresh = true;
                                }
                                else
                                {
                                    // No model has this key, so the model at this position is
                                    // disposed and replaced.
                                    vCurr = new PDFPageModel(vNew, DocumentModel);
                                    //Dispose of current page model
                                    vTmpPages.Remove(_pages[i].Key);
                                    _pages[i].Dispose();
                                    _pages.RemoveAt(i);
                                    _pages.Insert(i, vCurr);
                                    vNeedRefresh = true;
                                }
                            }
                            (vCurr as PDFPageModel)?.ReSyncModel(vNew, pResyncOptions);
                        }
                    }
                    else
                    {
                        // Cleared models are not disposed here. Matching ones are re-added by key,
                        // and models whose page is gone are disposed afterwards.
                        _pages.Clear();
                        vNeedRefresh = true;
                        // Since we are dumping the collection, it would be more efficient to just populate it first and then add all
                        // the IPageModels.
                        foreach (Page vNew in vDocPages)
                        {
                            IPageModel vCurr = null;
                            if (vTmpPages.TryGetValue(vNew.Key, out vCurr))
                            {
                                vTmpPages.Remove(vNew.Key);
                                (vCurr as PDFPageModel)?.ReSyncModel(vNew, pResyncOptions);
                            }
                            else
                            {
                                vCurr = new PDFPageModel(vNew, DocumentModel);
                            }
                            _pages.Add(vCurr);
                        }
                        foreach (IPageModel vOld in vTmpPages.Values)
                        {
                            vOld.Dispose();
                        }
                    }
                    vTmpPages.Clear();
                }
            }
            finally
            {
                // This runs in finally so notifications resume even if the resync throws;
                // otherwise the collection would stay silent.
                _pages.ResumeNotification();
                if (vNeedRefresh)
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    NotifyPropertyChanged(nameof(Count));
                }
            }
        }
        #region Private Method
        /// <summary>
        /// Handles deletions reported by the engine. Events for other documents, and empty lists,
        /// are ignored.
        /// </summary>
        private void DocumentsOnPagesDeleted(Document document, List<int> pages)
        {
            if (document == DocumentModel.GetInternalDocument() && pages.Count > 0)
            {
                var vDeleted = new List<IPageModel>(pages.Count);
                try
                {
                    lock (_pages)
                    {
                        _pages.SuspendNotification();
                        // Removing from the highest index down keeps the lower indices valid. For
                        // example, deleting 2 and 5 removes 5 first, so 2 still points to the same
                        // page.
                        foreach (var vIndex in pages.OrderByDescending(p => p))
                        {
                            vDeleted.Add(_pages[vIndex]);
                            _pages.RemoveAt(vIndex);
                        }
                    }
                }
                finally
                {
                    _pages.ResumeNotification();
                    if (vDeleted.Count > 0)
                    {
                        // One Remove event carries every deleted model. Their order is the
                        // descending-index order used above.
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, vDeleted));
                        NotifyPropertyChanged(nameof(Count));
                    }
                    foreach (IPageModel vModel in vDeleted)
                    {
                        vModel.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Handles insertions reported by the engine, in ascending page order, so that each Index
        /// is already correct when that page is inserted.
        /// </summary>
        private void DocumentsOnPagesInserted(Document document, List<Page> pages)
        {
            if (document == DocumentModel.GetInternalDocument() && pages.Count > 0)
            {
                var vInserted = new List<IPageModel>(pages.Count);
                int vFirstIdx = -1;
                int vCounter = 0;
                bool vIsMultiRange = true;
                try
                {
                    lock (_pages)
                    {
                        _pages.SuspendNotification();
                        // Sorting by Index means each page lands at its final position once the
                        // earlier new pages are in place.
                        foreach (var vPage in pages.OrderBy(p => p.Index))
                        {
                            if (vFirstIdx == -1)
                            {
                                vFirstIdx = vPage.Index;
                            }
                            else
                            {
                                // Contiguity is checked against the first index plus the count so
                                // far. For example, pages 3, 4, 5 give one block starting at 3,
                                // while 3 and 7 do not.
                                vIsMultiRange &= ((vFirstIdx + vCounter) == vPage.Index);
                            }
                            var vModel = new PDFPageModel(vPage, DocumentModel);
                            vInserted.Add(vModel);
                            _pages.Insert(vPage.Index, vModel);
                            vCounter++;
                        }
                    }
                }
                finally
                {
                    _pages.ResumeNotification();
                    if (vInserted.Count > 0)
                    {
                        if (vIsMultiRange)
                        {
                            // For a contiguous block, a single Add event with the starting index
                            // lets observers update in place. Otherwise a Reset is sent.
                            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, vInserted, vFirstIdx));
                        }
                        else
                        {
                            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        }
                        NotifyPropertyChanged(nameof(Count));
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a specified page is in the collection
        /// </summary>
        /// <param name="pPDFPageModel">Page to find in collection</param>
        /// <returns>True if page is in collection, false otherwise</returns>
        public bool Contains(IPageModel pPDFPageModel)
        {
            return _pages.Contains(pPDFPageModel);
        }

        /// <summary>
        /// Determines the index of a specific page in the collection.
        /// </summary>
        /// <param name="pPDFPageModel">Page to determine index of</param>
        /// <returns>The index of the page on success, -1 otherwise</returns>
        public int IndexOf(IPageModel pPDFPageModel)
        {
            return _pages.IndexOf(pPDFPageModel);
        }

        /// <summary>
        /// IEnumerable implementation to allow this class to be iterated over.
        /// </summary>
        /// <returns>The IEnumerator of IPageModels</returns>
        public System.Collections.Generic.IEnumerator<IPageModel> GetEnumerator()
        {
            // The lock covers only the creation of the enumerator, not the iteration, so a change
            // during enumeration is not held off by it.
            lock (_pages)
            {
                return _pages.GetEnumerator();
            }
        }

        /// <summary>
        /// IEnumerable implementation to allow this class to be iterated over.
        /// </summary>
        /// <returns>The IEnumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_pages)
            {
                return _pages.GetEnumerator();
            }  
        }

        /// <summary>
        /// Finds a page in the collection by its key.
        /// </summary>
        /// <param name="pKey">Key of the page to find</param>
        /// <returns>The page on success, null otherwise</returns>
        public IPageModel Find(string pKey)
        {
            lock (_pages)
            {
                return _pages.Find(pKey);
            }
        }
        
        /// <summary>
        /// Looks the page up by its Index and then confirms the key. If the model at that position
        /// belongs to another page, this returns null.
        /// </summary>
        internal IPageModel Find(Page pPage)
        {
            if (pPage != null)
            {
                lock (_pages)
                {
                    var vRes = _pages[pPage.Index];
                    if (vRes.Key == pPage.Key)
                    {
                        return vRes;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
