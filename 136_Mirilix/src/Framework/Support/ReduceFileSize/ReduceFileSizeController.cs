using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Batch;
using Mirilix.Framework.Tabs;
using PDFUtil = DradeZa.Util.PDFUtil;

namespace Mirilix.Framework.Support.ReduceFileSize
{
    /// <summary>
    /// Drives the file size reduction for one document or a batch. A modal progress dialog hosts
    /// the work, and the controller records original, estimated and final sizes plus error messages
    /// per document for the RTF summary. InitSummaryCollections must run before Init or
    /// DuplicatedBatchRunProcessInit, because the log and size dictionaries start out null.
    /// </summary>
    public class ReduceFileSizeController
    {
        #region Private Members

        //This is needed to determine if the reporting is needed.
        private static readonly int cFProgressID = UniqueID.Get();

        private DialogProgress cFMainDialog;
        /// <summary>
        /// Share of the whole bar given to one document step. It is 1 for a single document and 1 /
        /// (count * 2) in batch mode, because each batch document gets an analysis slot and a
        /// reduce slot.
        /// </summary>
        private float cFMainEnd;
        /// <summary>
        /// Count of document slots already finished, in units of cFMainEnd. Progress inside the
        /// current slot is added on top of it.
        /// </summary>
        private float cFCurrentDocumentToTotal;
        /// <summary>
        /// Share of the current document's slot given to one unit of file progress. It is 1 /
        /// (pages * 2) while pages load during analysis, and 1 while reducing.
        /// </summary>
        private float cFFileTotal;

        private bool cFReduced;
        private bool cFDialogCanceled;

        private ProgressType cFMode;
        private Documents cFDocuments;
        private Document cFDocument;

        /// <summary>
        /// This is used when saving back to DMS, to prevent saving to local, then uploading to DMS.
        /// </summary>
        private ADMSDocument cFOverrideDMSDocument;
        /// <summary>
        /// Set to true by the OverrideDMSDocument setter even when the value is null. It is cleared
        /// after the first successful save, so the override applies to one document only.
        /// </summary>
        private bool cFOverrideDMSDocumentUsed;

        private string cFFileName;
        /// <summary>
        /// Keyed by Document instance. A document missing from these maps reads as 0 in the summary
        /// through TryGetValue.
        /// </summary>
        private Dictionary<Document, long> cFFileSizeOriginal;
        private Dictionary<Document, long> cFFileSizeEstimate;
        private Dictionary<Document, long> cFFileSizeReduced;
        /// <summary>
        /// Filled after Apply so the summary can flag documents whose reduction raised an exception
        /// internally, even though the save went on.
        /// </summary>
        private HashSet<Document> cFDocsWithExceptionsThrown;
        private List<BatchDocumentItem> cFBatchDocumentItemList;
        /// <summary>
        /// A document with an entry here is skipped by the reduce loop and by BatchCountToRun.
        /// Entries are added with Dictionary.Add, so a second message for the same document throws.
        /// </summary>
        private Dictionary<Document, string> cFLogMessage;
        private ReduceFileSizeOptions cFReduceFSOpt;
        private ReduceFileSizeData cFReduceFSData;
        private GetBatchDocumentItemListHandeler cFGetBDocItemList;

        private string cFSaveFilePrefix;
        private string cFSaveFileSuffix;

        private DMSCheckInToken cFCheckInToken;
        /// <summary>
        /// DMS documents that were already editable before the batch started. The reduce loop does
        /// not check these back in, so the caller stays responsible for them.
        /// </summary>
        private HashSet<ADMSDocument> cFAlreadyCheckedOutDocuments;
        private ReduceFileSizeOptionsManager cFOptionManager;

        #endregion

        #region Public Fields

        public string SaveFilePrefix
        {
            get { return this.cFSaveFilePrefix; }
            set { this.cFSaveFilePrefix = value; }
        }
        public string SaveFileSuffix
        {
            get { return this.cFSaveFileSuffix; }
            set { this.cFSaveFileSuffix = value; }
        }

        public string FileName
        {
            get { return this.cFFileName; }
            set { this.cFFileName = value; } //This will be used to set the new file name.
        }

        /// <summary>
        /// This will be either the single document or each document in the list that will be saved back to.
        /// </summary>
        public ADMSDocument OverrideDMSDocument
        {
            get { return this.cFOverrideDMSDocument; }
            set
            {
                this.cFOverrideDMSDocument = value;
                this.cFOverrideDMSDocumentUsed = true;
            }
        }

        public DMSCheckInToken CheckInToken
        {
            get { return this.cFCheckInToken; }
            private set { this.cFCheckInToken = value; }
        }

        public HashSet<ADMSDocument> AlreadyCheckedOutDocuments
        {
            get { return this.cFAlreadyCheckedOutDocuments; }
            private set { this.cFAlreadyCheckedOutDocuments = value; }
        }

        /// <summary>
        /// Gets the ReduceFileSizeOptions used by the process
        /// </summary>
        public ReduceFileSizeOptions ReduceFSOpt
        {
            get { return this.cFReduceFSOpt; }
        }

        public ReduceFileSizeData ReduceFSData
        {
            get { return this.cFReduceFSData; }
        }

        public ReduceFileSizeOptionsManager OptionsManager
        {
            get { return this.cFOptionManager; }
            private set { this.cFOptionManager = value; }
        }
        
        /// <summary>
        /// This is used as a simple report, after the method finishes.
        /// </summary>
        public int UncompressedImageCount
        {
            get { return cFReduceFSData.UncompressedImageCount; }
        }

        /// <summary>
        /// Returns the number of Documents to be Analyized.
        /// </summary>
        public int BatchCount
        {
            get { return this.cFGetBDocItemList().Count; }
        }

        /// <summary>
        /// Returns the number of Documents to Run.
        /// </summary>
        public int BatchCountToRun
        {
            // Excludes documents that already have a log message, for example a failed automated
            // checkout. This count sizes the batch progress slots.
            get { return this.cFBatchDocumentItemList.Count(bDocItem => !this.cFLogMessage.ContainsKey(bDocItem.Document)); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Reduce File Size Contruction
        /// </summary>
        /// <param name="pOptionsManager">The object that will persist the save process.</param>
        public ReduceFileSizeController(ReduceFileSizeOptionsManager pOptionsManager)
        {
            this.cFOverrideDMSDocumentUsed = false;
            //if we do not create a new set of options, the data and process of thing messes up.
            this.cFReduceFSOpt = new ReduceFileSizeOptions();

            this.OptionsManager = pOptionsManager;
            this.AlreadyCheckedOutDocuments = new HashSet<ADMSDocument>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initalized the process to run.
        /// </summary>
        /// <param name="pTmpDocuments">This is not typically used, but can be used in the Batch mode for reviewing Multi-Doc PDF's.</param>
        /// <param name="pDocument">The Document which is typically run.</param>
        /// <returns>Return false on errors.</returns>
        public bool Init(Documents pTmpDocuments, Document pDocument, GetBatchDocumentItemListHandeler pGetBatchDocList)
        {
            this.cFDocuments = pTmpDocuments;
            this.cFDocument = pDocument;

            this.cFGetBDocItemList = pGetBatchDocList;

            //Create the Data
            this.cFReduceFSData = new ReduceFileSizeData(this.cFDocument, this.cFReduceFSOpt);

            // Opens the modal analysis dialog at once and blocks until it closes. Returns false
            // only if the user canceled.
            return this.SetupProgress(ProgressType.Analyzing);
        }

        /// <summary>
        /// Clean up the Reduce File Size Process Controller.
        /// </summary>
        public void CleanUp()
        {
            if (this.cFMainDialog != null)
            {
                this.cFMainDialog.Dispose();
            }

            this.cFMainDialog = null;
        }
      
        /// <summary>
        /// This method gets things setup, then runs the process.
        /// </summary>
        /// <returns></returns>
        public bool SetupProgress(ProgressType pProcessType)
        {
            // cFMode also decides how the progress handlers scale incoming values. The reduce loop
            // switches it between BatchAnalyzing and BatchReducing for each document.
            this.cFMode = pProcessType;
            this.cFDialogCanceled = false;

            //Set the Progress Dialog
            this.cFMainDialog = new DialogProgress();

            switch (this.cFMode)
            {
                case ProgressType.Analyzing:
                    if (this.cFDocument != null)
                    {
                        this.cFMainDialog.Message = string.Format(Properties.Resources.StrAnalyzingFile, Path.GetFileName(this.cFDocument.FileName));
                    }
                    this.cFMainEnd = 1.0f;
                    this.cFCurrentDocumentToTotal = 0.0f;
                    // Analysis has two halves: document-level progress fills 0 to 0.5, and page
                    // loading fills 0.5 to 1. For example, with 10 pages cFFileTotal is 0.05, so
                    // after page index 9 loads with a file progress of 0 the bar reads 0.5 + 10 *
                    // 0.05 = 1.0.
                    this.cFFileTotal = (this.cFDocument == null) ? 1.0f : 1.0f / (this.cFDocument.DocCatalog.Pages.Count * 2);
                    break;

                case ProgressType.Reducing:
                    // This mode needs cFDocument to be set, because its file name is read here.
                    this.cFMainDialog.Message = string.Format(Properties.Resources.StrReducingFileSize, Path.GetFileName(this.cFDocument.FileName));
                    this.cFFileTotal = 1.0f;
                    this.cFMainEnd = 1.0f;
                    this.cFCurrentDocumentToTotal = 0.0f;
                    break;

                case ProgressType.BatchAnalyzing:
                case ProgressType.BatchReducing:
                    this.cFFileTotal = 1.0f;
                    // Each document to run gets two slots, one for analysis and one for reducing.
                    // For example, 4 documents give a slot of 0.125, so the bar reaches 1 after 8
                    // slots.
                    this.cFMainEnd = 1f / (this.BatchCountToRun * 2);
                    this.cFCurrentDocumentToTotal = 0.0f;
                    //Individual files are updated in the progress handlers.
                    break;
            }

            //We don't currently have a way to cancel this save safely.
            this.cFMainDialog.Abortable = false;
            // Events come both from the application's document collection and from the optional
            // temporary one. All of these subscriptions must be undone in OnProgressClose, or the
            // handlers keep firing into a closed dialog.
            Redline.Core.Documents.OnProgressLoad += this.OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc += this.OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc += this.OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError += this.OnDocError;

            if (this.cFDocuments != null)
            {
                this.cFDocuments.OnProgressLoad += this.OnProgressLoad;
                this.cFDocuments.OnProgressDoc += this.OnProgressDoc;
                this.cFDocuments.OnProgressSubMessageDoc += this.OnProgressSubMessageDoc;
                this.cFDocuments.OnDocError += this.OnDocError;
            }

            this.cFMainDialog.OnProgressClose += this.OnProgressClose;
            this.cFMainDialog.OnProgressCancel += this.OnProgressCancel;
            //We do the heavy work just before the dialog opens.
            this.cFMainDialog.OnProgressProcess += this.OnProgressProcess;

            this.cFReduced = false;
            //Run the Program
            this.cFMainDialog.ShowDialog(Redline.Core.ParentWindow);
            this.cFMainDialog.Dispose();
            this.cFMainDialog = null;

            return !this.cFDialogCanceled;
        }

        #region Event Handlers

        private void OnDocError(Document pDocument, string pString)
        {
            if (!this.cFLogMessage.ContainsKey(pDocument))
            {
                this.cFLogMessage.Add(pDocument, pString);
            }
        }

        private void OnProgressDoc(Document pDocument, float pFileProgress, int pProgressID)
        {
            //Only update if this is the same process.
            if (pProgressID != ReduceFileSizeController.cFProgressID)
            {
                return;
            }

            switch (this.cFMode)
            {
                case ProgressType.Analyzing: //This is the update for analyzing, it stays within the first half of the bar.
                    // Keeps document-level analysis progress in the first half of the current
                    // slot. For example, a file progress of 0.5 with a slot of 0.125 and 2
                    // finished slots gives 0.03125 + 0.25 = 0.28125.
                    this.cFMainDialog.Progress = (pFileProgress * 0.5f * this.cFMainEnd) + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    break;

                case ProgressType.Reducing:
                case ProgressType.BatchReducing: //This is the update for reducing.
                    // cFFileTotal is 1 while reducing, so file progress fills the whole current
                    // slot.
                    this.cFMainDialog.Progress = (pFileProgress * this.cFFileTotal * this.cFMainEnd) + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    break;

                case ProgressType.BatchAnalyzing: //This is the update for the batch, it stays within the first half of the bar.
                    this.cFMainDialog.Progress = (pFileProgress * 0.5f * this.cFMainEnd) + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    break;
            }
        }

        private void OnProgressSubMessageDoc(Document pDocument, float pFileProgress, string pMessage, int pProgressID)
        {
            //Only update if this is the same process.
            if (pProgressID != ReduceFileSizeController.cFProgressID)
            {
                return;
            }

            switch (this.cFMode)
            {
                case ProgressType.Analyzing: //This is the update for analyzing, it stays within the first half of the bar.
                case ProgressType.BatchAnalyzing: //This is the update for the batch, it stays within the first half of the bar.
                    this.cFMainDialog.Progress = (pFileProgress * 0.5f * this.cFMainEnd) + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    this.cFMainDialog.Message2 = pMessage;
                    break;

                case ProgressType.Reducing:
                case ProgressType.BatchReducing: //This is the update for reducing.
                    this.cFMainDialog.Progress = (pFileProgress * this.cFFileTotal * this.cFMainEnd) + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    this.cFMainDialog.Message2 = pMessage;
                    break;
            }
        }

        private void OnProgressLoad(Page pPage, float pFileProgress, int pProgressID)
        {
            //Only update if this is the same process.
            if (pProgressID != ReduceFileSizeController.cFProgressID)
            {
                return;
            }

            switch (this.cFMode)
            {
                case ProgressType.Reducing: return; //We only process this for analyzing.
                case ProgressType.Analyzing: //This is the update for analyzing, it fills the second half of the bar.
                    // Single-document analysis only, where cFMainEnd is 1, so the value is not
                    // scaled by the slot.
                    this.cFMainDialog.Progress = 0.5f + ((pFileProgress + pPage.Index + 1.0f) * this.cFFileTotal);
                    break;

                case ProgressType.BatchAnalyzing: //This is the update for the batch, it fills the second half of the document's share.
                    // Same page-based fill as above, but halved and scaled into the current batch
                    // slot, then offset by the slots already finished.
                    this.cFMainDialog.Progress = (0.5f + (((pFileProgress + pPage.Index + 1.0f) * 0.5f) * this.cFFileTotal)) * this.cFMainEnd + (this.cFCurrentDocumentToTotal * this.cFMainEnd);
                    break;
            }
        }

        /// <summary>
        /// This methods cleans up all the events.
        /// </summary>
        /// <param name="pProcDialog"></param>
        private void OnProgressClose(DialogProgress pProcDialog)
        {
            // Undoes every subscription made in SetupProgress, so a controller reused for another
            // run does not receive each event twice.
            pProcDialog.OnProgressProcess -= this.OnProgressProcess;
            pProcDialog.OnProgressCancel -= this.OnProgressCancel;

            if (this.cFDocuments != null)
            {
                this.cFDocuments.OnProgressLoad -= this.OnProgressLoad;
                this.cFDocuments.OnProgressDoc -= this.OnProgressDoc;
                this.cFDocuments.OnProgressSubMessageDoc -= this.OnProgressSubMessageDoc;
                this.cFDocuments.OnDocError -= this.OnDocError;
            }

            pProcDialog.OnProgressClose -= this.OnProgressClose;

            Redline.Core.Documents.OnProgressLoad -= this.OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc -= this.OnProgressDoc;
            Redline.Core.Documents.OnProgressSubMessageDoc -= this.OnProgressSubMessageDoc;
            Redline.Core.Documents.OnDocError -= this.OnDocError;

            //We are closing at this point. No more processing happens here.
        }

        /// <summary>
        /// Marks the process as canceled by the user.
        /// </summary>
        /// <param name="pProcDialog"></param>
        private void OnProgressCancel(DialogProgress pProcDialog)
        {
            this.cFDialogCanceled = true;
            // Clearing cFReduced makes the reduce loop cancel the open transaction instead of
            // saving.
            this.cFReduced = false;
            this.cFReduceFSData.UserCancel();
        }

        /// <summary>
        /// This is the main process that is run in the background.
        /// </summary>
        /// <param name="pProcDialog"></param>
        private void OnProgressProcess(DialogProgress pProcDialog)
        {
            Document lDocument;

            try
            {
                switch (this.cFMode)
                {
                    case ProgressType.Analyzing:
                    case ProgressType.BatchAnalyzing:
                        //If we are only analyzing, then we only initialize the data.
                        this.cFReduceFSData.Init(ref this.cFDialogCanceled, ReduceFileSizeController.cFProgressID);
                        break;

                    case ProgressType.Reducing:
                    case ProgressType.BatchReducing:
                    {
                        
                        ReduceFileSizeData docData = null;
                        
                        // A single document reuses the data already analysed by Init, so it is not
                        // analysed again in the loop. Its save name comes from FileName without a
                        // prefix or suffix.
                        if (this.cFDocument != null)
                        {
                            //Populate the batch list with the single document if passed.
                            this.cFBatchDocumentItemList = new List<BatchDocumentItem>();
                            this.cFBatchDocumentItemList.Add(new BatchDocumentItem(this.cFDocument));
                            //Sets the filename according to the message parameters.
                            docData = this.cFReduceFSData;
                            docData.SetFileName(this.cFFileName, "", "");
                        }

                        this.cFReduced = true;

                        //List of Document information, to keep track of the documents being run.
                        foreach (BatchDocumentItem fItem in this.cFBatchDocumentItemList)
                        {
                            lDocument = fItem.Document;
                            string docLogMessage = null;

                            //Don't resave the original.
                            if (this.cFLogMessage.TryGetValue(lDocument, out docLogMessage)) { continue; }

                            //Each Document need to be completely initalized once, never more than once.
                            //This will not initial the original document from the method.
                            this.cFFileTotal = 1.0f / (lDocument.DocCatalog.Pages.Count * 2);
                            if (docData == null)
                            {
                                this.cFMode = ProgressType.BatchAnalyzing;

                                //If we are saving multiple documents, then we must initial each one of the documents.
                                pProcDialog.Message = string.Format(Properties.Resources.StrAnalyzingFile, Path.GetFileName(lDocument.FileName));
                                docData = new ReduceFileSizeData(lDocument, this.cFReduceFSOpt);
                                docData.Init(ref this.cFDialogCanceled, ReduceFileSizeController.cFProgressID);

                                //On Cancel, nothing was processed, so exit out.
                                if (this.cFDialogCanceled)
                                {
                                    break;
                                }
                                //Going to the next document after initalization.
                                ++this.cFCurrentDocumentToTotal;

                                //Sets the filename according to the message parameters, for each document.
                                docData.SetFileName(lDocument.LocalFileName, this.SaveFilePrefix, this.SaveFileSuffix);
                            }

                            //Set the Size of the file, after the process.
                            this.cFFileSizeEstimate[lDocument] = docData.FileSizeReduced;
                            this.cFFileSizeOriginal[lDocument] = docData.FileSize;

                            this.cFFileTotal = 1.0f;

                            // Every change made by Apply goes into this transaction. The finally
                            // block either ends it and saves, or cancels it and rebuilds, even if
                            // Apply throws.
                            lDocument.TransactionStart(Properties.Resources.StrReduceFileSize, DocTransRebuildEnum.doc);

                            try
                            {
                                if (this.cFMode == ProgressType.BatchAnalyzing)
                                {
                                    this.cFMode = ProgressType.BatchReducing;
                                }

                                pProcDialog.Message = string.Format(Properties.Resources.StrReducingFileSize, Path.GetFileName(lDocument.FileName));
                                // A false result, a cancel or a throw from Apply makes the finally
                                // block roll back the transaction and stop the batch afterwards.
                                this.cFReduced = false;
                                this.cFReduced = docData.Apply(ref this.cFDialogCanceled, ReduceFileSizeController.cFProgressID);

                            }
                            finally
                            {
                                bool success = false;

                                if (this.cFReduced)
                                {
                                    lDocument.TransactionEnd();

                                    Document.SaveTypeEnum shouldSaveAs = Document.SaveTypeEnum.Publish;

                                    pProcDialog.Message = string.Format(Properties.Resources.StrSaveMsg, Path.GetFileName(lDocument.FileName));

                                    string fileName = docData.FileName;

                                    // We just cleansed a dmsDocument, we will want to save this pdf back to the dms
                                    // BUT, we don't want to save "back" to the local file, and then upload the file
                                    // unnecessarily. If we're cleansing a DMS file we don't want to save back to the local file
                                    // unless it's the same as the DMS file.
                                    bool saveBackToDMS = !this.cFOverrideDMSDocumentUsed && lDocument.DMSDocument is ADMSDocument &&
                                                        !((ADMSDocument)lDocument.DMSDocument).DMS.WorkingOffline &&
                                                        !string.Equals(lDocument.LocalFileName, fileName, StringComparison.OrdinalIgnoreCase);

                                    ADMSFolder dmsFolder = null;

                                    if (saveBackToDMS)
                                    {
                                        dmsFolder = ((ADMSDocument)lDocument.DMSDocument).GetDMSFolder();
                                        //save to temp file in the dmsfolder.
                                        fileName = dmsFolder.GetTempFileName(fileName);
                                    }

                                    success = Redline.Core.GetInvoker().Invoke(() => lDocument.SaveAs(fileName, shouldSaveAs, Redline.Core.ActiveDocumentCanvas.ProgressID));

                                    if (success)
                                    {
                                        if (saveBackToDMS)
                                        {
                                            // The DMS document is created and attached on the UI
                                            // thread through the invoker.
                                            Redline.Core.GetInvoker().Invoke(new Handler(delegate
                                                {
                                                    //get the invoker back in the main thread
                                                    Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(lDocument.SetDMSDocument),
                                                                                        dmsFolder.CreateNewDocument(fileName, true, false));
                                                }), new object[0]);
                                        }
                                    }

                                    if (success)
                                    {
                                        bool finalized = true;
                                        bool sameDocument = false;

                                        // An override target only applies to the first document
                                        // saved in this run. Both fields are reset below whether
                                        // or not the target was the same document.
                                        if (this.cFOverrideDMSDocumentUsed)
                                        {
                                            sameDocument = ReferenceEquals(lDocument.DMSDocument, this.cFOverrideDMSDocument);

                                            if (!sameDocument && this.cFOverrideDMSDocument != null)
                                            {
                                                finalized = this.cFOverrideDMSDocument.FinalizeSaveAs(sameDocument, -1);
                                            }

                                            if (finalized && !sameDocument)
                                            {
                                                if (lDocument.DMSDocument != null && !ReferenceEquals(this.cFOverrideDMSDocument, lDocument.DMSDocument))
                                                {
                                                    // Closes the document's previous DMS link before the
                                                    // override target replaces it.
                                                    Redline.Core.GetInvoker().Invoke(new HandlerRetBool(lDocument.DMSDocument.Closed), null);
                                                }

                                                Redline.Core.GetInvoker().Invoke(new HandlerADMSDocument(lDocument.SetDMSDocument), this.cFOverrideDMSDocument);
                                            }

                                            this.cFOverrideDMSDocument = null;
                                            this.cFOverrideDMSDocumentUsed = false;
                                        }
                                    }
                                    else
                                    {
                                        // The save failed after the transaction ended, so the
                                        // document is rebuilt on the UI thread to show its current
                                        // state.
                                        Document rebuildDocument = lDocument;
                                        Redline.Core.GetInvoker().BeginInvoke(new Handler(delegate
                                            {
                                                Redline.Core.RebuildDocument(rebuildDocument, DocTransRebuildEnum.doc, false, "");
                                            }), new object[0]);
                                    }
                                }
                                else
                                {
                                    lDocument.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                                    Document cancelDocument = lDocument;
                                    Redline.Core.GetInvoker().BeginInvoke(new Handler(delegate
                                        {
                                            Redline.Core.RebuildDocument(cancelDocument, DocTransRebuildEnum.doc, false, "");
                                        }), new object[0]);
                                }

                                string docDirectory = Path.GetDirectoryName(lDocument.LocalFileName);

                                // The final size is read from the local file only if it exists.
                                // Otherwise the summary shows no final size for this document.
                                if (success && docDirectory != null && docDirectory.Length > 0)
                                {
                                    if (File.Exists(lDocument.LocalFileName))
                                    {
                                        FileInfo f = new FileInfo(lDocument.LocalFileName);
                                        this.cFFileSizeReduced[lDocument] = f.Length;
                                    }
                                }

                                if (docData.ExceptionOccurred)
                                {
                                    this.cFDocsWithExceptionsThrown.Add(lDocument);
                                }

                                // Only documents owned by the temporary collection passed to Init
                                // are checked in and closed here. Documents in the application's
                                // open set stay open.
                                if (success && lDocument.Documents == this.cFDocuments)
                                {
                                    if (lDocument.DMSDocument != null)
                                    {
                                        //if we overrid the dmsDocument associated with the
                                        //document in question we don't want to check that document back in here.
                                        //the caller will need to check it back in.
                                        if (AlreadyCheckedOutDocuments == null || !AlreadyCheckedOutDocuments.Contains(lDocument.DMSDocument))
                                        {
                                            if (lDocument.DMSDocument.CanCheckIn(false))
                                            {
                                                if (CheckInToken != null)
                                                {
                                                    switch (CheckInToken.CheckInMode)
                                                    {
                                                        case CheckInMode.CheckIn:
                                                            lDocument.DMSDocument.AutomatedCheckin(-1, CheckInToken.Comment);
                                                            break;
                                                        case CheckInMode.UpdateServerCopy:
                                                            lDocument.DMSDocument.AutomatedUpdateCheckout(-1, CheckInToken.Comment);
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    // Without a token from the prompt, the check-in runs
                                                    // with no comment.
                                                    lDocument.DMSDocument.AutomatedCheckin(-1, null);
                                                }
                                            }
                                        }
                                    }

                                    this.cFDocuments.Close(lDocument, false);
                                }
                            }

                            // Moves past the reduce slot, so a batch document uses two slots in
                            // total and matches the * 2 in SetupProgress.
                            this.cFCurrentDocumentToTotal = ++this.cFCurrentDocumentToTotal;
                            docData = null;

                            //On Cancel or Error, stop it.
                            if (!this.cFReduced || this.cFDialogCanceled)
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported, and the dialog still closes normally. The documents
                // already handled keep their results.
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion

        /// <summary>
        /// Run the process for the Duplicated Files Window to Run on Batches of Documents.
        /// </summary>
        public bool DuplicatedBatchRunProcessInit()
        {
            //Normally the Batch Window will prompt the User to Check a File out so they can save back to DMS.
            //If the user has the file open, this isn't possible, so the button still doesn't function correctly.
            //ORNGE-90 fix - by design user bug.

            if (Redline.Core != null)
            {
                //Disable OpenInPlace for the Sets Tab
                DockTabPageSet docTabPageSet = null;

                //Check if the Sets TabPage has been loaded for this reason.
                if (Redline.Core.DockTabs.IsLoaded("Sets"))
                {
                    docTabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                }

                try
                {
                    // The delegate is called here once, and the same list is stored for the reduce
                    // loop. BatchCount calls it again on each read.
                    List<BatchDocumentItem> bDocItems = this.cFGetBDocItemList();
                    int checkedOutDocCount = GetCheckedOutDocCount(bDocItems);

                    if (checkedOutDocCount > 0)
                    {
                        // The user is prompted once for the whole batch, with the number of
                        // documents that may need a check-in comment.
                        this.CheckInToken = Redline.Core.DMSManager.PromptForCheckInToken(checkedOutDocCount);

                        if (this.CheckInToken == null)
                        {
                            return false;
                        }
                    }

                    if (docTabPageSet != null)
                    {
                        //Check's documents in that are unavailable.
                        docTabPageSet.DisableOpenInPlace = true;
                    }

                    for (int i = 0; i < bDocItems.Count; i++)
                    {
                        BatchDocumentItem lCurrentBItem = bDocItems[i];

                        // Temporary documents and documents that are already open are not
                        // activated.
                        if (lCurrentBItem.Document.Documents == Redline.Core.Documents && !Redline.Core.Documents.Contains(lCurrentBItem.Document) && !lCurrentBItem.Document.IsTemp)
                        {
                            //This will open the document if it is currently closed.
                            Redline.Core.Documents.ActivateNewDocument(lCurrentBItem.Document);
                        }

                        //At this point it doesn't matter if the Document is active or not.
                        if (lCurrentBItem.Document.DMSDocument != null)
                        {
                            //Check if it can edit this batch document. if not then check it out using automated checkout.
                            //don't need to show a message.
                            if (!lCurrentBItem.Document.DMSDocument.CanEdit(true))
                            {
                                if (!lCurrentBItem.Document.DMSDocument.AutomatedCheckout(-1))
                                {
                                    //Add to the Error log.
                                    this.cFLogMessage.Add(lCurrentBItem.Document, string.Format(Properties.Resources.StrCannotCheckOutFileForEdits, Path.GetFileName(lCurrentBItem.Document.FileName)));
                                }
                            }
                            else
                            {
                                this.AlreadyCheckedOutDocuments.Add(lCurrentBItem.Document.DMSDocument as ADMSDocument);
                            }
                        }
                    }

                    //Store the BatchDocumentItems filtered by availability.
                    this.cFBatchDocumentItemList = bDocItems;
                }
                finally
                {
                    if (docTabPageSet != null)
                    {
                        //Allow the Checked out documents to be opened in place.
                        docTabPageSet.DisableOpenInPlace = false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This does the heavy lifting of grabbing the count of all DMS Checkout Documents in mirilix core.
        /// </summary>
        /// <param name="pBDocItems"></param>
        /// <returns></returns>
        private int GetCheckedOutDocCount(List<BatchDocumentItem> pBDocItems)
        {
            int count = 0;

            // Counts only documents that do not belong to the application's open document
            // collection.
            foreach (Document doc in pBDocItems.Select(bDocItem => bDocItem.Document).Where(doc => doc.Documents != Redline.Core.Documents))
            {
                if (doc.DMSDocument != null && doc.DMSDocument.AllowsCheckinComments && doc.DMSDocument.IsAvailable(true))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Format the Number of Bytes into something more reasidible.
        /// </summary>
        /// <param name="pSize"></param>
        /// <param name="pBytesOnly"></param>
        /// <returns></returns>
        public string FormatSizeOfBytes(long pSize, bool pBytesOnly)
        {
            return this.FormatSizeOfBytes(pSize, pBytesOnly, false);
        }

        /// <summary>
        /// Format the Number of Bytes into something more reasidible.
        /// </summary>
        /// <param name="pSize"></param>
        /// <param name="pBytesOnly"></param>
        /// <param name="pEstimate"></param>
        /// <returns></returns>
        public string FormatSizeOfBytes(long pSize, bool pBytesOnly, bool pEstimate)
        {
            StringBuilder fileSizeDescription = new StringBuilder();

            // Zero or a negative size gives an empty string.
            if (pSize > 0)
            {
                if (!pBytesOnly)
                {
                    // The comparisons are strictly greater, so exactly 1 MB still shows in KB. For
                    // example, 1536 gives "1.50 KB (1,536 Bytes)".
                    if (pSize > 1 << 30)
                    {
                        fileSizeDescription.AppendFormat("{0:N} GB", pSize / (double)(1 << 30));
                    }
                    else if (pSize > 1 << 20)
                    {
                        fileSizeDescription.AppendFormat("{0:N} MB", pSize / (double)(1 << 20));
                    }
                    else
                    {
                        fileSizeDescription.AppendFormat("{0:N} KB", pSize / 1024.0);
                    }

                    fileSizeDescription.AppendFormat(" ({0:0,0} Bytes)", pSize);
                }
                else
                {
                    if (pEstimate)
                    {
                        // Rounds the estimate to the nearest thousand bytes. For example, 123456
                        // shows as "123,000 Bytes".
                        fileSizeDescription.AppendFormat("{0:0,0} Bytes", (long)(Math.Round(pSize / 1000.0) * 1000));
                    }
                    else
                    {
                        fileSizeDescription.AppendFormat("{0:0,0} Bytes", pSize);
                    }
                }
            }

            return fileSizeDescription.ToString();
        }

        /// <summary>
        /// Format the Percentage into a round whole number.
        /// </summary>
        /// <param name="pPecent"></param>
        /// <returns></returns>
        public string FormatPercent(float pPecent)
        {
            StringBuilder p = new StringBuilder();
            // Math.Round rounds halves to even, so 12.5 shows as "12 %" and 13.5 as "14 %".
            p.AppendFormat("{0:D} %", (int) Math.Round(pPecent));
            return p.ToString();
        }
        /// <summary>
        /// Used to display information regarding Reduce File Size Object
        /// </summary>
        /// <returns>String (uses RTF Control) containing format Reduce File Size data</returns>
        public string GetSummaryString()
        {
            StringBuilder result = new StringBuilder();
            // The result is RTF. Any text taken from files or logs must have its backslashes
            // escaped, as the log lines below do.
            result.AppendLine("{\\rtf1\\ansi\\deff0");

            if (this.cFBatchDocumentItemList != null)
            {
                foreach (Document currentDocument in this.cFBatchDocumentItemList.Select(bDocItem => bDocItem.Document))
                {
                    result.AppendLine(@"\fs18\b " + Path.GetFileName(currentDocument.BaseFileName) + @"\b0\line");

                    string logMessage;

                    if (this.cFLogMessage.TryGetValue(currentDocument, out logMessage))
                    {
                        result.AppendLine(logMessage.Replace(@"\", @"\\") + @"\line\line");
                        // A logged document was never run, so only its message is shown, without
                        // sizes.
                        continue;
                    }

                    long originalSize;
                    long estimatedSize;
                    long reducedSize;

                    this.cFFileSizeOriginal.TryGetValue(currentDocument, out originalSize);
                    this.cFFileSizeEstimate.TryGetValue(currentDocument, out estimatedSize);
                    this.cFFileSizeReduced.TryGetValue(currentDocument, out reducedSize);

                    result.AppendLine(@"\fs16 " + string.Format(Properties.Resources.StrOriginal + @"\line",this.FormatSizeOfBytes(originalSize, true)));

                    //Only show the Estimate if we are in Reducing mode.
                    if (this.cFDocument != null)
                    {
                        result.AppendLine(string.Format(Properties.Resources.StrEstimated + @"\line",this.FormatSizeOfBytes(estimatedSize, true, true)));
                    }

                    //Only display when Final has been reduced.
                    if (reducedSize != 0)
                    {
                        result.AppendLine(string.Format(Properties.Resources.StrFinal + @"\line",this.FormatSizeOfBytes(reducedSize, true)));

                        //Don't report when the file isn't found.
                        if (originalSize != -1)
                        {
                            // For example, an original of 200000 and a final size of 150000 show
                            // as 25.
                            result.AppendLine(string.Format(Properties.Resources.StrPercentDecrease + @"\line",((float)(originalSize - reducedSize) / (float)originalSize * 100.0f).ToString("#0.##")));
                        }
                    }

                    if (this.cFLogMessage.TryGetValue(currentDocument, out logMessage))
                    {
                        result.AppendLine(logMessage.Replace(@"\", @"\\") + @"\line");
                    }
                    result.AppendLine(@"\line");

                    if (this.cFDocsWithExceptionsThrown.Contains(currentDocument))
                    {
                        result.AppendLine(Properties.Resources.StrRFSExceptionOccurred + @"\line");
                    }
                }

                if (this.UncompressedImageCount > 0)
                {
                    result.AppendLine(string.Format(Properties.Resources.StrXImagesWouldHaveIncreased, this.UncompressedImageCount));
                }
            }
            result.AppendLine("}");
            return result.ToString();
        }

        /// <summary>
        /// Sets a copy of the given options for the process.
        /// </summary>
        public void SetOptions(ReduceFileSizeOptions pReduceFSOpt)
        {
            //Creates unique Object.
            this.cFReduceFSOpt = new ReduceFileSizeOptions(pReduceFSOpt);

            // Init must have run first, because the data object is updated here with the new copy.
            this.cFReduceFSData.ReduceFSOpt = this.cFReduceFSOpt;
        }

        /// <summary>
        /// Clears summary collections for subsequent run.
        /// </summary>
        public void InitSummaryCollections()
        {
            // Call before each run. The dictionaries are replaced, not cleared, so results from
            // the previous run are gone.
            this.cFFileSizeReduced = new Dictionary<Document, long>();
            this.cFFileSizeOriginal = new Dictionary<Document, long>();
            this.cFFileSizeEstimate = new Dictionary<Document, long>();
            this.cFLogMessage = new Dictionary<Document, string>();
            this.cFDocsWithExceptionsThrown = new HashSet<Document>();
        }

        #endregion
    }
}
