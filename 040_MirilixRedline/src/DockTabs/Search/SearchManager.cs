/*
 * Runs a PDF text search on a background thread and keeps the matches grouped by document. Search
 * stores its arguments in fields, clears earlier results and starts SearchThread. SearchThread
 * picks the documents for the chosen mode and searches every page's text data. Pages with hits go
 * into mResultPages, which is pushed to the Redline. Matches are reported through OnSearchResults
 * in batches, along with progress, and OnSearchComplete or OnSearchCancel ends the run. Handlers
 * for page text unload and load events keep stored results in step afterwards, by dropping or
 * refreshing results tied to that page.
 */
using System;
using System.Collections.Generic;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa;
using System.IO;
using DradeZa.Util;
using System.Threading;
using DradeZa.Fonts.TextData;

namespace Mirilix.Redline.DockTabs.Search {
    public class SearchManager {

        /// <summary>
        /// pStartPos and pCount mark a slice of the document's full, growing result list, which is
        /// passed whole. pIsFirst is true only for the first batch raised during one search run.
        /// </summary>
        public delegate void SearchResultsHandler(Document pDocument, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst);
        public delegate void SearchResultHandler(APDFSearchResult pSearchResult, int pIndex);
        public delegate void SearchHandler();
        public delegate void SearchProgressHandler(Document pDocument, int pProgress);
        /// <summary>
        /// Set by each Search call and read by SearchThread. It stays null until the first search.
        /// </summary>
        private SearchModeItem mMode = null;

        /// <summary>
        /// Wrap additional information into the mode
        /// </summary>
        public class SearchModeItem {
            
            /// <summary>
            /// Folder stays null and IncludeSubFolders stays false. Only the Folder mode reads
            /// them, in SearchThread.
            /// </summary>
            public SearchModeItem(SearchModeEnum pMode) {
                mMode = pMode;
                mFolder = null;
                mIncludeSubFolders = false;
            }

            public SearchModeItem(SearchModeEnum pMode, string pFolder, bool pIncludeSubFolders) {
                mMode = pMode;
                mFolder = pFolder;
                mIncludeSubFolders = pIncludeSubFolders;
            }

            public enum SearchModeEnum {
                CurrentFile,
                AllFiles,
                Folder
            }

            private SearchModeEnum mMode;
            public SearchModeEnum Mode { get { return mMode; } }

            private string mFolder;
            public string Folder { get { return mFolder; } }

            private bool mIncludeSubFolders;
            public bool IncludeSubFolders { get { return mIncludeSubFolders; } }
        }

        /// <summary>
        /// Events.
        /// </summary>
        public event SearchResultsHandler OnSearchResults;
        /// <summary>
        /// Raised once for each result dropped because its page text was unloaded. The index is the
        /// result's position in the document's Results before removal, and indices arrive in
        /// descending order.
        /// </summary>
        public event SearchResultHandler OnSearchResultObsolete;
        /// <summary>
        /// Raised once after one document's results have been pruned for an unloaded page, even if
        /// no result matched that page.
        /// </summary>
        public event SearchHandler OnSearchResultObsoleteComplete;
        public event SearchHandler OnSearchCancel;
        public event SearchHandler OnSearchComplete;
        public event SearchProgressHandler OnProgressUpdate;

        /// <summary>
        /// Seach results.
        /// </summary>
        private List<SearchResultDoc> mResultDocs;
        /// <summary>
        /// One searched document and its matches. Doc is null for a folder file that was not open
        /// when the list was built. SearchThread fills it in once the file yields hits, or
        /// ActivateResultDocument does when the file is activated.
        /// </summary>
        public class SearchResultDoc {

            private Document mDoc;
            public Document Doc { get { return mDoc; } internal set { mDoc = value; } }

            private string mFileName;
            public string FileName { get { return mFileName; } }

            private List<APDFSearchResult> mResults;
            public List<APDFSearchResult> Results { get { return mResults; } }

            public SearchResultDoc(string pFileName) {
                mDoc = null;
                mFileName = pFileName;
                mResults = new List<APDFSearchResult>();
            }

            /// <summary>
            /// pDoc must be non-null, because its FileName is read here.
            /// </summary>
            public SearchResultDoc(Document pDoc) {
                mDoc = pDoc;
                mFileName = pDoc.FileName;
                mResults = new List<APDFSearchResult>();
            }
        }
        /// <summary>
        /// Returns the live list. ResetResults swaps in a new instance, so a reference taken
        /// earlier goes on pointing to the old list.
        /// </summary>
        public List<SearchResultDoc> Results { get { return mResultDocs; } }

        /// <summary>
        /// Page that contain results.
        /// Members accessed on threads.
        /// </summary>
        private List<Page> mResultPages;

        /// <summary>
        /// Current redline.
        /// </summary>
        private Redline mRedline;

        /// <summary>
        /// Is a search currently being performed?
        /// </summary>
        private bool mSearching;
        /// <summary>
        /// Cleared in SearchThread's finally block, before OnSearchCancel or OnSearchComplete is
        /// raised.
        /// </summary>
        public bool Searching { get { return mSearching; } }

        /// <summary>
        /// Stop searching.
        /// Access on thread.
        /// </summary>
        private bool mCancel;

        /// <summary>
        /// Thread parameters.
        /// </summary>
        private object mSearchLock;
        /// <summary>
        /// These fields copy Search's arguments, so the search thread reads one fixed set for the
        /// whole run.
        /// </summary>
        private string mTerms;
        private bool mCaseSensitive;
        private bool mWholeWordsOnly;
        private bool mSearchPages;
        private bool mSearchComments;
        private bool mSearchFormFields;

        /// <summary>
        /// When true, unloading a page's text leaves its results in place and raises no obsolete
        /// events.
        /// </summary>
        private bool mSuppressObsoleteChecking;
        public bool SuppressObsoleteChecking {
            get { return mSuppressObsoleteChecking; }
            set { mSuppressObsoleteChecking = value; }
        }

        /// <summary>
        /// Subscribes to Redline closing, so a running search is cancelled, and to page text unload
        /// and load events, so stored results follow page text.
        /// </summary>
        public SearchManager(Redline pRedline) {
            mRedline = pRedline;
            mSearchLock = new object();
            mMode = null;
            mResultDocs = new List<SearchResultDoc>();
            mResultPages = new List<Page>();
            mSuppressObsoleteChecking = false;
            mRedline.OnRedlineClosing += new Redline.RedlineHandler(Redline_OnRedlineClosing);
            mRedline.Documents.OnPageTextDataUnloaded += new Documents.PageHandler(Documents_OnPageTextDataUnloaded);
            mRedline.Documents.OnPageTextDataLoaded += new Documents.PageHandler(Documents_OnPageTextDataLoaded);
        }

        /// <summary>
        /// Finds the first result document whose Doc is the result's page document, then removes
        /// the result from it. Entries with a null Doc are never matched. mResultPages is not
        /// touched, and an entry left empty stays in the list.
        /// </summary>
        public void RemoveResult(PDFTextResult pResult) {
            if (pResult != null) {
                foreach (SearchResultDoc resultDoc in mResultDocs) {
                    if (resultDoc.Doc != null && resultDoc.Doc == (pResult as APDFSearchResult).Page.Doc) {
                        resultDoc.Results.Remove(pResult);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the cancel flag. The search thread stops at its next check.
        /// </summary>
        private void Redline_OnRedlineClosing() {
            CancelSearch();
        }

        /// <summary>
        /// Event handling needed to update document on matching filename.
        /// </summary>
        internal bool ActivateResultDocument(Document pDocument) {
            // Acts only for a document outside the Documents collection, such as a folder file the
            // search opened itself. Each entry with a null Doc whose file name matches, ignoring
            // case, is bound to it. Activation goes through Invoke when called off the UI thread.
            // Returns false if the document is already in the collection.
            if (!mRedline.Documents.Contains(pDocument)) {
                foreach (SearchResultDoc resultDoc in mResultDocs) {
                    if (resultDoc.Doc == null && string.Compare(resultDoc.FileName, pDocument.FileName, true) == 0) {
                        resultDoc.Doc = pDocument;
                    }
                }
                mRedline.ActiveViewManager.UpdateView(true);
                if (mRedline.InvokeRequired) {
                    mRedline.Invoke(new DradeZa.Documents.DocumentHandler(mRedline.Documents.ActivateNewDocument), pDocument);
                } else {
                    mRedline.Documents.ActivateNewDocument(pDocument);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only for pages recorded as result pages, and only for the first entry whose Doc is
        /// the page's document.
        /// </summary>
        private void Documents_OnPageTextDataUnloaded(Page pPage) {
            if (mSuppressObsoleteChecking) {
                return;
            }
            if (mResultPages.Contains(pPage)) {
                for (int i = 0; i < mResultDocs.Count; ++i) {
                    SearchResultDoc resultDoc = mResultDocs[i];
                    if (resultDoc.Doc != null && resultDoc.Doc == pPage.Doc) {
                        // Walks backwards so RemoveAt(k) shifts only entries already visited. With
                        // results 0 to 4 and matches at 1 and 3, k=3 goes first, and then k=1 is
                        // still at its original index.
                        for (Int32 k = resultDoc.Results.Count - 1; k >= 0 ; --k) {
                            PDFTextResult textResult = resultDoc.Results[k] as PDFTextResult;
                            if (textResult != null && textResult.Page == pPage) {
                                if (OnSearchResultObsolete != null) {
                                    OnSearchResultObsolete(textResult, k);
                                }
                                resultDoc.Results.RemoveAt(k);
                            }
                        }
                        // A document left with no results is dropped. If the search opened it
                        // outside the collection, it is closed too. The page itself stays in
                        // mResultPages.
                        if (resultDoc.Results.Count == 0) {
                            mResultDocs.RemoveAt(i);
                            if (!mRedline.Documents.Contains(resultDoc.Doc)) {
                                mRedline.Documents.Close(resultDoc.Doc, false);
                            }
                        }
                        if (OnSearchResultObsoleteComplete != null) {
                            OnSearchResultObsoleteComplete();
                        }
                        break;
                    }
                }
            }
        }
        private void Documents_OnPageTextDataLoaded(Page pPage) {
            // Nothing happens unless the text really loaded. Otherwise every stored result on that
            // page in the first matching entry is rebound to the fresh text data.
            if (!pPage.IsTextLoaded) {
                return;
            }
            PDFTextData textData = pPage.TextData;
            
            if (mResultPages.Contains(pPage)) {
                foreach (SearchResultDoc resultDoc in mResultDocs) {
                    if (resultDoc.Doc != null && resultDoc.Doc == pPage.Doc) {
                        for (Int32 k = resultDoc.Results.Count - 1; k >= 0; --k) {
                            PDFTextResult textResult = resultDoc.Results[k] as PDFTextResult;
                            if (textResult != null && textResult.Page == pPage) {
                                textResult.UpdateWithNewTextData(textData);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Cancel the current search.
        /// </summary>
        public void CancelSearch() {
            // Only sets a flag. SearchThread checks it before each document and each page, so a
            // page search already under way runs to its end. OnSearchCancel is raised later, from
            // the search thread.
            mCancel = true;
        }

        /// <summary>
        /// Reset search results.
        /// </summary>
        public void ResetResults() {

            // Documents the search opened outside the collection are closed before the lists are
            // dropped. Search calls this before it starts a new thread.
            foreach (SearchResultDoc resultDoc in mResultDocs) {
                if (resultDoc.Doc != null && !mRedline.Documents.Contains(resultDoc.Doc)) {
                    mRedline.Documents.Close(resultDoc.Doc, false);
                }
            }

            mResultDocs.Clear();
            mResultDocs = null;
            // Fresh list instances replace the old ones, and the new empty page list is handed to
            // the Redline so it stops showing earlier result pages.
            mResultDocs = new List<SearchResultDoc>();
            mResultPages.Clear();
            mResultPages = null;
            mResultPages = new List<Page>();
            mRedline.SetSearchResultPages(mResultPages);
        }

        /// <summary>
        /// Removes only the first entry for pDoc and does not close its document. If no entries
        /// exist at all, it returns early and leaves the page list untouched.
        /// </summary>
        public void ResetResults(Document pDoc) {
            if (mResultDocs.Count == 0) {
                return;
            }
            int i;
            SearchResultDoc resultDoc;
            for (i = 0; i < mResultDocs.Count; ++i) {
                resultDoc = mResultDocs[i];
                if (resultDoc.Doc == pDoc) {
                    mResultDocs.RemoveAt(i);
                    break;
                }
            }
            bool pagesRemoved = false;
            for (int k = 0; k < mResultPages.Count; ++k) {
                Page page = mResultPages[k];
                if (page.Doc == pDoc) {
                    pagesRemoved = true;
                    mResultPages.RemoveAt(k);
                    // Steps back after RemoveAt, so the page that slid into slot k is also
                    // checked.
                    k--;
                }
            }
            // The Redline is notified only when at least one page was removed.
            if (pagesRemoved) {
                mRedline.SetSearchResultPages(mResultPages);
            }
        }

        /// <summary>
        /// Initializes a search.
        /// </summary>
        /// <param name="pTerms">Search term</param>
        /// <param name="pSearchPages">Search page text</param>
        /// <param name="pSearchComments">Search comments</param>
        /// <param name="pSearchFormFields">Search form fields</param>
        public void Search(SearchModeItem pMode, string pTerms, bool pCaseSensitive, bool pWholeWordsOnly, bool pSearchPages, bool pSearchComments, bool pSearchFormFields) {
            // The mSearching check and ResetResults run on the caller's thread, and mSearching is
            // set before the search thread starts, so a second call returns here.
            if (mSearching) {
                return;
            }
            ResetResults();

            mMode = pMode;
            mTerms = pTerms;
            mCaseSensitive = pCaseSensitive;
            mWholeWordsOnly = pWholeWordsOnly;
            mSearchPages = pSearchPages;
            mSearchComments = pSearchComments;
            mSearchFormFields = pSearchFormFields;
            mCancel = false;
            mSearching = true;
            // A background thread does not keep the process alive. Below-normal priority leaves
            // the UI thread ahead of it.
            new Thread(new ThreadStart(SearchThread)){ 
                IsBackground = true,
                Name = "SearchThread",
                Priority = ThreadPriority.BelowNormal
            }.Start();
        }

        private void SearchThread() {

            try {
                // The whole run, list building included, happens under mSearchLock. Nothing else
                // in this class takes that lock.
                lock (mSearchLock) {
                    switch (mMode.Mode) {
                        case SearchModeItem.SearchModeEnum.CurrentFile:
                            mResultDocs.Add(new SearchResultDoc(mRedline.ActiveDocument));
                            break;
                        case SearchModeItem.SearchModeEnum.AllFiles:
                            foreach (Document doc in mRedline.Documents) {
                                mResultDocs.Add(new SearchResultDoc(doc));
                            }
                            break;
                        case SearchModeItem.SearchModeEnum.Folder:
                            // Collects PDF paths with FileFinds. A file already open is bound to
                            // its Document, and any other file is kept by name only and opened
                            // later in the loop.
                            List<string> lSearchFiles = new List<string>();
                            FindFiles(lSearchFiles, mMode.Folder, "*.pdf", mMode.IncludeSubFolders);
                            foreach (string file in lSearchFiles) {
                                Document doc = mRedline.Documents[file];
                                if (doc != null) {
                                    mResultDocs.Add(new SearchResultDoc(doc));
                                }
                                else {
                                    mResultDocs.Add(new SearchResultDoc(file));
                                }
                            }
                            break;
                    }
                    bool lFirst = true;

                    // Held as a float so the progress division below is done in floating point.
                    float lDocumentsCount = mResultDocs.Count;
                    int lDocumentIndex = 0;
                    // i and lDocumentIndex part ways when an entry with no hits is removed and i
                    // is stepped back. lDocumentIndex keeps counting processed documents for
                    // progress.
                    for (int i = 0; i < mResultDocs.Count; ++i, ++lDocumentIndex) {
                        
                        if (mCancel) {
                            break;
                        }
                        SearchResultDoc resultDoc = mResultDocs[i];
                        Document doc = resultDoc.Doc;
                        // An unopened file is opened here. If opening fails or throws, the file is
                        // skipped and its entry keeps a null Doc and no results.
                        if (doc == null) {
                            Documents.DocumentOpenResultEnu lResult;
                            try {
                                doc = mRedline.Documents.Open(resultDoc.FileName, true, out lResult);
                                if (lResult != Documents.DocumentOpenResultEnu.Success) {
                                    continue;
                                }
                            }
                            catch (Exception ex) {
                                PDFUtil.Report.Err(ex);
                                continue;
                            }
                        }
                        int lLastResultsCount = 0;
                        int lResCount = 0;
                        // Starting at MinValue makes the first page's time span exceed one second,
                        // so a batch check runs right away.
                        DateTime now = DateTime.MinValue;
                        if (doc != null) {
                            float count = doc.DocCatalog.Pages.Count;
                            foreach (Page page in doc.DocCatalog.Pages) {
                                if (mCancel) {
                                    break;
                                }
                                // The page is recorded before its search, so the Redline treats it
                                // as a result page while the search runs. It is taken off again if
                                // Search returns false.
                                this.mResultPages.Add(page);
                                mRedline.SetSearchResultPages(this.mResultPages);

                                bool pageTextWasLoaded = page.IsTextLoaded;
                                PDFTextData lPageText = page.TextData;

                                if (lPageText != null && !lPageText.Search(resultDoc.Results, mTerms, mCaseSensitive, mWholeWordsOnly, mSearchPages, mSearchComments, mSearchFormFields)) {
                                    this.mResultPages.RemoveAt(this.mResultPages.Count - 1);
                                    mRedline.SetSearchResultPages(this.mResultPages);

                                    // Pages without hits whose text was loaded only for this
                                    // search are unloaded again. Pages with hits keep their text
                                    // loaded.
                                    if (!pageTextWasLoaded) {
                                        page.UnloadText();
                                    }
                                }

                                // At most about once a second, the results added since the last
                                // report are raised as a slice. If there were 10 results at the
                                // last report and 25 now, start is 10 and count is 15.
                                TimeSpan lSpan = DateTime.Now - now;
                                if (lSpan.TotalSeconds > 1) {
                                    lResCount = resultDoc.Results.Count - lLastResultsCount;
                                    if (lResCount > 0) {
                                        RaiseSearchResults(doc, resultDoc.Results, lLastResultsCount, lResCount, lFirst);
                                        lFirst = false;
                                    }
                                    lLastResultsCount = resultDoc.Results.Count;
                                    now = DateTime.Now;
                                }


                                // Completed documents plus this document's page share, as a
                                // percentage. With 4 documents, index 1 and page index 50 of 100,
                                // this is (0.25 + 0.125) × 100 = 37.5, which Math.Round turns into
                                // 38. A value of 0 is raised to 1.
                                int progress = (int)Math.Round((lDocumentIndex / lDocumentsCount + page.Index / count / lDocumentsCount) * 100);
                                if (progress == 0) {
                                    progress = 1;
                                }
                                if (OnProgressUpdate != null) {
                                    OnProgressUpdate(doc, progress);
                                }
                            }

                            // Reports whatever arrived after the last timed batch.
                            lResCount = resultDoc.Results.Count - lLastResultsCount;
                            if (lResCount > 0) {
                                RaiseSearchResults(doc, resultDoc.Results, lLastResultsCount, lResCount, lFirst);
                                lFirst = false;
                            }
                            // A document without hits is removed, and closed if the search opened
                            // it, with i stepped back so the next entry is not skipped. A file
                            // opened here that has hits gets its Document stored.
                            if (resultDoc.Results.Count == 0) {
                                if (!mRedline.Documents.Contains(doc)) {
                                    mRedline.Documents.Close(doc, false);
                                }
                                mResultDocs.RemoveAt(i);
                                i--;
                            }
                            else if (resultDoc.Doc == null) {
                                resultDoc.Doc = doc;
                            }
                            // A full collection, plus a wait for finalizers, follows every
                            // document that was searched.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                    }
                }
            }

            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
            finally {
                // Runs even after an error. An exception reported by the catch still ends with
                // OnSearchComplete unless cancel was set. Both events are raised on the search
                // thread.
                mSearching = false;
                if (mCancel) {
                    if (OnSearchCancel != null) {
                        OnSearchCancel();
                    }
                }
                else {
                    if (OnSearchComplete != null) {
                        OnSearchComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Depth first: files of pFolder come before those of its subfolders. Directory errors,
        /// such as a missing folder, reach SearchThread's catch. With a three-letter extension
        /// pattern, GetFiles also matches longer extensions that begin with it.
        /// </summary>
        private void FindFiles(List<string> pResult, string pFolder, string pType, bool pIncludeSubFolders) {
            string[] files = Directory.GetFiles(pFolder, pType);
            pResult.AddRange(files);
            if (pIncludeSubFolders) {
                string[] folders = Directory.GetDirectories(pFolder);
                foreach (string folder in folders) {
                    FindFiles(pResult, folder, pType, pIncludeSubFolders);
                }
            }
        }

        /// <summary>
        /// Raised on the search thread, so handlers that touch UI must marshal to it themselves.
        /// </summary>
        private void RaiseSearchResults(Document pDocument, List<APDFSearchResult> pSearchResults, Int32 pStartPos, Int32 pCount, bool pIsFirst) {
            if (OnSearchResults != null) {
                OnSearchResults(pDocument, pSearchResults, pStartPos, pCount, pIsFirst);
            }
        }
    }
}
