using System;
using System.Threading;
using Mirilix.Core.Entitlement.Client;
using Mirilix.Core.Logger;
using Mirilix.Core.Types;


namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// Wraps a named mutex so separate processes take turns on entitlement work. The thread that
    /// gets Locked must be the one that calls ReleaseMutex.
    /// </summary>
    internal class EntitlementMutex
    {
        #region Fields

        Mutex m_oMutex;

        #endregion //Fields


        #region Properties

        private static string EntitlementMutexKey
        {
            // Every process must use this exact name to share the lock. With no "Global\" prefix,
            // Windows scopes it to the current session.
            get { return "Mirilix.Key:{5178A194-4B4B-4C0E-9D47-BABBA43821BB}"; }
        }

        #endregion //Properties


        #region Internal Methods

        internal EntitlementMutex()
        {
            // With false, constructing or opening the mutex does not acquire it. Only the wait
            // methods do.
            m_oMutex = new Mutex(false, EntitlementMutexKey);
        }

        /// <summary>
        /// Used Internnaly. 
        /// If the mutex has been abandoned by another process, this throws an rxception. So we
        /// wantto handle that and retry the lock again, up to pAbandonRetryCount times.
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <param name="pAbandonRetryCount"></param>
        /// <returns></returns>
        private MutexState InternalRecursiveWait(int timeoutMilliseconds = -1, int pAbandonRetryCount = 3)
        {
            // This result stays Disabled only when the mutex keeps being abandoned after the
            // retries run out.
            MutexState eWaitResult = MutexState.Disabled;
            try
            {
                // A timeout of -1 waits forever.
                eWaitResult = m_oMutex.WaitOne(timeoutMilliseconds)
                        ? MutexState.Locked
                        : MutexState.NotLocked;
            }
            catch (AbandonedMutexException)
            {
                if (pAbandonRetryCount > 0)
                {
                    // The thrown exception still hands ownership to this thread. It is released
                    // here so the retry does not hold the lock twice. Three retries allow up to
                    // four waits.
                    m_oMutex.ReleaseMutex();
                    eWaitResult = InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount - 1);
                }
            }
            catch (Exception)
            {
                // Any other failure, such as a disposed handle, yields Failed rather than
                // throwing.
                eWaitResult = MutexState.Failed;
            }
            return eWaitResult;
        }

        /// <summary>
        /// Uses the InternalRecursive Wait method above to wait for the mutex to be locked
        /// </summary>
        /// <returns></returns>
        public bool WaitOne()
        {
            var state = InternalRecursiveWait();
            // NotLocked, Failed and Disabled all map to false.
            return state == MutexState.Locked;
        }

        /// <summary>
        /// Uses the InternalRecursive Wait method above to wait for the mutex to be locked
        /// or to report on the state of it.
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <param name="pAbandonRetryCount"></param>
        /// <returns></returns>
        public MutexState WaitOneTimed(int timeoutMilliseconds, int pAbandonRetryCount = 3)
        {
            return InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount);
        }

        /// <summary>
        /// Releases the lock within this mutex.
        /// </summary>
        public void ReleaseMutex()
        {
            // This throws ApplicationException if the calling thread does not own the mutex.
            m_oMutex.ReleaseMutex();
        }

        #endregion //Internal Methods
    }
}
