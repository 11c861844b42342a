/*
 * Wraps a concurrent dictionary and raises a notification after each change made through its own
 * members: adding, removing or setting by key fires ItemAdded, ItemRemoved or ItemUpdated with the
 * key and value, and Clear fires Reset first. Lookups, enumeration, counts and copies pass
 * straight to the inner store and raise no events. Each pair-based overload funnels into its
 * key-based counterpart, so each kind of change is announced from one place. Handlers run
 * synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Mirilix.Studio.Client.SDK
{
    public partial class BindingDictionary<T_Key, T_Data> : IDictionary<T_Key, T_Data>, ICollection<KeyValuePair<T_Key, T_Data>>, IEnumerable<KeyValuePair<T_Key, T_Data>>, System.Collections.IEnumerable
    {
        // Initialize the internal data collection.
        private readonly IDictionary<T_Key, T_Data> _dictionary = new System.Collections.Concurrent.ConcurrentDictionary<T_Key, T_Data>();

        public bool RaisesItemChangedEvents => true;

        #region Add

        public void Add(T_Key key, T_Data value)
        {
            // A duplicate key throws here before any event, so ItemAdded fires only for entries
            // that were actually added.
            _dictionary.Add(key, value);
            if (ItemAdded != null)
            {
                ItemAdded(this, new ChangeEventArgs { ChangeEventType = ChangeEventType.Add, key = key, value = value });
            }
        }
        #endregion

        #region ContainsKey

        public bool ContainsKey(T_Key key)
        {
            return _dictionary.ContainsKey(key);
        }

        public System.Collections.Generic.ICollection<T_Key> Keys => _dictionary.Keys;

        #endregion

        #region Remove

        public bool Remove(T_Key key)
        {
            // Captures the value before removal so ItemRemoved can report it; an absent key yields
            // default, but no event follows because Remove then returns false.
            T_Data value = !_dictionary.ContainsKey(key) ? default(T_Data) : _dictionary[key];


            bool returnValue = _dictionary.Remove(key);
            if (returnValue && ItemRemoved != null)
            {
                ItemRemoved(this, new ChangeEventArgs { ChangeEventType = ChangeEventType.Remove, key = key, value = value });
            }
            return returnValue;
        }
        #endregion

        #region TryGetValue

        public bool TryGetValue(T_Key key, out T_Data value)
        {
            return _dictionary.TryGetValue(key, out value);
        }
        #endregion

        public System.Collections.Generic.ICollection<T_Data> Values => _dictionary.Values;

        #region Item

        public T_Data this[T_Key key]
        {
            get => _dictionary[key];

            set
            {
                // Records whether the key was present to choose the event: setting an existing key
                // fires ItemUpdated with the new value, and a new key fires ItemAdded.
                bool exisitingEntry = _dictionary.ContainsKey(key);

                _dictionary.Remove(key);
                _dictionary[key] = value;

                if (exisitingEntry && ItemUpdated != null)
                {
                    ItemUpdated(this, new ChangeEventArgs { ChangeEventType = ChangeEventType.Update, key = key, value = value });
                }
                else if (!exisitingEntry && ItemAdded != null)
                {
                    ItemAdded(this, new ChangeEventArgs { ChangeEventType = ChangeEventType.Add, key = key, value = value });
                }
            }
        }
        #endregion

        #region Add

        public void Add(System.Collections.Generic.KeyValuePair<T_Key, T_Data> item)
        {
            Add(item.Key, item.Value);
        }
        #endregion

        #region Clear

        public void Clear()
        {
            // Reset fires before clearing so handlers still see the old entries; no per-item
            // ItemRemoved events are raised.
            if (this.Reset != null)
            {
                Reset(this, new EventArgs());
            }
            _dictionary.Clear();
        }
        #endregion

        public int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        #region GetEnumerator

        public IEnumerator<KeyValuePair<T_Key, T_Data>> GetEnumerator()
        {
            // Enumerates the concurrent store directly, so changes made during enumeration do not
            // throw.
            return _dictionary.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
        #endregion

        #region Contains

        public bool Contains(KeyValuePair<T_Key, T_Data> item)
        {
            return _dictionary.Contains(item);
        }
        #endregion

        #region CopyTo

        public void CopyTo(KeyValuePair<T_Key, T_Data>[] array, int arrayIndex)
        {
            _dictionary.CopyTo(array, arrayIndex);
        }
        #endregion

        #region Remove

        public bool Remove(KeyValuePair<T_Key, T_Data> item)
        {
            // Removes only when both the key and the value match the stored entry.
            if (!_dictionary.Contains(item))
            {
                return false;
            }
            // Goes through the key overload so ItemRemoved is raised the same way as a removal by
            // key.
            return Remove(item.Key);
        }
        #endregion
    }
}
