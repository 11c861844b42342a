/*
 * Runs file-size reduction for one open document or for a batch, with each stage carried out
 * inside a modal progress dialog. SetupProgress picks the progress scaling for the requested stage
 * and subscribes to document progress and error events. It then blocks in ShowDialog while the
 * dialog's process callback does the analysis or the reduction; the close handler removes those
 * subscriptions. For one document, Init analyses it first and a Reducing run then reuses that
 * analysis. For a batch, InitSummaryCollections and DuplicatedBatchRunProcessInit prepare the
 * result maps, check-out state and item list. Each reduced document is applied in a transaction,
 * saved, optionally checked in, and its sizes and errors recorded for the RTF summary.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.Framework.App;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Batch;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using DradeZa.Util;
using Mirilix.Properties;

using Mirilix.Framework.DMS;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    public class ReduceFileSizeController
    {
        /// <summary>
        /// Static, so every controller shares one tag. The progress handlers ignore events carrying
        /// any other tag.
        /// </summary>
        private static readonly int m_iProgressID = UniqueID.Get();
        private DialogProgress          m_oProgress;
        /// <summary>
        /// Number of progress steps already completed. Progress is base times step width, plus the
        /// fraction of the current step.
        /// </summary>
        private float                   m_fProgressBase;
        /// <summary>
        /// Width of one step as a fraction of the whole bar. It is 1 for a single document and 1/(2
        /// × documents to run) for a batch.
        /// </summary>
        private float                   m_fProgressModifierStep;
        /// <summary>
        /// Scales per-page load progress within a step. During an actual reduction it is reset to 1
        /// so that document progress spans the whole step.
        /// </summary>
        private float                   m_fProgressModifier;
        private bool                    m_bJobSuccess = false;
        /// <summary>
        /// Passed by reference into analysis and Apply. It is also checked between batch documents
        /// so the loop stops after a cancel.
        /// </summary>
        private bool                    m_bCancelled  = false;
        /// <summary>
        /// Current stage. In batch mode it switches from BatchAnalyzing to BatchReducing for each
        /// document, which changes how the handlers map progress.
        /// </summary>
        private ProgressType            m_eInitialState;

        private Documents               m_oDocuments;
        private Document                m_oDocument;
        private string                  m_sFileName = null;

        private ADMSDocument            m_oDMSDocument = null;
        /// <summary>
        /// Set once OverrideDMSDocument is assigned, even to null. It is cleared after the first
        /// successful save that applies it.
        /// </summary>
        private bool                    m_bDMSDocumentOverride = false;

        private string                  m_sSaveFilePrefix = null;
        private string                  m_sSaveFileSuffix = null;

        /// <summary>
        /// The size maps are keyed by document and must be created by InitSummaryCollections before
        /// a run.
        /// </summary>
        private Dictionary<Document, long>  m_oOriginalFileSizes;
        private Dictionary<Document, long>  m_oReducedFileSizes;
        private Dictionary<Document, long>  m_oActualReducedFileSizes;                // This will record the actual size of the new reduced file because the estimated size may not be accurate, especially for PDF with jbig data.
        private HashSet<Document>           m_oDocsWithException;
        /// <summary>
        /// A document with an entry here is treated as failed: the reducing loop and
        /// BatchCountToRun skip it, and the summary shows only the message.
        /// </summary>
        private Dictionary<Document, string> m_oDocumentSummaryMesageMap;

        private List<BatchDocumentItem> m_oBatchDocumentItemList;
        private ReduceFileSizeOptions   m_oReduceFSOpt;

        private ReduceFileSizeData      m_oReduceFSData;

        /// <summary>
        /// Supplies the batch item list. BatchCount calls it on every read rather than caching the
        /// result.
        /// </summary>
        private GetBatchDocumentItemListHandeler m_oGetBatchDocItemListHandeler = null;

        public string SaveFilePrefix
        {
            get { return m_sSaveFilePrefix;  }
            set { m_sSaveFilePrefix = value; }
        }

        public string SaveFileSuffix
        {
            get { return m_sSaveFileSuffix;  }
            set { m_sSaveFileSuffix = value; }
        }

        public string FileName
        {
            get { return m_sFileName;  }
            set { m_sFileName = value; }
        }

        public ADMSDocument OverrideDMSDocument
        {
            get { return m_oDMSDocument;     }
            set { 
                m_oDMSDocument = value;
                m_bDMSDocumentOverride = true;
            }
        }
        /// <summary>
        /// Set by DuplicatedBatchRunProcessInit when a check-in prompt is shown. If it stays null,
        /// a saved document that can be checked in is checked in with no comment.
        /// </summary>
        public DMSCheckInToken CheckInToken
        {
            get;
            private set;
        }
        /// <summary>
        /// DMS documents that were already editable before the batch. They are not checked in
        /// automatically after saving.
        /// </summary>
        public HashSet<ADMSDocument> AlreadyCheckedOutDocuments
        {
            get;
            private set;
        }
        public ReduceFileSizeOptions ReduceFSOpt
        {
            get { return m_oReduceFSOpt;  }
        }
        public ReduceFileSizeData ReduceFSData
        {
            get { return m_oReduceFSData;  }
        }
        public ReduceFileSizeOptionsManager OptionsManager
        {
            get;
            private set;
        }
        /// <summary>
        /// This property shows how many uncompressed images dpf current document have.
        /// </summary>
        public int UncompressedImageCount
        {
            // Reads the analysis data created in Init, so Init must have run first.
            get { return m_oReduceFSData.UncompressedImageCount; }
        }
        public int BatchCount
        {
            get
            {
                return m_oGetBatchDocItemListHandeler().Count;
            }
        }
        public int BatchCountToRun
        {
            get
            {
                // Counts items without a summary message. For example, 5 items with 2 failed
                // check-outs gives 3, which sets the batch step width.
                return m_oBatchDocumentItemList.Count(item => !m_oDocumentSummaryMesageMap.ContainsKey(item.Document));
            }
        }

        public ReduceFileSizeController(ReduceFileSizeOptionsManager pOptionsManager)
        {
            m_bDMSDocumentOverride = false;
            m_oReduceFSOpt = new ReduceFileSizeOptions();
            this.OptionsManager = pOptionsManager;

            this.AlreadyCheckedOutDocuments = new HashSet<ADMSDocument>();
        }

        /// <summary>
        /// Creates analysis data tied to the current options object, then runs the analysis dialog
        /// at once. It returns false if the user cancelled.
        /// </summary>
        public bool Init(Documents pTmpDocuments, Document pDocument, GetBatchDocumentItemListHandeler pGetBatchDocList)
        {
            m_oDocuments = pTmpDocuments;
            m_oDocument = pDocument;
            m_oReduceFSData = new ReduceFileSizeData(m_oDocument, m_oReduceFSOpt);
            m_oGetBatchDocItemListHandeler = pGetBatchDocList;
            return SetupProgress(ProgressType.Analyzing);
        }

        /// <summary>
        /// SetupProgress already disposes its dialog after ShowDialog, so this usually finds the
        /// field null.
        /// </summary>
        public void CleanUp()
        {
            if (m_oProgress != null)
                m_oProgress.Dispose();
            m_oProgress = null;
        }

        public bool SetupProgress(ProgressType pProcessType)
        {
            m_eInitialState = pProcessType;
            m_bCancelled = false;
            m_oProgress = new DialogProgress();
            switch (m_eInitialState)
            {
                case ProgressType.Analyzing:
                    if (m_oDocument != null)
                        m_oProgress.Message = string.Format(Resources.StrAnalyzingFile, Path.GetFileName(m_oDocument.FileName));
                    m_fProgressModifierStep = 1.0f;
                    m_fProgressBase = 0.0f;
                    if (m_oDocument == null)
                        m_fProgressModifier = 1.0f;
                    else
                        m_fProgressModifier = 1.0f / (m_oDocument.DocCatalog.Pages.Count * 2);
                    break;

                case ProgressType.Reducing:
                    // This branch reads m_oDocument.FileName, so a Reducing run needs a current
                    // document.
                    m_oProgress.Message = string.Format(Resources.StrReducingFileSize, Path.GetFileName(m_oDocument.FileName));
                    m_fProgressModifierStep = 1.0f;
                    m_fProgressModifier = 1.0f;
                    m_fProgressBase = 0.0f;
                    break;

                case ProgressType.BatchAnalyzing:
                case ProgressType.BatchReducing:
                    m_fProgressModifier = 1.0f;
                    // Each batch document takes two steps, one for analysis and one for reduction.
                    // For example, 4 documents to run gives a step of 0.125.
                    m_fProgressModifierStep = 1.0f / (this.BatchCountToRun * 2);
                    m_fProgressBase = 0.0f;
                    break;
            }
            m_oProgress.Abortable = false;
            // Handlers are attached to both the application-wide collection and the controller's
            // own collection. The tag check keeps unrelated progress out.
            Redline.Core.Documents.OnProgressLoad       += OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc        += OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc += OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError           += Documents_OnDocError;
            if (m_oDocuments != null)
            {
                m_oDocuments.OnProgressLoad           += OnProgressLoad;
                m_oDocuments.OnProgressDoc            += OnProgressDoc;
                m_oDocuments.OnProgressSubMessageDoc  += OnProgressSubMessageDoc;
                m_oDocuments.OnDocError               += Documents_OnDocError;
            }
            m_oProgress.OnProgressClose   += DialogProgress_OnProgressClose;
            m_oProgress.OnProgressCancel  += DialogProgress_OnProgressCancel;
            m_oProgress.OnProgressProcess += DialogProgress_OnProgressProcess;
            m_bJobSuccess = false;
            // Blocks until the dialog closes. Afterwards the dialog is disposed, and the return
            // value reflects only whether cancel was raised.
            m_oProgress.ShowDialog(Redline.Core.ParentControl);
            m_oProgress.Dispose();
            m_oProgress = null;
            return !m_bCancelled;
        }

        void Documents_OnDocError(Document doc, string s)
        {
            // Recording a message excludes the document from any later reducing loop and from
            // BatchCountToRun.
            m_oDocumentSummaryMesageMap.Add(doc, s);
        }

        void OnProgressDoc(Document doc, float per, int tag)
        {
            if (tag != m_iProgressID)
                return;
            switch (m_eInitialState)
            {
                case ProgressType.Analyzing:
                case ProgressType.BatchAnalyzing:
                    // Analysis fills the first half of the current step. For example, with step
                    // 0.125, base 2 and per 0.4: 0.4×0.5×0.125 + 2×0.125 = 0.275.
                    m_oProgress.Progress = (per * 0.5f * m_fProgressModifierStep + m_fProgressBase * m_fProgressModifierStep);
                    break;

                case ProgressType.Reducing:
                case ProgressType.BatchReducing:
                    // During Apply the modifier is 1, so per spans the whole step. For example,
                    // with base 3, step 0.125 and per 0.5: 0.0625 + 0.375 = 0.4375.
                    m_oProgress.Progress = (per * m_fProgressModifier * m_fProgressModifierStep + m_fProgressBase * m_fProgressModifierStep);
                    break;
            }
        }

        void OnProgressSubMessageDoc(Document doc, float per, string text, int tag)
        {
            if (tag != m_iProgressID)
                return;
            switch (m_eInitialState)
            {
                case ProgressType.Analyzing:
                case ProgressType.BatchAnalyzing:
                    m_oProgress.Progress = (per * 0.5f * m_fProgressModifierStep + m_fProgressBase * m_fProgressModifierStep);
                    m_oProgress.Message2 = text;
                    break;

                case ProgressType.Reducing:
                case ProgressType.BatchReducing:
                    m_oProgress.Progress = (per * m_fProgressModifier * m_fProgressModifierStep + m_fProgressBase * m_fProgressModifierStep);
                    m_oProgress.Message2 = text;
                    break;
            }
        }

        void OnProgressLoad(Page page, float per, int tag)
        {
            if (tag != m_iProgressID)
                return;
            switch (m_eInitialState)
            {
                case ProgressType.Analyzing:
                    // Page loads fill the second half. For example, with 10 pages (modifier 0.05),
                    // page index 3 and per 0.5: 0.5 + 4.5×0.05 = 0.725.
                    m_oProgress.Progress = 0.5f + (per + page.Index + 1) * m_fProgressModifier;
                    break;

                case ProgressType.BatchAnalyzing:
                    // The same page mapping is scaled into the current batch step. Reducing stages
                    // ignore page-load events.
                    m_oProgress.Progress = (0.5f + (per + page.Index + 1) * 0.5f * m_fProgressModifier) * m_fProgressModifierStep + m_fProgressBase * m_fProgressModifierStep;
                    break;
            }
        }

        /// <summary>
        /// Removes every subscription SetupProgress added, so the next SetupProgress call does not
        /// attach the handlers twice.
        /// </summary>
        private void DialogProgress_OnProgressClose(DialogProgress dp)
        {
            dp.OnProgressProcess -= DialogProgress_OnProgressProcess;
            dp.OnProgressCancel  -= DialogProgress_OnProgressCancel;
            if (m_oDocuments != null)
            {
                m_oDocuments.OnProgressLoad       -= OnProgressLoad;
                m_oDocuments.OnProgressDoc        -= OnProgressDoc;
                m_oDocuments.OnProgressSubMessageDoc -= OnProgressSubMessageDoc;
                m_oDocuments.OnDocError           -= Documents_OnDocError;
            }
            dp.OnProgressClose   -= DialogProgress_OnProgressClose;
            Redline.Core.Documents.OnProgressLoad       -= OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc        -= OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc -= OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError           -= Documents_OnDocError;
        }

        /// <summary>
        /// Only sets the flags and aborts the analysis data. The running loops see the flag through
        /// the shared reference.
        /// </summary>
        private void DialogProgress_OnProgressCancel(DialogProgress dp)
        {
            m_bCancelled = true;
            m_bJobSuccess = false;
            m_oReduceFSData.Abort();
	    }
        private void DialogProgress_OnProgressProcess(DialogProgress dp)
        {
            try
            {
                switch (m_eInitialState)
                {
                    case ProgressType.Analyzing:
                        // m_bCancelled goes by reference so that a cancel raised from the dialog
                        // can stop the analysis.
                        m_oReduceFSData.Init(ref m_bCancelled, m_iProgressID);
                        break;
                    case ProgressType.BatchAnalyzing:
                        m_oReduceFSData.Init(ref m_bCancelled, m_iProgressID);
                        break;

                    case ProgressType.Reducing:
                    case ProgressType.BatchReducing:
                        Document       doc = null;
                        ReduceFileSizeData   rfs = null;
                        Handler undoHandler = null;
                            
                        // Single-document mode wraps the current document in a one-item list and
                        // reuses the data Init already analysed. Its output name comes from
                        // FileName, with empty prefix and suffix.
                        if (m_oDocument != null)
                        {
                            m_oBatchDocumentItemList = new List<BatchDocumentItem>();
                            m_oBatchDocumentItemList.Add(new BatchDocumentItem(m_oDocument));
                            rfs = m_oReduceFSData;
                            rfs.SetFileName(m_sFileName, "", "");
                        }

                        m_bJobSuccess = true;
                        foreach (BatchDocumentItem item in m_oBatchDocumentItemList)
                        {
                            doc = item.Document;
                            string msg = null;
                            // Documents with a summary message get no transaction and do not
                            // advance the progress base.
                            if (!m_oDocumentSummaryMesageMap.TryGetValue(doc, out msg))
                            {
                                m_fProgressModifier = 1.0f / (doc.DocCatalog.Pages.Count * 2);
                                // Batch items have no analysis yet, so each one is analysed with
                                // fresh data before reducing. A cancel during analysis leaves the
                                // loop before any transaction starts.
                                if (rfs == null)
                                {
                                    m_eInitialState = ProgressType.BatchAnalyzing;
                                    m_oProgress.Message = string.Format(Resources.StrAnalyzingFile, Path.GetFileName(doc.FileName));
                                    rfs = new ReduceFileSizeData(doc, m_oReduceFSOpt);
                                    rfs.Init(ref m_bCancelled, m_iProgressID);
                                    if (m_bCancelled) break;
                                    m_fProgressBase += 1;
                                    rfs.SetFileName(doc.LocalFileName, SaveFilePrefix, SaveFileSuffix);
                                }

                                m_oReducedFileSizes[doc] = rfs.FileSizeReduced; // This is an estimation of the reduced size. 
                                m_oOriginalFileSizes[doc] = rfs.FileSize;
                                // From here on, document progress covers the whole reduction step
                                // instead of page loads.
                                m_fProgressModifier = 1f;

                                doc.TransactionStart(Resources.StrReduceFileSize, DocTransRebuildEnum.doc);
                                try
                                {
                                    if (m_eInitialState == ProgressType.BatchAnalyzing)
                                        m_eInitialState = ProgressType.BatchReducing;
                                    m_oProgress.Message = string.Format(Resources.StrReducingFileSize, Path.GetFileName(doc.FileName));
                                    // The state switches to Reducing before Apply, so progress
                                    // events map onto the second half of the step. A throw from
                                    // Apply leaves false, so the finally block rolls back.
                                    m_bJobSuccess = false;
                                    m_bJobSuccess = rfs.Apply(ref m_bCancelled, m_iProgressID);
                                }
                                finally
                                {
                                    // Stays false unless the save succeeds, which gates the
                                    // actual-size capture, the check-in and the close below.
                                    bool res = false;
                                    if (m_bJobSuccess)
                                    {
                                        // Cleared so the ?? below builds a new check-in delegate
                                        // that captures this document's folder and file name.
                                        undoHandler = null;
                                        doc.TransactionEnd();
                                        Document.SaveTypeEnum st = Document.SaveTypeEnum.PublishCompressed;
                                        m_oProgress.Message = string.Format(Resources.StrSaveMsg, Path.GetFileName(doc.FileName));
                                        string fn = rfs.FileName;
                                        bool checkin = !m_bDMSDocumentOverride &&              // Override mode.
                                                        doc.DMSDocument != null &&             // Opened from DMS.
                                                        !doc.DMSDocument.DMS.WorkingOffline && // Online mode.
                                                        !string.Equals(doc.LocalFileName, fn, StringComparison.OrdinalIgnoreCase); //SaveAs to a different file.

                                        ADMSFolder dmsFolder = null;
                                        if (checkin)
                                        {
                                            // For a check-in, the document is saved to a temporary
                                            // name from the DMS folder. A new DMS document is then
                                            // created from that file and attached on the UI
                                            // thread.
                                            dmsFolder = doc.DMSDocument.GetDMSFolder();
                                            fn = dmsFolder.GetTempFileName(fn);
                                        }

                                        res = doc.SaveAsInvoke(Redline.Core.ParentControl, fn, st, Redline.Core.ActiveDocumentCanvas.ProgressID);
                                        if (res)
                                        {
                                            if (checkin)
                                            {
                                                Redline.Core.ParentControl.Invoke(undoHandler ?? (undoHandler = () =>
                                                    {
                                                        ADMSDocument newDoc = dmsFolder.CreateNewDocument(fn, true, false);
                                                        Redline.Core.ParentControl.Invoke(new HandlerADMSDocument(doc.SetDMSDocument), newDoc);
                                                    }));
                                            }
                                        }

                                        // Reset doc state
                                        if (res)
                                        {
                                            bool dsdRes = true;
                                            bool docInDir = false;
                                            // In override mode, a document not already bound to
                                            // the override is finalized into it, detached from its
                                            // old DMS document and attached to the override. The
                                            // override then applies to this one document only.
                                            if (this.m_bDMSDocumentOverride)
                                            {
                                                docInDir = (doc.DMSDocument == m_oDMSDocument);

                                                if (!docInDir && m_oDMSDocument != null)
                                                    dsdRes = m_oDMSDocument.FinalizeSaveAs(doc.DMSDocument == m_oDMSDocument);

                                                if (dsdRes && !docInDir)
                                                {
                                                    if (doc.DMSDocument != null && m_oDMSDocument != doc.DMSDocument)
                                                        Redline.Core.ParentControl.Invoke(new HandlerRetBool(doc.DMSDocument.Closed));
                                                    doc.SetDMSDocumentInvoke(m_oDMSDocument);
                                                }
                                                m_oDMSDocument = null;
                                                m_bDMSDocumentOverride = false;
                                            }
                                        }
                                        else
                                        {
                                            // The document is copied to a local because the loop
                                            // variable is reassigned on each pass. The queued
                                            // rebuild must target this document, not a later one.
                                            Document rebuildDoc = doc;
                                            Redline.Core.ParentControl.BeginInvoke(new Handler(() =>
                                            {
                                                Redline.Core.RebuildDocument(rebuildDoc, DocTransRebuildEnum.doc, false, "");
                                            }));
                                        }
                                    }
                                    else
                                    {
                                        // Apply returned false or threw, so the transaction is
                                        // cancelled and a rebuild is queued on the UI thread.
                                        doc.TransactionCancelInvoke(Redline.Core.ParentControl, true);
                                        Document cancelDoc = doc;
                                        Redline.Core.ParentControl.BeginInvoke(new Handler(() =>
                                        {
                                            Redline.Core.RebuildDocument(cancelDoc, DocTransRebuildEnum.doc, false, "");
                                        }));
                                    }

                                    // The actual size is read only after a successful save to a
                                    // local path that has a directory and an existing file.
                                    string outputPath = Path.GetDirectoryName(doc.LocalFileName);
                                    if (res && outputPath != null && outputPath.Length > 0 && System.IO.File.Exists(doc.LocalFileName))
                                    {
                                        FileInfo fi = new FileInfo(doc.LocalFileName);
                                        m_oActualReducedFileSizes[doc] = fi.Length; 
                                    }

                                    // Exceptions during reduction are noted even when the save
                                    // succeeded, so the summary can flag the document.
                                    if (rfs.ExceptionOccurred)
                                        m_oDocsWithException.Add(doc);

                                    // Only documents in the controller's own collection are
                                    // checked in and then closed. Documents in
                                    // AlreadyCheckedOutDocuments are closed but left checked out.
                                    if (res && doc.Documents == m_oDocuments)
                                    {
                                        if (doc.DMSDocument != null && (AlreadyCheckedOutDocuments == null || !AlreadyCheckedOutDocuments.Contains(doc.DMSDocument)))
                                        {
                                            if (doc.DMSDocument.CanCheckIn())
                                            {
                                                if (CheckInToken != null)
                                                {
                                                    switch (CheckInToken.CheckInMode)
                                                    {
                                                        case CheckInMode.CheckIn:
                                                            doc.DMSDocument.AutomatedCheckin(-1, CheckInToken.Comment);
                                                            break;
                                                        case CheckInMode.UpdateServerCopy:
                                                            doc.DMSDocument.AutomatedUpdateCheckout(-1, CheckInToken.Comment);
                                                            break;
                                                        default: break;
                                                    }
                                                }
                                                else
                                                {
                                                    doc.DMSDocument.AutomatedCheckin(-1, null);
                                                }
                                            }
                                        }
                                        m_oDocuments.Close(doc, false);
                                    }
                                }

                                // Advances one step for the reduction. Together with the analysis
                                // increment, each batch document uses two steps.
                                m_fProgressBase++;
                                rfs = null;

                                // Stops at the first failed or cancelled document, so later
                                // documents get no sizes and show blank lines in the summary.
                                if (!m_bJobSuccess || m_bCancelled)
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported, not rethrown, so ShowDialog returns normally and
                // m_bJobSuccess keeps its last value.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Prompts for a check-in token when needed, activates documents, checks out those not yet
        /// editable, and stores the batch list. It returns false only when the token prompt is
        /// cancelled.
        /// </summary>
        public bool DuplicatedBatchRunProcessInit()
        {
            if (Redline.Core != null)
            {
                DockTabPageSet dock = null;
                // Open-in-place on the Sets dock is disabled while documents are activated, and
                // the finally block restores it.
                if (Framework.Redline.Core.DockTabs.IsLoaded("Sets"))
                    dock = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                try
                {
                    List<BatchDocumentItem> list = m_oGetBatchDocItemListHandeler();

                    // With a count of zero, no prompt is shown and CheckInToken keeps its previous
                    // value.
                    int count = GetFileCountForCheckIn(list);
                    if (count > 0)
                    {
                        CheckInToken = Redline.Core.DMSManager.PromptForCheckInToken(count);
                        // Check the CheckInToken to see if the user has cancelled the export
                        if (CheckInToken == null)
                            return false;
                    }

                    if (dock != null)
                        dock.DisableOpenInPlace = true;
                    for (int i = 0; i < list.Count; i++)
                        {
                            BatchDocumentItem item = list[i];
                            // Activates non-temporary documents that belong to the
                            // application-wide collection but are not yet contained in it.
                            if (item.Document.Documents == Redline.Core.Documents && !Redline.Core.Documents.Contains(item.Document) && !item.Document.IsTemp)
                                Redline.Core.Documents.ActivateNewDocument(item.Document, false);
                            if (item.Document.DMSDocument != null)
                            {
                                // A failed automatic check-out records a message, so the document
                                // is skipped in the reducing loop. Documents already editable are
                                // remembered so they are not checked in later.
                                if (!item.Document.DMSDocument.CanEdit(true))
                                {
                                    if (!item.Document.DMSDocument.AutomatedCheckout(-1))
                                    {
                                        m_oDocumentSummaryMesageMap.Add(item.Document, string.Format(Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(item.Document.FileName)));
                                    }
                                }
                                else
                                {
                                    AlreadyCheckedOutDocuments.Add(item.Document.DMSDocument);
                                }
                            }
                        }
                    // The list is stored only after the whole loop finishes.
                    m_oBatchDocumentItemList = list;
                }
                finally
                {
                    if (dock != null)
                        dock.DisableOpenInPlace = false;
                }
            }
            return true;
        }

        private int GetFileCountForCheckIn(List<BatchDocumentItem> list)
        {
            // Determine how many files are to be processed
            int count = 0;
            // Only documents outside the application-wide collection are counted.
            foreach (Document doc in list.Select(x => x.Document).Where(doc => doc.Documents != Redline.Core.Documents))
            {
                if (doc.DMSDocument != null &&
                    doc.DMSDocument.AllowsCheckinComments &&
                    // An item is checked in IFF it is available and it has AllowsCheckinComments.
                    // So the complement is NOT available OR !AllowsCheckinComments
                    doc.DMSDocument.IsAvailable())
                {
                    ++count;
                }
            }
            return count;
        }

        public string FormatSizeOfBytes(long pSize, bool pBytesOnly)
        {
            return FormatSizeOfBytes(pSize, pBytesOnly, false);
        }

        /// <summary>
        /// Returns an empty string for sizes of zero or less. Unit thresholds are strictly greater
        /// than, so exactly 1,048,576 bytes prints as 1,024.00 KB.
        /// </summary>
        public string FormatSizeOfBytes(long pSize, bool pBytesOnly, bool pEstimate)
        {
            StringBuilder ret = new StringBuilder();
            if (pSize > 0)
            {
                if (!pBytesOnly)
                {
                    if (pSize > (1024 * 1024 * 1024))
                    {
                        ret.AppendFormat("{0:N} GB", pSize / (1024 * 1024 * 1024.0));
                    }
                    else if (pSize > (1024 * 1024))
                    {
                        ret.AppendFormat("{0:N} MB", pSize / (1024 * 1024.0));
                    }
                    else
                    {
                        ret.AppendFormat("{0:N} KB", pSize / 1024.0);
                    }
                    // The exact byte count follows the unit value, for example "1.50 MB (1,572,864
                    // Bytes)".
                    ret.AppendFormat(" ({0:0,0} Bytes)", pSize);
                }
                else if (pEstimate)
                {
                    // Estimates are rounded to the nearest thousand bytes. For example, 123,456
                    // becomes 123,000.
                    ret.AppendFormat("{0:0,0} Bytes", (long)(Math.Round(pSize / 1000.0) * 1000));
                }
                else
                {
                    ret.AppendFormat("{0:0,0} Bytes", pSize);
                }
            }
            return ret.ToString();
        }

        public string FormatPercent(float pPecent)
        {
            StringBuilder ret = new StringBuilder();

            // Math.Round rounds halves to even by default, so 2.5 becomes "2 %" and 3.5 becomes "4
            // %".
            ret.AppendFormat("{0:D} %", (int)Math.Round(pPecent));
            return ret.ToString();
        }

        public string GetSummaryString()
        {
            StringBuilder ret = new StringBuilder();
            // Builds an RTF document. Backslashes in messages are doubled because RTF treats them
            // as control characters.
            ret.AppendLine(@"{\rtf1\ansi\deff0");

            if (m_oBatchDocumentItemList != null)
            {
                foreach (BatchDocumentItem item in m_oBatchDocumentItemList)
                {
                    ret.AppendLine(@"\fs18\b " + Path.GetFileName(item.Document.BaseFileName) + @"\b0\line");

                    string msg = null;
                    // A document with a message shows only that message instead of sizes.
                    if (m_oDocumentSummaryMesageMap.TryGetValue(item.Document, out msg))
                    {
                        ret.AppendLine(msg.Replace(@"\", @"\\") + @"\line\line");
                    }
                    else
                    {
                        // TryGetValue leaves zero for missing entries, and FormatSizeOfBytes turns
                        // zero into an empty string.
                        long originalSize, reducedSize, actualReducedSize;
                        m_oOriginalFileSizes.TryGetValue(item.Document, out originalSize);
                        m_oReducedFileSizes.TryGetValue(item.Document, out reducedSize);
                        m_oActualReducedFileSizes.TryGetValue(item.Document, out actualReducedSize);

                        ret.AppendLine(string.Format(@"\fs16 " + Resources.StrOriginal + @"\line", FormatSizeOfBytes(originalSize, true)));
                        // The estimated size appears only in single-document mode.
                        if (m_oDocument != null)
                            ret.AppendLine(string.Format(Resources.StrEstimated + @"\line", FormatSizeOfBytes(reducedSize, true, true)));
                        if (actualReducedSize != 0)
                        {
                            ret.AppendLine(string.Format(Resources.StrFinal + @"\line", FormatSizeOfBytes(actualReducedSize, true)));
                            // Percent decrease from the actual size. For example, 2,000,000 down
                            // to 1,500,000 gives 25.
                            ret.AppendLine(string.Format(Resources.StrPercentDecrease + @"\line", (((originalSize - actualReducedSize) / (float)originalSize) * 100).ToString(@"#0.##")));
                        }

                        msg = null;
                        if (m_oDocumentSummaryMesageMap.TryGetValue(item.Document, out msg))
                        {
                            ret.AppendLine(msg.Replace(@"\", @"\\") + @"\line");
                        }
                        ret.AppendLine(@"\line");
                        if (m_oDocsWithException.Contains(item.Document))
                            ret.AppendLine(@"" + Resources.StrRFSExceptionOccurred + @"\line");
                    }
                }
                // The count comes from the analysis data of the current document only.
                if (UncompressedImageCount > 0)
                    ret.AppendLine(string.Format(Resources.StrXImagesWouldHaveIncreased, UncompressedImageCount));
            }

            ret.AppendLine(@"}");
            return ret.ToString();
        }

        /// <summary>
        /// Points the existing analysis data at the new options object, so Init must have run
        /// first. Batch data objects created later also use this object.
        /// </summary>
        public void SetOptions(ReduceFileSizeOptions pReduceFSOpt)
        {
            m_oReduceFSOpt = new ReduceFileSizeOptions(pReduceFSOpt);
            m_oReduceFSData.ReduceFSOpt = m_oReduceFSOpt;
        }

        /// <summary>
        /// Replaces all result maps. Call it before any run, because error events and the reducing
        /// loop write into them.
        /// </summary>
        public void InitSummaryCollections()
        {
            m_oReducedFileSizes = new Dictionary<Document, long>();
            m_oOriginalFileSizes = new Dictionary<Document, long>();
            m_oActualReducedFileSizes = new Dictionary<Document, long>();
            m_oDocumentSummaryMesageMap = new Dictionary<Document, string>();
            m_oDocsWithException = new HashSet<Document>();
        }
    }
}
