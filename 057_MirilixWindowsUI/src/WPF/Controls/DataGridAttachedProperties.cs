/*
 * Keeps a DataGrid's SelectedItems and a bound collection in step in both directions through the
 * BindableSelectedItems attached property. When the property is set, the grid's selection is
 * seeded from the collection. An observable collection is then mapped to the grid in
 * _boundObservables, so its changes are replayed onto SelectedItems. SelectionChanged writes the
 * grid's changes back, either by editing the observable list in place or by assigning a freshly
 * built list to the binding source. _lockedDataGrids marks a grid whose sync is in progress so the
 * echo from the other side is ignored; Unloaded drops the collection mapping and Loaded restores
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DradeZa.Util;

namespace Mirilix.Windows.UI.WPF.Controls {
    public class DataGridAttachedProperties {
        
        /// <summary>
        /// Maps each observed collection to the single grid it drives. It is keyed by collection,
        /// so a collection that is already mapped is not re-mapped to a second grid (see the
        /// ContainsKey checks).
        /// </summary>
        private static Dictionary<INotifyCollectionChanged, DataGrid> _boundObservables = new Dictionary<INotifyCollectionChanged, DataGrid>();
        /// <summary>
        /// Grids whose synchronisation is in progress. A grid in this list is skipped by the
        /// property-change, collection-change and selection handlers, which breaks the loop where
        /// one side's update raises the other side's event.
        /// </summary>
        private static List<DataGrid> _lockedDataGrids = new List<DataGrid>();
        
        public static readonly DependencyProperty BindableSelectedItemsProperty =
            DependencyProperty.RegisterAttached("BindableSelectedItems", typeof(object), typeof(DataGridAttachedProperties), new UIPropertyMetadata(null, BindableSelectedItemsChanged));

        public static object GetBindableSelectedItems(DataGrid ctrl) {
            return ctrl.GetValue(BindableSelectedItemsProperty);
        }
        public static void SetBindableSelectedItems(DataGrid ctrl, object value) {
            ctrl.SetValue(BindableSelectedItemsProperty, value);
        }
        
        static void BindableSelectedItemsChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e) {
            DataGrid oDataGrid = depObj as DataGrid;
            // Returns early when the change comes from a sync already under way, e.g. the source
            // property being reassigned by DataGrid_SelectionChanged and flowing back through the
            // binding, so the selection is not seeded again.
            if (_lockedDataGrids.Contains(oDataGrid)) {
                return;
            }

            //this will only be removed on changed if it exists, and re-added below if new value is valid
            oDataGrid.SelectionChanged -= DataGrid_SelectionChanged;

            var oldObservable = e.OldValue as INotifyCollectionChanged;
            DataGrid oldDataGrid;
            // The old collection is unhooked only if it was mapped to this grid; if another grid
            // owns the mapping, that grid keeps its handler.
            if (oldObservable != null && _boundObservables.TryGetValue(oldObservable, out oldDataGrid) && oldDataGrid == oDataGrid) {
                oldObservable.CollectionChanged -= ObservableCollection_CollectionChanged;
                _boundObservables.Remove(oldObservable);
            }

            //documents will be passed down as either an IList or ObservableCollection
            if (e.NewValue != null && e.NewValue is ICollection) {
                // Reached only for ICollection values. For null or any other value the grid stays
                // detached from SelectionChanged after the removal above, so its selection is no
                // longer written back.
                ICollection oValues = e.NewValue as ICollection;

                //initialize the control's selection
                oDataGrid.SelectedItems.Clear();
                // Seeding SelectedItems raises SelectionChanged, but the handler is not attached
                // yet, so nothing is written back to the source while seeding.
                foreach (object oItem in oValues) {
                    oDataGrid.SelectedItems.Add(oItem);
                }

                //register for changes in the property's collection
                var observable = e.NewValue as INotifyCollectionChanged;
                // If the collection is already mapped, to this grid or another, no second handler
                // is added, so one collection never notifies twice.
                if (observable != null && !_boundObservables.ContainsKey(observable)) {
                    observable.CollectionChanged += ObservableCollection_CollectionChanged;
                    _boundObservables.Add(observable, oDataGrid);
                }
                
                //respond to changes in the control's selection
                oDataGrid.SelectionChanged += DataGrid_SelectionChanged;
                // Remove-then-add keeps exactly one Unloaded and one Loaded subscription however
                // often the property changes.
                oDataGrid.Unloaded -= DataGrid_Unloaded;
                oDataGrid.Unloaded += DataGrid_Unloaded;
                
                oDataGrid.Loaded -= DataGridOnLoaded;
                oDataGrid.Loaded += DataGridOnLoaded;
            }
        }

        /// <summary>
        /// After an unload has removed the mapping, restores it from the property's current value
        /// when the grid loads again; a collection already mapped to another grid is left alone.
        /// </summary>
        private static void DataGridOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var oDataGrid = sender as DataGrid;
            // register binding for changes in the property's collection
            var observable = GetBindableSelectedItems(sender as DataGrid) as INotifyCollectionChanged;
            if(observable != null && !_boundObservables.ContainsKey(observable)) {
                observable.CollectionChanged += ObservableCollection_CollectionChanged;
                _boundObservables.Add(observable, oDataGrid);
            }
        }

        /// <summary>
        /// Replays collection edits onto the grid's SelectedItems while the grid is locked, so the
        /// resulting SelectionChanged does not push the same edits back into the collection.
        /// </summary>
        static void ObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            INotifyCollectionChanged observable = sender as INotifyCollectionChanged;
            if (observable != null && _boundObservables.ContainsKey(observable)) {
                DataGrid dataGrid = _boundObservables[observable];
                if(!_lockedDataGrids.Contains(dataGrid)) {
                    _lockedDataGrids.Add(dataGrid);
                    try {
                        //update the control's selection from the collection
                        switch (e.Action) {
                            case NotifyCollectionChangedAction.Add:
                                foreach (var item in e.NewItems) {
                                    dataGrid.SelectedItems.Add(item);
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                foreach (var item in e.OldItems) {
                                    dataGrid.SelectedItems.Remove(item);
                                }
                                break;
                            // Reset, Replace and Move rebuild the selection from the whole
                            // collection; e.g. after Clear() the sender enumerates nothing and the
                            // selection ends up empty.
                            default:
                                dataGrid.SelectedItems.Clear();
                                foreach (var item in sender as IEnumerable) {
                                    dataGrid.SelectedItems.Add(item);
                                }
                                break;
                        }
                    }
                    finally {
                        // Unlocking in finally keeps the grid synchronising even if adding or
                        // removing an item throws.
                        _lockedDataGrids.Remove(dataGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the grid's selection back to the bound source, unless a collection-driven update
        /// has locked the grid.
        /// </summary>
        static void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            DataGrid dataGrid = sender as DataGrid;
            //recursion protection; should only handle our control, not any control further up the tree
            if (e.OriginalSource == dataGrid) {
                // Ignores a change whose only added item is of the internal
                // MS.Internal.NamedObject type, so such placeholder objects are never copied into
                // the source.
                if (
                    e.AddedItems != null
                    && e.AddedItems.Count == 1
                    && e.AddedItems[0].GetType().FullName.Equals("MS.Internal.NamedObject")
                ) {
                    return;
                }
                
                //the collection change is not our doing
                if (!_lockedDataGrids.Contains(dataGrid)) {
                    _lockedDataGrids.Add(dataGrid);
                    try {
                        //is this control managing an ObservableCollection
                        var kvp = _boundObservables.FirstOrDefault(x => x.Value == dataGrid);
                        INotifyCollectionChanged observable = kvp.Key;
                        if (observable != null) {
                            IList list = observable as IList;

                            //special case if source is not multi-select it will only ever have one item in e.AddedItems
                            if (list.Count == 1 && dataGrid.SelectedItems.Count == 1) {
                                // Example: the list holds A and the user clicks B; the grid's
                                // selection becomes [B], so slot 0 is overwritten with B instead
                                // of adding B and removing A.
                                list[0] = dataGrid.SelectedItems[0];
                            } else {
                                // Otherwise the event's deltas are applied: added items are
                                // appended and removed items are deleted by value.
                                foreach (var addedItem in e.AddedItems) {
                                    list.Add(addedItem);
                                }
                                foreach (var removedItem in e.RemovedItems) {
                                    list.Remove(removedItem);
                                }
                            }
                        } else {
                            //if this binding is a list or array, create a list of the correct type from the selected items
                            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(dataGrid, BindableSelectedItemsProperty);
                            // Without a binding there is no source to write to, so a value set
                            // directly in code only seeds the selection.
                            if (bindingExpression != null) {
                                Type resolvedSourceType = bindingExpression.ResolvedSource.GetType();
                                // The declared property type decides what is built; e.g. a
                                // List<object> property gets a new List<object> holding every
                                // currently selected item, not only the delta.
                                Type propertyType = resolvedSourceType.GetProperty(bindingExpression.ResolvedSourcePropertyName).PropertyType;

                                var newList = (IList)null;
                                try {
                                    // This needs a public parameterless constructor. For an array
                                    // or interface type it throws, the exception is reported, and
                                    // newList stays null, and the source property is left as it is.
                                    newList = Activator.CreateInstance(propertyType) as IList;
                                    if (newList != null) {
                                        foreach (var addedItem in dataGrid.SelectedItems) {
                                            newList.Add(addedItem);
                                        }
                                    }            
                                }
                                catch (System.Exception exception) {
                                    PDFUtil.Report.Err(exception);
                                }
                                
                                PropertyInfo oProperty = resolvedSourceType.GetProperty(bindingExpression.ResolvedSourcePropertyName);
                                // Read-only source properties, and those no list could be built
                                // for, are left untouched.
                                if (oProperty.CanWrite && newList != null) {
                                    // The source receives a new instance on each selection change.
                                    // The re-entrant BindableSelectedItemsChanged this triggers is
                                    // skipped because the grid is still locked.
                                    oProperty.SetValue(bindingExpression.ResolvedSource, newList);
                                }
                            }
                        }
                    }
                    finally {
                        _lockedDataGrids.Remove(dataGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the collection mapping and its handler while the grid is unloaded. The
        /// SelectionChanged, Loaded and Unloaded subscriptions stay, and DataGridOnLoaded restores
        /// the mapping.
        /// </summary>
        static void DataGrid_Unloaded(object sender, RoutedEventArgs e) {
            DataGrid dataGrid = sender as DataGrid;
            var kvp = _boundObservables.FirstOrDefault(x => x.Value == dataGrid);
            INotifyCollectionChanged observable = kvp.Key;
            if (observable != null) {
                observable.CollectionChanged -= ObservableCollection_CollectionChanged;
                _boundObservables.Remove(observable);
            }
        }
    }
}
