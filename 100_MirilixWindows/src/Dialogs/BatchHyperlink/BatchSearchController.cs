/*
 * Drives a batch hyperlink run over a list of PDF search locations or a page set. It holds the
 * BatchSearchData configuration, can build search actions automatically from page regions, page
 * labels, file names or page-set keys, then searches each page for every valid checked action's
 * query and turns the matches into hyperlink annotations. Settings are read from
 * BatchHyperlinkManager.Module when a controller is built and written back in Dispose. Auto-scan
 * results collect in a private list during AutoScan and replace the data's actions only when
 * ApplyAutoScan is called afterwards. Location additions and removals are kept as net deltas so
 * VerifySearchActions can update action skeletons incrementally, and a shared WasCanceled flag set
 * by OnProgressCancel is polled between items and pages.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.OptionalContent;
using DradeZa.Util;
using static Mirilix.Windows.AutoMark.AutomarkUtil;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.Search;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Search;
using Mirilix.Framework.Tabs.PageSet;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;
using DMSManager = Mirilix.Framework.DMS.DMSManager;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.BatchHyperlink
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The class declares no interfaces, so Dispose is an ordinary public method; callers must
    /// invoke it themselves to close the documents opened for searching and to store the settings
    /// back in the module.
    /// </summary>
    public class BatchSearchController
    {
        /// <summary>
        /// Set only by the page-set constructor. DoRun uses it to turn off the page set's document
        /// closing for the length of a search and to restore the previous value afterwards; it
        /// stays null for a controller built from a message manager.
        /// </summary>
        private readonly PageSetBEXFile m_oPageSetBEXFile;

        #region Properties
        /// <summary>
        /// The search data.
        /// </summary>
        public BatchSearchData Data { get; }

        /// <summary>
        /// The DMSManager.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// The check in token.
        /// </summary>
        public DMSCheckInToken CheckInToken { get; set; }

        /// <summary>
        /// The filter mode.
        /// </summary>
        public FilterMode FilterMode { get; set; }

        /// <summary>
        /// The filter delimiter character.
        /// </summary>
        public char FilterDelimiter { get; set; }

        /// <summary>
        /// The auto scan mode.
        /// </summary>
        public AutoScanMode AutoScanMode { get; set; }

        /// <summary>
        /// The current directory the config was opened from.
        /// </summary>
        public string OpenDirectory { get; private set; }

        /// <summary>
        /// The current file name the config was opened from.
        /// </summary>
        public string OpenFilename { get; private set; }

        /// <summary>
        /// Set to true if the open was a set.
        /// </summary>
        public bool UsingSet { get; set; }

        /// <summary>
        /// Page region for automark.
        /// </summary>
        public RegionManager RegionManager { get; }

        /// <summary>
        /// The page the sample text is on.
        /// </summary>
        public DradeZa.Page AutomarkPage { get; private set; }

        /// <summary>
        /// All the documents that have been opened to search.
        /// </summary>
        public Documents Documents { get; }

        /// <summary>
        /// true to active document modified.
        /// </summary>
        public bool ActiveDocModified { get; private set; }

        /// <summary>
        /// true to search list changed.
        /// </summary>
        public bool SearchListChanged
        {
            get
            {
                // True while any net location change is pending. OnSearchLocationsAdded and
                // OnSearchLocationRemoved keep the two lists as net deltas, and
                // ClearChangedLocations empties them, which VerifySearchActions does when it
                // finishes without being canceled.
                return m_oAddedLocations.Any() || m_oDeletedLocations.Any();
            }
        } 

        /// <summary>
        /// Locations removed since the last skeleton verification that were not also added in that
        /// period; removing a location that is still pending as added takes it out of the added
        /// list instead of listing it here.
        /// </summary>
        private readonly List<BatchSearchLocation> m_oDeletedLocations;

        /// <summary>
        /// Locations added since the last skeleton verification; re-adding a location whose Path
        /// matches a pending deletion cancels that deletion instead of being listed here.
        /// </summary>
        private readonly List<BatchSearchLocation> m_oAddedLocations;

        /// <summary>
        /// Actions produced by the current AutoScan. It is created fresh at the start of AutoScan
        /// and set to null by ApplyAutoScan, so it exists only between those two calls.
        /// </summary>
        private List<BatchSearchAction> m_oAutoActions;

        /// <summary>
        /// Search locations built once from the page set's file list by
        /// UpdateSkeleton(BatchSearchAction) and reused on later calls for page-set data.
        /// </summary>
        private List<BatchSearchLocation> m_oSetSearchLocations;

        /// <summary>
        /// Indexes compared with Data.BorderStyle. Values 0 to 3 choose a hyperlink border in
        /// ProcessResults; 4 adds filled highlight squares under the links instead, and any index
        /// without a case, 4 included, leaves the link border width at 0.
        /// </summary>
        private const int STYLE_SOLID_INDEX = 0;
        private const int STYLE_DASHED_INDEX = 1;
        private const int STYLE_UNDERLINE_INDEX = 2;
        private const int STYLE_FILL_INDEX = 3;
        private const int STYLE_HIGHLIGHT = 4;


        /// <summary>
        /// The summary of the last search run.
        /// </summary>
        public BatchSearchSummary Summary { get; private set; }

        /// <summary>
        /// true to was canceled.
        /// </summary>
        public bool WasCanceled { get; private set; }


        /// <summary>
        /// Used to show errors from flattening and from ActivatePageInSearchList; only the first
        /// constructor assigns it.
        /// </summary>
        private readonly IShowMessage _messageManager;

        #endregion
        #region Constructors...

        /// <summary>
        /// Starts from the module-wide preferences: the filter and scan modes and every search and
        /// style option are copied from BatchHyperlinkManager.Module into this controller and into
        /// a new BatchSearchData that has no page set attached.
        /// </summary>
        public BatchSearchController(IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            FilterMode = BatchHyperlinkManager.Module.FilterMode;
            FilterDelimiter = BatchHyperlinkManager.Module.FilterCharacter;
            AutoScanMode = BatchHyperlinkManager.Module.AutoScanMode;
            // Region evaluation is given a callback that passes each page to the page manager's
            // ProtectTextPage.
            RegionManager = new RegionManager(p => Redline.Core.PageManager.ProtectTextPage(p));
            CheckInToken = null;
            Data = new BatchSearchData(dmsManager)
            {
                CaseSensitive = BatchHyperlinkManager.Module.CaseSensitive,
                WholeWordsOnly = BatchHyperlinkManager.Module.WholeWordsOnly,
                HyperlinkBehavior = BatchHyperlinkManager.Module.HyperlinkBehavior,
                HighlightLinks = BatchHyperlinkManager.Module.HighlightHyperlinks,
                HighlightColor = BatchHyperlinkManager.Module.HighlightColor,
                LineWidth = BatchHyperlinkManager.Module.LineWidth,
                BorderStyle = BatchHyperlinkManager.Module.BorderStyle,
                FlattenLinks = BatchHyperlinkManager.Module.FlattenHyperlinks
            };
            m_oDeletedLocations = new List<BatchSearchLocation>();
            m_oAddedLocations = new List<BatchSearchLocation>();
            UsingSet = false;
            ActiveDocModified = false;
            Documents = new Documents();
            m_oPageSetBEXFile = null;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Builds a controller for a page set. The data comes from the page set when it holds
        /// stored batch data; otherwise a new BatchSearchData bound to the page set is created, and
        /// the module's search and style options are not copied into it.
        /// </summary>
        public BatchSearchController(PageSetBEXFile pPageSet, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            m_oPageSetBEXFile = pPageSet;
            FilterMode = BatchHyperlinkManager.Module.FilterMode;
            FilterDelimiter = BatchHyperlinkManager.Module.FilterCharacter;
            AutoScanMode = BatchHyperlinkManager.Module.AutoScanMode;
            RegionManager = new RegionManager(p => Redline.Core.PageManager.ProtectTextPage(p));
            OpenFilename = pPageSet.DisplayFileName;
            CheckInToken = null;

            Data = pPageSet.GetBatchSearchData();
            if (Data == null)
            {
                Data = new BatchSearchData(_dmsManager) { PageSet = pPageSet };
            }
            else
            {
                // Stored actions have their skeletons rebuilt against the page set's files, which
                // UpdateSkeleton caches in m_oSetSearchLocations on the first call.
                UpdateSkeletons();
            }

            m_oDeletedLocations = new List<BatchSearchLocation>();
            m_oAddedLocations = new List<BatchSearchLocation>();
            UsingSet = true;
            Documents = new Documents();
        }

        /// <summary>
        /// Closes every document the controller opened for searching, then writes the current
        /// filter, scan and search options back to BatchHyperlinkManager.Module, mirroring what the
        /// first constructor read, so the next controller starts with these values.
        /// </summary>
        public void Dispose()
        {
            Documents.CloseAll();

            BatchHyperlinkManager.Module.FilterMode = FilterMode;
            BatchHyperlinkManager.Module.FilterCharacter = FilterDelimiter;
            BatchHyperlinkManager.Module.AutoScanMode = AutoScanMode;
            BatchHyperlinkManager.Module.CaseSensitive = Data.CaseSensitive;
            BatchHyperlinkManager.Module.WholeWordsOnly = Data.WholeWordsOnly;
            BatchHyperlinkManager.Module.HyperlinkBehavior = Data.HyperlinkBehavior;
            BatchHyperlinkManager.Module.HighlightHyperlinks = Data.HighlightLinks;
            BatchHyperlinkManager.Module.HighlightColor = Data.HighlightColor;
            BatchHyperlinkManager.Module.LineWidth = Data.LineWidth;
            BatchHyperlinkManager.Module.BorderStyle = Data.BorderStyle;
            BatchHyperlinkManager.Module.FlattenHyperlinks = Data.FlattenLinks;
        }
        #endregion
        // ----------------------------------------------------------------------------------AddSearchLocation
        public void AddSearchLocation(BatchSearchLocation pLocation)
        {
            // The duplicate check uses the list's Contains, so whether two locations with the same
            // path count as equal depends on BatchSearchLocation's equality.
            if (!Data.SearchLocations.Contains(pLocation))
            {
                Data.SearchLocations.Add(pLocation);
            }
        }


        // ----------------------------------------------------------------------------------SaveData

        /// <summary>
        /// Saves the data to set.
        /// </summary>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public bool SaveDataToSet()
        {
            // Storing works only when the "Sets" dock tab is loaded and is a DockTabPageSet;
            // otherwise nothing is stored and false is returned.
            if (!Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                return false;
            }

            var setTab = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
            if (setTab == null)
            {
                return false;
            }

            setTab.PageSetSetBatchSearchData(Data);
            return true;
        }


        // ----------------------------------------------------------------------------------SaveData
        public void SaveData(string pPath)
        {
            // The export runs first, so the open directory, file name and recent-config list
            // change only if ExportToXML returns without throwing.
            Data.ExportToXML(pPath);
            OpenDirectory = Path.GetDirectoryName(pPath);
            OpenFilename = Path.GetFileName(pPath);
            BatchHyperlinkManager.Module.AddRecentBatchConfig(pPath);
        }

        // ----------------------------------------------------------------------------------LoadData
        public bool LoadData(string pPath)
        {
            // On a failed import the data is cleared rather than kept half loaded, and
            // OpenDirectory and OpenFilename keep their previous values.
            var retVal = Data.ImportFromXML(pPath);
            if (retVal)
            {
                BatchHyperlinkManager.Module.AddRecentBatchConfig(pPath);
                OpenDirectory = Path.GetDirectoryName(pPath);
                OpenFilename = Path.GetFileName(pPath);
                return retVal;
            }
            Data.Clear();
            return retVal;
        }


        // ----------------------------------------------------------------------------------ImportCSV
        public void ImportCSV(string pPath)
        {
            Data.ImportFromCSV(pPath);
        }

        // ----------------------------------------------------------------------------------ExportCSV
        public void ExportCSV(string pPath)
        {
            Data.ExportToCSV(pPath);
        }


        #region Search Action/Location
        // ----------------------------------------------------------------------------------CheckAllActions
        public void CheckAllActions(bool pValue)
        {
            // Uniqueness bookkeeping runs only when an action's checked state actually flips, so
            // an action that is already checked is not registered twice and an unchecked one is
            // not removed twice.
            foreach (var sa in Data.SearchActions)
            {
                var oldValue = sa.DoAction;
                sa.DoAction = pValue;
                if (oldValue != pValue)
                {
                    if (sa.DoAction)
                        AddAndCheckQueryUniqueness(sa);
                    else
                        RemoveQueryUniqueness(sa);
                }
            }
        }

        // ----------------------------------------------------------------------------------CheckAllLocations
        public void CheckAllLocations(bool pValue)
        {
            // Only the DoSearch flag changes; the pending added and removed location lists are
            // left as they are.
            foreach (var sl in Data.SearchLocations)
            {
                sl.DoSearch = pValue;
            }
        }
        #endregion

        #region ClearHyperlinks
        // ----------------------------------------------------------------------------------ClearHyperlinks
        public void ClearHyperlinks(DialogProgressViewModel pProgress)
        {
            // Removes every hyperlink annotation, whatever query created it, from the page range
            // of each search item. Progress shares 1 evenly across items and each item's share
            // across its pages; for example 4 items of 10 pages each add 0.025 per page. Items
            // whose document cannot be opened are skipped without advancing progress.
            var progress = .0f;
            pProgress.Progress = progress;
            var doclist = Data.GetSearchList(Documents);
            var progPerItem = 1f / doclist.Count;
            foreach (var searchItem in doclist)
            {
                var doc = searchItem.GetDocument(Documents, true);
                if (doc == null) continue;
                var pagerange = searchItem.GetPageRange();
                var progPerPage = progPerItem / pagerange.Count;
                foreach (var pageno in pagerange)
                {
                    var page = doc.DocCatalog.Pages[pageno];
                    page.Annotations.Load();

                    // The annotations are copied into a new list before the loop because Delete
                    // changes the collection that would otherwise be enumerated.
                    foreach (var annot in new List<Annotation>(page.Annotations))
                    {
                        if (annot is AnnotationHyperlink)
                        {
                            page.Annotations.Delete(annot);
                        }
                    }

                    progress += progPerPage;
                    pProgress.Progress = progress;
                }
                // Each item is closed with a check-in token that carries an empty comment and
                // CheckInMode.CheckIn.
                searchItem.CloseDocument(new DMSCheckInToken("", CheckInMode.CheckIn));
            }
        }
        #endregion
        // ----------------------------------------------------------------------------------AutoScan
        public void AutoScan(DialogProgressViewModel pProgress)
        {
            // Resets the cancel flag and starts a new action list whose contents stay here until
            // ApplyAutoScan. Page-set data is scanned from its latest-revision items; other data
            // is scanned location by location.
            WasCanceled = false;
            m_oAutoActions = new List<BatchSearchAction>();
            if (Data.PageSet != null)
            {
                AutoScanPageSet(pProgress);
            }
            else
            {
                AutoScanSearchLocations(pProgress);
            }
        }

        /// <summary>
        /// Auto scan page set.
        /// </summary>
        /// <param name="pProgress">The progress.</param>
        private void AutoScanPageSet(DialogProgressViewModel pProgress)
        {
            var progress = .0f;
            if (pProgress != null)
                pProgress.Progress = progress;

            // Items come from the page set's latest revisions; their documents and pages are
            // opened as needed through GetDocument and GetPage.
            var pageSetItems = Data.PageSet.GetLatestRevisionsPageSetItems(true);

            // The Filename flag takes precedence over every other mode: it yields one action per
            // distinct file name and reads no page.
            if (AutoScanMode.HasFlag(AutoScanMode.Filename))
            {
                // Distinct drops repeated names, since several page-set items can come from the
                // same document.
                var distFilenames = pageSetItems.Select(pSetItem => pSetItem.GetDocument(false).FileName).Distinct().ToList();
                var progPerItem = 1f / distFilenames.Count;
                foreach (var filename in distFilenames)
                {
                    var batchAction = FilenameToBatchSearchAction(filename);
                    // Each filename action's skeleton is parsed immediately, against the cached
                    // page-set locations that UpdateSkeleton builds.
                    UpdateSkeleton(batchAction);
                    m_oAutoActions.Add(batchAction);
                    progress += progPerItem;
                    if (pProgress != null)
                        pProgress.Progress = progress;
                }
            }
            else
            {
                var progPerItem = 1f / pageSetItems.Count;
                foreach (var pageSetItem in pageSetItems)
                {
                    // Cancel is checked only in this per-item branch; the filename branch always
                    // runs to its end.
                    if (WasCanceled)
                        return;

                    // The destination path is built from the item's document file name through
                    // DMSManager.GetURI, and every page or file action made below targets it.
                    var filePath = DMSManager.GetURI(pageSetItem.DocumentFileName);
                    if (AutoScanMode.HasFlag(AutoScanMode.SetSettings))
                    {
                        string key;
                        // A key that the page set matches to this item becomes the link text, and
                        // the query names the page; for example PageIndex 2 of a file named A.pdf
                        // gives "page 3 in A.pdf".
                        if (Data.PageSet.MatchToKey(pageSetItem, out key))
                        {
                            var query = $"page {pageSetItem.PageIndex + 1} in {Path.GetFileName(pageSetItem.DocumentFileName)}";
                            var destination = key;
                            var batchAction = new BatchSearchAction(FilterString(destination), query, _dmsManager, new GoToPageSkeleton(filePath, pageSetItem.PageIndex));
                            m_oAutoActions.Add(batchAction);
                        }
                        else
                        {
                            var page = pageSetItem.GetPage(true);
                            // Without a key, sets sorted by file name and page index, or by file
                            // name and page label with an empty addendum field, link to the whole
                            // file under its name without extension; every other sort links to the
                            // page under its page label, and a page without a label is skipped.
                            if (Data.PageSet.SortBy == PageSetBEXFile.PageSortBy.FileNamePageIndex
                                || (Data.PageSet.SortBy == PageSetBEXFile.PageSortBy.FileNamePageLabel && Data.PageSet.AddendumField == PageSetBEXFile.AddendumFieldType.Empty))
                            {
                                var destination = Path.GetFileNameWithoutExtension(pageSetItem.DocumentFileName);
                                var query = Path.GetFileName(pageSetItem.DocumentFileName);
                                var batchAction = new BatchSearchAction(FilterString(destination), query, _dmsManager, new GoToFileSkeleton(filePath));
                                m_oAutoActions.Add(batchAction);
                            }
                            else
                            {
                                var destination = page.PageLabel(false);
                                if (destination == null) continue;
                                var query = $"page {page.Index + 1} in {Path.GetFileName(pageSetItem.DocumentFileName)}";
                                var batchAction = new BatchSearchAction(FilterString(destination), query, _dmsManager, new GoToPageSkeleton(filePath, page.Index));
                                m_oAutoActions.Add(batchAction);
                            }
                        }
                    }
                    else
                    {
                        string pageLabel = null;
                        // Outside SetSettings mode the page region text is tried first when
                        // regions are defined, and the page label is the fallback when the region
                        // yields nothing; an item with neither produces no action.
                        if (AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !RegionManager.IsEmpty)
                        {
                            pageLabel = RegionManager.EvaluateRegionString(pageSetItem.GetPage(true));
                        }
                        if (string.IsNullOrEmpty(pageLabel) && AutoScanMode.HasFlag(AutoScanMode.PageLabel))
                        {
                            pageLabel = pageSetItem.GetPage(true).PageLabel(false);
                        }
                        if (!string.IsNullOrEmpty(pageLabel))
                        {
                            var query = $"page {pageSetItem.PageIndex + 1} in {Path.GetFileName(pageSetItem.DocumentFileName)}";
                            var destination = pageLabel;
                            var batchAction = new BatchSearchAction(FilterString(destination), query,_dmsManager, new GoToPageSkeleton(filePath, pageSetItem.PageIndex));
                            m_oAutoActions.Add(batchAction);
                        }
                    }
                    progress += progPerItem;
                    if (pProgress != null)
                        pProgress.Progress = progress;
                }
            }
        }


        // ----------------------------------------------------------------------------------AutoScan
        private void AutoScanSearchLocations(DialogProgressViewModel pProgress)
        {
            var progress = .0f;
            if (pProgress != null)
                pProgress.Progress = progress;
            // Each location gets an equal share of progress, including unchecked ones, which are
            // passed over without advancing it.
            var progPerLocation = 1f / Data.SearchLocations.Count;
            foreach (var location in Data.SearchLocations)
            {
                if (WasCanceled) return;
                if (location.DoSearch)
                {
                    switch (location.Type)
                    {
                        case BatchSearchLocation.LocationType.File:
                            // File and folder scans advance progress themselves through the shared
                            // ref value.
                            AutoScanFile(Documents, location.Path, pProgress, progPerLocation, ref progress);
                            break;
                        case BatchSearchLocation.LocationType.Folder:
                            // AutoScanFolder returns false only when the directory does not exist;
                            // the location's whole share is then added here so progress still
                            // moves past it.
                            if (!AutoScanFolder(Documents, location.Path, pProgress, progPerLocation, ref progress))
                            {
                                progress += progPerLocation;
                                if (pProgress != null)
                                    pProgress.Progress = progress;
                            }

                            break;
                        // DMS entries, single documents or every document of a DMS folder, are
                        // scanned without any progress update.
                        case BatchSearchLocation.LocationType.DMSFile:
                            AutoScanDMSDoc(Documents, location.DMSDocument);
                            break;
                        case BatchSearchLocation.LocationType.DMSFolder:
                            foreach (var doc in location.DMSFolderDocs)
                            {
                                AutoScanDMSDoc(Documents, doc);
                            }
                            break;
                        // Invalid locations add their share without scanning anything.
                        case BatchSearchLocation.LocationType.Invalid:
                            progress += progPerLocation;
                            if (pProgress != null)
                                pProgress.Progress = progress;
                            break;
                        default:
                            // For any other type the path is tried as a folder first, and as a
                            // file only when no such directory exists.
                            if (!AutoScanFolder(Documents, location.Path, pProgress, progPerLocation, ref progress))
                            {
                                AutoScanFile(Documents, location.Path, pProgress, progPerLocation, ref progress);
                            }
                            break;
                    }
                }
            }
        }


        // ----------------------------------------------------------------------------------AutoScanFolder
        private bool AutoScanFolder(Documents pTempDocuments, string pPath, DialogProgressViewModel pProgressDialog, float pLocationBand, ref float pProgress)
        {
            // Returns false only for a missing directory. Once the directory exists it returns
            // true even if scanning threw; in that case the message is reported and the full band
            // is added to whatever the files had already contributed.
            if (!Directory.Exists(pPath))
                return false;
            try
            {
                // Each file's band divides the location's band by the count of all files, PDF or
                // not, so non-PDF files leave their part unused; for example a band of 0.5 over 5
                // files gives 0.1 per file.
                var fileBand = pLocationBand / BBDirectory.GetFilesSafe(pPath).Length;
                foreach (var file in Directory.EnumerateFiles(pPath))
                {
                    if (WasCanceled) break;
                    // Only files ending in .pdf are scanned, compared case-insensitively through
                    // ToLower.
                    if (Path.GetExtension(file).ToLower() == ".pdf")
                    {
                        AutoScanFile(pTempDocuments, file, pProgressDialog,fileBand, ref pProgress);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.Message);
                pProgress += pLocationBand;
                if (pProgressDialog != null)
                    pProgressDialog.Progress = pProgress;
            }
            return true;
        }

        // ----------------------------------------------------------------------------------AutoScanDMSDoc
        private void AutoScanDMSDoc(Documents pTempDocuments, ADMSDocument pDMSDocument)
        {
            // A null entry is ignored.
            if (pDMSDocument == null)
            {
                return;
            }
            var alreadyLoaded = false;
            // LoadDMSDocument reports whether the document was already loaded, which decides at
            // the end whether this method closes it.
            pDMSDocument = BatchSearchData.LoadDMSDocument(pTempDocuments, pDMSDocument, out alreadyLoaded);
            var doc = pDMSDocument?.Document;
            if (doc == null) return;
            var foundLabel = false;

            // Same label rule as for local files: region text first, the page label as fallback,
            // and one go-to-page action per page that yields text, targeting the DMS URI of the
            // remote path.
            foreach (var page in doc.DocCatalog.Pages)
            {
                if (WasCanceled) break;
                string pageLabel = null;
                if (AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !RegionManager.IsEmpty)
                {
                    pageLabel = RegionManager.EvaluateRegionString(page);
                }
                if (string.IsNullOrEmpty(pageLabel) && AutoScanMode.HasFlag(AutoScanMode.PageLabel))
                {
                    pageLabel = page.PageLabel(false);
                }
                if (!string.IsNullOrEmpty(pageLabel))
                {
                    var query = $"page {page.Index + 1} in {Path.GetFileName(doc.BaseFileName)}";
                    var destination = pageLabel;
                    var batchAction = new BatchSearchAction(FilterString(destination), query,_dmsManager, new GoToPageSkeleton(DMSManager.GetURI(pDMSDocument.RemoteFilePath), page.Index));
                    m_oAutoActions.Add(batchAction);
                    foundLabel = true;
                }
            }

            // The filename action is only a fallback, made when no page produced a label and the
            // Filename flag is set.
            if (!foundLabel && AutoScanMode.HasFlag(AutoScanMode.Filename))
            {
                var batchAction = FilenameToBatchSearchAction(pDMSDocument.RemoteFilePathDisplay);
                UpdateSkeleton(batchAction);
                m_oAutoActions.Add(batchAction);
            }

            if (!alreadyLoaded)
            {
                pTempDocuments.Close(doc);
            }
        }

        // ----------------------------------------------------------------------------------AutoScanFile
        private void AutoScanFile(Documents pTempDocuments, string pPath, DialogProgressViewModel pProgressDialog, float pFileband, ref float pProgress)
        {
            // A missing file takes up its band at once, so progress still moves past it.
            if (!File.Exists(pPath))
            {
                pProgress = pProgress + pFileband;
                if (pProgressDialog != null)
                {
                    pProgressDialog.Progress = pProgress;
                }

                return;
            }
            try
            {
                var alreadyLoaded = true;
                // A document already open in the application is reused and left open; otherwise it
                // is opened into the temporary collection and closed again at the end. A failed
                // open returns without advancing progress.
                var doc = Redline.Core.Documents.GetActiveAndInactiveDocument(pPath);
                if (doc == null)
                {
                    alreadyLoaded = false;
                    doc = _dmsManager.Open(pPath, false, false, out var xishRes, pTempDocuments, false, true, true);
                    if (xishRes != Documents.DocumentOpenResultEnu.Success)
                    {
                        return;
                    }
                }

                // Each page gets an equal part of the file's band; for example a band of 0.1 over
                // 4 pages adds 0.025 per page.
                var pageband = pFileband / doc.DocCatalog.Pages.Count;
                var foundLabel = false;

                foreach (var page in doc.DocCatalog.Pages)
                {
                    if (WasCanceled) break;
                    string pageLabel = null;
                    if (AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !RegionManager.IsEmpty)
                    {
                        pageLabel = RegionManager.EvaluateRegionString(page);
                    }
                    if (string.IsNullOrEmpty(pageLabel) && AutoScanMode.HasFlag(AutoScanMode.PageLabel))
                    {
                        pageLabel = page.PageLabel(false);
                    }
                    if (!string.IsNullOrEmpty(pageLabel))
                    {
                        var query = $"page {page.Index + 1} in {Path.GetFileName(doc.BaseFileName)}";
                        var destination = pageLabel;
                        // The go-to-page skeleton targets the document's base file name with the
                        // zero-based page index, while the query shows the index plus one.
                        var batchAction = new BatchSearchAction(FilterString(destination), query, _dmsManager,
                            new GoToPageSkeleton(doc.BaseFileName, page.Index));
                        m_oAutoActions.Add(batchAction);
                        foundLabel = true;
                    }
                    pProgress = pProgress + pageband;
                    if (pProgressDialog != null)
                    {
                        pProgressDialog.Progress = pProgress;
                    }
                }

                // The fallback filename action is parsed directly against Data.SearchLocations
                // rather than through UpdateSkeleton.
                if (!foundLabel && AutoScanMode.HasFlag(AutoScanMode.Filename))
                {
                    var batchAction = FilenameToBatchSearchAction(doc.BaseFileName);
                    batchAction.ParseAction(Data.SearchLocations);
                    m_oAutoActions.Add(batchAction);
                }

                if (!alreadyLoaded)
                {
                    pTempDocuments.Close(doc);
                }
            }
            catch (Exception e)
            {
                // On any exception the file's full band is added to progress and the message is
                // reported.
                pProgress = pProgress + pFileband;
                if (pProgressDialog != null)
                {
                    pProgressDialog.Progress = pProgress;
                }

                PDFUtil.Report.Err(e.Message);
            }
        }

        #region Auto and Search Utils
        // ----------------------------------------------------------------------------------FilterString
        public string FilterString(string pString)
        {
            // Trims link text by the delimiter. FirstFromStart keeps the text before the first
            // delimiter, FirstFromEnd keeps the text after the last one, and any other mode, or a
            // string without the delimiter, is returned unchanged. With '-', "A-101-Floor" becomes
            // "A" or "Floor".
            var retStr = pString;
            switch (FilterMode)
            {
                case FilterMode.FirstFromStart:
                {
                    var breakIndex = pString.IndexOf(FilterDelimiter);
                    if (breakIndex >= 0 && breakIndex < retStr.Length)
                    {
                        retStr = pString.Substring(0, breakIndex);
                    }
                }
                    break;
                case FilterMode.FirstFromEnd:
                {
                    var breakIndex = pString.LastIndexOf(FilterDelimiter);
                    if (breakIndex >= 0 && breakIndex < retStr.Length)
                    {
                        retStr = pString.Substring(breakIndex + 1);
                    }
                }
                    break;
            }

            return retStr;
        }

        // ----------------------------------------------------------------------------------FilenameToBatchSearchAction
        private BatchSearchAction FilenameToBatchSearchAction(string filename)
        {
            // Takes the part after the last backslash, or after the last slash when there is no
            // backslash, then drops the last four characters as the extension; for example
            // "C:\d\A-101.pdf" gives the query "A-101.pdf" and the link text
            // FilterString("A-101").
            var nameSansPath = filename.Contains('\\') 
                ? filename.Substring(filename.LastIndexOf('\\') + 1) 
                : filename.Substring(filename.LastIndexOf('/') + 1);

            var nameSansExtension = nameSansPath.Substring(0, nameSansPath.Length - 4);
            return new BatchSearchAction(FilterString(nameSansExtension), nameSansPath,_dmsManager);
        }
        // ----------------------------------------------------------------------------------ApplyAutoScan
        public void ApplyAutoScan()
        {
            // Replaces all existing search actions with the scanned ones unless the scan was
            // canceled. In both cases the scan list is discarded, so each AutoScan feeds one
            // ApplyAutoScan call.
            if (!WasCanceled)
            {
                Data.ClearSearchActions();
                foreach (var sa in m_oAutoActions)
                {
                    Data.SearchActions.Add(sa);
                }
            }

            m_oAutoActions.Clear();
            m_oAutoActions = null;
        }
        #endregion

        // ----------------------------------------------------------------------------------GetSampleScanString
        public string GetSampleScanString()
        {
            // AutoScanMode is matched as an exact value, not by flags, so only the listed values
            // produce a sample; any other combination returns null, as PageRegion combined with
            // SetSettings does explicitly.
            string retVal = null;
            switch (AutoScanMode)
            {

                case AutoScanMode.PageRegion:
                    if (AutoScanMode.HasFlag(AutoScanMode.PageRegion) && !RegionManager.IsEmpty)
                    {
                        // The region sample is read from AutomarkPage, which
                        // ActivatePageInSearchList sets.
                        retVal = RegionManager.EvaluateRegionString(AutomarkPage);
                    }
                    break;
                case AutoScanMode.SetSettings:
                    // SetSettings shows the first page-set file name without its extension.
                    retVal = Path.GetFileNameWithoutExtension(Data.PageSet.Files[0]);
                    break;
                case AutoScanMode.PageLabel:
                {
                    var searchItem = Data.GetSampleSearchItem(Documents);
                    if (searchItem != null)
                    {
                        var doc = searchItem.GetDocument(Documents, false);
                        if (doc != null)
                        {
                            // Page-label samples read only the first page of the sample item's
                            // document, which is then closed with a null token.
                            retVal = doc.DocCatalog.Pages[0].PageLabel(false);
                            searchItem.CloseDocument(null);
                        }
                    }
                }
                    break;
                case AutoScanMode.Filename:
                {
                    var searchItem = Data.GetSampleSearchItem(Documents);
                    if (searchItem != null)
                    {
                        retVal = Path.GetFileNameWithoutExtension(searchItem.GetFilename());
                    }
                }
                    break;
                case AutoScanMode.PageLabelOrFilename:
                {
                    var searchItem = Data.GetSampleSearchItem(Documents);
                    if (searchItem != null)
                    {
                        var doc = searchItem.GetDocument(Documents, false);
                        retVal = doc.DocCatalog.Pages[0].PageLabel(false);
                        searchItem.CloseDocument(null);

                        // An empty or missing page label falls back to the sample file's name
                        // without extension.
                        if (string.IsNullOrEmpty(retVal))
                        {
                            retVal = Path.GetFileNameWithoutExtension(searchItem.GetFilename());
                        }
                    }
                }
                    break;
                case AutoScanMode.PageRegion | AutoScanMode.SetSettings:
                    break;
            }

            return retVal;
        }

        // ----------------------------------------------------------------------------------CountSearchingUnopenedCheckedInDMSDocuments
        public int CountSearchingUnopenedCheckedInDMSDocuments()
        {
            // Page-set runs count nothing. Otherwise it counts checked DMS documents that accept
            // check-in comments, are not open (no document, or a closed one) and report
            // IsAvailable(true); file, folder and invalid locations add nothing, and an unknown
            // type throws ArgumentOutOfRangeException.
            if (Data.PageSet != null) return 0;
            var unopenedCheckedIn = 0;
            foreach (var loc in Data.SearchLocations.Where(x=>x.DoSearch))
            {
                switch (loc.Type)
                {
                    case BatchSearchLocation.LocationType.DMSFile:
                        if (!loc.DMSDocument.AllowsCheckinComments) continue;
                        if ((loc.DMSDocument.Document == null ||
                             loc.DMSDocument.Document.IsClosed) &&
                            loc.DMSDocument.IsAvailable(true))
                            unopenedCheckedIn++;
                        break;
                    case BatchSearchLocation.LocationType.DMSFolder:
                        foreach (var doc in loc.DMSFolderDocs)
                        {
                            if (!doc.AllowsCheckinComments) continue;
                            if ((doc.Document == null ||
                                 doc.Document.IsClosed) &&
                                doc.IsAvailable(true))
                                unopenedCheckedIn++;
                        }
                        break;
                    case BatchSearchLocation.LocationType.File:
                    case BatchSearchLocation.LocationType.Folder:
                    case BatchSearchLocation.LocationType.Invalid:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return unopenedCheckedIn;
        }
        #region Utils
        // ----------------------------------------------------------------------------------Documents_DocError
        private void Documents_DocError(Document pDoc, string pErr)
        {
            // Records a document error in the current Summary under the DMS display path when the
            // document has one, and under the file name otherwise; DoRun subscribes this handler
            // only after creating Summary.
            if (pDoc.DMSDocument != null)
                Summary.AddException(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePathDisplay, pErr);
            else
                Summary.AddException(pDoc.FileName, pErr);
        }
        #endregion

        #region Search Engine
        
        // ----------------------------------------------------------------------------------SearchEngine
        /// <summary>
        /// Runs this order.
        /// </summary>
        public void DoRun(DialogProgressViewModel pProgress)
        {
            // Holds the page set's CanCloseDocuments value so the finally block can put it back.
            bool originalSetting = false;

            if (m_oPageSetBEXFile != null)
            {
                // Attempt to preempt the classic double-free error happening when searching
                originalSetting = m_oPageSetBEXFile.CanCloseDocuments;
                m_oPageSetBEXFile.CanCloseDocuments = false;
            }

            try
            {

            // While the run is active, dialog messages from the core go to
            // Core_InterceptDialogMessages, which only logs them; the finally block detaches the
            // handler.
            Redline.Core.InterceptDialogMessages += Core_InterceptDialogMessages;

            var watch = Stopwatch.StartNew();
            WasCanceled = false;
            // A fresh summary is made for each run, so counts from earlier runs are not carried
            // over.
            Summary = new BatchSearchSummary(Data.HyperlinkBehavior);

            Documents.OnDocError += Documents_DocError;

            var actions = new List<BatchSearchAction>(Data.SearchActions.Count);
            // Only checked actions whose skeleton has a full destination path are searched; the
            // rest are listed by query as invalid searches.
            foreach (var a in Data.SearchActions.Where(x=>x.DoAction))
            {
                if (a.HasSkeleton && a.GetSkeleton().FullPathDestination != null)
                    actions.Add(a);
                else
                    Summary.InvalidSearches.Add(a.Query);
            }
            var actionCount = actions.Count;

            // The pool's minimum thread counts are raised to at least the action count so each
            // page's one task per action can start together; the old minimums are restored after
            // the document loop.
            ThreadPool.GetMinThreads(out var currentMinImpl, out var ioCurrentMin);
            ThreadPool.SetMinThreads(Math.Max(actionCount, currentMinImpl), Math.Max(actionCount, ioCurrentMin));
            var docList = Data.GetSearchList(Documents, Summary);
            var progress = 0f;
            pProgress.Progress = progress;
            // Progress is split over documents, then actions, then pages. For example 2 documents
            // and 4 actions give 0.125 per item, and a 5-page range gives 0.025 per finished task,
            // so one document's 20 tasks add 0.5.
            var progPerItem = 1f / docList.Count / (actionCount);
            foreach (var searchItem in docList)
            {
                if (WasCanceled)
                    break;

                // Results are gathered per document and keyed by action, so ProcessResults sees
                // all of one document's matches at once.
                var results = new Dictionary<BatchSearchAction, List<APDFSearchResult>>();

                try
                {
                    var doc = searchItem.GetDocument(Documents, Summary, true);
                    // Items whose document cannot be opened are skipped, and their progress is not
                    // advanced.
                    if (doc == null) continue;
                    var pagerange = searchItem.GetPageRange();
                    var filename = doc.BaseFileName;
                    var filenameNoPath = Path.GetFileName(filename);
                    var progPerPage = progPerItem / pagerange.Count;
                    foreach (var page in pagerange.Select(x => doc.DocCatalog.Pages[x]))
                    {
                        if (WasCanceled)
                            break;
                        pProgress.SecondaryMessage = string.Format(CoreLoc.Translated.StrSearchPageInFile, page.Index + 1, filenameNoPath);
                        // Text protection is set for this page before its text loads, and it is
                        // cleared with null once the page's searches finish.
                        doc.Documents.DoPageTextProtect(page);
                        // Pages whose text fails to load or has no first character are reported as
                        // unsearchable and unloaded without being searched.
                        if (!page.LoadText() || page.TextData.First == null)
                        {
                            var pageStr = string.Format(CoreLoc.Translated.StrPageInFile, (page.Index + 1), doc.DMSDocument != null ? DMSManager.GetURI(doc.DMSDocument.RemoteFilePath) : doc.BaseFileName);
                            Summary.Unsearchables.Add(pageStr);
                            page.UnloadPage(true);
                            page.OnReloadRequired();
                        }
                        else
                        {
                            // Each action runs in its own SearchManager with
                            // PageSetCanCloseDocuments turned off, and its Results are read once
                            // its task finishes; an action whose task comes back null is not
                            // tracked for this page.
                            var pageTasks = new Dictionary<Task, Tuple<SearchManager,BatchSearchAction>>();
                            foreach (var action in actions)
                            {
                                var temp = new SearchManager(_dmsManager)
                                {
                                    PageSetCanCloseDocuments = false,
                                };
                                var task = temp.SearchTask(new SearchManager.SearchModeItem(doc, page.Index), action.Query, Data.CaseSensitive,
                                                           Data.WholeWordsOnly, true, false, false, false, false, Task.Factory);

                                if (task != null)
                                {
                                    pageTasks.Add(task, new Tuple<SearchManager,BatchSearchAction>(temp,action));
                                }
                            }
                            while (pageTasks.Keys.Count > 0)
                            {
                                // Tasks are drained in completion order with WaitAny. Each
                                // finished task adds one page share of progress, merges its file
                                // results into its action's list and disposes its SearchManager.
                                var taskIndex = Task.WaitAny(pageTasks.Keys.ToArray());
                                var task = pageTasks.Keys.ToArray()[taskIndex];
                                var tuple = pageTasks[task];
                                pageTasks.Remove(task);
                                progress += progPerPage;
                                pProgress.Progress = progress;
                                var result = tuple.Item1;
                                var action = tuple.Item2;
                                // An entry is created even when the task found nothing, so
                                // ProcessResults still removes the action's earlier links and
                                // squares from this document's pages.
                                if (!results.TryGetValue(action, out var actionResults))
                                {
                                    actionResults = new List<APDFSearchResult>();
                                    results.Add(action, actionResults);
                                }
                                if (result.Results.Count > 0)
                                {
                                    foreach (var aFile in result.Results)
                                    {
                                        actionResults.AddRange(aFile.Results);
                                    }
                                }
                                result.Dispose();
                            }

                            // After every task for the page has finished, the page is unloaded and
                            // marked for reload, protection is cleared and a collection is forced
                            // before the next page.
                            page.UnloadPage(true);
                            page.OnReloadRequired();
                            doc.Documents.DoPageTextProtect(null);
                            GC.Collect();
                        }
                    }
                    pProgress.SecondaryMessage = string.Format(CoreLoc.Translated.StrProcessResultsForFile, filenameNoPath);
                    // Screen refresh is suspended while annotations are rewritten and resumed in a
                    // finally block, even if ProcessResults throws.
                    Redline.Core.DoSuspendRefresh();
                    try
                    {
                        ProcessResults(doc, pagerange, results);
                    }
                    finally
                    {
                        Redline.Core.DoResumeRefresh();
                    }

                    var tempLoc = searchItem;
                    // The document is closed through Redline.Core's invoker with the controller's
                    // CheckInToken, which may be null.
                    Redline.Core.GetInvoker().Invoke(new Handler(() => tempLoc.CloseDocument(CheckInToken)));
                }
                catch (Exception e)
                {
                    // An error in one document is reported, and the loop goes on with the next
                    // item.
                    PDFUtil.Report.Err(e.Message);
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            ThreadPool.SetMinThreads(currentMinImpl, ioCurrentMin);

            Documents.OnDocError -= Documents_DocError;

            // The elapsed time is stored as the Stopwatch's TimeSpan text.
            Summary.ElapsedTime = watch.Elapsed.ToString();
            }
            finally
            {
                Redline.Core.InterceptDialogMessages -= Core_InterceptDialogMessages;

                if (m_oPageSetBEXFile != null)
                {
                    m_oPageSetBEXFile.CanCloseDocuments = originalSetting;
                }
            }
        }

        /// <summary>
        /// Keeps dialogs from appearing during DoRun by writing each message to the log instead.
        /// </summary>
        private void Core_InterceptDialogMessages(DialogMessage.DialogMessageEnum pMsgType, string pMessage)
        {
            PDFUtil.Report.Log("Dialog Message Suppressed", pMessage);
        }


        /// <summary>
        /// Process the results
        /// </summary>
        /// <param name="pDoc">Doc handle - to read from</param>
        /// <param name="pPageRange">The page range</param>
        /// <param name="pActionDict">The actiondictionary.</param>
        private void ProcessResults(Document pDoc, List<int> pPageRange, Dictionary<BatchSearchAction, List<APDFSearchResult>> pActionDict)
        {
            // Rewrites one document's annotations from its matches in stages: delete what earlier
            // runs of each query left on the pages, size each match and settle conflicts with
            // existing links, optionally add highlight squares, then add the hyperlinks, and
            // flatten the squares last. docAltered decides whether the batch annotation
            // transaction is ended or canceled in the finally block.
            var docAltered = false;
            try
            {
                // Every change below happens between Begin here and End or Cancel in the finally
                // block.
                Redline.Core.BatchAnnotationManager.Begin(pDoc, CoreLoc.Translated.StrAddHyperlink);
                var actionAnnotDict = new Dictionary<BatchSearchAction,List<Tuple<APDFSearchResult,BBRectangleF,
                    AAction,string,bool,List<PDFTextSelectionMetric>>>>();

                foreach (var pair in pActionDict)
                {
                    var actionKey = pair.Key;
                    var results = pair.Value;

                    foreach (var pagNum in pPageRange.Select(x=>pDoc.DocCatalog.Pages[x]))
                    {
                        //Delete any AnnotationHyperlink that originated from this action
                        pagNum.Annotations.Load();
                        var annotationsDeleted = new List<Annotation>(pagNum.Annotations.Count);
                        // Hyperlinks and squares count as this action's own when their BatchQuery
                        // equals the action's query. They are collected first and deleted after
                        // the loop, so the collection does not change while it is being
                        // enumerated.
                        foreach (var annot in pagNum.Annotations)
                        {
                            if (annot is AnnotationHyperlink hyperlink)
                            {
                                if (actionKey.Query.Equals(hyperlink.BatchQuery))
                                {
                                    annotationsDeleted.Add(hyperlink);
                                }
                            }
                            else if (annot is AnnotationSquare annotationSquare && actionKey.Query.Equals(annotationSquare.BatchQuery))
                            {
                                annotationsDeleted.Add(annotationSquare);
                            }
                        }

                        var pageStr = string.Format(CoreLoc.Translated.StrPageInFile,
                                                    (pagNum.Index + 1),
                                                    (pDoc.DMSDocument != null) ? DMSManager.GetURI(pDoc.DMSDocument.RemoteFilePath) : pDoc.BaseFileName);
                        if (annotationsDeleted.Count > 0)
                        {
                            docAltered = true;

                            // Only the deleted hyperlinks are counted in the summary; matching
                            // highlight squares are removed without being counted.
                            Summary.AddDeleted(pageStr,
                                               annotationsDeleted.Count(
                                                   ann => ann is AnnotationHyperlink));
                            foreach (var annot in annotationsDeleted)
                            {
                                pagNum.Annotations.Delete(annot);
                            }
                        }




                    }

                    var annotationData = new List<Tuple<APDFSearchResult, BBRectangleF,AAction,string,bool,List<PDFTextSelectionMetric>>>(results.Count);
                    foreach (var result in results)
                    {
                        // Each result carries its own page, and that page's annotations are loaded
                        // before they are examined.
                        var pagNum = result.Page;
                        pagNum.Annotations.Load();
                        // Merge the rectangles
                        List<PDFTextSelectionMetric> metrics = null;
                        var rect = BBRectangleF.Empty;
                        var didQuadPoints = true;
                        // For text results the match's selection metrics give the rectangle: a
                        // single metric supplies its own bounds and DoQuadPoints decides whether
                        // quad points are used, while several metrics are merged into one bounding
                        // box and keep quad points on.
                        if (result is PDFTextResult textResult)
                        {
                            metrics = GetResultMetrics(textResult);

                            if (metrics.Count == 1)
                            {
                                var b = metrics[0];
                                didQuadPoints = b.DoQuadPoints(pagNum);
                                rect = b.Bounds;
                            }
                            else
                            {
                                var rectList = new List<BBRectangleF>();
                                foreach (var metric in metrics)
                                {
                                    rectList.Add(metric.Bounds);
                                }

                                rect = GraphicUtil.FindBoundingBoxRectangles(rectList);
                            }
                        }
                        if (didQuadPoints)
                        {
                            // The rectangle is inflated by 4 in both directions only when quad
                            // points are used; a single metric whose DoQuadPoints returned false
                            // keeps its exact bounds.
                            rect.Inflate(4f, 4f);

                        }
                        // A null action means this match gets no link and plays no part in
                        // conflict handling.
                        var actionEnc = actionKey.BuildAction(pagNum,Data.UseRelativePaths);
                        if (actionEnc != null)
                        {
                            var pageStr = string.Format(CoreLoc.Translated.StrPageInFile,
                                                        (pagNum.Index + 1),
                                                        (pDoc.DMSDocument != null) ? DMSManager.GetURI(pDoc.DMSDocument.RemoteFilePath) : pDoc.BaseFileName);
                            // Conflicts are existing hyperlinks whose rectangle intersects the new
                            // one. Links made by this run are not on the page yet, because all new
                            // links are created only after every action has been examined.
                            var links = pagNum.Annotations.Where((x, i) => x is AnnotationHyperlink).Cast<AnnotationHyperlink>();
                            var foundConflicts = new List<Annotation>(pagNum.Annotations.Count);

                            foreach (var link in links)
                            {
                                var linkRect = link.Rect;
                                if (linkRect.IntersectsWith(rect))
                                {
                                    foundConflicts.Add(link);
                                }
                            }
                            if (foundConflicts.Count > 0)
                            {
                                // MaintainExisting keeps the old links and drops this match; any
                                // other behavior deletes the overlapping links and keeps the
                                // match.
                                if (Data.HyperlinkBehavior == HyperlinkBehaviorEnum.MaintainExisting)
                                {
                                    Summary.AddMaintained(pageStr, foundConflicts.Count);
                                    continue;
                                }

                                docAltered = true;
                                Summary.AddDeleted(pageStr, foundConflicts.Count);
                                foreach (var conflict in foundConflicts)
                                {
                                    pagNum.Annotations.Delete(conflict);
                                }
                            }

                            // Each kept match is stored with its rectangle, link action, page
                            // text, quad-point flag and metrics, so the later stages need no
                            // recalculation.
                            annotationData.Add(new Tuple<APDFSearchResult,BBRectangleF,AAction,string,bool,List<PDFTextSelectionMetric>>(result,rect, actionEnc, pageStr, didQuadPoints, metrics));
                        }
                    }
                    actionAnnotDict.Add(actionKey, annotationData);
                }

                var bottomAnnotations = new List<Annotation>();
                // Highlight squares are added only for the highlight style, and before any
                // hyperlink. Each one takes the ink-highlight default's subject when that default
                // exists, is filled with the highlight color, has no border, blends by Multiply
                // and carries the query in BatchQuery, so a later run removes it too. With
                // FlattenLinks the squares are also listed for flattening.
                if (Data.HighlightLinks && Data.BorderStyle == STYLE_HIGHLIGHT)
                {
                    foreach (var pair in actionAnnotDict)
                    {
                        var actionKey = pair.Key;
                        foreach (var annotationSet in pair.Value)
                        {
                            var (result,rect, _, _,didQuads,_) = annotationSet;
                            var pagNum = result.Page;
                            pagNum.Annotations.Load();
                            var square = pagNum.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Square) as AnnotationSquare;
                            var defaultMarkup =
                                Revu.Application.DefaultsManager.GetDefaultAnnotation(
                                    "AddInkHighlight") as AnnotationMarkup;
                            var markupSubject = AnnotationHighlight.DefaultSubject;
                            if (defaultMarkup != null)
                            {
                                markupSubject = defaultMarkup.Subject;
                            }
                            square.RectangleF = rect;
                            square.InteriorColor = Data.HighlightColor.ToBBColor();
                            square.Color = Data.HighlightColor.ToBBColor();
                            square.BorderWidth = 0.0f;
                            square.BlendMode = GraphicsUtil.BlendModeEnum.Multiply;
                            square.Subject = markupSubject;
                            square.BatchQuery = actionKey.Query;
                            square.Rebuild();
                            docAltered = true;
                            if (Data.FlattenLinks)
                            {
                                bottomAnnotations.Add(square);
                            }
                        }
                    }
                }
                // Every kept match becomes one hyperlink and is counted as inbound and outbound in
                // the summary. The link is tagged with the query, given the match rectangle and,
                // for quad-point matches, one quad point per metric.
                foreach (var pair in actionAnnotDict)
                {
                    var actionKey = pair.Key;
                    foreach (var annotationSet in pair.Value)
                    {
                        var (result, rect, linkAction, pageStr, didQuadPoints, metrics) = annotationSet;
                        var pagNum = result.Page;
                        pagNum.Annotations.Load();
                        Summary.AddInbound(actionKey.GetInboundString());
                        Summary.AddOutbound(pageStr);

                        var defaultHyperlinkAnnotation =
                                Revu.Application.DefaultsManager.GetDefaultAnnotation(
                                    "AddLink") as AnnotationHyperlink;
                        // The "AddLink" default annotation, when one exists, is the template for
                        // the new link; without it the border starts at width 0.
                        var hyperlink = pagNum.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Link, defaultHyperlinkAnnotation) as AnnotationHyperlink;
                        if (defaultHyperlinkAnnotation == null)
                        {
                            hyperlink.BorderWidth = 0;
                        }
                        hyperlink.BatchQuery = actionKey.Query;
                        hyperlink.RectangleF = rect;

                        if (didQuadPoints)
                        {
                            foreach (var metric in metrics)
                            {
                                hyperlink.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
                            }
                        }
                        hyperlink.ActionClick = linkAction;
                        // With highlighting on, the link takes the highlight color and a border
                        // from Data.BorderStyle: solid, dashed with pattern 3 and underline use
                        // LineWidth, fill uses 0.01, and every other index, the highlight style
                        // included, hides the border. With highlighting off the border width is
                        // always 0.
                        if (Data.HighlightLinks)
                        {
                            hyperlink.Color = Data.HighlightColor.ToBBColor();
                            switch (Data.BorderStyle)
                            {
                                case STYLE_SOLID_INDEX: //Solid
                                    hyperlink.BorderStyle = Annotation.BorderStyleEnu.Solid;
                                    hyperlink.BorderWidth = (float)Data.LineWidth;
                                    break;
                                case STYLE_DASHED_INDEX: //Dashed
                                    hyperlink.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                                    hyperlink.BorderWidth = (float)Data.LineWidth;
                                    hyperlink.BorderPattern = new float[] { 3 };
                                    break;
                                case STYLE_UNDERLINE_INDEX: //Underline
                                    hyperlink.BorderStyle = Annotation.BorderStyleEnu.Underline;
                                    hyperlink.BorderWidth = (float)Data.LineWidth;
                                    break;
                                case STYLE_FILL_INDEX: //Fill
                                    hyperlink.BorderStyle = Annotation.BorderStyleEnu.Fill;
                                    hyperlink.BorderWidth = 0.01f;
                                    break;
                                default: //Invisible
                                    hyperlink.BorderWidth = 0;
                                    break;
                            }
                        }
                        else
                        {
                            hyperlink.BorderWidth = 0;
                        }
                        hyperlink.Rebuild();
                        docAltered = true;
                    }
                }
                // Flattening bottomAnnotations if needed
                if (Data.FlattenLinks && bottomAnnotations.Count > 0)
                {
                    var flattenMarkupOptions = APreferences.Keg.GetFlattenOptions(Redline.Core.Documents);

                    flattenMarkupOptions.SelectedAnnots = bottomAnnotations;
                    flattenMarkupOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Selected;
                    var flattenOptions = new FlattenLayerOptions(false, null, true, null);
                    var flattenMarkupPop = new FlattenMarkupPopup(false, null, false , null);

                    ApplyFlatten.ApplyFlattenMarkups(pDoc, pPageRange, -1, flattenMarkupOptions, flattenOptions, flattenMarkupPop, out var errStr, CancellationToken.None, true);
                    if (!string.IsNullOrEmpty(errStr))
                    {
                        _messageManager.DoErrorMessage(errStr);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is recorded in the summary under the DMS display path or the file
                // name; changes made before it stay inside the transaction that the finally block
                // ends or cancels.
                if (pDoc.DMSDocument != null)
                    Summary.AddException(((IDMSDocumentPaths)pDoc.DMSDocument).RemoteFilePathDisplay, e.Message);
                else
                    Summary.AddException(pDoc.FileName, e.Message);
            }
            finally
            {
                // An altered document ends the transaction and, when it is the active document,
                // sets ActiveDocModified; an untouched one cancels it.
                if (docAltered)
                {
                    Redline.Core.BatchAnnotationManager.End(pDoc);
                    if (pDoc == Redline.Core.ActiveDocument)
                    {
                        ActiveDocModified = true;
                    }
                }
                else
                {
                    Redline.Core.BatchAnnotationManager.Cancel(pDoc);
                }
            }
        }

        // ----------------------------------------------------------------------------------OnProgressCancel
        /// <summary>
        ///     Executes the progress cancel action.
        /// </summary>
        /// <param name="pDialogProgress">- Handle to dialog progress.</param>
        public void OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            // Only sets the flag. Loops check it between items, pages and actions, so work already
            // under way, such as a page's running search tasks, still completes.
            WasCanceled = true;
        }

        // ----------------------------------------------------------------------------------GetResultMetrics
        private List<PDFTextSelectionMetric> GetResultMetrics(PDFTextResult pResult)
        {
            // Clears the Selected flag on every character of the page text, marks only the match's
            // characters, reads the metrics for that selection, then unmarks them and clears the
            // selection flag, so the page text is left with nothing selected.
            PDFTextData td = pResult.TextData;
            PDFTextChar ch = td.First;
            while (ch != null)
            {
                ch.Selected = false;
                ch = ch.Next;
            }

            List<PDFTextSelectionMetric> metrics;

            foreach (PDFTextChar pch in pResult.Match)
            {
                pch.Selected = true;
            }
            metrics = td.GetSelectedTextMetrics();
            foreach (PDFTextChar pch in pResult.Match)
            {
                pch.Selected = false;
            }
            td.ClearTextSelectedFlag();
            return metrics;
        }
        #endregion Search Engine


        // ----------------------------------------------------------------------------------UpdateSkeletons
        public void UpdateSkeletons()
        {
            // Re-parses each action's skeleton from scratch, against the page-set files or the
            // search locations.
            foreach (var sa in Data.SearchActions)
                UpdateSkeleton(sa);
        }
        
        // ----------------------------------------------------------------------------------VerifySearchActions
        public void VerifySearchActions(DialogProgressViewModel pProgress)
        {
            WasCanceled = false;

            object sync = new object();
            // Each finished action adds 1 divided by the action count; for example 8 actions add
            // 0.125 each.
            var increment = 1.0 / Data.SearchActions.Count;
            var progress = 0.0;

            // Skeletons are updated in parallel, one task per action. Progress is updated under a
            // lock because several workers add to it at once. The added and removed location lists
            // are only read here and are cleared after every task is done, unless the run was
            // cancelled.
            Parallel.ForEach(Data.SearchActions, bsa =>
            {
                // Workers that see the cancel flag return early without adding progress.
                if (WasCanceled)
                    return;
                UpdateSkeleton(bsa,m_oAddedLocations,m_oDeletedLocations);
                
                lock (sync)
                {
                    progress += increment;
                    pProgress.Progress = (float)progress;
                }
            });
            if (!WasCanceled)
            {
                ClearChangedLocations();
            }
        }

        
        /// <summary>
        /// Clears the changed locations.
        /// </summary>
        public void ClearChangedLocations()
        {
            // After this, SearchListChanged is false until another location is added or removed.
            m_oDeletedLocations.Clear();
            m_oAddedLocations.Clear();
        }
        
        // ----------------------------------------------------------------------------------UpdateSkeleton
        public bool UpdateSkeleton(BatchSearchAction bsa)
        {
            // Page-set data parses against locations built from PageSet.Files, created on the
            // first call and cached; other data parses against Data.SearchLocations. The result is
            // whatever ParseAction returns.
            if (Data.PageSet != null)
            {
                return m_oSetSearchLocations != null
                    ? bsa.ParseAction(m_oSetSearchLocations)
                    : bsa.ParseAction((m_oSetSearchLocations = Data.PageSet.Files.Select(x => new BatchSearchLocation(x,_dmsManager))
                                                                         .ToList()));
            }
            return bsa.ParseAction(Data.SearchLocations);
        }

        
        // ----------------------------------------------------------------------------------UpdateSkeleton
        public bool UpdateSkeleton(BatchSearchAction bsa, IEnumerable<BatchSearchLocation> pAddedLocations, IEnumerable<BatchSearchLocation> pRemovedLocations)
        {
            // Page-set data has no location deltas, so it falls back to a full parse; otherwise
            // the action applies the removed and added locations to its existing skeleton, and the
            // result is whether it still has one.
            if (Data.PageSet != null)
            {
                return UpdateSkeleton(bsa);
            }
            bsa.UpdateSkeleton(pRemovedLocations, pAddedLocations);

            return bsa.HasSkeleton;
        }


        // ----------------------------------------------------------------------------------UpdateSkeleton
        public bool UpdateSkeleton(BatchSearchAction bsa, IEnumerable<BatchSearchLocation> pLocations)
        {
            // Parses against the given locations without touching the page-set cache.
            return bsa.ParseAction(pLocations);
        }

        // ----------------------------------------------------------------------------------OnSearchLocationsAdded
        public void OnSearchLocationsAdded(IEnumerable<BatchSearchLocation> pAddedLocations)
        {
            // Pairs by Path: an added location that matches a pending deletion cancels it, so
            // removing and then re-adding the same folder leaves both lists unchanged; any other
            // location becomes a pending addition.
            foreach (var location in pAddedLocations)
            {
                var findResult = m_oDeletedLocations.FindIndex(bsl => bsl.Path == location.Path);
                if (findResult >= 0)
                {
                    m_oDeletedLocations.RemoveAt(findResult);
                }
                else
                {
                    m_oAddedLocations.Add(location);
                }
            }
            
        }
        
        // ----------------------------------------------------------------------------------OnSearchLocationRemoved
        public void OnSearchLocationRemoved(BatchSearchLocation pRemovedLocation)
        {
            // The mirror of OnSearchLocationsAdded: removing a location still pending as added
            // drops it from that list, and otherwise it becomes a pending deletion.
            var findResult = m_oAddedLocations.FindIndex(bsl => bsl.Path == pRemovedLocation.Path);
            if (findResult >= 0)
            {
                m_oAddedLocations.RemoveAt(findResult);
            }
            else
            {
                m_oDeletedLocations.Add(pRemovedLocation);
            }
        }

        // ----------------------------------------------------------------------------------GetInvalidActions
        /// <summary>
        /// Gets invalid actions.
        /// </summary>
        /// <param name="pIdenticalQueries">[out] The identical queries.</param>
        /// <param name="pInvalidActions">[out] The invalid actions.</param>
        public void GetInvalidActions(out List<BatchSearchAction> pIdenticalQueries, out List<BatchSearchAction> pInvalidActions)
        {
            // Only checked actions are examined, and one action appears in both lists when it is
            // invalid and also not unique.
            pInvalidActions = new List<BatchSearchAction>(Data.SearchActions.Count);
            pIdenticalQueries = new List<BatchSearchAction>(Data.SearchActions.Count);
            foreach (var bsa in Data.SearchActions)
            {
                if (bsa.DoAction && !bsa.IsValid)
                {
                    pInvalidActions.Add(bsa);
                }
                if (bsa.DoAction && !bsa.IsUnique)
                {
                    pIdenticalQueries.Add(bsa);
                }
            }
        }

        #region InsertNew
        // ----------------------------------------------------------------------------------InsertNewSearchAction
        /// <summary>
        /// Inserts a new search action.
        /// </summary>
        /// <param name="pIndex">Zero-based index of the.</param>
        public void InsertNewSearchAction(int pIndex)
        {
            // An index past the end is clamped to Count, so the new empty action is appended.
            Data.SearchActions.Insert(Math.Min(Data.SearchActions.Count, pIndex), new BatchSearchAction(_dmsManager));
        }

        // ----------------------------------------------------------------------------------InsertNewSearchLocation
        /// <summary>
        /// Inserts a new search location.
        /// </summary>
        /// <param name="pIndex">Zero-based index of the.</param>
        public void InsertNewSearchLocation(int pIndex)
        {
            // An index past the end is clamped to Count, so the new empty location is appended.
            Data.SearchLocations.Insert(Math.Min(Data.SearchLocations.Count, pIndex), new BatchSearchLocation(_dmsManager));
        }
        #endregion

        #region Query Uniqueness
        public void RemoveQueryUniqueness(BatchSearchAction bsa)
        {
            // Uniqueness is tracked by BatchSearchData; this only forwards the call.
            Data.RemoveQueryUniqueness(bsa);
        }

        public void AddAndCheckQueryUniqueness(BatchSearchAction bsa)
        {
            Data.AddAndCheckQueryUniqueness(bsa);
        }
        #endregion

        /// <summary>
        /// Values set here go straight into the data, and Dispose later writes them back to the
        /// module.
        /// </summary>
        public void SetWholeWordsOnly(bool pValue)
        {
            Data.WholeWordsOnly = pValue;
        }

        public void SetCaseSensitive(bool pValue)
        {
            Data.CaseSensitive = pValue;
        }

        #region Add open documents

        // ----------------------------------------------------------------------------------CanAddDocument
        /// <summary>
        /// Can add document.
        /// </summary>
        /// <param name="pDoc">The p document.</param>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public bool CanAddDocument(Document pDoc)
        {
            // Packages, remote documents and documents flagged IsMipDocument cannot become search
            // locations.
            return !pDoc.IsPackage && !pDoc.IsRemote && !pDoc.IsMipDocument;
        }


        // ----------------------------------------------------------------------------------AddOpenFiles
        public void AddOpenFiles()
        {
            // Each qualifying open document is added by its full file name, and AddSearchLocation
            // skips any that is already listed.
            foreach (var opendoc in from opendoc in Redline.Core.Documents
                                    where CanAddDocument(opendoc)
                                    select opendoc)
            {
                AddSearchLocation(new BatchSearchLocation(opendoc.FullFileName,_dmsManager));
            }
        }
        #endregion
        
        // ----------------------------------------------------------------------------------SetHighlightColor
        public void SetHighlightColor(System.Drawing.Color pColor)
        {
            Data.HighlightColor = pColor;
        }

        // ----------------------------------------------------------------------------------GetSearchList
        
        private List<ASearchItem> _searchItems;

        /// <summary>
        /// Gets the search list.
        /// </summary>
        /// <param name="pProgress">The progress.</param>
        private void GetSearchList(DialogProgressViewModel pProgress)
        {
            // Runs as the progress dialog's process step. The callback returns false once the user
            // has canceled, and otherwise forwards the progress value and returns true; the list
            // is parked in _searchItems for ActivatePageInSearchList.
            _searchItems = Data.GetSearchList(Documents, null, progress =>
            {
                if (pProgress.UserCanceled)
                    return false;
                pProgress.Progress = progress;
                return true;
            });
        }

        // ----------------------------------------------------------------------------------ActivatePageInSearchList
        /// <summary>
        /// Activates the page in search list.
        /// </summary>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public bool ActivatePageInSearchList()
        {
            // Finds a document from the search list to show, so that AutomarkPage can supply
            // region samples. The active document is used when its file name matches an item
            // case-insensitively; otherwise an item already open in the application, active or
            // inactive, is activated; failing that, each item is opened in turn and the first that
            // opens is activated.
            try
            {
                var dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrAutoScan)
                {
                    Message = CoreLoc.Translated.StrProgressLoadingPages
                };
                dialogProgress.OnProgressProcess += GetSearchList;
                // Canceling the loading dialog returns false before any document is touched; the
                // finally block still clears _searchItems.
                if (dialogProgress.RunProgressTask() == BBDialogResult.Cancel)
                    return false;
                var search = _searchItems;
                if (search == null || search.Count == 0)
                {
                    // A missing or empty list shows the error asking for search locations.
                    _messageManager.DoErrorMessage(CoreLoc.Translated.StrPleaseSpecifySearchLocations);
                    return false;
                }

                var openDoc = Redline.Core.ActiveDocument;
                if (openDoc == null || !search.Any(x => x.GetFilename().Equals(openDoc.FileName, StringComparison.OrdinalIgnoreCase)))
                {
                    // first check if the active document is open, if so, return that page
                    if (Redline.Core.Documents.Count + Redline.Core.Documents.CountInactive > 0)
                    {
                        foreach (var item in search)
                        {
                            openDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(item.GetFilename());
                            if (openDoc != null) //Document is already open, but inactive
                            {
                                // Inactive documents are brought back through ActivateNewDocument,
                                // and documents that are already active are activated through
                                // IActiveDataOLD.
                                if (Redline.Core.Documents.IsInactive(openDoc))
                                {
                                    Redline.Core.Documents.ActivateNewDocument(openDoc);
                                }
                                else
                                {
                                    ((IActiveDataOLD)Redline.Core).ActivateDocument(openDoc);
                                }

                                AutomarkPage = Redline.Core.ActivePage;

                                return true;
                            }
                        }
                    }

                    if (openDoc != null)
                    {
                        return false;
                        //If we get here, that means the document is opened and active in the batch dialog
                        //Since it's not necessarily inactive in Revu, we don't want to affect it.
                        //If it is inactive in revu,then that implies it was never opened before, so it shouldn't be active in this dialog
                        //So we just abort this attempt. 
                    }

                    foreach (var item in search)
                    {
                        var filename = item.GetFilename();
                        // The controller's own temporary copy of the file is closed before the
                        // file is opened through the DMS manager, which here gets no temporary
                        // collection.
                        var localDoc = Documents.GetActiveAndInactiveDocument(filename);
                        if (localDoc != null)
                        {
                            Documents.Close(localDoc);
                        }
                        try
                        {
                            openDoc = _dmsManager.Open(filename, false, false, out var xishRes, null, false, true, true);
                            if (xishRes != Documents.DocumentOpenResultEnu.Success)
                            {
                                continue;
                            }
                        }
                        catch (Exception e)
                        {
                            // An open that throws shows the file name, a blank line and the error,
                            // then moves on to the next item; an unsuccessful open result moves on
                            // without a message.
                            var message = filename + Environment.NewLine +
                                          Environment.NewLine +
                                          e.Message;
                            _messageManager.DoErrorMessage(message);
                            continue;
                        }

                        ((IActiveDataOLD)Redline.Core).ActivateDocument(openDoc);
                        AutomarkPage = Redline.Core.ActivePage;
                        return true;
                    }

                    return false;
                }

                AutomarkPage = Redline.Core.ActivePage;
                return true;
            }
            finally
            {
                _searchItems = null; 
                //Clean out this field, as this is the obvious place to clean it out
            }
        }

    }
}
