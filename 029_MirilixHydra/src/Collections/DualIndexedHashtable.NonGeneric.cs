/*
 * Stores objects under a pair of string keys as a dictionary of inner dictionaries: the first key
 * picks an inner table and the second key picks the value inside it. Reading an absent pair
 * returns null, and listing the second keys of an absent first key returns an empty list. The
 * setter creates inner tables on demand, and Remove drops an inner table once its last entry goes,
 * so every first key in Keys still has at least one entry.
 */
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
    public class DualIndexedHashtable
    {
        private Dictionary<string, Dictionary<string, object>> self;

        public DualIndexedHashtable()
        {
            self = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Returns an empty list instead of null for an unknown key1, so callers such as a foreach
        /// or a Count check need no null test.
        /// </summary>
        public ICollection this[string key1]
        {
            get
            {
                if (!self.ContainsKey(key1))
                {
                    return (new List<string>());
                }
                return self[key1].Keys;
            }
        }

        public object this[string key1, string key2]
        {
            get
            {
                if (!self.ContainsKey(key1) || !self[key1].ContainsKey(key2))
                {
                    return null;
                }
                return self[key1][key2];
            }
            set
            {
                if (!self.ContainsKey(key1))
                {
                    self.Add(key1, new Dictionary<string, object>());
                }
                // Dictionary.Add throws on a duplicate key, so an existing pair is removed first
                // and assignment acts as an overwrite.
                if (self[key1].ContainsKey(key2))
                {
                    self[key1].Remove(key2);
                }
                self[key1].Add(key2, value);
            }
        }

        public void Remove(string key1, string key2)
        {
            if (!self.ContainsKey(key1) || !self[key1].ContainsKey(key2))
            {
                return;
            }
            self[key1].Remove(key2);
            if (self[key1].Count == 0)
            {
                self.Remove(key1);
            }
        }

        public ICollection Keys
        {
            get
            {
                return self.Keys;
            }
        }
    }
}
