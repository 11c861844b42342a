namespace Mirilix.Core.Entitlement
{
    using System;
    using System.Threading;

    /// <summary>
    /// Thread-safe/Interprocess safe FileMutex class which abstracts waiting for file access from a single thread or process.
    /// </summary>
    internal class EntitlementMutex
    {
        private Mutex m_oMutex;
        private static string EntitlementMutexKey { get { return "Mirilix.Key:{5178A194-4B4B-4C0E-9D47-BABBA43821BB}"; } }


        /// <summary>
        /// Initializes a new instance of the <see cref="EntitlementMutex"/> class.
        /// </summary>
        internal EntitlementMutex()
        {
            // Named, not initially owned: every process that opens this name shares one system
            // mutex, so the entitlement files are guarded across processes and not just threads.
            m_oMutex = new Mutex(false, EntitlementMutexKey);
        }

        /// <summary>
        /// Recursively attempts to get the lock.
        /// </summary>
        /// <param name="timeoutMilliseconds">The timeout milliseconds.</param>
        /// <param name="pAbandonRetryCount">The abandon retry count.</param>
        /// <returns></returns>
        private MutexState InternalRecursiveWait(int timeoutMilliseconds = -1, int pAbandonRetryCount = 3)
        {
            MutexState retValue = MutexState.Disabled;

            try
            {
                // A timeout of -1 waits forever. WaitOne returns false only when a finite timeout
                // runs out.
                retValue = m_oMutex.WaitOne(timeoutMilliseconds) ? MutexState.Locked : MutexState.Timedout;
            }
            catch (AbandonedMutexException)
            {
                // The previous owner exited without releasing, and this thread now holds the
                // mutex. It is released and the wait retried, at most pAbandonRetryCount times.
                // Once the count is zero the state stays Disabled.
                if (pAbandonRetryCount > 0)
                {
                    m_oMutex.ReleaseMutex();
                    retValue = InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount - 1);
                }
            }
            catch (Exception)
            {
                // Any other error is reported as Failed instead of being thrown.
                retValue = MutexState.Failed;
            }
            return retValue;
        }

        /// <summary>
        /// Blocks the current thread until the current WaitHandle receives a signal.
        /// </summary>
        /// <returns>
        /// true if the current instance receives a signal. If the current instance is never signaled, WaitOne never returns.
        /// </returns>
        public bool WaitOne()
        {
            // Only Locked counts. Disabled and Failed also return false.
            return InternalRecursiveWait(-1) == MutexState.Locked;
        }

        /// <summary>
        /// Waits for a specified amount of milliseconds and returns a MutexState
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <param name="pAbandonRetryCount"></param>
        /// <returns>
        /// Locked if the wait was successful; another state if it timed out, the wait failed or the abandoned lock could not be taken over.
        /// </returns>
        public MutexState WaitOneTimed(int timeoutMilliseconds, int pAbandonRetryCount = 3)
        {
            return InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount);
        }
        public void ReleaseMutex()
        {
            m_oMutex.ReleaseMutex();
        }
    }
}
