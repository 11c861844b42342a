/*
 * Runs a job on the calling thread while a thread-pool watchdog waits up to the timeout; if the
 * job has not finished by then, the watchdog aborts the caller, and Run turns that abort into a
 * TimeoutException. Completion is published through a flag set under a shared lock in each finally
 * block, with a pulse that wakes the watchdog early.
 */
using System;
using System.Threading;

namespace Mirilix.Utilities.Threading
{
    /// <summary>
    /// A thread wrapper class that allows to run some action or func for no longer than defined timeout.
    /// After timeout elapsed the action or func is aborted.
    /// </summary>
    public sealed class ExpiryThread
    {
        private readonly TimeSpan mTimeout;
        /// <summary>
        /// Plain object used both as the lock and as the monitor for Wait and Pulse.
        /// </summary>
        private object mQuitEvent;
        private bool mIsJobFinished;

        public static void RunWithTimeout( Action action, TimeSpan timeout )
        {
            new ExpiryThread( timeout ).Run( action );
        }

        public static TResult RunWithTimeout<TResult>( Func<TResult> func, TimeSpan timeout )
        {
            return new ExpiryThread( timeout ).Run( func );
        }

        public ExpiryThread( TimeSpan timeout )
        {
            mTimeout = timeout;
            mQuitEvent = new object();
            mIsJobFinished = false;
        }

        public void Run( Action action )
        {
            var watchDogMethod = CreateWatchDogMethod();

            try
            {
                // The current thread is passed as state so the watchdog knows which thread to
                // abort; the timeout counts from when the pool thread starts waiting, not from
                // this call.
                ThreadPool.QueueUserWorkItem( watchDogMethod, Thread.CurrentThread );

                action();
            }
            catch ( ThreadAbortException )
            {
                AbortCurrentThread( action );
            }
            finally
            {
                NotifyJobFinished();                
            }
        }

        public TResult Run<TResult>( Func<TResult> func )
        {
            var watchDogMethod = CreateWatchDogMethod();
            
            try
            {
                ThreadPool.QueueUserWorkItem( watchDogMethod, Thread.CurrentThread );

               return func();
            }
            catch ( ThreadAbortException )
            {
                AbortCurrentThread( func );                
            }
            finally
            {
                NotifyJobFinished();
            }

            // Never reached after a timeout, since AbortCurrentThread always throws; the language
            // still requires a return on this path.
            return default(TResult);
        }

        private WaitCallback CreateWatchDogMethod()
        {
            lock ( mQuitEvent )
            {
                mIsJobFinished = false;
            }

            return WatchDogMethod;
        }

        private void NotifyJobFinished()
        {
            lock ( mQuitEvent )
            {
                mIsJobFinished = true;

                Monitor.Pulse( mQuitEvent );
            }
        }

        /// <summary>
        /// ResetAbort cancels the pending abort, so the TimeoutException below propagates instead
        /// of the abort being raised again at the end of the catch.
        /// </summary>
        private void AbortCurrentThread( Delegate action )
        {
            // prevent ThreadAbortException to be raised 
            // in catch and finally blocks
            Thread.ResetAbort();

            throw new TimeoutException( 
                string.Format( "Failed to execute {0}. The operation was aborted. Timeout period: {1} has expired.",
                    action.Method, mTimeout.ToString() ) );
        }

        private void WatchDogMethod( object owner )
        {
            var threadToAbort = owner as Thread;

            lock ( mQuitEvent )
            {
                // A job that finished before the watchdog ran skips the wait; Wait releases the
                // lock until it is pulsed or the timeout passes.
                if ( !mIsJobFinished )
                {
                    Monitor.Wait( mQuitEvent, mTimeout );
                }
            }

            if ( !mIsJobFinished )
            {
                // If execution time is longer than the timeout, abort the thread
                threadToAbort.Abort();
            }
        }
    }
}
