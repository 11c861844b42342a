/*
 * Sorts in descending order by calling a wrapped comparer with its arguments swapped; without one,
 * the default comparer for T is used.
 */
using System.Collections.Generic;

namespace Mirilix.Core.RecentsDb
{
    class ReverseComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _inner;

        public ReverseComparer() : this(null)
        {
        }

        public ReverseComparer(IComparer<T> pInner)
        {
            _inner = pInner ?? Comparer<T>.Default;
        }

        int IComparer<T>.Compare(T x, T y)
        {
            return _inner.Compare(y, x);
        }
    }
}
