/*
 * Lets the user pick OCR settings and a set of documents with page ranges, then runs OCR on them
 * and shows one report. The view model's constructor reads the available languages and the saved
 * OCR configuration into bindable properties and builds the file selector. It also watches the
 * selector's document list so OK is enabled only while a document is listed. On OK the properties
 * are first written back to the configuration. Each document's pages are then checked, and the
 * usable ones go with their DPI and image type to OCRUtilities inside a document transaction. The
 * per-page and per-document results are gathered into a single report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using ZenneTra;
using DradeZa;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFTypes;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Windows.UI.Revu.DialogService;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.Utilities;

namespace Mirilix.Windows.OCR
{
    using LanguageItem = ZenneTra.LanguageItem;
    using OCRUtilities = Mirilix.Windows.Dialogs.OCR.OCRUtilities;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Plugs OCR into the shared batch edit file checks, changing only the security test.
    /// </summary>
    internal class OCRFileValidator : BaseEditActionFileValidator
    {
        public OCRFileValidator(BatchOperationEnu pOperation)
            : base(pOperation)
        {
        }

        /// <summary>
        /// Returns true exactly when DocSecurityFlags.CanAssembleDocument is false; how true is
        /// treated is up to the base validator.
        /// </summary>
        protected override bool CheckFeatureSecurity(Document pDoc)
        {
            return !pDoc.DocSecurityFlags.CanAssembleDocument;
        }
    }

    /// <summary>
    /// Interaction logic for DialogDocOCROptions.xaml
    /// </summary>
    public partial class DialogDocOCROptions : BBWindow
    {
        public DialogDocOCROptions()
        {
            this.InitializeComponent();
        }
    }

    internal class DialogDocOCROptionsRegistration : Mirilix.Revu.ViewModel.Core.ViewModel
    {
        /// <summary>
        /// Maps DialogDocOCROptionsViewModel to a factory that creates a new DialogDocOCROptions
        /// window on each request; the cast requires DialogService to be a CompositeDialogService,
        /// otherwise it throws InvalidCastException.
        /// </summary>
        public void Register()
        {
            ((CompositeDialogService)DialogService).Wpf.Register<DialogDocOCROptionsViewModel>(() => new DialogDocOCROptions());
        }
    }


    public class DialogDocOCROptionsViewModel : Mirilix.Revu.ViewModel.Core.WindowViewModel
    {
        /// <summary>
        /// Key passed to PromptForSaveMultipleFiles in OCRDocuments.
        /// </summary>
        private const string KEY_OCR_MULTI_MOD_MSG = "OCRMuiltiModMsg";
        /// <summary>
        /// MaxObjectSize stored by SaveProfileConfiguration when the max vector size option is off.
        /// </summary>
        private const int DEFAULT_MAX_OBJECT_SIZE = 50;

        /// <summary>
        /// Loaded in LoadProfileConfiguration, rewritten by SaveProfileConfiguration and handed to
        /// every OCRUtilities run; OCRDocuments reads its IgnoreVectorData, so saving has to happen
        /// before processing.
        /// </summary>
        private FinereaderOCRConfig _frConfig = null;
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
        private bool _optimizeForEnabled;

        private DocumentTypeItem _selectedDocumentType;

        public FileSelectorViewModel FilesViewModel { get; private set; }
        public List<LanguageItem> Languages { get; private set; }
        /// <summary>
        /// Starts with the LanguageItem instances from Languages whose keys are in the saved
        /// configuration; SaveProfileConfiguration turns it back into a list of keys.
        /// </summary>
        public ObservableCollection<LanguageItem> SelectedLanguages { get; set; }

        public DialogDocOCROptionsViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            FinereaderOCRConfig frc = new FinereaderOCRConfig();
            // Languages must be filled before LoadProfileConfiguration, which matches the saved
            // language keys against this list.
            this.Languages = frc.GetAvailableLanguagesFromRegistry();

            LoadProfileConfiguration();
            // Runs after the saved settings are read and selects the Cad type, which forces
            // Accuracy and disables the optimize choice.
            LoadProfileOptions();

            PageRangeFlags lpageRangeFlags = RangeGroups.Default |
                                             RangeGroups.EvenOddOrientation;

            FilesViewModel = new FileSelectorViewModel(pActiveDocument,
                                                       pActivePage,
                                                       pSelectedPages,
                                                       lpageRangeFlags,
                                                       BatchOperationEnu.OCR,
                                                       Redline.Core.DMSManager,
                                                       Title,
                                                       null,
                                                       null,
                                                       true,
                                                       false);

            // Lets OK be re-evaluated whenever documents are added to or removed from the
            // selector.
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

            // Closes the file selector without check-in (false, null), as OnCancelExecute does,
            // then closes the dialog with Cancel.
            CleanupClosingCommand = new RelayCommand<object>(e =>
            {
                FilesViewModel.Close(false, null);
                RequestClose(BBDialogResult.Cancel);
            });
        }

        public IBBCommand CleanupClosingCommand { get; private set; }

        protected override void OnCancelExecute(object arg)
        {
            this.FilesViewModel.Close(false, null);
            base.OnCancelExecute(arg);
        }

        public override string Title
        {
            get { return Resources.StrOCR; }
        }

        /// <summary>
        /// Only Add, Remove and Reset can change the count that OnOkCanExecute tests; Move and
        /// Replace leave it as it was, so they are ignored.
        /// </summary>
        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// OK is allowed while at least one document is listed; documents with no selected pages
        /// still count here and are skipped in OCRDocuments.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return (FilesViewModel.DocItems.Count > 0);
        }

        /// <summary>
        /// Settings are saved before OCRDocuments runs, so they are stored even when it returns
        /// false; base.OnOkExecute is reached only on true, otherwise the dialog stays open.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            SaveProfileConfiguration();
            if (OCRDocuments())
            {
                base.OnOkExecute(arg);
            }
        }

        /// <summary>
        /// Each option property below raises change notification only when the new value differs
        /// from the stored one.
        /// </summary>
        public bool CorrectSkew
        {
            get { return _correctSkew; }
            set
            {
                if (_correctSkew != value)
                {
                    _correctSkew = value;
                    this.RaisePropertyChanged("CorrectSkew");
                }
            }
        }

        public bool DetectOrientation
        {
            get { return _detectOrientation; }
            set
            {
                if (_detectOrientation != value)
                {
                    _detectOrientation = value;
                    this.RaisePropertyChanged("DetectOrientation");
                }
            }
        }

        public bool DetectTextInImages
        {
            get { return _detectTextInImages; }
            set
            {
                if (_detectTextInImages != value)
                {
                    _detectTextInImages = value;
                    this.RaisePropertyChanged("DetectTextInImages");
                }
            }
        }

        public bool DetectVerticalText
        {
            get { return _detectVerticalText; }
            set
            {
                if (_detectVerticalText != value)
                {
                    _detectVerticalText = value;
                    this.RaisePropertyChanged("DetectVerticalText");
                }
            }
        }

        public bool UseMaxVectorSize
        {
            get { return _useMaxVectorSize; }
            set
            {
                if (_useMaxVectorSize != value)
                {
                    _useMaxVectorSize = value;
                    this.RaisePropertyChanged("UseMaxVectorSize");
                }
            }
        }

        public bool UsePageChunkSize
        {
            get { return _usePageChunkSize; }
            set
            {
                if (_usePageChunkSize != value)
                {
                    _usePageChunkSize = value;
                    this.RaisePropertyChanged("UsePageChunkSize");
                }
            }
        }

        public int PageChunkSize
        {
            get { return _pageChunkSize; }
            set
            {
                if (_pageChunkSize != value)
                {
                    _pageChunkSize = value;
                    this.RaisePropertyChanged("PageChunkSize");
                }
            }
        }

        public bool SkipVectorPages
        {
            get { return _skipVectorPages; }
            set
            {
                if (_skipVectorPages != value)
                {
                    _skipVectorPages = value;
                    this.RaisePropertyChanged("SkipVectorPages");
                }
            }
        }

        public int MaxVectorSize
        {
            get { return _maxVectorSize; }
            set
            {
                if (_maxVectorSize != value)
                {
                    _maxVectorSize = value;
                    this.RaisePropertyChanged("MaxVectorSize");
                }
            }
        }

        public List<DocumentTypeItem> DocumentTypeItems
        {
            get { return _documentTypeItems; }
            set
            {
                if (_documentTypeItems != value)
                {
                    _documentTypeItems = value;
                    this.RaisePropertyChanged("DocumentTypeItems");
                }
            }
        }

        public List<OptimizeForItem> OptimizeForItems
        {
            get { return _optimizeForItems; }
            set
            {
                if (_optimizeForItems != value)
                {
                    _optimizeForItems = value;
                    this.RaisePropertyChanged("OptimizeForItems");
                }
            }
        }

        public OptimizeForItem SelectedOptimizeFor
        {
            get { return _selectedOptimizeFor; }
            set
            {
                if (_selectedOptimizeFor != value)
                {
                    _selectedOptimizeFor = value;
                    this.RaisePropertyChanged("SelectedOptimizeFor");
                }
            }
        }

        public bool OptimizeForEnabled
        {
            get { return _optimizeForEnabled; }
            set
            {
                if (_optimizeForEnabled != value)
                {
                    _optimizeForEnabled = value;
                    this.RaisePropertyChanged("OptimizeForEnabled");
                }
            }
        }

        public DocumentTypeItem SelectedDocumentType
        {
            get { return _selectedDocumentType; }
            set
            {
                if (_selectedDocumentType != value)
                {
                    // Choosing Cad forces Accuracy and disables the optimize choice, so
                    // SaveProfileConfiguration appends no suffix; any other type re-enables it and
                    // keeps the current selection. value must be non-null because DocType is read
                    // first, and OptimizeForItems must already be assigned for the Cad search.
                    if (value.DocType == DocumentTypeItem.DocumentTypeEnum.Cad)
                    {
                        SelectedOptimizeFor = OptimizeForItems.FirstOrDefault(i => i.OptimizeFor == OptimizeForItem.OptimizeForEnum.Accuracy);
                        OptimizeForEnabled = false;
                    }
                    else
                    {
                        OptimizeForEnabled = true;
                    }
                    _selectedDocumentType = value;
                    this.RaisePropertyChanged("SelectedDocumentType");
                }
            }
        }

        /// <summary>
        /// Builds both lists with Cad and Accuracy first; OptimizeForItems is assigned before
        /// SelectedDocumentType because the Cad branch of that setter searches OptimizeForItems.
        /// </summary>
        private void LoadProfileOptions()
        {
            DocumentTypeItem lCadDocTypeItem = new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Cad);
            OptimizeForItem lOptAccuracyItem = new OptimizeForItem(OptimizeForItem.OptimizeForEnum.Accuracy);

            this.DocumentTypeItems = new List<DocumentTypeItem> { lCadDocTypeItem,
                                                                  new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Tables),
                                                                  new DocumentTypeItem(DocumentTypeItem.DocumentTypeEnum.Text) };

            this.OptimizeForItems = new List<OptimizeForItem> { lOptAccuracyItem,
                                                                new OptimizeForItem(OptimizeForItem.OptimizeForEnum.Speed) };

            this.SelectedOptimizeFor = this.OptimizeForItems[0];
            this.SelectedDocumentType = this.DocumentTypeItems[0];
        }

        /// <summary>
        /// Copies the saved values into the bindable properties; SkipVectorPages holds the inverse
        /// of IgnoreVectorData, so IgnoreVectorData true shows SkipVectorPages false.
        /// </summary>
        private void LoadProfileConfiguration()
        {
            _frConfig = new FinereaderOCRConfig();
            _frConfig.LoadFromRegistry();

            CorrectSkew = _frConfig.CorrectSkew;
            DetectOrientation = _frConfig.DetectOrientation;
            DetectTextInImages = _frConfig.DetectTextInPictures;
            DetectVerticalText = _frConfig.DetectVerticalText;
            SkipVectorPages = !(_frConfig.IgnoreVectorData);
            UsePageChunkSize = _frConfig.UsePageChunkSize;
            PageChunkSize = _frConfig.PageChunkSize;
            UseMaxVectorSize = _frConfig.UseMaxObjectSize;
            MaxVectorSize = _frConfig.MaxObjectSize;

            this.SelectedLanguages = new ObservableCollection<LanguageItem>();

            // Keeps the order of Languages and selects each language whose LangKey appears in the
            // saved TextLanguages; saved keys with no matching language are dropped.
            foreach (LanguageItem item in Languages)
            {
                if (_frConfig.TextLanguages.Any(lang => lang == item.LangKey))
                {
                    this.SelectedLanguages.Add(item);
                }
            }

            // With no match, falls back to the language whose key is "en"; First requires such an
            // item to exist in Languages.
            if (!this.SelectedLanguages.Any())
            {
                this.SelectedLanguages.Add(Languages.First(s => s.LangKey == "en"));
            }
        }

        /// <summary>
        /// Writes the properties back and saves the configuration; a disabled numeric option is
        /// stored as a fixed value (chunk size 1, max object size DEFAULT_MAX_OBJECT_SIZE of 50)
        /// and the user's number is kept only while its option is on.
        /// </summary>
        private void SaveProfileConfiguration()
        {
            _frConfig.CorrectSkew = this.CorrectSkew;
            _frConfig.DetectOrientation = this.DetectOrientation;
            _frConfig.IgnoreVectorData = !(this.SkipVectorPages);
            _frConfig.DetectTextInPictures = this.DetectTextInImages;
            _frConfig.DetectVerticalText = this.DetectVerticalText;
            _frConfig.UsePageChunkSize = this.UsePageChunkSize;
            _frConfig.PageChunkSize = this.UsePageChunkSize ? this.PageChunkSize : 1;
            _frConfig.UseMaxObjectSize = this.UseMaxVectorSize;
            _frConfig.MaxObjectSize = this.UseMaxVectorSize ? this.MaxVectorSize : DEFAULT_MAX_OBJECT_SIZE;
            var lAquiredLanguages = new List<string>();
            foreach (var item in SelectedLanguages)
            {
                lAquiredLanguages.Add(item.LangKey);
            }
            _frConfig.TextLanguages = lAquiredLanguages;
            // Joins the document type profile with the optimize suffix: Tables with Speed gives
            // "TextExtraction_Speed", while Cad, whose optimize choice is disabled, stays
            // "EngineeringDrawingsProcessing".
            _frConfig.Profile = this.SelectedDocumentType.Profile;
            if (this.OptimizeForEnabled)
            {
                _frConfig.Profile += this.SelectedOptimizeFor.Value();
            }
            _frConfig.FromScanner = false;
            _frConfig.Save2Registry();
        }

        /// <summary>
        /// Returns false and keeps the dialog open when no language is selected, when zero-page
        /// files are reported or when the user declines saving modified files; otherwise it
        /// processes every listed document, shows the report, closes the file selector with
        /// check-in and returns true, even after a cancel.
        /// </summary>
        private bool OCRDocuments()
        {
            if(Redline.Core.ActiveDocumentContext != null)
            {
                Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
            }

            // An empty language selection stops processing with an alert before any document is
            // touched.
            if (this.SelectedLanguages.Count < 1)
            {
                DialogService.ShowAlert(this.Title, Resources.ErrStrCannotRemoveAllLanguages);
                return false;
            }

            // Each check shows its own message to the user; a false result leaves the settings
            // saved and the dialog open.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return false;
            }
            if (!this.FilesViewModel.PromptForSaveMultipleFiles(KEY_OCR_MULTI_MOD_MSG))
            {
                return false;
            }

            // Asked for once, before processing, and passed to FilesViewModel.Close at the end.
            var lCheckInToken = this.FilesViewModel.PromptForCheckInMessage();

            var lProcessCanceled = false;
            // 1-based position among the documents actually sent to ApplyOCR; it advances only
            // after a transaction, while lDocumentCount counts every listed item, skipped ones
            // included.
            var lDocumentIndex = 1;
            int lDocumentCount = this.FilesViewModel.DocItems.Count;
            var lReportErrors = new List<OCRReportItem>();
            OCRUtilities lOCRUtilities;

            foreach (IPageRangeDocItem item in this.FilesViewModel.DocItems)
            {
                // Documents with no selected pages are skipped and get no report entry.
                if (item.Pages.Count == 0)
                {
                    continue;
                }

                Document lDoc = item.Document;
                List<int> lOcrPageList = item.Pages;
                // lOkPages, lOkDpis and lOkImageTypes are always appended together, so index i in
                // each describes the same page.
                List<int> lOkPages = new List<int>();
                List<int> lOkDpis = new List<int>();
                List<ImageTypeEnum> lOkImageTypes = new List<ImageTypeEnum>();
                List<OCRReportItem> lPageErrors = new List<OCRReportItem>();

                // Success entries for each accepted page, added to the report only in the case
                // tested further down.
                List<OCRReportItem> lSucccessPages = new List<OCRReportItem>();
                foreach (int lPageIndex in lOcrPageList)
                {
                    OCRCheckOptions lPageCheck = item.Document.DocCatalog.Pages[lPageIndex].ProcessOCRCheck(-1);
                    // A page that fails the check is still OCRed when IgnoreVectorData is set:
                    // with MaxImageSize -1 it goes as image type None at 300 DPI, otherwise with
                    // its own image type and max DPI. With IgnoreVectorData off it becomes a
                    // vector-data error entry instead.
                    if (!lPageCheck.CanOCR)
                    {
                        if (_frConfig.IgnoreVectorData)
                        {
                            if (lPageCheck.MaxImageSize != -1)
                            {
                                lOkImageTypes.Add(lPageCheck.ImageType);
                                lOkDpis.Add(lPageCheck.MaxDPI);
                            }
                            else
                            {
                                lOkImageTypes.Add(ImageTypeEnum.None);
                                int lLowQualityOcrDpi = 300;
                                lOkDpis.Add(lLowQualityOcrDpi);
                            }
                            lOkPages.Add(lPageIndex);
                        }
                        else
                        {
                            var lReportItemError = new OCRReportItem();
                            lReportItemError.DocumentName = System.IO.Path.GetFileName(item.Document.FileName);
                            lReportItemError.PageIndex = lPageIndex;
                            lReportItemError.ErrorMessage = Resources.ErrStrVectorData;
                            lPageErrors.Add(lReportItemError);
                        }
                    }
                    else
                    {
                        // Passing pages get a success entry with Error -1 and are queued with
                        // their own image type and max DPI.
                        var lReportItemSuccess = new OCRReportItem();
                        lReportItemSuccess.DocumentName = System.IO.Path.GetFileName(item.Document.FileName);
                        lReportItemSuccess.PageIndex = lPageIndex;
                        lReportItemSuccess.ErrorMessage = Resources.StrPageSuccess;
                        lReportItemSuccess.Error = -1;
                        lSucccessPages.Add(lReportItemSuccess);
                        lOkImageTypes.Add(lPageCheck.ImageType);
                        lOkDpis.Add(lPageCheck.MaxDPI);
                        lOkPages.Add(lPageIndex);
                    }
                }
                // No page is left to OCR, so only this document's errors are reported and
                // lDocumentIndex does not advance.
                if (lOkPages.Count == 0)
                {
                        // there was not any successful page
                        if (lPageErrors.Count > 0)
                        {
                            lReportErrors.AddRange(lPageErrors);
                        }
                        continue;
                }
                else
                {
                    // One transaction per document wraps ApplyOCR; the finally block ends it even
                    // when OCR throws or the loop breaks on cancel.
                    lDoc.TransactionStart(Resources.StrOCR, DocTransRebuildEnum.TransWindowRender);

                    try
                    {
                        var lReportPages = new List<OCRReportItem>();

                        this.ApplyOCR(lDocumentCount,
                                      lDocumentIndex,
                                      lDoc,
                                      lOkPages,
                                      lOkDpis,
                                      lOkImageTypes,
                                      out lProcessCanceled,
                                      out lReportPages);

                        // Only the active document is redrawn here; the whole display is refreshed
                        // once after the loop.
                        if (lDoc == Redline.Core.ActiveDocument)
                        {
                            Redline.Core.RefreshDocument();
                        }

                        // On cancel the loop stops at once and this document's results are not
                        // added; the finally block still ends the transaction.
                        if (lProcessCanceled)
                        {
                            break;
                        }

                        // generate report

                        List<OCRReportItem> lCurrentReports = new List<OCRReportItem>();
                        lCurrentReports.AddRange(lPageErrors);
                        lCurrentReports.AddRange(lReportPages);

                        // When OCR returned no page entries but some pages were rejected, the
                        // accepted pages are listed as successes beside the errors. For example, 5
                        // pages with 2 vector-data errors give 2 error entries plus 3 success
                        // entries. Errors only arise with IgnoreVectorData off, so every accepted
                        // page is then in lSucccessPages.
                        if (lReportPages.Count == 0 && lPageErrors.Count != lOcrPageList.Count && lPageErrors.Count != 0)
                        {
                            lCurrentReports.AddRange(lSucccessPages);
                        }

                        // its a success just one message to say that the report was processed
                        if (lReportPages.Count == 0 && lPageErrors.Count == 0)
                        {
                            // A run with nothing to list gets one document-level success entry,
                            // with PageIndex left unset.
                            OCRReportItem lReportItemSuccess = new OCRReportItem();
                            lReportItemSuccess.DocumentName = System.IO.Path.GetFileName(item.Document.FileName);
                            lReportItemSuccess.ErrorMessage = Resources.StrDocumentSuccess;
                            lReportItemSuccess.Error = -1;
                            lCurrentReports.Add(lReportItemSuccess);
                        }

                        // lReportErrors collects both failures and successes for the single report
                        // shown after the loop.
                        lReportErrors.AddRange(lCurrentReports);
                    }
                    finally
                    {
                        lDoc.TransactionEnd();
                    }
                    lDocumentIndex += 1;
                }
            }
            // One display refresh after all documents, then one report that also receives the
            // cancel flag.
            Redline.Core.RefreshDisplay();

            lOCRUtilities = new OCRUtilities(Redline.Core);
            lOCRUtilities.DisplayReport(lProcessCanceled, lReportErrors);
            // Closes the file selector with true and the check-in token only after the report has
            // been shown.
            this.FilesViewModel.Close(true, lCheckInToken);
            return true;
        }

        /// <summary>
        /// Builds a fresh OCRUtilities for each document with the current configuration and
        /// progress position. IsSilent is true whenever more than one document is listed, so 3
        /// documents run silently and 1 does not. Both out values come straight from OCRPageRange.
        /// </summary>
        private void ApplyOCR(int documentCount,
                              int documentIndex,
                              Document pDoc,
                              List<int> pages,
                              List<int> dpis,
                              List<ImageTypeEnum> imageTypes,
                              out bool processCanceled,
                              out List<OCRReportItem> reportItems)
        {
            OCRUtilities lOCRUtilities = new OCRUtilities(Redline.Core);
            lOCRUtilities.FinereaderOCRConfig = this._frConfig;
            lOCRUtilities.CurrentDocumentIndex = documentIndex;
            lOCRUtilities.DocumentCount = documentCount;
            lOCRUtilities.IsSilent = (documentCount > 1);
            lOCRUtilities.OCRPageRange(pDoc, pages, dpis, imageTypes, out processCanceled, out reportItems, Redline.Core.InputManager);
        }
    }

    /// <summary>
    /// Wraps one document type choice; Profile gives the name stored in the configuration and
    /// ToString the localized label, and a value outside the enum falls back to the Cad profile and
    /// label.
    /// </summary>
    public class DocumentTypeItem
    {
        public enum DocumentTypeEnum
        {
            Cad = 0,
            Text = 1,
            Tables = 2
        }

        private readonly DocumentTypeEnum _docType;

        public DocumentTypeItem(DocumentTypeEnum docType)
        {
            _docType = docType;
        }

        public DocumentTypeEnum DocType
        {
            get { return _docType; }
        }

        public string Profile
        {
            get
            {
                switch (_docType)
                {
                    case DocumentTypeEnum.Tables:
                        return "TextExtraction";
                    case DocumentTypeEnum.Text:
                        return "DocumentConversion";
                    case DocumentTypeEnum.Cad:
                    default:
                        return "EngineeringDrawingsProcessing";
                }
            }
        }

        public override string ToString()
        {
            switch (_docType)
            {
                case DocumentTypeEnum.Tables:
                    return Resources.StrTablesAndForms;
                case DocumentTypeEnum.Text:
                    return Resources.StrTextDocuments;
                case DocumentTypeEnum.Cad:
                default:
                    return Resources.StrDefaultProfile;
            }
        }
    }

    /// <summary>
    /// Wraps the speed or accuracy choice; Value gives the suffix that SaveProfileConfiguration
    /// appends to the profile, and any other enum value falls back to Accuracy.
    /// </summary>
    public class OptimizeForItem
    {

        public enum OptimizeForEnum
        {
            Accuracy,
            Speed
        }

        private readonly OptimizeForEnum _optimizeFor;

        public OptimizeForItem(OptimizeForEnum optimizeFor)
        {
            _optimizeFor = optimizeFor;
        }

        public OptimizeForEnum OptimizeFor
        {
            get { return _optimizeFor; }
        }

        public override string ToString()
        {
            switch (_optimizeFor)
            {
                case OptimizeForEnum.Speed:
                    return Resources.StrSpeed;
                case OptimizeForEnum.Accuracy:
                default:
                    return Resources.StrAccuracy;
            }
        }

        public string Value()
        {
            switch (_optimizeFor)
            {
                case OptimizeForEnum.Speed:
                    return "_Speed";
                case OptimizeForEnum.Accuracy:
                    return "_Accuracy";
                default:
                    return "_Accuracy";
            }
        }
    }
}
