namespace Mirilix.Core.Utilities.Collections
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;

	/// <summary>
	/// Republishes the base class's protected CollectionChanged event as public, so callers can
	/// subscribe without casting. The sortable subclass keeps the writable source and changes the
	/// order by working on that source.
	/// </summary>
	public class ReadOnlyObservableCollectionWithCollectionChanged<T> : ReadOnlyObservableCollection<T>
	{
		public new event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add => base.CollectionChanged += value;
			remove => base.CollectionChanged -= value;
		}

		public ReadOnlyObservableCollectionWithCollectionChanged(ObservableCollection<T> list) : base(list)
		{

		}
	}

	public class SortableReadOnlyObservableCollectionWithCollectionChanged<T>: ReadOnlyObservableCollectionWithCollectionChanged<T>
	{
		private readonly RangeObservableCollection<T> _sourceCollection;

		public SortableReadOnlyObservableCollectionWithCollectionChanged(RangeObservableCollection<T> list) : base(list)
		{
			_sourceCollection = list;
		}

		public void Sort(System.Comparison<T> comparison)
		{
			// A copy is sorted because ResetToRange clears the source before re-adding, and the
			// single Reset avoids one event per item.
			var sortedList = new List<T>(this._sourceCollection);
			sortedList.Sort(comparison);
			this._sourceCollection.ResetToRange(sortedList);
		}

		public virtual void Move(int oldIndex, int newIndex)
		{
			this._sourceCollection.Move(oldIndex, newIndex);
		}
	}
}
