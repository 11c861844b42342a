/*
 * View model behind the document navigation tree. It doubles as the selection context for menu
 * items: the factory it creates receives this instance, so every menu item reads the selection
 * through GetSelectedItems. Selection arrives through SelectionChangedCommand and is cached
 * lazily. The context menu handler chooses the root menu or the item menu from that selection.
 * Project activity events drive IsBusy, and the show-files toggle is mirrored into the
 * preferences.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Revu.ViewModel.Core.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.Client.SDK.Projects;

    public class DocumentNavigationViewModel : ViewModel, IDocumentItemSelectionContext, IStudioItemSelectionContext, INavigationViewModel
    {
        #region events

        /// <summary>
        /// Raised after every selection command, once the cached selection has been reset.
        /// </summary>
        public event EventHandler SelectionChanged;

        #endregion

        #region properties

        /// <summary>
        /// Set only through SetExpanded, which raises no property change.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
        }

        /// <summary>
        /// Set only through SetSpanned, which raises no property change.
        /// </summary>
        public bool IsSpanned
        {
            get { return _isSpanned; }
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public PendingChangesViewModel PendingChanges
        {
            get { return _pendingChanges.Value; }
        }

        public IStudioProjectViewModel Project { get; }

        public INavigationPreferences Preferences { get; }

        public IDocumentCollectionViewModel Root { get; }

        public IBBCommand ClickCommand { get; }

        public IBBCommand DoubleClickCommand { get; }

        public IBBCommand SelectionChangedCommand { get; }

        public IBBCommand ContextMenuCommand { get; }

        public IMenuItemViewModel ShowFilesMenuItem
        {
            get { return _showFilesMenuItem; }
        }

        public IMenuItemViewModel ExpandAllMenuItem
        {
            get { return _expandAllMenuItem; }
        }

        public IMenuItemViewModel InviteMenuItem
        {
            get { return _inviteMenuItem; }
        }

        public IMenuItemViewModel CutMenuItem { get; }

        public IMenuItemViewModel CopyMenuItem { get; }

        public IMenuItemViewModel PasteMenuItem { get; }

        public IMenuItemViewModel DeleteMenuItem { get; }

        public IMenuItemViewModel RenameMenuItem { get; }

        /// <summary>
        /// A one-element array holding the root, giving the tree a single top node.
        /// </summary>
        public IEnumerable<IViewModel> Items
        {
            get { return _items; }
        }

        public bool IsShowFilesEnabled
        {
            get { return _isShowFilesEnabled; }
            // Order on change: store, notify, update the toggle's menu text, then persist.
            // Assigning the current value does nothing, so the preferences are not rewritten.
            set
            {
                if (_isShowFilesEnabled != value)
                {
                    _isShowFilesEnabled = value;
                    RaisePropertyChanged(nameof(IsShowFilesEnabled));
                    OnIsShowFilesEnabled();
                    if (Preferences != null)
                    {
                        Preferences.IsShowFilesEnabled = IsShowFilesEnabled;
                    }
                }
            }
        }

        /// <summary>
        /// Always null, so GetContextFolder in ADocumentMenuItemViewModel gets no fallback folder
        /// here. With nothing selected, it returns null.
        /// </summary>
        public IDocumentCollectionViewModel CurrentFolder
        {
            get { return null; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        #endregion

        #region constructors and destructors

        public DocumentNavigationViewModel(IStudioProjectViewModel pProject, IDocumentCollectionViewModel pRoot, INavigationPreferences pPreferences)
        {
            if (pProject == null)
            {
                throw new ArgumentNullException(nameof(pProject));
            }

            if (pRoot == null)
            {
                throw new ArgumentNullException(nameof(pRoot));
            }

            this.Project = pProject;
            this.Preferences = pPreferences;
            // Busy tracking depends on these project events.
            this.Project.ActivityStarted += OnActivityStarted;
            this.Project.ActivityEnded += OnActivityEnded;
            this.Root = pRoot;
            // Lets a removed child be purged from the cached selection.
            this.Root.ChildRemoved += Root_ChildRemoved;
            // Passing this makes the view model the selection context for every item the factory
            // creates.
            this._menuItemFactory = new DocumentMenuItemFactory(this.Project, this);
            this._items = new IStudioItemViewModel[] { this.Root };
            this._pendingChanges = new Lazy<PendingChangesViewModel>(() => new PendingChangesViewModel(this.Project));
            // Assigned to the field directly, so the setter does not notify or write the value
            // back to preferences. Missing preferences default to false.
            this._isShowFilesEnabled = Preferences?.IsShowFilesEnabled ?? false;

            // The initial title must match the starting state. Later changes update it through
            // OnIsShowFilesEnabled.
            var showFilesTitle = IsShowFilesEnabled ? CoreLoc.Translated.StrHideFiles : CoreLoc.Translated.StrShowFiles;
            // Toggling goes through the property setter, so the text update and persistence run as
            // well.
            this._showFilesMenuItem = new MenuItemViewModel(new RelayCommand<object>((x) => { this.IsShowFilesEnabled = !this.IsShowFilesEnabled; }), showFilesTitle, null, null, null);
            // Built once and reused in every root menu, so its state carries across openings.
            this._expandAllMenuItem = this._menuItemFactory.CreateExpandAll(this.Root, this.Preferences);
            this._inviteMenuItem = this._menuItemFactory.CreateInvite();
            this.ClickCommand = new RelayCommand<object>(OnClickExecute);
            this.DoubleClickCommand = new RelayCommand<object>(OnDoubleClickExecute);
            this.SelectionChangedCommand = new RelayCommand<object>(OnSelectionChangedExecute);
            this.ContextMenuCommand = new RelayCommand<object>(OnContextMenuExecute);
            // These five are built once and exposed as properties, separate from the fresh
            // instances the context menus create each time they open.
            this.CutMenuItem = this._menuItemFactory.CreateCut();
            this.CopyMenuItem = this._menuItemFactory.CreateCopy();
            this.PasteMenuItem = this._menuItemFactory.CreatePaste();
            this.DeleteMenuItem = this._menuItemFactory.CreateDelete();
            this.RenameMenuItem = this._menuItemFactory.CreateRename();
        }

        #endregion

        #region fields

        private readonly IDocumentMenuItemFactory _menuItemFactory;
        private readonly IEnumerable<IStudioItemViewModel> _items;
        private readonly Lazy<PendingChangesViewModel> _pendingChanges;
        private readonly MenuItemViewModel _showFilesMenuItem;
        private readonly IMenuItemViewModel _expandAllMenuItem;
        private readonly IMenuItemViewModel _inviteMenuItem;
        private bool _isShowFilesEnabled;
        private bool _isExpanded;
        private bool _isSpanned;
        /// <summary>
        /// Last selection event arguments. Null when the selection came as a single item or an
        /// unrecognised object.
        /// </summary>
        private SelectionChangedEventArgs _selectionChangedEventArgs;
        /// <summary>
        /// Cached result of GetSelectedItems. Null means it has not been built yet, or there is
        /// nothing to build it from.
        /// </summary>
        private IReadOnlyList<IStudioItemViewModel> _selectedItems;
        private bool _isBusy;

        #endregion

        #region methods

        public void SetExpanded(bool shouldBeExpanded)
        {
            this._isExpanded = shouldBeExpanded;
        }

        public void SetSpanned(bool shouldBeSpanned)
        {
            this._isSpanned = shouldBeSpanned;
        }

        /// <summary>
        /// Builds the cache on first call after a reset, from the stored event arguments, keeping
        /// only IStudioItemViewModel entries. Returns null when neither event arguments nor a
        /// single item were supplied. The cache holds until the next selection command or the
        /// removal of a child.
        /// </summary>
        public IReadOnlyList<IStudioItemViewModel> GetSelectedItems()
        {
            if (_selectedItems == null)
            {
                _selectedItems = _selectionChangedEventArgs?.GetSelectedItems()?.OfType<IStudioItemViewModel>()?.ToList();
            }
            return _selectedItems;
        }

        /// <summary>
        /// Menu for a real selection. Fresh items are created on every opening, and the null
        /// entries sit between groups of related commands.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateContextMenuItems()
        {
            return new List<IMenuItemViewModel>()
            {
                this._menuItemFactory.CreateNewFolder(),
                this._menuItemFactory.CreateUploadFiles(),
                this._menuItemFactory.CreateUploadFolder(),
                this._menuItemFactory.CreateOpenFile(),
                this._menuItemFactory.CreateCheckOut(),
                this._menuItemFactory.CreateCheckIn(),
                this._menuItemFactory.CreateDownload(),
                this._menuItemFactory.CreateOpenProjectCopy(),
                this._menuItemFactory.CreateEditOffline(),
                this._menuItemFactory.CreateUpdateServerCopy(),
                this._menuItemFactory.CreateUndoCheckout(),
                this._menuItemFactory.CreateRevokeCheckout(),
                this._menuItemFactory.CreateReplaceFile(),
                this._menuItemFactory.CreateRevertChanges(),
                null,
                this._menuItemFactory.CreateRename(),
                this._menuItemFactory.CreateCut(),
                this._menuItemFactory.CreateCopy(),
                this._menuItemFactory.CreatePaste(),
                this._menuItemFactory.CreateDiscardChanges(),
                this._menuItemFactory.CreateDelete(),
                null,
                this._menuItemFactory.CreateAddToNewSession(),
                this._menuItemFactory.CreateAddToExistingSessionSubMenu(),
                this._menuItemFactory.CreateJoinSession(),
                this._menuItemFactory.CreateShare(),
                this._menuItemFactory.CreateRevisionHistory(),
                this._menuItemFactory.CreateShowCheckoutReview(),
                this._menuItemFactory.CreateProperties(),
            };
        }

        /// <summary>
        /// Root menu. Invite, ExpandAll and ShowFiles are the stored instances, so for example the
        /// show/hide files label stays current. The other entries are recreated on each opening.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateRootMenuItems()
        {
            return new List<IMenuItemViewModel>()
            {
                this._menuItemFactory.CreateSync(),
                this.InviteMenuItem,
                null,
                this._menuItemFactory.CreateNewFolder(),
                this._menuItemFactory.CreateUploadFiles(),
                this._menuItemFactory.CreateUploadFolder(),
                this._menuItemFactory.CreateDownload(),
                null,
                this._menuItemFactory.CreateShowSessions(),
                this._menuItemFactory.CreateShowCheckoutReview(),
                null,
                this.ExpandAllMenuItem,
                this._menuItemFactory.CreateCollapseAll(this.Root, this.Preferences),
                null,
                this.ShowFilesMenuItem,
                this._menuItemFactory.CreateRefresh(),
            };
        }

        /// <summary>
        /// A single click opens directories only, and only when their OpenCommand allows it. Files
        /// need a double click.
        /// </summary>
        protected virtual void OnClickExecute(object obj)
        {
            if (obj is IDirectoryViewModel directoryViewModel)
            {
                if (directoryViewModel.OpenCommand.CanExecute(null))
                {
                    directoryViewModel.OpenCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// A double click opens files only, guarded by CanExecute in the same way.
        /// </summary>
        protected virtual void OnDoubleClickExecute(object obj)
        {
            if (obj is IFileViewModel fileViewModel)
            {
                if (fileViewModel.OpenCommand.CanExecute(null))
                {
                    fileViewModel.OpenCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Traces: a SelectionChangedEventArgs is stored and the cache is cleared for lazy
        /// rebuilding. A single IStudioItemViewModel leaves the stored args null, because the cast
        /// fails, and caches that one item. Any other object clears both, so GetSelectedItems
        /// returns null and the root menu is shown.
        /// </summary>
        protected virtual void OnSelectionChangedExecute(object obj)
        {
            _selectionChangedEventArgs = obj as SelectionChangedEventArgs;

            _selectedItems = null;
            if (obj is IStudioItemViewModel studioItem)
            {
                _selectedItems = new IStudioItemViewModel[] { studioItem };
            }

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnContextMenuExecute(object obj)
        {
            if (obj is MenuOpenedEventArgs menuOpenedEventArgs)
            {
                var selectedItems = GetSelectedItems();
                // Example: nothing selected, or only the root selected, gives the root menu. Root
                // plus a file, or any other item, gives the item menu.
                var items = (selectedItems == null) || (selectedItems.Count == 0) || ((selectedItems.Count == 1) && (selectedItems.First() == Root)) ? CreateRootMenuItems() : CreateContextMenuItems();
                menuOpenedEventArgs.Items = items.Trim();
            }
        }

        /// <summary>
        /// Keeps the toggle's label opposite to the current state: "hide" while files are shown.
        /// </summary>
        protected virtual void OnIsShowFilesEnabled()
        {
            this._showFilesMenuItem.Text = IsShowFilesEnabled ? CoreLoc.Translated.StrHideFiles : CoreLoc.Translated.StrShowFiles;
        }

        private void Root_ChildRemoved(object sender, StudioItemChildEventArgs e)
        {
            // A removed child may still be in the cached selection, so the cache is dropped and
            // rebuilt on next request when stored event args exist to rebuild it from, or when the
            // removed child is the single selected item.
            if (_selectionChangedEventArgs != null || _selectedItems?.Contains(e.Child) == true)
            {
                _selectedItems = null;
            }
        }

        /// <summary>
        /// A plain flag: each start sets it and each end clears it, with no count of overlapping
        /// activities.
        /// </summary>
        private void OnActivityStarted(object sender, ActivityEventArgs e)
        {
            this.IsBusy = true;
        }

        private void OnActivityEnded(object sender, ActivityEventArgs e)
        {
            this.IsBusy = false;
        }

        #endregion
    }
}
