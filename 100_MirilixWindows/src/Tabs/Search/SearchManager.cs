/*
 * Runs text and visual searches over PDF documents on a background thread and streams the hits to
 * listeners through events. A caller picks a scope with SearchModeItem and calls one of the Search
 * overloads or SearchTask. These copy the options into fields, clear earlier results and start
 * SearchThread, or StudioSearchThread for StudioProject mode. SearchThread builds one
 * SearchResultDoc per candidate file in m_oResults, opens files only as needed, searches file
 * names, properties and pages, and reports new results, progress and completion. m_oResults and
 * m_oSearchResultsPageList stay shared with document events after the search: pages whose text is
 * unloaded or reloaded drop or update their hits. Page deletion, document rebuild, application
 * closing and sign-out set m_bCancelSearch to stop a running search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Application.Rendering.VisualSearch.Image;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using static DradeZa.Documents;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Studio.Client.Iterators;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI;
using Mirilix.Windows.View;
using Newtonsoft.Json;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Tabs.Search
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds one search at a time: m_bSearching blocks a new search until the worker's finally
    /// block clears it, and m_oResults keeps the last search's hits until the next ResetResults.
    /// Dispose removes the core event handlers the constructor attaches.
    /// </summary>
    public class SearchManager
    {
        #region Delegates

        /// <summary>
        /// Raised for each text result dropped when its page's text is unloaded; pIndex is the
        /// result's position in its SearchResultDoc.Results just before it is removed.
        /// </summary>
        public delegate void SearchResultHandler(APDFSearchResult pSearchResult, int pIndex);

        /// <summary>
        /// Receives a slice of pDocument's results: the pCount entries starting at pStartPos in
        /// pSearchResults, which is the document's whole live Results list. pIsFirst is true only
        /// for the first slice sent in a search, across all documents.
        /// </summary>
        public delegate void SearchResultsHandler(SearchResultDoc pDocument, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst);

        /// <summary>
        /// Receives a batch of project file path matches and how many files were examined since the
        /// previous batch.
        /// </summary>
        public delegate void StudioSearchResultsHandler(List<APDFSearchResult> pSearchResults, int pDocumentsSearched);

        /// <summary>
        /// Parameterless notification used for the begin, cancel, complete and obsolete-complete
        /// events.
        /// </summary>
        public delegate void SearchHandler();

        /// <summary>
        /// pProgress is a percentage of the whole search, not of one document; SearchThread raises
        /// a computed 0 to 1 before reporting it.
        /// </summary>
        public delegate void SearchProgressHandler(Document pDocument, int pProgress);

        /// <summary>
        /// Reports snippet creation for the visual hits on one page: index counts from 1 up to
        /// totalCount, the number of matched rectangles on that page.
        /// </summary>
        public delegate void SearchProgressHandlerSnippetGeneration(Document pDocument, int index, int totalCount);

        #endregion

        #region SearchModeItem

        /// <summary>
        /// Describes the scope of a search. Which fields are set depends on the constructor: a page
        /// list, a folder with a subfolder flag, or a single document page for BatchDocument.
        /// </summary>
        public class SearchModeItem
        {
            #region SearchModeEnum

            /// <summary>
            /// SearchThread gathers candidate documents by mode: CurrentFile, CurrentPage and
            /// SelectedPages all use the active document and differ only in PageList. StudioProject
            /// is handled by StudioSearchThread instead and searches project file paths.
            /// </summary>
            public enum SearchModeEnum
            {
                CurrentFile,
                CurrentPage,
                SelectedPages,
                AllFiles,
                CurrentSet,
                Folder,
                RecentFiles,
                StudioProject,
                BatchDocument
            }

            #endregion

            #region Private Members

            private SearchModeEnum m_eMode;
            private string m_sFolder;
            private bool m_bIncludeFolders;
            /// <summary>
            /// Zero-based page indices to search in each document; null means every page of each
            /// document is searched.
            /// </summary>
            private List<int> m_iPageList;
            private Document m_oDocument;

            #endregion
            
            #region Construction

            /// <summary>
            /// Used for modes that need no folder; pass null for pPageList to search all pages.
            /// </summary>
            public SearchModeItem(SearchModeEnum pMode, List<int> pPageList)
            {
                m_eMode = pMode;
                m_sFolder = null;
                m_bIncludeFolders = false;
                m_iPageList = pPageList;
                m_oDocument = null;
            }

            /// <summary>
            /// Used for Folder mode; the page list stays null, so every page of each found file is
            /// searched.
            /// </summary>
            public SearchModeItem(SearchModeEnum pMode, string pFolder, bool pIncludeSubFolders)
            {
                m_eMode = pMode;
                m_sFolder = pFolder;
                m_bIncludeFolders = pIncludeSubFolders;
                m_iPageList = null;
                m_oDocument = null;
            }

            /// <summary>
            /// Builds a BatchDocument item that searches one page of one given document.
            /// </summary>
            public SearchModeItem(Document pDocument, int pPage)
            {
                m_eMode = SearchModeEnum.BatchDocument;
                m_sFolder = null;
                m_bIncludeFolders = false;
                m_iPageList = new List<int>(1) { pPage };
                m_oDocument = pDocument;
            }

            #endregion

            #region Properties
            
            public SearchModeEnum Mode
            {
                get { return m_eMode; }
            }

            public string Folder
            {
                get { return m_sFolder; }
            }

            public bool IncludeSubFolders
            {
                get { return m_bIncludeFolders; }
            }

            public List<int> PageList
            {
                get { return m_iPageList; }
            }

            /// <summary>
            /// Set only by the BatchDocument constructor; null for items made by the other
            /// constructors.
            /// </summary>
            public Document Document
            {
                get { return m_oDocument; }
            }
            
            #endregion
        }

        #endregion


        #region SearchResultDoc

        /// <summary>
        /// One candidate file and the hits found in it. An entry made from a path has no Document
        /// until SearchThread opens it and assigns the opened document through the internal setter.
        /// </summary>
        public class SearchResultDoc
        {
            #region Private Members

            private Document m_oDoc;
            private string m_sFileName;
            private List<APDFSearchResult> m_oResults;

            #endregion

            #region Construction

            public SearchResultDoc(string pFileName)
            {
                m_oDoc = null;
                m_sFileName = pFileName;
                m_oResults = new List<APDFSearchResult>();
            }

            /// <summary>
            /// FileName is copied from the document here, so it can differ from pDoc.FileName
            /// later; TryActivateNewDocument compares the two names.
            /// </summary>
            public SearchResultDoc(Document pDoc)
            {
                m_oDoc = pDoc;
                m_sFileName = pDoc.FileName;
                m_oResults = new List<APDFSearchResult>();
            }

            #endregion

            #region Properties

            /// <summary>
            /// Opens FileName through the core document collection and reports the outcome in res;
            /// SearchThread skips the file unless res is Success. Being virtual, a derived entry
            /// can open its file another way.
            /// </summary>
            public virtual Document OpenDocument(out DocumentOpenResultEnu res)
            {
                return Redline.Core.Documents.Open(FileName, true, out res, null, default(CancellationToken), true, false);
            }

            public Document Document
            {
                get { return m_oDoc; }
                internal set { m_oDoc = value; }
            }

            public string FileName
            {
                get { return m_sFileName; }
            }

            /// <summary>
            /// The live list; OnSearchResults passes this same list along with a start position and
            /// count instead of a copy.
            /// </summary>
            public List<APDFSearchResult> Results
            {
                get { return m_oResults; }
            }

            #endregion
        }

        #endregion

        #region Members

        /// <summary>
        /// Events raised by SearchThread and StudioSearchThread run on the worker thread, so
        /// WinForms handlers that touch controls have to marshal to the UI thread themselves.
        /// </summary>
        public event SearchResultsHandler OnSearchResults;
        public event StudioSearchResultsHandler OnStudioSearchResults;
        /// <summary>
        /// Raised from text-unload handling, once per removed text result;
        /// OnSearchResultObsoleteComplete then follows once for the affected document.
        /// </summary>
        public event SearchResultHandler OnSearchResultObsolete;
        public event SearchHandler OnSearchResultObsoleteComplete;
        public event SearchHandler OnStudioSearchBegin;

        /// <summary>
        /// At most one of OnSearchCancel or OnSearchComplete fires when a worker ends, chosen by
        /// m_bCancelSearch at that moment, even if the search ended with an exception.
        /// </summary>
        public event SearchHandler OnSearchCancel;
        public event SearchHandler OnSearchComplete;
        public event SearchProgressHandler OnProgressUpdate;
        public event SearchProgressHandlerSnippetGeneration OnProgressUpdateSnippetGeneration;

        /// <summary>
        /// Entries for the current or last search. Entries with hits stay here after the search
        /// ends so they can be shown; entries with no hits are removed while the search runs.
        /// </summary>
        private List<SearchResultDoc> m_oResults;
        /// <summary>
        /// Pages holding text hits, passed to the page manager; the text load and unload handlers
        /// only act on pages found in this list.
        /// </summary>
        private List<Page> m_oSearchResultsPageList;

        /// <summary>
        /// Scope of the running or last search, read by SearchThread.
        /// </summary>
        private SearchModeItem m_oMode;
        /// <summary>
        /// True from the moment a Search call accepts a request until the worker's finally block; a
        /// Search call made meanwhile returns without doing anything.
        /// </summary>
        private bool m_bSearching;
        /// <summary>
        /// Set by CancelSearch and cleared only when a new search starts; the worker polls it
        /// between entries, pages and snippets and through the visual search's cancel callback.
        /// </summary>
        private bool m_bCancelSearch;
        /// <summary>
        /// Taken by SearchThread for its whole run.
        /// </summary>
        private readonly object m_oSyncRoot;

        /// <summary>
        /// Search text; null during a visual search.
        /// </summary>
        private string m_sTerms;
        /// <summary>
        /// Page the visual template is cut from; a non-null value selects the visual path in
        /// SearchThread.
        /// </summary>
        private Page m_oVisualPage;
        /// <summary>
        /// Template area on m_oVisualPage as the caller gave it.
        /// </summary>
        private BBRectangleF m_rVisualRect;
        /// <summary>
        /// Filled by RenderTemplate through its ref parameter; its size sets the slice size when a
        /// page has to be split, and it becomes VisualSearch2's search rectangle.
        /// </summary>
        private BBRectangleF m_rTemplateRectangle;

        private bool m_bCaseSensitive;
        private bool m_bWholeWordsOnly;
        /// <summary>
        /// When false, the page manager is not told about hit pages while a search runs.
        /// </summary>
        private bool m_bPageManagerUpdateSearchResults;
        /// <summary>
        /// When false, SearchThread does not force a garbage collection after each entry.
        /// </summary>
        private bool m_bDoGC;
        /// <summary>
        /// When false, neither the worker, ResetResults nor the unload handler closes documents
        /// opened by the search; CurrentSet and BatchDocument searches set it false.
        /// </summary>
        private bool m_bAllowClose;
        /// <summary>
        /// Decides whether SearchThread first lets the Sets tab's page set close documents again;
        /// set through PageSetCanCloseDocuments.
        /// </summary>
        private bool m_bPageSetCanCloseDocuments;

        /// <summary>
        /// Sources a text search looks at; a visual search turns on only page content.
        /// </summary>
        private bool m_bSearchPages;
        private bool m_bSearchComments;
        private bool m_bSearchFormFields;
        private bool m_bSearchFilenames;
        private bool m_bSearchFileProperties;

        /// <summary>
        /// Passed unchanged to each visual Search call.
        /// </summary>
        private int m_iVisualSensitivity;
        /// <summary>
        /// Rendering resolution in dots per inch for template and pages; with PDF's 72 points per
        /// inch, pixel rectangles are scaled by 72 divided by this value.
        /// </summary>
        private int m_iVisualResolution;

        /// <summary>
        /// While true, the text unload handler leaves results untouched.
        /// </summary>
        private bool m_bSuppressObsoleteChecking;

        /// <summary>
        /// When a page has more visual hits than this, snippets are cut from one rendering of the
        /// whole page instead of rendering each snippet separately.
        /// </summary>
        protected int m_iPreviewSnippetCountThreshold = 25;

        /// <summary>
        /// Using VisualSearch2 or not
        /// </summary>
        protected bool m_bVisualSearch2;

        public bool VisualSearch2
        {
            get { return m_bVisualSearch2; }
            set { m_bVisualSearch2 = value; }
        }

        /// <summary>
        /// Visual Search config
        /// </summary>
        public VisualSearchConfig VisualSearchConfiguration { get; set; }
        #endregion
        /// <summary>
        /// Decides whether a path belongs to a document management system; such paths are neither
        /// opened by the worker nor matched by file name.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        #region Construction

        /// <summary>
        /// Subscribes to core, document and sign-out events; Dispose must remove the same handlers
        /// because the core objects keep this instance reachable through them.
        /// </summary>
        public SearchManager(IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            VisualSearchConfiguration = new VisualSearchConfig();

            m_oSyncRoot = new object();
            m_oMode = null;
            m_bAllowClose = true;
            m_bPageSetCanCloseDocuments = true;
            m_bPageManagerUpdateSearchResults = true;
            m_bDoGC = true;

            m_oResults = new List<SearchResultDoc>();
            m_oSearchResultsPageList = new List<Page>();

            m_bSuppressObsoleteChecking = false;

            Redline.Core.OnRedlineClosing += m_oRedline_OnRedlineClosing;
            Redline.Core.OnBeforeDocumentRebuild += Core_OnBeforeDocumentRebuild;
            Redline.Core.Documents.OnPageTextDataUnloaded += Documents_OnPageTextDataUnloaded;
            Redline.Core.Documents.OnPageTextDataLoaded += Documents_OnPageTextDataLoaded;
            Redline.Core.Documents.OnBeforeDeletePages += Documents_OnBeforeDeletePages;
            StudioManager.Instance.SignOutEvent += OnSignOut;
        }

        /// <summary>
        /// Detaches every handler the constructor attached; it neither cancels a running search nor
        /// clears the results.
        /// </summary>
        public void Dispose()
        {
            Redline.Core.OnRedlineClosing -= m_oRedline_OnRedlineClosing;
            Redline.Core.OnBeforeDocumentRebuild -= Core_OnBeforeDocumentRebuild;
            Redline.Core.Documents.OnPageTextDataUnloaded -= Documents_OnPageTextDataUnloaded;
            Redline.Core.Documents.OnPageTextDataLoaded -= Documents_OnPageTextDataLoaded;
            Redline.Core.Documents.OnBeforeDeletePages -= Documents_OnBeforeDeletePages;
            StudioManager.Instance.SignOutEvent -= OnSignOut;
        }

        /// <summary>
        /// Stops any running search when the user signs out; the worker ends at its next
        /// cancellation check.
        /// </summary>
        private void OnSignOut(object pSender, EventArgs pEventArgs)
        {
            CancelSearch();
        }

        #endregion

        #region Properties

        public bool SuppressObsoleteChecking
        {
            get { return m_bSuppressObsoleteChecking; }
            set { m_bSuppressObsoleteChecking = value; }
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Removes a text result from the first entry whose document owns the result's page. The
        /// page list is left as it is, no event is raised, and a null result does nothing.
        /// </summary>
        public void RemoveResult(PDFTextResult pResult)
        {
            if (pResult != null)
            {
                foreach (SearchResultDoc oDoc in m_oResults)
                {
                    if (oDoc.Document != null && 
                        oDoc.Document == pResult.Page.Document)
                    {
                        oDoc.Results.Remove(pResult);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the search when the application closes; the worker only stops at its next check,
        /// so it may run briefly after this returns.
        /// </summary>
        private void m_oRedline_OnRedlineClosing()
        {
            CancelSearch();
        }

        /// <summary>
        /// Stops the search before a document is rebuilt; as with closing, the worker ends at its
        /// next check.
        /// </summary>
        private void Core_OnBeforeDocumentRebuild()
        {
            CancelSearch();
        }

        /// <summary>
        /// Brings a document the core collection does not yet contain into view, returning false if
        /// it is already there. Entries are first matched to it by file name, ignoring case: a
        /// path-only entry adopts the document, and an entry that holds it under another name
        /// renames the document to the entry's name.
        /// </summary>
        internal bool TryActivateNewDocument(Document pDoc)
        {
            if (!Redline.Core.Documents.Contains(pDoc))
            {
                // Need to update the file name in the search manager before activating
                // or when we compare in the tab set file changed event, the m_sSilentlyUpdatedFilePath
                // will be null if not set and it will treat it as a file close even tthough it just renamed
                foreach (SearchResultDoc oDoc in m_oResults.ToList())
                {
                    if (oDoc.Document == null &&
                        string.Compare(oDoc.FileName, pDoc.FileName, true) == 0)
                    {
                        // This file was added from current set search so the name was set incorrectly
                        oDoc.Document = pDoc;
                    }
                    else if (oDoc.Document == pDoc &&
                        string.Compare(oDoc.FileName, pDoc.FileName, true) != 0)
                    {
                        // Set the internal pdf document file name b/c open in place
                        // doesn't change these. It stays c:\[GUID].tmp
                        pDoc.SilentlyUpdateFileName(oDoc.FileName);

                        oDoc.Document = pDoc;
                        // The entry is removed and added again, so the same SearchResultDoc
                        // appears once. Iterating a copy (ToList) keeps the loop valid.
                        m_oResults.Remove(oDoc);
                        m_oResults.Add(oDoc); // Add it back in with the correct name so we can activate
                    }
                }
                
                // ActivateNewDocument has to run on the main thread; from another thread it is
                // marshalled through the invoker with the same arguments.
                IMainThreadInvoker loInvoker = Redline.Core.GetInvoker();
                try
                {
                    // Open-in-place is turned off only for the activation and turned back on in
                    // finally, so an exception during activation cannot leave it disabled.
                    DockTabPageSet.SetEnableOpenInPlace(false);
                    if (loInvoker.InvokeRequired)
                    {
                        loInvoker.Invoke(new HandlerDocumentBool(Redline.Core.Documents.ActivateNewDocument),
                            pDoc, false);
                    }
                    else
                    {
                        Redline.Core.Documents.ActivateNewDocument(pDoc, false);
                    }
                }
                finally
                {
                    DockTabPageSet.SetEnableOpenInPlace(true);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops text hits on a page whose text was unloaded, since they point at text data that is
        /// gone. Only pages in m_oSearchResultsPageList are checked, and only the first entry for
        /// the page's document is processed.
        /// </summary>
        private void Documents_OnPageTextDataUnloaded(Page pPage)
        {
            if (m_bSuppressObsoleteChecking)
            {
                return;
            }

            // If this is a page that is being shown in the search results,
            // let everyone know it's gone
            if (m_oSearchResultsPageList.Contains(pPage))
            {
                for (int i = 0; i < m_oResults.Count; i++)
                {
                    SearchResultDoc oDoc = m_oResults[i];
                    if (oDoc.Document != null && oDoc.Document == pPage.Document)
                    {
                        // Walking backwards keeps lower indices valid while removing; each
                        // listener hears about a result with its index before it is removed.
                        for (int k = oDoc.Results.Count - 1; k >= 0; k--)
                        {
                            PDFTextResult oResult = oDoc.Results[k] as PDFTextResult;
                            if (oResult != null && oResult.Page == pPage)
                            {
                                if (OnSearchResultObsolete != null)
                                {
                                    OnSearchResultObsolete.Invoke(oResult, k);
                                }

                                oDoc.Results.RemoveAt(k);
                            }
                        }

                        // An entry left without hits is removed, and its document is closed when
                        // closing is allowed and the core collection does not contain it. The page
                        // itself stays in m_oSearchResultsPageList.
                        if (oDoc.Results.Count == 0)
                        {
                            m_oResults.RemoveAt(i);
                            if (m_bAllowClose && !Redline.Core.Documents.Contains(oDoc.Document))
                            {
                                Redline.Core.Documents.Close(oDoc.Document, false, false, false);
                            }
                        }

                        if (OnSearchResultObsoleteComplete != null)
                        {
                            OnSearchResultObsoleteComplete.Invoke();
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Points the hits on a reloaded page at the new text data instead of dropping them; it
        /// returns early if the page reports its text as not loaded.
        /// </summary>
        private void Documents_OnPageTextDataLoaded(Page pPage, PDFTextData pTextData)
        {
            if (!pPage.IsTextLoaded)
            {
                return;
            }

            PDFTextData oNewData = pTextData;

            // If this is a page that is being shown in the search results,
            // update its results with the new text data
            if (m_oSearchResultsPageList.Contains(pPage))
            {
                foreach (SearchResultDoc oDoc in m_oResults)
                {
                    if (oDoc.Document != null && oDoc.Document == pPage.Document)
                    {
                        for (int i = oDoc.Results.Count - 1; i >= 0; i--)
                        {
                            PDFTextResult oResult = oDoc.Results[i] as PDFTextResult;
                            if (oResult != null && oResult.Page == pPage)
                            {
                                oResult.UpdateWithNewTextData(oNewData);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels a running search before pages are deleted; the worker stops at its next check.
        /// </summary>
        private void Documents_OnBeforeDeletePages(Document pDocument, List<int> pListInt)
        {
            CancelSearch();
        }

        #endregion

        /// <summary>
        /// The live list the worker fills; reading it during a search sees entries being added and
        /// removed.
        /// </summary>
        public List<SearchResultDoc> Results
        {
            get { return m_oResults; }
        }

        /// <summary>
        /// True only while a CurrentSet search gathers its documents and around closes made by the
        /// worker, so other code can ignore those document changes.
        /// </summary>
        internal bool IgnoreDocClose { get; private set; }

        #region Public Functions

        /// <summary>
        /// Only raises a flag; the worker stops at its next check and then raises OnSearchCancel
        /// instead of OnSearchComplete. While idle it has no lasting effect, because every new
        /// search clears the flag.
        /// </summary>
        public void CancelSearch()
        {
            m_bCancelSearch = true;
        }

        /// <summary>
        /// Clears all results and closes documents the core collection does not contain, when
        /// closing is allowed. The list is copied first so closing cannot disturb the loop; fresh
        /// lists are then created and the page manager is told there are no hit pages.
        /// </summary>
        public void ResetResults()
        {
            List<SearchResultDoc> oResultListDoc = new List<SearchResultDoc>(m_oResults);
            m_oResults.Clear();

            foreach (SearchResultDoc oResult in oResultListDoc)
            {
                if (m_bAllowClose &&
                    oResult.Document != null &&
                    !Redline.Core.Documents.Contains(oResult.Document))
                {
                    Redline.Core.Documents.Close(oResult.Document, false, false, false);
                }
            }

            m_oResults = new List<SearchResultDoc>();

            m_oSearchResultsPageList.Clear();
            m_oSearchResultsPageList = null;
            m_oSearchResultsPageList = new List<Page>();

            Redline.Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
        }

        /// <summary>
        /// Forgets results for one document without closing it. Only the first entry for pDoc is
        /// removed, while every page of pDoc leaves the page list; the page manager is notified
        /// only if a page was removed.
        /// </summary>
        public void ResetResults(Document pDoc)
        {
            if (m_oResults.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_oResults.Count; i++)
            {
                if (m_oResults[i].Document == pDoc)
                {
                    m_oResults.RemoveAt(i);
                    break;
                }
            }

            bool pageRemoved = false;
            for (int i = 0; i < m_oSearchResultsPageList.Count; i++)
            {
                if (m_oSearchResultsPageList[i].Document == pDoc)
                {
                    pageRemoved = true;
                    m_oSearchResultsPageList.RemoveAt(i);
                    // Stepping back keeps the element that slid into position i from being
                    // skipped.
                    i--;
                }
            }

            if(pageRemoved)
            {
                Redline.Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
            }
        }

        public bool Searching
        {
            get { return m_bSearching; }
        }

        /// <summary>
        /// Visual search reuses the text-search fields with text options off, searching only page
        /// content. It resets m_bAllowClose, so a previous set or batch search does not leave
        /// closing disabled.
        /// </summary>
        public void Search(SearchModeItem pMode, Page pPage, BBRectangleF pRectangle, int pVisualSensitivity, int pVisualResolution)
        {
            // A request while a search is running is dropped; the caller gets no result and no
            // event for it.
            if (m_bSearching)
            {
                return;
            }

            // Previous results are cleared, and documents only they had open are closed, before
            // the new options are stored.
            ResetResults();

            m_oMode = pMode;
            m_bAllowClose = true;
            m_sTerms = null;
            m_bSearchPages = true;

            m_oVisualPage = pPage;
            m_rVisualRect = pRectangle;

            m_bCaseSensitive = false;
            m_bWholeWordsOnly = false;
            m_bSearchPages = true;
            m_bSearchComments = false;
            m_bSearchFormFields = false;
            m_bSearchFilenames = false;
            m_bSearchFileProperties = false;

            // Sensitivity and resolution are only read on the visual path of SearchThread.
            m_iVisualSensitivity = pVisualSensitivity;
            m_iVisualResolution = pVisualResolution;

            m_bCancelSearch = false;

            UtilitiesFactory.Worker.GetAnalytics()
                .EventTrack(AnalyticsCategory.Search, "VisualSearchPerformed");

            // Set before the thread starts, so a second call made right away is already rejected;
            // the thread runs in the background at below-normal priority and does not keep the
            // process alive.
            m_bSearching = true;
            new Thread(SearchThread)
            {
                IsBackground = true,
                Name = "SearchThread",
                Priority = ThreadPriority.BelowNormal
            }.Start();
        }

        /// <summary>
        /// Text search. StudioProject mode runs StudioSearchThread, which matches project file
        /// paths only; every other mode runs SearchThread. The visual page is cleared so
        /// SearchThread takes the text path.
        /// </summary>
        public void Search(SearchModeItem pMode, string pTerms, bool pCaseSensitive, bool pWholeWordsOnly, bool pSearchPages, bool pSearchComments, bool pSearchFormFields, bool pSearchFilenames, bool pSearchFileProperties)
        {
            if (m_bSearching)
            {
                return;
            }

            ResetResults();

            m_oMode = pMode;
            m_bAllowClose = true;

            m_oVisualPage = null;
            m_rVisualRect = BBRectangleF.Empty;
            m_sTerms = pTerms;

            m_bCaseSensitive = pCaseSensitive;
            m_bWholeWordsOnly = pWholeWordsOnly;
            m_bSearchPages = pSearchPages;
            m_bSearchComments = pSearchComments;
            m_bSearchFormFields = pSearchFormFields;
            m_bSearchFilenames = pSearchFilenames;
            m_bSearchFileProperties = pSearchFileProperties;

            m_bCancelSearch = false;

            UtilitiesFactory.Worker.GetAnalytics()
                .EventTrack(AnalyticsCategory.Search, "TextSearchPerformed");

            m_bSearching = true;
            if (pMode.Mode == SearchModeItem.SearchModeEnum.StudioProject)
            {
                new Thread(StudioSearchThread)
                {
                    IsBackground = true,
                    Name = "SearchThread",
                    Priority = ThreadPriority.BelowNormal
                }.Start();
            }
            else
            {
                new Thread(SearchThread)
                {
                    IsBackground = true,
                    Name = "SearchThread",
                    Priority = ThreadPriority.BelowNormal
                }.Start();
            }
        }

        /// <summary>
        /// Same setup as the text Search overload, but the work runs on pFactory and the returned
        /// Task lets the caller wait for it. Returns null when a search is already running, and
        /// sends no analytics event.
        /// </summary>
        public Task SearchTask(SearchModeItem pMode, string pTerms, bool pCaseSensitive, bool pWholeWordsOnly, bool pSearchPages, bool pSearchComments, bool pSearchFormFields, bool pSearchFilenames, bool pSearchFileProperties, TaskFactory pFactory)
        {
            if (m_bSearching)
            {
                return null;
            }

            ResetResults();

            m_oMode = pMode;
            m_bAllowClose = true;

            m_oVisualPage = null;
            m_rVisualRect = BBRectangleF.Empty;
            m_sTerms = pTerms;

            m_bCaseSensitive = pCaseSensitive;
            m_bWholeWordsOnly = pWholeWordsOnly;
            m_bSearchPages = pSearchPages;
            m_bSearchComments = pSearchComments;
            m_bSearchFormFields = pSearchFormFields;
            m_bSearchFilenames = pSearchFilenames;
            m_bSearchFileProperties = pSearchFileProperties;

            m_bCancelSearch = false;

            m_bSearching = true;
            if (pMode.Mode == SearchModeItem.SearchModeEnum.StudioProject)
            {
                return pFactory.StartNew(StudioSearchThread);
            }
            else
            {
                return pFactory.StartNew(SearchThread);
            }
        }

        #endregion

        #region Private Functions
        
        /// <summary>
        /// Worker for every mode except StudioProject. It gathers entries for the mode and renders
        /// the visual template if one is needed. Then, for each entry, it checks the file name,
        /// opens the file if needed and searches properties and pages. New results go out in
        /// slices, and entries without hits are dropped.
        /// </summary>
        private void SearchThread()
        {
            PageSetBEXFile pageSetBexFile = null;

            try
            {
                lock (m_oSyncRoot)
                {
                    m_bSearching = true;

                    // Lets the Sets tab's page set close documents again, unless a caller turned
                    // this off through PageSetCanCloseDocuments.
                    if (m_bPageSetCanCloseDocuments)
                    {
                        UpdatePageSetCanCloseDocuments(true);
                    }

                    List<string> files = null;

                    switch (m_oMode.Mode)
                    {
                        case SearchModeItem.SearchModeEnum.CurrentFile:
                        case SearchModeItem.SearchModeEnum.CurrentPage:
                        case SearchModeItem.SearchModeEnum.SelectedPages:
                            // The three page-based modes all search the active document; the page
                            // list in m_oMode decides which of its pages.
                            m_oResults.Add(new SearchResultDoc(Redline.Core.ActiveDocument));
                            break;
                        case SearchModeItem.SearchModeEnum.AllFiles:
                            foreach (Document oDoc in Redline.Core.Documents)
                            {
                                m_oResults.Add(new SearchResultDoc(oDoc));
                            }
                            break;
                        case SearchModeItem.SearchModeEnum.CurrentSet:
                            // For a set search closing is turned off both here and in the page
                            // set, so neither the search nor the set closes the set's documents.
                            m_bAllowClose = false;
                            pageSetBexFile = (Redline.Core.DockTabs["Sets"] as DockTabPageSet).PageSetBEXFile;
                            pageSetBexFile.CanCloseDocuments = false;
                            try
                            {
                                // Set this so that the pan zoom events are never fired when getting all 'CurrentSet' files
                                IgnoreDocClose = true;
                                
                                foreach (PageSetDocument oDoc in pageSetBexFile.GetPageSetDocuments())
                                {
                                    // Set members without a file name are left out.
                                    if (oDoc.FileName != null)
                                    {
                                        m_oResults.Add(new PageSetSearchResultDoc(oDoc));
                                    }
                                }
                            }
                            finally
                            {
                                IgnoreDocClose = false;
                            }
                            break;
                        case SearchModeItem.SearchModeEnum.Folder:
                            files = new List<string>();
                            // Only names matching *.pdf are collected; GetFiles skips unreadable
                            // folders without reporting them.
                            GetFiles(files, m_oMode.Folder, "*.pdf", m_oMode.IncludeSubFolders);
                            break;
                        case SearchModeItem.SearchModeEnum.RecentFiles:
                            files = Revu.Application.RecentFileManager.GetRecentFilePaths();
                            break;
                        // A batch search works on a given document without closing it, without
                        // updating the page manager and without forcing garbage collection.
                        case SearchModeItem.SearchModeEnum.BatchDocument:
                            m_bAllowClose = false;
                            m_bPageManagerUpdateSearchResults = false;
                            m_bDoGC = false;
                            m_oResults.Add(new SearchResultDoc(m_oMode.Document));
                            break;
                    }

                    PDFBitmap oTemplate = null;
                    List<Bitmap> oUsedSnippets = null;
                    VisualSearchBase oSearch = null;
                    StringBuilder oDebug = new StringBuilder();
                    DateTime oStart = DateTime.Now;

                    // A visual page selects the visual path: the template is rendered once here
                    // from the chosen rectangle and reused for every page, and oUsedSnippets is
                    // shared by all Search calls.
                    if (m_oVisualPage != null)
                    {
                        if (!VisualSearch2)
                        {
                            oSearch = new VisualSearch();
                        }
                        else
                        {
                            // VisualSearch2 takes the shared configuration and the page the
                            // template came from, and applies that configuration when rendering
                            // the template.
                            oSearch = new VisualSearch2();
                            ((VisualSearch2)oSearch).Configuration = VisualSearchConfiguration;
                            ((VisualSearch2)oSearch).SearchPage = m_oVisualPage;
                            ((VisualSearch2)oSearch).UseSearchConfigWhenRenderingTemplate = true;
                        }

                        oSearch.RenderService = Revu.Application.RenderService;
                        oTemplate = oSearch.RenderTemplate(m_oVisualPage.Document, m_oVisualPage.Index, m_rVisualRect, m_iVisualResolution, false, false, true, AnnotationContextDimInfo.CreateIfActive(m_oVisualPage.Document), ref m_rTemplateRectangle);
                        oUsedSnippets = new List<Bitmap>();
                    }

                    // Folder and recent-file paths reuse a document the core collection already
                    // has open; the other paths become path-only entries that are opened later.
                    if (files != null)
                    {
                        foreach (string f in files)
                        {
                            Document doc = Redline.Core.Documents[f];
                            if (doc != null)
                            {
                                m_oResults.Add(new SearchResultDoc(doc));
                            }
                            else
                            {
                                m_oResults.Add(new SearchResultDoc(f));
                            }
                        }
                    }

                    bool bFirstResult = true;
                    // Taken before entries without hits are removed, so progress is measured
                    // against the starting number of entries. iCounter advances with i but never
                    // steps back, so it keeps counting processed entries while i is lowered after
                    // a removal.
                    float fTotal = m_oResults.Count;
                    int iCounter = 0;

                    for (int i = 0; i < m_oResults.Count; i++, iCounter++)
                    {
                        if (m_bCancelSearch)
                        {
                            break;
                        }

                        string sFilename = null;

                        SearchResultDoc oResultDoc = m_oResults[i];
                        // Names of document management paths are not matched at all, and other
                        // names are matched without their extension.
                        if (m_bSearchFilenames && !_dmsManager.IsADMS(oResultDoc.FileName))
                        {
                            // Always assume it's a PDF for the purposes of searching (so that matches like
                            // "foo.pdf" match against "foo")
                            string fnBase = Path.GetFileNameWithoutExtension(oResultDoc.FileName);
                            if (PDFTextData.StringContains(fnBase, m_sTerms, m_bCaseSensitive, m_bWholeWordsOnly))
                            {
                                sFilename = fnBase + ".pdf";
                            }
                        }

                        // An entry is opened only when some source needs it: a file name hit to
                        // report, file properties, or page content, comments or form fields.
                        bool bDoPageLevelSearch = m_bSearchPages || m_bSearchComments || m_bSearchFormFields;
                        if ((sFilename != null || m_bSearchFileProperties) || bDoPageLevelSearch)
                        {
                            Document oDoc = oResultDoc.Document;
                            // Entries without a document are opened here. Non-PDF files, document
                            // management paths, failed opens and exceptions skip to the next
                            // entry, and the entry stays in the list with no document.
                            if (oDoc == null)
                            {
                                try
                                {
                                    string sExtension = Path.GetExtension(oResultDoc.FileName).ToLower();
                                    if (sExtension != ".pdf")
                                    {
                                        // Skip non pdf documents
                                        continue;
                                    }

                                    if (_dmsManager.IsADMS(oResultDoc.FileName))
                                    {
                                        continue;
                                    }

                                    DocumentOpenResultEnu oResult;
                                    oDoc = oResultDoc.OpenDocument(out oResult);
                                    if (oResult != DocumentOpenResultEnu.Success)
                                    {
                                        continue;
                                    }
                                }
                                catch (Exception e)
                                {
                                    PDFUtil.Report.Err(e);
                                    continue;
                                }
                            }

                            // iResultStartPos counts this entry's results already sent to
                            // listeners; dtResultsLastSent starts at MinValue so the first page
                            // with hits is sent at once.
                            int iResultStartPos = 0;
                            int iResultCount = 0;
                            DateTime dtResultsLastSent = DateTime.MinValue;

                            if (oDoc != null)
                            {
                                try
                                {
                                    if (sFilename != null)
                                    {
                                        // A file name hit is stored as a generic result on the
                                        // first page, labelled with the translated word for file,
                                        // and sent right away as the slice at position 0.
                                        PDFSearchResultGeneric oResult = new PDFSearchResultGeneric(oDoc.DocCatalog.Pages[0], "(" + CoreLoc.Translated.StrFile + ") ", sFilename, m_sTerms, m_bCaseSensitive);
                                        oResultDoc.Results.Add(oResult);
                                        oResultDoc.Document = oDoc;

                                        DoSearchResults(oResultDoc, oResultDoc.Results, 0, 1, bFirstResult);
                                        bFirstResult = false;
                                        iResultStartPos = 1;
                                    }

                                    if (m_bSearchFileProperties)
                                    {
                                        List<PDFSearchResultGeneric> oResults = new List<PDFSearchResultGeneric>();
                                        // Each document information value containing the terms
                                        // becomes one result labelled with its key; all of them
                                        // are added and sent as a single slice.
                                        var oInfo = oDoc.DocumentInfo.GetBuiltAllInInfo();
                                        foreach (string sKey in oInfo.Keys)
                                        {
                                            string sValue = oInfo[sKey];
                                            if (PDFTextData.StringContains(sValue, m_sTerms, m_bCaseSensitive, m_bWholeWordsOnly))
                                            {
                                                string sFileProperty = "(" + CoreLoc.Translated.StrFile + ") (" + sKey + ") ";
                                                PDFSearchResultGeneric oResult = new PDFSearchResultGeneric(oDoc.DocCatalog.Pages[0], sFileProperty, sValue, m_sTerms, m_bCaseSensitive);
                                                oResults.Add(oResult);
                                            }
                                        }
                                        if (oResults.Count > 0)
                                        {
                                            oResultDoc.Results.AddRange(oResults.ToArray());
                                            oResultDoc.Document = oDoc;

                                            DoSearchResults(oResultDoc, oResultDoc.Results, iResultStartPos, oResults.Count, bFirstResult);
                                            bFirstResult = false;
                                            iResultStartPos += oResults.Count;
                                        }
                                    }

                                    // Progress at the start of this entry as a share of all
                                    // entries. Example: the second of four entries has iCounter 1,
                                    // giving 25. A 0 for the first entry is raised to 1.
                                    int startProgress = (int)Math.Round((iCounter / fTotal) * 100);
                                    if (startProgress == 0)
                                    {
                                        startProgress = 1;
                                    }
                                    if (OnProgressUpdate != null)
                                    {
                                        OnProgressUpdate(oDoc, startProgress);
                                    }

                                    if (bDoPageLevelSearch)
                                    {
                                        // A null page list means all pages; indices in a list are
                                        // used as given.
                                        List<int> iPageIndexList = m_oMode.PageList;
                                        if (iPageIndexList == null)
                                        {
                                            iPageIndexList = new List<int>();
                                            for (int p = 0; p < oDoc.DocCatalog.Pages.Count; p++)
                                            {
                                                iPageIndexList.Add(p);
                                            }
                                        }
                                        float fCount = iPageIndexList.Count;
                                        int z = 0;
                                        foreach (int x in iPageIndexList)
                                        {
                                            if (m_bCancelSearch)
                                            {
                                                break;
                                            }

                                            Page oPage = oDoc.DocCatalog.Pages[x];

                                            // Each page covers 1/fCount of this entry's share.
                                            // Example: 4 entries, iCounter 1, 5 pages, z 1: start
                                            // is round((0.25 + 0.2 / 4) * 100) = 30 and end is
                                            // round((0.25 + 0.4 / 4) * 100) = 35.
                                            startProgress = (int)Math.Round(((iCounter / fTotal + (z / fCount) / fTotal) * 100));
                                            int endProgress = (int)Math.Round(((iCounter / fTotal + ((z + 1) / fCount) / fTotal) * 100));
                                            if (endProgress == 0)
                                            {
                                                endProgress = 1;
                                            }

                                            if (m_bCancelSearch)
                                            {
                                                break;
                                            }

                                            // Visual path. progressDiff is the width of this
                                            // page's progress band; the search callbacks multiply
                                            // their own progress value by it and add the result to
                                            // startProgress.
                                            if (oSearch != null)
                                            {
                                                float progressDiff = endProgress - startProgress;

                                                List<BBRectangleF> oWorkRectangles = new List<BBRectangleF>();
                                                if ((oSearch as VisualSearch2) != null)
                                                {
                                                    VisualSearch2 oVSearch = oSearch as VisualSearch2;
                                                    // The search area is built as a new rectangle from
                                                    // the rendered template rectangle, so later changes
                                                    // to it do not touch m_rTemplateRectangle.
                                                    oVSearch.SearchRectangle = new BBRectangleF(m_rTemplateRectangle.X, m_rTemplateRectangle.Y, m_rTemplateRectangle.Width, m_rTemplateRectangle.Height);

                                                    // The template's grey histogram goes to the search.
                                                    // When the configuration's right bound is 0, a band
                                                    // of 10 grey levels either side of GetMaxIndex over
                                                    // 0 to 254 is used, kept within 0 to 254. Example:
                                                    // 250 gives 240 to 254 and 5 gives 0 to 15. The
                                                    // configuration object is shared, so a band set here
                                                    // stays for later pages and searches.
                                                    var templateHistogram = new HistogramGrey(new ImageGrey(oTemplate), true);
                                                    var templateMean = templateHistogram.Mean;
                                                    var templateMax = templateHistogram.GetMaxIndex(0, 254);
                                                    oVSearch.HistogramGrey = templateHistogram;
                                                    if (oVSearch.Configuration.HistogramRight == 0)
                                                    {
                                                        oVSearch.Configuration.HistogramLeft = Math.Max(0, templateMax - 10);
                                                        oVSearch.Configuration.HistogramRight = Math.Max(Math.Min(254, templateMax + 10), oVSearch.Configuration.HistogramLeft);
                                                    }

                                                    Exception oEx = null;
                                                    ImageGrey oImage = null;
                                                    try
                                                    {
                                                        if (oPage != null)
                                                        {
                                                            // The whole page is first rendered in one piece; the
                                                            // two trailing zeros are the offsets for an image
                                                            // starting at the page origin, and the flag tells
                                                            // the search whether this is the template's own
                                                            // page.
                                                            oImage = oVSearch.RenderPage(oDoc, oPage.Index, m_iVisualResolution, AnnotationContextDimInfo.CreateIfActive(oDoc));

                                                            List<VisualSearch2.MatchItem> oMatchItems = null;

                                                            // Matches come back as pixel rectangles in the
                                                            // rendered page; the cancel lambda lets the search
                                                            // stop partway through the page.
                                                            oWorkRectangles =
                                                                oVSearch.Search(oDebug, m_iVisualSensitivity, oImage,
                                                                                oTemplate, oUsedSnippets,
                                                                                pProgress =>
                                                                                    {
                                                                                        float progress = pProgress * progressDiff;
                                                                                        int currentProgress = (int)(startProgress + progress);
                                                                                        if (currentProgress == 0)
                                                                                        {
                                                                                            currentProgress = 1;
                                                                                        }

                                                                                        if (OnProgressUpdate != null)
                                                                                        {
                                                                                            OnProgressUpdate(oDoc, currentProgress);
                                                                                        }
                                                                                    }, () => m_bCancelSearch,
                                                                                ref oMatchItems, oPage == m_oVisualPage, 0, 0);
                                                        }
                                                    }
                                                    catch (Exception ee)
                                                    {
                                                        oEx = ee;
                                                    }

                                                    // Any failure of the one-piece render or search
                                                    // falls back to searching the page in slices, with a
                                                    // garbage collection first to free the failed
                                                    // attempt's memory.
                                                    if (oEx != null)
                                                    {
                                                        // The image seems too big. Let's try to slice the image using different factors.
                                                        GC.Collect();
                                                        GC.WaitForPendingFinalizers();

                                                        // factor takes the values 3, 5 and 7. A pass without
                                                        // exceptions ends the loop, while a failing pass
                                                        // keeps its exception and moves to the next factor.
                                                        // If every pass fails, or a cancel stops the loop
                                                        // after a failure, the last exception is thrown and
                                                        // the entry's catch reports it.
                                                        int factor = 3;
                                                        int maxFactor = 8;
                                                        bool bBreakOut = true;
                                                        oEx = null;
                                                        while (factor <= maxFactor)
                                                        {
                                                            oWorkRectangles = new List<BBRectangleF>();
                                                            bBreakOut = true;
                                                            try
                                                            {
                                                                if (oPage != null)
                                                                {
                                                                    // Slices come from GetPageAreas for this factor and
                                                                    // the template size; each one is rendered and
                                                                    // searched with its X and Y passed as the offset
                                                                    // arguments.
                                                                    List<BBRectangleF> oAreas = oVSearch.GetPageAreas(oDoc, oPage.Index, m_iVisualResolution, factor, (int)m_rTemplateRectangle.Width, (int)m_rTemplateRectangle.Height);
                                                                    int iAreaCount = oAreas.Count;

                                                                    // The page's progress band is split evenly among the
                                                                    // slices. Example: a band of 5 over 4 slices gives
                                                                    // 1.25 each, and the start advances by the truncated
                                                                    // 1 per slice.
                                                                    float localProgressDiff = progressDiff / iAreaCount;
                                                                    int localStartProgress = startProgress;

                                                                    List<VisualSearch2.MatchItem> oMatchItems = null;
                                                                    foreach (BBRectangleF rect in oAreas)
                                                                    {
                                                                        oImage = oVSearch.RenderPageArea(oDoc, oPage.Index, m_iVisualResolution, rect, AnnotationContextDimInfo.CreateIfActive(oDoc));
                                                                        oWorkRectangles = new List<BBRectangleF>();
                                                                        oWorkRectangles =
                                                                            oVSearch.Search(oDebug, m_iVisualSensitivity, oImage,
                                                                                            oTemplate, oUsedSnippets,
                                                                                            pProgress =>
                                                                                                {
                                                                                                    float progress = pProgress * localProgressDiff;
                                                                                                    int currentProgress = (int)(localStartProgress + progress);
                                                                                                    if (currentProgress == 0)
                                                                                                    {
                                                                                                        currentProgress = 1;
                                                                                                    }

                                                                                                    if (OnProgressUpdate != null)
                                                                                                    {
                                                                                                        OnProgressUpdate(oDoc, currentProgress);
                                                                                                    }
                                                                                                }, () => m_bCancelSearch,
                                                                                                  ref oMatchItems, oPage == m_oVisualPage, (int)rect.X, (int)rect.Y);

                                                                        // A collection after each slice frees its rendering
                                                                        // before the next slice is drawn.
                                                                        localStartProgress += (int)localProgressDiff;
                                                                        GC.Collect();
                                                                        GC.WaitForPendingFinalizers();

                                                                        if (m_bCancelSearch)
                                                                        {
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                oEx = e;
                                                                bBreakOut = false;
                                                            }
                                                            // With no exception in this pass the slices for this
                                                            // factor stand, and no further factor is tried.
                                                            if (bBreakOut)
                                                            {
                                                                break;
                                                            }

                                                            // OUt of memory exceptions are for some reason NOT counted as OutOfMemoryExceptions but "General memory exceptions".
                                                            // So - no catch to check for a specific OoM exception :( 
                                                            // The ONLY way to check is to try to double the image size which is prone to raise an OoM.
                                                            factor += 2;

                                                            if (m_bCancelSearch)
                                                            {
                                                                break;
                                                            }
                                                        }

                                                        if (oEx != null)
                                                        {
                                                            // Hm. Apparently, even the sliced image is too large.
                                                            throw oEx;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The first-generation search works on a byte array
                                                    // rendering of the whole page and has no slicing
                                                    // fallback.
                                                    var search = oSearch as VisualSearch;
                                                    
                                                    byte[,] oImage = search.RenderPage(oDoc, oPage.Index, m_iVisualResolution, AnnotationContextDimInfo.CreateIfActive(oDoc));

                                                    oWorkRectangles =
                                                        search.Search(oDebug, m_iVisualSensitivity, oImage,
                                                                       oTemplate, oUsedSnippets,
                                                                       pProgress =>
                                                                       {
                                                                           float progress = pProgress * progressDiff;
                                                                           int currentProgress = (int)(startProgress + progress);
                                                                           if (currentProgress == 0)
                                                                           {
                                                                               currentProgress = 1;
                                                                           }

                                                                           if (OnProgressUpdate != null)
                                                                           {
                                                                               OnProgressUpdate(oDoc, currentProgress);
                                                                           }
                                                                       }, () => m_bCancelSearch);
                                                }

                                                // Converts pixel coordinates at the visual
                                                // resolution into PDF points. Example: at 144 dpi
                                                // the scale is 0.5.
                                                float fScale = 72f / m_iVisualResolution;

                                                // Snippets and the page bitmap are rendered with a
                                                // fresh VisualSearch2 carrying only the render
                                                // service, so the configuration, search page and
                                                // histogram of the search instance are not applied;
                                                // the configured instance is put back after the
                                                // page.
                                                VisualSearch2 oVS2 = null;
                                                if ((oSearch as VisualSearch2) != null)
                                                {
                                                    oVS2 = oSearch as VisualSearch2;
                                                    oSearch = new VisualSearch2();
                                                    oSearch.RenderService = Revu.Application.RenderService;
                                                }    

                                                int iRes = 0;
                                                int iTotalRes = oWorkRectangles.Count;

                                                #region Create bitmap

                                                // With many results, render the whole page once and cut the snippets out of it,
                                                // lowering the scale until the bitmap fits into memory
                                                float fBitmapScale = 2f;
                                                Bitmap oBitmap = null;
                                                if (oWorkRectangles.Count > m_iPreviewSnippetCountThreshold)
                                                {
                                                    // Scales tried are 2, 1.75 and so on down to 0.25,
                                                    // eight in all; a failed allocation or render is
                                                    // discarded with a collection before the next
                                                    // smaller scale. Example: 144 dpi at scale 2 gives 4
                                                    // pixels per point, so a 612 by 792 point page needs
                                                    // a 2448 by 3168 bitmap.
                                                    for (; fBitmapScale >= 0.25; fBitmapScale -= 0.25f)
                                                    {
                                                        GC.Collect();
                                                        GC.WaitForPendingFinalizers();

                                                        if (m_bCancelSearch)
                                                        {
                                                            break;
                                                        }

                                                        try
                                                        {
                                                            float fPageScale = m_iVisualResolution * fBitmapScale / 72f;
                                                            int iBitmapWidth = (int)(oPage.Width * fPageScale);
                                                            int iBitmapHeight = (int)(oPage.Height * fPageScale);
                                                            oBitmap = new Bitmap(iBitmapWidth, iBitmapHeight, PixelFormat.Format32bppArgb);
                                                            ((VisualSearch2)oSearch).RenderPage2Bitmap(oBitmap, oPage, fPageScale, AnnotationContextDimInfo.CreateIfActive(oDoc));
                                                        }
                                                        catch (Exception)
                                                        {
                                                            oBitmap = null;
                                                            GC.Collect();
                                                            GC.WaitForPendingFinalizers();
                                                        }

                                                        if (oBitmap != null)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }

                                                #endregion

                                                // A cancel here leaves the page loop before any
                                                // snippet is made for this page.
                                                if (m_bCancelSearch)
                                                {
                                                    break;
                                                }

                                                foreach (BBRectangleF oRect in oWorkRectangles)
                                                {
                                                    if (m_bCancelSearch)
                                                    {
                                                        break;
                                                    }

                                                    iRes++;
                                                    if (OnProgressUpdateSnippetGeneration != null)
                                                    {
                                                        OnProgressUpdateSnippetGeneration(oDoc, iRes, iTotalRes);
                                                    }

                                                    BBRectangleF rRect;
                                                    // Maps a pixel rectangle with a top-left origin into
                                                    // page points with a bottom-left origin, allowing
                                                    // for page rotation. Example, no rotation at 144
                                                    // dpi: pixels (100, 40, 20, 10) on a 792 point high
                                                    // page give X 50, Y 792 - 50 * 0.5 = 767 and size 10
                                                    // by 5.
                                                    switch (oPage.Rotate % 360)
                                                    {
                                                        case 90:
                                                            rRect = new BBRectangleF(
                                                                oRect.Y * fScale,
                                                                oRect.X * fScale,
                                                                oRect.Height * fScale,
                                                                oRect.Width * fScale);
                                                            break;
                                                        case 180:
                                                            rRect = new BBRectangleF(
                                                                oPage.Width - (oRect.X + oRect.Width) * fScale,
                                                                oRect.Y * fScale,
                                                                oRect.Width * fScale,
                                                                oRect.Height * fScale);
                                                            break;
                                                        case 270:
                                                            rRect = new BBRectangleF(
                                                                oPage.Height - (oRect.Y + oRect.Height) * fScale,
                                                                oPage.Width - (oRect.X + oRect.Width) * fScale,
                                                                oRect.Height * fScale,
                                                                oRect.Width * fScale);
                                                            break;
                                                        default:
                                                            rRect = new BBRectangleF(
                                                                oRect.X * fScale,
                                                                oPage.Height - (oRect.Y + oRect.Height) * fScale,
                                                                oRect.Width * fScale,
                                                                oRect.Height * fScale);
                                                            break;
                                                    }

                                                    // Results are shifted by the crop box origin so they
                                                    // line up with page coordinates when the crop box
                                                    // does not start at 0,0.
                                                    var oCropPoint = oPage.CropBox.Location;
                                                    rRect.X += oCropPoint.X;
                                                    rRect.Y += oCropPoint.Y;

                                                    // Enlarge rect to preview
                                                    BBRectangleF newRect = rRect;
                                                    // The preview area is the hit enlarged by half its
                                                    // width and height for context; on pages turned 90
                                                    // or 270 degrees its width is the height of the
                                                    // rendered view.
                                                    newRect.Inflate(newRect.Width / 2, newRect.Height / 2);

                                                    int rot = oPage.Rotate % 360;
                                                    float templateHeightPoints = newRect.Height;
                                                    if (rot == 90 || rot == 270)
                                                    {
                                                        templateHeightPoints = newRect.Width;
                                                    }

                                                    #region Create snippet

                                                    Bitmap renderedSnippet = null;
                                                    // With a page bitmap the snippet is cut from it: the
                                                    // hit is scaled into bitmap pixels, enlarged the
                                                    // same way and drawn into a bitmap 96 pixels high.
                                                    // Example: an area 48 pixels high gives newRes 2, so
                                                    // a 30 by 48 area becomes 60 by 96.
                                                    if (oBitmap != null)
                                                    {
                                                        // Get a ~96dpi bitmap
                                                        newRect = new BBRectangleF(oRect.X * fBitmapScale, oRect.Y * fBitmapScale
                                                            , oRect.Width * fBitmapScale, oRect.Height * fBitmapScale);
                                                        newRect.Inflate(newRect.Width / 2, newRect.Height / 2);

                                                        float newRes = 96.0f / newRect.Height;

                                                        BBRectangleF buildRectangle = new BBRectangleF(0f, 0f, newRect.Width * newRes, newRect.Height * newRes);
                                                        renderedSnippet = new Bitmap((int)(newRect.Width * newRes), (int)(newRect.Height * newRes));
                                                        CopyRegion(oBitmap, newRect, ref renderedSnippet, buildRectangle);
                                                    }
                                                    else
                                                    {
                                                        BBRectangleF outbound = default(BBRectangleF);
                                                        // Without a page bitmap the area is rendered on its
                                                        // own at a resolution that makes it about 96 pixels
                                                        // high. Example: an area 72 points high gives 96
                                                        // dpi, which is 96 pixels for one inch.
                                                        int snippetDpi = (int)(96.0f / templateHeightPoints * 72);
                                                        renderedSnippet = oSearch.RenderTemplate(oDoc, oPage.Index, newRect, snippetDpi, false,
                                                                                          false, false, AnnotationContextDimInfo.CreateIfActive(oDoc), ref outbound).CopyToBitmap();
                                                    }

                                                    // Add a result
                                                    oResultDoc.Results.Add(new VisualSearchResult(oPage, rRect, renderedSnippet));

                                                    #endregion
                                                }

                                                // The page bitmap is freed once every snippet for
                                                // the page has been cut from it.
                                                if (oBitmap != null)
                                                {
                                                    oBitmap.Dispose();
                                                    oBitmap = null;
                                                }

                                                if (oVS2 != null)
                                                {
                                                    oSearch = oVS2;
                                                }
                                            }
                                            else
                                            {
                                                // Text path. The page is added and announced to the
                                                // page manager before searching, and TextData.Search
                                                // appends its hits straight into the entry's
                                                // Results. If it reports no hit the page is taken
                                                // out again, and text that was not loaded before the
                                                // search is unloaded.
                                                m_oSearchResultsPageList.Add(oPage);

                                                if (m_bPageManagerUpdateSearchResults)
                                                {
                                                    Redline.Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
                                                }

                                                bool wasLoaded = oPage.IsTextLoaded;

                                                PDFTextData oTextData = oPage.TextData;
                                                if (oTextData != null)
                                                {
                                                    if (!oTextData.Search(oResultDoc.Results, m_sTerms,
                                                        m_bCaseSensitive, m_bWholeWordsOnly, m_bSearchPages,
                                                        m_bSearchComments, m_bSearchFormFields))
                                                    {
                                                        // The page added above is the last element, so
                                                        // removing the last one undoes exactly that
                                                        // addition.
                                                        m_oSearchResultsPageList.RemoveAt(m_oSearchResultsPageList.Count - 1);

                                                        if (m_bPageManagerUpdateSearchResults)
                                                        {
                                                            Redline.Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
                                                        }

                                                        if (!wasLoaded)
                                                        {
                                                            oPage.UnloadText();
                                                        }
                                                    }
                                                }
                                            }

                                            // During a long document at most about one slice per
                                            // second is sent; hits from later pages wait for a
                                            // later page or for the send after the loop.
                                            TimeSpan oTs = DateTime.Now - dtResultsLastSent;
                                            if (oTs.TotalSeconds > 1)
                                            {
                                                iResultCount = oResultDoc.Results.Count - iResultStartPos;
                                                if (iResultCount > 0)
                                                {
                                                    oResultDoc.Document = oDoc;
                                                    DoSearchResults(oResultDoc, oResultDoc.Results, iResultStartPos, iResultCount, bFirstResult);
                                                    bFirstResult = false;
                                                    iResultStartPos = oResultDoc.Results.Count;
                                                    dtResultsLastSent = DateTime.Now;
                                                }
                                            }

                                            if (OnProgressUpdate != null)
                                            {
                                                OnProgressUpdate(oDoc, endProgress);
                                            }
                                            z++;
                                        }

                                        // Whatever was found since the last send goes out here, so
                                        // each result is reported once.
                                        iResultCount = oResultDoc.Results.Count - iResultStartPos;
                                        if (iResultCount > 0)
                                        {
                                            oResultDoc.Document = oDoc;
                                            DoSearchResults(oResultDoc, oResultDoc.Results, iResultStartPos, iResultCount, bFirstResult);
                                            bFirstResult = false;
                                        }
                                    }

                                    // An entry with no hits is dropped and i steps back so the
                                    // next entry is not skipped. Its document is closed first when
                                    // closing is allowed and the core collection does not contain
                                    // it; the Count guard keeps RemoveAt off an empty list.
                                    if (oResultDoc.Results.Count == 0)
                                    {
                                        if (m_bAllowClose && !Redline.Core.Documents.Contains(oDoc))
                                        {
                                            try
                                            {
                                                // Set this so that the pan zoom events are never fired when getting all 'CurrentSet' files
                                                IgnoreDocClose = true;
                                                Redline.Core.Documents.Close(oDoc, false, false, true);
                                            }
                                            finally
                                            {
                                                IgnoreDocClose = false;
                                            }
                                        }

                                        if (m_oResults != null && m_oResults.Count > 0)
                                        {
                                            m_oResults.RemoveAt(i);
                                        }
                                        i--;
                                    }
                                    else if (oResultDoc.Document == null)
                                    {
                                        // Entries with hits keep the opened document, which the
                                        // text load and unload handlers and TryActivateNewDocument
                                        // match against.
                                        oResultDoc.Document = oDoc;
                                    }

                                    // A forced collection after each entry releases memory from
                                    // that entry's document and renderings before the next one is
                                    // opened.
                                    if (m_bDoGC)
                                    {
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }
                                }
                                catch (Exception e)
                                {
                                    // After a failure inside an entry the document is closed only
                                    // if the entry never took it over and the core collection does
                                    // not contain it; the entry itself stays in the list.
                                    PDFUtil.Report.Err(e);
                                    if (m_bAllowClose && oResultDoc.Document == null && !Redline.Core.Documents.Contains(oDoc))
                                    {
                                        try
                                        {
                                            IgnoreDocClose = true;
                                            Redline.Core.Documents.Close(oDoc, false, false, true);
                                        }
                                        finally
                                        {
                                            IgnoreDocClose = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Timing goes only into the local debug text, which the visual searches also
                    // write to.
                    TimeSpan oTotal = DateTime.Now - oStart;
                    oDebug.AppendLine("");
                    oDebug.AppendLine("Total Time: " + oTotal.TotalSeconds);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                // Runs however the worker ends, including after exceptions, so Searching becomes
                // false and the end event chosen by the cancel flag fires.
                m_bSearching = false;

                if (m_bCancelSearch)
                {
                    if (OnSearchCancel != null)
                    {
                        OnSearchCancel();
                    }
                }
                else if (OnSearchComplete != null)
                {
                    OnSearchComplete();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the Sets tab is loaded and has a page set file.
        /// </summary>
        void UpdatePageSetCanCloseDocuments(bool pCanCloseDocuments)
        {
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                DockTabPageSet oTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                PageSetBEXFile oPageSetBexFile = oTab.PageSetBEXFile;
                if (oPageSetBexFile != null)
                {
                    oPageSetBexFile.CanCloseDocuments = pCanCloseDocuments;
                }
            }
        }

        /// <summary>
        /// Write-only switch read at the start of each SearchThread run.
        /// </summary>
        public bool PageSetCanCloseDocuments
        {
            set { m_bPageSetCanCloseDocuments = value; }
        }

        /// <summary>
        /// Searches file paths of the active tab's project, not file content. It lists the
        /// project's folder contents for the signed-in email, deserializes the XML reply and
        /// iterates the files of its first folder; an early return still runs the finally block and
        /// raises the end event.
        /// </summary>
        private void StudioSearchThread()
        {
            m_bSearching = true;
            OnStudioSearchBegin();

            try
            {
                string projectId = StudioManager.Instance.GetActiveTabProjectId();
                if (string.IsNullOrEmpty(projectId))
                {
                    return;
                }
                
                StudioProjectViewModel activeProject;
                if (!StudioManager.Instance.StudioViewModel.ActiveProjects.TryGetValue(projectId, out activeProject))
                {
                    return;
                }

                ProjectFileIterator oProjectFileIterator =
                    new ProjectFileIterator(
                        Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(
                            StudioManager.Instance.ResolveStudioCacheService().ListProjectFolderContents(
                                StudioManager.Instance.ResolveCredentialsProvider().Email,
                                activeProject.Project.Id.Value,
                                0, true)).ProjectFolders[0]);

               
                int iDocCount = 0;
                int iDocLastSent = 0;

                List<APDFSearchResult> searchResults = new List<APDFSearchResult>();
                foreach (ProjectFile oFile in oProjectFileIterator)
                {
                    if (m_bCancelSearch)
                    {
                        break;
                    }
                    
                    ++iDocCount;
                    string sFilePath = oFile.Path;
                    
                    // Case-insensitive matching lowers both strings; startIndex is where the terms
                    // begin in the path and is stored with the length of the terms.
                    if ((m_bCaseSensitive && sFilePath.Contains(m_sTerms)) ||
                        (!m_bCaseSensitive && sFilePath.ToLower().Contains(m_sTerms.ToLower())))
                    {
                        int startIndex = 0;
                        if (m_bCaseSensitive)
                        {
                            startIndex = sFilePath.IndexOf(m_sTerms);
                        }
                        else
                        {
                            startIndex = sFilePath.ToLower().IndexOf(m_sTerms.ToLower());
                        }
                        searchResults.Add(new StudioSearchResult(sFilePath, startIndex, m_sTerms.Length, oFile.ID, projectId));

                        // With 25 files or fewer each match is sent at once; otherwise a match
                        // triggers a send only when the running file count is a multiple of the
                        // file count divided by 25. Example: 100 files give a step of 4, so a
                        // match at file 8 sends everything gathered, with 8 minus the last sent
                        // count as files searched.
                        bool bSend = oProjectFileIterator.Count() <= 25 ||
                            iDocCount % (oProjectFileIterator.Count() / 25) == 0;

                        if (bSend)
                        {
                            // A copy is sent and the working list is cleared, so listeners keep
                            // the batch they were given.
                            DoStudioSearchResults(searchResults.ToList(), iDocCount - iDocLastSent);
                            iDocLastSent = iDocCount;
                            searchResults.Clear();
                        }
                    }
                }

                // The last batch carries the remaining matches and the files searched since the
                // previous batch, even when it holds no matches.
                DoStudioSearchResults(searchResults.ToList(), iDocCount - iDocLastSent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                m_bSearching = false;

                if (m_bCancelSearch)
                {
                    OnSearchCancel();
                }
                else if (OnSearchComplete != null)
                {
                    OnSearchComplete();
                }
            }
        }

        /// <summary>
        /// Draws srcRegion of the source scaled to fill destRegion of the destination, both
        /// measured in pixels; the Graphics object is disposed after the draw.
        /// </summary>
        private static void CopyRegion(Bitmap srcBitmap, BBRectangleF srcRegion, ref Bitmap destBitmap, BBRectangleF destRegion)
        {
            using (Graphics destGraphics = Graphics.FromImage(destBitmap))
            {
                destGraphics.DrawImage(srcBitmap, destRegion.ToGDI(), srcRegion.ToGDI(), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Collects matching files from pDirectory and, if asked, from every subfolder recursively.
        /// Errors are swallowed separately for listing files and for listing folders, so an
        /// unreadable folder adds nothing but does not stop the rest.
        /// </summary>
        private void GetFiles(List<string> pFiles, string pDirectory, string pSearchPattern, bool pIncludeSubFolders)
        {
            try
            {
                string[] files = BBDirectory.GetFilesSafe(pDirectory, pSearchPattern);

                pFiles.AddRange(files);
            }
            catch
            {
            }
            try
            {
                if (pIncludeSubFolders)
                {
                    string[] folders = Directory.GetDirectories(pDirectory);
                    foreach (string folder in folders)
                    {
                        GetFiles(pFiles, folder, pSearchPattern, pIncludeSubFolders);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Suppressed once cancellation was requested, so no batch reaches listeners after a
        /// cancel.
        /// </summary>
        private void DoStudioSearchResults(List<APDFSearchResult> pSearchResults, int pDocumentsSearched)
        {
            if (OnStudioSearchResults != null && !m_bCancelSearch)
            {
                OnStudioSearchResults(pSearchResults, pDocumentsSearched);
            }
        }

        /// <summary>
        /// Forwards a slice of one entry's results to listeners; pStartPos and pCount index into
        /// pSearchResults.
        /// </summary>
        private void DoSearchResults(SearchResultDoc pResult, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
        {
            if (OnSearchResults != null)
            {
                OnSearchResults(pResult, pSearchResults, pStartPos, pCount, pIsFirst);
            }
        }

        #endregion
    }
}
