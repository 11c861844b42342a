/*
 * Runs every requested call at once on the calling thread, so nothing is ever marshalled to
 * another thread.
 */
namespace Mirilix.Windows.PDF.Dependencies
{
    using System;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Default implementation of IMainThreadInvoker.
    /// </summary>
    public class MainThreadInvokerDefault : IMainThreadInvoker
    {
        #region IMainThreadInvoker Members

        /// <see cref="IMainThreadInvoker" />
        public object BeginInvoke(Action pAction)
        {
            // The action has already finished before this returns, so there is no asynchronous
            // result handle and null is returned.
            pAction();
            return null;
        }

        /// <see cref="IMainThreadInvoker" />
        public object BeginInvoke(Delegate pDelegate, params object[] pArgs)
        {
            // Calls through reflection, so an exception thrown by the target arrives wrapped in
            // TargetInvocationException, and the target's own return value is passed back.
            return pDelegate.Method.Invoke(pDelegate.Target, pArgs);
        }

        /// <see cref="IMainThreadInvoker" />
        public void Invoke(Action pAction)
        {
            pAction();
        }

        /// <see cref="IMainThreadInvoker" />
        public object Invoke(Delegate pDelegate, params object[] pArgs)
        {
            return pDelegate.Method.Invoke(pDelegate.Target, pArgs);
        }
        
        /// <see cref="IMainThreadInvoker" />
        public bool InvokeRequired
        {
            get
            {
                // Callers that check this never marshal, since any thread counts as the main one
                // here.
                return false;
            }
        }

        #endregion
    }
}
