/*
 * Keeps a one-to-one mapping between two key types with a forward and a reverse Dictionary that
 * change together. Add is the only writer. It rejects nulls and any key already present on either
 * side, so both tables always hold the same pairs. A lookup in either direction returns the type's
 * default when the key is absent.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.BaseClassLibrary
{
    class TwoWayDictionary<TKey1, TKey2>
    {
        private Dictionary<TKey1, TKey2> _key1key2Tbl;
        private Dictionary<TKey2, TKey1> _key2key1Tbl;
        
        public void Add(TKey1 key1, TKey2 key2)
        {
            if (key1 == null || key2 == null)
            {
                throw new ArgumentNullException();
            }

            // Both tables are checked before either is written, so a rejected pair leaves them
            // unchanged and each key has exactly one partner.
            if(_key1key2Tbl.ContainsKey(key1) || _key2key1Tbl.ContainsKey(key2))
            {
                throw new ArgumentException();
            }

            _key1key2Tbl.Add(key1, key2);
            _key2key1Tbl.Add(key2, key1);
        }

        public TKey1 GetKey1(TKey2 key2)
        {
            if (_key2key1Tbl.ContainsKey(key2))
            {
                return _key2key1Tbl[key2];
            }

            // A missing key and a key mapped to default, such as 0 for int, return the same value;
            // call ContainsKey2 first to tell them apart.
            return default(TKey1);
        }

        public TKey2 GetKey2(TKey1 key1)
        {
            if (_key1key2Tbl.ContainsKey(key1))
            {
                return _key1key2Tbl[key1];
            }
            return default(TKey2);
        }

        public bool ContainsKey1Key2(TKey1 key1, TKey2 key2)
        {
            if (_key1key2Tbl.ContainsKey(key1))
            {
                return _key1key2Tbl[key1].Equals(key2);
            }
            return false;
        }

        public bool ContainsKey1(TKey1 key1)
        {
            return _key1key2Tbl.ContainsKey(key1);
        }

        public bool ContainsKey2(TKey2 key2)
        {
            return _key2key1Tbl.ContainsKey(key2);
        }

        public TwoWayDictionary()
        {
            _key1key2Tbl = new Dictionary<TKey1, TKey2>();
            _key2key1Tbl = new Dictionary<TKey2, TKey1>();
        }
    }
}
