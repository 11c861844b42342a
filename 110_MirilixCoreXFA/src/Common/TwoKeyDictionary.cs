/*
 * Keeps a one-to-one mapping between two key types in two dictionaries that Add always updates
 * together, so each key maps back to its partner. Looking up a missing key returns the default of
 * the other type instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.XFA.Common
{
    /// <summary>
    /// Simple Data Structure that holds two dictionaries that are "mirrors" of eachother. A KeyValuePair added with
    /// key1 and key2 can be retrieved with either key from the structure.
    /// </summary>
    internal class TwoKeyDictionary<TKey1, TKey2>
    {
        private Dictionary<TKey1, TKey2> Key1toKey2Dict =  new Dictionary<TKey1, TKey2>();
        private Dictionary<TKey2, TKey1> Key2toKey1Dict =  new Dictionary<TKey2, TKey1>();

        public void Add(TKey1 key1, TKey2 key2)
        {
            if ((key1 == null) || (key2 == null))
            {
                throw new ArgumentNullException();
            }
            // If either key is already present, the pair is rejected before anything is added,
            // which keeps the two dictionaries mirrors. For example, after Add(a, 1), a call to
            // Add(b, 1) throws.
            if (Key1toKey2Dict.ContainsKey(key1) || Key2toKey1Dict.ContainsKey(key2))
            {
                throw new ArgumentException();
            }
            else
            {
                Key1toKey2Dict.Add(key1, key2);
                Key2toKey1Dict.Add(key2, key1);
            }
        }

        public TKey1 GetKey1(TKey2 key2)
        {
            if (Key2toKey1Dict.ContainsKey(key2))
            {
                return Key2toKey1Dict[key2];
            }
            else
            {
                // For value-type keys the default can also be a stored key, so use ContainsKey2 to
                // tell a miss apart from a real result.
                return default(TKey1);
            }
        }

        public TKey2 GetKey2(TKey1 key1)
        {
            if (Key1toKey2Dict.ContainsKey(key1))
            {
                return Key1toKey2Dict[key1];
            }
            else
            {
                return default(TKey2);
            }
        }

        /// <summary>
        /// Returns true only when key1 is present and maps to key2. A key2 stored under a different
        /// key1 gives false.
        /// </summary>
        public bool ContainsKey1Key2(TKey1 key1, TKey2 key2)
        {
            if (Key1toKey2Dict.ContainsKey(key1))
            {
                return Key1toKey2Dict[key1].Equals(key2);
            }
            else
            {
                return false;
            }
        }

        public bool ContainsKey1(TKey1 key1)
        {
            return Key1toKey2Dict.ContainsKey(key1);
        }

        public bool ContainsKey2(TKey2 key2)
        {
            return Key2toKey1Dict.ContainsKey(key2);
        }
    }
}
