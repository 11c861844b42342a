/*
 * Keeps a Dictionary keyed by IKeyed.Key in step with the batching collection's list, giving key
 * lookup and key-based Contains. Each list mutation override updates the dictionary before calling
 * the base, so a duplicate key throws before the list or any notification changes.
 */
namespace Mirilix.Core.Utilities.Collections
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Linq;

   public class RangeObservableCollectionKeyed<T> : RangeObservableCollection<T>, IReadOnlyCollectionNotifyCollectionChanged<T> where T : IKeyed
   {
      private readonly Dictionary<string, T> _dictionary;

      // ============================================================
      // = Constructor and Destructor
      // ============================================================
      public RangeObservableCollectionKeyed() : base()
      {
         _dictionary = new Dictionary<string, T>();
      }

      public RangeObservableCollectionKeyed(IEnumerable<T> collection) : base(collection)
      {
         // The base constructor copies items without calling InsertItem, so the dictionary is
         // built here; duplicate keys in the input make ToDictionary throw.
         _dictionary = collection.ToDictionary(i => i.Key);
      }

      // ============================================================
      // = Public Methods
      // ============================================================
      public T this[string key]
      {
         get
         {
            return _dictionary[key];
         }
      }

      /// <summary>
      /// Returns default(T), null for reference types, when the key is absent, unlike the indexer,
      /// which throws.
      /// </summary>
      public T Find(string pKey)
      {
         _dictionary.TryGetValue(pKey, out T item);
         return item;
      }

      public Dictionary<string, T> ToDictionary()
      {
         return new Dictionary<string, T>(_dictionary);
      }

      public bool ContainsKey(string key)
      {
         return _dictionary.ContainsKey(key);
      }

      /// <summary>
      /// Matches by key, not by reference: a different instance carrying an existing key counts as
      /// contained.
      /// </summary>
      public new bool Contains(T item)
      {
         return _dictionary.ContainsKey(item.Key);
      }
      
      bool IList.Contains(object item)
      {
         return this.Contains((T)item);;
      }
      
      bool ICollection<T>.Contains(T item)
      {
         return this.Contains(item);;
      }
      
      public bool TryGetValue(string key, out T item)
      {
         return _dictionary.TryGetValue(key, out item);
      }

      /// <summary>
      /// Goes through the override, so during a suspended batch the Reset is queued rather than
      /// raised.
      /// </summary>
      public void ForceResetNotification()
      {
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }
      
      // ============================================================
      // = Protected Methods
      // ============================================================
      protected override void InsertItem(int index, T item)
      {
         _dictionary.Add(item.Key, item);
         base.InsertItem(index, item);
      }

      protected override void RemoveItem(int index)
      {
         var item = this[index];
         _dictionary.Remove(item.Key);
         base.RemoveItem(index);
      }

      /// <summary>
      /// The old key is removed first, so replacing an item with one of the same key succeeds. If
      /// the new key collides, the old entry is restored and the exception rethrown, leaving the
      /// list and dictionary unchanged.
      /// </summary>
      protected override void SetItem(int index, T item)
      {
         var tmpItem = this[index];
         _dictionary.Remove(tmpItem.Key);
         try
         {
            _dictionary.Add(item.Key, item);
         }
         catch
         {
            _dictionary[tmpItem.Key] = tmpItem;
            throw;
         }
         base.SetItem(index, item);
      }

      protected override void ClearItems()
      {
         _dictionary.Clear();
         base.ClearItems();
      }
   }
}
