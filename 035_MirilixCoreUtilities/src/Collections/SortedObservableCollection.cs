/*
 * Keeps items in comparer order, ignoring the index callers ask for. InsertItem places each item
 * at the position a binary search finds, MoveItem does nothing and SetItem throws. When
 * affectsComparer is given, items that raise PropertyChanged are subscribed to, and a change to a
 * property it reports as relevant moves that item to its new sorted position with a Move event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Mirilix.Core.Utilities.Collections
{
	public class SortedObservableCollection<T> : RangeObservableCollection<T>
	{
		private readonly IComparer<T> _comparer;
		private readonly Func<string, bool> _affectsComparer;

		public SortedObservableCollection(IComparer<T> comparer = null, Func<string, bool> affectsComparer = null)
		{
			_comparer = comparer ?? Comparer<T>.Default;
			_affectsComparer = affectsComparer;
		}

		public SortedObservableCollection(IEnumerable<T> collection, IComparer<T> comparer = null,
			Func<string, bool> affectsComparer = null)
			: base(collection)
		{
			_comparer = comparer ?? Comparer<T>.Default;
			_affectsComparer = affectsComparer;

			if (_affectsComparer != null)
			{
				foreach (var item in Items)
					Attach(item);
			}

			// The base constructor copies items in their given order; BinarySearch in later
			// inserts needs the list already sorted.
			InternalList.Sort(_comparer);
		}

		protected List<T> InternalList => Items as List<T>;

		protected override void InsertItem(int index, T item)
		{
			// For example, with [2,5,9], inserting 6 makes BinarySearch return -3, whose
			// complement 2 gives [2,5,6,9]; an equal item goes at the index found.
			var targetIndex = SortedIndex(InternalList, item, _comparer);
			base.InsertItem(targetIndex, item);

			if (_affectsComparer != null)
				Attach(item);
		}

		protected override void RemoveItem(int index)
		{
			if (_affectsComparer != null)
				Detach(this.Items.ElementAtOrDefault(index));

			base.RemoveItem(index);
		}

		protected override void MoveItem(int oldIndex, int newIndex)
		{
			// A no-op, so Move calls cannot break the order; no event is raised.
			return;
		}

		protected override void SetItem(int index, T item)
		{
			throw new NotSupportedException();
		}

		protected override void ClearItems()
		{
			if (_affectsComparer != null)
			{
				foreach (var item in this.Items)
					Detach(item);
			}

			base.ClearItems();
		}

		private void Attach(T item)
		{
			if (item is INotifyPropertyChanged poItem)
				poItem.PropertyChanged += OnItemPropertyChanged;
		}

		private void Detach(T item)
		{
			if (item is INotifyPropertyChanged poItem)
				poItem.PropertyChanged -= OnItemPropertyChanged;
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_affectsComparer(e.PropertyName))
			{
				var poItem = (T)sender;
				var oldIndex = Items.IndexOf(poItem);
				// The item is taken out first so the search runs over the other items only.
				// Items.RemoveAt and Insert bypass the overridden hooks, so no Remove or Add
				// events are raised.
				Items.RemoveAt(oldIndex);
				var targetIndex = SortedIndex(InternalList, poItem, _comparer);
				Items.Insert(targetIndex, poItem);
				if (oldIndex != targetIndex)
				{
					// Item[] is raised because the indexer's values have shifted.
					OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, poItem,
						targetIndex, oldIndex));
				}
			}
		}

		private static int SortedIndex(List<T> list, T item, IComparer<T> comparer)
		{
			var index = list.BinarySearch(item, comparer);
			if (index < 0)
				index = ~index;
			return index;
		}
	}
}
