/*
 * Inverts another comparer by swapping the two arguments, so an ascending sort with it yields the
 * inner comparer's descending order. A null inner comparer is rejected at construction.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class ReverseComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _comparer;

        public ReverseComparer(IComparer<T> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }
            else
            {
                this._comparer = comparer;
            }
        }

        public int Compare(T x, T y)
        {
            return this._comparer.Compare(y, x);
        }
    }
}
