/*
 * Keeps a sorted bag in which duplicates are counted rather than stored: the dictionary maps each
 * distinct value to how many times it was added. Enumeration yields values in ascending order with
 * repeats, while Peek and Pop work on the largest value, one occurrence at a time.
 */
namespace Mirilix.Core.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class SortedMultiSet<T> : IEnumerable<T>, IEnumerable
    {
        private SortedDictionary<T, int> _dict;

        public SortedMultiSet()
        {
            this._dict = new SortedDictionary<T, int>();
        }

        public SortedMultiSet(IEnumerable<T> items) : this()
        {
            this.Add(items);
        }

        public void Add(T item)
        {
            if (this._dict.ContainsKey(item))
            {
                this._dict[item]++;
            }
            else
            {
                this._dict[item] = 1;
            }
        }

        public void Add(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                this.Add(item);
            }
        }

        public bool Contains(T item)
        {
            return this._dict.ContainsKey(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (KeyValuePair<T, int> pair in this._dict)
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    // Each key is yielded as many times as its count, so adding 3, 1, 3 enumerates
                    // 1, 3, 3.
                    yield return pair.Key;
                }
            }
        }

        public T Peek()
        {
            if (!this._dict.Any<KeyValuePair<T, int>>())
            {
                // An empty set throws NullReferenceException here rather than returning a default
                // value.
                throw new NullReferenceException();
            }
            // The last pair of the sorted dictionary holds the greatest key.
            return this._dict.Last<KeyValuePair<T, int>>().Key;
        }

        public T Pop()
        {
            T key = this.Peek();
            // Removes one occurrence only: with counts {1:1, 3:2}, Pop returns 3 and leaves {1:1,
            // 3:1}.
            this.Remove(key);
            return key;
        }

        public void Remove(T item)
        {
            if (!this._dict.ContainsKey(item))
            {
                throw new ArgumentException();
            }
            int remainingCount = this._dict[item] - 1;
            this._dict[item] = remainingCount;
            if (remainingCount == 0)
            {
                // Dropping a key when its count reaches zero keeps Contains, Peek and enumeration
                // from seeing values that have no occurrences left.
                this._dict.Remove(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
