using System;
using System.Threading;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Class to create a standard mutex
    ///
    /// NOTE: This class is intended to be fully interchangeable with the System.Threading.Mutex class
    ///
    /// </summary>
    public class BBMutex : IBBMutex
    {

        private Mutex m_oMutex;

        /// <summary>
        /// Process-wide switches: once turned off at exit, WaitOne returns without waiting and
        /// ReleaseMutex does nothing, unless the instance used WaitOneIgnoreExitState.
        /// </summary>
        private static bool EnabledWaitOne = true;
        private static bool EnabledRelease = true;
        /// <summary>
        /// Names of every mutex created while waiting was enabled, so TurnOffAllMutexes can visit
        /// them.
        /// </summary>
        private static HashSet<string> MutexUsedCounts = new HashSet<string>();

        private bool bIsIgnoringExit = false;

        public static string RegistrationCoreMutexKey
        {
            get
            {
                return "Mirilix.Key:{F6E9AF0B-5932-4be9-AD03-3E9A3DF90BB8}";
            }
        }
        public static string FLDataStoreMutexKey
        {
            get
            {
                return "Mirilix.Key:{24D9BB3A-75BE-4580-9EC1-D0FD9E4D90F1}";
            }
        }
        public static string RevuMainArgumentMutexKey
        {
            get
            {
                return "RevuArgumentMutex_" + Environment.UserName;
            }
        }
        public static string RevuMainMUTEXMutexKey
        {
            get
            {
                return "RevuMutex_" + Environment.UserName;
            }
        }
        public static string InAppUpdateMutexKey
        {
            get
            {
                return "Mirilix.Key:{7EA52C0E-9D2C-40F6-81D8-E71F00C3F79D}";
            }
        }
        public static string NamedUserMutexKey
        {
            get
            {
                return "Mirilix.Key:{44E2E422-443B-4E23-9DE0-624F1E6DF761}";
            }
        }

        public static Action<Object, EventArgs> ApplicationExitHandler
        {
            get
            {
                return delegate (Object o, EventArgs e)
                {
                    TurnOffAllMutexes();
                };
            }
        }

        public static void TurnOnMutexes()
        {
            EnabledWaitOne = true;
            EnabledRelease = true;
        }

        private static void TurnOffAllMutexes()
        {
            // Waiting is disabled before the loop so that the BBMutex instances created in
            // TurnOffMutex are not added to the set being enumerated.
            EnabledWaitOne = false;

            List<string> keys;
            lock (MutexUsedCounts)
            {
                keys = new List<string>(MutexUsedCounts);
            }

            foreach (var MutexKey in keys)
            {
                TurnOffMutex(MutexKey);
            }

            // Release stays enabled until every mutex has been tried once.
            EnabledRelease = false;
        }

        private static void TurnOffMutex(string MutexKey)
        {
            var bbm = new BBMutex(MutexKey);
            var mutexState = MutexState.Disabled;
            try
            {
                // Tries without waiting, so shutdown is not blocked while another holder owns
                // the mutex.
                mutexState = bbm.InternalRecursiveWait(0);
            }
            finally
            {
                if (mutexState == MutexState.Locked)
                    bbm.m_oMutex.ReleaseMutex();
            }
        }

        public BBMutex(string MutexKey, bool bStoreForCleanup = true)
        {
            m_oMutex = new Mutex(false, MutexKey);

            if (EnabledWaitOne && bStoreForCleanup)
            {
                lock (MutexUsedCounts)
                {
                    MutexUsedCounts.Add(MutexKey);
                }
            }
        }

        private MutexState InternalRecursiveWait(int timeoutMilliseconds = -1, int pAbandonRetryCount = 3)
        {
            var mutexState = MutexState.Disabled;
            try
            {
                mutexState = (m_oMutex.WaitOne(timeoutMilliseconds) ? MutexState.Locked : MutexState.Timedout);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex is owned by the caller after the exception, so it is released
                // and waited for again, up to pAbandonRetryCount more times; after that the state
                // stays Disabled.
                if (pAbandonRetryCount > 0)
                {
                    m_oMutex.ReleaseMutex();
                    mutexState = InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount - 1);
                }
            }
            catch
            {
                mutexState = MutexState.Failed;
            }
            return mutexState;
        }

        public bool WaitOne()
        {
            if (EnabledWaitOne)
            {
                InternalRecursiveWait();
            }
            return EnabledWaitOne;
        }

        public bool WaitOneIgnoreExitState()
        {
            // This instance can still release after exit handling has switched releasing off.
            bIsIgnoringExit = true;
            InternalRecursiveWait();
            return true;
        }

        public MutexState WaitOneTimed(int timeoutMilliseconds, int pAbandonRetryCount = 3)
        {
            var mutexState = MutexState.Disabled;
            if (EnabledWaitOne)
            {
                // pAbandonRetryCount is passed on as the number of abandon retries.
                mutexState = InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount);
                //If the mutex was disabled during the wait, return MutexState.Disabled
                if (!EnabledWaitOne)
                {
                    mutexState = MutexState.Disabled;
                }
            }
            return mutexState;
        }

        public void ReleaseMutex()
        {
            if (EnabledRelease || bIsIgnoringExit)
            {
                m_oMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Tries the mutex once without waiting: Locked when this instance now holds it, Timedout
        /// when another holder has it.
        /// </summary>
        public MutexState WaitOneTimed()
        {
            return WaitOneTimed(0);
        }

    }

}
