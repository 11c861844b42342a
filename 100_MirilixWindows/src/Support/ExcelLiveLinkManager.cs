/*
 * Keeps linked spreadsheet quantities and filter lists in step with the markups in the open PDF
 * documents. Annotation, page, batch and rebuild events, and a 500 ms UI timer, become refresh
 * requests. A request starts a background data thread only when none is recorded. That thread
 * waits until requests stop arriving, then, under a shared lock, reads markups for each chosen
 * document, totals the measure each link item asks for and hands the totals to
 * ExcelUtil.UpdateLinkData. A separate filter thread collects the distinct column values of dirty
 * documents for ExcelUtil.UpdateMarkupFilters. Markup reading is marshalled to the main thread,
 * and a static temporary document set is created lazily and closed after each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Office;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Application;
using Mirilix.Script;
using System.Threading;
using DradeZa.Columns;

namespace Mirilix.Windows.Support
{
    using AnnEventEnum = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventEnum;
    using AnnEventItem = Mirilix.Framework.Support.Annotations.BatchAnnotationManager.AnnEventItem;

    /// <summary>
    /// The constructor subscribes to the Redline's events and starts a timer, so those events and
    /// the timer keep referring to an instance until CloseLiveLink detaches them.
    /// </summary>
    public class ExcelLiveLinkManager
    {
        /// <summary>
        /// Timer period in milliseconds; each tick polls the links file and the pending request
        /// count, so outside changes are noticed within about half a second.
        /// </summary>
        private const int REFRESH_INTERVAL = 500;

        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that runs the message loop, so the tick
        /// handler runs on the UI thread, not on the worker threads.
        /// </summary>
        private System.Windows.Forms.Timer _xmlRefreshTimer;
        /// <summary>
        /// Requests made since XmlRefresh last reset it; event handlers and ticks raise it, and a
        /// nonzero value on a later tick launches another pass.
        /// </summary>
        private int _refreshRequestCounter;

        /// <summary>
        /// Running data refresh thread, or null when none; LaunchRefreshThread and
        /// DataUpdateRequested start a new one only while it is null, and XmlDataRefresh nulls it
        /// in its finally block.
        /// </summary>
        private Thread _dataRefreshThread;
        /// <summary>
        /// Running filter refresh thread, or null; FilterRefresh nulls it in its finally block so
        /// the next FilterCriteriaRequested can start another.
        /// </summary>
        private Thread _filterRefreshThread;

        /// <summary>
        /// Both FilterRefresh and XmlDataRefresh hold this lock for their whole body, so within one
        /// instance a filter pass and a data pass never overlap, and they do not touch the static
        /// temp documents at the same time.
        /// </summary>
        private Object _dataFileLock;

        private Mirilix.Framework.Redline _redline;

        /// <summary>
        /// Static, so shared by every instance; TempDocuments creates it on first access, and the
        /// finally blocks of SetMarkupFilterData and GetUpdatedLinkData close and null it, so each
        /// read starts with a fresh set.
        /// </summary>
        private static Documents _tempDocuments;
        /// <summary>
        /// Temp document inside _tempDocuments that ReadMarkups merges markups into; it is null
        /// until TempDocuments has been read, which is why callers read TempDocuments.Count before
        /// passing it.
        /// </summary>
        private static Document _tempDocument;
        /// <summary>
        /// Creates the set and its temp document together, so after this getter returns
        /// _tempDocument is set as well.
        /// </summary>
        private static Documents TempDocuments
        {
            get
            {
                if (_tempDocuments == null)
                {
                    _tempDocuments = new Documents();

                    _tempDocument = _tempDocuments.CreateTempDocument("temp.pdf");
                }
                return _tempDocuments;
            }
        }

        /// <summary>
        /// The timer starts before the null check, so ticks begin even with a null Redline; the
        /// first tick then stops it. With a Redline, every subscription made here is undone in
        /// CloseLiveLink.
        /// </summary>
        public ExcelLiveLinkManager(Mirilix.Framework.Redline pRedline)
        {
            this._dataRefreshThread = null;
            this._filterRefreshThread = null;
            this._dataFileLock = new object();

            this._xmlRefreshTimer = new System.Windows.Forms.Timer();
            this._xmlRefreshTimer.Tick += this._xmlRefreshTimer_Tick;
            this._xmlRefreshTimer.Interval = REFRESH_INTERVAL;
            this._xmlRefreshTimer.Start();

            _redline = pRedline;

            if (_redline != null)
            {
                var documents = _redline.Documents;
                documents.OnAnnotationAddTransactionEnd += Documents_OnAnnotationAddTransactionEnd;
                documents.OnAnnotationUpdateTransactionEnd += Documents_OnAnnotationUpdateTransactionEnd;
                documents.OnAnnotationDeleteTransactionEnd += Documents_OnAnnotationDeleteTransactionEnd;
                documents.OnPagesDeleted += DocumentsOnOnPagesDeleted;
                documents.OnPagesInserted += DocumentsOnOnPagesInserted;

                _redline.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
                _redline.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
                _redline.OnRedlineClosing += Core_OnRedlineClosing;
            }

        }

        /// <summary>
        /// Closing the Redline detaches everything through the same path as an explicit call.
        /// </summary>
        private void Core_OnRedlineClosing()
        {
            this.CloseLiveLink();
        }

        /// <summary>
        /// Reverses each subscription made in the constructor and stops the timer; a worker thread
        /// that is already running is not stopped and finishes its current pass.
        /// </summary>
        public void CloseLiveLink()
        {
            if (this._redline != null)
            {
                var documents = this._redline.Documents;
                documents.OnAnnotationAddTransactionEnd -= Documents_OnAnnotationAddTransactionEnd;
                documents.OnAnnotationUpdateTransactionEnd -= Documents_OnAnnotationUpdateTransactionEnd;
                documents.OnAnnotationDeleteTransactionEnd -= Documents_OnAnnotationDeleteTransactionEnd;
                documents.OnPagesDeleted -= DocumentsOnOnPagesDeleted;
                documents.OnPagesInserted -= DocumentsOnOnPagesInserted;

                _redline.BatchAnnotationManager.OnEndBatch -= BatchAnnotationManager_OnEndBatch;
                _redline.OnAnnotationsRebuild -= Core_OnAnnotationsRebuild;
                _redline.OnRedlineClosing -= Core_OnRedlineClosing;
            }

            this._xmlRefreshTimer.Stop();
            this._xmlRefreshTimer.Tick -= this._xmlRefreshTimer_Tick;
        }

        /// <summary>
        /// A batch end always requests a refresh; the per-annotation handlers skip annotations that
        /// IsInBatch reports, so a batch of many changes leads to this one request instead of one
        /// per annotation.
        /// </summary>
        void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            this.LaunchRefreshThread();
        }

        /// <summary>
        /// Temp documents are skipped because markups merged into them would otherwise trigger
        /// refreshes of their own.
        /// </summary>
        private void Documents_OnAnnotationAddTransactionEnd(Annotation pAnnotation)
        {
            //if the doc is partially loaded we will get a bunch of stuffs here we don't want 
            if (!pAnnotation.Document.IsTemp && !_redline.BatchAnnotationManager.IsInBatch(pAnnotation as AnnotationMarkup, AnnEventEnum.Add))
            {
                this.LaunchRefreshThread();
            }
        }

        private void Documents_OnAnnotationDeleteTransactionEnd(Annotation pAnnotation)
        {
            if (!pAnnotation.Document.IsTemp && !_redline.BatchAnnotationManager.IsInBatch(pAnnotation as AnnotationMarkup, AnnEventEnum.Delete))
            {
                this.LaunchRefreshThread();
            }
        }

        private void Documents_OnAnnotationUpdateTransactionEnd(Annotation pAnnotation)
        {
            if (!pAnnotation.Document.IsTemp && !_redline.BatchAnnotationManager.IsInBatch(pAnnotation as AnnotationMarkup, AnnEventEnum.Update))
            {
                this.LaunchRefreshThread();
            }
        }

        /// <summary>
        /// Page inserts on a real document change page indexes, so link totals are refreshed; a
        /// null document is ignored.
        /// </summary>
        private void DocumentsOnOnPagesInserted(Document pDocument, List<Page> arg2)
        {
            if (pDocument != null && !pDocument.IsTemp)
            {
                //if we are in a batch then the end will force update 
                //maybe needed if we add this to markuplist
                this.LaunchRefreshThread();
            }
        }

        /// <summary>
        /// Page deletions on a real document also shift page indexes and drop markups, so a refresh
        /// is requested; a null document is ignored.
        /// </summary>
        private void DocumentsOnOnPagesDeleted(Document pDocument, List<int> pListInt)
        {
            if (pDocument != null && !pDocument.IsTemp)
            {
                //if we are in a batch then the end will force update 
                //maybe needed if we add this to markuplist
                this.LaunchRefreshThread();
            }
        }

        /// <summary>
        /// A rebuilt annotation set on a real document may change every measured value, so a full
        /// refresh is requested.
        /// </summary>
        private void Core_OnAnnotationsRebuild(Document pDocument, string pString)
        {
            if (pDocument != null && !pDocument.IsTemp)
            {
                //if we are in a batch then the end will force update 
                //maybe needed if we add this to markuplist
                this.LaunchRefreshThread();
            }
        }

        /// <summary>
        /// Picks up work that events did not trigger directly: a links file modified by the
        /// spreadsheet side, or requests counted while a thread was busy. For example, an edit
        /// during a data pass raises the counter to 1 but starts nothing, and the first tick after
        /// the pass ends launches it.
        /// </summary>
        private void _xmlRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (_redline == null)
            {
                this._xmlRefreshTimer.Stop();
            }

            if (ExcelUtil.WasMainLinksXmlModified() || this._refreshRequestCounter > 0)
            {
                this.LaunchRefreshThread();
            }
        }
        
        /// <summary>
        /// Does nothing without an active document with annotations or without the links files. The
        /// counter is raised even when a thread is already running, so that request is served later
        /// by a tick or by the debounce in XmlRefresh.
        /// </summary>
        private void LaunchRefreshThread()
        {
            if (_redline?.ActiveDocument?.Annotations == null)
            {
                return;
            }

            if (!ExcelUtil.MainLinksFilesExist)
            {
                return;
            }

            this._refreshRequestCounter++;

            //multiple doc threadded right now is a race. 
            if (this._dataRefreshThread == null)
            {
                this._dataRefreshThread = new Thread(this.XmlRefresh);
                this._dataRefreshThread.IsBackground = true;
                this._dataRefreshThread.Name        = @"Excel Quantity Link Refresh Thread";
                this._dataRefreshThread.Start();
            }
        }

        /// <summary>
        /// Served for the spreadsheet side for one fileset. When no thread is started (no
        /// documents, no links files, or a pass already running), the finally block still calls
        /// SignalExcel so the requester gets an answer. When a thread does start, XmlDataRefresh
        /// signals at its end, because its fileset guid is not empty.
        /// </summary>
        public void DataUpdateRequested(string pFilesetGuid)
        {
            bool threadStarted = false;
            try
            {
                if (_redline?.Documents?.Count == 0 || !ExcelUtil.MainLinksFilesExist)
                {
                    return;
                }

                if (this._dataRefreshThread == null)
                {
                    this._dataRefreshThread = new Thread(this.XmlDataRefresh);
                    this._dataRefreshThread.IsBackground = true;
                    this._dataRefreshThread.Name = @"Excel Quantity Link Data Refresh Thread";
                    this._dataRefreshThread.Start(pFilesetGuid);
                    threadStarted = true;
                }
            }
            finally
            {
                if (!threadStarted)
                {
                    ExcelUtil.SignalExcel();
                }
            }
        }

        /// <summary>
        /// Starts a filter pass for one fileset unless one is already running; unlike
        /// DataUpdateRequested, nothing is signalled on either path.
        /// </summary>
        public void FilterCriteriaRequested(string pFilesetGuid)
        {
            if (_redline?.Documents?.Count == 0 || !ExcelUtil.MainLinksFilesExist)
            {
                return;
            }

            if (this._filterRefreshThread == null)
            {
                this._filterRefreshThread = new Thread(this.FilterRefresh);
                this._filterRefreshThread.IsBackground = true;
                this._filterRefreshThread.Name        = @"Excel Quantity Link Filter Refresh Thread";
                this._filterRefreshThread.Start(pFilesetGuid);
            }
        }

        /// <summary>
        /// Runs on the filter thread. Only dirty documents are used; with none it returns early,
        /// and the finally block still clears the thread field. Each path key of the fileset
        /// details is compared in UNC form against each dirty document, and every match gets filter
        /// data built for that path's page range value.
        /// </summary>
        private void FilterRefresh(object pFilesetGuid)
        {
            lock (this._dataFileLock)
            {
                try
                {
                    string sFilesetGuid = pFilesetGuid as string;
                    ExcelUtil.ClearPdfGuidCaches();

                    // with the fileset guid we know the file to refresh
                    Dictionary<string, string> filesetDict = ExcelUtil.GetFilesetDetails(sFilesetGuid);

                    List<Document> docsToUse = new List<Document>();
                    foreach(Document doc in this._redline.Documents)
                    {
                        if (doc.IsDirty == true)
                        docsToUse.Add(doc);
                    }
                    if(docsToUse.Count == 0)
                    {
                        return;
                    }

                    foreach (string path in filesetDict.Keys)
                    {
                        string uncPath = WebUtilInfo.GetUNCPath(path);
                        foreach (Document doc in docsToUse)
                        {
                            // Both paths are compared in UNC form, ignoring case.
                            if (string.Equals(uncPath, WebUtilInfo.GetUNCPath(doc.FullFileName), StringComparison.OrdinalIgnoreCase))
                            {
                                // The page range string stored for this path decides which pages
                                // feed the filter values, and DocToPageRangeDocList turns it into
                                // page indexes.
                                Dictionary<string, List<string>> mdFilterData = SetMarkupFilterData(this.DocToPageRangeDocList(doc, filesetDict[path]));
                                ExcelUtil.UpdateMarkupFilters(doc.FullFileName, mdFilterData);
                            }
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return;
                }
                finally
                {
                    // Runs on every exit, including the early return and exceptions, so a failed
                    // pass does not block later filter requests.
                    this._filterRefreshThread = null;
                }
            }
        }

        /// <summary>
        /// Runs on the data thread started by LaunchRefreshThread and merges bursts of requests
        /// into one pass. Example: three edits 5 ms apart raise the counter from 1 to 3; each 15 ms
        /// sleep is followed by a comparison, and the loop ends once a full sleep passes with no
        /// change. The counter is then reset and one refresh runs.
        /// </summary>
        private void XmlRefresh()
        {
            int lastKnownCounter = 0;

            do
            {
                // Wait for 1/2 a frame until the current counter has stopped changing
                lastKnownCounter = this._refreshRequestCounter;
                Thread.Sleep(15);
            }
            while (lastKnownCounter != this._refreshRequestCounter);

            this._refreshRequestCounter = 0;

            // An empty guid limits the pass to the active document and suppresses the SignalExcel
            // call at the end.
            this.XmlDataRefresh(string.Empty);
        }

        /// <summary>
        /// With an empty guid only the active document is refreshed; otherwise every dirty document
        /// is refreshed. For each document, ExcelUtil returns the link items for its UNC path and
        /// fileset, each item's total is computed, and all of them are written in one
        /// UpdateLinkData call.
        /// </summary>
        private void XmlDataRefresh(object pFilesetGuid)
        {
            lock(this._dataFileLock)
            {
                string sFilesetGuid = null;
                try
                {
                    sFilesetGuid = pFilesetGuid as string;

                    List<Document> docsToUse = new List<Document>();
                    if (string.IsNullOrEmpty(sFilesetGuid))
                    {
                        docsToUse.Add(this._redline.ActiveDocument);
                    }
                    else
                    {
                        foreach(Document doc in this._redline.Documents)
                        {
                            if (doc.IsDirty == true)
                            docsToUse.Add(doc);
                        }
                    }

                    // Cleared before the loop so lookups made during this pass read the current
                    // files.
                    ExcelUtil.ClearPdfGuidCaches();

                    foreach (Document doc in docsToUse)
                    {
                        string path = WebUtilInfo.GetUNCPath(doc.FullFileName);

                        //must use a small amount of extra memory here to store objects
                        // don't want to hold the xml doc open for long periods of time so building this list
                        List<BbLiveLinkItem> linkItems = ExcelUtil.GetLinkItemsToUpdate(path, sFilesetGuid);

                        if (linkItems != null)
                        {
                            Dictionary<string, ExcelUtil.DataItem> dataToSet = new Dictionary<string, ExcelUtil.DataItem>();
                            // Shared by reference across this document's link items, so its
                            // markups are read once and then only re-filtered for each item.
                            MultiDocMarkupList mdml = null;
                            foreach (BbLiveLinkItem linkItem in linkItems)
                            {
                                // A page range whose first field is not an integer makes int.Parse
                                // throw here, outside GetUpdatedLinkData's own try, so the whole
                                // pass ends in the catch below.
                                ExcelUtil.DataItem linkedData = GetUpdatedLinkData(linkItem, this.DocToPageRangeDocList(doc, linkItem.PageRange), ref mdml);
                                // When two items share a LinkGUID, the first item's value is kept.
                                if (!dataToSet.ContainsKey(linkItem.LinkGUID))
                                {
                                    dataToSet.Add(linkItem.LinkGUID, linkedData);
                                }
                            }

                            ExcelUtil.UpdateLinkData(path, dataToSet, false);
                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return;
                }
                finally
                {
                    // Only fileset-driven requests came from DataUpdateRequested and wait for an
                    // answer, so only they are signalled, even after a failure.
                    if (!string.IsNullOrEmpty(sFilesetGuid))
                    {
                        ExcelUtil.SignalExcel();
                    }

                    // Cleared inside the lock, so a new data thread can start while this one is
                    // still releasing the lock; the new one then waits on the lock.
                    this._dataRefreshThread = null;
                }
            }
        }

        /// <summary>
        /// Always returns a one-element list for pDoc. A null or empty range, or one without '|',
        /// selects every page index; a 4-page document gives [0, 1, 2, 3]. Otherwise the first
        /// field is parsed as a PageRangeFlags value and the second as the range text. With the All
        /// flag the page list stays empty and is passed on as is. A string with fewer than two
        /// fields throws.
        /// </summary>
        private List<PageRangeDoc> DocToPageRangeDocList(Document pDoc, string pPageRange)
        {
            List<PageRangeDoc> listToReturn = new List<PageRangeDoc>();
            List<int> rangeList = new List<int>();
            if (string.IsNullOrEmpty(pPageRange) || !pPageRange.Contains("|"))
            {
                for (int i = 0; i < pDoc.Pages.Count; i++) { rangeList.Add(i); }
            }
            else
            {
                string range = string.Empty;
                PageRangeFlags flag = PageRangeFlags.All;
                string[] splits = pPageRange.Split(BbLiveLinkItem.BB_LINK_PROPERTY_DELIMITER);
                flag = (PageRangeFlags) int.Parse(splits[0]);
                range = splits[1];
                if (flag != PageRangeFlags.All)
                {
                    bool valid;
                    rangeList = PDFUtil.ParsePageRangestoList(pDoc, range);
                }
            }

            listToReturn.Add(new PageRangeDoc(pDoc, rangeList));

            return listToReturn;
        }

        /// <summary>
        /// Set filter data for a specific pages in a document
        /// </summary>
        /// <param name="pPageRangeDoc">Documents and pages for consideration</param>
        private Dictionary<String, List<string>> SetMarkupFilterData(List<PageRangeDoc> pPageRangeDoc)
        {
            try
            {
                // filter out common data (status layer visible(true) etc)
                Dictionary<String, List<string>> distinctUniqueMarkupData = new Dictionary<string, List<string>>();

                // Reading TempDocuments here creates the static set and _tempDocument on first
                // use, so the temp document passed to ReadMarkups below is not null.
                int tempDocumentCount = TempDocuments.Count;

                MultiDocMarkupList mdml = ReadMarkups(_redline.GetInvoker(), pPageRangeDoc, _tempDocument, false); //don't apply filter here
                foreach (var multiDocColumn in mdml.MultiDocumentColumns)
                {
                    multiDocColumn.ColumnDescription.Visible = false; // set visible to false so nothing gets written

                    //Set sample data for each document object
                    foreach (var multiDocItem in mdml.RawItems)
                    {
                        // Example: if the first item's cell is empty and the second holds "Open",
                        // "Open" becomes the sample. If no item has data the sample stays null,
                        // and the first removal below drops that column.
                        if (multiDocItem.Data.ContainsKey(multiDocColumn.ColumnDescription.Key) &&
                            !string.IsNullOrEmpty(multiDocItem.Data[multiDocColumn.ColumnDescription.Key].ToString()))
                        {
                            // Check for invalid unit string
                            if (multiDocColumn.ColumnDescription.ColumnType == MarkupListColumnType.units
                                && string.IsNullOrEmpty(multiDocItem.Data[multiDocColumn.ColumnDescription.Key].GetDisplayString()))
                            {
                                continue;
                            }

                            multiDocColumn.SampleData = multiDocItem.Data[multiDocColumn.ColumnDescription.Key]; // take the first row that exists and has data
                            break;
                        }
                    }
                }

                // Filters run in this order: columns with no data, keys ExcelUtil marks as
                // ignored, then custom ColumnList and ComboBox columns. The cast in the third
                // filter is applied only when IsCustom is true.
                mdml.MultiDocumentColumns.RemoveAll(i => i.SampleData == null); // no markups to speak of in these documents
                mdml.MultiDocumentColumns.RemoveAll(i => ExcelUtil.IgnoreColumnKeys.Contains(i.ColumnDescription.Key)); // not filterable
                mdml.MultiDocumentColumns.RemoveAll(i => i.ColumnDescription.IsCustom && (((MarkupListUserDefinedColumnDefinition)i.ColumnDescription).BSIColumnType == BSIColumnItem.BSIColumnItemType.ColumnList ||
                                                                                          ((MarkupListUserDefinedColumnDefinition)i.ColumnDescription).BSIColumnType == BSIColumnItem.BSIColumnItemType.ComboBox)); //not supported in filter for now

                foreach (var sampleData in mdml.MultiDocumentColumns)
                {
                    List<string> data = new List<string>();
                    foreach (var cell in sampleData.FilterData)
                    {
                        string cellString = cell.ToString();

                        MarkupStatusHistoryDataItem statusCell = cell as MarkupStatusHistoryDataItem;//want the latest not initial when filtering
                        if (statusCell != null)
                            cellString = statusCell.StateLatest;

                        // Empty cells are collected under the localized FilterBlank label, so all
                        // blanks become one entry.
                        if (cellString == string.Empty || cellString == "")
                        {
                            cellString = CoreLoc.Translated.FilterBlank; ;
                        }

                        // Duplicates are dropped in first-seen order; for cells "A", "", "A", ""
                        // the list is "A", FilterBlank.
                        if (!data.Contains(cellString))
                        {
                            data.Add(cellString);
                        }
                    }

                    // Dictionary.Add throws if two remaining columns share the same Text; the
                    // catch below then reports it and returns null for the whole document.
                    distinctUniqueMarkupData.Add(sampleData.ColumnDescription.Text, data);
                }

                return distinctUniqueMarkupData;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return null;
            }
            finally
            {
                // Runs on success and failure, so the temp documents never outlive one read and
                // the next call creates them again.
                if (_tempDocuments != null)
                {
                    _tempDocuments.CloseAll(false, false);
                    _tempDocuments = null;
                    _tempDocument = null;
                }
            }
        }

        /// <summary>
        /// Returns the total, unit and count of the measure linkItem asks for, over the markups
        /// left unfiltered. A reused pMdml first has its old filter cleared. Each filter key is
        /// matched to a column, first by key and then by user-defined column Text or
        /// SerializationKey, and keys that match no column are skipped. Any error not caught inside
        /// the loop yields the localized error text with a count of 0.
        /// </summary>
        private ExcelUtil.DataItem GetUpdatedLinkData(
            BbLiveLinkItem linkItem,
            List<PageRangeDoc> pageRangeDocs,
            ref MultiDocMarkupList pMdml)
        {
            try
            {
                // Reading TempDocuments creates _tempDocument, which ReadMarkups needs as its
                // merge target.
                int tempDocumentCount = TempDocuments.Count;
                //only want to read markups when we need to
                //we can pass MDML in here if we read markups once
                if (pMdml == null)
                {
                    pMdml = ReadMarkups(_redline.GetInvoker(), pageRangeDocs, _tempDocument, false); // dont fitler in ReadMarkups
                }
                else
                {
                    // Clears the previous item's filter flags before this item's filters are set,
                    // so filters from one item never carry over to the next.
                    pMdml.FilterInfo.Clear(); //reset 
                    pMdml.ApplyFilter(false);
                }

                //Set up filters 
                if (linkItem.Filters != null && linkItem.Filters.Count > 0)
                {
                    MarkupFilterInfo filterInfo = new MarkupFilterInfo(pMdml.Columns.Count);
                    foreach (string filterKey in linkItem.Filters.Keys)
                    {
                        MarkupListColumnDefinition colToFilter = pMdml.Columns[filterKey];
                        if (colToFilter == null)
                        {
                            //if not found by key, search by text, in case user changes column names in XL user table
                            foreach (var column in pMdml.Columns)
                            {
                                MarkupListUserDefinedColumnDefinition formCol = column as MarkupListUserDefinedColumnDefinition;
                                if (formCol != null)
                                {
                                    if (column.Text == filterKey || column.SerializationKey == filterKey)
                                    {
                                        colToFilter = column;
                                        break;
                                    }
                                }
                            }
                        }

                        if (colToFilter != null)
                        {
                            // GetTypedFilterData turns the raw text into a typed value, such as a
                            // bool or a decimal, to match the column's cell data.
                            MarkupFilter filter = new MarkupFilter(GetTypedFilterData(colToFilter, linkItem.Filters[filterKey]));
                            filterInfo.SetFilter3(colToFilter, filter);
                            filterInfo.ColumnsFiltered[colToFilter] = true;
                        }
                    }
                    pMdml.FilterInfo = filterInfo;
                    pMdml.ApplyFilter(true);
                }

                // use the actual annotation not the item since filtered see RB-689
                float totalMarkupsValue = 0.0f;
                int numberOfDecimals = 0;
                int numberLinkedItems = 0;
                string sUnits = string.Empty;
                string sItemUnits = string.Empty;
                bool bMixedUnits = false;

                // Only unfiltered top-level items are visited. Grouped children are not counted
                // one by one; their group header is measured through its GroupNesting instead.
                foreach (MarkupListItem item in pMdml.RawItems.Where(x => x.Filtered == false).Where(x => x.ParentItem == null))
                {
                    Annotation mk = item.Annotation;
                    bool isCount = mk is AnnotationMeasureCount;

                    float measureValue = 0.0f;
                    int decimals = 0;

                    // Count markups are excluded here even when they are group headers with
                    // children, so counts always take the single-markup branch and its NumCounts
                    // handling.
                    if (item.IsGroupHeader && item.HasChildren && !isCount)
                    {
                        try
                        {
                            // A header without nesting data has no group to measure and adds
                            // nothing.
                            if (item.GroupNesting == null)
                                continue;

                            switch (linkItem.MeasureType)
                            {
                                case "Length":
                                    MarkupData.GetGroupMeasureLength(mk, item.GroupNesting, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Area":
                                    MarkupData.GetGroupMeasureArea(mk, item.GroupNesting, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Volume":
                                    MarkupData.GetGroupMeasureVolume(mk, item.GroupNesting, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Wall Area":
                                    MarkupData.GetGroupMeasureWallArea(mk, item.GroupNesting, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Measurement Width":
                                    MarkupData.GetGroupMeasureWidthOrHeight(mk, item.GroupNesting, true, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Measurement Height":
                                    MarkupData.GetGroupMeasureWidthOrHeight(mk, item.GroupNesting, false, out sItemUnits, out measureValue, out decimals);
                                    break;
                                case "Count":
                                    MarkupData.GetGroupMeasureCount(mk, item.GroupNesting, out sItemUnits, out measureValue, out decimals);
                                    break;

                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed group measure is reported and that header is skipped; the
                            // remaining items are still totalled.
                            PDFUtil.Report.Err(ex, @"Group markup error");
                            continue;
                        }
                    }
                    else //py PDF.Util.MarkupData
                    {
                        switch (linkItem.MeasureType)
                        {
                            case "Length":
                                MarkupData.GetMeasureLength(mk, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Area":
                                MarkupData.GetMeasureArea(mk, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Volume":
                                MarkupData.GetMeasureVolume(mk, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Wall Area":
                                MarkupData.GetMeasureWallArea(mk, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Measurement Width":
                                MarkupData.GetMeasureWidthOrHeight(mk, true, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Measurement Height":
                                MarkupData.GetMeasureWidthOrHeight(mk, false, out sItemUnits, out measureValue, out decimals);
                                break;
                            case "Count":
                                MarkupData.GetMeasureCount(mk, out sItemUnits, out measureValue, out decimals);
                                // Count items always report the localized count unit, so
                                // mixed-unit checks treat all counts alike.
                                sItemUnits = MarkupData.LocalizedCountUnit;
                                break;
                        }

                        // give counts the same accounting as grouped counts so we can add 4 for 4 works if more than one add them plus also value
                        // marked down for tooearly due to the unit string ....magic
                        try
                        {
                            // A count markup measured as anything but Count has its value
                            // multiplied by NumCounts; for example, 2.5 with 4 counts adds 10. If
                            // this throws, the value stays unmultiplied.
                            if (isCount && linkItem.MeasureType != "Count")
                            {
                                measureValue = measureValue * ((AnnotationMeasureCount)mk).NumCounts;
                            }
                        }
                        catch { }
                    }

                    totalMarkupsValue += measureValue;

                    // Items measuring zero add nothing and are left out of the linked-item count.
                    if (measureValue != 0.0)
                    {
                        numberLinkedItems++;
                    }

                    // The total keeps the largest precision of any item; values 1.25 (2 decimals)
                    // and 2.5 (1 decimal) give 3.75, rounded to 2 places.
                    if (decimals > numberOfDecimals)
                    {
                        numberOfDecimals = decimals;
                    }

                    //empty units returned by publisher or if non unit types sent
                    if (!bMixedUnits && !string.IsNullOrEmpty(sItemUnits))
                    {
                        if (string.IsNullOrEmpty(sUnits))
                        {
                            sUnits = sItemUnits;
                        }
                        else if (sItemUnits != sUnits)
                        {
                            bMixedUnits = true;
                        }
                    }
                }

                // Math.Round on decimal rounds midpoints to even, and ToString uses the current
                // culture's decimal separator. With no measured items the result is "0" with empty
                // units and a count of 0.
                decimal rounded = (Math.Round((decimal)totalMarkupsValue, numberOfDecimals));
                string sMarkupsValue = rounded.ToString();
                if (bMixedUnits)
                {
                    // Mixed units replace the value with the localized warning and an empty unit,
                    // but the linked-item count is still reported.
                    return new ExcelUtil.DataItem(CoreLoc.Translated.StrInvalidMixedUnits, "", numberLinkedItems);
                }
                return new ExcelUtil.DataItem(sMarkupsValue, sUnits, numberLinkedItems);
            }
            catch (Exception)
            {
                return new ExcelUtil.DataItem(CoreLoc.Translated.strError, "", 0);
            }
            finally
            {
                // Closes the temp documents after each link item, including on errors, so the next
                // call creates a fresh set.
                if (_tempDocuments != null)
                {
                    _tempDocuments.CloseAll(false, false);
                    _tempDocuments = null;
                    _tempDocument = null;
                }
            }
        }

        /// <summary>
        /// Strip out the raw string data from the xml format into something formatted for writing to the excel xml
        /// </summary>
        private object GetTypedFilterData(MarkupListColumnDefinition pColumn, string pRawData)
        {
            if (pColumn is MarkupListUserDefinedColumnDefinition)
            {
                bool isPercentage = false;
                if (pColumn.ColumnType == MarkupListColumnType.CheckBox)
                {
                    return (string.Compare(pRawData, "Checked", true) == 0);
                }
                else if (pColumn.ColumnType == MarkupListColumnType.Number)
                {
                    string txt = pRawData;
                    MarkupListUserDefinedColumnDefinition columnDefinition = pColumn as MarkupListUserDefinedColumnDefinition;
                    if (columnDefinition != null)
                    {
                        if (columnDefinition.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
                        {
                            isPercentage = true;
                            txt = txt.Replace("%", string.Empty);
                        }
                        else if (columnDefinition.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency)
                        {
                            string localizedCurrency = BSIColumnItemNumeric.LookupSymbol(columnDefinition.Currency);
                            txt = txt.Replace(localizedCurrency, string.Empty);
                        }
                    }

                    decimal amt;
                    if (decimal.TryParse(txt, out amt))
                    {
                        if (isPercentage) return amt / 100;
                        return amt;
                    }
                }
            }

            if (pColumn.ColumnType == MarkupListColumnType.Color)
            {
                try
                {
                    var clrDrawing = ScriptUtilities.DecodeColor(pRawData as string);
                    BBColor bbColor = BBColor.FromArgb(clrDrawing.ToArgb());
                    return bbColor;
                }
                catch { }
            }

            return pRawData;
        }

        /// <summary>
        /// Has ReadMarkups' exact signature, so ReadMarkups can be handed to Invoke and run again
        /// on the main thread.
        /// </summary>
        private delegate MultiDocMarkupList HandlerReadMarkups(IMainThreadInvoker pMainThreadInvoker, List<PageRangeDoc> documents, Document tempDoc, bool filter);

        /// <summary>
        /// When called off the main thread, it re-invokes itself through the invoker and casts the
        /// result. On the main thread it builds the default columns, adding one MultiDocColumn per
        /// column for all document paths. Each document is rebuilt for its own pages and merged
        /// into tempDoc, newest modify date first; documents without DocumentInfo sort last. Group
        /// headers left without children are removed.
        /// </summary>
        private static MultiDocMarkupList ReadMarkups(IMainThreadInvoker pMainThreadInvoker, List<PageRangeDoc> documents, Document tempDoc, Boolean filter)
        {
            if (!pMainThreadInvoker.InvokeRequired)
            {
                MultiDocMarkupList mdml = new MultiDocMarkupList();
                var documentPaths = documents.Select(i => i.Document.FileName).ToList();


                //start initial state of checkboxes what we want to export. 
                mdml.ShowDefaultColumns();

                mdml.MultiDocumentColumns = mdml.Columns.Select(i => new MultiDocColumn(i, documentPaths)).ToList();
                // read in wonkyness order. read document into it's document group with it's column 

                foreach (var documentItem in documents.OrderByDescending(i => i.Document.DocumentInfo != null? i.Document.ModifyDate : DateTime.MinValue))
                {
                    MultiDocMarkupList plm = new MultiDocMarkupList();

                    plm.RebuildMarkupList(documentItem.Document, documentItem.Pages, filter, true, true); //Don't try to bring back unconstrained markups
                    mdml.MergeMarkup(tempDoc, plm, documentItem.Document.FileName, false, true);
                }

                //Clean up headers if no data is in them
                mdml.RawItems.RemoveAll(i => i.IsGroupHeader && i.Children.Count == 0);

                return mdml;
            }

            return (MultiDocMarkupList)pMainThreadInvoker.Invoke(new HandlerReadMarkups(ReadMarkups), pMainThreadInvoker, documents, tempDoc, filter);
        }
    }
}
