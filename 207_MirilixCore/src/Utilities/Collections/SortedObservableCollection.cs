namespace Mirilix.Core.Utilities.Collections
{
   using System;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.ComponentModel;
   using System.Linq;

   /// <summary>
   /// List kept ordered by a comparer. Insert positions are ignored. With affectsComparer, items
   /// that raise PropertyChanged are moved when a property it accepts changes.
   /// </summary>
   public class SortedObservableCollection<T> : RangeObservableCollection<T>
   {
      // Fields...
      private readonly IComparer<T> _comparer;
      private readonly Func<string, bool> _affectsComparer;

      // ============================================================
      // = Constructor and Destructor
      // ============================================================
      public SortedObservableCollection(IComparer<T> comparer = null, Func<string, bool> affectsComparer = null)
      {
         _comparer = comparer ?? Comparer<T>.Default;
         _affectsComparer = affectsComparer;
      }

      public SortedObservableCollection(IEnumerable<T> collection, IComparer<T> comparer = null, Func<string, bool> affectsComparer = null) : base(collection)
      {
         _comparer = comparer ?? Comparer<T>.Default;
         _affectsComparer = affectsComparer;
         if (_affectsComparer != null)
         {
            // The base constructor filled Items directly, so items are attached and sorted here
            // rather than through InsertItem.
            foreach (var item in this.Items)
            {
               Attach(item);
            }
         }
         this.InternalList.Sort(_comparer);
      }

      protected List<T> InternalList
      {
         get
         {
            // ObservableCollection stores its items in a List<T>, which this cast relies on.
            return (List<T>)this.Items;
         }
      }

      // ============================================================
      // = Protected Methods
      // ============================================================

      #region collection methods
      protected override void InsertItem(int index, T item)
      {
         // The requested index is ignored. Equal-comparing items can land at any of their matching
         // positions.
         var sortedIndex = SortedObservableCollection<T>.SortedIndex(InternalList, item, _comparer);
         base.InsertItem(sortedIndex, item);
         if (_affectsComparer != null)
         {
            Attach(item);
         }
      }

      protected override void RemoveItem(int index)
      {
         if (_affectsComparer != null)
         {
            // Detaching before removal, as ClearItems does, keeps a removed item from moving
            // entries in this list.
            Detach(this.Items.ElementAtOrDefault(index));
         }
         base.RemoveItem(index);
      }

      /// <summary>
      /// Left empty, so Move neither changes the order nor raises an event.
      /// </summary>
      protected override void MoveItem(int oldIndex, int newIndex)
      {
         //Needed by the base class (ObservableCollection) but doesn't make sense in this context.
      }

      protected override void SetItem(int index, T item)
      {
         //Needed by the base class (ObservableCollection) but doesn't make sense in this context.
         throw new NotSupportedException();
      }

      protected override void ClearItems()
      {
         if (_affectsComparer != null)
         {
            foreach (var item in this.Items)
            {
               Detach(item);
            }
         }
         base.ClearItems();
      }
      #endregion collection methods
      #region Item property changed handling

      private void Attach(T item)
      {
         if (item is INotifyPropertyChanged propertyChanged)
         {
            propertyChanged.PropertyChanged += OnItemPropertyChanged;
         }
      }

      private void Detach(T item)
      {
         if (item is INotifyPropertyChanged propertyChanged)
         {
            propertyChanged.PropertyChanged -= OnItemPropertyChanged;
         }
      }

      private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (_affectsComparer(e.PropertyName))
         {
            var item = (T)sender;
            // Items is edited directly so InsertItem and RemoveItem do not attach again or raise
            // Add and Remove. Removing first keeps the item's stale value out of the search.
            // Example: [1,3,5] with 1 changed to 4 gives oldIdx 0 and newIdx 1, giving [3,4,5].
            var oldIdx = this.Items.IndexOf(item);
            this.Items.RemoveAt(oldIdx);
            var newIdx = SortedObservableCollection<T>.SortedIndex(InternalList, item, _comparer);
            this.Items.Insert(newIdx, item);
            if (oldIdx != newIdx)
            {
               //NOTE: I found that the client binding (in this case, a DataGridView) will crash internally if the ObservableCollectionChanged event props are not set
               //in this specific order (Action, NewItems, NewIdx, OldIdx, PropertyChanged)...
               OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
               // Both events pass through the overrides, so they are queued while notifications
               // are suspended.
               OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIdx, oldIdx));  //"Replace" action is also detected by client bindings
            }
         }
      }
      #endregion Item property changed handling
      // ============================================================
      // = Private Methods
      // ============================================================
      /// <summary>
      /// Helper routine to locate the index where a new item should be inserted into the collection.  Mimics List.BinarySearch except
      /// return value indicates index item should be inserted (BinarySearch returns complement of index at which item should be inserted)
      /// so that a new item would be added at the end of the list (that value is indicated by the index one past the end).  Also, the
      /// search is always restricted to the entire collection (index 0, length = Count).
      /// </summary>
      /// <param name="list">Where to look for the sorted index</param>
      /// <param name="item">For which item should a sorted index be computed.</param>
      /// <param name="comparer">How the items are sorted in the list</param>
      /// <returns>The 0-based index at which the item can be inserted into the list so the value of its property used to sort will be correctly placed in the expected order of the collection.</returns>
      private static int SortedIndex(List<T> list, T item, IComparer<T> comparer)
      {
         // Example: in [2,4,6], 5 gives ~2, so 2; 7 gives ~3, so 3, which is Count.
         int result = list.BinarySearch(item, comparer);
         if (result < 0)
         {
            return ~result;
         }
         return result;
      }
   }
}
