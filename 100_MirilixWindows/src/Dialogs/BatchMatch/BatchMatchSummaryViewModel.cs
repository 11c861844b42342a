/*
 * Backs the summary dialog shown after a batch compare, overlay or slip-sheet run, and can write a
 * summary report. The constructor copies the report settings from the BatchMatchManager into
 * itself and its ReportOutputOptionsViewModel. It then asks the manager to build its succeeded and
 * uncompleted lists and turns their sizes into display strings. While the dialog is open,
 * ReportOptionsVM_PropertyChanged reacts to changes on the options view model by refreshing the
 * file extension and the OK state. On OK, the chosen title, format, folder and flags go back to
 * the manager, the report is created, and the same settings are saved to the compare-report
 * preferences.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Core.Utilities.Extensions;
    using Mirilix.Core.Utilities.GUI;
    using DradeZa;
    using Mirilix.Revu.ViewModel.Core;
    using Mirilix.Revu.ViewModel.Core.EventArgs;
    using Mirilix.Revu.ViewModel.Core.Interfaces;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using Mirilix.Windows.Dialogs.PagesManagement;
    using Mirilix.Windows.DMS;

    /// <summary>
    /// View model for the <see cref="DialogBatchMatchSummary"/> view.
    /// </summary>
    public class BatchMatchSummaryViewModel : WindowViewModel
    {
        /// <summary>
        /// Supplies the report defaults and the page lists the counts are read from, and on OK
        /// receives the edited settings and creates the report.
        /// </summary>
        private BatchMatchManager _batchMatchManager;

        /// <summary>
        /// Chooses the window title and the processed-pages label, and never changes after
        /// construction.
        /// </summary>
        private BatchOperationEnu _batchOperation;

        /// <summary>
        /// Turns a typed output path into a DMS folder, tells whether a path is a DMS location, and
        /// shows the DMS folder picker.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        private string _processedPages;

        private string _processedPagesCount;

        private string _uncompletedActionsCount;

        private string _unmatchedPagesCurrentCount;

        private string _unmatchedPagesRevisedCount;

        private bool _showReportingOptions;

        private bool _willCreateReport;

        private bool _reportOverwrite;

        /// <summary>
        /// Extension text such as ".html", rebuilt whenever the selected report format changes.
        /// </summary>
        private string _reportExtension;

        private bool _openFileAfterCreation;

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchMatchSummaryViewModel"/> class.
        /// </summary>
        /// <param name="pBatchOperation">See <see cref="BatchOperationEnu"/></param>
        /// <param name="pBatchMatchManager">See <see cref="BatchMatchManager"/></param>
        /// <param name="dmsManager">The <see cref="IWinDMSManager"/>.</param>
        /// <param name="pShowReportingOptions">Whether DMS Summary Reporting Options are available to the User.</param>
        public BatchMatchSummaryViewModel(BatchOperationEnu pBatchOperation, BatchMatchManager pBatchMatchManager, IWinDMSManager dmsManager, bool pShowReportingOptions = true)
        {
            this._dmsManager = dmsManager;
            this._batchOperation = pBatchOperation;
            this._batchMatchManager = pBatchMatchManager;
            // Both commands must exist before WillCreateReport is set below, because its setter
            // calls RaiseCanExecuteChanged on them. Each stays disabled while no report is wanted.
            this.BrowseFolderCommand = new RelayCommand<object>(this.BrowseFolder, s => this.WillCreateReport);
            this.SettingsCommand = new RelayCommand<object>(this.ChangeReportSettings, s => this.WillCreateReport);
            this.ReportOptionsVM = new ReportOutputOptionsViewModel(ReportFormat.HTML);
            // Subscribing before SelectedReportFormat is assigned lets that assignment fill
            // ReportExtension through the handler.
            this.ReportOptionsVM.PropertyChanged += this.ReportOptionsVM_PropertyChanged;
            this.ShowReportingOptions = pShowReportingOptions;
            this.WillCreateReport = this._batchMatchManager.ReportEnabled;
            // Selects the format option whose value equals the manager's stored report type.
            this.ReportOptionsVM.SelectedReportFormat = this.ReportOptionsVM.ReportFormatOptions.FirstOrDefault(e => e.Value == this._batchMatchManager.ReportType);
            this.ReportOptionsVM.ReportTitle = this._batchMatchManager.ReportTitle;
            this.ReportOptionsVM.OutputFolder = this._batchMatchManager.ReportSaveFolder;
            this.OpenFileAfterCreation = this._batchMatchManager.ReportOpenFile;
            this.ReportOverwrite = this._batchMatchManager.ReportOverwrite;
            // Compare and Overlay have their own labels, and every other operation falls to the
            // slip-sheet label.
            switch (this._batchOperation)
            {
                case BatchOperationEnu.Compare:
                    this.ProcessedPages = CoreLoc.Translated.StrComparedPagesColon;
                    break;
                case BatchOperationEnu.Overlay:
                    this.ProcessedPages = CoreLoc.Translated.StrOverlaidPagesColon;
                    break;
                default:
                    this.ProcessedPages = CoreLoc.Translated.StrSlipSheetedPagesColon;
                    break;
            }

            // The lists must be built before the counts below read them.
            this._batchMatchManager.BuildSuccessFailMatchLists();
            // Counts are kept as strings for display, and a null succeeded list shows as "0".
            this.ProcessedPagesCount = this._batchMatchManager.PageMatchListSucceeded?.Count.ToString() ?? "0";
            // A null or empty uncompleted list yields "0", which makes AreSomeUncompletedActions
            // false.
            this.UncompletedActionsCount = this._batchMatchManager.PageMatchListUncompleted?.Count.ToString() ?? "0";
            this.UnmatchedPagesCurrentCount = this._batchMatchManager.UnmatchedCurrentRevisionPages.Count.ToString() ?? "0";
            this.UnmatchedPagesRevisedCount = this._batchMatchManager.UnmatchedNewRevisionPages.Count.ToString() ?? "0";
        }

        /// <inheritdoc />
        public override string Title
        {
            get
            {
                // Unlike the label switch in the constructor, SlipSheet is named here, and any
                // other operation gets the generic batch title.
                switch (this._batchOperation)
                {
                    case BatchOperationEnu.Compare:
                        return CoreLoc.Translated.StrBatchCompareDocuments;

                    case BatchOperationEnu.Overlay:
                        return CoreLoc.Translated.StrBatchOverlayPages;

                    case BatchOperationEnu.SlipSheet:
                        return CoreLoc.Translated.StrBatchSlipsheetPages;

                    default:
                        return CoreLoc.Translated.StrBatch;
                }
            }
        }

        /// <summary>
        /// Gets the view model that contains information about the reporting options.
        /// </summary>
        public ReportOutputOptionsViewModel ReportOptionsVM { get; }

        /// <summary>
        /// Gets or sets the type of process
        /// </summary>
        public string ProcessedPages
        {
            get => this._processedPages;
            set
            {
                if (this._processedPages != value)
                {
                    this._processedPages = value;
                    this.RaisePropertyChanged(nameof(this.ProcessedPages));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of pages that were successfully processed
        /// </summary>
        public string ProcessedPagesCount
        {
            get => this._processedPagesCount;
            set
            {
                if (this._processedPagesCount != value)
                {
                    this._processedPagesCount = value;
                    this.RaisePropertyChanged(nameof(this.ProcessedPagesCount));
                }
            }
        }

        /// <summary>
        /// True unless the count string is exactly "0", so "3" gives true. Its change notice comes
        /// from the UncompletedActionsCount setter, since this property has no setter of its own.
        /// </summary>
        public bool AreSomeUncompletedActions => this.UncompletedActionsCount != "0";

        /// <summary>
        /// Gets or sets the number of actions that could not be completed
        /// </summary>
        public string UncompletedActionsCount
        {
            get => this._uncompletedActionsCount;
            set
            {
                if (this._uncompletedActionsCount != value)
                {
                    this._uncompletedActionsCount = value;
                    this.RaisePropertyChanged(nameof(this.UncompletedActionsCount));
                    this.RaisePropertyChanged(nameof(this.AreSomeUncompletedActions));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of unmatched pages in the current rev doc.
        /// </summary>
        public string UnmatchedPagesCurrentCount
        {
            get => this._unmatchedPagesCurrentCount;
            set
            {
                if (this._unmatchedPagesCurrentCount != value)
                {
                    this._unmatchedPagesCurrentCount = value;
                    this.RaisePropertyChanged(nameof(this.UnmatchedPagesCurrentCount));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of unmatched pages in the new revision doc.
        /// </summary>
        public string UnmatchedPagesRevisedCount
        {
            get => this._unmatchedPagesRevisedCount;
            set
            {
                if (this._unmatchedPagesRevisedCount != value)
                {
                    this._unmatchedPagesRevisedCount = value;
                    this.RaisePropertyChanged(nameof(this.UnmatchedPagesRevisedCount));
                }
            }
        }

        /// <summary>
        /// When false, OK neither validates nor creates a report, whatever WillCreateReport says,
        /// though the preferences are still written.
        /// </summary>
        public bool ShowReportingOptions
        {
            get => this._showReportingOptions;
            set
            {
                if (this._showReportingOptions != value)
                {
                    this._showReportingOptions = value;
                    this.RaisePropertyChanged(nameof(this.ShowReportingOptions));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the report will be created.
        /// </summary>
        public bool WillCreateReport
        {
            get => this._willCreateReport;
            set
            {
                if (this._willCreateReport != value)
                {
                    this._willCreateReport = value;
                    this.RaisePropertyChanged(nameof(this.WillCreateReport));
                    // Browse, settings and OK all read this flag in their can-execute checks, so
                    // each is told to re-query it.
                    this.BrowseFolderCommand.RaiseCanExecuteChanged();
                    this.SettingsCommand.RaiseCanExecuteChanged();
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Loaded from the manager's ReportOverwrite and written back to both the manager and the
        /// preferences on OK.
        /// </summary>
        public bool ReportOverwrite
        {
            get => this._reportOverwrite;
            set
            {
                if (this._reportOverwrite != value)
                {
                    this._reportOverwrite = value;
                    this.RaisePropertyChanged(nameof(this.ReportOverwrite));
                }
            }
        }

        public IBBCommand BrowseFolderCommand { get; }

        public IBBCommand SettingsCommand { get; }

        public string ReportExtension
        {
            get => this._reportExtension;
            set
            {
                if (this._reportExtension != value)
                {
                    this._reportExtension = value;
                    this.RaisePropertyChanged(nameof(this.ReportExtension));
                }
            }
        }

        public bool OpenFileAfterCreation
        {
            get => this._openFileAfterCreation;
            set
            {
                if (this._openFileAfterCreation != value)
                {
                    this._openFileAfterCreation = value;
                    this.RaisePropertyChanged(nameof(this.OpenFileAfterCreation));
                }
            }
        }

        /// <inheritdoc />
        protected override void OnOkExecute(object arg)
        {
            // Report work runs only when a report is wanted and the options are shown. Otherwise
            // the code goes straight to saving the preferences and closing.
            if (this.WillCreateReport && this.ShowReportingOptions)
            {
                // A whitespace-only title gets past OnOkCanExecute and is caught here. Returning
                // after the alert keeps the dialog open.
                if (string.IsNullOrWhiteSpace(this.ReportOptionsVM.ReportTitle))
                {
                    this.DialogService.ShowAlert(this.Title, CoreLoc.Translated.ErrStrCompareReportNoTitle, AlertButtons.Ok, AlertIcons.Warning);
                    return;
                }

                // Characters not allowed in file names become underscores, then the result is
                // trimmed, so " A:B " turns into "A_B".
                var validName = this.ReportOptionsVM.ReportTitle;
                if (validName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                {
                    foreach (var ic in Path.GetInvalidFileNameChars())
                    {
                        validName = validName.Replace(ic, '_');
                    }
                }

                this._batchMatchManager.ReportTitle = validName.Trim();
                this._batchMatchManager.ReportType = this.ReportOptionsVM.SelectedReportFormat.Value;
                // A DMS folder picked in BrowseFolder is kept while the path still names it; a
                // typed or saved path is turned into one here.
                if (this._batchMatchManager.ReportSaveDMSFolder == null || !string.Equals(this._batchMatchManager.ReportSaveDMSFolder.Path, this.ReportOptionsVM.OutputFolder, StringComparison.Ordinal))
                {
                    this._batchMatchManager.ReportSaveDMSFolder = this._dmsManager.CreateDMSFolder(this.ReportOptionsVM.OutputFolder, false);
                    // When the path yields no DMS folder but is a DMS location, the user is told
                    // and the picker reopens. Returning leaves the dialog open and skips both
                    // report creation and the preference saving below.
                    if (this._batchMatchManager.ReportSaveDMSFolder == null && this._dmsManager.IsADMS(this.ReportOptionsVM.OutputFolder))
                    {
                        this.DialogService.ShowAlert(this.Title, CoreLoc.Translated.ErrStrDMSOutputFolderNotAccessible, AlertButtons.Ok, AlertIcons.Error);
                        this.BrowseFolder(null);
                        return;
                    }
                }

                this._batchMatchManager.ReportOpenFile = this.OpenFileAfterCreation;
                this._batchMatchManager.ReportOverwrite = this.ReportOverwrite;
                // Runs only after every report setting above has been copied onto the manager.
                this._batchMatchManager.CreateSummaryReport();
            }

            // Preferences are saved whether or not a report was made. When none was made, the
            // saved title is the manager's existing one, not the text in the options.
            APreferences.Keg.CompareReportEnabled = this.WillCreateReport;
            // The stored type is a number: Excel maps to 0, and every other format, HTML included,
            // maps to 1.
            APreferences.Keg.CompareReportType = this.ReportOptionsVM.SelectedReportFormat.Value == ReportFormat.Excel ? 0 : 1;
            APreferences.Keg.CompareReportTitle = this._batchMatchManager.ReportTitle;
            APreferences.Keg.CompareReportSaveFolder = this.ReportOptionsVM.OutputFolder;
            APreferences.Keg.CompareReportOpenFile = this.OpenFileAfterCreation;
            APreferences.Keg.CompareReportOverwrite = this.ReportOverwrite;

            base.OnOkExecute(arg);
        }

        /// <inheritdoc />
        protected override bool OnOkCanExecute(object arg)
        {
            // When a report is wanted and the options are shown, OK needs a non-empty folder and
            // title. Whitespace-only titles get past this check and are stopped by the alert in
            // OnOkExecute.
            return !(this.WillCreateReport && this.ShowReportingOptions) || (!string.IsNullOrEmpty(this.ReportOptionsVM.OutputFolder) && !string.IsNullOrEmpty(this.ReportOptionsVM.ReportTitle));
        }

        /// <summary>
        /// Passes only the selected format, and the manager handles the settings change from there.
        /// </summary>
        private void ChangeReportSettings(object obj)
        {
            this._batchMatchManager.ChangeBatchSummaryReportOptions(this.ReportOptionsVM.SelectedReportFormat.Value);
        }

        private void BrowseFolder(object obj)
        {
            var fileBrowseTitle = CoreLoc.Translated.StrSelectFolder;
            // The out argument writes the picked folder straight into the manager's
            // ReportSaveDMSFolder, which is assigned whatever the dialog result.
            var rslt = this._dmsManager.SelectFolderDialog(null, false, fileBrowseTitle, out this._batchMatchManager.ReportSaveDMSFolder).ToBB();
            // Only OK and a request for a non-DMS folder act here. Cancel and any other result
            // leave the displayed folder unchanged.
            switch (rslt)
            {
                case BBDialogResult.OK:
                    // The options path and the manager's saved folder both take the DMS folder's
                    // path, so OnOkExecute finds them equal and keeps this folder.
                    this.ReportOptionsVM.OutputFolder = this._batchMatchManager.ReportSaveDMSFolder.Path;
                    this._batchMatchManager.ReportSaveFolder = this._batchMatchManager.ReportSaveDMSFolder.Path;
                    break;
                case BBDialogResult.RequestedNonDMSFile:
                    // The local dialog starts at the current output folder only if that folder
                    // exists on disk, and otherwise gets null.
                    var initialPath = Directory.Exists(this.ReportOptionsVM.OutputFolder) ? this.ReportOptionsVM.OutputFolder : null;

                    var args = this.DialogService.ShowOpenFolder(fileBrowseTitle, initialPath, false);
                    if (args.Result == BBDialogResult.OK)
                    {
                        // Only the first selected path is used.
                        this._batchMatchManager.ReportSaveFolder = args.Paths[0];
                        this._batchMatchManager.OutputDMSFolder = null;
                        this.ReportOptionsVM.OutputFolder = args.Paths[0];
                    }

                    break;
            }
        }

        /// <summary>
        /// Keeps derived state in step with the options view model and ignores every other property
        /// name.
        /// </summary>
        private void ReportOptionsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReportOutputOptionsViewModel.SelectedReportFormat):
                    // A format whose DisplayValue is "HTML" gives ".html".
                    this.ReportExtension = string.Format(".{0}", this.ReportOptionsVM.SelectedReportFormat.DisplayValue.ToLower());
                    break;

                case nameof(ReportOutputOptionsViewModel.ReportTitle):
                // Title and folder feed OnOkCanExecute, so OK is re-queried when either changes.
                case nameof(ReportOutputOptionsViewModel.OutputFolder):
                    this.OkCommand.RaiseCanExecuteChanged();
                    break;
            }
        }
    }
}
