using System.IO;
using System.Linq;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.Input;
using IAnalytics = Mirilix.Core.Utilities.Interfaces.IAnalytics;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// The output tab of the markup summary: the format, title and folder of the report and the
    /// options that depend on them, kept in the summary manager's configuration.
    /// </summary>
    public class BatchSummaryOutputViewModel : ReportOutputOptionsViewModel
    {
        #region Fields

        private readonly ReportFormat _outputs;
        private readonly BatchSummaryManager _batchSummaryManager;
        private readonly BatchSummaryViewModel _batchSummaryViewModel;
        private readonly string _title;
        private readonly IWinDMSManager _dmsManager;
        private int _fileCount;
        private bool _appendDateToTitle;
        private bool _createSpacesCoverSheet;
        private bool _appendToCurrentPDF;
        private bool _isAppendToCurrentPDFEnabled;

        #endregion

        #region Initialization

        public BatchSummaryOutputViewModel(ReportFormat pOutputs, BatchSummaryManager pBatchSummaryManager, BatchSummaryViewModel pBatchSummaryViewModel, string pTitle,
                                           int pFileCount, IAnalytics pAnalytics, IShowMessage pMessageManager, InputManager pInputManager, IWinDMSManager pDMSManager)
            : base(pOutputs)
        {
            _outputs = pOutputs;
            _batchSummaryManager = pBatchSummaryManager;
            _batchSummaryViewModel = pBatchSummaryViewModel;
            _title = pTitle;
            _dmsManager = pDMSManager;
            _fileCount = pFileCount;

            InitFromConfig();
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SelectedReportFormat))
                    UpdateOutput();
            };
        }

        #endregion

        #region Properties

        public int FileCount
        {
            get { return _fileCount; }
            set
            {
                if (_fileCount != value)
                {
                    _fileCount = value;
                    RaisePropertyChanged(nameof(FileCount));
                    UpdateAppendToCurrentPDFEnabled();
                }
            }
        }

        public bool AppendDateToTitle
        {
            get { return _appendDateToTitle; }
            set
            {
                if (_appendDateToTitle != value)
                {
                    _appendDateToTitle = value;
                    RaisePropertyChanged(nameof(AppendDateToTitle));
                }
            }
        }

        public bool IsPDF => SelectedReportFormat?.Value == ReportFormat.PDF;

        public bool IsPrint => SelectedReportFormat?.Value == ReportFormat.PRINT;

        /// <summary>
        /// A spaces cover sheet is offered for a PDF report when the outputs take spaces and the
        /// Space column is reported.
        /// </summary>
        public bool CanCreateSpacesCoverSheet =>
            (_outputs & ReportFormat.Spaces) == ReportFormat.Spaces && IsPDF &&
            _batchSummaryManager.Configuration.Columns.Any(c => c.Key == "Space" && !c.FilterOnly);

        public bool CreateSpacesCoverSheet
        {
            get { return _createSpacesCoverSheet; }
            set
            {
                if (_createSpacesCoverSheet != value)
                {
                    _createSpacesCoverSheet = value;
                    RaisePropertyChanged(nameof(CreateSpacesCoverSheet));
                }
            }
        }

        public bool IsAppendToCurrentPDFEnabled
        {
            get { return _isAppendToCurrentPDFEnabled; }
            private set
            {
                if (_isAppendToCurrentPDFEnabled != value)
                {
                    _isAppendToCurrentPDFEnabled = value;
                    RaisePropertyChanged(nameof(IsAppendToCurrentPDFEnabled));
                }
            }
        }

        public bool AppendToCurrentPDF
        {
            get { return _appendToCurrentPDF; }
            set
            {
                if (_appendToCurrentPDF != value)
                {
                    _appendToCurrentPDF = value;
                    RaisePropertyChanged(nameof(AppendToCurrentPDF));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the configuration's output settings into the tab.
        /// </summary>
        public void InitFromConfig()
        {
            var configuration = _batchSummaryManager.Configuration;
            var format = ToReportFormat(configuration.ExportFormat);
            SelectedReportFormat = ReportFormatOptions.FirstOrDefault(o => o.Value == format) ?? ReportFormatOptions.FirstOrDefault();
            ReportTitle = configuration.Title;
            OutputFolder = configuration.Location;
            OverwriteExistingFile = configuration.ReplaceExistingFiles;
            AppendDateToTitle = configuration.AppendDateToTitle;
            CreateSpacesCoverSheet = configuration.IncludeSpaces;
            AppendToCurrentPDF = configuration.AppendToCurrentPDF;
            UpdateOutput();
        }

        /// <summary>
        /// Without a title of its own, the report is named after its one document, or after the
        /// dialog when it has several.
        /// </summary>
        public void InitReportTitle()
        {
            var docItems = _batchSummaryViewModel.FilesViewModel.DocItems;
            if (docItems.Count == 1)
                ReportTitle = Path.GetFileNameWithoutExtension(docItems[0].FileName);
            else if (string.IsNullOrWhiteSpace(ReportTitle))
                ReportTitle = _title;
        }

        /// <summary>
        /// Refreshes the options that follow the format and the reported columns.
        /// </summary>
        public void UpdateOutput()
        {
            if (!CanCreateSpacesCoverSheet)
                CreateSpacesCoverSheet = false;

            UpdateAppendToCurrentPDFEnabled();
            RaisePropertyChanged(nameof(IsPDF));
            RaisePropertyChanged(nameof(IsPrint));
            RaisePropertyChanged(nameof(CanCreateSpacesCoverSheet));
        }

        /// <summary>
        /// A PDF report can be appended to the current document when that document is the only
        /// one summarized.
        /// </summary>
        public void UpdateAppendToCurrentPDFEnabled()
        {
            var docItems = _batchSummaryViewModel.FilesViewModel?.DocItems;
            IsAppendToCurrentPDFEnabled = IsPDF && docItems != null && docItems.Count == 1 &&
                                          _batchSummaryManager.ActiveDocument != null && docItems[0].Document == _batchSummaryManager.ActiveDocument;
            if (!IsAppendToCurrentPDFEnabled)
                AppendToCurrentPDF = false;
        }

        /// <summary>
        /// A report other than a print needs a title and a folder that exists (or is a DMS folder).
        /// </summary>
        public bool Validate()
        {
            if (SelectedReportFormat == null)
                return false;

            if (IsPrint || AppendToCurrentPDF)
                return true;

            if (string.IsNullOrWhiteSpace(ReportTitle))
            {
                _batchSummaryViewModel.ShowAlert(CoreLoc.Translated.ErrStrTitleIsRequired);
                return false;
            }

            if (string.IsNullOrWhiteSpace(OutputFolder) || (!Directory.Exists(OutputFolder) && !_dmsManager.IsADMS(OutputFolder)))
            {
                _batchSummaryViewModel.ShowAlert(CoreLoc.Translated.WarnStrTheSelectedFolderCantBeUsed);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the tab's settings into the configuration.
        /// </summary>
        public bool UpdateConfig()
        {
            if (SelectedReportFormat == null)
                return false;

            var configuration = _batchSummaryManager.Configuration;
            configuration.ExportFormat = ToSummaryType(SelectedReportFormat.Value);
            configuration.Title = ReportTitle;
            configuration.Location = OutputFolder;
            configuration.ReplaceExistingFiles = OverwriteExistingFile;
            configuration.AppendDateToTitle = AppendDateToTitle;
            configuration.IncludeSpaces = CreateSpacesCoverSheet;
            configuration.AppendToCurrentPDF = AppendToCurrentPDF;
            return true;
        }

        private static ReportFormat ToReportFormat(MarkupListDataModel.SummaryTypeEnum pType)
        {
            switch (pType)
            {
                case MarkupListDataModel.SummaryTypeEnum.CSV: return ReportFormat.CSV;
                case MarkupListDataModel.SummaryTypeEnum.XML: return ReportFormat.XML;
                case MarkupListDataModel.SummaryTypeEnum.PDF: return ReportFormat.PDF;
                case MarkupListDataModel.SummaryTypeEnum.Print: return ReportFormat.PRINT;
                case MarkupListDataModel.SummaryTypeEnum.XMLTOBBCLOUD: return ReportFormat.XMLTOBBCLOUD;
                default: return ReportFormat.Excel;
            }
        }

        private static MarkupListDataModel.SummaryTypeEnum ToSummaryType(ReportFormat pFormat)
        {
            switch (pFormat)
            {
                case ReportFormat.CSV: return MarkupListDataModel.SummaryTypeEnum.CSV;
                case ReportFormat.XML: return MarkupListDataModel.SummaryTypeEnum.XML;
                case ReportFormat.PDF: return MarkupListDataModel.SummaryTypeEnum.PDF;
                case ReportFormat.PRINT: return MarkupListDataModel.SummaryTypeEnum.Print;
                case ReportFormat.XMLTOBBCLOUD: return MarkupListDataModel.SummaryTypeEnum.XMLTOBBCLOUD;
                default: return MarkupListDataModel.SummaryTypeEnum.XLSX;
            }
        }

        #endregion
    }
}
