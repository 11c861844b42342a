/*
 * Drives a file-explorer view of one project's documents, listing the contents of whichever
 * collection is set as CurrentFolder. Setting CurrentFolder moves a ChildrenReset subscription to
 * the new collection, raises change notifications and starts a new asynchronous item load into
 * Source; a later reset of that collection repeats the load. Columns are built lazily, each with
 * its saved preferences, in a fixed order. Menu items come from a DocumentMenuItemFactory that is
 * bound to the project and to this instance. Drop and cloud-search availability depend on the
 * project being online, so they are re-announced whenever that state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using EventArgs = System.EventArgs;
    public class DocumentExplorerViewModel : ExplorerViewModel, IDocumentItemSelectionContext
    {
        /// <summary>
        /// Built in the constructor with the project and this instance as its selection context;
        /// every menu item, including the action and empty-area menus, comes from it.
        /// </summary>
        private readonly IDocumentMenuItemFactory _menuItemFactory;
        /// <summary>
        /// Cached after first use, unlike the context menu, which is rebuilt on every open.
        /// </summary>
        private readonly Lazy<IList<IMenuItemViewModel>> _emptyMenuItems;

        /// <summary>
        /// Each column is created on first access to its property, with the base column commands
        /// attached and its preferences loaded.
        /// </summary>
        private readonly Lazy<IExplorerColumnViewModel> _nameColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateModifiedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _dateCreatedColumn;
        private readonly Lazy<IExplorerColumnViewModel> _checkedOutByColumn;
        private readonly Lazy<IExplorerColumnViewModel> _checkedInByColumn;
        private readonly Lazy<IExplorerColumnViewModel> _sizeColumn;
        private readonly Lazy<IExplorerColumnViewModel> _kindColumn;

        private readonly IDocumentsExplorerPreferences _docExplorerPreferences;

        /// <summary>
        /// Change it only through CurrentFolder, so that the ChildrenReset subscription moves from
        /// the old collection to the new one.
        /// </summary>
        private IDocumentCollectionViewModel _currentFolder;

        /// <summary>
        /// Throws ArgumentNullException if either argument is null. Members used by the lazy column
        /// and menu factories are assigned here before any of those factories can run.
        /// </summary>
        public DocumentExplorerViewModel(IStudioProjectViewModel project, IDocumentsExplorerPreferences pExplorerPreferences) : base(pExplorerPreferences)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (pExplorerPreferences == null)
            {
                throw new ArgumentNullException("pExplorerPreferences");
            }

            _docExplorerPreferences = pExplorerPreferences;

            Project = project;
            ContextMenuSelectionContext = new ExplorerContextMenuSelectionContext(this);
            _menuItemFactory = new DocumentMenuItemFactory(Project, this);

            _emptyMenuItems = new Lazy<IList<IMenuItemViewModel>>(CreateEmptyMenuItems);
            ContextMenuCommand = new RelayCommand<object>(OnContextMenuExecute);
            CloudSearchCommand = new RelayCommand<object>(OnCloudSearchExecute, OnCloudSearchCanExecute);

            _nameColumn = new Lazy<IExplorerColumnViewModel>(CreateNameColumn);
            _dateModifiedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateModifiedColumn);
            _dateCreatedColumn = new Lazy<IExplorerColumnViewModel>(CreateDateCreatedColumn);
            _checkedOutByColumn = new Lazy<IExplorerColumnViewModel>(CreateCheckedOutByColumn);
            _checkedInByColumn = new Lazy<IExplorerColumnViewModel>(CreateCheckedInByColumn);
            _sizeColumn = new Lazy<IExplorerColumnViewModel>(CreateSizeColumn);
            _kindColumn = new Lazy<IExplorerColumnViewModel>(CreateKindColumn);

            // These instances are created once. CreateContextMenuItems calls the factory again
            // each time a menu opens.
            CutMenuItem = _menuItemFactory.CreateCut();
            CopyMenuItem = _menuItemFactory.CreateCopy();
            PasteMenuItem = _menuItemFactory.CreatePaste();
            DeleteMenuItem = _menuItemFactory.CreateDelete();
            RenameMenuItem = _menuItemFactory.CreateRename();

            // Keeps the bindings for AllowDrop and IsCloudSearchEnabled current when connectivity
            // changes.
            Project.Project.OnlineChanged += OnProjectIsOnlineChanged;

            // Makes the Type column visible and first, adding it only when it is missing so it is
            // never listed twice.
            if (!VisibleColumns.Contains(ColumnKeys.Type))
            {
                VisibleColumns.Insert(0, ColumnKeys.Type);
            }
        }

        public IStudioProjectViewModel Project { get; }
        public IDocumentItemSelectionContext ContextMenuSelectionContext { get; }
        public override IBBCommand ContextMenuCommand { get; }
        public virtual IBBCommand CloudSearchCommand { get; }

        public IList<IMenuItemViewModel> EmptyMenuItems => _emptyMenuItems.Value;

        /// <summary>
        /// Drops are allowed only when the project is online, the current collection is a
        /// DirectoryViewModel, and the project permits uploads into that directory's folder node;
        /// any other collection type refuses drops.
        /// </summary>
        public bool AllowDrop
        {
            get
            {
                if (!Project.Project.Online()) return false;
                if (!(CurrentFolder is DirectoryViewModel folderVM)) return false;
                return Project.CanUploadFiles(folderVM.FolderNode);
            }
        }

        public IExplorerColumnViewModel NameColumn => _nameColumn.Value;
        public IExplorerColumnViewModel DateModifiedColumn => _dateModifiedColumn.Value;
        public IExplorerColumnViewModel DateCreatedColumn => _dateCreatedColumn.Value;
        public IExplorerColumnViewModel CheckedOutByColumn => _checkedOutByColumn.Value;
        public IExplorerColumnViewModel CheckedInByColumn => _checkedInByColumn.Value;
        public IExplorerColumnViewModel SizeColumn => _sizeColumn.Value;
        public IExplorerColumnViewModel KindColumn => _kindColumn.Value;

        public IMenuItemViewModel CutMenuItem { get; }
        public IMenuItemViewModel CopyMenuItem { get; }
        public IMenuItemViewModel PasteMenuItem { get; }
        public IMenuItemViewModel DeleteMenuItem { get; }
        public IMenuItemViewModel RenameMenuItem { get; }

        /// <summary>
        /// Assigning the same reference does nothing. Otherwise the field is stored before the
        /// property-change notice, so handlers of OnCurrentFolderChanged and CurrentFolderChanged
        /// already see the new value.
        /// </summary>
        public IDocumentCollectionViewModel CurrentFolder
        {
            get => _currentFolder;
            set
            {
                if (_currentFolder != value)
                {
                    var oldValue = _currentFolder;
                    _currentFolder = value;
                    RaisePropertyChanged("CurrentFolder");
                    OnCurrentFolderChanged(oldValue, _currentFolder);
                }
            }
        }

        /// <summary>
        /// Raised after the subscription has moved and AllowDrop has been re-announced, and before
        /// the new item load starts.
        /// </summary>
        public event EventHandler CurrentFolderChanged;

        /// <summary>
        /// The array order fixes the column order. Reading each property forces its lazy creation
        /// and preference load.
        /// </summary>
        protected override IList<IExplorerColumnViewModel> CreateColumns()
        {
            return new[]
            {
                NameColumn,
                DateModifiedColumn,
                DateCreatedColumn,
                CheckedOutByColumn,
                CheckedInByColumn,
                SizeColumn,
                KindColumn
            };
        }

        /// <summary>
        /// Each column factory follows this pattern. It reads ColumnClickCommand and
        /// ColumnContextMenuCommand when the column is first accessed, and it applies the saved
        /// preferences before returning the column.
        /// </summary>
        private IExplorerColumnViewModel CreateNameColumn()
        {
            var column = new NameColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateDateModifiedColumn()
        {
            var column = new DateModifiedColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateDateCreatedColumn()
        {
            var column = new DateCreatedColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateCheckedOutByColumn()
        {
            var column = new CheckedOutByColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateCheckedInByColumn()
        {
            var column = new CheckedInByColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateSizeColumn()
        {
            var column = new SizeColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        private IExplorerColumnViewModel CreateKindColumn()
        {
            var column = new KindColumnViewModel
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };
            LoadColumnPreferences(column);
            return column;
        }

        /// <summary>
        /// Null entries mark separators. The list is passed through Trim before it is shown, and
        /// overriding classes can add or remove entries.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateContextMenuItems()
        {
            return new List<IMenuItemViewModel>
            {
                _menuItemFactory.CreateNewFolder(),
                _menuItemFactory.CreateUploadFiles(),
                _menuItemFactory.CreateUploadFolder(),

                _menuItemFactory.CreateOpenFile(),
                _menuItemFactory.CreateCheckOut(),
                _menuItemFactory.CreateCheckIn(),
                _menuItemFactory.CreateDownload(),
                _menuItemFactory.CreateOpenProjectCopy(),
                _menuItemFactory.CreateEditOffline(),
                _menuItemFactory.CreateUpdateServerCopy(),
                _menuItemFactory.CreateUndoCheckout(),
                _menuItemFactory.CreateRevokeCheckout(),
                _menuItemFactory.CreateReplaceFile(),
                _menuItemFactory.CreateRevertChanges(),
                null, // Separator

                _menuItemFactory.CreateRename(),
                _menuItemFactory.CreateCut(),
                _menuItemFactory.CreateCopy(),
                _menuItemFactory.CreatePaste(),
                _menuItemFactory.CreateDiscardChanges(),
                _menuItemFactory.CreateDelete(),
                null, // Separator

                _menuItemFactory.CreateAddToNewSession(),
                _menuItemFactory.CreateAddToExistingSessionSubMenu(),
                _menuItemFactory.CreateJoinSession(),
                _menuItemFactory.CreateShare(),
                _menuItemFactory.CreateRevisionHistory(),
                _menuItemFactory.CreateShowCheckoutReview(),
                _menuItemFactory.CreateProperties()
            };
        }

        /// <summary>
        /// Entries shown when the menu opens on an empty area: new folder, upload files and upload
        /// folder.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateEmptyMenuItems()
        {
            return new List<IMenuItemViewModel>
            {
                _menuItemFactory.CreateEmptyNewFolder(),
                _menuItemFactory.CreateEmptyUploadFiles(),
                _menuItemFactory.CreateEmptyUploadFolder()
            };
        }


        /// <summary>
        /// Replaces whatever items the base menu had with the two entries, add actions and more
        /// actions.
        /// </summary>
        protected override ActionMenuViewModel CreateActionMenu()
        {
            var actionMenu = base.CreateActionMenu();

            actionMenu.Items = new[]
            {
                _menuItemFactory.CreateAddActions(),
                _menuItemFactory.CreateMoreActions()
            };

            return actionMenu;
        }

        /// <summary>
        /// Switching to large icons also saves "no details" as the default view for documents.
        /// </summary>
        protected override void OnLargeIconsExecute(object obj)
        {
            base.OnLargeIconsExecute(obj);
            _docExplorerPreferences.SetDefaultDocumentsShowDetails(false);
        }

        /// <summary>
        /// Switching to details saves details as the default view for documents.
        /// </summary>
        protected override void OnDetailsExecute(object obj)
        {
            base.OnDetailsExecute(obj);
            _docExplorerPreferences.SetDefaultDocumentsShowDetails(true);
        }


        /// <summary>
        /// Arguments that are not MenuOpenedEventArgs are ignored. Each open gets a freshly built
        /// list, so per-item enablement reflects the current selection.
        /// </summary>
        protected virtual void OnContextMenuExecute(object obj)
        {
            if (obj is MenuOpenedEventArgs menuOpenedEventArgs)
            {
                var items = CreateContextMenuItems();

                menuOpenedEventArgs.Items = items.Trim();
            }
        }

        protected virtual void OnCloudSearchExecute(object obj)
        {
            // Sends the explorer's current search text to the project's cloud search.
            Project.OpenCloudSearch(SearchText);
        }

        /// <summary>
        /// Visibility depends only on whether the project supports cloud search. Enablement depends
        /// only on connectivity, and the command's CanExecute requires both.
        /// </summary>
        public bool IsCloudSearchVisible => Project.CanCloudSearch();

        public bool IsCloudSearchEnabled => Project.Project.Online();

        protected virtual bool OnCloudSearchCanExecute(object arg)
        {
            if (!Project.Project.Online())
            {
                return false;
            }

            return Project.CanCloudSearch();
        }

        /// <summary>
        /// Only document items whose OpenCommand can execute are opened; anything else is ignored.
        /// </summary>
        protected override void OnDoubleClickExecute(object obj)
        {
            if (obj is IDocumentItemViewModel documentItemViewModel
                && documentItemViewModel.OpenCommand.CanExecute(null))
            {
                documentItemViewModel.OpenCommand.Execute(null);
            }
        }

        /// <summary>
        /// Always accepts the drag; any filtering happens in OnDropFilesExecute, which returns
        /// quietly on input it cannot use.
        /// </summary>
        protected override bool OnDropFilesCanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Uploads only when the current collection is a directory and the payload is an array of
        /// path strings.
        /// </summary>
        protected override void OnDropFilesExecute(object obj)
        {
            if (!(CurrentFolder is DirectoryViewModel folderViewModel))
            {
                return;
            }

            if (!(obj is string[] files))
            {
                return;
            }

            Project.UploadFiles(folderViewModel.FolderNode, files);
        }

        /// <summary>
        /// Moving the handler means resets from a previously shown collection can no longer reload
        /// this view. Source is replaced with a new NotifyTask, so bindings observe the pending
        /// load and then its result.
        /// </summary>
        protected virtual void OnCurrentFolderChanged(IDocumentCollectionViewModel oldValue, IDocumentCollectionViewModel newValue)
        {
            if (oldValue != null)
            {
                oldValue.ChildrenReset -= OnCurrentFolderChildrenReset;
            }

            if (newValue != null)
            {
                newValue.ChildrenReset += OnCurrentFolderChildrenReset;
            }

            RaisePropertyChanged(nameof(AllowDrop));
            CurrentFolderChanged?.Invoke(this, EventArgs.Empty);

            Source = NotifyTask.Create(GetItems());
        }

        private void OnCurrentFolderChildrenReset(object sender, StudioItemEventArgs e)
        {
            // Ignores resets that report a different source than the collection now shown.
            if (e.Source == CurrentFolder)
            {
                Source = NotifyTask.Create(GetItems());
            }
        }

        /// <summary>
        /// With no current folder the result is null rather than an empty sequence; otherwise it
        /// completes when the folder's items have finished loading.
        /// </summary>
        private async Task<IEnumerable<IStudioItemViewModel>> GetItems()
        {
            return CurrentFolder == null ? null : await CurrentFolder.Items.TaskCompleted;
        }

        /// <summary>
        /// Both properties read Online(), so each is re-announced when connectivity changes.
        /// </summary>
        private void OnProjectIsOnlineChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(AllowDrop));
            RaisePropertyChanged(nameof(IsCloudSearchEnabled));
        }
    }
}
