/*
 * Keeps a key-to-item dictionary in step with the observable list, giving lookups and Contains by
 * each item's Key. The four protected item hooks update the dictionary around every insert,
 * remove, replace and clear. Keys must be unique: InsertItem adds to the dictionary before the
 * list, so a duplicate key throws and leaves both unchanged. Deferred, batched notifications come
 * from the base class.
 */
namespace Mirilix.Core.Utilities.Collections
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;

	public class RangeObservableCollectionKeyed<T> : RangeObservableCollection<T>, IReadOnlyCollectionNotifyCollectionChanged<T>, ICollection<T>, System.Collections.IList where T : IKeyed
	{
		#region Fields (1)

		private readonly Dictionary<string, T> _dictionary;

		#endregion Fields

		#region Constructors (3)

		public RangeObservableCollectionKeyed()
		{
			_dictionary = new Dictionary<string, T>();
		}

		public RangeObservableCollectionKeyed(IEnumerable<T> collection)
			: base(collection)
		{
			// The base constructor copies the items without calling InsertItem, so the dictionary
			// is filled here, and a duplicate key makes ToDictionary throw.
			_dictionary = collection.ToDictionary(i => i.Key);
		}

		#endregion Constructors

		#region Public Indexers (1)

		public T this[string key]
		{
			get { return _dictionary[key]; }
		}

		#endregion Public Indexers

		#region Methods (9)

		// Public Methods (7)
		public T Find(string pKey)
		{
			T poResult;
			// Unlike the string indexer, a missing key gives default(T) instead of throwing.
			_dictionary.TryGetValue(pKey, out poResult);
			return poResult;
		}

		/// <summary>
		/// Converting to a regular dictionary is much better when performance is paramount
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, T> ToDictionary()
		{
			return new Dictionary<string, T>(_dictionary);
		}

		public bool ContainsKey(string key)
		{
			return _dictionary.ContainsKey(key);
		}

		public bool Contains(T item)
		{
			// Matches by key alone, so a different instance with the same Key counts as contained.
			return _dictionary.ContainsKey(item.Key);
		}

		bool System.Collections.IList.Contains(object item)
		{
			return Contains((T)item);
		}

		bool System.Collections.Generic.ICollection<T>.Contains(T item)
		{
			return Contains(item);
		}

		public bool TryGetValue(string key, out T item)
		{
			return _dictionary.TryGetValue(key, out item);
		}

		public void ForceResetNotification()
		{
			// While notifications are suspended, this only adds to the pending count.
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		#region Protected Methods

		protected override void InsertItem(int index, T item)
		{
			_dictionary.Add(item.Key, item);
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			// The item is read before base removal, because afterwards the index no longer points
			// to it.
			T item = this[index];
			_dictionary.Remove(item.Key);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, T item)
		{
			T originalItem = this[index];
			// The old key is removed first, so an item can be replaced by one with the same key.
			// If the new key belongs to another item, Add throws and the old entry is put back,
			// leaving the list untouched.
			_dictionary.Remove(originalItem.Key);
			try
			{
				_dictionary.Add(item.Key, item);
			}
			catch
			{
				_dictionary[originalItem.Key] = originalItem;
				throw;
			}
			base.SetItem(index, item);
		}

		protected override void ClearItems()
		{
			_dictionary.Clear();
			base.ClearItems();
		}

		#endregion

		#endregion Methods
	}
}
