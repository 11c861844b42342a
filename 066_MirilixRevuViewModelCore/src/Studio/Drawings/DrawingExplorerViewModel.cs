/*
 * Backs the published-drawings tab of an explorer by supplying seven columns, a search filter over
 * drawing title and number, a context menu, an empty-state menu and a top-level action menu, all
 * built from an injected menu item factory. Columns and the empty menu are created lazily through
 * virtual factory methods, and each column gets the base class's click and context menu commands
 * plus its saved preferences. The top-level items are built once in CreateActionMenu. They are
 * then refiltered on the main thread whenever the project's online status or module permissions
 * change. Double-clicking a drawing opens its sheet version through the project view model.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Components.Columns;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings
{
    public class DrawingExplorerViewModel : ExplorerViewModel, IDrawingsChildTabViewModel
    {
        /// <summary>
        /// Cached online state, seeded from the project in the constructor and afterwards changed
        /// only through IsOnline so that bindings are notified.
        /// </summary>
        private bool _isOnline;
        private bool _isSelected;
        /// <summary>
        /// Built once by InitializeTopLevelMenuItems inside CreateActionMenu and null until then;
        /// the online and permission handlers refilter this same list instead of recreating the
        /// items.
        /// </summary>
        private List<IMenuItemViewModel> _topLevelMenuItems;
        /// <summary>
        /// Each Lazy below wraps a virtual factory method, so a column or the empty menu is created
        /// on the first read of its property, and a subclass override of the factory takes effect.
        /// </summary>
        private readonly Lazy<IList<IMenuItemViewModel>> _emptyMenuItems;
        private readonly Lazy<IExplorerColumnViewModel> _versionColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateIssuedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateCreatedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _drawingNumberColumn;
        private readonly Lazy<IExplorerColumnViewModel> _disciplineColumn;
        private readonly Lazy<IExplorerColumnViewModel> _revisionColumn;
        private readonly Lazy<IExplorerColumnViewModel> _titleColumn;
        private readonly IDrawingsMenuItemFactory _menuItemFactory;
        /// <summary>
        /// Null when the project is null, and Disciplines then starts from a null discipline list.
        /// </summary>
        private readonly IFilingCabinetProvider _cabinetProvider;

        public DrawingExplorerViewModel(IExplorerPreferences pExplorerPreferences,
                                        IStudioProjectViewModel projectViewModel,
                                        IDrawingsActivityViewModel activity,
                                        IDrawingNavigationManager navigationManager,
                                        IDrawingsMenuItemFactory menuItemFactory)
            : base(pExplorerPreferences)
        {
            // The project and the menu factory are read by every menu and by the online and
            // permission handlers, so null is rejected up front.
            if (projectViewModel == null)
            {
                throw new ArgumentNullException(nameof(projectViewModel));
            }

            if (menuItemFactory == null)
            {
                throw new ArgumentNullException(nameof(menuItemFactory));
            }

            ProjectViewModel = projectViewModel;
            Activity = activity;
            NavigationManager = navigationManager;
            _menuItemFactory = menuItemFactory;
            _cabinetProvider = projectViewModel.Project?.FilingCabinetProvider;

            Disciplines = new DisciplinesViewModel(_cabinetProvider?.GetActiveDisciplines());
            ContextMenuCommand = new RelayCommand<object>(OnContextMenuExecute);

            // Only delegates are stored here, so the column commands are read from the base class
            // when a column is first built rather than during construction.
            _emptyMenuItems = new Lazy<IList<IMenuItemViewModel>>(CreateEmptyMenuItems);
            _versionColumn = new Lazy<IExplorerColumnViewModel>(CreateVersionColumn);
            _dateIssuedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateIssuedColumn);
            _dateCreatedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateCreatedColumn);
            _drawingNumberColumn = new Lazy<IExplorerColumnViewModel>(CreateDrawingNumberColumn);
            _disciplineColumn = new Lazy<IExplorerColumnViewModel>(CreateDisciplineColumn);
            _revisionColumn = new Lazy<IExplorerColumnViewModel>(CreateRevisionColumn);
            _titleColumn = new Lazy<IExplorerColumnViewModel>(CreateTitleColumn);

            // The top-level menu is refiltered when the project goes on or off line and when its
            // module permissions change.
            if (projectViewModel.Project != null)
            {
                // The cached state is seeded before subscribing, so IsOnline is right even if no
                // change event ever fires.
                _isOnline = projectViewModel.Project.Online();
                projectViewModel.Project.OnlineChanged += OnOnlineStatusChanged;
                projectViewModel.Project.ProjectModulePermissionsProvider.PermissionsChanged += OnPermissionsChanged;
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                // Equal values return early, so PropertyChanged fires only on a real change.
                if (value == _isOnline)
                {
                    return;
                }

                _isOnline = value;
                RaisePropertyChanged(nameof(IsOnline));
            }
        }

        public override IBBCommand ContextMenuCommand { get; }

        public IList<IMenuItemViewModel> EmptyMenuItems
        {
            get { return _emptyMenuItems.Value; }
        }

        public IStudioProjectViewModel ProjectViewModel { get; }

        public DisciplinesViewModel Disciplines { get; }

        public IDrawingsActivityViewModel Activity { get; }

        public IDrawingNavigationManager NavigationManager { get; }

        public IExplorerColumnViewModel DrawingNumberColumn
        {
            get { return _drawingNumberColumn.Value; }
        }

        public IExplorerColumnViewModel DisciplineColumn
        {
            get { return _disciplineColumn.Value; }
        }

        public IExplorerColumnViewModel DateIssuedColumn
        {
            get { return _dateIssuedColumn.Value; }
        }

        public IExplorerColumnViewModel VersionColumn
        {
            get { return _versionColumn.Value; }
        }

        public IExplorerColumnViewModel DateCreatedColumn
        {
            get { return _dateCreatedColumn.Value; }
        }

        public IExplorerColumnViewModel RevisionColumn
        {
            get { return _revisionColumn.Value; }
        }

        public IExplorerColumnViewModel TitleColumn
        {
            get { return _titleColumn.Value; }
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

        public string Name => CoreLoc.Translated.StrPublished;

        /// <summary>
        /// Reading each property forces its Lazy, so all seven columns exist once this runs; the
        /// returned order (drawing number first, title last) differs from the field order.
        /// </summary>
        protected override IList<IExplorerColumnViewModel> CreateColumns()
        {
            return new[]
            {
                DrawingNumberColumn,
                DisciplineColumn,
                RevisionColumn,
                DateIssuedColumn,
                DateCreatedColumn,
                VersionColumn,
                TitleColumn
            };
        }

        /// <summary>
        /// Every column factory follows the same steps: wire the shared column commands, then apply
        /// saved preferences before the column is handed out. Overriding one factory replaces only
        /// that column.
        /// </summary>
        protected virtual IExplorerColumnViewModel CreateVersionColumn()
        {
            VersionColumnViewModel column = new VersionColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateRevisionColumn()
        {
            RevisionColumnViewModel column = new RevisionColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateDisciplineColumn()
        {
            DisciplineColumnViewModel column = new DisciplineColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateDateIssuedColumn()
        {
            DateIssuedColumnViewModel column = new DateIssuedColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateDrawingNumberColumn()
        {
            DrawingNumberColumnViewModel column = new DrawingNumberColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateDateCreatedColumn()
        {
            DateCreatedColumnViewModel column = new DateCreatedColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        protected virtual IExplorerColumnViewModel CreateTitleColumn()
        {
            TitleColumnViewModel column = new TitleColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);
            return column;
        }

        /// <summary>
        /// Only drawing items pass, and only when the project view model allows opening their
        /// sheets; the sheet is opened from the drawing's version info with this tab's navigation
        /// manager.
        /// </summary>
        protected override async void OnDoubleClickExecute(object obj)
        {
            if (obj is IDrawingItemViewModel drawing
                && ProjectViewModel.CanOpenSheets(drawing))
            {
                await ProjectViewModel.OpenSheet(drawing.VersionInfo, NavigationManager);
            }
        }

        /// <summary>
        /// The search text is trimmed once when the filter is built, so a later change to
        /// SearchText needs a new filter. Empty or whitespace-only text lets every item through.
        /// Otherwise an item passes only if it is a drawing whose title or drawing number contains
        /// the text, ignoring case. For example " a-10 " becomes "a-10" and matches drawing number
        /// "A-101".
        /// </summary>
        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            string searchText = SearchText?.Trim();

            return (item) =>
            {
                if (String.IsNullOrEmpty(searchText))
                {
                    return true;
                }

                // Items that are not drawings give null here and fall through to false.
                DrawingSheetVersionInfo info = (item as IDrawingItemViewModel)?.VersionInfo;

                if (info != null)
                {
                    if (info.Title.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        return true;
                    }

                    if (info.DrawingNumber.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        return true;
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Reloads the active disciplines from the filing cabinet into the existing Disciplines
        /// instance; the instance itself is never replaced, since the property has no setter.
        /// </summary>
        public void UpdateDisciplines()
        {
            Disciplines.UpdateDisciplines(_cabinetProvider.GetActiveDisciplines());
        }

        /// <summary>
        /// Only menu-opened events are handled; a freshly built item list is passed through Trim
        /// and handed back on the event args.
        /// </summary>
        protected virtual void OnContextMenuExecute(object obj)
        {
            if (obj is MenuOpenedEventArgs args)
            {
                IList<IMenuItemViewModel> items = CreateContextMenuItems();
                args.Items = items.Trim();
            }
        }

        /// <summary>
        /// New item instances are made each time the context menu opens.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateContextMenuItems()
        {
            return new List<IMenuItemViewModel>
            {
                _menuItemFactory.CreateOpen(this),
                _menuItemFactory.CreateDeleteDrawingVersion(this),
                _menuItemFactory.CreateEditProperties(this),
                _menuItemFactory.CreateDownloadCopy(this)
            };
        }

        /// <summary>
        /// Called once through the Lazy field, so the same empty-state items are reused for every
        /// read of EmptyMenuItems.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateEmptyMenuItems()
        {
            return new List<IMenuItemViewModel>
            {
                _menuItemFactory.CreateEmptyAddUpload(this),
                _menuItemFactory.CreateEmptyAddFromDocuments(this)
            };
        }

        /// <summary>
        /// InitializeTopLevelMenuItems must run before GetVisibleTopLevelMenuItems, which iterates
        /// the list it creates; calling CreateActionMenu again replaces the items with new
        /// instances.
        /// </summary>
        protected override ActionMenuViewModel CreateActionMenu()
        {
            ActionMenuViewModel menu = base.CreateActionMenu();

            InitializeTopLevelMenuItems();
            menu.Items = GetVisibleTopLevelMenuItems();

            return menu;
        }

        private void InitializeTopLevelMenuItems()
        {
            _topLevelMenuItems = new List<IMenuItemViewModel>
            {
                _menuItemFactory.CreateRefresh(),
                _menuItemFactory.CreateAdd(this),
                _menuItemFactory.CreateMoreActions(this)
            };
        }

        /// <summary>
        /// Keeps an item if its command can execute now or if it asks to stay visible while
        /// disabled. The check reads the current state each time, which is why it is repeated on
        /// every online or permission change. For example, when offline, an item whose command
        /// cannot execute and whose IsVisibleWhenDisabled is false drops out.
        /// </summary>
        private List<IMenuItemViewModel> GetVisibleTopLevelMenuItems()
        {
            List<IMenuItemViewModel> results = new List<IMenuItemViewModel>();

            foreach (IMenuItemViewModel item in _topLevelMenuItems)
            {
                if (item.Command.CanExecute(null) || item.IsVisibleWhenDisabled)
                {
                    results.Add(item);
                }
            }

            return results;
        }

        /// <summary>
        /// The project is checked both here and inside the queued callback because the callback
        /// runs later on the main thread; the online state is read again there instead of being
        /// passed along.
        /// </summary>
        private void OnOnlineStatusChanged(object sender, System.EventArgs e)
        {
            if (ProjectViewModel.Project == null)
            {
                return;
            }

            MainThreadInvoker.BeginInvoke(() =>
            {
                if (ProjectViewModel.Project == null)
                {
                    return;
                }

                IsOnline = ProjectViewModel.Project.Online();
                ActionMenu.Items = GetVisibleTopLevelMenuItems();
            });
        }

        private void OnPermissionsChanged(object sender, System.EventArgs e)
        {
            // Marshalled to the main thread, where ActionMenu.Items is replaced with a newly
            // filtered list.
            MainThreadInvoker.BeginInvoke(() =>
            {
                ActionMenu.Items = GetVisibleTopLevelMenuItems();
            });
        }
    }
}
