/*
 * Wraps another comparer so that a running sort can be stopped. Each comparison first checks the
 * token, and once cancellation is requested the next call throws OperationCanceledException
 * instead of comparing.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class CancelComparer<T> : IComparer<T>
    {
        private readonly IComparer<T> _comparer;
        
        private readonly CancellationToken _cancelToken;
        
        public CancelComparer(IComparer<T> comparer, CancellationToken cancelToken)
        {
            // A null inner comparer fails here, at construction, rather than on the first
            // comparison.
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }
            else
            {
                this._comparer = comparer;
                this._cancelToken = cancelToken;
            }
        }

        public int Compare(T x, T y)
        {
            this._cancelToken.ThrowIfCancellationRequested();
            return this._comparer.Compare(x, y);
        }
    }
}
