// A priority queue for Graph<Type>.getLinkPath (the converter routing search that the Sequencer runs): Push,
// Pop and Count, ordered by IComparable as IPriorityQueue describes (x.CompareTo(y) > 0 puts x later, so Pop
// returns the lowest first).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// A priority queue over a list kept in order; items that compare equal keep the order they were pushed in.
	/// </summary>
	public class PriorityQueue<ValueType> : IPriorityQueue<ValueType>
	{
		private List<ValueType> m_oItems = new List<ValueType>();

		private static int Compare(ValueType x, ValueType y)
		{
			IComparable c = x as IComparable;
			if (c == null)
				throw new InvalidOperationException("The item does not implement IComparable.");
			return c.CompareTo(y);
		}

		public int Push(ValueType O)
		{
			// after the last item that is not later than O
			int lo = 0, hi = m_oItems.Count;
			while (lo < hi)
			{
				int mid = (lo + hi) / 2;
				if (Compare(m_oItems[mid], O) > 0)
					hi = mid;
				else
					lo = mid + 1;
			}
			m_oItems.Insert(lo, O);
			return lo;
		}

		public ValueType Pop()
		{
			ValueType top = Peek();
			m_oItems.RemoveAt(0);
			return top;
		}

		public ValueType Peek()
		{
			if (m_oItems.Count == 0)
				throw new InvalidOperationException("The priority queue is empty.");
			return m_oItems[0];
		}

		public void Update(int i)
		{
			ValueType item = m_oItems[i];
			m_oItems.RemoveAt(i);
			Push(item);
		}

		public object Clone()
		{
			PriorityQueue<ValueType> copy = new PriorityQueue<ValueType>();
			copy.m_oItems.AddRange(m_oItems);
			return copy;
		}

		#region IList<ValueType>
		public ValueType this[int index]
		{
			get { return m_oItems[index]; }
			set { m_oItems[index] = value; Update(index); }
		}

		public int Count { get { return m_oItems.Count; } }
		public bool IsReadOnly { get { return false; } }
		public void Add(ValueType item) { Push(item); }
		public void Insert(int index, ValueType item) { Push(item); }
		public void Clear() { m_oItems.Clear(); }
		public bool Contains(ValueType item) { return m_oItems.Contains(item); }
		public int IndexOf(ValueType item) { return m_oItems.IndexOf(item); }
		public bool Remove(ValueType item) { return m_oItems.Remove(item); }
		public void RemoveAt(int index) { m_oItems.RemoveAt(index); }
		public void CopyTo(ValueType[] array, int arrayIndex) { m_oItems.CopyTo(array, arrayIndex); }
		public IEnumerator<ValueType> GetEnumerator() { return m_oItems.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_oItems.GetEnumerator(); }
		#endregion
	}
}
