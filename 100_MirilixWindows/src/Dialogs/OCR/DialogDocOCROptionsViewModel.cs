/*
 * Drives an OCR options dialog: it loads the saved OCR settings into bindable properties, lets the
 * user pick documents, pages and languages, and on OK writes the settings back and runs OCR page
 * by page. The constructor must fill Languages before LoadProfileConfiguration, which matches
 * saved language keys against that list, and must fill OptimizeForItems before
 * SelectedDocumentType is set, because that setter looks up the Accuracy item. On OK the settings
 * are saved into the shared _frConfig first, and OCRDocuments then hands that same instance to
 * OCRUtilities for each document. DocumentTypeItem and OptimizeForItem together build the saved
 * profile string, for example Text plus Speed gives "DocumentConversion_Speed".
 */
namespace Mirilix.Windows.Dialogs.OCR
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Core.Utilities.GUI;
    using ZenneTra;
    using DradeZa;
    using DradeZa.PDFGraphics.Cleanse;
    using DradeZa.PDFTypes;
    using Mirilix.Revu.ViewModel.Core;
    using Mirilix.Revu.ViewModel.Core.Interfaces;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Windows.Dialogs.PagesManagement;
    using Mirilix.Windows.DMS;
    using Mirilix.Windows.View.Input;
    using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;
    using LanguageItem = ZenneTra.LanguageItem;
    using Redline = Mirilix.Framework.Redline;

    public class DialogDocOCROptionsViewModel : WindowViewModel
    {
        #region Constants

        /// <summary>
        /// Message key passed to PromptForSaveMultipleFiles before any document is processed.
        /// </summary>
        private const string KEY_OCR_MULTI_MOD_MSG = "OCRMuiltiModMsg";

        /// <summary>
        /// Default max object size.
        /// </summary>
        private const int DEFAULT_MAX_OBJECT_SIZE = 50;

        #endregion

        #region Fields

        /// <summary>
        /// Created and filled in LoadProfileConfiguration. SaveProfileConfiguration writes into the
        /// same instance, and OCRDocuments and ApplyOCR read it afterwards, so the save must run
        /// before OCR starts.
        /// </summary>
        private FinereaderOCRConfig _frConfig;
        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        private bool _correctSkew;
        private bool _detectOrientation;
        private bool _detectTextInImages;
        private bool _detectVerticalText;
        private bool _useMaxVectorSize;
        private bool _usePageChunkSize;
        private int _pageChunkSize;
        private bool _skipVectorPages;
        private int _maxVectorSize;

        private List<DocumentTypeItem> _documentTypeItems;
        private List<OptimizeForItem> _optimizeForItems;
        private OptimizeForItem _selectedOptimizeFor;
        /// <summary>
        /// False while the CAD document type is selected. In that case no optimize suffix is
        /// appended to the saved profile.
        /// </summary>
        private bool _optimizeForEnabled;
        private DocumentTypeItem _selectedDocumentType;
        #endregion

        #region Constructors

        /// <summary>
        /// The configuration made here is only used to list the installed languages; the dialog's
        /// own settings come from the separate _frConfig loaded next. LoadProfileOptions runs last
        /// and starts on the CAD type, which forces Accuracy and disables the optimize choice.
        /// </summary>
        public DialogDocOCROptionsViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, 
            IShowMessage messageManager, InputManager inputManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager)
        {
            FinereaderOCRConfig frConfig = new FinereaderOCRConfig();
            this.Languages = frConfig.GetAvailableLanguagesFromRegistry();
            this._messageManager = messageManager;
            this._inputManager = inputManager;
            this.LoadProfileConfiguration();
            this.LoadProfileOptions();

            // Combines the default range groups with the even/odd/orientation groups for the
            // page-range picker.
            PageRangeFlags pageRangeFlags = RangeGroups.Default | RangeGroups.EvenOddOrientation;
            this.FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, pageRangeFlags, 
                BatchOperationEnu.OCR, dmsManager, this.Title);

            // The OK button's enabled state depends on the item count, so it is re-queried when
            // the document list changes.
            this.FilesViewModel.DocItems.CollectionChanged += this.DocItems_CollectionChanged;
            this.CleanupClosingCommand =
                new RelayCommand<object>(
                    e =>
                    {
                        // Closes the file selector without saving, the same call OnCancelExecute
                        // makes, then closes the dialog as cancelled.
                        this.FilesViewModel.Close(false, null);
                        this.RequestClose(BBDialogResult.Cancel);
                    });
        }

        #endregion

        #region Properties

        public FileSelectorViewModel FilesViewModel { get; }
        
        public List<LanguageItem> Languages { get; }

        /// <summary>
        /// LoadProfileConfiguration replaces this with a fresh collection. The setter raises no
        /// change notification, so a binding sees the new collection only if it reads the property
        /// after construction.
        /// </summary>
        public ObservableCollection<LanguageItem> SelectedLanguages { get; set; }

        public IBBCommand CleanupClosingCommand { get; }

        public override string Title => CoreLoc.Translated.StrOCR;

        /// <summary>
        /// Each option setter raises PropertyChanged only when the value really changes, so loading
        /// a value equal to the current field raises nothing.
        /// </summary>
        public bool CorrectSkew
        {
            get => this._correctSkew;
            set
            {
                if (this._correctSkew != value)
                {
                    this._correctSkew = value;
                    this.RaisePropertyChanged(nameof(this.CorrectSkew));
                }
            }
        }

        public bool DetectOrientation
        {
            get => this._detectOrientation;
            set
            {
                if (this._detectOrientation != value)
                {
                    this._detectOrientation = value;
                    this.RaisePropertyChanged(nameof(this.DetectOrientation));
                }
            }
        }

        public bool DetectTextInImages
        {
            get => this._detectTextInImages;
            set
            {
                if (this._detectTextInImages != value)
                {
                    this._detectTextInImages = value;
                    this.RaisePropertyChanged(nameof(this.DetectTextInImages));
                }
            }
        }

        public bool DetectVerticalText
        {
            get => this._detectVerticalText;
            set
            {
                if (this._detectVerticalText != value)
                {
                    this._detectVerticalText = value;
                    this.RaisePropertyChanged(nameof(this.DetectVerticalText));
                }
            }
        }

        public bool UseMaxVectorSize
        {
            get => this._useMaxVectorSize;
            set
            {
                if (this._useMaxVectorSize != value)
                {
                    this._useMaxVectorSize = value;
                    this.RaisePropertyChanged(nameof(this.UseMaxVectorSize));
                }
            }
        }

        public bool UsePageChunkSize
        {
            get => this._usePageChunkSize;
            set
            {
                if (this._usePageChunkSize != value)
                {
                    this._usePageChunkSize = value;
                    this.RaisePropertyChanged(nameof(this.UsePageChunkSize));
                }
            }
        }

        public int PageChunkSize
        {
            get => this._pageChunkSize;
            set
            {
                if (this._pageChunkSize != value)
                {
                    this._pageChunkSize = value;
                    this.RaisePropertyChanged(nameof(this.PageChunkSize));
                }
            }
        }

        public bool SkipVectorPages
        {
            get => this._skipVectorPages;
            set
            {
                if (this._skipVectorPages != value)
                {
                    this._skipVectorPages = value;
                    this.RaisePropertyChanged(nameof(this.SkipVectorPages));
                }
            }
        }

        public int MaxVectorSize
        {
            get => this._maxVectorSize;
            set
            {
                if (this._maxVectorSize != value)
                {
                    this._maxVectorSize = value;
                    this.RaisePropertyChanged(nameof(this.MaxVectorSize));
                }
            }
        }

        /// <summary>
        /// The list setters compare by reference, so changing items inside the same list raises no
        /// notification.
        /// </summary>
        public List<DocumentTypeItem> DocumentTypeItems
        {
            get => this._documentTypeItems;
            set
            {
                if (!ReferenceEquals(this._documentTypeItems, value))
                {
                    this._documentTypeItems = value;
                    this.RaisePropertyChanged(nameof(this.DocumentTypeItems));
                }
            }
        }

        public List<OptimizeForItem> OptimizeForItems
        {
            get => this._optimizeForItems;
            set
            {
                if (!ReferenceEquals(this._optimizeForItems, value))
                {
                    this._optimizeForItems = value;
                    this.RaisePropertyChanged(nameof(this.OptimizeForItems));
                }
            }
        }

        public OptimizeForItem SelectedOptimizeFor
        {
            get => this._selectedOptimizeFor;
            set
            {
                if (!ReferenceEquals(this._selectedOptimizeFor, value))
                {
                    this._selectedOptimizeFor = value;
                    this.RaisePropertyChanged(nameof(this.SelectedOptimizeFor));
                }
            }
        }

        public bool OptimizeForEnabled
        {
            get => this._optimizeForEnabled;
            set
            {
                if (this._optimizeForEnabled != value)
                {
                    this._optimizeForEnabled = value;
                    this.RaisePropertyChanged(nameof(this.OptimizeForEnabled));
                }
            }
        }

        /// <summary>
        /// The value must be non-null, because DocType is read as soon as the reference differs.
        /// Choosing CAD forces Accuracy and disables the choice. Any other type re-enables it but
        /// keeps whatever optimize item is selected.
        /// </summary>
        public DocumentTypeItem SelectedDocumentType
        {
            get => this._selectedDocumentType;
            set
            {
                if (!ReferenceEquals(this._selectedDocumentType, value))
                {
                    if (value.DocType == DocumentTypeItem.DocumentTypeEnum.Cad)
                    {
                        // This finds nothing unless OptimizeForItems is already filled, which is
                        // why LoadProfileOptions sets that list before selecting a document type.
                        // The forced Accuracy is raised before _selectedDocumentType changes.
                        this.SelectedOptimizeFor = this.OptimizeForItems.FirstOrDefault(i => i.OptimizeFor == OptimizeForItem.OptimizeForEnum.Accuracy);
                        this.OptimizeForEnabled = false;
                    }
                    else
                    {
                        this.OptimizeForEnabled = true;
                    }

                    this._selectedDocumentType = value;
                    this.RaisePropertyChanged(nameof(this.SelectedDocumentType));
                }
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Enables OK only while at least one document is in the file selector.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return this.FilesViewModel.DocItems.Count > 0;
        }

        protected override void OnOkExecute(object arg)
        {
            // The settings are persisted even when OCRDocuments returns false, and in that case
            // the dialog stays open.
            this.SaveProfileConfiguration();
            if (this.OCRDocuments())
            {
                base.OnOkExecute(arg);
            }
        }

        protected override void OnCancelExecute(object arg)
        {
            // Releases the file selector without saving before the base cancel handling closes the
            // dialog.
            this.FilesViewModel.Close(false, null);

            base.OnCancelExecute(arg);
        }

        #endregion

        #region EH Logic

        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace do not change the item count, so they cannot change whether OK is
            // allowed.
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Logic
        /// <summary>
        /// Builds the fixed choices. The list order (CAD, tables, text) is the display order and
        /// does not follow the enum order. The saved Profile string is not read back, so the dialog
        /// always opens on CAD with Accuracy.
        /// </summary>
        private void LoadProfileOptions()
        {
            DocumentTypeItem cadItem = new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Cad);
            DocumentTypeItem tablesItem = new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Tables);
            DocumentTypeItem textItem = new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Text);
            OptimizeForItem accuracyItem = new OptimizeForItem(OptimizeForItem.OptimizeForEnum.Accuracy);
            OptimizeForItem speedItem = new OptimizeForItem(OptimizeForItem.OptimizeForEnum.Speed);

            this.DocumentTypeItems = new List<DocumentTypeItem>() { cadItem, tablesItem, textItem };
            this.OptimizeForItems = new List<OptimizeForItem>() { accuracyItem, speedItem };

            // Accuracy is selected first. Selecting CAD afterwards then re-selects Accuracy and
            // sets OptimizeForEnabled to false.
            this.SelectedOptimizeFor = this.OptimizeForItems[0];
            this.SelectedDocumentType = this.DocumentTypeItems[0];
        }

        /// <summary>
        /// Load the saved Profile Configuration.
        /// </summary>
        private void LoadProfileConfiguration()
        {
            // Fields are set through their properties, so these loads raise change notifications.
            this._frConfig = new FinereaderOCRConfig();
            this._frConfig.LoadFromRegistry();

            this.CorrectSkew = this._frConfig.CorrectSkew;
            this.DetectOrientation = this._frConfig.DetectOrientation;
            this.DetectTextInImages = this._frConfig.DetectTextInPictures;
            this.DetectVerticalText = this._frConfig.DetectVerticalText;
            this.SkipVectorPages = !this._frConfig.IgnoreVectorData;
            this.UsePageChunkSize = this._frConfig.UsePageChunkSize;
            this.PageChunkSize = this._frConfig.PageChunkSize;
            this.UseMaxVectorSize = this._frConfig.UseMaxObjectSize;
            this.MaxVectorSize = this._frConfig.MaxObjectSize;
            this.SelectedLanguages = new ObservableCollection<LanguageItem>();

            // Saved keys that are not in Languages are dropped silently, and the selection follows
            // the order of Languages rather than the saved order.
            foreach (LanguageItem item in this.Languages)
            {
                if (this._frConfig.TextLanguages.Any(lang => lang == item.LangKey))
                {
                    this.SelectedLanguages.Add(item);
                }
            }

            if (!this.SelectedLanguages.Any())
            {
                // at least one language must be selected
                this.SelectedLanguages.Add(this.Languages.First(s => s.LangKey == "English"));
            }
        }

        /// <summary>
        /// Save off the current options into the options profile.
        /// </summary>
        private void SaveProfileConfiguration()
        {
            this._frConfig.CorrectSkew = this.CorrectSkew;
            this._frConfig.DetectOrientation = this.DetectOrientation;
            this._frConfig.IgnoreVectorData = !this.SkipVectorPages;
            this._frConfig.DetectTextInPictures = this.DetectTextInImages;
            this._frConfig.DetectVerticalText = this.DetectVerticalText;
            this._frConfig.UsePageChunkSize = this.UsePageChunkSize;
            // When chunking is off, the stored chunk size is reset to 1. For example, with
            // UsePageChunkSize false and PageChunkSize 10, the value 1 is saved and shown on the
            // next load.
            this._frConfig.PageChunkSize = this.UsePageChunkSize ? this.PageChunkSize : 1;
            this._frConfig.UseMaxObjectSize = this.UseMaxVectorSize;
            // In the same way, with UseMaxVectorSize false, a MaxVectorSize of 80 is saved as 50.
            this._frConfig.MaxObjectSize = this.UseMaxVectorSize ? this.MaxVectorSize : DEFAULT_MAX_OBJECT_SIZE;

            var languages = new List<string>();
            foreach (var language in this.SelectedLanguages)
            {
                languages.Add(language.LangKey);
            }

            this._frConfig.TextLanguages = languages;

            // The profile is the document-type base plus an optional suffix. For example, Tables
            // with Speed gives "TextExtraction_Speed", while CAD always stays
            // "EngineeringDrawingsProcessing" because its suffix is disabled.
            this._frConfig.Profile = this.SelectedDocumentType.Profile;

            if (this.OptimizeForEnabled)
            {
                this._frConfig.Profile += this.SelectedOptimizeFor.Value();
            }

            this._frConfig.FromScanner = false;

            this._frConfig.Save2Registry();
        }

        /// <summary>
        /// Returns false only on the early checks, which keeps the dialog open. Once processing
        /// starts it returns true, even if the user cancelled part way.
        /// </summary>
        private bool OCRDocuments()
        {
            // Clears the active annotation on the active document context before any pages change.
            if (Redline.Core.ActiveDocumentContext != null)
            {
                Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
            }

            // there should be at lease one lang selected
            if (this.SelectedLanguages.Count < 1)
            {
                this.DialogService.ShowAlert(this.Title, CoreLoc.Translated.ErrStrCannotRemoveAllLanguages,
                    AlertButtons.Ok, AlertIcons.Information);
                return false;
            }

            if (!this.FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return false;
            }

            if (!this.FilesViewModel.PromptForSaveMultipleFiles(KEY_OCR_MULTI_MOD_MSG))
            {
                return false;
            }

            // The check-in token is held until the end and passed to FilesViewModel.Close together
            // with the save flag.
            DMSCheckInToken dmsCheckInToken = this.FilesViewModel.PromptForCheckInMessage();

            bool processCanceled = false;

            // The 1-based index counts only documents that reach OCR. Skipped documents do not
            // advance it, but documentCount includes them. For example, with 3 items where the
            // first has no OCR-able pages, the second is reported as 1 of 3.
            int currentDocument = 1;
            int documentCount = this.FilesViewModel.DocItems.Count;
            List<OCRReportItem> reportItems = new List<OCRReportItem>();

            foreach (IPageRangeDocItem docItem in this.FilesViewModel.DocItems)
            {
                // if there are no pages, skip this document
                if (docItem.Pages.Count == 0)
                {
                    continue;
                }

                // These three lists stay parallel: each queued page adds exactly one page index,
                // one DPI and one image type. This holds in all three queuing branches below.
                List<int> pagesToOCR = new List<int>();
                List<int> dpisToOCR = new List<int>();
                List<ImageTypeEnum> imageTypes = new List<ImageTypeEnum>();
                List<OCRReportItem> vectorPages = new List<OCRReportItem>();
                List<OCRReportItem> visionPages = new List<OCRReportItem>();

                Document pDoc = docItem.Document;
                var pageIndexes = docItem.Pages;
                foreach (int pageIndex in pageIndexes)
                {
                    // Each page is classified by the check. If CanOCR is true, the page is queued
                    // and also noted as a per-page success. Otherwise it is queued only when
                    // IgnoreVectorData is set, and if not it is reported as a vector-data page.
                    OCRCheckOptions dataFilterOptions =
                        docItem.Document.DocCatalog.Pages[pageIndex].ProcessOCRCheck(-1);
                    if (!dataFilterOptions.CanOCR)
                    {
                        if (this._frConfig.IgnoreVectorData)
                        {
                            // A MaxImageSize of -1 means no image size was reported, so the page
                            // is queued with no image type and a fixed 300 DPI. Otherwise the
                            // check's own image type and DPI are used.
                            if (dataFilterOptions.MaxImageSize != -1)
                            {
                                imageTypes.Add(dataFilterOptions.ImageType);
                                dpisToOCR.Add(dataFilterOptions.MaxDPI);
                            }
                            else
                            {
                                imageTypes.Add(ImageTypeEnum.None);
                                int clampedDPI = 300;
                                dpisToOCR.Add(clampedDPI);
                            }

                            pagesToOCR.Add(pageIndex);
                        }
                        else
                        {
                            var reportItem = new OCRReportItem();
                            reportItem.DocumentName = System.IO.Path.GetFileName(docItem.Document.FileName);
                            reportItem.PageIndex = pageIndex;
                            reportItem.ErrorMessage = CoreLoc.Translated.ErrStrVectorData;
                            vectorPages.Add(reportItem);
                        }
                    }
                    else
                    {
                        var reportItem = new OCRReportItem();
                        reportItem.DocumentName =
                            System.IO.Path.GetFileName(docItem.Document.FileName);
                        reportItem.PageIndex = pageIndex;
                        reportItem.ErrorMessage = CoreLoc.Translated.StrPageSuccess;
                        reportItem.Error = -1;
                        visionPages.Add(reportItem);

                        imageTypes.Add(dataFilterOptions.ImageType);
                        dpisToOCR.Add(dataFilterOptions.MaxDPI);
                        pagesToOCR.Add(pageIndex);
                    }
                }

                // When nothing is queued, only the vector-page reports are kept. No transaction is
                // opened and the document index does not advance.
                if (pagesToOCR.Count == 0)
                {
                    if (vectorPages.Count > 0)
                    {
                        reportItems.AddRange(vectorPages);
                    }

                    continue;
                }

                // The transaction wraps the OCR. The finally block ends it even when ApplyOCR
                // throws or the loop breaks on cancel.
                pDoc.TransactionStart(CoreLoc.Translated.StrOCR, DocTransRebuildEnum.TransWindowRender);
                try
                {
                    List<OCRReportItem> reportItems2;
                    this.ApplyOCR(documentCount, currentDocument, pDoc, pagesToOCR, dpisToOCR, imageTypes, out processCanceled, out reportItems2);

                    // if the current document is active then refresh.
                    if (ReferenceEquals(pDoc, Redline.Core.ActiveDocument))
                    {
                        Redline.Core.RefreshDocument();
                    }

                    if (processCanceled)
                    {
                        // Cancelling stops all remaining documents. This document's reports are
                        // not added, but the transaction is still ended by the finally block.
                        break;
                    }

                    var reports = new List<OCRReportItem>();
                    reports.AddRange(vectorPages);
                    reports.AddRange(reportItems2);

                    // Per-page successes are listed only when OCR returned no items and the
                    // document mixed vector and OCR-able pages. For example, with 5 pages, 2
                    // vector and 3 OCR-able, the report gets 2 vector errors and 3 page successes.
                    if (reportItems2.Count == 0 && vectorPages.Count != pageIndexes.Count && vectorPages.Count != 0)
                    {
                        reports.AddRange(visionPages);
                    }

                    // When OCR returned nothing and no page was vector, a single document-level
                    // success replaces per-page entries. Its PageIndex is left unset.
                    if (reportItems2.Count == 0 && vectorPages.Count == 0)
                    {
                        var reportItem = new OCRReportItem();
                        reportItem.DocumentName =
                            System.IO.Path.GetFileName(docItem.Document.FileName);
                        reportItem.ErrorMessage = CoreLoc.Translated.StrDocumentSuccess;
                        reportItem.Error = -1;
                        reports.Add(reportItem);
                    }

                    reportItems.AddRange(reports);
                }
                finally
                {
                    pDoc.TransactionEnd();
                }
                
                currentDocument++;
            }

            // The display is refreshed once, after all documents. The report is then shown with
            // the cancel flag, and the selector is closed with saving enabled.
            Redline.Core.RefreshDisplay();

            OCRUtilities utilities = new OCRUtilities(this._messageManager);
            utilities.DisplayReport(processCanceled, reportItems);

            FilesViewModel.Close(true, dmsCheckInToken);
            return true;
        }

        /// <summary>
        /// Wraps a single OCRUtilities run for one document. Both out values come straight from
        /// OCRPageRange.
        /// </summary>
        private void ApplyOCR(int documentCount, int documentIndex, Document pDoc, List<int> pages,
            List<int> dpis, List<ImageTypeEnum> imageTypes, out bool processCanceled,
            out List<OCRReportItem> reportItems)
        {
            // Runs silently whenever the batch holds more than one document item, even if only one
            // of them is actually processed.
            OCRUtilities utilities = new OCRUtilities(this._messageManager)
            {
                FinereaderOCRConfig = this._frConfig, CurrentDocumentIndex = documentIndex,  DocumentCount = documentCount, IsSilent = documentCount > 1
            };

            // ocr the pages and capture the outputs
            utilities.OCRPageRange(pDoc, pages, dpis, imageTypes, out processCanceled, out reportItems, this._inputManager);
        }
        #endregion
    }
    #region Internal classes
    /// <summary>
    /// A document-type choice. It supplies both the OCR profile base name and the localized label
    /// shown in the list.
    /// </summary>
    public class DocumentTypeItem
    {
        public enum DocumentTypeEnum
        {
            Cad,
            Text,
            Tables
        }

        public DocumentTypeItem(DocumentTypeEnum docType)
        {
            this.DocType = docType;
        }

        public DocumentTypeEnum DocType { get; }

        public string Profile
        {
            get
            {
                // The default branch covers CAD, so CAD maps to the engineering drawings profile
                // name.
                switch (this.DocType)
                {
                    case DocumentTypeEnum.Tables:
                        return "TextExtraction";
                    case DocumentTypeEnum.Text:
                        return "DocumentConversion";
                    default:
                        return "EngineeringDrawingsProcessing";
                }
            }
        }

        public override string ToString()
        {
            // CAD also falls to the default branch here, so it is labelled with the
            // default-profile text.
            switch (this.DocType)
            {
                case DocumentTypeEnum.Tables:
                    return CoreLoc.Translated.StrTablesAndForms;
                case DocumentTypeEnum.Text:
                    return CoreLoc.Translated.StrTextDocuments;
                default:
                    return CoreLoc.Translated.StrDefaultProfile;
            }
        }
    }

    /// <summary>
    /// An optimize choice. Its Value is appended to the document-type profile by
    /// SaveProfileConfiguration only while OptimizeForEnabled is true.
    /// </summary>
    public class OptimizeForItem
    {
        public enum OptimizeForEnum
        {
            Accuracy,
            Speed
        }

        public OptimizeForItem(OptimizeForEnum optimizeFor)
        {
            this.OptimizeFor = optimizeFor;
        }

        public OptimizeForEnum OptimizeFor { get; }

        public override string ToString()
        {
            switch (this.OptimizeFor)
            {
                case OptimizeForEnum.Speed:
                    return CoreLoc.Translated.StrSpeed;
                default:
                    return CoreLoc.Translated.StrAccuracy;
            }
        }

        public string Value()
        {
            // Accuracy is handled by the default branch, so any value other than Speed yields the
            // "_Accuracy" suffix.
            switch (this.OptimizeFor)
            {
                case OptimizeForEnum.Speed:
                    return "_Speed";
                default:
                    return "_Accuracy";
            }
        }
    }
    #endregion
}
