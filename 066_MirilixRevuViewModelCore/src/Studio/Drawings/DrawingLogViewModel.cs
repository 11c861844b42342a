/*
 * Presents drawing sheet versions as an explorer list with seven lazily built columns, an optional
 * filter that keeps only the highest publish version of each sheet, and an action menu with
 * refresh and export entries. CreateItems awaits the source, rebuilds the map from sheet id to
 * latest publish version, and then runs FilterAndSort on a worker thread to apply every filter and
 * order the rows by drawing number and publish version. GetFilter reads that map, so it must be
 * built from the current batch before any filter runs; CreateItems does this first. Changing
 * ShowLatestVersionOnly records an analytics event, refreshes the items and raises a change notice
 * for Items.
 */
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Columns;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Mirilix.Core.Studio.Logging.ProjectLogs;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings
{
    public class DrawingLogViewModel : ExplorerViewModel, IDrawingsChildTabViewModel, IExplorerFilter
    {
        /// <summary>
        /// Each column is made only when its property is first read, so the virtual Create methods
        /// run after construction has finished, not inside the constructor.
        /// </summary>
        private readonly Lazy<IExplorerColumnViewModel> _versionColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateIssuedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateCreatedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _drawingNumberColumn;
        private readonly Lazy<IExplorerColumnViewModel> _disciplineColumn;
        private readonly Lazy<IExplorerColumnViewModel> _revisionColumn;
        private readonly Lazy<IExplorerColumnViewModel> _titleColumn;
        private readonly IDrawingsMenuItemFactory _menuItemFactory;
        private readonly IDrawingProvider _drawingProvider;
        private readonly IFilingCabinetProvider _cabinetProvider;
        private readonly Mirilix.Studio.Client.SDK.Projects.IStudioProject _project;
        private readonly IServicesUpdater _servicesUpdater;

        private bool _isSelected;
        private bool _showLatestVersionOnly;
        /// <summary>
        /// Maps sheet id to the highest publish version seen. It is null until LatestSheetVersions
        /// is first read or a non-empty batch reaches CreateItems, and each non-empty batch
        /// replaces it.
        /// </summary>
        private Dictionary<string, int> _latestSheetVersions;
        private List<IMenuItemViewModel> _topLevelMenuItems;

        public DrawingLogViewModel(Mirilix.Studio.Client.SDK.Projects.IExplorerPreferences pExplorerPreferences,
                                   IStudioProjectViewModel projectViewModel,
                                   IDrawingsActivityViewModel activity,
                                   IDrawingsMenuItemFactory menuItemFactory)
            : base(pExplorerPreferences)
        {
            // The project and the menu factory are read by the label, the menus and the export
            // item, so null is rejected up front.
            ProjectViewModel = projectViewModel ?? throw new ArgumentNullException(nameof(projectViewModel));
            _menuItemFactory = menuItemFactory ?? throw new ArgumentNullException(nameof(menuItemFactory));
            Activity = activity;

            // The providers are read once here; if the project is null they stay null for the life
            // of this view model.
            _project = projectViewModel.Project;
            _cabinetProvider = _project?.FilingCabinetProvider;
            _drawingProvider = _project?.DrawingProvider;
            _servicesUpdater = _project?.ServicesUpdater;

            // Default Lazy instances are thread-safe, so concurrent first reads of a column
            // property still create only one column.
            _versionColumn = new Lazy<IExplorerColumnViewModel>(CreateVersionColumn);
            _dateIssuedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateIssuedColumn);
            _dateCreatedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateCreatedColumn);
            _drawingNumberColumn = new Lazy<IExplorerColumnViewModel>(CreateDrawingNumberColumn);
            _disciplineColumn = new Lazy<IExplorerColumnViewModel>(CreateDisciplineColumn);
            _revisionColumn = new Lazy<IExplorerColumnViewModel>(CreateRevisionColumn);
            _titleColumn = new Lazy<IExplorerColumnViewModel>(CreateTitleColumn);
        }

        public IDrawingsActivityViewModel Activity { get; }
        public bool ShowLatestVersionOnly
        {
            get => _showLatestVersionOnly;
            set
            {
                // The guard stops repeated analytics events and needless refreshes when the same
                // value is assigned again.
                if (value != _showLatestVersionOnly)
                {
                    ProjectViewModel.AnalyticsData.TrackEvent(Category_LogFilterInterface,
                        value ? "LogShowLatest" : "LogShowAll");

                    // The field is set before RefreshItems, so anything the refresh reads through
                    // FilterToggle already sees the new value.
                    _showLatestVersionOnly = value;
                    RefreshItems();
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }
        /// <summary>
        /// Falls back to building the map from Items when CreateItems has not filled it yet.
        /// </summary>
        public Dictionary<string, int> LatestSheetVersions => _latestSheetVersions ?? (_latestSheetVersions = GetLatestSheetVersions(Items));

        public IStudioProjectViewModel ProjectViewModel { get; }

        /// <summary>
        /// DrawingTitleColumn and TitleColumn both return the same title column instance.
        /// </summary>
        public IExplorerColumnViewModel DrawingNumberColumn => _drawingNumberColumn.Value;
        public IExplorerColumnViewModel DisciplineColumn => _disciplineColumn.Value;
        public IExplorerColumnViewModel DateIssuedColumn => _dateIssuedColumn.Value;
        public IExplorerColumnViewModel DrawingTitleColumn => _titleColumn.Value;
        public IExplorerColumnViewModel VersionColumn => _versionColumn.Value;
        public IExplorerColumnViewModel DateCreatedColumn => _dateCreatedColumn.Value;
        public IExplorerColumnViewModel RevisionColumn => _revisionColumn.Value;
        public IExplorerColumnViewModel TitleColumn => _titleColumn.Value;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public string Name => CoreLoc.Translated.StrDrawingLog;

        /// <summary>
        /// Reading each property here forces its lazy column to be created. DrawingTitleColumn is
        /// not listed, but it shares its instance with TitleColumn.
        /// </summary>
        protected override IList<IExplorerColumnViewModel> CreateColumns()
            => new[] { DrawingNumberColumn, DisciplineColumn, RevisionColumn, DateIssuedColumn,
                DateCreatedColumn, VersionColumn, TitleColumn };

        protected virtual IExplorerColumnViewModel CreateVersionColumn() => new VersionColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateRevisionColumn() => new RevisionColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateDisciplineColumn() => new DisciplineColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateDateIssuedColumn() => new DateIssuedColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateDrawingNumberColumn() => new DrawingNumberColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateDateCreatedColumn() => new DateCreatedColumnViewModel();
        protected virtual IExplorerColumnViewModel CreateTitleColumn() => new TitleColumnViewModel();

        /// <summary>
        /// The base menu is built first. Item visibility is then checked once, so menu.Items does
        /// not change later when a command's CanExecute changes.
        /// </summary>
        protected override ActionMenuViewModel CreateActionMenu()
        {
            var menu = base.CreateActionMenu();
            InitializeTopLevelMenuItems();
            menu.Items = GetVisibleTopLevelMenuItems();
            return menu;
        }

        private void InitializeTopLevelMenuItems()
        {
            _topLevelMenuItems = new List<IMenuItemViewModel>()
            {
                _menuItemFactory.CreateRefresh(),
                _menuItemFactory.CreateExportLog(),
            };
        }

        private List<IMenuItemViewModel> GetVisibleTopLevelMenuItems()
        {
            var visibleMenuItems = new List<IMenuItemViewModel>();

            foreach (var menuItemViewModel in _topLevelMenuItems)
            {
                // An item stays if its command can run now or if it asks to be shown while
                // disabled. An item that can't run and has IsVisibleWhenDisabled set to false is
                // dropped.
                if (menuItemViewModel.Command.CanExecute(null) || menuItemViewModel.IsVisibleWhenDisabled)
                    visibleMenuItems.Add(menuItemViewModel);
            }

            return visibleMenuItems;
        }

        /// <summary>
        /// With no project or an offline project, the label shows the last update time. When the
        /// project is online and a download is pending, it shows a percentage instead. For example,
        /// 1 of 3 completed gives 33.33, which the "0" format renders as 33%. An "exporting" prefix
        /// is added while any export is active.
        /// </summary>
        private string GetUpdateLabel()
        {
            var lastUpdateString = _cabinetProvider.LastUpdated.ToLocalTime().ToString("g"); //General date/time pattern (short time).
            var progress = _drawingProvider.Progress;
            // With a null project, the lifted comparison null > 0 is false, so no prefix is added.
            var exporting = ProjectViewModel.Project?.DrawingsExporter.ActiveExports > 0 ? CoreLoc.Translated.StrExporting + " / " : string.Empty;

            // Comparing with != true treats a null project the same as an offline one.
            return ProjectViewModel.Project?.Online() != true
                ? exporting + CoreLoc.Translated.StrLastUpdatedColon + " " + lastUpdateString
                : progress.Total > 0 //Project online.
                    ? exporting + $"{CoreLoc.Translated.StrDownloading1} {100f * progress.Completed / progress.Total:0}%"
                    : exporting + CoreLoc.Translated.StrLastUpdatedColon + " " + lastUpdateString;
        }

        public override bool FilterToggle => ShowLatestVersionOnly;

        /// <summary>
        /// Keeps a row only when its publish version equals the recorded maximum for its sheet. For
        /// example, if sheet S has versions 1, 2 and 3, only the version 3 row passes.
        /// </summary>
        public override Func<IStudioItemViewModel, bool> GetFilter() => item =>
        {
            var drawing = (item as LogItemViewModel);

            return drawing.VersionInfo.PublishVersion == LatestSheetVersions[drawing.VersionInfo.SheetId];
        };

        protected override async Task<IReadOnlyList<IStudioItemViewModel>> CreateItems(
            INotifyTask<IEnumerable<IStudioItemViewModel>> source, IExplorerColumnViewModel column,
            IEnumerable<Func<IStudioItemViewModel, bool>> filters, CancellationToken token)
        {
            // A null source yields null, while an empty or null result from the source is returned
            // as it stands.
            if (source == null) return null;

            var result = await source.Task.WithCancellation(token);
            // The token is checked again after the wait, so a cancelled load yields null instead
            // of items.
            if (token.IsCancellationRequested)
                return null;

            var items = result?.ToList();
            if (items == null || !items.Any())
                return items;

            // The map is built before the worker starts, so the latest-version filter running
            // inside FilterAndSort sees the map for this batch.
            _latestSheetVersions = GetLatestSheetVersions(items);
            // Filtering and sorting are moved off the calling thread.
            return await Task.Run(() => FilterAndSort(items, filters, token));
        }

        /// <summary>
        /// Returns null on cancellation. A row must pass every filter, and null or empty filters
        /// skip filtering. The stable ordering sorts by drawing number, then by ascending publish
        /// version; for example, A-101 v2, A-100 v3 and A-101 v1 come out as A-100 v3, A-101 v1,
        /// A-101 v2.
        /// </summary>
        internal static IReadOnlyList<IStudioItemViewModel> FilterAndSort(List<IStudioItemViewModel> items, IEnumerable<Func<IStudioItemViewModel, bool>> filters, CancellationToken token)
        {
            //Apply filters
            if (filters != null && filters.Any())
            {
                var filteredItems = new List<IStudioItemViewModel>();

                foreach (var item in items)
                {
                    if (token.IsCancellationRequested)
                        return null;

                    if (filters.All(f => f(item)))
                        filteredItems.Add(item);
                }

                items = filteredItems;
            }

            //Sort
            try
            {
                return items
                    .OrderBy(x => (x as LogItemViewModel).VersionInfo.DrawingNumber)
                    .ThenBy(x => (x as LogItemViewModel).VersionInfo.PublishVersion)
                    .ToList();
            }
            catch (Exception ex) when (ex.Contains<OperationCanceledException>())
            {
                return null;
            }
        }

        /// <summary>
        /// Only items that are DrawingItemViewModel instances are counted, and each sheet keeps its
        /// largest version. For example, versions 2, 5 and 3 for sheet S give S → 5.
        /// </summary>
        private Dictionary<string, int> GetLatestSheetVersions(IEnumerable<IStudioItemViewModel> items)
        {
            var sheetVersion = new Dictionary<string, int>();
            foreach (var item in items)
            {
                if (item is DrawingItemViewModel drawing)
                {
                    if (!sheetVersion.ContainsKey(drawing.VersionInfo.SheetId))
                        sheetVersion.Add(drawing.VersionInfo.SheetId, drawing.VersionInfo.PublishVersion.Value);
                    else if (sheetVersion[drawing.VersionInfo.SheetId] < drawing.VersionInfo.PublishVersion.Value)
                        sheetVersion[drawing.VersionInfo.SheetId] = drawing.VersionInfo.PublishVersion.Value;
                }
            }

            return sheetVersion;
        }

        /// <summary>
        /// Holds one file dialog filter, whose name and suffix come from the regional CSV strings.
        /// </summary>
        private static readonly FileDialogFilter[] _fileFilters =
        {
            new FileDialogFilter(CoreLoc.Regional.StrCSV, new[] { CoreLoc.Regional.StrCSVSuffix })
        };
    }
}
