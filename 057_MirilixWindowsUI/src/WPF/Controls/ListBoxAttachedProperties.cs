/*
 * Keeps a ListBox's multi-selection and a bound collection in step, and adds a select-all helper.
 * Setting BindableSelectedItems fills SelectedItems from the collection and hooks
 * SelectionChanged. An INotifyCollectionChanged value is also recorded in a static map, so changes
 * then flow both ways. A static lock list marks a ListBox while one side is being copied to the
 * other, so the copy is not echoed back. Loaded and Unloaded re-attach and detach those hooks.
 * ShowSelectAllCheckBox installs a command and keeps AllItemsSelected true only while every item
 * is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.UI.WPF.Controls
{
  public class ListBoxAttachedProperties {
    #region BindableSelectedItems Attached Dependency Property

    public static readonly DependencyProperty BindableSelectedItemsProperty =
      DependencyProperty.RegisterAttached("BindableSelectedItems",
        typeof(object),
        typeof(ListBoxAttachedProperties),
        new UIPropertyMetadata(null, BindableSelectedItemsChanged));

    /// <summary>
    /// Maps each observed collection to the one ListBox it drives, and is shared by all ListBoxes.
    /// A collection already in the map is not added again, so a second ListBox bound to it gets no
    /// collection-change updates.
    /// </summary>
    private static readonly Dictionary<INotifyCollectionChanged, ListBox> _boundObservables =
      new Dictionary<INotifyCollectionChanged, ListBox>();

    /// <summary>
    /// ListBoxes in the middle of a sync. While a ListBox is listed, its property changes and
    /// selection events are ignored, so an update cannot bounce between the collection and the
    /// selection.
    /// </summary>
    private static readonly List<ListBox> _lockedListBoxes = new List<ListBox>();

    #region Methods

    public static object GetBindableSelectedItems(ListBox ctrl) {
      return ctrl.GetValue(BindableSelectedItemsProperty);
    }

    public static void SetBindableSelectedItems(ListBox ctrl, object value) {
      ctrl.SetValue(BindableSelectedItemsProperty, value);
    }

    private static void BindableSelectedItemsChanged(DependencyObject depObj,
      DependencyPropertyChangedEventArgs e) {
      var ctrl = depObj as ListBox;

      // Any value arriving while this ListBox is mid-sync is ignored, so the write-back in
      // ListBox_SelectionChanged does not clear and refill the selection.
      if (_lockedListBoxes.Contains(ctrl)) {
        return;
      }

      // Unhooked before the selection is refilled below, so the adds are not copied back into the
      // source collection. It is hooked again only for an ICollection value; a null or
      // non-collection value leaves the selection untouched and stops write-back.
      ctrl.SelectionChanged -= ListBox_SelectionChanged;

      var oldObsCol = e.OldValue as INotifyCollectionChanged;

      // The old collection is unhooked only if it was mapped to this ListBox, so a collection
      // driving a different ListBox keeps its subscription.
      if (oldObsCol != null && _boundObservables.ContainsKey(oldObsCol) &&
        _boundObservables[oldObsCol] == ctrl) {
        oldObsCol.CollectionChanged -= ObservableCollection_CollectionChanged;
        _boundObservables.Remove(oldObsCol);
      }

      if (e.NewValue != null && e.NewValue is ICollection) {
        var col = e.NewValue as ICollection;
        ctrl.SelectedItems.Clear();

        foreach (object o in col) {
          ctrl.SelectedItems.Add(o);
        }

        var obsCol = e.NewValue as INotifyCollectionChanged;

        // The handler is static and shared, so subscribing only when the collection is not yet
        // mapped keeps one subscription per collection.
        if (obsCol != null && !_boundObservables.ContainsKey(obsCol)) {
          obsCol.CollectionChanged += ObservableCollection_CollectionChanged;
          _boundObservables.Add(obsCol, ctrl);
        }

        ctrl.SelectionChanged += ListBox_SelectionChanged;

        // Loaded and Unloaded are removed before being added, so each reassignment leaves one
        // subscription.
        ctrl.Unloaded -= ListBox_Unloaded;
        ctrl.Unloaded += ListBox_Unloaded;
        ctrl.Loaded -= ListBox_Loaded;
        ctrl.Loaded += ListBox_Loaded;
      }
    }

    private static void ListBox_Loaded(object sender, RoutedEventArgs e) {
      var ctrl = sender as ListBox;
      // Re-attaches what ListBox_Unloaded removed, using the value the property still holds.
      // SelectionChanged is removed first so repeated loads leave a single subscription.
      var obsCol = GetBindableSelectedItems(ctrl) as INotifyCollectionChanged;

      if (GetBindableSelectedItems(ctrl) is ICollection) {
        ctrl.SelectionChanged -= ListBox_SelectionChanged;
        ctrl.SelectionChanged += ListBox_SelectionChanged;
      }

      if (obsCol != null && !_boundObservables.ContainsKey(obsCol)) {
        obsCol.CollectionChanged += ObservableCollection_CollectionChanged;
        _boundObservables.Add(obsCol, ctrl);
      }
    }

    /// <summary>
    /// Collection to selection. Add and Remove apply only the changed items. Reset clears the
    /// selection without re-reading the collection. Replace and Move fall to the default branch,
    /// which rebuilds the selection from the whole collection.
    /// </summary>
    private static void ObservableCollection_CollectionChanged(
      object sender,
      NotifyCollectionChangedEventArgs e) {
      var obsCol = sender as INotifyCollectionChanged;

      if (obsCol != null && _boundObservables.ContainsKey(obsCol)) {
        ListBox listBox = _boundObservables[obsCol];

        if (!_lockedListBoxes.Contains(listBox)) {
          // While locked, the SelectionChanged events raised by these edits are skipped by
          // ListBox_SelectionChanged. The finally block releases the lock even if an edit throws.
          _lockedListBoxes.Add(listBox);

          try {
            switch (e.Action) {
              case (NotifyCollectionChangedAction.Add): {
                  foreach (object o in e.NewItems) {
                    listBox.SelectedItems.Add(o);
                  }

                  break;
                }
              case (NotifyCollectionChangedAction.Remove): {
                  foreach (object o in e.OldItems) {
                    listBox.SelectedItems.Remove(o);
                  }

                  break;
                }
              case (NotifyCollectionChangedAction.Reset): {
                  listBox.SelectedItems.Clear();

                  break;
                }
              default: {
                  listBox.SelectedItems.Clear();

                  foreach (object o in sender as IEnumerable) {
                    listBox.SelectedItems.Add(o);
                  }

                  break;
                }
            }
          }
          finally {
            _lockedListBoxes.Remove(listBox);
          }
        }
      }
    }

    private static void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      var listBox = sender as ListBox;

      // SelectionChanged bubbles up from nested selectors, so only events raised by this ListBox
      // itself are handled.
      if (e.OriginalSource == listBox && !_lockedListBoxes.Contains(listBox)) {
        _lockedListBoxes.Add(listBox);

        try {
          // The key of the default KeyValuePair is null, which picks the else branch when no
          // observable collection is mapped to this ListBox.
          var boundObsCol = _boundObservables.FirstOrDefault(x => x.Value == listBox).Key;

          if (boundObsCol != null) {
            var boundCol = boundObsCol as IList;

            // Applies only the changes. For example, a selection going from {A,B} to {B,C} appends
            // C to the collection and then removes A.
            foreach (object o in e.AddedItems) {
              boundCol.Add(o);
            }

            foreach (object o in e.RemovedItems) {
              boundCol.Remove(o);
            }
          }
          else {
            // Without a mapped observable collection, the bound source property is replaced with a
            // new list holding the full current selection, built by reflection from the property's
            // declared type.
            var bindingExpression = BindingOperations.GetBindingExpression(listBox,
              BindableSelectedItemsProperty);

            if (bindingExpression != null) {
              // Needs a parameterless constructor on the bound property's type; a type that is not
              // an IList leaves lst null and the property is left as it is.
              var type = bindingExpression.ResolvedSource.GetType();
              var lst = Activator.CreateInstance(type.GetProperty(
                  bindingExpression.ResolvedSourcePropertyName).PropertyType) as IList;

              if (lst != null) {
                foreach (object o in listBox.SelectedItems) {
                  lst.Add(o);
                }

                type.GetProperty(bindingExpression.ResolvedSourcePropertyName).SetValue(
                  bindingExpression.ResolvedSource, lst, null);
              }
            }
          }
        }
        finally {
          _lockedListBoxes.Remove(listBox);
        }
      }
    }

    private static void ListBox_Unloaded(object sender, RoutedEventArgs e) {
      var listBox = sender as ListBox;
      // Detaches both directions while the ListBox is out of the tree; ListBox_Loaded restores
      // them.
      var obsCol = _boundObservables.FirstOrDefault(x => x.Value == listBox).Key;

      if (listBox != null) {
        listBox.SelectionChanged -= ListBox_SelectionChanged;
      }

      if (obsCol != null) {
        obsCol.CollectionChanged -= ObservableCollection_CollectionChanged;
        _boundObservables.Remove(obsCol);
      }
    }

    #endregion Methods

    #endregion BindableSelectedItems Attached Dependency Property

    #region SelectAll Header

    public static readonly DependencyProperty ShowSelectAllCheckBoxProperty =
      DependencyProperty.RegisterAttached("ShowSelectAllCheckBox", typeof(bool),
        typeof(ListBoxAttachedProperties), new PropertyMetadata(false, OnShowSelectAllCheckBoxChanged));

    public static readonly DependencyProperty SelectAllHeaderProperty =
      DependencyProperty.RegisterAttached("SelectAllHeader", typeof(string),
        typeof(ListBoxAttachedProperties), new PropertyMetadata("", null));

    /// <summary>
    /// Written on every selection change of a ListBox that has ShowSelectAllCheckBox set, and read
    /// by SelectAllClicked to decide what the command does.
    /// </summary>
    public static readonly DependencyProperty AllItemsSelectedProperty =
      DependencyProperty.RegisterAttached("AllItemsSelected", typeof(bool),
        typeof(ListBoxAttachedProperties), new PropertyMetadata(false, null));

    public static readonly DependencyProperty SelectAllCommandProperty =
      DependencyProperty.RegisterAttached("SelectAllCommand", typeof(ICommand),
        typeof(ListBoxAttachedProperties), new PropertyMetadata(null, null));

    public static bool GetShowSelectAllCheckBox(ListBox obj) {
      return (bool)obj.GetValue(ShowSelectAllCheckBoxProperty);
    }

    public static void SetShowSelectAllCheckBox(ListBox obj, bool value) {
      obj.SetValue(ShowSelectAllCheckBoxProperty, value);
    }

    public static string GetSelectAllHeader(ListBox obj) {
      return (string)obj.GetValue(SelectAllHeaderProperty);
    }

    public static void SetSelectAllHeader(ListBox obj, string value) {
      obj.SetValue(SelectAllHeaderProperty, value);
    }

    public static bool GetAllItemsSelected(DependencyObject obj) {
      return (bool)obj.GetValue(AllItemsSelectedProperty);
    }

    public static void SetAllItemsSelected(DependencyObject obj, bool value) {
      obj.SetValue(AllItemsSelectedProperty, value);
    }

    public static ICommand GetSelectAllCommand(ListBox obj) {
      return (ICommand)obj.GetValue(SelectAllCommandProperty);
    }

    public static void SetSelectAllCommand(ListBox obj, ICommand value) {
      obj.SetValue(SelectAllCommandProperty, value);
    }

    private static void OnShowSelectAllCheckBoxChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e) {
      var listBox = d as ListBox;

      // The command ignores its parameter and always acts on the ListBox captured here.
      SetSelectAllCommand(listBox, new RelayCommand<object>(a => SelectAllClicked(listBox), null));
      // Seeds the flag from the current state. For example, 3 of 3 items selected gives true; an
      // empty list gives false because of the Count > 0 test.
      SetAllItemsSelected(listBox,
        listBox.SelectedItems.Count == listBox.Items.Count && listBox.Items.Count > 0);

      listBox.SelectionChanged += ListBox_SelectionChanged1;
    }

    private static void ListBox_SelectionChanged1(object sender, SelectionChangedEventArgs e) {
      var listBox = sender as ListBox;

      SetAllItemsSelected(listBox,
        listBox.SelectedItems.Count == listBox.Items.Count && listBox.Items.Count > 0);
    }

    private static void SelectAllClicked(ListBox listBox) {
      // Acts on the flag's value when the command runs: true selects every item, false clears the
      // selection. The SelectionChanged that follows recomputes the flag.
      if (GetAllItemsSelected(listBox)) {
        listBox.SelectAll();
      }
      else {
        listBox.SelectedItems.Clear();
      }
    }

    #endregion SelectAll Header
  }
}
