using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using ViewModel = ViewModel;
    /// <summary>
    /// Base of the project explorers: the items of a source shown filtered and sorted by one
    /// column, the columns' visibility, order and sort kept in the explorer preferences, the
    /// details or large icons layout, the selection, and the action and layout menus.
    /// </summary>
    public abstract class ExplorerViewModel : ViewModel, IExplorerFilter, IStudioItemSelectionContext
    {
        #region constructors and destructors

        protected ExplorerViewModel(IExplorerPreferences pExplorerPreferences)
        {
            this.Preferences = pExplorerPreferences;
            // A copy: explorers may add columns they always show without saving them.
            this.VisibleColumns = new List<ColumnKeys>(pExplorerPreferences?.VisibleColumns ?? new List<ColumnKeys>());
            this._showDetails = pExplorerPreferences?.ShowDetails ?? true;

            // Columns and menus are created on first access, so the overrides run after the
            // derived constructor has set what they use.
            this._columns = new Lazy<IList<IExplorerColumnViewModel>>(() => CreateColumns());
            this._actionMenu = new Lazy<ActionMenuViewModel>(() => CreateActionMenu());
            this._layoutsActionMenu = new Lazy<ActionMenuViewModel>(() => CreateLayoutsActionMenu());

            this.ColumnClickCommand = new RelayCommand<object>(OnColumnClickExecute);
            this.ColumnContextMenuCommand = new RelayCommand<object>(OnColumnContextMenuExecute);
            this.LargeIconsCommand = new RelayCommand<object>(OnLargeIconsExecute);
            this.DetailsCommand = new RelayCommand<object>(OnDetailsExecute);
            this.DoubleClickCommand = new RelayCommand<object>(OnDoubleClickExecute);
            this.DropFilesCommand = new RelayCommand<object>(OnDropFilesExecute, OnDropFilesCanExecute);
            this.SelectionChangedCommand = new RelayCommand<object>(OnSelectionChangedExecute);
        }

        #endregion

        #region events

        public event EventHandler SelectionChanged;

        public event Action FilterUpdated;

        #endregion

        #region properties

        public IExplorerPreferences Preferences { get; }

        public List<ColumnKeys> VisibleColumns { get; }

        public IList<IExplorerColumnViewModel> Columns => this._columns.Value;

        public IBBCommand ColumnClickCommand { get; }

        public IBBCommand ColumnContextMenuCommand { get; }

        public virtual IBBCommand ContextMenuCommand { get; }

        public IBBCommand LargeIconsCommand { get; }

        public IBBCommand DetailsCommand { get; }

        public IBBCommand DoubleClickCommand { get; }

        public IBBCommand DropFilesCommand { get; }

        public IBBCommand SelectionChangedCommand { get; }

        public ActionMenuViewModel ActionMenu => this._actionMenu.Value;

        public ActionMenuViewModel LayoutsActionMenu => this._layoutsActionMenu.Value;

        public bool ShowDetails
        {
            get { return this._showDetails; }
            set
            {
                if (this._showDetails != value)
                {
                    this._showDetails = value;
                    if (this.Preferences != null)
                    {
                        this.Preferences.ShowDetails = value;
                    }
                    RaisePropertyChanged(nameof(ShowDetails));
                }
            }
        }

        /// <summary>
        /// The items to list; each new source is read again through CreateItems.
        /// </summary>
        public INotifyTask<IEnumerable<IStudioItemViewModel>> Source
        {
            get { return this._source; }
            set
            {
                if (!ReferenceEquals(this._source, value))
                {
                    this._source = value;
                    RaisePropertyChanged(nameof(Source));
                    RefreshItems();
                }
            }
        }

        public string SearchText
        {
            get { return this._searchText; }
            set
            {
                if (this._searchText != value)
                {
                    this._searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    FilterUpdated?.Invoke();
                    RefreshItems();
                }
            }
        }

        /// <summary>
        /// The source's items that pass every filter that is on, in the sorted column's order.
        /// </summary>
        public IReadOnlyList<IStudioItemViewModel> Items
        {
            get { return this._items; }
            private set
            {
                this._items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// All of the source's items, in the sorted column's order.
        /// </summary>
        public IReadOnlyList<IStudioItemViewModel> UnfilteredItems
        {
            get { return this._unfilteredItems ?? new IStudioItemViewModel[0]; }
            private set
            {
                this._unfilteredItems = value;
                RaisePropertyChanged(nameof(UnfilteredItems));
            }
        }

        public bool IsLoading
        {
            get { return this._isLoading; }
            private set
            {
                if (this._isLoading != value)
                {
                    this._isLoading = value;
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        /// <summary>
        /// The explorer's own filter (the search text) is always applied.
        /// </summary>
        public virtual bool FilterToggle => true;

        #endregion

        #region fields

        private readonly Lazy<IList<IExplorerColumnViewModel>> _columns;
        private readonly Lazy<ActionMenuViewModel> _actionMenu;
        private readonly Lazy<ActionMenuViewModel> _layoutsActionMenu;
        private readonly List<IExplorerFilter> _filters = new List<IExplorerFilter>();
        private INotifyTask<IEnumerable<IStudioItemViewModel>> _source;
        private IReadOnlyList<IStudioItemViewModel> _items;
        private IReadOnlyList<IStudioItemViewModel> _unfilteredItems;
        private CancellationTokenSource _refreshCancellation;
        private SelectionChangedEventArgs _selectionChangedEventArgs;
        private IReadOnlyList<IStudioItemViewModel> _selectedItems;
        private IExplorerColumnViewModel _movingColumn;
        private string _searchText;
        private bool _showDetails;
        private bool _isLoading;
        private int _deferRefreshCount;
        private bool _refreshPending;

        #endregion

        #region methods

        protected abstract IList<IExplorerColumnViewModel> CreateColumns();

        /// <summary>
        /// Matches items whose name holds the search text, ignoring case; a blank search matches
        /// every item.
        /// </summary>
        public virtual Func<IStudioItemViewModel, bool> GetFilter()
        {
            var searchText = SearchText?.Trim();

            return item => string.IsNullOrEmpty(searchText)
                || (item?.Name != null && item.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1);
        }

        /// <summary>
        /// Adds a filter applied while its toggle is on; the list is read again when it changes.
        /// </summary>
        public void AddFilter(IExplorerFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            this._filters.Add(filter);
            filter.FilterUpdated += OnFilterUpdated;
        }

        /// <summary>
        /// Refreshes asked for until the returned object is disposed are run once, then.
        /// </summary>
        public IDisposable DeferRefresh()
        {
            this._deferRefreshCount++;
            return new DeferredRefresh(this);
        }

        /// <summary>
        /// Reads the source again, filters and sorts it; a refresh started later cancels this one.
        /// </summary>
        public Task RefreshItems()
        {
            if (this._deferRefreshCount > 0)
            {
                this._refreshPending = true;
                return Task.CompletedTask;
            }

            this._refreshCancellation?.Cancel();
            this._refreshCancellation = new CancellationTokenSource();

            return RefreshItems(this._refreshCancellation.Token);
        }

        private async Task RefreshItems(CancellationToken token)
        {
            var column = Columns.FirstOrDefault(c => c.IsSortedBy);
            var filters = new IExplorerFilter[] { this }.Concat(this._filters)
                .Where(f => f.FilterToggle)
                .Select(f => f.GetFilter())
                .ToList();

            IsLoading = true;
            try
            {
                var unfilteredItems = await CreateItems(Source, column, null, token);
                var items = await CreateItems(Source, column, filters, token);

                if (!token.IsCancellationRequested)
                {
                    UnfilteredItems = unfilteredItems;
                    Items = items;
                }
            }
            finally
            {
                if (!token.IsCancellationRequested)
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Waits for the source, keeps the items that pass every filter and orders them by the
        /// column's comparer (values a column loads asynchronously are loaded first). Returns null
        /// without a source or when cancelled.
        /// </summary>
        protected virtual async Task<IReadOnlyList<IStudioItemViewModel>> CreateItems(
            INotifyTask<IEnumerable<IStudioItemViewModel>> source, IExplorerColumnViewModel column,
            IEnumerable<Func<IStudioItemViewModel, bool>> filters, CancellationToken token)
        {
            if (source == null)
            {
                return null;
            }

            var result = await source.Task;
            if (token.IsCancellationRequested)
            {
                return null;
            }

            var items = (result ?? Enumerable.Empty<IStudioItemViewModel>()).ToList();

            if (filters != null)
            {
                var filterList = filters.ToList();
                items = items.Where(item => filterList.All(f => f(item))).ToList();
            }

            var comparer = column?.GetComparer();
            if (comparer == null)
            {
                return items;
            }

            if (column.IsAsyncValue)
            {
                await Task.WhenAll(items.Select(item => column.LoadAsyncValue(item) ?? Task.CompletedTask));
                if (token.IsCancellationRequested)
                {
                    return null;
                }
            }

            return items.OrderBy(item => item, comparer).ToList();
        }

        /// <summary>
        /// Shows the column when it cannot be hidden or the preferences list it, sorts by it when
        /// the preferences say so, and places it where the saved column order has it.
        /// </summary>
        protected void LoadColumnPreferences(IExplorerColumnViewModel column)
        {
            column.IsVisible = !column.CanHide || VisibleColumns.Contains(column.Key);

            var isSortedBy = Preferences != null && Preferences.SortedColumn == column.Key;
            column.IsSortedBy = isSortedBy;
            if (isSortedBy)
            {
                column.SortDirection = Preferences.SortDirection;
            }

            var index = Preferences?.ColumnOrder?.IndexOf(column.Key) ?? -1;
            if (index >= 0)
            {
                column.DisplayIndex = index;
            }
        }

        public void ResetColumnPreferences()
        {
            foreach (var column in Columns)
            {
                LoadColumnPreferences(column);
            }
        }

        /// <summary>
        /// Called by the view before a column is dragged (with its old display index) and after it
        /// is dropped (with its new one): the column moves there, the others close up, and the
        /// order is saved.
        /// </summary>
        public void ManageColumns(int displayIndex, bool isBeforeMove)
        {
            if (isBeforeMove)
            {
                this._movingColumn = Columns.FirstOrDefault(c => c.DisplayIndex == displayIndex);
                return;
            }

            if (this._movingColumn == null)
            {
                return;
            }

            var ordered = Columns.OrderBy(c => c.DisplayIndex).ToList();
            ordered.Remove(this._movingColumn);
            ordered.Insert(Math.Max(0, Math.Min(displayIndex, ordered.Count)), this._movingColumn);
            this._movingColumn = null;

            for (var index = 0; index < ordered.Count; index++)
            {
                ordered[index].DisplayIndex = index;
            }

            if (Preferences != null)
            {
                Preferences.ColumnOrder = ordered.Select(c => c.Key).ToList();
            }
        }

        /// <summary>
        /// Empty when nothing has been selected.
        /// </summary>
        public IReadOnlyList<IStudioItemViewModel> GetSelectedItems()
        {
            if (this._selectedItems == null)
            {
                this._selectedItems = this._selectionChangedEventArgs?.GetSelectedItems()?.OfType<IStudioItemViewModel>()?.ToList()
                    ?? new List<IStudioItemViewModel>();
            }
            return this._selectedItems;
        }

        protected virtual ActionMenuViewModel CreateActionMenu()
        {
            return new ActionMenuViewModel();
        }

        /// <summary>
        /// The layout choices: large icons or details, the current one checked.
        /// </summary>
        protected virtual ActionMenuViewModel CreateLayoutsActionMenu()
        {
            return new ActionMenuViewModel
            {
                Items = new IMenuItemViewModel[]
                {
                    new MenuItemViewModel(LargeIconsCommand, null, CoreLoc.Const.StrThumbnailsImage, null, null, true, true, true, !ShowDetails),
                    new MenuItemViewModel(DetailsCommand, null, CoreLoc.Const.StrListImage, CoreLoc.Translated.StrDetails, null, true, true, true, ShowDetails)
                }
            };
        }

        /// <summary>
        /// A click on the sorted column turns its direction; a click on another sorts by it,
        /// ascending. The choice is saved and the items are sorted again.
        /// </summary>
        protected virtual void OnColumnClickExecute(object obj)
        {
            if (!(obj is IExplorerColumnViewModel column))
            {
                return;
            }

            if (column.IsSortedBy)
            {
                column.SortDirection = column.SortDirection == SortDirections.Ascending ? SortDirections.Descending : SortDirections.Ascending;
            }
            else
            {
                foreach (var other in Columns)
                {
                    other.IsSortedBy = false;
                }
                column.IsSortedBy = true;
                column.SortDirection = SortDirections.Ascending;
            }

            if (Preferences != null)
            {
                Preferences.SortedColumn = column.Key;
                Preferences.SortDirection = column.SortDirection;
            }

            RefreshItems();
        }

        /// <summary>
        /// The column header's menu: one checkable item per column that can be hidden.
        /// </summary>
        protected virtual void OnColumnContextMenuExecute(object obj)
        {
            if (obj is MenuOpenedEventArgs args)
            {
                args.Items = Columns
                    .Where(c => c.CanHide)
                    .OrderBy(c => c.DisplayIndex)
                    .Select(c => (IMenuItemViewModel)new MenuItemViewModel(new RelayCommand<object>(x => ToggleColumn(c)), c.Header, null, null, null, true, true, true, c.IsVisible))
                    .ToList();
            }
        }

        private void ToggleColumn(IExplorerColumnViewModel column)
        {
            column.IsVisible = !column.IsVisible;

            VisibleColumns.Remove(column.Key);
            if (column.IsVisible)
            {
                VisibleColumns.Add(column.Key);
            }

            if (Preferences != null)
            {
                Preferences.VisibleColumns = new List<ColumnKeys>(VisibleColumns);
            }
        }

        protected virtual void OnLargeIconsExecute(object obj)
        {
            ShowDetails = false;
        }

        protected virtual void OnDetailsExecute(object obj)
        {
            ShowDetails = true;
        }

        protected virtual void OnDoubleClickExecute(object obj)
        {
        }

        protected virtual bool OnDropFilesCanExecute(object obj)
        {
            return false;
        }

        protected virtual void OnDropFilesExecute(object obj)
        {
        }

        /// <summary>
        /// The argument is either selection event args or a single item.
        /// </summary>
        protected virtual void OnSelectionChangedExecute(object obj)
        {
            this._selectionChangedEventArgs = obj as SelectionChangedEventArgs;

            this._selectedItems = null;
            if (obj is IStudioItemViewModel studioItem)
            {
                this._selectedItems = new IStudioItemViewModel[] { studioItem };
            }

            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void OnFilterUpdated()
        {
            RefreshItems();
        }

        private void EndDeferRefresh()
        {
            this._deferRefreshCount--;
            if (this._deferRefreshCount == 0 && this._refreshPending)
            {
                this._refreshPending = false;
                RefreshItems();
            }
        }

        private sealed class DeferredRefresh : IDisposable
        {
            private ExplorerViewModel _explorer;

            public DeferredRefresh(ExplorerViewModel explorer)
            {
                this._explorer = explorer;
            }

            public void Dispose()
            {
                this._explorer?.EndDeferRefresh();
                this._explorer = null;
            }
        }

        #endregion
    }
}
