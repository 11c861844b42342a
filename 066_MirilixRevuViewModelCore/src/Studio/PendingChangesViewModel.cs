/*
 * Presents a project's pending changes as a list of file view models. The list is built from
 * Project.PendingChanges the first time Items is read, and afterwards a collection-changed
 * listener keeps it in step by marshalling each change onto the main thread. Selection comes in
 * through SelectedObjects, which clears the cached typed selection and may raise SelectionChanged.
 * The context-menu command fills an opening menu with document actions, and double-click opens the
 * clicked item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio {
    using EventArgs = System.EventArgs;
    public class PendingChangesViewModel : ViewModel, IDocumentItemSelectionContext {
        /// <summary>
        /// Shared empty list, so a null selection is stored as this one instance and repeated null
        /// assignments compare equal in the SelectedObjects setter.
        /// </summary>
        private static readonly IReadOnlyList<object> _emptySelection = new object[0];
        private readonly DocumentMenuItemFactory _menuItemFactory;
        private ObservableCollection<IStudioItemViewModel> _items;

        private IReadOnlyList<object> _selectedObjects;
        /// <summary>
        /// SelectedObjects filtered down to item view models; null means it has not been computed
        /// for the current selection.
        /// </summary>
        private IReadOnlyList<IStudioItemViewModel> _selectedItems;
        private readonly WeakEventListener<NotifyCollectionChangedEventArgs> _weakCollectionListener;

        public PendingChangesViewModel(IStudioProjectViewModel pProject) {
            _selectedObjects = _emptySelection;

            if (pProject == null) {
                throw new ArgumentNullException("pProject");
            }

            Project = pProject;
            _menuItemFactory = new DocumentMenuItemFactory(Project, this);
            // The handler is routed through the listener instead of being subscribed directly, and
            // the listener is held in a field so it lives as long as this view model.
            _weakCollectionListener = new WeakEventListener<NotifyCollectionChangedEventArgs>(PendingChanges_CollectionChanged);
            Project.PendingChanges.CollectionChanged += _weakCollectionListener.HandleEvent;

            ContextMenuCommand = new RelayCommand<object>(OnContextMenuExecute);
            DoubleClickCommand = new RelayCommand<object>(OnDoubleClickExecute);
        }

        public IBBCommand DoubleClickCommand { get; }

        public IStudioProjectViewModel Project { get; }

        public string Name {
            get { return CoreLoc.Translated.StrPending; }
        }

        public ObservableCollection<IStudioItemViewModel> Items {
            get {
                if (_items == null) {
                    // Built only once; later source changes are applied one by one in
                    // PendingChanges_CollectionChanged instead of rebuilding.
                    _items = new ObservableCollection<IStudioItemViewModel>(
                            Project.PendingChanges.Select(i => new FileViewModel(i)));
                }
                return _items;
            }
        }

        public IReadOnlyList<object> SelectedObjects {
            get { return _selectedObjects; }
            set {
                // Null is normalised to the shared empty list, so assigning null twice raises no
                // second notification.
                value = value ?? _emptySelection;

                // Comparison is by reference, so a new list with the same contents still counts as
                // a change.
                if (_selectedObjects != value) {
                    _selectedObjects = value;
                    RaisePropertyChanged("SelectedObjects");
                    OnSelectedObjectsChanged();
                }
            }
        }

        public bool IsVisible {
            // Reading this also forces Items to be built; the collection handler raises IsVisible
            // itself after every add, remove or reset.
            get { return Items.Count > 0; }
        }

        public virtual IBBCommand ContextMenuCommand { get; }

        public IReadOnlyList<IStudioItemViewModel> GetSelectedItems() {
            // Computed on demand and cached until the selection changes; for example, a selection
            // of a FileViewModel and a string yields a one-element array.
            return _selectedItems ?? (_selectedItems = SelectedObjects?.OfType<IStudioItemViewModel>().ToArray());
        }

        public IDocumentCollectionViewModel CurrentFolder {
            get { return null; }
        }

        public IBBCommand SelectionChangedCommand { get; }
        public event EventHandler SelectionChanged;

        private IEnumerable<IMenuItemViewModel> CreateContextMenuItems() {
            // The null entries split the menu into three groups: open and save actions,
            // source-control actions, and properties.
            return new List<IMenuItemViewModel> {
                _menuItemFactory.CreateOpenFile(),
                _menuItemFactory.CreateOpenProjectCopy(),
                _menuItemFactory.CreateSaveAs(),
                null,
                _menuItemFactory.CreateCheckIn(),
                _menuItemFactory.CreateUndoCheckout(),
                _menuItemFactory.CreateDiscardChanges(),
                _menuItemFactory.CreateCheckOut(),
                null,
                _menuItemFactory.CreateProperties()
            };
        }

        protected virtual void OnSelectedObjectsChanged() {
            // SelectionChanged fires only if the typed selection had been read since the last
            // change; if nobody called GetSelectedItems, the cache is already null and no event is
            // raised.
            if (_selectedItems != null) {
                _selectedItems = null;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnContextMenuExecute(object obj) {
            // Only menu-opened arguments receive items; any other parameter is ignored.
            var menuOpenedArgs = obj as MenuOpenedEventArgs;
            if (menuOpenedArgs != null) {
                var items = CreateContextMenuItems();

                // Trim the items before publishing so CollectionChanged isn't called
                menuOpenedArgs.Items = items.Trim();
            }
        }

        protected void OnDoubleClickExecute(object obj) {
            var itemViewModel = obj as IDocumentItemViewModel;
            // The open command runs only if it reports that it can execute; non-document
            // parameters do nothing.
            if (itemViewModel != null && ((ICommand)itemViewModel.OpenCommand).CanExecute(null)) {
                ((ICommand)itemViewModel.OpenCommand).Execute(null);
            }
        }

        private void PendingChanges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            MainThreadInvoker.Invoke(() => {
                // If Items was never read, there is nothing to update, because its first read
                // builds the list from the current PendingChanges.
                if (_items == null)
                    return;

                // Other actions, such as Replace or Move, fall through the switch and leave _items
                // unchanged.
                switch (e.Action) {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in e.NewItems) {
                            var node = item as IProjectFileNode;
                            _items.Add(new FileViewModel(node));
                        }
                        RaisePropertyChanged("IsVisible");
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        if (_items.Count == 0)
                            return;

                        // Matches are collected first and removed afterwards, since removing from
                        // _items while enumerating a filtered view of it would break the
                        // enumeration.
                        var removedItems = new List<IStudioItemViewModel>();

                        foreach (var item in e.OldItems) {
                            var fileNode = item as IProjectFileNode;
                            // Matching is by node reference, so every view model wrapping a
                            // removed node is dropped, duplicates included.
                            foreach (var f in _items.OfType<FileViewModel>().Where(f => f.FileNode == fileNode)) {
                                removedItems.Add(f);
                            }
                        }

                        foreach (var item in removedItems) {
                            _items.Remove(item);
                        }

                        RaisePropertyChanged("IsVisible");
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // A reset discards all view models and rebuilds them from the source
                        // collection as it is now.
                        _items.Clear();
                        foreach (var i in Project.PendingChanges) {
                            _items.Add(new FileViewModel(i));
                        }
                        RaisePropertyChanged("IsVisible");
                        break;
                }
            });
        }
    }
}
