/*
 * Sorts in reverse by swapping the arguments given to the inner comparer, which is
 * Comparer<T>.Default when none is supplied.
 */
using System.Collections.Generic;

internal class ReverseComparer<T> : IComparer<T>
	{
		private readonly IComparer<T> m_Inner;

		public ReverseComparer()
			: this(null)
		{
		}

		public ReverseComparer(IComparer<T> inner)
		{
			this.m_Inner = inner ?? Comparer<T>.Default;
		}

		int IComparer<T>.Compare(T x, T y)
		{
			return this.m_Inner.Compare(y, x);
		}
}
