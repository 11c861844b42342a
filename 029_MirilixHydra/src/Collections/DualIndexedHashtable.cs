/*
 * Stores values under a pair of keys as a dictionary of dictionaries: the outer table maps the
 * first key to an inner table, which maps the second key to the value. Reads never create entries,
 * and a missing key gives an empty collection or the default value. Writes create the inner table
 * when it is first needed, and removal drops an inner table once it is empty. GetSynchronized
 * returns a wrapper that runs every member under a lock on this table.
 */
using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
    public class DualIndexedHashtable<Key1, Key2, Value> : IDualIndexedHashtable<Key1,Key2,Value>
    {
        /// <summary>
        /// The setter and Remove keep one rule: every inner dictionary held here has at least one
        /// entry, so Keys lists only first keys that still have values.
        /// </summary>
        Dictionary<Key1, Dictionary<Key2, Value>> self;

        public DualIndexedHashtable()
        {
            self = new Dictionary<Key1,Dictionary<Key2,Value>>();
        }

        /// <summary>
        /// Returns the live key collection of the inner table, so later writes show up in it; a
        /// missing first key gives a new empty list that is not connected to the table.
        /// </summary>
        public ICollection<Key2> this[Key1 key1]
        {
            get
            {
                Dictionary<Key2, Value> dict;
                if (self.TryGetValue(key1, out dict))
                {
                    return dict.Keys;
                }
                else
                {
                    return new List<Key2>();
                }
            }
        }

        /// <summary>
        /// If either key is missing the result is default(Value), so a stored default and an absent
        /// pair look the same; Graph relies on null meaning there is no edge.
        /// </summary>
        public Value this[Key1 key1, Key2 key2]
        {
            get
            {
                Dictionary<Key2, Value> dict;
                if (self.TryGetValue(key1, out dict))
                {
                    Value val;
                    dict.TryGetValue(key2, out val);
                    return val;
                }
                else
                {
                    return default(Value);
                }
            }
            set 
            {
                Dictionary<Key2, Value> dict;
                if (!self.TryGetValue(key1, out dict))
                {
                    dict = new Dictionary<Key2, Value>();
                    self.Add(key1, dict);
                }
                // Removing first and then adding replaces an existing value for the pair, so Add
                // does not throw on a duplicate key.
                dict.Remove(key2);
                dict.Add(key2, value);
            }
        }

        public void Remove(Key1 key1, Key2 key2) 
        { 
            Dictionary<Key2, Value> dict;
            if (self.TryGetValue(key1, out dict))
            {
                dict.Remove(key2);
                if (dict.Count == 0)
                {
                    self.Remove(key1);
                }
            }
        }

        public ICollection<Key1> Keys
        {
            get
            {
                return self.Keys;
            }
        }

        public IDualIndexedHashtable<Key1,Key2,Value> GetSynchronized()
        {
            // Every wrapper locks on the wrapped table, so wrappers share one lock, but any access
            // through the unwrapped table bypasses the lock.
            return new SynchedDualIndexedHashtable(this);
        }

        /// <summary>
        /// Forwards each member to the wrapped table inside lock(sync) and adds no other behaviour.
        /// </summary>
        private class SynchedDualIndexedHashtable : IDualIndexedHashtable<Key1,Key2,Value>
        {
            IDualIndexedHashtable<Key1, Key2, Value> self;
            object sync;

            internal SynchedDualIndexedHashtable(IDualIndexedHashtable<Key1, Key2, Value> data)
            {
                self = data;
                sync = data;
            }

            public ICollection<Key2> this[Key1 key1]
            {
                get { lock (sync) { return self[key1]; } }
            }

            public Value this[Key1 key1, Key2 key2]
            {
                get
                {
                    lock (sync)
                    {
                        return self[key1, key2];
                    }
                }
                set
                {
                    lock (sync)
                    {
                        self[key1, key2] = value;
                    }
                }
            }

            public void Remove(Key1 key1, Key2 key2)
            {
                lock (sync) { self.Remove(key1, key2); }
            }

            public ICollection<Key1> Keys
            {
                get { lock (sync) { return self.Keys; } }
            }
        }
    }
}
