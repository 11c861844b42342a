/*
 * Backs the drawings tab of a studio project dashboard. It lazily builds one drawing collection,
 * then an explorer tab and a log tab that both read from it. It keeps a status label and a refresh
 * command in step with the project's online state, service updates, filing cabinet updates,
 * download progress and exports. Each event handler posts its work to the main thread before it
 * changes bound properties. Sheet navigation searches the explorer's unfiltered items by sheet id
 * to find the next and previous sheets, the first and last sheets, the index and the count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using EventArgs = System.EventArgs;
    public class DrawingTabViewModel : StudioItemViewModel, IDashboardChildTabViewModel, IDrawingsActivityViewModel, IDrawingNavigationManager
    {
        private DrawingExplorerViewModel _explorer;
        private DrawingCollectionViewModel _drawings;
        private IMenuItemViewModel _forReviewLinkViewModel;
        public event EventHandler SelectionChanged;

        private DrawingLogViewModel _drawingLog;
        private bool _isSelected;
        /// <summary>
        /// Static, so every instance shares one completed task for the icon path.
        /// </summary>
        private static INotifyTask<string> _icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

        /// <summary>
        /// Built on first read. Building it creates Explorer and DrawingLog, and through them
        /// Drawings, because each item task reads Drawings before its first await.
        /// </summary>
        public IEnumerable<IDrawingsChildTabViewModel> Tabs => _tabs ?? (_tabs = CreateTabs());
        public DrawingLogViewModel DrawingLog => _drawingLog ?? (_drawingLog = CreateDrawingLog());

        #region Child Variables

        private readonly IDrawingsMenuItemFactory _menuItemFactory;

        #endregion Child Variables

        #region Project Insight Variables

        private readonly IServicesUpdater _servicesUpdater;
        private IEnumerable<IDrawingsChildTabViewModel> _tabs;
        private IDrawingsChildTabViewModel _selectedTab;
        private readonly IFilingCabinetProvider _cabinetProvider;
        private readonly IDrawingProvider _drawingProvider;
        private readonly IDrawingExporter _drawingsExporter;
        private bool _isUpdating;
        private bool _isUpdateAvailable;
        private bool _isExporting;
        private string _label;
        #endregion Project Insight Variables

        public IDrawingsChildTabViewModel SelectedTab
        {
            get
            {
                // With no choice made yet, this falls back to the first tab, which CreateTabs
                // makes the explorer.
                return _selectedTab ?? (_selectedTab = Tabs.First());
            }
            set
            {
                // Null and re-selecting the current tab are ignored, so no analytics, property
                // change or SelectionChanged fires for them.
                if (value == null || _selectedTab == value)
                {
                    return;
                }
                if (value is DrawingLogViewModel)
                {
                    ProjectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Studio, "OpenLog");
                }
                // Every tab is cleared before the new one is marked, so only the new tab is left
                // flagged as selected.
                foreach (var tab in Tabs)
                {
                    tab.IsSelected = false;
                }
                _selectedTab = value;
                _selectedTab.IsSelected = true;
                RaisePropertyChanged(nameof(SelectedTab));
                RaiseSelectionChanged();
            }
        }

        public TabItemKeys Key => TabItemKeys.DrawingsManagement;

        #region Constructor

        public DrawingTabViewModel(IStudioProjectViewModel pProject, IProjectSettings pPreferences)
        {
            // pProject is required. pPreferences may be null because CreateExplorer and
            // CreateDrawingLog read it with a null-conditional.
            ProjectViewModel = pProject ?? throw new ArgumentNullException(nameof(pProject));
            Preferences = pPreferences;
            RefreshCommand = new RelayCommand<object>(OnRefreshExecute, OnRefreshCanExecute);

            _menuItemFactory = new DrawingsMenuItemFactory(ProjectViewModel, this);

            var project = ProjectViewModel.Project;
            project.OnlineChanged += OnProjectOnlineChanged;
            _servicesUpdater = project.ServicesUpdater;
            _servicesUpdater.UpdateInitiated += OnServicesUpdateInitiated;
            _servicesUpdater.UpdateCompleted += OnServicesUpdateCompleted;
            _cabinetProvider = project.FilingCabinetProvider;
            _cabinetProvider.UpdateCompleted += OnCabinetUpdateCompleted;
            _drawingProvider = project.DrawingProvider;
            _drawingProvider.ProgressChanged += OnDrawingProviderProgressChanged;
            _drawingsExporter = project.DrawingsExporter;
            _drawingsExporter.ExportInitiated += OnDrawingExportInitiated;
            _drawingsExporter.ExportCompleted += OnDrawingExportCompleted;
            // Seeds the flags from the current state, so an instance created during an update or
            // an export starts with the right label. A running update counts only when a user
            // request started it.
            _isUpdating = _servicesUpdater.IsUpdating && _servicesUpdater.LastInitiated.Origin.Type == UpdateOriginType.Request;
            _isExporting = _drawingsExporter.ActiveExports > 0;
            // Assigned last because CreateLabel reads the flags and providers set above. Writing
            // the field directly raises no PropertyChanged during construction.
            _label = CreateLabel();
        }

        #endregion Constructor

        #region Properties

        #region Children

        public override string Name => CoreLoc.Translated.StrDrawings;
        public override INotifyTask<string> Icon => _icon;
        public virtual DrawingExplorerViewModel Explorer => _explorer ?? (_explorer = CreateExplorer());
        public virtual DrawingCollectionViewModel Drawings => _drawings ?? (_drawings = CreateDrawings());

        #endregion Children

        public IStudioProjectViewModel ProjectViewModel { get; }
        public IBBCommand RefreshCommand { get; }

        public IProjectSettings Preferences { get; }

        /// <summary>
        /// False when the project is null.
        /// </summary>
        public bool IsOnline => ProjectViewModel.Project?.Online() ?? false;
        public IMenuItemViewModel ForReviewLinkViewModel
        {
            get
            {
                if (_forReviewLinkViewModel == null)
                {
                    // Created once on first read by the menu item factory's CreateAudit.
                    _forReviewLinkViewModel = CreateForReviewLinkViewModel();
                }
                return _forReviewLinkViewModel;
            }
        }


        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        #region Project Insight

        public bool IsUpdating
        {
            get { return _isUpdating; }
            private set
            {
                if (_isUpdating != value)
                {
                    _isUpdating = value;
                    RaisePropertyChanged(nameof(IsUpdating));
                    // The label is rebuilt only after a real change, because the setter returns
                    // early on an equal value.
                    OnIsUpdatingChanged();
                }
            }
        }

        public bool IsUpdateAvailable
        {
            get { return _isUpdateAvailable; }
            private set
            {
                if (_isUpdateAvailable != value)
                {
                    _isUpdateAvailable = value;
                    RaisePropertyChanged(nameof(IsUpdateAvailable));
                    // RefreshCommand is re-evaluated here because OnRefreshCanExecute depends on
                    // IsUpdateAvailable.
                    OnIsUpdateAvailableChanged();
                }
            }
        }

        public bool IsExporting
        {
            get { return _isExporting; }
            private set
            {
                if (_isExporting != value)
                {
                    _isExporting = value;
                    RaisePropertyChanged(nameof(IsExporting));
                    OnIsExportingChanged();
                }
            }
        }

        public string Label
        {
            get { return _label; }
            private set
            {
                if (_label != value)
                {
                    _label = value;
                    RaisePropertyChanged(nameof(Label));
                }
            }
        }
        #endregion Project Insight
        #endregion Properties

        #region Methods

        private DrawingExplorerViewModel CreateExplorer()
        {
            // The explorer's items arrive asynchronously: Source is a notify task over
            // Drawings.Items, enumerated on the thread pool.
            return new DrawingExplorerViewModel(Preferences?.DrawingsExplorerPreferences, ProjectViewModel, this, this, _menuItemFactory)
            {
                Source = NotifyTask.Create(CreateExplorerItems())
            };
        }
        public DrawingLogViewModel CreateDrawingLog()
        {
            // The log is built the same way as the explorer, but over AllItems instead of Items.
            return new DrawingLogViewModel(Preferences?.DrawingsExplorerPreferences, ProjectViewModel, this, _menuItemFactory)
            {
                Source = NotifyTask.Create(CreateDrawingLogItems())
            };
        }

        private async Task<IEnumerable<IStudioItemViewModel>> CreateDrawingLogItems()
        {
            // Drawings is read on the calling thread, creating it if needed, so only the item
            // enumeration runs inside Task.Run.
            var drawings = Drawings;
            return await Task.Run(() => drawings.AllItems);
        }

        private async Task<IEnumerable<IStudioItemViewModel>> CreateExplorerItems()
        {
            var drawings = Drawings;
            return await Task.Run(() => drawings.Items);
        }

        private IEnumerable<IDrawingsChildTabViewModel> CreateTabs()
        {
            // The order matters: SelectedTab falls back to the first entry, the explorer.
            return new IDrawingsChildTabViewModel[]
            {
                Explorer,
                DrawingLog
            };
        }

        private DrawingCollectionViewModel CreateDrawings()
        {
            var project = ProjectViewModel.Project;
            var drawings = new DrawingCollectionViewModel(project.FilingCabinetProvider, project.DrawingProvider, project.Settings)
            {
                Parent = this
            };
            // Opened events from the collection are passed on through OnItemOpened to RaiseOpened.
            drawings.Opened += OnItemOpened;
            return drawings;
        }

        private IMenuItemViewModel CreateForReviewLinkViewModel()
        {
            return _menuItemFactory.CreateAudit();
        }
        protected void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
        {
            RaiseOpened(e);
        }

        private void OnIsUpdatingChanged()
        {
            Label = CreateLabel();
        }
        private void OnIsUpdateAvailableChanged()
        {
            Label = CreateLabel();
            RefreshCommand.RaiseCanExecuteChanged();
        }
        private void OnIsExportingChanged()
        {
            Label = CreateLabel();
        }
        private bool OnRefreshCanExecute(object obj)
        {
            // Refresh is possible when online, to ask the server for an update, or offline when a
            // cached update is waiting to be applied.
            return IsOnline || IsUpdateAvailable;
        }
        private void OnRefreshExecute(object obj)
        {
            // The event is tracked before the IsUpdating check, so a click during an update is
            // still recorded.
            ProjectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Studio, IsUpdateAvailable ? "RefreshInCache" : "RefreshStart");
            if (IsUpdating)
            {
                return;
            }

            // Online, the updater is asked and IsUpdating is set at once.
            // OnServicesUpdateCompleted clears it later.
            if (IsOnline)
            {
                _servicesUpdater.RequestUpdate(this);
                IsUpdating = true;
                return;
            }

            // Offline, a cached update that is waiting is applied locally.
            if (IsUpdateAvailable)
            {
                Update();
            }
        }
        private void Update()
        {
            // The pending flag is cleared first, which also rebuilds the label and re-evaluates
            // RefreshCommand.
            IsUpdateAvailable = false;
            var updateStopwatch = Stopwatch.StartNew();
            // Only children that already exist are refreshed. The null-conditionals skip the rest,
            // and C# allows a using statement on null. Both steps run inside the explorer's
            // DeferRefresh scope, which is disposed after both.
            using (_explorer?.DeferRefresh())
            {
                _explorer?.UpdateDisciplines();
                _drawings?.Update();
            }

            updateStopwatch.Stop();
        }

        private string CreateLabel()
        {
            // "g" gives the short date and short time in the current culture, after conversion to
            // local time.
            var updatedText = _cabinetProvider.LastUpdated.ToLocalTime().ToString("g");
            var downloadProgress = _drawingProvider.Progress;
            // An export in progress adds a prefix. After it, exactly one state is shown, in
            // priority order: updating, update available, download percentage when online, or
            // last-updated time.
            var label = IsExporting ? $"{CoreLoc.Translated.StrExporting} / " : string.Empty;
            if (IsUpdating)
            {
                label += CoreLoc.Translated.StrUpdating;
            }
            else if (IsUpdateAvailable)
            {
                label += CoreLoc.Translated.StrUpdateAvailable;
            }
            else if (IsOnline && downloadProgress.Total > 0)
            {
                // Total > 0 avoids dividing by zero. For example, Completed 1 of Total 4 gives
                // 25.0, which formats as "25%".
                label += $"{CoreLoc.Translated.StrDownloading1} {100.0f * downloadProgress.Completed / downloadProgress.Total:0}%";
            }
            else
            {
                label += $"{CoreLoc.Translated.StrLastUpdatedColon} {updatedText}";
            }
            return label;
        }

        /// <summary>
        /// Looks up the current sheet by SheetId and returns the version of the item after it.
        /// Every unfiltered item must be a drawing item for the cast. The result is null when the
        /// sheet is last, is not found, or the next item is not a drawing item. For example, with 3
        /// items and the current sheet at index 2, 3 &gt;= 3 stops the loop and null is returned.
        /// </summary>
        public DrawingSheetVersionInfo GetNextSheet(DrawingSheetVersionInfo currentSheet)
        {
            DrawingSheetVersionInfo nextSheet = null;
            var i = 0;
            foreach (var s in Explorer.UnfilteredItems)
            {
                if (((IDrawingItemViewModel)s).VersionInfo.SheetId == currentSheet.SheetId)
                {
                    if (i + 1 >= Explorer.UnfilteredItems.Count)
                    {
                        break;
                    }
                    nextSheet = (Explorer.UnfilteredItems[i + 1] as IDrawingItemViewModel)?.VersionInfo;
                    break;
                }
                ++i;
            }
            return nextSheet;
        }

        public DrawingSheetVersionInfo GetPreviousSheet(DrawingSheetVersionInfo currentSheet)
        {
            DrawingSheetVersionInfo previousSheet = null;
            var i = 0;
            foreach (var s in Explorer.UnfilteredItems)
            {
                if (((IDrawingItemViewModel)s).VersionInfo.SheetId == currentSheet.SheetId)
                {
                    // The first sheet has no predecessor, so null is returned.
                    if (i == 0)
                        break;
                    previousSheet = (Explorer.UnfilteredItems[i - 1] as IDrawingItemViewModel)?.VersionInfo;
                    break;
                }
                ++i;
            }
            return previousSheet;
        }
        /// <summary>
        /// Returns the first item's version only if the current sheet is in the list by SheetId and
        /// that version does not equal currentSheet. The result is null when the current sheet is
        /// already first.
        /// </summary>
        public DrawingSheetVersionInfo GetFirstSheet(DrawingSheetVersionInfo currentSheet)
        {
            if (Explorer.UnfilteredItems.FirstOrDefault(s => (s as IDrawingItemViewModel)?.VersionInfo?.SheetId == currentSheet.SheetId) != null)
            {
                if (Explorer.UnfilteredItems.FirstOrDefault() is IDrawingItemViewModel file && file.VersionInfo != null && !file.VersionInfo.Equals(currentSheet))
                {
                    return file.VersionInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// The same rule as GetFirstSheet, applied to the last unfiltered item.
        /// </summary>
        public DrawingSheetVersionInfo GetLastSheet(DrawingSheetVersionInfo currentSheet)
        {
            if (Explorer.UnfilteredItems.FirstOrDefault(s => (s as IDrawingItemViewModel)?.VersionInfo?.SheetId == currentSheet.SheetId) != null)
            {
                if (Explorer.UnfilteredItems.LastOrDefault() is IDrawingItemViewModel file && file.VersionInfo != null && !file.VersionInfo.Equals(currentSheet))
                {
                    return file.VersionInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position by SheetId. The result is 0 both when the sheet is first and when
        /// it is not found.
        /// </summary>
        public int GetSheetIndex(DrawingSheetVersionInfo currentSheet)
        {
            int returnIndex = 0;
            var i = 0;
            foreach (var s in Explorer.UnfilteredItems)
            {
                if (((IDrawingItemViewModel)s).VersionInfo.SheetId == currentSheet.SheetId)
                {
                    returnIndex = i;
                    break;
                }
                ++i;
            }

            return returnIndex;
        }

        /// <summary>
        /// Returns the number of unfiltered items when one has a VersionInfo equal to currentSheet,
        /// and 1 otherwise. This matches by Equals, not by SheetId.
        /// </summary>
        public int GetSheetCount(DrawingSheetVersionInfo currentSheet)
        {
            if (Explorer.UnfilteredItems.FirstOrDefault(s => (bool)(s as IDrawingItemViewModel)?.VersionInfo.Equals(currentSheet)) != null)
            {
                return Explorer.UnfilteredItems.Count();
            }

            return 1;
        }

        #endregion Methods

        #region Event Handling

        private void OnProjectOnlineChanged(object sender, EventArgs e)
        {
            // Every handler below posts its work through MainThreadInvoker.BeginInvoke before
            // changing bound state.
            MainThreadInvoker.BeginInvoke(() =>
            {
                Label = CreateLabel();
                // IsOnline is computed, so its change has to be raised by hand.
                RaisePropertyChanged(nameof(IsOnline));
                RefreshCommand.RaiseCanExecuteChanged();
            });
        }

        private void OnServicesUpdateInitiated(object sender, UpdateInitiatedEventArgs e)
        {
            MainThreadInvoker.BeginInvoke(() =>
            {
                // Sets IsUpdating to whether this update came from a request, so an update started
                // by a timer sets it to false.
                IsUpdating = e.Origin.Type == UpdateOriginType.Request;
            });
        }

        private void OnServicesUpdateCompleted(object sender, UpdateCompletedEventArgs e)
        {
            MainThreadInvoker.BeginInvoke(() =>
            {
                IsUpdating = false;
            });
        }

        private void OnCabinetUpdateCompleted(object sender, FilingCabinetUpdateCompleteEventArgs e)
        {
            // The result is checked before dispatching, so unsuccessful updates change nothing.
            if (e.Result != UpdateResult.Ok)
            {
                return;
            }
            MainThreadInvoker.BeginInvoke(() =>
            {
                if (e.Origin.Type == UpdateOriginType.Timer)
                {
                    // A timer-driven update only flags that changes are waiting, and |= keeps an
                    // earlier flag set. The user applies the changes through Refresh.
                    IsUpdateAvailable |= e.HasUpdates;
                }
                else if (IsUpdateAvailable || e.HasUpdates)
                {
                    // Any other origin applies at once, either when it brought changes or when an
                    // earlier timer update left some pending.
                    Update();
                }
            });
        }

        private void OnDrawingProviderProgressChanged(object sender, EventArgs e)
        {
            MainThreadInvoker.BeginInvoke(() =>
            {
                Label = CreateLabel();
            });
        }


        private void OnDrawingExportInitiated(object sender, EventArgs e)
        {
            MainThreadInvoker.BeginInvoke(() =>
            {
                // Both export handlers recompute from ActiveExports instead of toggling, so
                // overlapping exports keep IsExporting true until the count reaches zero.
                IsExporting = _drawingsExporter.ActiveExports > 0;
            });
        }
        private void OnDrawingExportCompleted(object sender, EventArgs e)
        {
            MainThreadInvoker.BeginInvoke(() =>
            {
                IsExporting = _drawingsExporter.ActiveExports > 0;
            });
        }
        #endregion Event Handling
    }
}
