namespace Mirilix.Core.SharedUtilities
{
    using System;
    using Mirilix.Core.Utilities;
    using System.Threading;
    using System.Collections.Generic;

    /// <summary>
    /// The class that implements a custom mutex.
    /// </summary>
    public class BBMutex : IBBMutex
    {
        #region Private Members


        /// <summary>
        /// The mutex context for this mutex.
        /// </summary>
        Mutex m_oMutex;

        //Note: Flags that indicate if the release is enabled or disabled.
        static bool EnabledWaitOne = true;
        /// <summary>
        /// These flags are static, so turning them off affects every BBMutex in the process, not
        /// only one instance.
        /// </summary>
        static bool EnabledRelease = true;

        //Set this to ignore the release state.
        bool bIsIgnoringExit;

        /// <summary>
        /// Holds the mutex names to release at shutdown. It is only added to while waiting is
        /// enabled, and duplicate names are stored once.
        /// </summary>
        static HashSet<string> MutexUsedCounts = new HashSet<string>();
        
        #endregion

        
        #region Common Mutex Singletons
        /// <summary>
        /// Mutex key for the registration core.
        /// </summary>
        public static string RegistrationCoreMutexKey
        {
            get { return @"Mirilix.Key:{F6E9AF0B-5932-4be9-AD03-3E9A3DF90BB8}"; }
        }

        /// <summary>
        /// Mutex key for the FileLinkDataStore.
        /// </summary>
        public static string FLDataStoreMutexKey
        {
            get { return @"Mirilix.Key:{24D9BB3A-75BE-4580-9EC1-D0FD9E4D90F1}"; }
        }
        
        /// <summary>
        /// Mutex for making sure simultaneous argument passing does not occur.
        /// </summary>
        public static string RevuMainArgumentMutexKey
        {
            // The name includes the user name, so each Windows user gets a separate lock.
            get { return @"RevuArgumentMutex_" + System.Environment.UserName; }
        }

        /// <summary>
        /// Revu mutex to ensure one instance per user.
        /// </summary>
        public static string RevuMainMUTEXMutexKey
        {
            get { return @"RevuMutex_" + System.Environment.UserName; }
        }

        public static string InAppUpdateMutexKey
        {
            get { return @"Mirilix.Key:{7EA52C0E-9D2C-40F6-81D8-E71F00C3F79D}"; }
        }
        
        /// <summary>
        /// Convenient way to turn off all the mutex's at once with the exit handler.
        /// NOTE: Do not attempt to wait for any of these mutex's after turning off.
        ///       They were enabled once explicitely and thus will never attempt to wait again.
        /// </summary>
        public static Action<object, System.EventArgs> ApplicationExitHandler
        {
            get
            {
                // Each call returns a new delegate. Unsubscribing with a second call's result will
                // not match the delegate that was subscribed.
                return (o, e) => { TurnOffAllMutexes(); };
            }
        }
        
        /// <summary>
        /// Turns on mutexes. Use this so you have to explicitly make mutexes required for the application.
        /// </summary>
        public static void TurnOnMutexes()
        {
            EnabledWaitOne = true;
            EnabledRelease = true;
        }
        
        /// <summary>
        /// Releases ALL mutex's currently on the lock stack.
        /// </summary>
        static void TurnOffAllMutexes()
        {
            // Waiting is turned off before the loop, so new BBMutex instances made during cleanup
            // do not add names to the set while it is being iterated.
            EnabledWaitOne = false;

            List<string> keys;
            lock (BBMutex.MutexUsedCounts)
            {
                keys = new List<string>(BBMutex.MutexUsedCounts);
            }

            foreach (var idx in keys)
            {
                TurnOffMutex(idx);
            }

            // Release is turned off only after every tracked mutex has been tried once, so that
            // cleanup's own ReleaseMutex calls are not blocked.
            EnabledRelease = false;
        }

        /// <summary>
        /// Private function allows for specifically releasing a mutex without changing enabled flags so singletons stay alive
        /// </summary>
        /// <param name="MutexKey">The key of the mutex to release.</param>
        static void TurnOffMutex(string MutexKey)
        {
            var m = new BBMutex(MutexKey, true);
            var eState = MutexState.Disabled;
            try
            {
                // Tries without waiting, so shutdown is not blocked while another holder owns
                // the named mutex.
                eState = m.InternalRecursiveWait(0);
                // clear all abandoned mutex's
            }
            finally
            {
                // Released only when the attempt above acquired the mutex.
                if (eState == MutexState.Locked)
                    m.m_oMutex.ReleaseMutex();
            }
        }
        #endregion
        
        #region Class Creation
        /// <summary>
        /// Constructor that takes as parameter the mutex key.
        /// </summary>
        /// <param name="MutexKey">The key for the mutex.</param>
        /// <param name="bStoreForCleanup">Whether the key is remembered so the mutex is released on exit.</param>
        public BBMutex(string MutexKey, bool bStoreForCleanup=true)
        {
            // Opens or creates the named system mutex without taking ownership, so it can be
            // shared across processes.
            m_oMutex = new Mutex(false, MutexKey);

            if (BBMutex.EnabledWaitOne && bStoreForCleanup)
            {
                lock (BBMutex.MutexUsedCounts)
                {
                    BBMutex.MutexUsedCounts.Add(MutexKey);
                }
            }
        }

        #endregion

        #region Mutex Timed Wait Behavior
        /// <summary>
        /// Handles the logic to wait for a mutex and recursively call it if the method status encounters problems waiting correctly
        /// </summary>
        /// <param name="timeoutMilliseconds">The time in milliseconds to pass to the wait.</param>
        /// <param name="pAbandonRetryCount">How many times to retry after the mutex was abandoned.</param>
        /// <returns>The final status of the wait</returns>
        MutexState InternalRecursiveWait(int timeoutMilliseconds = System.Threading.Timeout.Infinite,int pAbandonRetryCount=3)
        {
            var eState = MutexState.Disabled;
            try
            {
                var bStatus = m_oMutex.WaitOne(millisecondsTimeout: timeoutMilliseconds);
                // A false result from a timed wait is reported as Recursed, meaning the timeout
                // ran out without the mutex being acquired.
                eState = (bStatus) ? MutexState.Locked : MutexState.Timedout;
            }
            catch(AbandonedMutexException)
            {
                // An abandoned mutex is acquired by this thread when the exception is thrown, so
                // it is released and waited on again, up to pAbandonRetryCount times. After the
                // retries run out the state stays Disabled.
                if (pAbandonRetryCount > 0)
                {
                    m_oMutex.ReleaseMutex();
                    eState = InternalRecursiveWait(timeoutMilliseconds, pAbandonRetryCount - 1);
                }
            }
            catch (Exception)
            {
                // In case of any thrown exceptions return the failed state.
                eState = MutexState.Failed;
            }

            return eState;
        }

        #endregion


        #region Mutex Interface
        /// <summary>
        /// Public implementation of mutex wait.
        /// </summary>
        /// <returns>'true' if EnabledWaitOne is enabled or 'false' if disabled.</returns>
        public bool WaitOne()
        {
            if (EnabledWaitOne)
                InternalRecursiveWait();

            // The return value shows whether waiting is enabled, not whether the mutex was
            // actually acquired.
            return EnabledWaitOne;
        }

        /// <summary>
        /// Public implementation just for wait that will bypass the releaseability state
        /// </summary>
        /// <returns>'true'.</returns>
        public bool WaitOneIgnoreExitState()
        {
            // Marks this instance so that ReleaseMutex still releases the mutex after the shutdown
            // handler has turned release off.
            bIsIgnoringExit = true;
            InternalRecursiveWait();
            return true;
        }

        /// <summary>
        /// Waits for the mutex for at most the given time.
        /// </summary>
        public MutexState WaitOneTimed(int timeoutMilliseconds, int pAbandonRetryCount=3)
        {
            var eState = MutexState.Disabled;
            if (EnabledWaitOne)
            {
                eState = InternalRecursiveWait(timeoutMilliseconds,pAbandonRetryCount);

                // If shutdown turned waiting off during the wait, Disabled is reported even when
                // the mutex was acquired.
                if(!EnabledWaitOne)
                {
                    eState = MutexState.Disabled;
                }
            }

            return eState;
        }

        /// <summary>
        /// Public implementation of release method.
        /// </summary>
        /// <remarks>This method just releases the mutex, but not the blocking wait</remarks>
        public void ReleaseMutex()
        {
            if (EnabledRelease || bIsIgnoringExit)
                m_oMutex.ReleaseMutex();
        }
        #endregion

    }
}
