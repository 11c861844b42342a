/*
 * WaitOneTimed reports a MutexState, and abandonRetryCount is 3 unless passed.
 */
using System.Runtime.CompilerServices;

namespace Mirilix.Core.Utilities
{
    public interface IBBMutex
    {
        bool WaitOne();
        bool WaitOneIgnoreExitState();
        MutexState WaitOneTimed(int timeoutMilliseconds, int abandonRetryCount = 3);
        void ReleaseMutex();
    }
}
