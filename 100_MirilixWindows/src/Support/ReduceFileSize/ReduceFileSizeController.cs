/*
 * Drives the reduce-file-size feature behind a progress dialog: SetupProgress attaches to document
 * progress and error events, runs the dialog task, whose process callback analyses or reduces
 * documents, and then detaches. Analysis modes work on the data built by Init for one document.
 * Reduction walks the batch list and, for each document without a recorded error, analyses,
 * reduces inside a transaction, saves and, for DMS documents, checks in, until one fails or the
 * user cancels. Sizes, errors and exceptions are gathered per document in dictionaries that
 * GetSummaryString turns into RTF, so InitSummaryCollections must run before any progress run.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.Util;
using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.DocumentManagement;
using Redline;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Support.ReduceFileSize
{
    public class ReduceFileSizeController
    {
        /// <summary>
        /// Fetched once for the class from UniqueID.Get, shared by all instances and passed to Init
        /// and Apply; every progress handler ignores events carrying another ID.
        /// </summary>
        private static readonly int REDUCE_ID = UniqueID.Get();

        private DialogProgressViewModel m_oDialogProgress;
        /// <summary>
        /// Number of progress slots already finished; in a reduction run each document takes two
        /// slots, one for analysis and one for reduction.
        /// </summary>
        private float m_fBatchCounter;
        /// <summary>
        /// Share of overall progress taken by one slot: 1 for single analysis, 0.5 for single
        /// reduction, 1/(2 × documents to run) in batch modes.
        /// </summary>
        private float m_fBatchFactor;
        /// <summary>
        /// Per-page share used while pages load during analysis, 1/(2 × page count); set to 1 while
        /// reducing so document progress passes through unscaled.
        /// </summary>
        private float m_fPageFactor;
        private bool m_bSuccess;
        /// <summary>
        /// Set by the dialog's cancel callback and passed by reference into the Init and Apply
        /// calls; the reduce loop checks it after analysis and after each document.
        /// </summary>
        private bool m_bUserCancel;
        private ProgressType m_eProcessType;
        /// <summary>
        /// Second Documents collection whose events are also watched during a run; may be null.
        /// </summary>
        private Documents m_oTmpDocuments = null;
        private Document m_oDocument = null;
        /// <summary>
        /// Documents checked out for this operation, set by SetCheckedOutForThis; when non-empty,
        /// reduced copies that were checked in are followed by reopening the originals.
        /// </summary>
        private IReadOnlyList<Document> _checkedOutForThis = null;

        /// <summary>
        /// Per-document results for the summary: original size and estimate from analysis, reduced
        /// size from the saved file, first error text, and documents whose data reported an
        /// exception.
        /// </summary>
        private Dictionary<Document, long> m_oDocOriginalSizeDict;
        private Dictionary<Document, long> m_oDocEstimatedSizeDict;
        private Dictionary<Document, long> m_oDocReducedSizeDict;
        private HashSet<Document> m_oDocsWithExceptions;
        /// <summary>
        /// Batch items to process; only items whose document has no entry in m_oDocErrorDict are
        /// analysed and reduced.
        /// </summary>
        private IEnumerable<IPageRangeDocItem> m_oUsedBatchDocList; 
        private Dictionary<Document, string> m_oDocErrorDict;

        private readonly IWinDMSManager _dmsManager;

        private ReduceFileSizeOptions m_oReduceFSOpt;
        private ReduceFileSizeData m_oReduceFSData;
        public string SaveFilePrefix { get; set; }
        public string SaveFileSuffix { get; set; }
        public string FilePath { get; set; }
        public bool SaveLocalOnly { get; set; }
        
        public ReduceFileSizeOptions ReduceFSOpt
        {
            get { return m_oReduceFSOpt; }
        }

        public ReduceFileSizeData ReduceFSData
        {
            get { return m_oReduceFSData; }
        }

        public ReduceFileSizeOptionsManager OptionsManager { get; private set; }

        /// <summary>
        /// Reads m_oReduceFSData, so Init must have been called first.
        /// </summary>
        public int UncompressedImageCount
        {
            get { return m_oReduceFSData.UncompressedImageCount; }
        }

        /// <summary>
        /// SetupProgress reads this at the start of a batch mode to size the slots, so errors
        /// recorded before that shrink the slot count.
        /// </summary>
        public int BatchCountToRun
        {
            get { return m_oUsedBatchDocList.Count(x => !m_oDocErrorDict.ContainsKey(x.Document)); }
        }

        /// <summary>
        /// Only stores its arguments and a default options object; m_oReduceFSData is created later
        /// by Init, and the summary collections by InitSummaryCollections.
        /// </summary>
        public ReduceFileSizeController(ReduceFileSizeOptionsManager pOptionsManager, IEnumerable<IPageRangeDocItem> pDocItemList, Documents pTempDocuments, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            m_oReduceFSOpt = new ReduceFileSizeOptions();
            m_oUsedBatchDocList = pDocItemList;
            m_oTmpDocuments = pTempDocuments;
            OptionsManager = pOptionsManager;
            SaveLocalOnly = false;
        }

        /// <summary>
        /// Binds the controller to one document, builds its data from the current options and at
        /// once runs an analysis pass; returns false when the user cancelled.
        /// </summary>
        public bool Init(Document pDocument)
        {
            m_oDocument = pDocument;
            
            // Built from m_oReduceFSOpt at this point; SetOptions later replaces the options on
            // it.
            m_oReduceFSData = new ReduceFileSizeData(m_oDocument, m_oReduceFSOpt);
            return SetupProgress(ProgressType.Analyzing);
        }

        public void CleanUp()
        {
            // Only drops the dialog reference; SetupProgress has already detached the event
            // handlers.
            m_oDialogProgress = null;
        }

        /// <summary>
        /// Sets the progress factors for the given mode, wires this controller to the global and
        /// temporary document events and to the dialog, runs the dialog task, then unwires
        /// everything. The result is true unless the user cancelled; whether the work itself
        /// succeeded is kept in m_bSuccess. A new dialog object is created on each call.
        /// </summary>
        public bool SetupProgress(ProgressType pProcessType)
        {
            m_eProcessType = pProcessType;
            m_bUserCancel = false;
            m_oDialogProgress = new DialogProgressViewModel("", true, 0, 100);
            switch (m_eProcessType)
            {
                case ProgressType.Analyzing:
                    if (m_oDocument != null)
                        m_oDialogProgress.Message = string.Format(CoreLoc.Translated.StrAnalyzingFile, Path.GetFileName(m_oDocument.FileName));
                    m_fBatchFactor = 1;
                    m_fBatchCounter = 0;
                    // Example: a 4-page document gives a page factor of 1/(4 × 2) = 1/8.
                    if (m_oDocument == null)
                        m_fPageFactor = 1;
                    else
                        m_fPageFactor = 1 / (float)(m_oDocument.DocCatalog.Pages.Count * 2);
                    break;
                case ProgressType.Reducing:
                    // Reads m_oDocument without a null check, so this mode expects Init to have
                    // set a document.
                    m_oDialogProgress.Message = string.Format(CoreLoc.Translated.StrReducingFileSize, Path.GetFileName(m_oDocument.FileName));
                    m_fPageFactor = 1;
                    // The single document still gets two slots, analyse and reduce.
                    m_fBatchFactor = 0.5f;
                    m_fBatchCounter = 0;
                    break;
                case ProgressType.BatchAnalyzing:
                case ProgressType.BatchReducing:
                    m_fPageFactor = 1;
                    // Two slots per runnable document; for example 3 documents give a slot width
                    // of 1/6.
                    m_fBatchFactor = 1 / (float)(BatchCountToRun * 2);
                    m_fBatchCounter = 0;
                    break;
            }
            // Handlers stay attached only for this run; CleanUpProgress detaches the same set,
            // including the temporary Documents events when m_oTmpDocuments is set.
            Redline.Core.Documents.OnProgressLoad += Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc += Documents_OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError += Documents_OnDocError;
            if (m_oTmpDocuments != null)
            {
                m_oTmpDocuments.OnProgressLoad += Documents_OnProgressLoad;
                m_oTmpDocuments.OnProgressDoc += Documents_OnProgressDoc;
                m_oTmpDocuments.OnProgressSubMessageDoc += Documents_OnProgressSubMessageDoc;
                m_oTmpDocuments.OnDocError += Documents_OnDocError;
            }
            m_oDialogProgress.OnProgressCancel += m_oDialogProgress_OnProgressCancel;
            m_oDialogProgress.OnProgressProcess += m_oDialogProgress_OnProgressProcess;
            m_bSuccess = false;
            m_oDialogProgress.RunProgressTask(false);
            // Detaches the handlers as soon as the task call returns, then drops the dialog
            // reference.
            CleanUpProgress(m_oDialogProgress);
            m_oDialogProgress = null;
            
            return !m_bUserCancel;
        }

        /// <summary>
        /// Needs m_oDocErrorDict from InitSummaryCollections. Errors are recorded for any document,
        /// not only batch items, and a recorded error makes the reduce loop and BatchCountToRun
        /// skip that document.
        /// </summary>
        private void Documents_OnDocError(Document pDocument, string pString)
        {
            // Only the first error reported for a document is kept.
            if (!m_oDocErrorDict.ContainsKey(pDocument))
                m_oDocErrorDict.Add(pDocument, pString);
        }

        /// <summary>
        /// Maps a document's own progress into its slot: analysis covers the first half of the
        /// slot, reduction the whole slot scaled by m_fPageFactor. Example with 3 batch documents
        /// (width 1/6) reducing the second one (counter 3) at 50%: 0.5 × 1/6 + 3/6 ≈ 0.583.
        /// </summary>
        private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID != REDUCE_ID)
                return;
            switch (m_eProcessType)
            {
                case ProgressType.Analyzing:
                case ProgressType.BatchAnalyzing:
                    m_oDialogProgress.Progress = pProgress * 0.5f * m_fBatchFactor + m_fBatchCounter * m_fBatchFactor;
                    break;
                case ProgressType.Reducing:
                case ProgressType.BatchReducing:
                    m_oDialogProgress.Progress = pProgress * m_fPageFactor * m_fBatchFactor + m_fBatchCounter * m_fBatchFactor;
                    break;
            }            
        }

        /// <summary>
        /// Same slot mapping as Documents_OnProgressDoc, and also shows the sub-message as the
        /// dialog's secondary text.
        /// </summary>
        private void Documents_OnProgressSubMessageDoc(Document pDoc, float pProgress, string pSubMessage, int pProgressID)
        {
            if (pProgressID != REDUCE_ID)
                return;
            switch (m_eProcessType)
            {
                case ProgressType.Analyzing:
                case ProgressType.BatchAnalyzing:
                    m_oDialogProgress.Progress = pProgress * 0.5f * m_fBatchFactor + m_fBatchCounter * m_fBatchFactor;
                    m_oDialogProgress.SecondaryMessage = pSubMessage;
                    break;
                case ProgressType.Reducing:
                case ProgressType.BatchReducing:
                    m_oDialogProgress.Progress = pProgress * m_fPageFactor * m_fBatchFactor + m_fBatchCounter * m_fBatchFactor;
                    m_oDialogProgress.SecondaryMessage = pSubMessage;
                    break;
            }            
        }

        /// <summary>
        /// Page-load progress fills the second half of the analysis slot; reduction modes ignore
        /// it. Single analysis of a 4-page document (factor 1/8) at page index 0 and progress 0
        /// gives 0.5 + 1 × 1/8 = 0.625. The batch form halves the page share and then places the
        /// result in the current slot.
        /// </summary>
        private void Documents_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            if (pProgressID != REDUCE_ID)
                return;
            switch (m_eProcessType)
            {
                case ProgressType.Analyzing:
                    m_oDialogProgress.Progress = 0.5f + ((pProgress + pPage.Index + 1) * m_fPageFactor);
                    break;
                case ProgressType.BatchAnalyzing:
                    m_oDialogProgress.Progress = (0.5f + ((pProgress + pPage.Index + 1) * 0.5f * m_fPageFactor)) * m_fBatchFactor + m_fBatchCounter * m_fBatchFactor;
                    break;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers SetupProgress attached, from the dialog, the temporary
        /// Documents and the global Documents events.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= m_oDialogProgress_OnProgressProcess;
            pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;            
            if (m_oTmpDocuments != null)
            {
                m_oTmpDocuments.OnProgressLoad -= Documents_OnProgressLoad;
                m_oTmpDocuments.OnProgressDoc -= Documents_OnProgressDoc;
                m_oTmpDocuments.OnProgressSubMessageDoc -= Documents_OnProgressSubMessageDoc;
                m_oTmpDocuments.OnDocError -= Documents_OnDocError;
            }
            Redline.Core.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc -= Documents_OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError -= Documents_OnDocError;
        }

        /// <summary>
        /// Raises both flags and forwards the cancel to m_oReduceFSData; the reduce loop reads
        /// m_bUserCancel to stop between documents.
        /// </summary>
        private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bUserCancel = true;
            m_bSuccess = false;
            m_oReduceFSData.UserCancel();
        }

        /// <summary>
        /// Does the work for the current mode inside the dialog task. Analysis modes only run Init
        /// on m_oReduceFSData. Reduction modes loop over the batch list, skipping documents with
        /// recorded errors, and for each analyse with new data, record original and estimated
        /// sizes, apply the reduction in a transaction, then either end and save or cancel and
        /// rebuild. Any exception is reported and ends the run with m_bSuccess at its last value.
        /// </summary>
        private void m_oDialogProgress_OnProgressProcess(DialogProgressViewModel pDialogProgress)
        {
            try
            {
                switch (m_eProcessType)
                {
                    case ProgressType.Analyzing:
                    case ProgressType.BatchAnalyzing:
                        m_oReduceFSData.Init(ref m_bUserCancel, REDUCE_ID);
                        break;
                    case ProgressType.Reducing:
                    case ProgressType.BatchReducing:
                        Document doc = null;
                        ReduceFileSizeData rfsData = null;
                        FileSelectorModel dmsOriginalDocsModel = null;
                        Documents extraTempDocuments = null;
                        // The extra temporary documents and the file selector are only needed to
                        // reopen originals checked out for this run.
                        if (_checkedOutForThis?.Count > 0)
                        {
                            extraTempDocuments = new Documents(null);
                            dmsOriginalDocsModel = new FileSelectorModel(_dmsManager, true);
                        }
                        // Starts true so an empty or fully skipped list counts as success.
                        m_bSuccess = true;
                        foreach (IPageRangeDocItem pDocItemList in m_oUsedBatchDocList)
                        {
                            doc = pDocItemList.Document;
                            string strError = null;
                            if (!m_oDocErrorDict.TryGetValue(doc, out strError))
                            {
                                var origFilePath = doc.FullFileName;
                                // Page share for this document's analysis progress; reset to 1
                                // before reduction.
                                m_fPageFactor = 1 / (float)(doc.DocCatalog.Pages.Count * 2);
                                // rfsData is set back to null after every document, so each
                                // document is analysed with its own data before it is reduced.
                                if (rfsData == null)
                                {
                                    // Switching modes mid-run makes the progress handlers use the
                                    // analysis formulas here, then the reduction formulas once
                                    // Apply starts.
                                    m_eProcessType = ProgressType.BatchAnalyzing;
                                    pDialogProgress.Message = string.Format(CoreLoc.Translated.StrAnalyzingFile, Path.GetFileName(doc.FileName));
                                    rfsData = new ReduceFileSizeData(doc, m_oReduceFSOpt);
                                    rfsData.Init(ref m_bUserCancel, REDUCE_ID);
                                    // Cancelling during analysis leaves the loop before any
                                    // transaction starts.
                                    if (m_bUserCancel)
                                        break;
                                    // Analysis slot done; the reduction slot follows.
                                    m_fBatchCounter++;

                                    // The save location is FilePath when set, otherwise the
                                    // document's own local file, passed to SetFileName with the
                                    // prefix and suffix.
                                    string sPath = !string.IsNullOrEmpty(FilePath) ? FilePath : doc.LocalFileName;
                                    rfsData.SetFileName(sPath, SaveFilePrefix, SaveFileSuffix);
                                }
                                m_oDocEstimatedSizeDict[doc] = rfsData.FileSizeReduced;
                                m_oDocOriginalSizeDict[doc] = rfsData.FileSize;
                                m_fPageFactor = 1;
                                // All changes made by Apply belong to this transaction, so a
                                // failure can be cancelled as a whole in the finally block.
                                doc.TransactionStart(CoreLoc.Translated.StrFeatureBatchReduceFileSize, DocTransRebuildEnum.None, null);
                                try
                                {
                                    if (m_eProcessType == ProgressType.BatchAnalyzing)
                                    {
                                        m_eProcessType = ProgressType.BatchReducing;
                                    }
                                    pDialogProgress.Message = string.Format(CoreLoc.Translated.StrReducingFileSize, Path.GetFileName(doc.FileName));
                                    // Cleared before Apply so that an exception from Apply leaves
                                    // it false and the finally block cancels the transaction.
                                    m_bSuccess = false;
                                    m_bSuccess = rfsData.Apply(ref m_bUserCancel, REDUCE_ID);
                                }
                                finally
                                {
                                    // Stays false when Apply failed, so no reduced size is
                                    // recorded for that document.
                                    bool saveSuccess = false;
                                    // finish up transaction - we check for success or not
                                    if (m_bSuccess)
                                    {
                                        doc.TransactionEnd();
                                        pDialogProgress.Message = string.Format(CoreLoc.Translated.StrSaveMsg, Path.GetFileName(doc.FileName));
                                        string fileName = rfsData.FileName;
                                        // Check-in applies only when local-only saving is off, the
                                        // document comes from an ADMS DMS that is not working
                                        // offline, and the target name differs from the local file
                                        // name, compared case-insensitively; otherwise the file is
                                        // only saved.
                                        bool checkin = !this.SaveLocalOnly && doc.DMSDocument is ADMSDocument && !(doc.DMSDocument as ADMSDocument).DMS.WorkingOffline && !string.Equals(doc.LocalFileName, fileName, System.StringComparison.OrdinalIgnoreCase);
                                        ADMSFolder dmsFolder = null;
                                        if (checkin)
                                        {
                                            dmsFolder = (doc.DMSDocument as ADMSDocument).GetDMSFolder();
                                            // For check-in the file is first written under a
                                            // temporary name taken from the DMS folder.
                                            fileName = dmsFolder.GetTempFileName(fileName);
                                        }
                                        Document.SaveTypeEnum saveType = PreferencesUtilities.DocumentSaveMode;
                                        // Raises the preferred save mode to at least
                                        // ForceLinearize, relying on the enum's ordering; higher
                                        // modes are kept.
                                        if(saveType < Document.SaveTypeEnum.ForceLinearize)
                                        {
                                            saveType = Document.SaveTypeEnum.ForceLinearize;
                                        }
                                        saveSuccess = doc.SaveAs(fileName, saveType, Redline.Core.ActiveDocumentCanvas.ProgressID);
                                        if (saveSuccess && checkin)
                                        {
                                            // Runs through the invoker: the saved file becomes a
                                            // new DMS document, the old DMS document is closed
                                            // unless it is the same object, and the new one is
                                            // attached to the document.
                                            Redline.Core.GetInvoker().Invoke(new Handler(() => 
                                            {
                                                ADMSDocument newDMSDoc = dmsFolder.CreateNewDocument(fileName, true, false, false);
                                                if (doc.DMSDocument != null && newDMSDoc != doc.DMSDocument)
                                                {
                                                    if (doc.DMSDocument is ADMSDocument)
                                                    {                                                        
                                                        (doc.DMSDocument as ADMSDocument).CloseDMSDocument();
                                                    }
                                                    else
                                                        doc.DMSDocument.Closed();
                                                }
                                                Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(doc.SetDMSDocument), newDMSDoc);
                                            }));
                                            // When the document was checked out for this run, its
                                            // original path is selected again through the file
                                            // selector, and each extra temporary document is then
                                            // removed through RemoveSelectedDocument with saving
                                            // turned off.
                                            if (_checkedOutForThis?.Count > 0 && _checkedOutForThis.Contains(doc))
                                            {
                                                Redline.Core.GetInvoker().Invoke(new Handler(() =>
                                                {
                                                    var docs = new List<Document>();
                                                    var selectedFiles = dmsOriginalDocsModel.SelectDocuments(new[] { origFilePath },
                                                                                                       password: null,
                                                                                                       extraTempDocuments: extraTempDocuments,
                                                                                                       forceCheckout: false,
                                                                                                       outDocuments: docs);
                                                    if(selectedFiles.ValidFiles.Count > 0)
                                                    {
                                                        docs.Add(selectedFiles.ValidFiles.First());
                                                        foreach (var docToRemove in extraTempDocuments)
                                                        {
                                                            Redline.Core.GetInvoker().Invoke(new HandlerRemoveSelectedDocument(dmsOriginalDocsModel.RemoveSelectedDocument),
                                                                                    docToRemove,
                                                                                    docs,
                                                                                    false,
                                                                                    Document.SaveTypeEnum.SmallestFilesize,
                                                                                    null);
                                                        }
                                                    }
                                                }));
                                            }
                                        }
                                        // commit UI changes after everything is done
                                        if (!saveSuccess)
                                        {
                                            // Copied into a local because doc is declared outside
                                            // the loop and reused; the queued BeginInvoke delegate
                                            // runs later and must rebuild this document, not a
                                            // later one.
                                            Document rebuildDoc = doc;
                                            Redline.Core.GetInvoker().BeginInvoke(new Handler(delegate() { Redline.Core.RebuildDocument(rebuildDoc, DocTransRebuildEnum.None, UndoStatusEnum.Other, ""); }));
                                        }
                                    }
                                    else // cancel transaction - we only call this when the transaction fails, otherwise we don't want to delete the undo/redo states
                                    {
                                        // Rolled back when Apply failed or threw; the rebuild is
                                        // queued the same way, through a local copy of doc.
                                        doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                                        Document cancelDoc = doc;
                                        Redline.Core.GetInvoker().BeginInvoke(new Handler(delegate() { Redline.Core.RebuildDocument(cancelDoc, DocTransRebuildEnum.None, UndoStatusEnum.Other, ""); }));
                                    }

                                    // The reduced size is read from the document's local file only
                                    // after a successful save; documents without it show no final
                                    // size or percentage in the summary.
                                    string sDir = Path.GetDirectoryName(doc.LocalFileName);
                                    //if file saved, add to the list of saved files
                                    if (saveSuccess && !string.IsNullOrEmpty(sDir) && sDir.Length > 0 && File.Exists(doc.LocalFileName))
                                    {
                                        FileInfo finfo = new FileInfo(doc.LocalFileName);
                                        m_oDocReducedSizeDict[doc] = finfo.Length;
                                    }

                                    // Exceptions inside the reduction data are tracked separately
                                    // and shown as a note in the summary even when the save
                                    // succeeded.
                                    if (rfsData.ExceptionOccurred)
                                    {
                                        m_oDocsWithExceptions.Add(doc);
                                    }
                                }
                                // Reduction slot done; with two increments per document the next
                                // one starts at an even slot.
                                m_fBatchCounter++;
                                rfsData = null;
                                // A failed or cancelled document ends the batch; later documents
                                // stay untouched and show no final size.
                                if (!m_bSuccess || m_bUserCancel)
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (System.Exception ex) 
            {
                // Exceptions are reported instead of leaving the dialog task; any open transaction
                // has already been closed by the finally block.
                PDFUtil.Report.Err(ex);
            }         
        }

        #region GetSummaryString and Total Info

        public string FormatSizeOfBytes(long pSize, bool pBytesOnly)
        {
            return FormatSizeOfBytes(pSize, pBytesOnly, false);
        }

        /// <summary>
        /// Returns an empty string for zero or negative sizes. Units use binary multiples:
        /// 1,572,864 bytes is over 1 MiB but not 1 GiB, so it shows as 1.50 MB in the current
        /// culture's N format, followed by the exact count in parentheses.
        /// </summary>
        public string FormatSizeOfBytes(long pSize, bool pBytesOnly, bool pEstimate)
        {
            StringBuilder sb = new StringBuilder();
            if (pSize > 0)
            {
                if (!pBytesOnly)
                {
                    if (pSize > (double)(1024.0 * 1024.0 * 1024.0))
                    {
                        sb.AppendFormat("{0:N} GB", pSize / (double)(1024.0 * 1024.0 * 1024.0));
                    }
                    else if (pSize > (double)(1024.0 * 1024.0))
                    {
                        sb.AppendFormat("{0:N} MB", pSize / (double)(1024 * 1024));
                    }
                    else
                    {
                        sb.AppendFormat("{0:N} KB", pSize / (double)(1024));
                    }

                    sb.AppendFormat(" ({0:0,0} Bytes)", pSize);
                }
                else
                {
                    // Math.Round rounds half to even, so 122,500 becomes 122,000 while 123,500
                    // becomes 124,000.
                    if (pEstimate)
                    {
                        // Estimates are rounded to the nearest thousand bytes; for example,
                        // 123,456 is shown as 123,000.
                        sb.AppendFormat("{0:0,0} Bytes", (long)(System.Math.Round(pSize / 1000.0) * 1000));
                    }
                    else
                    {
                        sb.AppendFormat("{0:0,0} Bytes", pSize);
                    }
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Rounds to a whole number half to even, so 12.5 gives "12 %" and 13.5 gives "14 %".
        /// </summary>
        public string FormatPercent(float pPecent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:D} %", (int)System.Math.Round(pPecent));
            return sb.ToString();
        }

        /// <summary>
        /// Builds an RTF document listing each batch item: its file name in bold, then either its
        /// recorded error or its original, estimated and final size and percentage decrease. Error
        /// text has its backslashes doubled so RTF does not read them as control words.
        /// </summary>
        public string GetSummaryString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("{\\rtf1\\ansi\\deff0");
            if (m_oUsedBatchDocList != null)
            {
                long lOriginalSize, lEstimatedSize, lReducedSize;
                foreach (IPageRangeDocItem pDocItemList in m_oUsedBatchDocList)
                {
                    // \fs18 and \fs16 set RTF font sizes in half-points, 9 and 8 points.
                    sb.AppendLine("\\fs18\\b " + Path.GetFileName(pDocItemList.Document.BaseFileName) + "\\b0\\line");

                    string strError = null;
                    if (m_oDocErrorDict.TryGetValue(pDocItemList.Document, out strError))
                    {
                        sb.AppendLine(strError.Replace("\\", "\\\\") + "\\line\\line");
                    }
                    else
                    {
                        m_oDocOriginalSizeDict.TryGetValue(pDocItemList.Document, out lOriginalSize);
                        m_oDocEstimatedSizeDict.TryGetValue(pDocItemList.Document, out lEstimatedSize);
                        m_oDocReducedSizeDict.TryGetValue(pDocItemList.Document, out lReducedSize);

                        sb.AppendLine(string.Format(@"\fs16 " + CoreLoc.Translated.StrOriginal + @"\line", FormatSizeOfBytes(lOriginalSize, true)));
                        // The estimate line only appears when a single document was given to Init.
                        if (m_oDocument != null)
                            sb.AppendLine(string.Format(CoreLoc.Translated.StrEstimated + @"\line", FormatSizeOfBytes(lEstimatedSize, true, true)));
                        // A zero reduced size means none was recorded for this document, so final
                        // size and percentage are left out.
                        if (lReducedSize != 0)
                        {
                            sb.AppendLine(string.Format(CoreLoc.Translated.StrFinal + @"\line", FormatSizeOfBytes(lReducedSize, true)));
                            // Example: 2,000,000 original and 1,500,000 reduced give 500,000 /
                            // 2,000,000 × 100 = 25.
                            if (lOriginalSize != -1)
                                sb.AppendLine(string.Format(CoreLoc.Translated.StrPercentDecrease + @"\line", ((lOriginalSize - lReducedSize) / (float)lOriginalSize * 100.0f).ToString("#0.##")));
                        }

                        strError = null;
                        if (m_oDocErrorDict.TryGetValue(pDocItemList.Document, out strError))
                        {
                            sb.AppendLine(strError.Replace("\\", "\\\\") + "\\line");
                        }

                        sb.AppendLine("\\line");
                        if (m_oDocsWithExceptions.Contains(pDocItemList.Document))
                        {
                            sb.AppendLine(CoreLoc.Translated.StrRFSExceptionOccurred + @"\line");
                        }
                    }
                }
                // Reads m_oReduceFSData, so Init must have run whenever a batch list is set.
                if (UncompressedImageCount > 0)
                {
                    sb.AppendLine(string.Format(CoreLoc.Translated.StrXImagesWouldHaveIncreased, UncompressedImageCount));
                }
            }
            sb.AppendLine("}");
            return sb.ToString();
        }
        #endregion

        #region Save/Load Settings
        /// <summary>
        /// Needs m_oReduceFSData from Init; the batch loop also builds each document's data from
        /// m_oReduceFSOpt, so these options apply there too.
        /// </summary>
        public void SetOptions(ReduceFileSizeOptions pReduceFSOpt)
        {
            m_oReduceFSOpt = new ReduceFileSizeOptions(pReduceFSOpt);
            m_oReduceFSData.ReduceFSOpt = m_oReduceFSOpt;
        }

        /// <summary>
        /// Must be called before any progress run, since the error handler, BatchCountToRun and the
        /// reduce loop use these collections; calling it again discards earlier results.
        /// </summary>
        public void InitSummaryCollections()
        {
            m_oDocEstimatedSizeDict = new Dictionary<Document, long>();
            m_oDocOriginalSizeDict = new Dictionary<Document, long>();
            m_oDocReducedSizeDict = new Dictionary<Document, long>();
            m_oDocErrorDict = new Dictionary<Document, string>();
            m_oDocsWithExceptions = new HashSet<Document>();
        }
        #endregion


        /// <summary>
        /// Stored as given and read at the start of each reduction run.
        /// </summary>
        public void SetCheckedOutForThis(IReadOnlyList<Document> pCheckedOutForThis)
        {
            _checkedOutForThis = pCheckedOutForThis;
        }

        /// <summary>
        /// Matches RemoveSelectedDocument so it can be handed to the invoker together with its
        /// arguments.
        /// </summary>
        private delegate void HandlerRemoveSelectedDocument(Document pDoc, List<Document> pCheckedOutForThis, bool pSave = false, Document.SaveTypeEnum pSaveType = Document.SaveTypeEnum.SmallestFilesize, DMSCheckInToken pCheckInToken = null);
    }
}
