/*
 * Runs text searches over PDF documents on a background thread, keeps the hits per document, and
 * draws each hit as a tree-list row with the match highlighted. Search stores the options, clears
 * old results and starts SearchThread. SearchThread walks the SearchResultDoc entries in
 * m_oResults, opens files that have no Document yet, and collects file-name, document-info and
 * page hits. It reports them in batches through OnSearchResults and OnProgressUpdate.
 * m_oSearchResultsPageList holds the pages the search has kept and is passed to Core.PageManager
 * after each change, while the page-text unload and load handlers keep stored hits in step with
 * page text.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


using DradeZa;
using static DradeZa.Documents;
using DradeZa.Util;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Fonts.TextData;

using System.Windows.Forms.VisualStyles;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Utilities.UI;

namespace Mirilix.Viewer
{
  using static Mirilix.Framework.Redline;

  /// <summary>
  /// SearchManager handles:
  /// <list type=">removing search highlightings when redline is closed"></list>
  /// <list type="removing search results when new pages are loaded"></list>
  /// <list type="removing search results when new document is loaded"></list>
  /// <list type="cancelling search when new document is loaded"></list>
  /// <list type="handling search functionality"></list>
  /// </summary>
  public class SearchManager
  {
    #region Search Handlers

    /// <param name="pCount">The number of results in this batch</param>
    /// <param name="pIsFirst">True if this is the first batch for the current file, false otherwise</param>
    public delegate void SearchResultsHandler(Document pDocument, List<APDFSearchResult> pSearchResults, int pStartPos,
      int pCount, bool pIsFirst);

    public delegate void SearchResultHandler(APDFSearchResult pSearchResult, int pIndex);

    public delegate void SearchHandler();

    /// <summary>
    /// SearchThread reports a value of at least 1, computed as the share of finished files plus the
    /// share of pages of the current file, times 100.
    /// </summary>
    public delegate void SearchProgressHandler(Document pDocument, int pProgress);  //   <0 > 100 >

    #endregion

    #region Embedded Classes

    #region SearchDestinationItem

    /// <summary>
    /// Describes where a search runs; the folder and subfolder settings are filled only by the
    /// three-argument constructor, and the one-argument constructor leaves them null and false.
    /// </summary>
    public class SearchModeItem
    {
      public enum SearchModeEnum
      {
        CurrentFile,
        AllFiles,
        Folder,
        RecentFiles
      }


      private SearchModeEnum m_eMode;
      private string m_sFolder;
      private bool m_bIncludeFolders;

      public SearchModeItem(SearchModeEnum pMode)
      {
        m_eMode = pMode;
        m_sFolder = null;
        m_bIncludeFolders = false;
      }

      public SearchModeItem(SearchModeEnum pMode, string pFolder, bool pIncludeSubFolders)
      {
        m_eMode = pMode;
        m_sFolder = pFolder;
        m_bIncludeFolders = pIncludeSubFolders;
      }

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
    }

    #endregion

    #region SearchResultFile

    /// <summary>
    /// Holds the hits for one file; an entry made from a file name has no Document until
    /// TryActivateNewDocument or SearchThread attaches one.
    /// </summary>
    public class SearchResultDoc
    {
      private Document m_oDoc;
      private string m_sFileName;
      private List<APDFSearchResult> m_oResults;


      public SearchResultDoc(string pFileName)
      {
        m_oDoc = null;
        m_sFileName = pFileName;
        m_oResults = new List<APDFSearchResult>();
      }

      /// <summary>
      /// Dereferences pDoc for its file name, so a null document throws NullReferenceException; in
      /// CurrentFile mode that happens when Core.ActiveDocument is null and is caught by
      /// SearchThread's outer handler.
      /// </summary>
      public SearchResultDoc(Document pDoc)
      {
        m_oDoc = pDoc;
        m_sFileName = pDoc.FileName;
        m_oResults = new List<APDFSearchResult>();
      }

      public Document Document
      {
        get { return m_oDoc; }
        // Internal so that only this assembly, here TryActivateNewDocument and SearchThread, can
        // attach an opened document to an entry that was created from a file name.
        internal set { m_oDoc = value; }
      }

      public string FileName
      {
        get { return m_sFileName; }
      }

      public List<APDFSearchResult> Results
      {
        get { return m_oResults; }
      }
    }

    #endregion

    #endregion

    #region Events

    #region SearchResults

    /// <summary>
    /// Raised with the whole result list plus a start index and a count, so subscribers read only
    /// the slice pSearchResults[pStartPos .. pStartPos + pCount - 1] as new.
    /// </summary>
    public event SearchResultsHandler OnSearchResults;

    /// <summary>
    /// Removes pResult from the first entry whose Document is the result's page document; entries
    /// without a Document are skipped. A null result does nothing, and the entry stays in
    /// m_oResults even when its list becomes empty.
    /// </summary>
    public void RemoveResult(PDFTextResult pResult)
    {
      if (pResult != null)
      {
        foreach (SearchResultDoc resultDoc in m_oResults)
        {
          if (resultDoc.Document != null && resultDoc.Document == pResult.Page.Document)
          {
            resultDoc.Results.Remove(pResult);

            break;
          }
        }
      }
    }

    /// <summary>
    /// Raised with the hit and its current index in its document's list just before
    /// Documents_OnPageTextDataUnloaded removes it, so the index still points at that hit.
    /// </summary>
    public event SearchResultHandler OnSearchResultObsolete;

    public event SearchHandler OnSearchResultObsoleteComplete;

    #endregion

    #region SearchCancel

    public event SearchHandler OnSearchCancel;

    #endregion

    #region SearchComplete

    public event SearchHandler OnSearchComplete;

    #endregion

    #region ProgressUpdate

    public event SearchProgressHandler OnProgressUpdate;

    #endregion

    #endregion

    #region Constructor and Destructor

    /// <summary>
    /// Hooks redline closing and page text loading and unloading on Core, so the manager reacts to
    /// those events from the moment it is built.
    /// </summary>
    public SearchManager()
    {
      m_oSyncRoot = new object();

      m_oMode = null;
      m_oResults = new List<SearchResultDoc>();
      m_oSearchResultsPageList = new List<Page>();

      m_bSuppressObsoleteChecking = false;

      Core.OnRedlineClosing += m_oRedline_OnRedlineClosing;

      Core.Documents.OnPageTextDataUnloaded += Documents_OnPageTextDataUnloaded;

      Core.Documents.OnPageTextDataLoaded += Documents_OnPageTextDataLoaded;
    }

    /// <summary>
    /// While true, unloading a page's text leaves the stored hits and the obsolete events
    /// untouched.
    /// </summary>
    public bool SuppressObsoleteChecking
    {
      get { return m_bSuppressObsoleteChecking; }
      set { m_bSuppressObsoleteChecking = value; }
    }

    /// <summary>
    /// Only sets the cancel flag; a running SearchThread notices it before its next file or page.
    /// </summary>
    private void m_oRedline_OnRedlineClosing()
    {
      CancelSearch();
    }

    #endregion

    /// <summary>
    /// Returns false and does nothing when Core.Documents already contains pDoc. Otherwise it
    /// attaches pDoc to each entry with no Document and the same file name, activates pDoc on the
    /// main thread, and returns true.
    /// </summary>
    internal bool TryActivateNewDocument(Document pDoc)
    {
      if (!Core.Documents.Contains(pDoc))
      {
        foreach (SearchResultDoc resultDoc in m_oResults)
        {
          // Compares file names ignoring case, so "A.pdf" and "a.PDF" match; more than one entry
          // can match and all of them get pDoc.
          if (resultDoc.Document == null && string.Compare(resultDoc.FileName, pDoc.FileName, true) == 0)
          {
            resultDoc.Document = pDoc;
          }
        }

        Mirilix.Core.Utilities.IMainThreadInvoker invoker = Core.GetInvoker();

        // ActivateNewDocument is marshalled through the invoker when called off the main thread,
        // for example from a search-result handler.
        if (invoker.InvokeRequired)
          invoker.Invoke(new HandlerDocumentBool(Core.Documents.ActivateNewDocument), new object[] { pDoc, false });
        else
          Core.Documents.ActivateNewDocument(pDoc, false);

        return true;
      }
      return false;
    }

    #region Page Load for Search Highlight Removal

    /// <summary>
    /// Removes any search highlightings for the page, even if the page is not part of a set.  
    /// But only if the page is part of the search results currently being displayed.
    /// </summary>
    /// <param name="pPage"></param>
    private void Documents_OnPageTextDataUnloaded(Page pPage)
    {
      // Nothing is removed while obsolete checking is suppressed.
      if (m_bSuppressObsoleteChecking)
        return;

      // Pages the search never kept cannot hold hits, so their unloading is ignored.
      if (m_oSearchResultsPageList.Contains(pPage))
      {
        for (int i = 0; i < m_oResults.Count; i++)
        {
          SearchResultDoc resultDoc = m_oResults[i];
          if (resultDoc.Document != null && resultDoc.Document == pPage.Document)
          {
            // Walks backwards so RemoveAt(j) does not shift the hits still to be visited, and j
            // passed to OnSearchResultObsolete is the hit's index before removal.
            for (int j = resultDoc.Results.Count - 1; j >= 0; j--)
            {
              PDFTextResult result = resultDoc.Results[j] as PDFTextResult;
              if (result != null)
              {
                if (result.Page == pPage)
                {
                  if (OnSearchResultObsolete != null)
                    OnSearchResultObsolete(result, j);

                  resultDoc.Results.RemoveAt(j);
                }
              }
            }

            // An entry left with no hits is dropped, and its document is closed when
            // Core.Documents does not contain it.
            if (resultDoc.Results.Count == 0)
            {
              m_oResults.RemoveAt(i);
              if (!Core.Documents.Contains(resultDoc.Document))
                Core.Documents.Close(resultDoc.Document, false);
            }

            // Raised once after all of this page's hits are gone, so subscribers can refresh in
            // one pass.
            if (OnSearchResultObsoleteComplete != null)
              OnSearchResultObsoleteComplete();

            // At most one entry per document is handled.
            break;
          }
        }
      }
    }

    private void Documents_OnPageTextDataLoaded(Page pPage, PDFTextData pTextData)
    {
      // Stops when the page reports its text as not loaded, even though text data was passed in.
      if (!pPage.IsTextLoaded)
        return;

      PDFTextData textData = pTextData;

      // Only hits on this page are refreshed; each PDFTextResult rebuilds itself from the new text
      // data through UpdateWithNewTextData.
      if (m_oSearchResultsPageList.Contains(pPage))
      {
        foreach (SearchResultDoc resultDoc in m_oResults)
        {
          if (resultDoc.Document != null && resultDoc.Document == pPage.Document)
          {
            for (int i = resultDoc.Results.Count - 1; i >= 0; i--)
            {
              PDFTextResult result = resultDoc.Results[i] as PDFTextResult;

              if (result != null)
              {
                if (result.Page == pPage)
                  result.UpdateWithNewTextData(textData);
              }
            }

            return; //We are done...
          }
        }
      }
    }

    #endregion

    #region Search

    /// <summary>
    /// SearchThread holds this lock for a whole search; no other method in this class takes it.
    /// </summary>
    private object m_oSyncRoot;

    /// <summary>
    /// Set by Search before the thread starts and cleared in SearchThread's finally block; Search
    /// returns at once while it is true.
    /// </summary>
    private bool m_bSearching;
    /// <summary>
    /// Polled by SearchThread before each file and each page; Search clears it before starting a
    /// new thread.
    /// </summary>
    private bool m_bCancelSearch;

    private List<SearchResultDoc> m_oResults;
    /// <summary>
    /// Pages that the search has kept, in order; it is read by the page text handlers and sent to
    /// Core.PageManager after each change.
    /// </summary>
    private List<Page> m_oSearchResultsPageList;

    private SearchModeItem m_oMode;

    private string m_sTerms;
    private bool m_bCaseSensitive;
    private bool m_bWholeWordsOnly;

    private bool m_bSearchPages;
    private bool m_bSearchComments;
    private bool m_bSearchFormFields;
    private bool m_bSearchFileProperties;
    private bool m_bSearchFilenames;

    private bool m_bSuppressObsoleteChecking;

    public List<SearchResultDoc> Results
    {
      get { return m_oResults; }
    }

    /// <summary>
    /// Does not wait; SearchThread raises OnSearchCancel when it stops.
    /// </summary>
    public void CancelSearch() { m_bCancelSearch = true; }

    /// <summary>
    /// Closes result documents that Core.Documents does not contain, then swaps both lists for new
    /// empty ones. Callers still holding the old lists, through Results or DoSearchResultsUpdated,
    /// see them empty.
    /// </summary>
    public void ResetResults()
    {
      foreach (SearchResultDoc doc in m_oResults)
      {
        if (doc.Document != null && !Core.Documents.Contains(doc.Document))
          Core.Documents.Close(doc.Document, false);
      }

      m_oResults.Clear();
      m_oResults = null;

      m_oResults = new List<SearchResultDoc>();

      m_oSearchResultsPageList.Clear();
      m_oSearchResultsPageList = null;

      m_oSearchResultsPageList = new List<Page>();

      // Core.PageManager is handed the new empty page list, so pages stop showing search hits.
      Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
    }

    /// <summary>
    /// Removes the first entry for pDoc and every kept page of pDoc, but unlike ResetResults() it
    /// does not close the document.
    /// </summary>
    public void ResetResults(Document pDoc)
    {
      if (m_oResults.Count == 0)
        return;

      for (int i = 0; i < m_oResults.Count; i++)
      {
        SearchResultDoc result = m_oResults[i];
        if (result.Document == pDoc)
        {
          m_oResults.RemoveAt(i);
          break;
        }
      }

      bool removed = false;
      // The i-- after RemoveAt keeps the loop on the element that moved into the freed slot; for
      // pages [A1, A2, B1] of documents A and B, removing A leaves [B1].
      for (int i = 0; i < m_oSearchResultsPageList.Count; i++)
      {
        Page page = m_oSearchResultsPageList[i];
        if (page.Document == pDoc)
        {
          removed = true;
          m_oSearchResultsPageList.RemoveAt(i);
          i--;
        }
      }
      
      // Core.PageManager is told only when a page of pDoc was actually removed.
      if (removed)
        Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);
    }

    public bool Searching
    {
      get { return m_bSearching; }
    }

    /// <summary>
    /// Ignored while a search is running. Otherwise it clears earlier results, stores every option
    /// in fields read by SearchThread, and starts a background thread below normal priority, so
    /// closing the application does not wait for it.
    /// </summary>
    public void Search(SearchModeItem pMode, 
      string pTerms, bool pCaseSensitive, bool pWholeWordsOnly, 
      bool pSearchPages, bool pSearchComments, bool pSearchFormFields, 
      bool pSearchFilenames, bool pSearchFileProperties)
    {
      if (m_bSearching)
        return;

      ResetResults();

      m_oMode = pMode;

      m_sTerms = pTerms;
      m_bCaseSensitive = pCaseSensitive;
      m_bWholeWordsOnly = pWholeWordsOnly;

      m_bSearchPages = pSearchPages;
      m_bSearchComments = pSearchComments;
      m_bSearchFormFields = pSearchFormFields;
      m_bSearchFileProperties = pSearchFileProperties;
      m_bSearchFilenames = pSearchFilenames;

      // Both flags are set before the thread starts, so Searching is already true when Search
      // returns.
      m_bCancelSearch = false;
      m_bSearching = true;
      Thread thread = new Thread(SearchThread);
      thread.IsBackground = true;
      thread.Name = "SearchThread";
      thread.Priority = ThreadPriority.BelowNormal;
      thread.Start();
    }

    /// <summary>
    /// Each file gets up to three kinds of hits in this order, the file name, document-info values
    /// and then page text, all appended to one list. currentCount tracks how many of them have
    /// already been reported.
    /// </summary>
    private void SearchThread()
    {
      DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);

      try
      {
        lock (m_oSyncRoot)
        {
          SearchModeItem.SearchModeEnum eSearchMode = m_oMode.Mode;

          if (eSearchMode == SearchModeItem.SearchModeEnum.CurrentFile)
          {
            // CurrentFile mode searches the active document; the loop below then runs over
            // whatever entries m_oResults holds.
            m_oResults.Add(new SearchResultDoc(Core.ActiveDocument));
          }

          // Set once before the file loop, so only the first batch of the whole search is reported
          // with pIsFirst true.
          bool isFirst = true;

          // Kept as a float so currentFile / totalFiles is a fraction; with 4 entries and
          // currentFile 1 it gives 0.25. It is read before any entry is removed, so removals do
          // not change it.
          float totalFiles = m_oResults.Count;

          int currentFile = 0;

          // A continue still runs i++ and currentFile++, so skipped files count toward progress.
          for (int i = 0; i < m_oResults.Count; i++, currentFile++)
          {
            if (m_bCancelSearch)
              break;

            string fileName = null;

            SearchResultDoc resultDoc = m_oResults[i];

            // Only the name part is matched; for "C:\docs\report.pdf" and the term "report",
            // fileName becomes "report.pdf".
            if (m_bSearchFilenames)
            {
              string name = Path.GetFileName(resultDoc.FileName);
              if (PDFTextData.StringContains(name, m_sTerms, m_bCaseSensitive, m_bWholeWordsOnly))
                fileName = name;
            }
            
            //fileName can be null, we also need to search for file properties.
            bool isPagesSearching = m_bSearchPages || m_bSearchComments || m_bSearchFormFields;
            // Files with no name match are still opened when file properties or page content must
            // be searched.
            if (fileName != null || m_bSearchFileProperties || isPagesSearching)
            {
              Document doc = resultDoc.Document;

              if (doc == null)
              {
                try
                {
                  // Paths that the DMS manager recognises are skipped without being opened.
                  if (Core.DMSManager.IsADMS(resultDoc.FileName))
                  {
                    continue;
                  }
                  doc = Core.Documents.Open(resultDoc.FileName, true, out openResult, null);
                  // Any open result other than the default value skips the file and adds no hits.
                  if (openResult != default(DocumentOpenResultEnu))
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

              int currentCount = 0;
              int newResults = 0;
              
              DateTime lastGUI = DateTime.MinValue;

              if (doc != null)
              {
                try
                {
                  if (fileName != null)
                  {
                    // The file-name hit is anchored on the first page and is always the first hit
                    // of its entry, so it is reported at start index 0.
                    PDFSearchResultGeneric result = new PDFSearchResultGeneric(doc.DocCatalog.Pages[0],
                      "(" + Mirilix.Viewer.Properties.Resources.StrFile + ") ", fileName, m_sTerms, m_bCaseSensitive);
                    resultDoc.Results.Add(result);

                    DoSearchResults(doc, resultDoc.Results, 0, 1, true);

                    isFirst = false;

                    currentCount = 1;
                  }

                  // Each built-in info value that matches becomes one hit labelled with its key.
                  // With two matching keys after a file-name hit, they land at indexes 1 and 2 and
                  // currentCount ends at 3.
                  if (m_bSearchFileProperties)
                  {
                    List<PDFSearchResultGeneric> fileResults = new List<PDFSearchResultGeneric>();

                    Dictionary<String, String> infoDict = doc.DocumentInfo.GetBuiltAllInInfo();

                    foreach (String key in infoDict.Keys)
                    {
                      String value = infoDict[key];
                      if (PDFTextData.StringContains(value, m_sTerms, m_bCaseSensitive, m_bWholeWordsOnly))
                      {
                        String str = "(" + Mirilix.Viewer.Properties.Resources.StrFile + ") (" + key + ") ";
                        PDFSearchResultGeneric result = new PDFSearchResultGeneric(doc.DocCatalog.Pages[0],
                          str, value, m_sTerms, m_bCaseSensitive);
                        fileResults.Add(result);
                      }
                    }

                    if (fileResults.Count > 0)
                    {
                      resultDoc.Results.AddRange(fileResults.ToArray());
                      DoSearchResults(doc, resultDoc.Results, currentCount, fileResults.Count, isFirst);

                      isFirst = false;

                      currentCount += fileResults.Count;
                    }
                  }

                  // Progress at the start of a file; the first file gives 0, which is raised to 1.
                  int progress = (int)Math.Round((currentFile / totalFiles) * 100f);
                  if (progress == 0)
                  {
                    progress = 1;
                  }
                  if (OnProgressUpdate != null)
                  {
                    OnProgressUpdate(doc, progress);
                  }

                  if (isPagesSearching)
                  {
                    float totalPages = doc.DocCatalog.Pages.Count;

                    foreach (Page page in doc.DocCatalog.Pages)
                    {
                      if (m_bCancelSearch)
                        break;

                      // The page is kept and announced before it is searched, and dropped again
                      // below when the search finds nothing.
                      m_oSearchResultsPageList.Add(page);

                      Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);

                      // Records whether text was loaded before TextData is read, so text that was
                      // not loaded beforehand is unloaded again when the page yields no hits.
                      bool wasPageLoaded = page.IsTextLoaded;

                      PDFTextData textData = page.TextData;

                      // Search appends hits to resultDoc.Results and returns false when it adds
                      // none; a null TextData leaves the page kept.
                      if (textData != null && !textData.Search(resultDoc.Results, m_sTerms, m_bCaseSensitive, m_bWholeWordsOnly,
                        m_bSearchPages, m_bSearchComments, m_bSearchFormFields))
                      {
                        m_oSearchResultsPageList.RemoveAt(m_oSearchResultsPageList.Count - 1);

                        Core.PageManager.DoSearchResultsUpdated(m_oSearchResultsPageList);

                        if (false == wasPageLoaded)
                          page.UnloadText();
                      }

                      // Hits are reported at most about once a second. Because lastGUI starts at
                      // DateTime.MinValue, the first page of each file reports at once.
                      if ((DateTime.Now - lastGUI).TotalSeconds > 1)
                      {
                        newResults = resultDoc.Results.Count - currentCount;

                        if (newResults > 0)
                        {
                          DoSearchResults(doc, resultDoc.Results, currentCount, newResults, isFirst);
                          isFirst = false;
                        }

                        // Advances currentCount even when nothing was new, so the next batch
                        // starts after the last reported hit.
                        currentCount = resultDoc.Results.Count;

                        lastGUI = DateTime.Now;
                      }

                      // Adds the page share of the current file; with 4 files, currentFile 1, page
                      // index 2 and 10 pages, it gives (0.25 + 0.2 / 4) * 100 = 30.
                      progress =
                        (int)Math.Round(((currentFile / totalFiles) + ((page.Index / totalPages) / totalFiles)) * 100f);
                      if (progress == 0)
                      {
                        progress = 1;
                      }
                      if (OnProgressUpdate != null)
                      {
                        OnProgressUpdate(doc, progress);
                      }
                    }

                    // Sends the hits found since the last timed report, so no hit stays unreported
                    // when the page loop ends.
                    newResults = resultDoc.Results.Count - currentCount;

                    if (newResults > 0)
                    {
                      DoSearchResults(doc, resultDoc.Results, currentCount, newResults, isFirst);
                      isFirst = false;
                    }
                  }

                  // A file without hits is closed when Core.Documents does not contain it, and its
                  // entry is removed. i-- keeps the next entry from being skipped, while
                  // currentFile keeps counting.
                  if (resultDoc.Results.Count == 0)
                  {
                    if (!Core.Documents.Contains(doc))
                      Core.Documents.Close(doc, false);

                    m_oResults.RemoveAt(i);

                    i--;
                  }
                  else if (resultDoc.Document == null)
                  {
                    resultDoc.Document = doc;
                  }

                  // Forces a collection and waits for finalizers after each file before the next
                  // one is opened.
                  GC.Collect();

                  GC.WaitForPendingFinalizers();
                }
                catch (Exception e)
                {
                  PDFUtil.Report.Err(e);

                  // On an error the opened document is still attached to its entry, so the hits
                  // found so far keep their document.
                  if (resultDoc.Document == null)
                    resultDoc.Document = doc;
                }
              }
            }
          }
        }
      }
      catch (Exception x)
      {
        PDFUtil.Report.Err(x);
      }
      finally
      {
        // Cleared before the final event so handlers of OnSearchCancel and OnSearchComplete can
        // start a new search. Exactly one of the two events is raised, even after an exception.
        m_bSearching = false;

        if (m_bCancelSearch)
        {
          if (OnSearchCancel != null)
            OnSearchCancel();
        }
        else
        {
          if (OnSearchComplete != null)
            OnSearchComplete();
        }
      }
    }

    /// <summary>
    /// Appends the files matching pSearchPattern in pDirectory, then recurses into each
    /// subdirectory when pIncludeSubFolders is set, so parent files come before their subfolders'
    /// files. Directory errors propagate to the caller.
    /// </summary>
    private void GetFiles(List<string> pFiles, string pDirectory, string pSearchPattern, bool pIncludeSubFolders)
    {
      String[] files = Directory.GetFiles(pDirectory, pSearchPattern);

      pFiles.AddRange(files);

      if (pIncludeSubFolders)
      {
        String[] directories = Directory.GetDirectories(pDirectory);

        foreach (String subdir in directories)
        {
          GetFiles(pFiles, subdir, pSearchPattern, pIncludeSubFolders);
        }
      }
    }

    /// <summary>
    /// Does nothing without subscribers. Called from SearchThread, so handlers run on the search
    /// thread rather than the UI thread.
    /// </summary>
    private void DoSearchResults(Document pDocument, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
    {
      if (OnSearchResults != null)
        OnSearchResults(pDocument, pSearchResults, pStartPos, pCount, pIsFirst);
    }

    #endregion
  }


  #region TLSubItemSearchResult

  /// <summary>
  /// A checkbox cell in the tree list that paints one hit as three text pieces, the text before the
  /// match, the match in blue and the text after it.
  /// </summary>
  internal class TLSubItemSearchResult : TLSubItemCheckbox
  {
    private const int CHECKBOX_BUFFER = 4;
    private const int LEFT_RIGHT_PADDING = 4;

    private APDFSearchResult m_oSearchResult;
    private string m_sText;

    /// <summary>
    /// Create a new search result item
    /// </summary>
    /// <param name="pChecked">the check state</param>
    /// <param name="pSearchResult">the search text result</param>
    public TLSubItemSearchResult(bool pChecked, APDFSearchResult pSearchResult)
      : base(pChecked)
    {
      m_oSearchResult = pSearchResult;
      // The text is captured once, so later changes to ResultString do not show; MatchStart and
      // MatchLength must fit this string or DoPaint throws.
      m_sText = m_oSearchResult.ResultString;
    }

    /// <summary>
    /// Gets the rectangle that contains the search result checkbox
    /// </summary>
    public Rectangle CheckRectangle
    {
      get { return GetCheckRect(Rectangle); }
    }

    /// <summary>
    /// Gets the search result underlying this list item
    /// </summary>
    public APDFSearchResult SearchResult
    {
      get { return m_oSearchResult; }
    }

    /// <summary>
    /// Always return false so that the drawing of the checkmarked is handled internally.
    /// </summary>
    protected override bool CheckmarkVisible
    {
      // The base class then does not draw the checkmark; DoPaint hands it m_bChecked instead of
      // pChecked.
      get { return false; }
    }

    /// <summary>
    /// Gets the rectangle for the checkbox
    /// </summary>
    /// <param name="pRectangle">the bounding rectangle</param>
    /// <returns>the rectangle containing just the checkmark</returns>
    protected override Rectangle GetCheckRect(Rectangle pRectangle)
    {
      // A CHECKBOX_SIZE square at the left edge, centred vertically with integer division; a
      // height of 20 and a box size of 13 give Y + 3.
      return new Rectangle(pRectangle.X, pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2, CHECKBOX_SIZE, CHECKBOX_SIZE);
    }

    /// <summary>
    /// Do the painting of the search list item
    /// </summary>
    /// <param name="g">the graphics canvas</param>
    /// <param name="pRectangle">the bounding rectangle</param>
    /// <param name="pForeColor">the fore color</param>
    /// <param name="pActive">True if this item is active, false otherwise</param>
    /// <param name="pChecked">True if this item is checked, false otherwise</param>
    protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pChecked)
    {
      bool bCheck = m_bChecked;
      Rectangle oCheckRect = GetCheckRect(pRectangle);

      base.DoPaint(g, pRectangle, pForeColor, pActive, bCheck);

      int borderBuffer = 25;

      // borderBuffer pulls the text left and widens it: the left edge is X + 4 + 4 - 25 = X - 17
      // and the width is Width - 4 - 8 + 25 = Width + 13.
      Rectangle oBounds = new Rectangle(pRectangle.X + LEFT_RIGHT_PADDING + CHECKBOX_BUFFER-borderBuffer,
                                              pRectangle.Y, pRectangle.Width - LEFT_RIGHT_PADDING - 2 * CHECKBOX_BUFFER + borderBuffer,
                                              pRectangle.Height);

      int iMatchStart = m_oSearchResult.MatchStart;
      int iMatchLength = m_oSearchResult.MatchLength;

      // Splits the text around the match; for "foo bar baz" with start 4 and length 3, the pieces
      // are "foo ", "bar" and " baz".
      String sPreMatch = m_sText.Substring(0, iMatchStart);
      String sMatch = m_sText.Substring(iMatchStart, iMatchLength);
      String sPostMatch = m_sText.Substring(iMatchStart + iMatchLength);

      TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
      // Taller rows centre the text vertically; standard-height rows keep the default alignment.
      if (false == m_oParent.IsStandardHeight)
        flags |= TextFormatFlags.VerticalCenter;

      // Check how text fits.  
      Size maxSize = new Size(int.MaxValue, oBounds.Height);
      // Widths are measured against unlimited width so each piece gets its natural size, which is
      // then used to place the pieces side by side.
      int preMatchWidth = TextRenderer.MeasureText(g, sPreMatch, m_oTLView.Font, maxSize, flags).Width;
      int matchWidth = TextRenderer.MeasureText(g, sMatch, m_oTLView.Font, maxSize, flags).Width;
      int postMatchWidth = TextRenderer.MeasureText(g, sPostMatch, m_oTLView.Font, maxSize, flags).Width;

      // Choose the smallest width between, the text and the bounds.
      Rectangle preRect = new Rectangle(oBounds.X, oBounds.Y + DrawingUtil.TEXT_BORDER,
          Math.Min(preMatchWidth, oBounds.Width), oBounds.Height);
      // Each piece is clamped to the room left after the earlier ones. With a bound of 200 and
      // widths 120, 50 and 100, the pieces get 120, 50 and 30, and EndEllipsis trims the last one.
      Rectangle matchRect = new Rectangle(oBounds.X + preMatchWidth, oBounds.Y + DrawingUtil.TEXT_BORDER,
          Math.Min(matchWidth, oBounds.Width - preMatchWidth), oBounds.Height);
      Rectangle postRect = new Rectangle(oBounds.X + preMatchWidth + matchWidth, oBounds.Y + DrawingUtil.TEXT_BORDER,
          Math.Min(postMatchWidth, oBounds.Width - preMatchWidth - matchWidth), oBounds.Height);

      TextRenderer.DrawText(g, sPreMatch, m_oTLView.Font, preRect, pForeColor, flags);
      TextRenderer.DrawText(g, sMatch, m_oTLView.Font, matchRect, Color.Blue, flags);
      TextRenderer.DrawText(g, sPostMatch, m_oTLView.Font, postRect, pForeColor, flags);
    }

    /// <summary>
    /// Gets the item string
    /// </summary>
    public override string ToString()
    {
      return m_sText;
    }

    /// <summary>
    /// returns the preferred width
    /// </summary>
    public override int GetPreferredWidth()
    {
      // Checkbox, padding and text width added together; the borderBuffer shift used in DoPaint is
      // not counted.
      Size oSize = DrawingUtil.MeasureText(m_oTLView.Font, m_sText, Width);
      return CHECKBOX_SIZE + LEFT_RIGHT_PADDING + oSize.Width;
    }

    /// <summary>
    /// Clone this subitem
    /// </summary>
    public override ATLSubItem Clone()
    {
      // The clone shares the same search result, view, location, width and column, but has no
      // parent until it is added to a row.
      TLSubItemSearchResult item = new TLSubItemSearchResult(m_bChecked, m_oSearchResult);
      item.m_oTLView = m_oTLView;
      item.m_oParent = null;
      item.m_oLocation = m_oLocation;
      item.m_iWidth = m_iWidth;
      item.m_oColumn = m_oColumn;
      return item;
    }
  }

  #endregion
}
