/*
 * Blocks the calling thread for pInterval milliseconds, and reports the current thread's managed
 * ID.
 */
using System.Threading;
using Mirilix.Core.Utilities.Threading;

namespace Mirilix.Common.Utilities.Threading
{
    public class ThreadHelper : IThreadHelper
    {
        public void Sleep(int pInterval)
        {
            Thread.Sleep(pInterval);
        }

        public int GetCurrentManagedThreadID()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }
    }
}
