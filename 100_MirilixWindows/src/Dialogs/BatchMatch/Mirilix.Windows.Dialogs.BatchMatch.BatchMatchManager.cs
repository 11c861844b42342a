/*
 * Matches the pages of a set of current-revision files against a set of new-revision files, then
 * supports the batch compare, overlay and slip-sheet steps that use those pairs.
 * InitBatchMatchManager stores the inputs, and ManageProgress runs DoMatch on a progress dialog.
 * DoMatch picks the file-name, label/region or manual strategy, fills m_oPageMatchList and leaves
 * the leftovers in the unmatched lists. The DMS helpers then count, check out, save and check in
 * the matched documents, with SaveDocument and SaveNewOutputDocument marshalled to the main
 * thread. The static Sets* entry points instead pair page-set items directly, show the step-two
 * dialog and a summary, and always finish with Cleanup.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Studio.Client;
using static Mirilix.Studio.Client.SDK.Exceptions;
using static Mirilix.Windows.AutoMark.AutomarkUtil;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.OverlayPages;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.Dialogs.SlipSheet;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.Dialogs;

using DMSManager = Mirilix.Framework.DMS.DMSManager;
using ViewModel = Mirilix.Revu.ViewModel.Core.ViewModel;
using Redline = Mirilix.Framework.Redline;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;
using UniqueID = DradeZa.UniqueID;
using StudioManager = Mirilix.Windows.Tabs.Studio.StudioManager;

public partial class BatchMatchManager
{
    /// <summary>
    /// Simplistic prefix matching is only tried when the exact name or label pass produced this
    /// many pairs or fewer. With four or more exact pairs, whatever is left over stays unmatched.
    /// The addendum-key path does not use this limit.
    /// </summary>
    private const int EXACT_MATCHES_THRESHOLD = 3;

    #region Data
    /// <summary>
    /// Input files for each side, set by InitBatchMatchManager and enumerated by every DoMatch
    /// strategy and by GetMaximumMatchPages. ValidateAndTranslateAPIinput leaves them null and
    /// Cleanup sets them to null.
    /// </summary>
    private List<IPageRangeDocItem> m_oCurrentRevisionFiles;
    private List<IPageRangeDocItem> m_oNewRevisionFiles;
    /// <summary>
    /// Matched pages per side, appended in step with m_oPageMatchList. The Reset*DocPageCounts
    /// methods build their per-document counts from these lists.
    /// </summary>
    private List<BatchSinglePageItem> m_oCurrentRevisionPages;
    private List<BatchSinglePageItem> m_oNewRevisionPages;
    /// <summary>
    /// Pages left without a partner. DoMatch clears these first, each strategy refills them, and
    /// both report writers list them as unmatched.
    /// </summary>
    private List<BatchSinglePageItem> m_oUnmatchedCurrentRevisionPages;
    private List<BatchSinglePageItem> m_oUnmatchedNewRevisionPages;
    /// <summary>
    /// One entry per current/new page pair. DoMatch sorts it after a successful run but never
    /// clears it.
    /// </summary>
    private List<BatchPageMatchItem> m_oPageMatchList;
    /// <summary>
    /// Partitions of m_oPageMatchList by ProcessSucceeded, built only by
    /// BuildSuccessFailMatchLists. They stay null until that call, and both report writers
    /// enumerate them.
    /// </summary>
    private List<BatchPageMatchItem> m_oMatchListSucceeded;
    private List<BatchPageMatchItem> m_oMatchListUncompleted;
    /// <summary>
    /// Maps each document to its matched-page count per side. Only the keys are read in this class,
    /// to decide which documents need a DMS check-in token or a checkout.
    /// </summary>
    private Dictionary<Document, int> m_oCurrentDocPageCounts;
    private Dictionary<Document, int> m_oNewDocPageCounts;
    /// <summary>
    /// Documents that were already editable when PrepareDMSHelper looked at them. SaveDocument
    /// skips the automatic check-in for these, so their existing checkout is left as it was.
    /// </summary>
    private List<Document> m_oAlreadyCheckedOutFiles;

    /// <summary>
    /// Chooses the prepend or replace wording in report entries for slip-sheet runs; a mode without
    /// a case leaves those texts empty.
    /// </summary>
    public BatchSlipSheetModeEnu SlipSheetMode;

    /// <summary>
    /// Collection holding documents opened or created for the batch, including the PDF report.
    /// Cleanup closes everything in it and sets it to null.
    /// </summary>
    public Documents TempDocuments { get; private set; }

    /// <summary>
    /// AutoMarkOpenedDocument decides whether CloseAutomarkDocument acts at all, while the dirty
    /// state of AutoMarkDocument decides whether it is saved or just closed. Both are cleared
    /// together.
    /// </summary>
    public Document AutoMarkOpenedDocument { get; set; }

    public Document AutoMarkDocument { get; set; }

    /// <summary>
    /// Evaluates the region string of each page for PageRegion matching. It is built with a
    /// callback that hands pages to Redline.Core.PageManager.ProtectTextPage.
    /// </summary>
    public RegionManager RegionManager { get; set; }

    /// <summary>
    /// Sum of compare markups. For Compare runs the PDF report shows it as the headline total
    /// instead of the number of succeeded pairs.
    /// </summary>
    public int TotalBatchCompareMarkups = 0;
    #endregion

    #region Methods

    public string OutputFolder { get; set; }
    public ADMSFolder OutputDMSFolder { get; set; }

    /// <summary>
    /// Separator characters stripped from both ends of a label remainder. Simplistic matching also
    /// uses them as the cut points when it shortens a name on its second attempt.
    /// </summary>
    private char[] m_oTrimChars = { '_', '-', ' ' };

    /// <summary>
    /// Set by SetDMSCheckInToken after the user answers the prompt. While it is null, SaveDocument
    /// saves DMS documents without checking them in.
    /// </summary>
    public DMSCheckInToken CheckInToken = null;

    private BatchOperationEnu m_eBatchOperation;
    private BatchMatchTypeEnu m_eMatchType;
    /// <summary>
    /// True when the batch runs from the Sets tab; it lets slip-sheet runs check out revised files
    /// (see IsCheckoutRevisedFiles).
    /// </summary>
    private bool m_bIsSetsMode;
    private readonly IShowMessage _messageManager;
    private readonly IWinDMSManager _dmsManager;

    protected DialogProgressViewModel m_oDialogProgress;
    protected float m_fProgressStep;
    protected float m_fProgressFactor;
    /// <summary>
    /// Set by ProgressCancel from the progress dialog. The matching and checkout loops poll it and
    /// return false as soon as it is true.
    /// </summary>
    protected bool m_bUserCancel;
    /// <summary>
    /// Result of the last ProgressMatchPages call, returned by ManageProgress.
    /// </summary>
    protected bool m_bSuccess;

    /// <summary>
    /// Creates the empty page-count maps and the checked-out list. The match lists stay null until
    /// InitBatchMatchManager or ValidateAndTranslateAPIinput runs, so one of them must come before
    /// DoMatch or any list property.
    /// </summary>
    public BatchMatchManager(BatchOperationEnu pBatchOperation, IShowMessage messageManager, IWinDMSManager dmsManager, Documents pTempDocuments = null, bool pSetsMode = false)
    {
        this._dmsManager = dmsManager;
        m_eBatchOperation = pBatchOperation;
        m_oCurrentDocPageCounts = new Dictionary<Document, int>();
        m_oNewDocPageCounts = new Dictionary<Document, int>();
        m_oAlreadyCheckedOutFiles = new List<Document>();
        // A shared Documents collection can be passed in; otherwise the manager gets a new empty
        // one, which Cleanup closes.
        TempDocuments = pTempDocuments ?? new Documents(null);
        RegionManager = new RegionManager(p => Redline.Core.PageManager.ProtectTextPage(p) );
        AutoMarkOpenedDocument = null;
        CheckInToken = null;
        AdvancedMatchKey = null;
        m_bIsSetsMode = pSetsMode;
        _messageManager = messageManager;
    }

    /// <summary>
    /// Stores the two file lists and the match type, creates fresh empty page and match lists, and
    /// loads the report defaults from preferences. The per-document page counts and the
    /// already-checked-out list are not reset here.
    /// </summary>
    public void InitBatchMatchManager(
        List<IPageRangeDocItem> pCurrentRevisions, List<IPageRangeDocItem> pNewRevisions,
        BatchMatchTypeEnu pMatchType)
    {
        m_oCurrentRevisionFiles = pCurrentRevisions;
        m_oNewRevisionFiles = pNewRevisions;
        m_oCurrentRevisionPages = new List<BatchSinglePageItem>();
        m_oNewRevisionPages = new List<BatchSinglePageItem>();
        this.InitUnmatchedLists();
        m_oPageMatchList = new List<BatchPageMatchItem>();
        m_eMatchType = pMatchType;
        this.InitReportingOptions();
    }

    /// <summary>
    /// Copies the report settings from preferences. A stored report type of 0 means PDF and any
    /// other value means CSV. The DMS save folder starts null, so reports go to ReportSaveFolder
    /// unless a caller sets one.
    /// </summary>
    private void InitReportingOptions()
    {
        this.ReportEnabled = APreferences.Keg.CompareReportEnabled;
        this.ReportType = APreferences.Keg.CompareReportType == 0
            ? Mirilix.Revu.ViewModel.Core.ReportFormat.PDF
            : Mirilix.Revu.ViewModel.Core.ReportFormat.CSV;
        this.ReportColumnHeaders = APreferences.Keg.CompareReportUseHeaders;
        this.ReportOverwrite = APreferences.Keg.CompareReportOverwrite;
        this.ReportOpenFile = APreferences.Keg.CompareReportOpenFile;
        this.ReportFilename = APreferences.Keg.CompareReportFilename;
        this.ReportHyperlinks = APreferences.Keg.CompareReportCreateHyperlinks;
        this.ReportTimestamps = APreferences.Keg.CompareReportCreateTimestamps;
        this.ReportDatestamps = APreferences.Keg.CompareReportCreateDatestamps;
        this.ReportTitle = APreferences.Keg.CompareReportTitle;
        this.ReportOrientation = APreferences.Keg.CompareReportOrientation;
        this.ReportPageSize = APreferences.Keg.CompareReportPageSize;
        this.ReportSaveFolder = APreferences.Keg.CompareReportSaveFolder;
        this.ReportSaveDMSFolder = null;
    }

    /// <summary>
    /// True when current-revision documents may receive changes. It is always true when no
    /// comparison settings item exists and for every non-Compare operation. For Compare it is true
    /// only when markups are placed on DocA or on both documents.
    /// </summary>
    internal bool IsCheckoutCurrentFilesByMarkupApply
    {
        get
        {
            if (Revu.Application.ComparisonSettingsManager.CurrentItem == null)
                return true;
            var markupPlacement = Revu.Application.ComparisonSettingsManager.CurrentItem.BatchMarkupApply;
            return m_eBatchOperation != BatchOperationEnu.Compare
                || markupPlacement == MarkupApplyEnu.DocA
                || markupPlacement == MarkupApplyEnu.DocAandB;
        }
    }
    /// <summary>
    /// New-revision counterpart of the property above: for Compare it is true only when markups go
    /// to DocB or to both documents.
    /// </summary>
    internal bool IsCheckoutRevisionFilesByMarkupApply
    {
        get
        {
            if (Revu.Application.ComparisonSettingsManager.CurrentItem == null)
                return true;
            var markupPlacement = Revu.Application.ComparisonSettingsManager.CurrentItem.BatchMarkupApply;
            return m_eBatchOperation != BatchOperationEnu.Compare
                || markupPlacement == MarkupApplyEnu.DocB
                || markupPlacement == MarkupApplyEnu.DocAandB;
        }
    }

    /// <summary>
    /// Overlay runs never check out current files; the other operations follow the markup-placement
    /// rule.
    /// </summary>
    internal bool IsCheckoutCurrentFiles
    {
        get
        {
            return m_eBatchOperation != BatchOperationEnu.Overlay && IsCheckoutCurrentFilesByMarkupApply;
        }
    }
    /// <summary>
    /// Revised files are checked out only for Compare, or for slip sheets started from Sets;
    /// Overlay and non-Sets slip sheets never check them out.
    /// </summary>
    internal bool IsCheckoutRevisedFiles
    {
        get
        {
            return (m_eBatchOperation == BatchOperationEnu.Compare ||
                (m_eBatchOperation == BatchOperationEnu.SlipSheet && m_bIsSetsMode)) &&
                IsCheckoutRevisionFilesByMarkupApply;
        }
    }

    /// <summary>
    /// When not empty, both the file-name and the label/region strategies switch to addendum-key
    /// matching instead of exact and simplistic matching.
    /// </summary>
    public string AdvancedMatchKey { get; set; }

    public List<BatchSinglePageItem> UnmatchedCurrentRevisionPages
    {
        get { return m_oUnmatchedCurrentRevisionPages;  }
    }

    public List<BatchSinglePageItem> UnmatchedNewRevisionPages
    {
        get { return m_oUnmatchedNewRevisionPages; }
    }

    public List<BatchPageMatchItem> PageMatchList
    {
        get { return m_oPageMatchList; }
    }

    public List<BatchPageMatchItem> PageMatchListSucceeded
    {
        get { return m_oMatchListSucceeded; }
    }

    public List<BatchPageMatchItem> PageMatchListUncompleted
    {
        get { return m_oMatchListUncompleted; }
    }

    public Dictionary<Document, int> CurrentDocPageCounts
    {
        get { return m_oCurrentDocPageCounts; }
    }

    public Dictionary<Document, int> NewDocPageCounts
    {
        get { return m_oNewDocPageCounts; }
    }

    public List<BatchSinglePageItem> CurrentRevisionPages
    {
        get { return m_oCurrentRevisionPages; }
    }

    public List<BatchSinglePageItem> NewRevisionPages
    {
        get { return m_oNewRevisionPages; }
    }

    /// <summary>
    /// Acts only while the opened automark document is still open. A dirty AutoMarkDocument is
    /// saved through SaveDocument, which also closes it unless it is inactive. Otherwise the opened
    /// document's DMS checkout is released unmodified and the document is closed. The region
    /// manager is then replaced, so the next run starts from a fresh one.
    /// </summary>
    public void CloseAutomarkDocument()
    {
        if (AutoMarkOpenedDocument != null && !AutoMarkOpenedDocument.IsClosed)
        {
            if (AutoMarkDocument.IsDirty)
            {
                SaveDocument(AutoMarkDocument, true);
            }
            else
            {
                if (AutoMarkOpenedDocument.DMSDocument != null)
                {
                    AutoMarkOpenedDocument.DMSDocument.AutomatedReleaseCheckoutNotModified();
                }
                AutoMarkOpenedDocument.Documents.Close(AutoMarkOpenedDocument);
            }

            AutoMarkOpenedDocument = null;
            AutoMarkDocument = null;
            this.RegionManager = new RegionManager(p => Redline.Core.PageManager.ProtectTextPage(p));
        }
    }

    /// <summary>
    /// Creates new unmatched lists. Callers still holding the lists returned earlier by the
    /// Unmatched* properties keep the old ones.
    /// </summary>
    public void InitUnmatchedLists()
    {
        m_oUnmatchedCurrentRevisionPages = new List<BatchSinglePageItem>();
        m_oUnmatchedNewRevisionPages = new List<BatchSinglePageItem>();
    }

    /// <summary>
    /// Empties the current unmatched lists in place, so references from the Unmatched* properties
    /// see the change. InitUnmatchedLists must have run first.
    /// </summary>
    public void ClearUnmatchedLists()
    {
        m_oUnmatchedCurrentRevisionPages.Clear();
        m_oUnmatchedNewRevisionPages.Clear();
    }

    /// <summary>
    /// Splits m_oPageMatchList into new succeeded and uncompleted lists by ProcessSucceeded. It
    /// must run after processing and before CreateSummaryReport, which reads both lists.
    /// </summary>
    public void BuildSuccessFailMatchLists()
    {
        m_oMatchListSucceeded = new List<BatchPageMatchItem>();
        m_oMatchListUncompleted = new List<BatchPageMatchItem>();

        foreach (BatchPageMatchItem matchItem in m_oPageMatchList)
        {
            if (matchItem.ProcessSucceeded)
                m_oMatchListSucceeded.Add(matchItem);
            else
                m_oMatchListUncompleted.Add(matchItem);
        }
    }

    /// <summary>
    /// Tells the Sets tab's page-set file whether it may close documents. Locking records which
    /// batch operation holds them, and unlocking resets the type to None. Nothing happens when
    /// there is no Sets tab or page-set file.
    /// </summary>
    public void ToggleSetsDocumentCloseBehavior(bool pCanClose, BatchOperationEnu pBatchOperation)
    {
        var psf = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
        if (psf == null || psf.PageSetBEXFile == null)
            return;
        psf.PageSetBEXFile.CanCloseDocuments = pCanClose;
        if (!pCanClose)
        {
            switch (pBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    psf.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.CompareDocuments;
                    break;
                case BatchOperationEnu.Overlay:
                    psf.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.OverlayPages;
                    break;
                case BatchOperationEnu.SlipSheet:
                    psf.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.SlipSheet;
                    break;
            }
        }
        else
        {
            psf.PageSetBEXFile.m_eBatchMatchType = PageSetBEXFile.SetsBatchMatchType.None;
        }
        return;
    }

    /// <summary>
    /// Closes and detaches the temporary documents first, then closes any automark document, then
    /// drops the input and matched lists. The unmatched and succeeded/uncompleted lists are kept.
    /// DoMatch cannot run again afterwards without a new InitBatchMatchManager.
    /// </summary>
    public void Cleanup()
    {
        if (TempDocuments != null)
        {
            TempDocuments.CloseAll(false);
            // Unsubscribing is wrapped so that a failure there does not stop the rest of the
            // cleanup.
            try { TempDocuments.OnPromptPassword -= Revu.Application.DocumentsOnPromptPassword; }
            catch { }
            TempDocuments = null;
        }

        if (AutoMarkOpenedDocument != null)
        {
            CloseAutomarkDocument();
        }

        m_oCurrentRevisionFiles = null;
        m_oCurrentRevisionPages = null;
        m_oNewRevisionFiles = null;
        m_oNewRevisionPages = null;
        m_oPageMatchList = null;
    }

    /// <summary>
    /// Runs on the main thread, re-invoking itself there when called from another thread. A
    /// document that is not dirty is neither saved nor closed, and the result is true. After a
    /// successful save, a DMS document is checked in or has its server copy updated according to
    /// the token. This is skipped when there is no token or the document was checked out before the
    /// batch.
    /// </summary>
    public bool SaveDocument(Document pDoc, bool pCloseDoc)
    {
        IMainThreadInvoker invoker = Redline.Core.GetInvoker();
        if (invoker.InvokeRequired)
        {
            return (bool) invoker.Invoke(
                new HandlerDocumentBoolRetBool(this.SaveDocument),
                new object[] { pDoc, pCloseDoc});
        }

        bool zReturn = true;
        if (pDoc.IsDirty)
        {
            zReturn = pDoc.Save(APreferences.Keg.DocumentSaveMode);
            if (zReturn)
            {
                if (pDoc.DMSDocument != null && CheckInToken != null && !m_oAlreadyCheckedOutFiles.Contains(pDoc))
                {
                    ADMSDocument admsDoc = pDoc.DMSDocument as ADMSDocument;
                    // A rogue checkout is reported, but the save still counts as successful, so
                    // the batch carries on.
                    if (admsDoc != null && admsDoc.GetCheckoutState() == ADMSCheckoutState.Rogue)
                    {
                        PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrFileModifiedByBatchCouldNotBeUploaded, pDoc.FileName));
                        zReturn = true;
                    }
                    else
                    {
                        // A check-in mode without a case here leaves the save result unchanged and
                        // does not contact the DMS.
                        switch (CheckInToken.CheckInMode)
                        {
                            case CheckInMode.CheckIn:
                                zReturn = pDoc.DMSDocument.AutomatedCheckin(-1, CheckInToken.Comment);
                                break;
                            case CheckInMode.UpdateServerCopy:
                                zReturn = pDoc.DMSDocument.AutomatedUpdateCheckout(-1, CheckInToken.Comment);
                                break;
                        }
                    }
                }
            }

            // Closing happens only for dirty documents and is skipped for those the main
            // collection treats as inactive.
            if (pCloseDoc && !Redline.Core.Documents.IsInactive(pDoc))
            {
                pDoc.Documents.Close(pDoc);
            }
        }

        return zReturn;
    }

    /// <summary>
    /// Signature used to marshal SaveNewOutputDocument onto the main thread.
    /// </summary>
    private delegate bool HandlerSaveNewOutputDoc(
        Document pDocument, bool pBool, string pString, ADMSFolder pADMSFolder, bool pOverwrite);

    /// <summary>
    /// Saves a newly produced output document, locally or into a DMS folder, and closes it when
    /// asked, even after a failure. With a DMS folder, an existing target is opened, must be
    /// available or editable, and is checked out. The local file is then saved and either uploaded
    /// as a new DMS document or copied over the existing one and checked in. Errors are reported
    /// and give false, and exceptions are also reported with pErrorFormatStr.
    /// </summary>
    public bool SaveNewOutputDocument(
        Document pDoc, bool pCloseDoc, string pErrorFormatStr, ADMSFolder pOutputDMSFolder, bool pOverwrite = true)
    {
        IMainThreadInvoker invoker = Redline.Core.GetInvoker();
        if (invoker.InvokeRequired)
        {
            return (bool) invoker.Invoke(
                new HandlerSaveNewOutputDoc(this.SaveNewOutputDocument),
                new object[] { pDoc, pCloseDoc, pErrorFormatStr, pOutputDMSFolder, pOverwrite });
        }

        try
        {
            bool zReturn = true;
            ADMSDocument outputDoc = null;
            if (pOutputDMSFolder != null)
            {
                // The DMS target keeps the local file name: a local file named A101.pdf is stored
                // as A101.pdf inside the DMS folder's path.
                var fileName = Path.GetFileName(pDoc.LocalFileName);
                var dmsTargetFilename = pOutputDMSFolder.Combine(pOutputDMSFolder.Path, fileName);
                bool errorOccurred = false;
                if (pOutputDMSFolder.FileExists(dmsTargetFilename))
                {
                    outputDoc = pOutputDMSFolder.DMS.OpenFileDMSDocument(dmsTargetFilename,false);
                    if (outputDoc == null)
                    {
                        // A null result for an existing file gets a Studio-specific message when
                        // the target path is a Studio project, and a general one otherwise.
                        if (DMSManager.IsStudioProject(dmsTargetFilename))
                        {
                            PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrBatchMatchOutputOpenFromStudio, fileName));
                        }
                        else
                        {
                            PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrBatchMatchErrorCreatingDMSOutput, fileName));
                        }
                        zReturn = false;
                        errorOccurred = true;
                    }
                    else
                    {
                        // The file counts as locked only when it is neither available nor
                        // editable.
                        if (!outputDoc.IsAvailable() && !outputDoc.CanEdit(false))
                        {
                            PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrFileExistsAndIsLocked, fileName));
                            zReturn = false;
                            errorOccurred = true;
                        }
                        else
                        {
                            var errorCheckingOut = false;                            
                            //Check-outs can fail if someone happens to check-in 
                            //the file at just the right moment...otherwise just check our try catch
                            //DMS will handle its own error and give the check out permissions
                            //of an admin id is available. 
                            try
                            {
                                if (!outputDoc.AutomatedCheckout())
                                {
                                    errorCheckingOut = true;
                                }
                            }
                            catch (Exception)
                            {
                                errorCheckingOut = true;
                            }

                            if (errorCheckingOut)
                            {
                                PDFUtil.Report.Err(
                                    string.Format(CoreLoc.Translated.ErrStrFailedToCheckoutFile, fileName));
                                zReturn = false;
                                errorOccurred = true;
                            }
                        }
                    }
                }

                // Because of short-circuit evaluation, the local save is skipped entirely once an
                // error has been recorded.
                if (!errorOccurred && pDoc.Save(APreferences.Keg.DocumentSaveMode))
                {
                    if (outputDoc == null)
                    {
                        // With no existing DMS file, the saved local file is uploaded as a new
                        // document and attached to pDoc.
                        outputDoc = pOutputDMSFolder.CreateNewDocument(pDoc.LocalFileName, true, false);
                        if (outputDoc == null)
                        {
                            PDFUtil.Report.Err(string.Format(pErrorFormatStr, dmsTargetFilename));
                            zReturn = false;
                        }
                        else
                        {
                            pDoc.SetDMSDocument(outputDoc);
                        }
                    }
                    else
                    {
                        // Paths are compared case-insensitively. When the output document's local
                        // file is a different path, the saved file is copied over it before the
                        // check-in.
                        if (string.Compare(pDoc.LocalFileName, outputDoc.LocalFileName, true) != 0)
                        {
                            try
                            {
                                File.Copy(pDoc.LocalFileName, outputDoc.LocalFileName, true);
                                if (pDoc.DMSDocument == null)
                                    pDoc.SetDMSDocument(outputDoc);
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                                zReturn = false;
                            }
                        }
                        // A rogue checkout is reported but, unlike a failed check-in, does not
                        // make the result false.
                        if (outputDoc.GetCheckoutState() == ADMSCheckoutState.Rogue)
                        {
                            PDFUtil.Report.Err(string.Format(CoreLoc.Translated.ErrStrFileModifiedByBatchCouldNotBeUploaded, pDoc.FileName, pDoc.FileName));
                        }
                        else if (!outputDoc.AutomatedCheckin(-1, ""))
                        {
                            PDFUtil.Report.Err(string.Format(pErrorFormatStr, pDoc.FileName));
                            zReturn = false;
                        }
                    }
                }
                else if (!errorOccurred)
                {
                    PDFUtil.Report.Err(string.Format(pErrorFormatStr, pDoc.FileName));
                    zReturn = false;
                }
            }
            else if (!pDoc.Save(APreferences.Keg.DocumentSaveMode))
            {
                PDFUtil.Report.Err(string.Format(pErrorFormatStr, pDoc.FileName));
                zReturn = false;
            }

            if(pCloseDoc)
            {
                pDoc.Documents.Close(pDoc);
            }
            return zReturn;
        }
        catch (Exception e)
        {
            PDFUtil.Report.Err(e);
            if (pDoc != null && !string.IsNullOrEmpty(pDoc.FileName))
            {
                PDFUtil.Report.Err(string.Format(pErrorFormatStr, pDoc.FileName));
            }
            return false;
        }
    }

    /// <summary>
    /// Runs DoMatch on the progress dialog through ProgressMatchPages and returns m_bSuccess as it
    /// stands once RunProgressTask returns. Cancel clicks set m_bUserCancel, which the match loops
    /// poll.
    /// </summary>
    internal bool ManageProgress()
    {
        m_oDialogProgress = new DialogProgressViewModel(
            CoreLoc.Translated.StrMatchingPages, true, 0.0, 100.0);
        m_oDialogProgress.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(this.ProgressMatchPages);
        m_oDialogProgress.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(this.ProgressCancel);
        m_oDialogProgress.Message = CoreLoc.Translated.StrSearchingForMatchedPages;

        // The cancel flag is reset before each run, so a cancel from an earlier run does not stop
        // this one.
        m_bUserCancel = false;
        m_oDialogProgress.RunProgressTask(true);
        this.CleanUpManageProgress(m_oDialogProgress);

        return m_bSuccess;
    }

    /// <summary>
    /// Removing a newly created delegate works because delegates for the same method and target
    /// compare equal, so this detaches the handlers added in ManageProgress.
    /// </summary>
    private void CleanUpManageProgress(DialogProgressViewModel pDialogProgress)
    {
        pDialogProgress.OnProgressProcess -= new DialogProgressViewModel.ProgressProcess(this.ProgressMatchPages);
        pDialogProgress.OnProgressCancel -= new DialogProgressViewModel.ProgressProcess(this.ProgressCancel);
    }

    /// <summary>
    /// Only raises the flag; the running loop decides where to stop and returns false.
    /// </summary>
    private void ProgressCancel(DialogProgressViewModel pDialogProgress)
    {
        m_bUserCancel = true;
    }

    /// <summary>
    /// Progress id passed to the sub-message helpers, which update the dialog only when the id is
    /// above -1.
    /// </summary>
    private static readonly int MATCH_PAGES_ID = UniqueID.Get();

    /// <summary>
    /// Shows matched/total pages. With pSecondHalf the value is mapped into the upper half of the
    /// bar: 3 of 10 gives (3+10)/20 = 0.65 instead of 0.3, following the region-reading phase that
    /// fills the lower half.
    /// </summary>
    private void ProgressSubMessagePage(int pPagesMatched, int pPagesTotal, int pProgressID, bool pSecondHalf = false)
    {
        if (pProgressID > -1)
        {
            float zProgressUpdate = (float) pPagesMatched / (float) pPagesTotal;
            if (pSecondHalf)
            {
                zProgressUpdate = (float)(pPagesMatched + pPagesTotal) / (float)(pPagesTotal * 2);
            }

            string zMessage = string.Format(CoreLoc.Translated.StrPagesMatchedXofY, pPagesMatched, pPagesTotal);

            m_oDialogProgress.Progress = (double) zProgressUpdate;
            m_oDialogProgress.SecondaryMessage = zMessage;
        }
    }

    /// <summary>
    /// Sets the bar straight from pCompletion and shows the parsing message, assigning the message
    /// only when it changed.
    /// </summary>
    private void ProgressSubMessageAutomark(float pCompletion, int pProgressID)
    {
        if (pProgressID > -1)
        {
            string zMessage = CoreLoc.Translated.StrAutomarkParsingText;
            m_oDialogProgress.Progress = (double) pCompletion;
            if (m_oDialogProgress.SecondaryMessage != zMessage)
                m_oDialogProgress.SecondaryMessage = zMessage;
        }
    }

    /// <summary>
    /// Cancels, unhandled match types and exceptions caught in the label/region pass return false
    /// without a message. Only contention errors reach the user through this message box.
    /// </summary>
    protected void ProgressMatchPages(DialogProgressViewModel pDialogProgress)
    {
        string zErrorMsg;
        if (!this.DoMatch(out zErrorMsg))
        {
            if (!string.IsNullOrEmpty(zErrorMsg))
            {
                _messageManager.DoErrorMessage(zErrorMsg);
            }
            m_bSuccess = false;
        }
        else
        {
            m_bSuccess = true;
        }
    }

    /// <summary>
    /// Clears the unmatched lists and runs the strategy for the match type. The matched lists and
    /// m_oPageMatchList are appended to, not cleared, so a repeated call needs
    /// InitBatchMatchManager first. A match type without a case returns false.
    /// </summary>
    public bool DoMatch(out string errorMsg)
    {
        this.ClearUnmatchedLists();
        errorMsg = null;
        bool zSuccess = false;
        switch (m_eMatchType)
        {
            case BatchMatchTypeEnu.FileName:
                zSuccess = DoMatchFileName(out errorMsg);
                break;
            case BatchMatchTypeEnu.PageLabel:
            case BatchMatchTypeEnu.PageRegion:
                zSuccess = DoMatchLabelRegionCommon(out errorMsg);
                break;
            case BatchMatchTypeEnu.ManualCorrelation:
                zSuccess = DoMatchManualCorrelation();
                break;
        }
        if (zSuccess)
        {
            m_oPageMatchList.Sort();
        }
        return zSuccess;
    }

    /// <summary>
    /// Pairs whole files, then pairs their pages by page index. With AdvancedMatchKey, files are
    /// paired through addendum-key labels. Otherwise equal short file names pair first, and a
    /// prefix match on the leftover names follows when that gives at most EXACT_MATCHES_THRESHOLD
    /// pairs. A duplicate that would make a pairing ambiguous fails the match with a contention
    /// message naming the file.
    /// </summary>
    private bool DoMatchFileName(out string pErrorMsg)
    {
        pErrorMsg = null;
        // Smaller page total of the two sides, used as the progress denominator; zMatchCount adds
        // the smaller page count of each paired file.
        int zMaxMatches = this.GetMaximumMatchPages(false);
        int zMatchCount = 0;

        var zMatchSetCurrRev = new List<IPageRangeDocItem>();
        var zMatchSetNewRev = new List<IPageRangeDocItem>();

        var zRemainingCurrentRevFiles = new List<IPageRangeDocItem>();
        var zRemainingNewRevFiles = new List<IPageRangeDocItem>();
        // Lower-cased names of new files already paired by name. Seeing one of these names again
        // means two files share a name, which is reported as contention.
        var zPreMatchedNewRevFileNames = new List<string>();

        zRemainingCurrentRevFiles.AddRange(m_oCurrentRevisionFiles);
        zRemainingNewRevFiles.AddRange(m_oNewRevisionFiles);

        // Addendum-key path: each file's short name is run through the key, and only files for
        // which the key yields a label take part.
        if (!string.IsNullOrEmpty(AdvancedMatchKey))
        {
            PageSetAddendumKey zKey = new PageSetAddendumKey(AdvancedMatchKey);

            string zLabel;
            Dictionary<IPageRangeDocItem, string> zRemainingCurrentRevFileLabels = new Dictionary<IPageRangeDocItem, string>();
            Dictionary<IPageRangeDocItem, string> zRemainingNewRevFileLabels = new Dictionary<IPageRangeDocItem, string>();

            var zPreMatchedRemoveList = new List<IPageRangeDocItem>();

            foreach (var zNewRev in zRemainingNewRevFiles)
            {
                if (zKey.MatchToKey(PageSetBEXFile.PageSortBy.FileNamePageIndex, PageSetBEXFile.AddendumFieldType.FileName,
                    zNewRev.ShortFileName, string.Empty, out zLabel))
                {
                    zRemainingNewRevFileLabels.Add(zNewRev, zLabel);
                }
            }

            foreach (var zCurrRev in zRemainingCurrentRevFiles)
            {
                if (zKey.MatchToKey(PageSetBEXFile.PageSortBy.FileNamePageIndex, PageSetBEXFile.AddendumFieldType.FileName,
                    zCurrRev.ShortFileName, string.Empty, out zLabel))
                {
                    zRemainingCurrentRevFileLabels.Add(zCurrRev, zLabel);
                }
            }

            // First pass: each current file, from the end of the list, collects the new files
            // whose key label fits it. The remainder of each new name after the key acts as a
            // revision identifier, and the highest one wins.
            if (zRemainingNewRevFileLabels.Count > 0)
            {
                for (int zCurrRevIndex = zRemainingCurrentRevFiles.Count - 1; zCurrRevIndex >= 0; zCurrRevIndex--)
                {
                    var zCurrRevItem = zRemainingCurrentRevFiles[zCurrRevIndex];
                    // Current files that lost to another current file with the same key label are
                    // skipped.
                    if (zPreMatchedRemoveList.Contains(zCurrRevItem))
                    {
                        continue;
                    }

                    string zCurrRevName = Path.GetFileNameWithoutExtension(zCurrRevItem.FileName).ToLower();
                    Dictionary<string, IPageRangeDocItem> zMatchedDocsByKey = new Dictionary<string, IPageRangeDocItem>();
                    bool zContainsDuplicateKeys = false;
                    foreach (IPageRangeDocItem zNewRevFile in zRemainingNewRevFileLabels.Keys)
                    {
                        if (this.m_bUserCancel)
                        {
                            return false;
                        }
                        if (!zRemainingNewRevFiles.Contains(zNewRevFile))
                        {
                            continue;
                        }

                        string zNewRevFileName = Path.GetFileNameWithoutExtension(zNewRevFile.FileName).ToLower();
                        string zRevisionKey = zRemainingNewRevFileLabels[zNewRevFile].ToLower();
                        // A label fits when both names start with it or both end with it; failing
                        // those, it is enough that the current name contains it. For example,
                        // label a101 fits current a101_r1 and new a101_r2 by the first rule.
                        bool zMatch = false;
                        //Admendum Key Format -> Key#(Revision Identifier)
                        if (zCurrRevName.StartsWith(zRevisionKey) && zNewRevFileName.StartsWith(zRevisionKey))
                        {
                            zMatch = true;
                        }
                        else if (zCurrRevName.EndsWith(zRevisionKey) && zNewRevFileName.EndsWith(zRevisionKey))
                        {
                            zMatch = true;
                        }
                        else if (zCurrRevName.Contains(zRevisionKey))
                        {
                            zMatch = true;
                        }
                        if (zMatch)
                        {
                            // The check for other current files with the same key label runs once
                            // per current file, at its first fitting new file.
                            if (!zContainsDuplicateKeys)
                            {
                                //check if one of the labels is similar to another
                                Dictionary<string, IPageRangeDocItem> zLabelMatches = new Dictionary<string, IPageRangeDocItem>();
                                foreach (IPageRangeDocItem zCurrRevFile in zRemainingCurrentRevFileLabels.Keys)
                                {
                                    if (zPreMatchedRemoveList.Contains(zCurrRevFile))
                                    {
                                        continue; //doesn't need to be considered
                                    }
                                    // Current files with the same key label are grouped by what
                                    // remains of their names; two with the same remainder cannot
                                    // be told apart and fail the match.
                                    if (string.Compare(zRevisionKey, zRemainingCurrentRevFileLabels[zCurrRevFile].ToLower(),
                                        !APreferences.Keg.BatchMatchCapsSensitive) == 0)
                                    {
                                        //Same prefix, so include it in the revision (this is next down the rabbit hole past Admendum
                                        //Keys, but implemented as an undocumented feature)
                                        string currLabel = Path.GetFileNameWithoutExtension(zCurrRevFile.FileName).ToLower().
                                            Replace(zRevisionKey, "").Trim().Trim(m_oTrimChars).Trim();
                                        if (zLabelMatches.ContainsKey(currLabel))
                                        {
                                            pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                                                zCurrRevFile.ShortFileName);
                                            return false;
                                        }
                                        zLabelMatches.Add(currLabel, zCurrRevFile);
                                    }
                                }
                                if (zLabelMatches.Count > 0)
                                {
                                    List<string> zCurrRevSubLabelKeys = new List<string>(zLabelMatches.Keys);
                                    string zSubLabelName;
                                    // The latest remainder among the same-label current files
                                    // wins, by GetLatestRevision's rules.
                                    GetLatestRevision(zCurrRevSubLabelKeys, out zSubLabelName);
                                    if (zLabelMatches.Count > 1)
                                    {
                                        foreach (string zCurrRevLabelKey in zCurrRevSubLabelKeys)
                                        {
                                            if (zCurrRevLabelKey != zSubLabelName)
                                            {
                                                // Losers are excluded from all later current-file
                                                // iterations and from the second pass.
                                                zPreMatchedRemoveList.Add(zLabelMatches[zCurrRevLabelKey]);
                                            }
                                        }
                                    }
                                    // If another current file is the latest, the new files are
                                    // left for that one and this file gets no match in this pass.
                                    if (zLabelMatches[zSubLabelName] != zCurrRevItem)
                                    {
                                        break; //get outta' here, nothing matches
                                    }
                                }
                                // Marks the same-label check as done for this current file.
                                zContainsDuplicateKeys = true;
                            }
                            //Admendum Key Identifier -> FileName_KEY (so the rest can be the Revision Identifier
                            string zRemainString = zNewRevFileName.Replace(zRevisionKey, "").Trim().Trim(m_oTrimChars).Trim();
                            // Two fitting new files with the same remainder cannot be ranked. For
                            // example, a101_r2 and a101-r2 both reduce to r2 and fail the whole
                            // match.
                            if (zMatchedDocsByKey.ContainsKey(zRemainString))
                            {
                                pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                                    zCurrRevItem.ShortFileName);
                                return false;
                            }
                            zMatchedDocsByKey.Add(zRemainString, zNewRevFile);
                        }
                    }
                    if (zMatchedDocsByKey.Count > 0)
                    {
                        List<string> zRuledOutRevNumbers = new List<string>(zMatchedDocsByKey.Keys);
                        //Key now -> revision identifier after the key (and anything before the revision identifier was removed
                        string zCommonRN;
                        // Example: fitting new files a101_r2 and a101_r3 leave remainders r2 and
                        // r3, so a101_r3 is paired and both files leave the pool.
                        if (GetLatestRevision(zRuledOutRevNumbers, out zCommonRN))
                        {
                            //PreMatch: New Rev & Current Rev are a match
                            var zNewRevMatchItem = zMatchedDocsByKey[zCommonRN];
                            zMatchSetCurrRev.Add(zCurrRevItem);
                            zMatchSetNewRev.Add(zNewRevMatchItem);
                            zMatchCount += Math.Min(zCurrRevItem.Pages.Count, zNewRevMatchItem.Pages.Count);
                            ProgressSubMessagePage(zMatchCount, zMaxMatches, MATCH_PAGES_ID);
                            //This document has been matched, remove it 
                            //from the list so we don't try to match it again
                            zRemainingCurrentRevFiles.Remove(zCurrRevItem);
                            foreach (var aItem in zMatchedDocsByKey.Values)
                            {
                                //The new revisions from the match pool can't be considered either
                                zRemainingNewRevFiles.Remove(aItem);
                            }
                        }
                    }
                }
            }
            // Paired and losing current files are dropped from the label map, so the second pass
            // only sees unpaired, labelled current files.
            foreach (var matchItem in zMatchSetCurrRev)
            {
                //We don't need this data anymore, the PreMatch is done
                if (zRemainingCurrentRevFileLabels.ContainsKey(matchItem))
                {
                    zRemainingCurrentRevFileLabels.Remove(matchItem);
                }
            }
            foreach (var zItem in zPreMatchedRemoveList)
            {
                //Same as the previous loop, but it removes the PreMatch list entries
                //that weren't needed (more than one filename that matches the key)
                if (zRemainingCurrentRevFileLabels.ContainsKey(zItem))
                {
                    zRemainingCurrentRevFileLabels.Remove(zItem);
                }
            }

            // Second pass with the roles reversed: each remaining new file, from the end, collects
            // the remaining labelled current files whose label fits it. The remainder of each
            // current name ranks them, and only the chosen pair leaves the pools.
            if (zRemainingCurrentRevFileLabels.Count > 0)
            {
                for (int zDefaultMatchIndex = zRemainingNewRevFiles.Count - 1; zDefaultMatchIndex >= 0; zDefaultMatchIndex--)
                {
                    var zNewRevFile = zRemainingNewRevFiles[zDefaultMatchIndex];
                    string zNewRevFileName = Path.GetFileNameWithoutExtension(zNewRevFile.FileName).ToLower();

                    Dictionary<string, IPageRangeDocItem> zMatchedDocsByKey = new Dictionary<string, IPageRangeDocItem>();
                    foreach (IPageRangeDocItem zCurrRevFile in zRemainingCurrentRevFileLabels.Keys)
                    {
                        if (this.m_bUserCancel)
                        {
                            return false;
                        }
                        if (!zRemainingCurrentRevFiles.Contains(zCurrRevFile))
                        {
                            continue;
                        }

                        string zCurrRevFileName = Path.GetFileNameWithoutExtension(zCurrRevFile.FileName).ToLower();
                        string zRevisionKey = zRemainingCurrentRevFileLabels[zCurrRevFile].ToLower();
                        // The same three fit rules apply, except that the contains test now runs
                        // on the new name.
                        bool zMatch = false;
                        //Logic remains the same as before, the exception being a default match (nothing has matched from Admendum Keys
                        if (zNewRevFileName.StartsWith(zRevisionKey) && zCurrRevFileName.StartsWith(zRevisionKey))
                        {
                            zMatch = true;
                        }
                        else if (zNewRevFileName.EndsWith(zRevisionKey) && zCurrRevFileName.EndsWith(zRevisionKey))
                        {
                            zMatch = true;
                        }
                        else if (zNewRevFileName.Contains(zRevisionKey))
                        {
                            zMatch = true;
                        }

                        if (zMatch)
                        {
                            // The remainder of the current name ranks the candidate current files,
                            // and equal remainders are contention.
                            string zDisplayLabelRemainder = zCurrRevFileName.Replace(zRevisionKey, "").
                                Trim().Trim(m_oTrimChars).Trim();

                            if (zMatchedDocsByKey.ContainsKey(zDisplayLabelRemainder))
                            {
                                pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                                    zNewRevFile.ShortFileName);
                                return false;
                            }

                            zMatchedDocsByKey.Add(zDisplayLabelRemainder, zCurrRevFile);
                        }
                    }
                    if (zMatchedDocsByKey.Count > 0)
                    {
                        List<string> zRuledOutRevNumbers = new List<string>(zMatchedDocsByKey.Keys);
                        //Key now -> revision identifier after the key (and anything before the revision identifier was removed
                        string zCommonRN;
                        if (GetLatestRevision(zRuledOutRevNumbers, out zCommonRN))
                        {
                            //PreMatch: New Rev & Current Rev are a match
                            var zCurrRevMatchItem = zMatchedDocsByKey[zCommonRN];
                            zMatchSetCurrRev.Add(zCurrRevMatchItem);
                            zMatchSetNewRev.Add(zNewRevFile);
                            zMatchCount += Math.Min(zNewRevFile.Pages.Count, zCurrRevMatchItem.Pages.Count);
                            ProgressSubMessagePage(zMatchCount, zMaxMatches, MATCH_PAGES_ID);
                            //This document has been matched, remove it 
                            //from the list so we don't try to match it again
                            zRemainingCurrentRevFiles.Remove(zCurrRevMatchItem);
                            zRemainingNewRevFiles.Remove(zNewRevFile);
                        }
                    }
                }
            }
        }
        else
        {
            // Exact pass: the outer loop walks the full current list, so removing items from the
            // remaining lists inside it does not disturb that loop.
            foreach (IPageRangeDocItem currFile in m_oCurrentRevisionFiles)
            {
                // A current file whose name was already paired means two current files share a
                // name.
                if (zPreMatchedNewRevFileNames.Contains(currFile.ShortFileName.ToLower()))
                {
                    pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                        currFile.ShortFileName);
                    return false;
                }

                foreach (IPageRangeDocItem newFile in zRemainingNewRevFiles)
                {
                    if (this.m_bUserCancel)
                    {
                        return false;
                    }
                    // This is checked before comparing, so any further new file with an already
                    // paired name fails even if it would not match this current file.
                    if (zPreMatchedNewRevFileNames.Contains(newFile.ShortFileName.ToLower()))
                    {
                        pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                            newFile.ShortFileName);
                        return false;
                    }
                    // Name equality follows the caps-sensitivity preference.
                    if (string.Compare(newFile.ShortFileName, currFile.ShortFileName,
                        !APreferences.Keg.BatchMatchCapsSensitive) == 0)
                    {
                        zMatchSetCurrRev.Add(currFile);
                        zMatchSetNewRev.Add(newFile);
                        zMatchCount += Math.Min(currFile.Pages.Count, newFile.Pages.Count);
                        ProgressSubMessagePage(zMatchCount, zMaxMatches, MATCH_PAGES_ID);
                        zRemainingCurrentRevFiles.Remove(currFile);
                        zRemainingNewRevFiles.Remove(newFile);
                        zPreMatchedNewRevFileNames.Add(newFile.ShortFileName.ToLower());
                        // The break must follow the removal immediately, because the inner foreach
                        // iterates zRemainingNewRevFiles and would throw on its next step.
                        break;
                    }
                }
                // Stops as soon as either side has nothing left to pair.
                if (zRemainingCurrentRevFiles.Count == 0)
                {
                    break;
                }
                if (zRemainingNewRevFiles.Count == 0)
                {
                    break;
                }
            }
            // A leftover new file with an already paired name, such as a second new file also
            // named A101.pdf, is contention.
            foreach (IPageRangeDocItem newFile in zRemainingNewRevFiles)
            {
                if (zPreMatchedNewRevFileNames.Contains(newFile.ShortFileName.ToLower()))
                {
                    pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchFilenameContention,
                        newFile.ShortFileName);
                    return false;
                }
            }
            // Simplistic pass, run only after few exact pairs and with leftovers on both sides.
            // Each remaining current name, from the end, is used as a prefix for the remaining new
            // names. The remainder after the prefix ranks the candidates, and the latest wins.
            if (zMatchSetCurrRev.Count <= EXACT_MATCHES_THRESHOLD &&
                zRemainingCurrentRevFiles.Count > 0 && zRemainingNewRevFiles.Count > 0)
            {
                #region Simplistic Document Match
                for (int i = zRemainingCurrentRevFiles.Count - 1; i > -1; i--)
                {
                    var currFile = zRemainingCurrentRevFiles[i];
                    Dictionary<string, IPageRangeDocItem> zMatchedSubFiles = new Dictionary<string, IPageRangeDocItem>();
                    string currFileNameCompString = Path.GetFileNameWithoutExtension(currFile.ShortFileName).ToLower();
                    // Attempt 0 uses the whole name. Attempt 1 runs only when nothing matched, and
                    // first cuts the name at its last separator if the cut keeps at least the
                    // preference's minimum length. With a minimum of 4, plan_a1 fails against
                    // plan_a2, is cut to plan at index 4, and then pairs with remainder a2.
                    for (int attempt = 0; attempt < 2; attempt++)
                    {
                        if (attempt == 1)
                        {
                            if (zMatchedSubFiles.Count != 0)
                            {
                                break;
                            }
                            int iLastTrimIndex = currFileNameCompString.LastIndexOfAny(m_oTrimChars);
                            if (iLastTrimIndex < APreferences.Keg.BatchMatchMinExpectedLabelLength)
                            {
                                //Not enough characters for a match, we can just break out now
                                break;
                            }
                            currFileNameCompString = currFileNameCompString.Substring(0, iLastTrimIndex);
                        }
                        foreach (var newFile in zRemainingNewRevFiles)
                        {
                            if (this.m_bUserCancel)
                            {
                                return false;
                            }
                            string newFileNameCompString = Path.GetFileNameWithoutExtension(newFile.ShortFileName).ToLower();
                            // New names shorter than the minimum label length are never
                            // candidates.
                            if (newFileNameCompString.Length < APreferences.Keg.BatchMatchMinExpectedLabelLength)
                            {
                                //naming only a few characters different isn't a revision thing, abort
                                continue;
                            }
                            if (newFileNameCompString.StartsWith(currFileNameCompString))
                            {
                                string zDisplayLabelRemainder = newFileNameCompString.Replace(currFileNameCompString, "").
                                    Trim().Trim(m_oTrimChars).Trim();
                                // Only the first new file with a given remainder is kept; the key
                                // path fails on a repeat instead.
                                if (!zMatchedSubFiles.ContainsKey(zDisplayLabelRemainder))
                                {
                                    zMatchedSubFiles.Add(zDisplayLabelRemainder, newFile);
                                }
                            }
                        }
                    }
                    if (zMatchedSubFiles.Count > 0)
                    {
                        List<string> zRuledOutRevNumbers = new List<string>(zMatchedSubFiles.Keys);
                        string zKey;
                        if (GetLatestRevision(zRuledOutRevNumbers, out zKey))
                        {
                            var zBestMatchNewDocPageSetItem = zMatchedSubFiles[zKey];
                            zMatchSetCurrRev.Add(currFile);
                            zMatchSetNewRev.Add(zBestMatchNewDocPageSetItem);
                            // Progress here counts file pairs rather than pages and moves in the
                            // second half of the bar.
                            ProgressSubMessagePage(zMatchSetCurrRev.Count,
                                zMaxMatches, MATCH_PAGES_ID, true);
                            zRemainingCurrentRevFiles.Remove(currFile);
                            zRemainingNewRevFiles.Remove(zBestMatchNewDocPageSetItem);
                            zPreMatchedNewRevFileNames.Add(zBestMatchNewDocPageSetItem.ShortFileName.ToLower());
                        }
                    }
                    if (zRemainingCurrentRevFiles.Count == 0 || zRemainingNewRevFiles.Count == 0)
                    {
                        break;
                    }
                }
                #endregion  
            }
        }

        // Unpaired files send every selected page to the unmatched lists.
        foreach (IPageRangeDocItem file in zRemainingCurrentRevFiles)
        {
            foreach (int zPageIndex in file.Pages)
            {
                m_oUnmatchedCurrentRevisionPages.Add(
                    new BatchSinglePageItem(file.Document, zPageIndex, BatchMatchTypeEnu.FileName, ""));
            }
        }
        foreach (IPageRangeDocItem file in zRemainingNewRevFiles)
        {
            foreach (int zPageIndex in file.Pages)
            {
                m_oUnmatchedNewRevisionPages.Add(
                    new BatchSinglePageItem(file.Document, zPageIndex, BatchMatchTypeEnu.FileName, ""));
            }
        }

        // Within each file pair, pages pair by identical page index. Current pages 0,1,2 against
        // new pages 0,1 give pairs at 0 and 1, current page 2 stays unmatched, and any new page
        // not used is unmatched too.
        for (int i = 0; i < zMatchSetCurrRev.Count; i++)
        {
            IPageRangeDocItem zCurrRevItem = zMatchSetCurrRev[i];
            IPageRangeDocItem zNewRevItem = zMatchSetNewRev[i];
            List<int> zRemainingMatchNewRevPages = new List<int>(zNewRevItem.Pages);
            foreach (int zPageIndex in zCurrRevItem.Pages)
            {
                if (this.m_bUserCancel)
                {
                    return false;
                }
                if (zNewRevItem.Pages.Contains(zPageIndex))
                {
                    //Step 2 confirm pages match before setting up matches
                    // if matched, ready to do pdf page extract-ops
                    var zCurrRevPageItem = new BatchSinglePageItem(
                        zCurrRevItem.Document, zPageIndex, BatchMatchTypeEnu.FileName, "");
                    var zNewRevPageItem = new BatchSinglePageItem(
                        zNewRevItem.Document, zPageIndex, BatchMatchTypeEnu.FileName, "");
                    m_oCurrentRevisionPages.Add(zCurrRevPageItem);
                    m_oNewRevisionPages.Add(zNewRevPageItem);
                    zRemainingMatchNewRevPages.Remove(zPageIndex);
                    //Create and track page matches
                    var zPageMatchItem = new BatchPageMatchItem(zCurrRevPageItem, zNewRevPageItem, m_eMatchType);
                    m_oPageMatchList.Add(zPageMatchItem);
                }
                else
                {
                    m_oUnmatchedCurrentRevisionPages.Add(
                        new BatchSinglePageItem(zCurrRevItem.Document, zPageIndex, BatchMatchTypeEnu.FileName, ""));
                }
            }
            foreach (int zPageIndex in zRemainingMatchNewRevPages)
            {
                m_oUnmatchedNewRevisionPages.Add(
                    new BatchSinglePageItem(zNewRevItem.Document, zPageIndex, BatchMatchTypeEnu.FileName, ""));
            }
        }

        return true;
    }

    /// <summary>
    /// Pairs single pages by page label, or by the text read from a page region. Every selected
    /// page first becomes a candidate item. Then either the addendum-key passes or the exact and
    /// simplistic passes pick the pairs; they mirror DoMatchFileName but work on DisplayLabel.
    /// Exceptions are reported and return false with no message.
    /// </summary>
    private bool DoMatchLabelRegionCommon(out string pErrorMsg)
    {
        pErrorMsg = null;
        try
        {
            bool bDoingPageRegions = m_eMatchType == BatchMatchTypeEnu.PageRegion;

            // Smaller page total of the two sides, the denominator for pair progress.
            int maxLabelMatches = this.GetMaximumMatchPages(false);
            // Combined page total, the denominator for the region-reading progress.
            int maxPageCount    = this.GetMaximumMatchPages(true);

            int progessCounter = 0;

            var zMatchedPageItemsCurrRev = new List<BatchSinglePageItem>();
            var zMatchedPageItemsNewRev  = new List<BatchSinglePageItem>();

            var zRemainingCurrentRevPages = new List<BatchSinglePageItem>();
            var zRemainingNewRevPages = new List<BatchSinglePageItem>();
            var zPreMatchedNewRevPageLabels = new List<string>();

            //Step 1
            //Build page item data requried from file and label/region sources
            //From here until step 2 everything is a preliminary match only
            foreach (IPageRangeDocItem form0fileCurrRev in m_oCurrentRevisionFiles)
            {
                foreach (int pageIndex in form0fileCurrRev.Pages)
                {
                    // Region mode reads each page's region string. Pages whose region text is
                    // blank are dropped here and appear in neither the matched nor the unmatched
                    // lists.
                    if (bDoingPageRegions)
                    {
                        string regionStr = this.RegionManager.EvaluateRegionString(
                            form0fileCurrRev.Document.DocCatalog.Pages[pageIndex]);
                        if (!string.IsNullOrWhiteSpace(regionStr))
                        {
                            zRemainingCurrentRevPages.Add(
                                new BatchSinglePageItem(form0fileCurrRev.Document,
                                    pageIndex, BatchMatchTypeEnu.PageRegion, regionStr));
                        }

                        // Region reading fills the lower half of the bar across both sides; page 5
                        // of 20 gives 5/20*0.5 = 0.125.
                        float f1 = (float) (++progessCounter)/(float) maxPageCount*0.5f;
                        this.ProgressSubMessageAutomark(f1, MATCH_PAGES_ID);
                    }
                    else
                    {
                        // Label mode keeps every page, passing an empty string where region mode
                        // passes the region text.
                        zRemainingCurrentRevPages.Add(
                            new BatchSinglePageItem(form0fileCurrRev.Document,
                                pageIndex, BatchMatchTypeEnu.PageLabel
                                , ""));
                    }
                }
            }
            foreach (IPageRangeDocItem formOfileNewRev in m_oNewRevisionFiles)
            {
                foreach (int pageIndex in formOfileNewRev.Pages)
                {
                    if (bDoingPageRegions)
                    {
                        string regionStr = this.RegionManager.EvaluateRegionString(
                            formOfileNewRev.Document.DocCatalog.Pages[pageIndex]);
                        if (!string.IsNullOrWhiteSpace(regionStr))
                        {
                            zRemainingNewRevPages.Add(
                                new BatchSinglePageItem(formOfileNewRev.Document,
                                    pageIndex, BatchMatchTypeEnu.PageRegion, regionStr));
                        }

                        float f1 = (float)(++progessCounter) / (float)maxPageCount * 0.5f;
                        this.ProgressSubMessageAutomark(f1, MATCH_PAGES_ID);
                    }
                    else
                    {
                        zRemainingNewRevPages.Add(
                            new BatchSinglePageItem(formOfileNewRev.Document,
                                pageIndex, BatchMatchTypeEnu.PageLabel
                                , ""));
                    }
                }
            }

            // Addendum-key passes, the same as in the file-name version but keyed on each page's
            // display label with the PageLabel field type.
            if (!string.IsNullOrEmpty(AdvancedMatchKey))
            {
                PageSetAddendumKey zKey = new PageSetAddendumKey(AdvancedMatchKey);

                string zLabel;
                Dictionary<BatchSinglePageItem, string> zRemainingCurrentRevPageLabels = new Dictionary<BatchSinglePageItem, string>();
                Dictionary<BatchSinglePageItem, string> zRemainingNewRevPageLabels = new Dictionary<BatchSinglePageItem, string>();

                var zPreMatchedRemoveList = new List<BatchSinglePageItem>();

                foreach (var zNewRevPage in zRemainingNewRevPages)
                {
                    if (zKey.MatchToKey(PageSetBEXFile.PageSortBy.PageLabelOnly, PageSetBEXFile.AddendumFieldType.PageLabel,
                        zNewRevPage.ShortFileName, zNewRevPage.DisplayLabel, out zLabel))
                    {
                        zRemainingNewRevPageLabels.Add(zNewRevPage, zLabel);
                    }
                }

                foreach (var zCurrRevPage in zRemainingCurrentRevPages)
                {
                    if (zKey.MatchToKey(PageSetBEXFile.PageSortBy.PageLabelOnly, PageSetBEXFile.AddendumFieldType.PageLabel,
                        zCurrRevPage.ShortFileName, zCurrRevPage.DisplayLabel, out zLabel))
                    {
                        zRemainingCurrentRevPageLabels.Add(zCurrRevPage, zLabel);
                    }
                }

                if (zRemainingNewRevPageLabels.Count > 0)
                {
                    // First pass: current pages, from the end, collect the fitting new pages,
                    // which are ranked by what remains of their labels after the key.
                    for (int zCurrRevIndex = zRemainingCurrentRevPages.Count - 1; zCurrRevIndex >= 0; zCurrRevIndex--)
                    {
                        var zCurrRevPageItem = zRemainingCurrentRevPages[zCurrRevIndex];
                        if (zPreMatchedRemoveList.Contains(zCurrRevPageItem))
                        {
                            continue;
                        }

                        string zCurrRevDisplayLabel = zCurrRevPageItem.DisplayLabel.ToLower();

                        Dictionary<string, BatchSinglePageItem> zMatchedDocsByKey = new Dictionary<string, BatchSinglePageItem>();
                        bool zContainsDuplicateLabelKeys = false;
                        foreach (BatchSinglePageItem zNewRevPage in zRemainingNewRevPageLabels.Keys)
                        {
                            if (this.m_bUserCancel)
                            {
                                return false;
                            }
                            if (!zRemainingNewRevPages.Contains(zNewRevPage))
                            {
                                continue;
                            }

                            string zNewRevDisplayLabel = zNewRevPage.DisplayLabel.ToLower();
                            string zRevisionKey = zRemainingNewRevPageLabels[zNewRevPage].ToLower();
                            // The fit rules are those of the file pass: both labels start with the
                            // key, both end with it, or the current label contains it.
                            bool zMatch = false;

                            //Admendum Key Format -> Key#(Revision Identifier)

                            if (zCurrRevDisplayLabel.StartsWith(zRevisionKey) && zNewRevDisplayLabel.StartsWith(zRevisionKey))
                            {
                                zMatch = true;
                            }
                            else if (zCurrRevDisplayLabel.EndsWith(zRevisionKey) && zNewRevDisplayLabel.EndsWith(zRevisionKey))
                            {
                                zMatch = true;
                            }
                            else if (zCurrRevDisplayLabel.Contains(zRevisionKey))
                            {
                                zMatch = true;
                            }

                            if (zMatch)
                            {
                                // Same-label current pages are grouped once per current page. A
                                // tie in their remainders is contention, and only the latest stays
                                // eligible.
                                if (!zContainsDuplicateLabelKeys)
                                {
                                    //check if one of the labels is similar to another
                                    Dictionary<string, BatchSinglePageItem> zLabelMatches = new Dictionary<string, BatchSinglePageItem>();
                                    foreach (BatchSinglePageItem zCurrRevLabel in zRemainingCurrentRevPageLabels.Keys)
                                    {
                                        if (zPreMatchedRemoveList.Contains(zCurrRevLabel))
                                        {
                                            continue; //doesn't need to be considered
                                        }

                                        if (string.Compare(zRevisionKey, zRemainingCurrentRevPageLabels[zCurrRevLabel].ToLower(),
                                            !APreferences.Keg.BatchMatchCapsSensitive) == 0)
                                        {
                                            //Same prefix, so include it in the revision (this is next down the rabbit hole past Admendum
                                            //Keys, but implemented as an undocumented feature)
                                            string currLabel = zCurrRevLabel.DisplayLabel.ToLower().
                                                Replace(zRevisionKey, "").Trim().Trim(m_oTrimChars).Trim();
                                            if (zLabelMatches.ContainsKey(currLabel))
                                            {
                                                pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchPageLabelContention,
                                                    zCurrRevLabel.ShortFileName);
                                                return false;
                                            }
                                            zLabelMatches.Add(currLabel, zCurrRevLabel);
                                        }
                                    }
                                    if (zLabelMatches.Count > 0)
                                    {
                                        List<string> zCurrRevSubLabelKeys = new List<string>(zLabelMatches.Keys);
                                        string zSubLabel;
                                        GetLatestRevision(zCurrRevSubLabelKeys, out zSubLabel);
                                        if (zLabelMatches.Count > 1)
                                        {
                                            foreach (string zCurrRevLabelKey in zCurrRevSubLabelKeys)
                                            {
                                                if (zCurrRevLabelKey != zSubLabel)
                                                {
                                                    zPreMatchedRemoveList.Add(zLabelMatches[zCurrRevLabelKey]);
                                                }
                                            }
                                        }
                                        if (zLabelMatches[zSubLabel] != zCurrRevPageItem)
                                        {
                                            break; //get outta' here, nothing matches
                                        }
                                    }
                                    zContainsDuplicateLabelKeys = true;
                                }

                                //Admendum Key Identifier -> DisplayLabel_KEY (so the rest can be the Revision Identifier)
                                string zDisplayLabelRemainder = zNewRevDisplayLabel.Replace(zRevisionKey, "").
                                        Trim().Trim(m_oTrimChars).Trim();
                                // Two fitting new pages whose labels leave the same remainder
                                // cannot be ranked and fail the match.
                                if (zMatchedDocsByKey.ContainsKey(zDisplayLabelRemainder))
                                {
                                    pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchPageLabelContention,
                                        zCurrRevPageItem.ShortFileName);
                                    return false;
                                }

                                zMatchedDocsByKey.Add(zDisplayLabelRemainder, zNewRevPage);
                            }
                        }

                        if (zMatchedDocsByKey.Count > 0)
                        {
                            List<string> zRuledOutRevNumbers = new List<string>(zMatchedDocsByKey.Keys);
                            //Key now -> revision identifier after the key (and anything before the revision identifier was removed
                            string zCommonRN;
                            // Every fitting new page leaves the pool, not only the chosen one.
                            if (GetLatestRevision(zRuledOutRevNumbers, out zCommonRN))
                            {
                                //PreMatch: New Rev & Current Rev are a match
                                var zNewRevMatchItem = zMatchedDocsByKey[zCommonRN];
                                zMatchedPageItemsCurrRev.Add(zCurrRevPageItem);
                                zMatchedPageItemsNewRev.Add(zNewRevMatchItem);
                                ProgressSubMessagePage(zMatchedPageItemsCurrRev.Count,
                                    maxLabelMatches, MATCH_PAGES_ID, true);
                                //This document has been matched, remove it 
                                //from the list so we don't try to match it again
                                zRemainingCurrentRevPages.Remove(zCurrRevPageItem);
                                foreach (var aItem in zMatchedDocsByKey.Values)
                                {
                                    //The new revisions from the match pool can't be considered either
                                    zRemainingNewRevPages.Remove(aItem);
                                }
                            }
                        }
                    }
                }
                foreach (var zMatchItem in zMatchedPageItemsCurrRev)
                {
                    //We don't need this data anymore, the PreMatch is done
                    if (zRemainingCurrentRevPageLabels.ContainsKey(zMatchItem))
                    {
                        zRemainingCurrentRevPageLabels.Remove(zMatchItem);
                    }
                }
                foreach (var zRemovalItem in zPreMatchedRemoveList)
                {
                    //Same as the previous loop, but it removes the PreMatch list entries
                    //that weren't needed (more than one filename that matches the key)
                    if (zRemainingCurrentRevPageLabels.ContainsKey(zRemovalItem))
                    {
                        zRemainingCurrentRevPageLabels.Remove(zRemovalItem);
                    }
                }

                // Second pass with new pages leading. Only the chosen current page and this new
                // page leave the pools.
                if (zRemainingCurrentRevPageLabels.Count > 0)
                {
                    for (int zNewRevIndex = zRemainingNewRevPages.Count - 1; zNewRevIndex >= 0; zNewRevIndex--)
                    {
                        var zNewRevPage = zRemainingNewRevPages[zNewRevIndex];
                        string zNewRevDisplayLabel = zNewRevPage.DisplayLabel.ToLower();

                        Dictionary<string, BatchSinglePageItem> zMatchedDocsByKeyRemainder = new Dictionary<string, BatchSinglePageItem>();
                        foreach (BatchSinglePageItem zCurrRevPage in zRemainingCurrentRevPageLabels.Keys)
                        {
                            if (this.m_bUserCancel)
                            {
                                return false;
                            }
                            if (!zRemainingCurrentRevPages.Contains(zCurrRevPage))
                            {
                                continue;
                            }

                            string zCurrRevDisplayLabel = zCurrRevPage.DisplayLabel.ToLower();

                            string zRevisionKey = zRemainingCurrentRevPageLabels[zCurrRevPage].ToLower();
                            bool zMatch = false;
                            //Logic remains the same as before, the exception being a default match (nothing has matched from Admendum Keys

                            if (zNewRevDisplayLabel.StartsWith(zRevisionKey) && zCurrRevDisplayLabel.StartsWith(zRevisionKey))
                            {
                                zMatch = true;
                            }
                            else if (zNewRevDisplayLabel.EndsWith(zRevisionKey) && zCurrRevDisplayLabel.EndsWith(zRevisionKey))
                            {
                                zMatch = true;
                            }
                            else if (zNewRevDisplayLabel.Contains(zRevisionKey))
                            {
                                zMatch = true;
                            }

                            if (zMatch)
                            {
                                string zDisplayLabelRemainder = zCurrRevDisplayLabel.Replace(zRevisionKey, "").
                                    Trim().Trim(m_oTrimChars).Trim();

                                if (zMatchedDocsByKeyRemainder.ContainsKey(zDisplayLabelRemainder))
                                {
                                    pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchPageLabelContention,
                                        zNewRevPage.ShortFileName);
                                    return false;
                                }

                                zMatchedDocsByKeyRemainder.Add(zDisplayLabelRemainder, zCurrRevPage);
                            }
                        }

                        if (zMatchedDocsByKeyRemainder.Count > 0)
                        {
                            List<string> zRuledOutRevNumbers = new List<string>(zMatchedDocsByKeyRemainder.Keys);
                            //Key now -> revision identifier after the key (and anything before the revision identifier was removed
                            string zCommonRN;
                            if (GetLatestRevision(zRuledOutRevNumbers, out zCommonRN))
                            {
                                //PreMatch: New Rev & Current Rev are a match
                                var zCurrRevMatchItem = zMatchedDocsByKeyRemainder[zCommonRN];
                                zMatchedPageItemsCurrRev.Add(zCurrRevMatchItem);
                                zMatchedPageItemsNewRev.Add(zNewRevPage);
                                ProgressSubMessagePage(zMatchedPageItemsCurrRev.Count,
                                    maxLabelMatches, MATCH_PAGES_ID, true);
                                //This document has been matched, remove it 
                                //from the list so we don't try to match it again
                                zRemainingCurrentRevPages.Remove(zCurrRevMatchItem);
                                zRemainingNewRevPages.Remove(zNewRevPage);
                            }
                        }
                    }
                }                
            }
            else
            {
                // The exact label pass uses an index, because the list shrinks inside the loop.
                for (int i = 0; i < zRemainingCurrentRevPages.Count; i++)
                {
                    BatchSinglePageItem zCurrRevPage = zRemainingCurrentRevPages[i];
                    // A current page whose label was already paired is skipped and ends up
                    // unmatched. A repeat on the new side fails the match instead.
                    if (!zPreMatchedNewRevPageLabels.Contains(zCurrRevPage.DisplayLabel.ToLower()))
                    {
                        for (int j = 0; j < zRemainingNewRevPages.Count; j++)
                        {
                            if (this.m_bUserCancel)
                            {
                                return false;
                            }
                            BatchSinglePageItem zNewRevPage = zRemainingNewRevPages[j];
                            // Any remaining new page with an already paired label, such as a
                            // second new page labelled A101, is contention.
                            if (zPreMatchedNewRevPageLabels.Contains(zNewRevPage.DisplayLabel.ToLower()))
                            {
                                pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchPageLabelContention,
                                    zNewRevPage.ShortFileName);
                                return false;
                            }
                            if (string.Compare(zNewRevPage.DisplayLabel, zCurrRevPage.DisplayLabel,
                                !APreferences.Keg.BatchMatchCapsSensitive) == 0)
                            {
                                zMatchedPageItemsCurrRev.Add(zCurrRevPage);
                                zMatchedPageItemsNewRev.Add(zNewRevPage);
                                ProgressSubMessagePage(zMatchedPageItemsCurrRev.Count,
                                    maxLabelMatches, MATCH_PAGES_ID, true);
                                zRemainingCurrentRevPages.Remove(zCurrRevPage);
                                zRemainingNewRevPages.Remove(zNewRevPage);
                                i--;//List shrunk due to the removes, need to re-verify with new List setup
                                zPreMatchedNewRevPageLabels.Add(zNewRevPage.DisplayLabel.ToLower());
                                break;
                            }
                        }
                        if (zRemainingCurrentRevPages.Count == 0)
                        {
                            break;
                        }
                        if (zRemainingNewRevPages.Count == 0)
                        {
                            break;
                        }
                    }
                }
                foreach (BatchSinglePageItem newFile in zRemainingNewRevPages)
                {
                    if (zPreMatchedNewRevPageLabels.Contains(newFile.DisplayLabel.ToLower()))
                    {
                        pErrorMsg = string.Format(CoreLoc.Translated.ErrStrBatchMatchPageLabelContention,
                            newFile.ShortFileName);
                        return false;
                    }
                }
                // Simplistic pass on labels, under the same threshold and leftover conditions as
                // the file version.
                if (zMatchedPageItemsCurrRev.Count <= EXACT_MATCHES_THRESHOLD &&
                    zRemainingCurrentRevPages.Count > 0 && zRemainingNewRevPages.Count > 0)
                {
                    #region Simplistic Document Match
                    for (int i = zRemainingCurrentRevPages.Count - 1; i > -1; i--)
                    {
                        BatchSinglePageItem zCurrRevPage = zRemainingCurrentRevPages[i];
                        Dictionary<string, BatchSinglePageItem> zMatchedSubFiles = new Dictionary<string, BatchSinglePageItem>();
                        string currPageLabelCompString = zCurrRevPage.DisplayLabel.ToLower();
                        // Same two attempts as the file pass: the whole label, then the label cut
                        // at its last separator if the cut keeps the minimum length.
                        for (int attempt = 0; attempt < 2; attempt++)
                        {
                            if (attempt == 1)
                            {
                                if (zMatchedSubFiles.Count != 0)
                                {
                                    break;
                                }
                                int iLastTrimIndex = currPageLabelCompString.LastIndexOfAny(m_oTrimChars);
                                if (iLastTrimIndex < APreferences.Keg.BatchMatchMinExpectedLabelLength)
                                {
                                    //Not enough characters for a match, we can just break out now
                                    break;
                                }
                                currPageLabelCompString = currPageLabelCompString.Substring(0, iLastTrimIndex);
                            }
                            foreach (var zNewRevPage in zRemainingNewRevPages)
                            {
                                if (this.m_bUserCancel)
                                {
                                    return false;
                                }
                                string zNewRevPageLabelCompString = zNewRevPage.DisplayLabel.ToLower();
                                if (zNewRevPageLabelCompString.Length < APreferences.Keg.BatchMatchMinExpectedLabelLength)
                                {
                                    //naming only a few characters different isn't a revision thing, abort
                                    continue;
                                }
                                if (zNewRevPageLabelCompString.StartsWith(currPageLabelCompString))
                                {
                                    string zDisplayLabelRemainder = zNewRevPageLabelCompString.Replace(currPageLabelCompString, "").
                                        Trim().Trim(m_oTrimChars).Trim();
                                    if (!zMatchedSubFiles.ContainsKey(zDisplayLabelRemainder))
                                    {
                                        zMatchedSubFiles.Add(zDisplayLabelRemainder, zNewRevPage);
                                    }
                                }
                            }
                        }
                        if (zMatchedSubFiles.Count > 0)
                        {
                            List<string> zRuledOutRevNumbers = new List<string>(zMatchedSubFiles.Keys);
                            string zKey;
                            if (GetLatestRevision(zRuledOutRevNumbers, out zKey))
                            {
                                var zBestMatchNewRevPage = zMatchedSubFiles[zKey];
                                zMatchedPageItemsCurrRev.Add(zCurrRevPage);
                                zMatchedPageItemsNewRev.Add(zBestMatchNewRevPage);
                                ProgressSubMessagePage(zMatchedPageItemsCurrRev.Count,
                                    maxLabelMatches, MATCH_PAGES_ID, true);
                                zRemainingCurrentRevPages.Remove(zCurrRevPage);
                                zRemainingNewRevPages.Remove(zBestMatchNewRevPage);
                                zPreMatchedNewRevPageLabels.Add(zBestMatchNewRevPage.DisplayLabel.ToLower());
                            }
                        }
                        if (zRemainingCurrentRevPages.Count == 0 || zRemainingNewRevPages.Count == 0)
                        {
                            break;
                        }
                    }
                    #endregion        
                }
            }

            // Pairs go into the manager lists in the order they were found; DoMatch sorts
            // m_oPageMatchList afterwards.
            for (int i = 0; i < zMatchedPageItemsCurrRev.Count; i++)
            {
                if (this.m_bUserCancel)
                {
                    return false;
                }
                BatchSinglePageItem zCurrRevMatchItem = zMatchedPageItemsCurrRev[i];
                BatchSinglePageItem zNewRevMatchItem = zMatchedPageItemsNewRev[i];

                m_oCurrentRevisionPages.Add(zCurrRevMatchItem);
                m_oNewRevisionPages.Add(zNewRevMatchItem);
                m_oPageMatchList.Add(new BatchPageMatchItem(zCurrRevMatchItem, zNewRevMatchItem, m_eMatchType));
            }

            foreach (BatchSinglePageItem zCurrRevPage in zRemainingCurrentRevPages)
            {
                m_oUnmatchedCurrentRevisionPages.Add(zCurrRevPage);
            }

            foreach (BatchSinglePageItem zNewRevPage in zRemainingNewRevPages)
            {
                m_oUnmatchedNewRevisionPages.Add(zNewRevPage);
            }

            return true;
        }
        catch (Exception e)
        {
            PDFUtil.Report.Err(e);
            return false;
        }
    }

    /// <summary>
    /// Puts every selected page of both sides into the unmatched lists, pairs nothing, and always
    /// succeeds.
    /// </summary>
    private bool DoMatchManualCorrelation()
    {
        foreach (IPageRangeDocItem zFile in m_oCurrentRevisionFiles)
        {
            foreach (int zPageIndex in zFile.Pages)
            {
                m_oUnmatchedCurrentRevisionPages.Add(new BatchSinglePageItem(
                    zFile.Document, zPageIndex,
                    BatchMatchTypeEnu.ManualCorrelation, ""));
            }
        }
        foreach (IPageRangeDocItem zFile in m_oNewRevisionFiles)
        {
            foreach (int zPageIndex in zFile.Pages)
            {
                m_oUnmatchedNewRevisionPages.Add(new BatchSinglePageItem(
                    zFile.Document, zPageIndex,
                    BatchMatchTypeEnu.ManualCorrelation, ""));
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the latest of several revision strings; null or empty input gives false. The first
    /// key decides the mode. If it parses as an int, the largest parseable key wins and keys that
    /// do not parse are ignored: 2, 10, 3 gives 10, where text order would give 3. Otherwise the
    /// list is sorted in the default, culture-sensitive string order and the last entry wins: r1,
    /// r3, r2 gives r3. The caller's list is sorted in place.
    /// </summary>
    private bool GetLatestRevision(List<string> pRevisionKeys, out string pLatestRevisionKey)
    {
        pLatestRevisionKey = null;
        if (pRevisionKeys == null || pRevisionKeys.Count == 0)
        {
            return false;
        }

        if (pRevisionKeys.Count == 1)
        {
            pLatestRevisionKey = pRevisionKeys[0];
            return true;
        }

        bool bNumericRadix = false;

        int zNumTest;
        if (int.TryParse(pRevisionKeys[0], out zNumTest))
        {
            bNumericRadix = true;
        }

        if (bNumericRadix)
        {
            int iHighestRevision = -1;
            string zHighestKey = null;
            foreach (string zKey in pRevisionKeys)
            {
                int zNum;
                if (int.TryParse(zKey, out zNum) && zNum > iHighestRevision)
                {
                    iHighestRevision = zNum;
                    zHighestKey = zKey;
                }
            }
            pLatestRevisionKey = zHighestKey ?? iHighestRevision.ToString();
        }
        else
        {
            pRevisionKeys.Sort();
            pLatestRevisionKey = pRevisionKeys[pRevisionKeys.Count - 1];
        }
        return true;
    }

    /// <summary>
    /// Counts the selected pages on each side, on the main thread. It returns the smaller side (12
    /// and 8 give 8), or with pCombinedTotal the sum (20).
    /// </summary>
    private int GetMaximumMatchPages(bool pCombinedTotal = false)
    {
        IMainThreadInvoker invoker = Redline.Core.GetInvoker();
        if (invoker.InvokeRequired )
        {
            return (int)invoker.Invoke(new HandlerBoolRetInt(this.GetMaximumMatchPages),
                new object[] { pCombinedTotal });
        }

        int zCurr = 0; 
        foreach (IPageRangeDocItem prdi in m_oCurrentRevisionFiles)
        {
            zCurr += prdi.Pages.Count;
        }
        int zNew = 0; 
        foreach (IPageRangeDocItem prdi in m_oNewRevisionFiles)
        {
            zNew += prdi.Pages.Count;
        }
        if (pCombinedTotal)
        {
            return zCurr + zNew;
        }
        else
        {
            return Math.Min(zCurr, zNew);
        }
    }

    /// <summary>
    /// Drops a pair and both of its pages from the matched lists. The pages are not moved to the
    /// unmatched lists.
    /// </summary>
    public void RemovePages(BatchPageMatchItem pMatchItem)
    {
        if (pMatchItem != null)
        {
            if (pMatchItem.CurrentRevPageItem != null)
            {
                if (m_oCurrentRevisionPages.Contains(pMatchItem.CurrentRevPageItem))
                {
                    m_oCurrentRevisionPages.Remove(pMatchItem.CurrentRevPageItem);
                }
            }
            if (pMatchItem.NewRevPageItem != null)
            {
                if (m_oNewRevisionPages.Contains(pMatchItem.NewRevPageItem))
                {
                    m_oNewRevisionPages.Remove(pMatchItem.NewRevPageItem);
                }
            }
            if (m_oPageMatchList.Contains(pMatchItem))
            {
                m_oPageMatchList.Remove(pMatchItem);
            }
        }
    }

    /// <summary>
    /// Removes one matched page from the chosen side only; any pair in m_oPageMatchList that refers
    /// to it is kept.
    /// </summary>
    public void RemoveSinglePage(BatchSinglePageItem pItem, bool pNewRev)
    {
        if (pItem != null)
        {
            if (pNewRev)
            {
                if (m_oNewRevisionPages.Contains(pItem))
                {
                    m_oNewRevisionPages.Remove(pItem);
                }
            }
            else
            {
                if (m_oCurrentRevisionPages.Contains(pItem))
                {
                    m_oCurrentRevisionPages.Remove(pItem);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the current-side counts. With no document, there is one entry per document of the
    /// matched pages: three pages of A and one of B give A=3, B=1. With a document, only that
    /// document is stored, with a count of 0.
    /// </summary>
    public void ResetCurrentDocPageCounts(Document pDoc = null)
    {
        m_oCurrentDocPageCounts.Clear();
        if (pDoc == null)
        {
            foreach (BatchSinglePageItem item in m_oCurrentRevisionPages)
            {
                if (m_oCurrentDocPageCounts.ContainsKey(item.Doc))
                {
                    m_oCurrentDocPageCounts[item.Doc]++;
                }
                else
                {
                    m_oCurrentDocPageCounts.Add(item.Doc, 1);
                }
            }
        }
        else
        {
            m_oCurrentDocPageCounts.Add(pDoc, 0);
        }
    }

    /// <summary>
    /// New-side counterpart of ResetCurrentDocPageCounts, built from the matched new-revision
    /// pages.
    /// </summary>
    public void ResetNewDocPageCounts(Document pDoc = null)
    {
        m_oNewDocPageCounts.Clear();
        if (pDoc == null)
        {
            foreach (BatchSinglePageItem item in m_oNewRevisionPages)
            {
                if (m_oNewDocPageCounts.ContainsKey(item.Doc))
                {
                    m_oNewDocPageCounts[item.Doc]++;
                }
                else
                {
                    m_oNewDocPageCounts.Add(item.Doc, 1);
                }
            }
        }
        else
        {
            m_oNewDocPageCounts.Add(pDoc, 0);
        }
    }

    /// <summary>
    /// Among the keys of the chosen count maps, counts the DMS documents that accept check-in
    /// comments and are not open in the main collection. When there are any, it asks once for a
    /// check-in token, and a cancelled prompt returns false. The count maps must be filled before
    /// this runs.
    /// </summary>
    private bool SetDMSCheckInToken(bool pCurrentRevs, bool pNewRevs)
    {
        int iCount = 0;
        if (pCurrentRevs)
        {
            iCount += DmsCountingHelper(m_oCurrentDocPageCounts.Keys);
        }
        if (pNewRevs)
        {
            iCount += DmsCountingHelper(m_oNewDocPageCounts.Keys);
        }
        if (iCount > 0)
        {
            // A single prompt covers all counted documents; their number is passed to it.
            DMSCheckInToken zToken = _dmsManager.PromptForCheckInToken(iCount);
            if (zToken == null)
            {
                //Cancel save operation
                return false;
            }
            else
            {
                this.CheckInToken = zToken;
            }
        }
        return true;
    }
    
    private int DmsCountingHelper(Dictionary<Document, int>.KeyCollection pDocs)
    {
        int zReturn = 0;
        foreach (Document doc in pDocs)
        {
            if (doc.DMSDocument != null && doc.DMSDocument.AllowsCheckinComments &&
                !Redline.Core.Documents.Contains(doc))
            {
                zReturn++;
            }
        }
        return zReturn;
    }

    /// <summary>
    /// Gets the check-in token and, outside batch mode, makes every counted document editable. The
    /// first document that cannot be checked out stops it with false.
    /// </summary>
    public bool PrepareDMSDocs(bool pCurrentRevs, bool pNewRevs, bool pBatchMode)
    {
        if (!this.SetDMSCheckInToken(pCurrentRevs, pNewRevs))
        {
            return false;
        }

        if (pBatchMode)
            return true;

        if (pCurrentRevs)
            foreach (Document d in m_oCurrentDocPageCounts.Keys)
                if (!PrepareDMSHelper(d))
                    return false;

        if (pNewRevs)
            foreach (Document d in m_oNewDocPageCounts.Keys)
                if (!PrepareDMSHelper(d))
                    return false;

        return true;
    }

    /// <summary>
    /// A DMS document that is not editable is checked out, with an error message on failure. One
    /// that is already editable is recorded in m_oAlreadyCheckedOutFiles, so SaveDocument leaves
    /// its check-in alone. Non-DMS documents pass.
    /// </summary>
    private bool PrepareDMSHelper(Document pDoc)
    {
        if (pDoc.DMSDocument != null)
        {
            if (!pDoc.DMSDocument.CanEdit(true))
            {
                if (!pDoc.DMSDocument.AutomatedCheckout())
                {
                    _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrCannotCheckOutFileForEdits, Path.GetFileName(pDoc.FileName)));
                    return false;
                }
            }
            else
            {
                if (!m_oAlreadyCheckedOutFiles.Contains(pDoc))
                {
                    m_oAlreadyCheckedOutFiles.Add(pDoc);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Creates the overlay layer items for each pair: base for the current page and normal for the
    /// new page. Both sides share the first layer name, so a repeated name gets _1; two pages from
    /// files named A101.pdf give A101.pdf and A101.pdf_1.
    /// </summary>
    public void InitializeDocLayerItems(int currentColorInt, int newColorInt)
    {
        foreach (BatchPageMatchItem matchItem in m_oPageMatchList)
        {
            string firstLayerName = "";
            InitDocLayerItemHelper(matchItem.CurrentRevPageItem, currentColorInt,
                DocumentLayerItem.DLIType.OverlayBase, ref firstLayerName);
            InitDocLayerItemHelper(matchItem.NewRevPageItem, newColorInt,
                DocumentLayerItem.DLIType.OverlayNormal, ref firstLayerName);
        }
    }

    private void InitDocLayerItemHelper(BatchSinglePageItem bspi, int pColorCode,
        DocumentLayerItem.DLIType pDLItype, ref string pFirstLayerName)
    {
        // Pages that already have a layer item are left alone and do not set the shared first
        // name.
        if (bspi.DocLayerItem == null)
        {
            Page zPageObj = bspi.Doc.DocCatalog.Pages[bspi.PageIndex];
            List<int> zPages = new List<int>() { bspi.PageIndex };
            string zLayerName = "";
            switch (m_eMatchType)
            {
                case BatchMatchTypeEnu.FileName:
                case BatchMatchTypeEnu.ManualCorrelation:
                    zLayerName = bspi.ShortFileName;
                    break;
                case BatchMatchTypeEnu.PageLabel:
                case BatchMatchTypeEnu.PageRegion:
                    zLayerName = bspi.DisplayLabel;
                    break;
            }
            if (string.IsNullOrEmpty(pFirstLayerName))
            {
                pFirstLayerName = zLayerName;
            }
            else if (pFirstLayerName == zLayerName)
            {
                zLayerName += "_1";
            }

            bspi.DocLayerItem = new DocumentLayerItem(
                zPageObj, bspi.Doc, zPages, bspi.PageIndex,
                zLayerName, BBColor.FromArgb(pColorCode), false, pDLItype);
        }
    }

    #endregion

    #region Set up Batch Match

    /// <summary>
    /// Sets entry point for slip sheets. It builds the pairs straight from the page-set items and
    /// shows the slip-sheet dialog. After OK it shows the summary only when some pair failed with a
    /// message. False means bad input or a dialog not closed with OK.
    /// </summary>
    public static bool SetsSlipSheet(Control pParent,
        List<PageSetItem> pCurrentRevPageSetItems,
        List<PageSetItem> pNewRevPageSetItems,
        bool pCopyMarkups, bool pUnflattenBeforeCopy, bool pFlattenAfterCopy,
        bool pStampPrevious,
        BatchMatchTypeEnu pMatchType, IShowMessage messageManager, IWinDMSManager dmsManager)
    {
        //The DockTabPageSet will be used in this case
        BatchMatchManager zMgr = new BatchMatchManager(BatchOperationEnu.SlipSheet, messageManager, dmsManager, null, true);

        try
        {
            if (zMgr.ValidateAndTranslateAPIinput(pCurrentRevPageSetItems, pNewRevPageSetItems, pMatchType))
            {
                var dialog = new SetsSlipSheetViewModel(zMgr, pMatchType,
                    pCopyMarkups, pUnflattenBeforeCopy, pFlattenAfterCopy, pStampPrevious, true);
                if (dialog.DialogService.ShowModal(dialog, null) == BBDialogResult.OK)
                {
                    bool bErrorExists = false;
                    foreach (BatchPageMatchItem matchItem in zMgr.PageMatchList)
                    {
                        if (!matchItem.ProcessSucceeded && !string.IsNullOrEmpty(matchItem.ProcessFailErrorString))
                        {
                            bErrorExists = true;
                            break;
                        }
                    }
                    if (bErrorExists)
                    {
                        var vm = new BatchMatchSummaryViewModel(BatchOperationEnu.SlipSheet, zMgr, dmsManager);
                        vm.DialogService.ShowModal(vm, null);
                    }
                    return true;
                }
            }
        }
        finally
        {
            // Cleanup runs even when a dialog throws, so the temporary documents are closed in
            // every case.
            zMgr.Cleanup();
        }

        return false;
    }

    /// <summary>
    /// Sets entry point for overlays: the step-two dialog does the work with this manager, and
    /// after OK the summary appears only for more than one pair.
    /// </summary>
    public static bool SetsOverlayPages(Control pParent,
        List<PageSetItem> pCurrentRevPageSetItems,
        List<PageSetItem> pNewRevPageSetItems,
        BatchMatchTypeEnu pMatchType, IShowMessage messageManager, IWinDMSManager dmsManager)
    {
        //This stub exists so that the BatchMatchManager in BatchOverlayStepTwoSettings
        //can cleanup the TempDocuments member void of AutomarkOpenedDocument,
        //but need the OutputFolder and OutputDMSFolder values we're initializing here
        BatchMatchManager zMgr = new BatchMatchManager(
            BatchOperationEnu.Overlay, messageManager, dmsManager);

        try
        {
            if (zMgr.ValidateAndTranslateAPIinput(pCurrentRevPageSetItems,
                pNewRevPageSetItems, pMatchType))
            {
                var dialog = new BatchOverlayStepTwoViewModel(zMgr, pMatchType, true, dmsManager, null);
                if (dialog.DialogService.ShowModal(dialog, null) == BBDialogResult.OK)
                {
                    if (zMgr.PageMatchList.Count > 1)
                    {
                        var vm = new BatchMatchSummaryViewModel(BatchOperationEnu.Overlay, zMgr, dmsManager);
                        vm.DialogService.ShowModal(vm, null);
                    }
                    return true;
                }
            }
        }
        finally
        {
            zMgr.Cleanup();
        }
        return false;
    }

    /// <summary>
    /// Sets entry point for comparisons, built like the overlay one; the summary after OK is
    /// likewise shown only for more than one pair.
    /// </summary>
    public static bool SetsCompareDocuments(Control pParent,
        List<PageSetItem> pCurrentRevPageSetItems,
        List<PageSetItem> pNewRevPageSetItems,
        BatchMatchTypeEnu pMatchType, IShowMessage messageManager, IWinDMSManager dmsManager)

    {
        //This stub exists so that the BatchMatchManager in BatchCompareStepTwoSettings
        //can cleanup the TempDocuments member void of AutomarkOpenedDocument,
        //but need the OutputFolder and OutputDMSFolder values we're initializing here
        BatchMatchManager zMgr = new BatchMatchManager(
            BatchOperationEnu.Compare, messageManager, dmsManager);       

        try
        {
            if (zMgr.ValidateAndTranslateAPIinput(pCurrentRevPageSetItems, pNewRevPageSetItems, pMatchType))
            {
                var dialog = new BatchCompareStepTwoViewModel(zMgr, pMatchType, true, messageManager, dmsManager);
                if (dialog.DialogService.ShowModal(dialog, null) == BBDialogResult.OK)
                {
                    if (zMgr.PageMatchList.Count > 1)
                    {
                        var vm = new BatchMatchSummaryViewModel(BatchOperationEnu.Compare, zMgr, dmsManager);
                        vm.DialogService.ShowModal(vm, null);
                    }
                    return true;
                }
            }
        }
        finally
        {
            zMgr.Cleanup();
        }
        return false;
    }

    /// <summary>
    /// Pairs page-set items by list position instead of running a matcher; both lists must be
    /// non-empty and of equal length. A pair where either document cannot be loaded is skipped, and
    /// the result is true when at least one pair was built. The file lists stay null on this path,
    /// so DoMatch and GetMaximumMatchPages, which enumerate them, cannot be used afterwards.
    /// </summary>
    private bool ValidateAndTranslateAPIinput(
        List<PageSetItem> pCurrentRevPageSetItems, List<PageSetItem> pNewRevPageSetItems,
        BatchMatchTypeEnu pMatchType)
    {
        //List cannot be null
        if ((pCurrentRevPageSetItems == null || pNewRevPageSetItems == null))
        {
            return false;
        }
        //List cannot be empty and item counts should match
        if (pCurrentRevPageSetItems.Count == 0 ||
            pCurrentRevPageSetItems.Count != pNewRevPageSetItems.Count)
        {
            return false;
        }

        InitBatchMatchManager(null, null, pMatchType);
        for (int i = 0; i < pCurrentRevPageSetItems.Count; i++)
        {
            PageSetItem pageSetCurrRev = pCurrentRevPageSetItems[i];
            PageSetItem pageSetNewRev = pNewRevPageSetItems[i];
            // Each item loads its own document, and each page item takes the stored page index of
            // its own page-set item.
            Document pdfCurrRev = pageSetCurrRev.GetDocument(false, false, int.MaxValue);
            if (pdfCurrRev != null)
            {
                Document pdfNewRev = pageSetNewRev.GetDocument(false, false, int.MaxValue);
                if (pdfNewRev != null)
                {
                    BatchSinglePageItem zCurrentRevisionPageItem =
                        new BatchSinglePageItem(pdfCurrRev, pageSetCurrRev.PageIndex,
                        pMatchType, "");
                    BatchSinglePageItem zNewRevisionPageItem =
                        new BatchSinglePageItem(pdfNewRev, pageSetNewRev.PageIndex,
                        pMatchType, "");

                    m_oCurrentRevisionPages.Add(zCurrentRevisionPageItem);
                    m_oNewRevisionPages.Add(zNewRevisionPageItem);

                    var zPageMatchItem = new BatchPageMatchItem(zCurrentRevisionPageItem, zNewRevisionPageItem, pMatchType);
                    m_oPageMatchList.Add(zPageMatchItem);
                }
            }
        }

        return m_oPageMatchList.Count > 0;
    }

    /// <summary>
    /// True when either side of any pair comes from a Studio project document; missing pages or
    /// documents count as not Studio.
    /// </summary>
    private static bool AnyPageMatchItemsFromStudioDocs(IEnumerable<BatchPageMatchItem> pMatchItems)
    {
        return pMatchItems.Any(x =>
            x.CurrentRevPageItem?.Doc?.DMSDocument is DMSStudioProjectDocument
            || x.NewRevPageItem?.Doc?.DMSDocument is DMSStudioProjectDocument);
    }

    /// <summary>
    /// Runs the checkout on a progress dialog and turns a user cancel into
    /// OperationCanceledException, which callers must catch to abandon the batch.
    /// </summary>
    internal void CheckoutMatchedDocuments()
    {
        DialogProgressViewModel zDialogProgress = new DialogProgressViewModel(
            CoreLoc.Translated.StrMatchingPages, true, 0.0, 100.0);
        zDialogProgress.OnProgressProcess += this.RunCheckoutMatchedDocuments;
        zDialogProgress.OnProgressCancel += this.ProgressCancel;
        m_bUserCancel = false;
        zDialogProgress.RunProgressTask(true);
        this.CleanUpCheckoutProgress(zDialogProgress);
        if (m_bUserCancel)
        {
            throw new OperationCanceledException();
        }
    }

    /// <summary>
    /// Checks out each distinct document once, tracked by document ID, on the sides the IsCheckout*
    /// properties allow. When Studio is offline and Studio documents are involved, the user must
    /// accept editing offline, or the run is cancelled by exception. A document that cannot be
    /// checked out ends the loop, after the helper has shown the error.
    /// </summary>
    private void RunCheckoutMatchedDocuments(DialogProgressViewModel progressVM)
    {
        // Only process the matched up pairs if they exist
        if (m_oPageMatchList != null)
        {
            progressVM.Message = string.Format(CoreLoc.Translated.StrCheckingOutXFiles, m_oPageMatchList.Count);
            List<string> processedFiles = new List<string>();

            var studio = StudioManager.Instance.StudioViewModel;
            if (!studio.Online)
            {
                if (AnyPageMatchItemsFromStudioDocs(m_oPageMatchList))
                {
                    if (!studio.Descriptor.DialogService.PresentEditOfflineDialog())
                        throw new OperationCanceledException();
                }
            }

            int count = 0;
            foreach (BatchPageMatchItem pageMatchItem in m_oPageMatchList)
            {
                // A document shared by many pairs is prepared only for its first pair because its
                // ID is recorded.
                if (this.IsCheckoutCurrentFiles &&
                    pageMatchItem.CurrentRevPageItem != null &&
                    pageMatchItem.CurrentRevPageItem.Doc != null&& 
                    !processedFiles.Contains(pageMatchItem.CurrentRevPageItem.Doc.ID))
                {
                    if (!PrepareDMSHelper(pageMatchItem.CurrentRevPageItem.Doc))
                        return;
                    processedFiles.Add(pageMatchItem.CurrentRevPageItem.Doc.ID);
                }

                if (this.IsCheckoutRevisedFiles && 
                    pageMatchItem.NewRevPageItem != null && 
                    pageMatchItem.NewRevPageItem.Doc != null && 
                    !processedFiles.Contains(pageMatchItem.NewRevPageItem.Doc.ID))
                {
                    if (!PrepareDMSHelper(pageMatchItem.NewRevPageItem.Doc))
                        return;
                    processedFiles.Add(pageMatchItem.NewRevPageItem.Doc.ID);
                }

                // Progress is the fraction of pairs handled; the 3rd of 12 pairs gives 0.25.
                progressVM.Progress = ++count / (double)m_oPageMatchList.Count;
            }
        }
    }

    private void CleanUpCheckoutProgress(DialogProgressViewModel dialogProgress)
    {
        dialogProgress.OnProgressProcess -= this.RunCheckoutMatchedDocuments;
        dialogProgress.OnProgressCancel -= this.ProgressCancel;
    }

    /// <summary>
    /// When revised files were not meant to be checked out, releases any editable new-revision DMS
    /// document unmodified, once per document ID. It also closes those documents that belong to a
    /// collection other than the main one.
    /// </summary>
    internal void UndoCheckoutRevisionDocuments()
    {
        if (!IsCheckoutRevisedFiles)
        {
            List<string> processedFiles = new List<string>();
            if (m_oPageMatchList != null)
            {
                foreach (BatchPageMatchItem pageMatchItem in m_oPageMatchList)
                {
                    if (pageMatchItem.NewRevPageItem?.Doc?.DMSDocument != null &&
                        pageMatchItem.NewRevPageItem.Doc.DMSDocument.CanEdit(false) &&
                        !processedFiles.Contains(pageMatchItem.NewRevPageItem.Doc.ID))
                    {
                        Document pdf = pageMatchItem.NewRevPageItem.Doc;
                        if (pdf.DMSDocument != null)
                        {
                            pdf.DMSDocument?.AutomatedReleaseCheckoutNotModified();
                            processedFiles.Add(pageMatchItem.NewRevPageItem.Doc.ID);

                            //If this is actually a batch operation and this specific document
                            //wasn't open when our selection took place, then this was actually
                            //a temp open during that process and needs to be closed at this level
                            if(pdf.Documents != Redline.Core.Documents)
                            {
                                // An ADMS document is closed on the DMS side before the local
                                // document is closed.
                                if (pdf.DMSDocument is ADMSDocument appDoc)
                                {
                                    appDoc.CloseDMSDocument();
                                }

                                pdf.Documents.Close(pdf);
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion
}
