/*
 * Drives the summary-report dialog, in which the user picks documents, then report columns, then
 * filters and sorts, then output options. When the document list or page range changes,
 * RebuildColumnList hands the documents to the shared BatchSummaryManager and reads their markups.
 * AfterReadMarkups then rebuilds the column items from the manager's Model and reapplies the
 * checked states captured before the rebuild. Events from the column, sort and output child view
 * models push the checked columns back into the manager's Model and Configuration and refresh tab
 * enablement and the OK command. Configurations are saved and loaded as .bcf files through a DMS
 * dialog or a standard file dialog, and the _updatingOutputOrSort flag stops output and sort
 * updates from re-entering each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.Input;
using IAnalytics = Mirilix.Core.Utilities.Interfaces.IAnalytics;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Owns the column, filter, sort and output child view models and keeps them in step with one
    /// BatchSummaryManager; Dispose only closes the file selector.
    /// </summary>
    public class BatchSummaryViewModel : WindowViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Shared with every child view model; holds the documents, the Model (column definitions
        /// and per-document column data), the Configuration and EmptyColumns.
        /// </summary>
        private readonly BatchSummaryManager _batchSummaryManager;
        /// <summary>
        /// Checked state per column, keyed by (column text, column type string). It is captured
        /// from the column list before a rebuild and reapplied by FillColumnList; null means each
        /// definition's own Visible flag decides.
        /// </summary>
        private Dictionary<Tuple<string, string>, bool> _columnStates;
        /// <summary>
        /// Set when the first read seeded columns and sorts from the markups list, so that the next
        /// read clears sorts and may reset column states. LoadConfig clears it, and
        /// PageRangeUpdated suppresses it for one rebuild.
        /// </summary>
        private bool _reInitColumnStatesAndSorts;
        /// <summary>
        /// True until the first read in which the only document is the active one; that seeding
        /// from markups list settings happens at most once.
        /// </summary>
        private bool _canInitFromMarkupsList;
        /// <summary>
        /// Re-entrancy guard, set while this class updates the output or sort view models, so their
        /// notifications do not loop back into UpdateOutput or sort reordering.
        /// </summary>
        private bool _updatingOutputOrSort;
        /// <summary>
        /// Turns false once the user toggles any column's IsChecked and never turns back, so later
        /// document changes keep the user's choices instead of checking every column.
        /// </summary>
        private bool _canResetColumnStates;
        /// <summary>
        /// Set by document or page-range changes and consumed in AfterReadMarkups, where it allows
        /// all columns to be checked when no earlier states exist.
        /// </summary>
        private bool _documentCollectionUpdated;
        /// <summary>
        /// Read once at construction; it gates only IsFilterAndSortTabEnabled.
        /// </summary>
        private bool _isFilterFeatureEnabled;
        private readonly IEntitlementService              _entitlementService;
        private readonly IShowMessage                     _messageManager;
        private readonly IWinDMSManager                   _dmsManager;

        #endregion

        #region Properties

        public BatchSummaryColumnsViewModel BatchSummaryColumnsVM { get; }
        
        public BatchSummaryOutputViewModel ReportOptionsVM { get; }

        public BatchSummaryFilterViewModel FilterVm { get; }

        public BatchSummarySortViewModel SortVm { get; }

        /// <summary>
        /// Get the view-model for the document items
        /// </summary>
        public FileSelectorViewModel FilesViewModel { get; }

        public IBBCommand SaveConfigCommand { get; }

        public IBBCommand LoadConfigCommand { get; }

        #endregion

        #region Initilization

        /// <summary>
        /// Construction order matters: FilesViewModel and the column view model must exist before
        /// RebuildColumnList runs, while FilterVm, SortVm and ReportOptionsVM are created after it,
        /// which is why the rebuild path reaches them through null-conditional access.
        /// </summary>
        public BatchSummaryViewModel(BatchSummaryManager pBatchSummaryManager, Document pActiveDocument, 
                                     int pActivePage, List<int> pSelectedPages, IAnalytics pAnalytics,
                                     IEntitlementService   entitlementService,
                                     IShowMessage messageManager, InputManager inputManager,
                                     IWinDMSManager        dmsManager,
                                     FileSelectorViewModel pFileSelectorViewModel = null)
        {
            _dmsManager = dmsManager;
            _batchSummaryManager = pBatchSummaryManager;
            _columnStates = null;
            _reInitColumnStatesAndSorts = false;
            _canInitFromMarkupsList = true;
            _canResetColumnStates = true;
            _documentCollectionUpdated = false;
            // entitlementService is the only argument checked for null here, because the feature
            // checks below use it at once.
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
            _messageManager = messageManager;
            _isFilterFeatureEnabled = _entitlementService.IsFeatureEnabled("Reporting.SummaryFilterAndSort");

            var validator = new BatchSummaryFileValidator();
            // A selector passed in by the caller is used as is; otherwise one is built from the
            // active document, page and selected pages plus the manager's TempDocuments, with a
            // BatchSummaryFileValidator.
            FilesViewModel = pFileSelectorViewModel ?? new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, BatchOperationEnu.NotUsed, _dmsManager, CoreLoc.Translated.StrBatchSummary, pBatchSummaryManager.TempDocuments, validator);
            // Adding, removing or resetting documents rebuilds the column list; page-range edits
            // rebuild it while keeping the column states and sorts.
            FilesViewModel.DocItems.CollectionChanged += this.DocItems_CollectionChanged;
            FilesViewModel.PageRangeUpdated += PageRangeUpdated;

            //  init column items
            BatchSummaryColumnsVM = new BatchSummaryColumnsViewModel();
            // Starts unchecked; AfterReadMarkups decides later whether every column should be
            // checked.
            BatchSummaryColumnsVM.AllColumnsChecked = false;
            BatchSummaryColumnsVM.PropertyChanged += ColumnnsViewModel_PropertyChanged;
            BatchSummaryColumnsVM.ColumnItems.CollectionChanged += ColumnItems_CollectionChanged;

            // Both commands ignore their parameter.
            SaveConfigCommand = new RelayCommand<object>(e => { SaveConfig(); });
            LoadConfigCommand = new RelayCommand<object>(e => { LoadConfig(); });

            _selectedTabIndex = 0;

            var fileCount = FilesViewModel.DocItems.Count;
            // With no documents the column list stays empty and no markups are read.
            if (fileCount > 0)
                RebuildColumnList();

            // When the only document is the one open in the editor, the manager copies its markups
            // list filter and the dialog opens on tab index 2 instead of 0.
            if (fileCount == 1 && Redline.Core != null && FilesViewModel.DocItems[0].Document == Redline.Core.ActiveDocument) {
                _batchSummaryManager.SetMarkupsListFilterFromMarkupsList();
                _selectedTabIndex = 2;
            }

            // Both receive the document count as it is at construction; later count changes reach
            // only ReportOptionsVM, through DocItems_CollectionChanged.
            FilterVm = new BatchSummaryFilterViewModel(_batchSummaryManager, fileCount);
            // SortVm gets this view model so it can ask for sort choices and validity, and it
            // shares FilterVm's FilterItems.
            SortVm = new BatchSummarySortViewModel(_batchSummaryManager, this, fileCount, FilterVm.FilterItems);
            SortVm.SortItems.CollectionChanged += SortItems_CollectionChanged;
            
            // Without the Export.GenerateSummary feature, the Spaces flag is cleared from the
            // MarkupList format set, so the output options offer every MarkupList format except
            // Spaces.
            var outputs = _entitlementService.IsFeatureEnabled("Export.GenerateSummary") ? ReportFormat.MarkupList : ReportFormat.MarkupList & (~ReportFormat.Spaces);

            var allow2B     = APreferences.Keg.MarkupSummaryCanXMLSummaryToBBCloud;

            // XML-to-cloud output is added only when Export.GenerateSummary is enabled and either
            // the allow2B preference or the labs-estimates cloud feature is on.
            if (allow2B || _entitlementService.IsCloudFeatureEnabled("labs-estimates"))
            {
                if (_entitlementService.IsFeatureEnabled("Export.GenerateSummary"))
                {
                    outputs |= ReportFormat.XMLTOBBCLOUD;
                }
            }
            
            ReportOptionsVM = new BatchSummaryOutputViewModel(outputs, _batchSummaryManager, this, Title,
                fileCount, pAnalytics, _messageManager, inputManager, _dmsManager);
            // Subscribing before UpdateOutput means property changes raised by that first update
            // already refresh OK and CanSaveConfig.
            ReportOptionsVM.PropertyChanged += ReportOptionsVM_PropertyChanged;
            ReportOptionsVM.UpdateOutput();

            // Default the report title to the document name(s)
            if (FilesViewModel.DocItems.Any())
                ReportOptionsVM.InitReportTitle();

            // When EmptyColumns is null, the lifted comparison null > 0 is false, so the option
            // stays disabled.
            BatchSummaryColumnsVM.IsShowEmptyColumnsEnabled = _batchSummaryManager.EmptyColumns?.Count > 0;
        }

        /// <summary>
        /// Shows the empty-state message only when documents are loaded yet the markup read
        /// produced no columns; with no documents the message is cleared.
        /// </summary>
        private void AlertIfNoMarkupsLoaded()
        {
            if (FilesViewModel.DocItems.Any() && !BatchSummaryColumnsVM.HasColumns)
            {
                NoMarkupsAreLoaded = true;
                return;
            }
            NoMarkupsAreLoaded = false;
        }

        private void SortItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace are ignored because only changes to the item count can change
            // whether the later tabs are enabled.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateTabsIsValid();
            }
        }

        void ColumnItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                UpdateTabsIsValid();
            }
        }

        #endregion

        #region Implement IDisposable

        public void Dispose()
        {
            FilesViewModel.Close(false);
        }

        #endregion

        #region Validation

        /// <summary>
        /// The checks run in order and the first one that fails stops OK. Configuration is pushed
        /// into the manager only after the UI checks pass, and the output-file check runs last so
        /// nothing is accepted while the target file is in use.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            // prevent document tab navigation when zero page files are detected
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
                return;

            // Make sure report options have something to report
            if (!ReportOptionsVM.Validate())
                return;

            // Show a warning message if only "Empty Columns" are selected
            if (BatchSummaryColumnsVM.IsOnlyEmptyColumnsSelected)
            {
                ShowAlert(CoreLoc.Translated.WarnOnlyEmptySelected);
                return;
            }

            // Check whether filtered & sorted tab has any markups to build the report.
            if (!FilterVm.IsFilterAndSortTabValid) 
            {
                ShowAlert(CoreLoc.Translated.WarnStrBatchSummaryNoAnnotations);
                return;
            }

            // Can fail in the output-options step; the column and filter updates have already been
            // applied by then.
            if (!ViewModelsUpdateConfigs()) return;

            // doesn't allow to apply/report a markups list if the target file is in use.
            if (_batchSummaryManager.OutputFileInUse()) return;
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Writes the columns, then the filter, then the output options into the manager's
        /// configuration. The result reflects only the output step.
        /// </summary>
        public bool ViewModelsUpdateConfigs()
        {
            UpdateConfigColumns();
            FilterVm.UpdateConfig();
            return ReportOptionsVM.UpdateConfig();
        }

        /// <summary>
        /// OK needs at least one column and a selection that is not only empty columns.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return HasSelectedColumns;
        }

        #endregion

        #region Event Handlers

        public override sealed string Title => CoreLoc.Translated.StrMarkupSummary;

        /// <summary>
        /// Any change that alters the document set re-reads markups and refreshes what depends on
        /// the documents: empty-column availability, append-to-PDF availability, file count and the
        /// default report title.
        /// </summary>
        void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Tells AfterReadMarkups the documents changed, so it may check every column when
                // no earlier states exist.
                _documentCollectionUpdated = true;
                RebuildColumnList();
                BatchSummaryColumnsVM.IsShowEmptyColumnsEnabled = _batchSummaryManager.EmptyColumns?.Count > 0;
                ReportOptionsVM.UpdateAppendToCurrentPDFEnabled();
                ReportOptionsVM.FileCount = FilesViewModel.DocItems.Count;
                ReportOptionsVM.InitReportTitle();
            }
        }

        /// <summary>
        /// A page-range edit re-reads markups, but clearing _reInitColumnStatesAndSorts for the
        /// duration keeps AfterReadMarkups off its reset branch, so sorts and checked columns
        /// survive. The flag is restored afterwards.
        /// </summary>
        private void PageRangeUpdated(string pPageRange)
        {
            _documentCollectionUpdated = true;

            // When the pages are updated through the dialog, do not reset and regenerate the columns
            var saveFlag = _reInitColumnStatesAndSorts;
            _reInitColumnStatesAndSorts = false;
            RebuildColumnList();
            _reInitColumnStatesAndSorts = saveFlag;
            BatchSummaryColumnsVM.IsShowEmptyColumnsEnabled = _batchSummaryManager.EmptyColumns?.Count > 0;
        }

        /// <summary>
        /// The tab properties are computed and have no setters, so change notifications for them
        /// are raised here explicitly and OK is re-queried.
        /// </summary>
        public void UpdateTabsIsValid()
        {
            this.RaisePropertyChanged("IsFilterAndSortTabEnabled");
            this.RaisePropertyChanged("IsOutputTabEnabled");
            this.RaisePropertyChanged("CanSaveConfig");
            this.RaisePropertyChanged("IsColumnsTabEnabled");

            OkCommand.RaiseCanExecuteChanged();
        }
        #endregion 

        #region Show Message Dialog

        /// <summary>
        /// Always shows a warning icon with a single OK button, titled with the dialog title.
        /// </summary>
        public void ShowAlert(string pMessage = null)
        {
            DialogService.ShowAlert(Title, pMessage, AlertButtons.Ok, AlertIcons.Warning);
        }

        #endregion

        #region ConfigController

        /// <summary>
        /// Nothing is saved unless the output options validate. The DMS save dialog is tried first;
        /// None from it means the standard save dialog is used instead.
        /// </summary>
        private void SaveConfig()
        {
            if (!ReportOptionsVM.Validate()) return;
            
            string              configFile = "BatchConfig.bcf";
            BBDialogResult      result;
            ADMSDocument        dms;

            result = _dmsManager.SaveAsDialog(null, null, configFile, false, false, false, DMSFileFilterType.Custom, out dms, CoreLoc.Regional.StrBCFSuffix).ToBB();

            switch (result)
            {
                case BBDialogResult.OK:
                    // If the DMS dialog reports OK without a document, the default name
                    // BatchConfig.bcf is kept.
                    if (dms != null)
                    {
                        configFile = dms.LocalFileName;

                        // The extension is compared ignoring case, so a name already ending in the
                        // suffix in any case is kept, and any other extension is replaced, e.g.
                        // report.txt becomes report.bcf.
                        if (string.Compare(Path.GetExtension(configFile), CoreLoc.Regional.StrBCFSuffix, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            configFile = Path.ChangeExtension(dms.LocalFileName, CoreLoc.Regional.StrBCFSuffix);
                        }
                    }
                    break;
                case BBDialogResult.None:
                    var filters = new[] {new FileDialogFilter(CoreLoc.Translated.StrBCFFiles, CoreLoc.Regional.StrBCFSuffix)};
                    var e = DialogService.ShowSaveFile(null, configFile, filters);
                    if (e.Result == BBDialogResult.Cancel)
                    {
                        return;
                    }
                    configFile = e.Path;
                    break;
                case BBDialogResult.Cancel:
                    return;
            }

            // The view models are written into the configuration just before saving; if the output
            // step fails, no file is written.
            if (!ViewModelsUpdateConfigs()) return;
            _batchSummaryManager.Configuration.SaveToFile(configFile);

            // Only a file chosen through DMS gets the check-in prompt; dms stays null on the
            // standard-dialog path.
            dms?.CheckInCommentDlg();
        }

        private void LoadConfig()
        {
            string                filename = null;
            List<ADMSDocument>    dms;
            // The DMS open dialog is tried first; None falls back to the standard open dialog and
            // Cancel aborts.
            var                   result   = _dmsManager.OpenFilesDialog(null, null, false, false, false, false, DMSFileFilterType.Custom, out dms, ".bcf").ToBB();

            switch (result)
            {
                case BBDialogResult.OK:
                    // OK is treated as at least one document chosen, and only the first one is
                    // used. The extension check ignores case, so Cfg.BCF is accepted.
                    filename = dms[0].LocalFileName;
                    if (string.Compare(Path.GetExtension(filename), ".bcf", true) != 0)
                    {
                        ShowAlert(CoreLoc.Translated.ErrStrPleaseChooseBCXFile);
                        return;
                    }
                    break;
                case BBDialogResult.None:
                    var filters = new[] {new FileDialogFilter(CoreLoc.Translated.StrBCFFiles, new[] {CoreLoc.Regional.StrBCFSuffix})};
                    var e = DialogService.ShowOpenFile(null, null, filters);
                    if (e.Result != BBDialogResult.OK)
                    {
                        return;
                    }
                    // Only an OK result proceeds, and only the first selected path is loaded.
                    filename = e.Paths[0];
                    break;
                case BBDialogResult.Cancel:
                    return;
            }
            LoadConfig(filename);

            // After the configuration replaces the manager's, sort items are rebuilt from it, the
            // filter is refreshed, sorts are checked against the new filter items, and then output
            // options are refreshed and re-read from the configuration.
            SortVm.UpdateSortItemsFromConfig();
            FilterVm.UpdateFilter();
            SortVm.UpdateSort(FilterVm.FilterItems);
            
            ReportOptionsVM.UpdateOutput();
            ReportOptionsVM.InitFromConfig();

            // Recomputes the all-columns check state of the column list, passing false here where
            // the rebuild paths pass true.
            BatchSummaryColumnsVM.UpdateAllColumnsChecked(false);
            
        }

        /// <summary>
        /// Every output-option change refreshes OK and save availability. Turning on the spaces
        /// cover sheet makes the Space column the primary sort, either by moving its sort item to
        /// the top or by checking the column and inserting a new first sort item.
        /// </summary>
        private void ReportOptionsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged("CanSaveConfig");
            if (e.PropertyName == nameof(ReportOptionsVM.CreateSpacesCoverSheet) && ReportOptionsVM.CreateSpacesCoverSheet)
            {
                // Checking the column and inserting a sort item raise further notifications; the
                // guard keeps them from re-entering this block or UpdateOutput.
                if (_updatingOutputOrSort)
                    return;
                _updatingOutputOrSort = true;

                try
                {
                    var spaceSortItem = GetSpaceSortItem();
                    if (spaceSortItem != null)
                    {
                        SortVm.MoveSortItemToTop(spaceSortItem);
                    }
                    else
                    {
                        var spaceColumnItem = BatchSummaryColumnsVM.ColumnItems.FirstOrDefault(ci => ci.ColumnDescription.Key == "Space");
                        if (spaceColumnItem != null)
                        {
                            spaceColumnItem.IsChecked = true;
                            spaceSortItem = new BatchSummarySortItem(SortVm, spaceColumnItem.Name, true, false);
                            SortVm.SortItems.Insert(0, spaceSortItem);
                            // The item that was first before the insert is now at index 1 and is
                            // marked removable, since it is no longer the primary sort.
                            SortVm.SortItems[1].CanRemove = true;
                        }
                    }
                }
                finally
                {
                    // Resets the guard even if reordering throws, so later output changes are not
                    // ignored.
                    _updatingOutputOrSort = false;
                }
            }
        }

        /// <summary>
        /// Columns go into the configuration first, then the filter is refreshed and sorts are
        /// checked against its items. Output is skipped while the guard is set, so an update
        /// started from the output or sort side does not call back into it.
        /// </summary>
        public void  UpdateConfigAndViewModels()
        {
            UpdateConfigColumns();
            FilterVm?.UpdateFilter();
            SortVm?.UpdateSort(FilterVm?.FilterItems);

            if (!_updatingOutputOrSort)
                ReportOptionsVM?.UpdateOutput();
        }

        public bool HasColumns => BatchSummaryColumnsVM.HasColumns;
        /// <summary>
        /// Matches by display name and takes the first match when names repeat; returns null when
        /// no column has that name.
        /// </summary>
        public BatchSummaryColumnItem FirstColumnWithName(string pName) => BatchSummaryColumnsVM.ColumnItems.FirstOrDefault(ci => ci.Name == pName);
        /// <summary>
        /// A sort is valid only when its column exists and is checked, so unchecking a column makes
        /// its sort invalid.
        /// </summary>
        public bool IsValidSort(string pSortName)
        {
            BatchSummaryColumnItem columnItem = FirstColumnWithName(pSortName);
            return columnItem != null && columnItem.IsChecked;
        }

        public bool IsColumnsTabEnabled => BatchSummaryColumnsVM.HasColumns;
        public bool HasSelectedColumns => BatchSummaryColumnsVM.HasColumns && !BatchSummaryColumnsVM.IsOnlyEmptyColumnsSelected;

        /// <summary>
        /// The filter and sort tab also needs the SummaryFilterAndSort entitlement read at
        /// construction.
        /// </summary>
        public bool IsFilterAndSortTabEnabled => HasSelectedColumns && _isFilterFeatureEnabled;
        /// <summary>
        /// The output tab, and so saving a configuration, also needs at least one sort item.
        /// </summary>
        public bool IsOutputTabEnabled => HasSelectedColumns && SortVm.SortItems.Count > 0;
        public bool CanSaveConfig => IsOutputTabEnabled;

        /// <summary>
        /// Unknown names give an empty key instead of null.
        /// </summary>
        public string GetColumnKeyForSort(string pSort) => FirstColumnWithName(pSort)?.ColumnDescription.Key ?? String.Empty;

        /// <summary>
        /// Turns the chosen sorts into (column key, display name) pairs in sort order and drops
        /// names with no column; e.g. sorts Subject and Gone, with only Subject present, give one
        /// pair.
        /// </summary>
        public List<Tuple<string, string>> GetColumnKeysAndDisplayStringsForSorts()
        {
            var retList = new List<Tuple<string, string>>();

            foreach (var sortString in Sorts)
            {
                var columnItem = FirstColumnWithName(sortString);
                if (columnItem != null)
                {
                    var keyName = new Tuple<string, string>(columnItem.ColumnDescription.Key, columnItem.Name);
                    retList.Add(keyName);
                }
            }
            return retList;
        }

        /// <summary>
        /// Takes the first item's choice even when it is empty, whereas Sorts skips empty choices.
        /// </summary>
        public string PrimarySort => SortVm.SortItems.Count > 0 ? SortVm.SortItems[0].SelectedSortChoice : string.Empty;

        public bool HasSorts => SortVm.SortItems.Count > 0;

        public List<string> Sorts => SortVm.SortItems.Where(s => !string.IsNullOrEmpty(s.SelectedSortChoice)).Select(s => s.SelectedSortChoice).ToList();
        /// <summary>
        /// Offers only checked columns whose sample is not the localized empty placeholder.
        /// CreateColumn uses that placeholder when a column has no per-document data, so empty
        /// columns cannot be sorted.
        /// </summary>
        public List<string> SortChoices
        {
            get
            {
                var sortChoices = new List<string>();
                foreach (var item in BatchSummaryColumnsVM.ColumnItems.Where(batchSummaryColumnItem => batchSummaryColumnItem.IsChecked && batchSummaryColumnItem.Sample != CoreLoc.Translated.StrEmpty))
                {
                    sortChoices.Add(item.Name);
                }
                return sortChoices;
            }
        }

        /// <summary>
        /// Finds the Space column by key, then the sort item whose choice equals that column's
        /// display name; null if either is missing.
        /// </summary>
        private BatchSummarySortItem GetSpaceSortItem()
        {
            BatchSummarySortItem spaceSortItem = null;
            var spaceColumnItem = BatchSummaryColumnsVM.ColumnItems.FirstOrDefault(ci => ci.ColumnDescription.Key == "Space");
            if (spaceColumnItem != null)
            {
                spaceSortItem = SortVm.SortItems.FirstOrDefault(si => si.SelectedSortChoice == spaceColumnItem.Name);
            }

            return spaceSortItem;
        }

        #endregion

        #region View Properties

        private bool _isOutputTabSelected;
        public bool IsOutputTabSelected
        {
            get { return _isOutputTabSelected; }
            set
            {
                if (_isOutputTabSelected == value)
                    return;

                _isOutputTabSelected = value;
                this.RaisePropertyChanged("IsOutputTabSelected");
            }
        }

        /// <summary>
        /// Setting this does not raise a change notification; the constructor chooses the starting
        /// tab by setting the field directly.
        /// </summary>
        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get {return _selectedTabIndex;}
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                }
            }
        }


        private bool _overwriteExistingFile;
        public bool OverwriteExistingFile
        {
            get { return _overwriteExistingFile; }
            set
            {
                if (_overwriteExistingFile != value)
                {
                    _overwriteExistingFile = value;
                    this.RaisePropertyChanged("OverwriteExistingFile");
                }
            }
        }
        
        private bool _noMarkupsAreLoaded;
        /// <summary>
        /// Maintained by AlertIfNoMarkupsLoaded after each rebuild.
        /// </summary>
        public bool NoMarkupsAreLoaded
        {
            get { return _noMarkupsAreLoaded; }
            set
            {
                if (_noMarkupsAreLoaded != value)
                {
                    _noMarkupsAreLoaded = value;
                    this.RaisePropertyChanged(nameof(NoMarkupsAreLoaded));
                }
            }
        }

        #endregion

        #region Rebuild Column list
        /// <summary>
        /// Rebuilds Model.Columns in the display order of the column items, with Visible taken from
        /// each item's checked state. When empty columns are hidden they are not among the items,
        /// so they are appended to keep the model complete.
        /// </summary>
        public void UpdateConfigColumns()
        {
            _batchSummaryManager.Model.Columns.Clear();
            foreach (var ci in BatchSummaryColumnsVM.ColumnItems)
            {
                ci.ColumnDescription.Visible = ci.IsChecked;
                _batchSummaryManager.Model.Columns.Add(ci.ColumnDescription);
            }
            if (_batchSummaryManager.EmptyColumns != null && !BatchSummaryColumnsVM.ShowEmptyColumns)
            {
                foreach (var emptyColumns in _batchSummaryManager.EmptyColumns)
                {
                    _batchSummaryManager.Model.Columns.Add(emptyColumns);
                }
            }

            _batchSummaryManager.Configuration.Columns = _batchSummaryManager.Model.Columns.Where(c => c.Visible).Select(i => new BatchSummaryColumnConfiguration(i.Key, i.Text, i.ColumnType)).ToList();
            // map column items to multi document columns 
            _batchSummaryManager.Configuration.Columns.Clear();
            // Next slot for a checked column's per-document data; checked columns are moved to the
            // front in display order. E.g. checked items C, A with data order A, B, C: C moves to
            // 0 giving C, A, B, then A is already at 1, leaving C, A, B.
            var counter = 0;
            foreach (var ci in BatchSummaryColumnsVM.ColumnItems.Where(c => c.IsChecked))
            {
                _batchSummaryManager.Configuration.Columns.Add(new BatchSummaryColumnConfiguration(ci.ColumnDescription.Key, ci.ColumnDescription.Text, ci.ColumnDescription.ColumnType));

                // Per-document data is matched by column key; checked columns with no data get no
                // slot.
                var idx                = _batchSummaryManager.Model.MultiDocumentColumns.FindIndex(x => x.ColumnDescription.Key.Equals(ci.ColumnDescription.Key));
                if (idx != -1)
                {
                    var data = _batchSummaryManager.Model.MultiDocumentColumns[idx];

                    _batchSummaryManager.Model.MultiDocumentColumns.RemoveAt(idx);

                    // assume that the checked columns are always in the same order as the multi-doc columns
                    _batchSummaryManager.Model.MultiDocumentColumns.Insert(counter++, data);
                }
            }

            // save off empty column state
            _batchSummaryManager.Configuration.ShowEmptyColumns = BatchSummaryColumnsVM.ShowEmptyColumns;
        }

        /// <summary>
        /// Clears the manager's documents, captures the current checked states, and clears the
        /// column items before reading again. The filter cache update is told whether the document
        /// list is now empty.
        /// </summary>
        private void RebuildColumnList()
        {
            _batchSummaryManager.Documents = new List<IPageRangeDocItem>();
            _columnStates = BatchSummaryColumnsVM.GetColumnStates();
            FilterVm?.UpdateMarkupFilterCache(FilesViewModel.DocItems.Count == 0);
            BatchSummaryColumnsVM.Clear();

            // With no documents the captured states are discarded, so a later non-empty document
            // list starts from defaults.
            if (FilesViewModel.DocItems.Count == 0)
            {
                _columnStates = null;
                BatchSummaryColumnsVM.UpdateColumnsEnabled();
                BatchSummaryColumnsVM.UpdateAllColumnsChecked(true);
                AlertIfNoMarkupsLoaded();
                return;
            }

            foreach (var item in FilesViewModel.DocItems)
            {
                 _batchSummaryManager.Documents.Add(item);
            }

            // AfterReadMarkups removes this subscription itself, so one rebuild gets one callback.
            _batchSummaryManager.AfterReadMarkups += AfterReadMarkups;

            var dlgVM = new DialogProgressViewModel(CoreLoc.Translated.StrBatchSummary, false);
            // With a dialog service, ReadMarkup runs and this method does not invoke
            // AfterReadMarkups itself; a false result leaves without updating the configuration
            // columns. Without one, DoReadMarkup runs with the progress view model and the
            // callback is invoked directly.
            if (dlgVM.DialogService != null)
            {
                if (!_batchSummaryManager.ReadMarkup()) return;
            }
            else
            {
                _batchSummaryManager.DoReadMarkup(dlgVM);
                _batchSummaryManager.AfterReadMarkups?.Invoke();
            }

            // Pushes the rebuilt column state into the manager's configuration and updates the
            // no-markups message.
            UpdateConfigColumns();
            AlertIfNoMarkupsLoaded();
        }
        /// <summary>
        /// Rebuilds the column list from what was read, choosing the initial checked states, and
        /// then resyncs the filter, sort and output view models.
        /// </summary>
        public void AfterReadMarkups()
        {
            _batchSummaryManager.AfterReadMarkups -= AfterReadMarkups;
            _batchSummaryManager.SetColumnWidths();

            // intialize the column states based on if there is an active document or the document collection changed
            bool enableAllColumns = (Redline.Core != null && Redline.Core.ActiveDocument == null) || _documentCollectionUpdated;
            enableAllColumns = enableAllColumns && (_columnStates == null);
            _documentCollectionUpdated = false;

            // First read where the active document is the only one: columns start unchecked, the
            // markups list's hidden columns and sort are applied, and the next read is set up to
            // reset.
            if (_canInitFromMarkupsList && FilesViewModel.DocItems.Count == 1 && FilesViewModel.DocItems[0].Document == _batchSummaryManager.ActiveDocument)
            {
                // initialize the column states based on markups list settings when the current document is the only member of the docitems collection 
                BatchSummaryColumnsVM.AllColumnsChecked = false;
                _canInitFromMarkupsList = false;
                _reInitColumnStatesAndSorts = true;
                _batchSummaryManager.ExcludeHiddenColumns();
                _batchSummaryManager.ApplySort();
            }
            else if (_reInitColumnStatesAndSorts)
            {
                // reset column states because the docitems collection changed
                _reInitColumnStatesAndSorts = false;
                if (SortVm.CanClearSorts) 
                    SortVm.SortItems.Clear();

                // if _canResetColumnStates is false, then the user has checked or unchecked one or more columns
                if (_canResetColumnStates)
                {
                    _columnStates = null;
                    enableAllColumns = true;
                }
            }
            else if (FilesViewModel.DocItems.Count == 1 && FilesViewModel.DocItems[0].Document == _batchSummaryManager.ActiveDocument)
            {
                _batchSummaryManager.ExcludeHiddenColumns();
            }

            FillColumnList(_columnStates);

            if (enableAllColumns)
            {
                BatchSummaryColumnsVM.AllColumnsChecked = true;
            }

            // Recomputed after the fill because the per-document data from this read decides which
            // columns are empty.
            _batchSummaryManager.EmptyColumns = GetEmptyColumns();

            // Restores the saved show-empty setting; changes to this property are handled by
            // ShowEmptyChanged, which adds or removes empty column items.
            BatchSummaryColumnsVM.ShowEmptyColumns = _batchSummaryManager.Configuration.ShowEmptyColumns;
            FilterVm?.ApplyMarkupFilterCache();
            UpdateConfigAndViewModels();

            // When the read produced no columns, the states are dropped and the column list's
            // enabled and all-checked states are reset.
            if (!BatchSummaryColumnsVM.HasColumns)
            {
                _columnStates = null;
                BatchSummaryColumnsVM.UpdateColumnsEnabled();               
                BatchSummaryColumnsVM.UpdateAllColumnsChecked(true);
            }
        }
        #endregion

        #region DataBindings to UI elements
        /// <summary>
        /// Check changes, all-check toggles and enabled changes resync the configuration and child
        /// view models and refresh the tabs; toggling empty columns adds or removes their items
        /// instead.
        /// </summary>
        void ColumnnsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BatchSummaryColumnsVM.ColumnItemIsCheckedUpdated) || e.PropertyName == nameof(BatchSummaryColumnsVM.AllColumnsChecked) || e.PropertyName == nameof(BatchSummaryColumnsVM.IsColumnsEnabled))
            {
                UpdateConfigAndViewModels();
                UpdateTabsIsValid();
            }
            else if (e.PropertyName == nameof(BatchSummaryColumnsVM.ShowEmptyColumns))
            {
                ShowEmptyChanged();
            }
        }
        public void BatchSummaryColumnItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BatchSummaryColumnItem.IsChecked))
            {
                // Any user check or uncheck stops later document changes from resetting column
                // states.
                _canResetColumnStates = false;
            }
        }

        /// <summary>
        /// With no snapshot the definition's Visible flag decides. Otherwise a column is checked
        /// only if its (text, type) key is in the snapshot and true, so a column that appears after
        /// the snapshot starts unchecked.
        /// </summary>
        private static bool IsColumnChecked(MarkupListColumnDefinition pMarkupListColumnDefinition, Dictionary<Tuple<string, string>, bool> pColumnStates)
        {
            var isChecked = pMarkupListColumnDefinition.Visible;
            if (pColumnStates == null)
            {
                return isChecked;
            }
            var type = BatchSummaryColumnItem.GetColumnType(pMarkupListColumnDefinition);
            var kvp = new Tuple<string, string>(pMarkupListColumnDefinition.Text, type);
            isChecked = pColumnStates.ContainsKey(kvp) && pColumnStates[kvp];
            return isChecked;
        }

        /// <summary>
        /// When empty columns are shown, every model column is listed in model order, using
        /// per-document data where it exists; data-less columns are listed in place if visible and
        /// appended at the end if not. Otherwise only columns with per-document data are listed, in
        /// that data's order.
        /// </summary>
        public void FillColumnList(Dictionary<Tuple<string, string>, bool> pColumnStates)
        {
            var columnItems = new List<BatchSummaryColumnItem>();
            if (BatchSummaryColumnsVM.ShowEmptyColumns)
            {
                var notVisible = new List<BatchSummaryColumnItem>();
                foreach (var column in _batchSummaryManager.Model.Columns)
                {
                    var colDef = _batchSummaryManager.Model.MultiDocumentColumns.Find(x => x.ColumnDescription.Key.Equals(column.Key));
                    if (colDef != null)
                    {
                        var isChecked = IsColumnChecked(colDef.ColumnDescription, pColumnStates);
                        var item = CreateColumn(colDef.ColumnDescription.Text, colDef, colDef.ColumnDescription, isChecked);
                        columnItems.Add(item);
                    }
                    else
                    {
                        var isChecked = IsColumnChecked(column, pColumnStates);
                        if (column.Visible)
                        {
                            var item = CreateColumn(column.Text, null, column, isChecked);
                            columnItems.Add(item);
                        }
                        else
                        {
                            notVisible.Add(CreateColumn(column.Text, null, column, isChecked));
                        }
                    }
                }
                notVisible.ForEach(x => columnItems.Add(x));
            }
            else
            {
                foreach (var multiDocColumn in _batchSummaryManager.Model.MultiDocumentColumns)
                {
                    var isChecked = IsColumnChecked(multiDocColumn.ColumnDescription, pColumnStates);
                    var item = CreateColumn(multiDocColumn.ColumnDescription.Text, multiDocColumn, multiDocColumn.ColumnDescription, isChecked);
                    columnItems.Add(item);
                }
            }
            BatchSummaryColumnsVM.SetColumns(columnItems);
            BatchSummaryColumnsVM.UpdateColumnsEnabled();
        }
        /// <summary>
        /// Builds one column item. The view element is Rectangle for Color columns, Image for
        /// CheckBox columns and TextBlock otherwise, and the sample comes from the per-document
        /// data or falls back to white and the localized empty placeholder.
        /// </summary>
        private BatchSummaryColumnItem CreateColumn(string pName, MultiDocColumn pMultiDocColumn, MarkupListColumnDefinition pMarkupListColumnDefinition, bool pIsChecked)
        {
            var dataType = "TextBlock";
            if (pMarkupListColumnDefinition.ColumnType.ToString() == nameof(MarkupListColumnType.Color))
            {
                dataType = "Rectangle";
            }
            else if (pMarkupListColumnDefinition.ColumnType.ToString() == nameof(MarkupListColumnType.CheckBox))
            {
                dataType = "Image";
            }

            var color = BBColor.White;
            if (pMultiDocColumn != null)
            {
                color = pMultiDocColumn.SampleData is MarkupColorDataItem ? ((MarkupColorDataItem) pMultiDocColumn.SampleData).Color : BBColor.White;
            }

            var     str  = pMultiDocColumn?.SampleData?.ToString() ?? CoreLoc.Translated.StrEmpty;
            string type = BatchSummaryColumnItem.GetColumnType(pMarkupListColumnDefinition);
            BatchSummaryColumnItem item = new BatchSummaryColumnItem(pName, str, type, dataType, pMarkupListColumnDefinition.Key, pIsChecked, color, 
                pMultiDocColumn, pMarkupListColumnDefinition);
            // Both this view model and the column list observe each item: this one to record user
            // edits, the list to track its own check state.
            item.PropertyChanged += BatchSummaryColumnItem_PropertyChanged;
            item.PropertyChanged += BatchSummaryColumnsVM.ColumnItem_PropertyChanged;
            return item;
        }

        /// <summary>
        /// Returns model columns with no matching per-document data, matched by description
        /// equality, e.g. model A, B, C with data for A and C gives B. With no per-document data at
        /// all, the result is empty, not every column.
        /// </summary>
        private List<MarkupListColumnDefinition> GetEmptyColumns()
        {
            List<MarkupListColumnDefinition>    retList = new List<MarkupListColumnDefinition>();
            if (_batchSummaryManager.Model.MultiDocumentColumns.Count == 0)
            {
                return retList;
            }
            foreach (var colDef in _batchSummaryManager.Model.Columns)
            {
                var found = _batchSummaryManager.Model.MultiDocumentColumns.Find(x => x.ColumnDescription.Equals(colDef));
                if (found == null)
                {
                    retList.Add(colDef);
                }
            }
            return retList;
        }

        public void UpdateSelectedFilters(IList pAddedItems, IList pRemovedItems, object pBBMultiSelectComboBox)
        {
            FilterVm.UpdateSelectedFilters(pAddedItems, pRemovedItems, pBBMultiSelectComboBox);
        }

        /// <summary>
        /// Loads a configuration, migrates or warns by version, then makes it the manager's
        /// configuration and maps its columns onto the current model. Matched columns become
        /// visible, keep their filters and have their sorts re-keyed, and unmatched ones are
        /// removed and reported.
        /// </summary>
        public void LoadConfig(string filename)
        {
            var config = BatchSummaryConfiguration.LoadFromFile(filename);

            if (config.Version < 3)
            {
                // Versions below 3 may lose some filtered columns; the warning appears only when
                // at least one was dropped.
                var tempCols = FilterOutColumnsUnableToMigrate(config.Version, config.Columns);
                if (tempCols.Count != config.Columns.Count)
                {
                    config.Columns = tempCols;
                    DialogService.ShowAlert(Title, CoreLoc.Translated.FilterConfigurationCreatedWithAnEarlierVersionOfRevuWarning, AlertButtons.Ok, AlertIcons.Information);
                }
            }

            if (config.Version > 3)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.FilterConfigurationCreatedWithALaterVersionOfRevuWarning, AlertButtons.Ok, AlertIcons.Information);
            }

            // Stamped as version 3 after the warnings, so a later save writes the current version.
            config.Version = 3;

            if (config != null)
            {
                var filterInfo = _batchSummaryManager.Model.FilterInfo;
                filterInfo.Clear();

                // A saved location that is not an existing folder is kept only if it lies under a
                // configured DMS source path; otherwise the current location is kept. An exception
                // while reading the DMS configurations counts as no match.
                if (!Directory.Exists(config.Location))
                {
                    var validADMSLocation = false;

                    try
                    {
                        foreach (var dms in _dmsManager.ADMSConfigs)
                        {
                            if (dms.DMS.SourcePath != null && config.Location.Contains(dms.DMS.SourcePath))
                            {
                                validADMSLocation = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (!validADMSLocation)
                    {
                        config.Location = _batchSummaryManager.Configuration.Location;
                    }
                }

                _batchSummaryManager.Configuration = config;

                // All model columns are hidden first, so only columns named in the configuration
                // end up visible.
                foreach (var colDef in _batchSummaryManager.Model.Columns)
                {
                    colDef.Visible = false;
                }
                var colStates = new Dictionary<Tuple<string, string>, bool>();
                var columnFound = false;
                var tempConfigColumns = new List<BatchSummaryColumnConfiguration>();
                var columnNames = new List<string>();

                foreach (var columnConfig in config.Columns)
                {
                    // Matches by key, or for custom columns by the same type and name, since
                    // custom column keys can differ between documents.
                    var colDef = _batchSummaryManager.Model.Columns.FirstOrDefault(i=>i.Key.Equals(columnConfig.Key) || (i.IsCustom && i.ColumnType == columnConfig.Type && i.Text.Equals(columnConfig.Name)));
                    // Find any custom columns, map to configuration setting, and set to visible

                    if (colDef != null)
                    {
                        var type = BatchSummaryColumnItem.GetColumnType(colDef);
                        var kvp = new Tuple<string, string>(columnConfig.Name, type);
                        // Filter-only columns stay visible in the model but are recorded as
                        // unchecked.
                        colStates[kvp] = !columnConfig.FilterOnly;
                        columnNames.Add(columnConfig.Name);
                        colDef.Visible = true;

                        var multiDocCol = _batchSummaryManager.Model.MultiDocumentColumns.FirstOrDefault(x => x.ColumnDescription.Key.Equals(colDef.Key));
                        // A matched column with no per-document data is empty, so empty columns
                        // are turned on to show it.
                        if (multiDocCol == null)
                        {
                                columnFound = true;
                        }
                        else
                        {
                            // apply the filter
                            if (columnConfig.Filter != null)
                            {
                                filterInfo.SetFilter3(colDef, columnConfig.Filter);
                                filterInfo.ColumnsFiltered[colDef] = true;
                                     
                            }
                            // Sorts saved under the configuration key are re-keyed to the model
                            // column's key, so a custom column matched by name still sorts.
                            var sortIndex = _batchSummaryManager.Configuration.Sorts.FindIndex(i => i.Item1.Equals(columnConfig.Key));
                            if (sortIndex >= 0)
                            {
                                var sort = _batchSummaryManager.Configuration.Sorts[sortIndex];
                                _batchSummaryManager.Configuration.Sorts[sortIndex] = new Tuple<string, bool>(colDef.Key, sort.Item2);
                            }
                        }
                    }
                    else
                    {
                        tempConfigColumns.Add(columnConfig);
                    }
                }

                // Turning this on here means the list filled next also includes empty columns.
                if (columnFound || config.ShowEmptyColumns)
                {
                    BatchSummaryColumnsVM.ShowEmptyColumns = true;
                }

                // make sure we don't have sorted columns that don't exist.
                _batchSummaryManager.Configuration.Sorts.RemoveAll(i=>_batchSummaryManager.Model.Columns.All(c=>c.Key != i.Item1));

                // put the custom columns in the list
                FillColumnList(colStates);
                
                // Puts the column items in the order the configuration listed them.
                BatchSummaryColumnsVM.OrderColumns(columnNames);

                // Unmatched columns are removed from the new configuration and named in one
                // warning, e.g. Cost and Layer produce the message followed by "Cost, Layer.".
                if (tempConfigColumns.Count > 0)
                {
                    // remove the unmatched columns from the configuration
                    tempConfigColumns.ForEach(x => _batchSummaryManager.Configuration.Columns.Remove(x));

                    var temp = string.Join(", ", tempConfigColumns.Select(x => x.Name).ToArray());
                    var message = CoreLoc.Translated.WarnNoCofigColumnMatch + temp + $".";
                    ShowAlert(message);

                }

                // Keeps the next markup read from resetting the sorts and column states just
                // loaded.
                _reInitColumnStatesAndSorts = false;
            }
        }

        /// <summary>
        /// For configurations older than version 2, drops CheckBox, Date and Integer columns and
        /// columns named Creation Date or Date, but only when they carry a filter. The same columns
        /// without a filter are kept, and version 2 passes through unchanged.
        /// </summary>
        private List<BatchSummaryColumnConfiguration> FilterOutColumnsUnableToMigrate(int configVersion, List<BatchSummaryColumnConfiguration> columns)
        {
            if (configVersion < 2)
            {
                return columns.Where(c => c.Type != MarkupListColumnType.CheckBox || c.Filter == null)
                              .Where(c => c.Type != MarkupListColumnType.Date    || c.Filter == null)
                              .Where(c => c.Type != MarkupListColumnType.Integer || c.Filter == null)
                              .Where(c => c.Name != "Creation Date" || c.Filter == null)
                              .Where(c => c.Name != "Date" || c.Filter == null)
                              .ToList();
            }
            return columns;
        }

        private bool IsChecked(MarkupListColumnDefinition pMarkupListColumnDefinition)
        {
            return pMarkupListColumnDefinition.Visible;
        }

        /// <summary>
        /// Showing empty columns appends an item for each one, checked when its definition is
        /// visible. Hiding them removes the items whose description is in EmptyColumns. Either way,
        /// the all-checked state is recomputed afterwards.
        /// </summary>
        public void ShowEmptyChanged()
        {
            if (BatchSummaryColumnsVM.ShowEmptyColumns)
            {
                var emptyColumns = new List<BatchSummaryColumnItem>();
                _batchSummaryManager.EmptyColumns.ForEach(x => { emptyColumns.Add(CreateColumn(x.Text, null, x, IsChecked(x))); });
                BatchSummaryColumnsVM.ColumnItems.AddRange(emptyColumns);
            }
            else
            {
                List<int> removeIndices = new List<int>();
                // Every column item is checked, including the first one.
                // Indices are collected from highest to lowest.
                for (int i = BatchSummaryColumnsVM.ColumnItems.Count - 1; i >= 0; i--)
                {
                    if (_batchSummaryManager.EmptyColumns.Contains(BatchSummaryColumnsVM.ColumnItems[i].ColumnDescription))
                    {
                        removeIndices.Add(i);
                    }
                }
                BatchSummaryColumnsVM.RemoveColumns(removeIndices);
            }
            BatchSummaryColumnsVM.UpdateAllColumnsChecked(true);
        }
        #endregion

        /// <summary>
        /// Refreshes the output options after a sort change, unless an update started here is
        /// already running.
        /// </summary>
        public void SortItemChanged()
        {
            if (!_updatingOutputOrSort)
            {
                _updatingOutputOrSort = true;
                ReportOptionsVM?.UpdateOutput();
                _updatingOutputOrSort = false;
            }
        }

        /// <summary>
        /// Same as SortItemChanged, for a removed sort item.
        /// </summary>
        public void SortItemRemoved()
        {
            if (!_updatingOutputOrSort)
            {
                _updatingOutputOrSort = true;
                ReportOptionsVM?.UpdateOutput();
                _updatingOutputOrSort = false;
            }
        }
    }
}
