/*
 * Maps keys that are ordered lists of objects to values. The entries are held as key–value structs
 * in one ArrayList, in insertion order, and found by a linear scan that compares keys element by
 * element. Single-object and params-array keys are wrapped as lists and sent to the IList
 * overloads, so "a" and a one-element list holding "a" name the same entry. The indexer setter
 * changes existing entries only, and the nested enumerator walks the live storage by position.
 */
using System;
using System.Collections;

namespace Mirilix.Hydra.Collections
{
	internal sealed class MultiIndexHashtable : IMultiIndexDictionary
	{

		
		/// <summary>
		/// Stored by value in storage, so reading one out yields a copy, and any change must be
		/// written back to its slot.
		/// </summary>
		private struct Pair
		{
			public System.Collections.IList key;
			public object value;
			public Pair(IList l, object o)
			{
				key = l;
				value = o;
			}
		}

		private class MultiIndexHashtableEnumerator : IDictionaryEnumerator
		{
			private MultiIndexHashtable self;
			private int i;
			public MultiIndexHashtableEnumerator(MultiIndexHashtable s)
			{
				i = -1;
				self = s;
			}

			#region IDictionaryEnumerator Members

			/// <summary>
			/// Advances and reports whether the new index is still inside storage. Key and Value
			/// read that index directly, so entries added or removed mid-walk shift what is seen,
			/// with no error raised.
			/// </summary>
			public bool MoveNext()
			{
				i++;
				return i < self.storage.Count;
			}

			public void Reset()
			{
				i = -1;
			}

			public object Key
			{
				get
				{
					return(((Pair)self.storage[i]).key);
				}
			}

			public object Value
			{
				get
				{
					return(((Pair)self.storage[i]).value);
				}
			}

			public DictionaryEntry Entry
			{
				get
				{
					return(new DictionaryEntry(Key, Value));
				}
			}

			#endregion

			#region IEnumerator Members

			/// <summary>
			/// Current yields the DictionaryEntry, as foreach over IDictionary expects.
			/// </summary>
			public object Current
			{
				get
				{
					return Entry;
				}
			}

			#endregion
		}

		ArrayList storage;

		/// <summary>
		/// Keys match when they have the same length and equal elements in the same order. So {1,
		/// 2} and {2, 1} are different keys, and an empty list matches only another empty list.
		/// </summary>
		private bool Equivalent(IList a, IList b)
		{
			if(a.Count != b.Count)
			{
				return(false);
			}
			for(int i = 0; i < a.Count; i++)
			{
				// Compares elements by value, so two equal boxed value types or two equal strings
				// built separately are the same key.
				if(!object.Equals(a[i], b[i]))
				{
					return(false);
				}
			}
			return(true);
		}


		#region ICollection Members

		public MultiIndexHashtable()
		{
			storage = new ArrayList();
		}

		/// <summary>
		/// copy constructor
		/// </summary>
		public MultiIndexHashtable(IMultiIndexDictionary mid)
		{
			storage = new ArrayList();
			foreach(DictionaryEntry de in mid)
			{
				IList key = (IList)de.Key;
				object data = de.Value;

				Add(key, data);
			}
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			throw new NotImplementedException();
		}

		public int Count
		{
			get
			{
				return(storage.Count);
			}
		}

		public object SyncRoot
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		#endregion

		public object this[IList index]
		{
			get
			{
				// Returns the first match, and null both for a missing key and for a key stored
				// with a null value.
				for(int i = 0; i < storage.Count; i++)
				{
					Pair p = (Pair)storage[i];
					if(Equivalent(p.key, index))
					{
						return(p.value);
					}
				}
				return(null);
			}
			set
			{
				for(int i = 0; i < storage.Count; i++)
				{
					Pair p = (Pair)storage[i];
					if(Equivalent(p.key, index))
					{
						// p is a struct copy, so without writing it back to storage[i] the new
						// value would be lost. A key with no match leaves the table unchanged.
						p.value = value;
						storage[i] = p;
					}
				}
			}
		}

		public object this[params object[] indexer]
		{
			get
			{
				return(this[(IList)indexer]);
			}
			set
			{
				this[(IList)indexer] =value;
			}
		}

		/// <summary>
		/// Wraps the key in a one-element array. So this["x"] finds the entry stored by Add("x", v)
		/// as a one-element ArrayList: both have Count 1, and object.Equals("x", "x") holds.
		/// </summary>
		public object this[object key]
		{
			get
			{
				object[] parameter = new object[1];
				parameter[0] = key;
				return(this[parameter]);
			}
			set
			{
				object[] parameter = new object[1];
				parameter[0] = key;
				this[parameter] = value;
			}
		}

		#region IDictionary Members

		public void Add(object key, object value)
		{
            ArrayList al = new ArrayList(1);
            al.Add(key);
            Add(al, value);
		}

		public void Add(IList index, object data)
		{
			// Presence is judged through the getter, so a key already stored with a null value is
			// not seen, and a second entry for it would be appended.
			if(this[index] != null)
			{
				throw new MulticastNotSupportedException();
			}

            storage.Add(new Pair(index, data));
		}


		public void Remove(IList index)
		{
			for(int i = 0; i < storage.Count; i++)
			{
				Pair p = (Pair)storage[i];
				if(Equivalent(p.key, index))
				{
					// Removes only the first match and returns at once, so RemoveAt shifting later
					// elements down never affects the loop.
					storage.RemoveAt(i);
					return;
				}
			}
		}

		public void Remove(object key)
		{
            ArrayList al = new ArrayList();
            al.Add(key);
			Remove(al);
		}

		public void Remove(params object[] index)
		{
			Remove((IList)index);
		}

		public bool Contains(IList index)
		{
			return(this[index] != null);			
		}

		/// <summary>
		/// Returns the keys, not the values, of this table's entries that other also contains, in
		/// this table's insertion order.
		/// </summary>
		public IEnumerable GetMatchingPairs(IMultiIndexDictionary other)
		{
			ArrayList results = new ArrayList();
			for(int i =0; i < storage.Count; i++)
			{
				Pair p = (Pair)storage[i];
				if(other.Contains(p.key))
				{
					results.Add(p.key);
				}
			}
			return(results);
		}


		public bool Contains(object key)
		{
			object[] indexer = new object[1];
			indexer[0] = key;
			return(Contains(indexer));
		}

		public bool IsSynchronized
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			return(new MultiIndexHashtableEnumerator(this));
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			throw new NotImplementedException();
		}

		public void Clear()
		{
			storage.Clear();
		}

		public ICollection Keys
		{
			get
			{
				ArrayList returnValue = new ArrayList();
				for(int i = 0; i < storage.Count; i++)
				{
					Pair p = (Pair)storage[i];
					returnValue.Add(p.key);
				}

				return(returnValue);
			}
		}

		public ICollection Values
		{
			get
			{
				ArrayList returnValue = new ArrayList();
				for(int i = 0; i < storage.Count; i++)
				{
					Pair p = (Pair)storage[i];
					returnValue.Add(p.value);
				}

				return(returnValue);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public bool IsFixedSize
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return(new MultiIndexHashtable(this));
		}

		#endregion
	}
}
