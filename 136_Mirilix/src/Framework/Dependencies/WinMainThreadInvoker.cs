using System;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.Framework.Dependencies
{
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Invoke actions on the main thread.
    /// </summary>
    public class WinMainThreadInvoker : IMainThreadInvoker
    {
        /// <summary>
        /// Every call is passed to this control, so "main thread" means the thread that created its
        /// handle.
        /// </summary>
        Control invoker = null;

        /// <summary>
        /// Creates new instance of WinMainThreadInvoker.
        /// </summary>
        /// <param name="pInvoker">Invoker control.</param>
        public WinMainThreadInvoker(Control pInvoker)
        {
            invoker = pInvoker;
        }

        /// <summary>
        /// Initiates a backgroud task to invoke a delegate on the main thread.
        /// </summary>
        /// <param name="pAction">Action to invoke.</param>
        /// <returns>Awaitable task.</returns>
        public object BeginInvoke(Action pAction)
        {
            // Passing null hands a null argument array to Control.BeginInvoke, which is allowed
            // for a delegate that takes no parameters.
            return BeginInvoke(pAction, null);
        }

        /// <summary>
        /// Initiates a backgroud task to invoke a delegate on the main thread.
        /// </summary>
        /// <param name="pDelegate">Delegate to invoke.</param>
        /// <param name="pArgs">Parameters to delegrate.</param>
        /// <returns>Awaitable task.</returns>
        public object BeginInvoke(Delegate pDelegate, params object[] pArgs)
        {
            // This returns the IAsyncResult from Control.BeginInvoke as an object; callers must
            // cast it back to wait on it or to call EndInvoke.
            return invoker.BeginInvoke(pDelegate, pArgs);
        }

        /// <summary>
        /// Invokes a delegate on the main thread.
        /// </summary>
        /// <param name="pAction">Delegate to invoke.</param>
        public void Invoke(Action pAction)
        {
            Invoke(pAction, null);
        }

        /// <summary>
        /// Invokes a delegate on the main thread.
        /// </summary>
        /// <param name="pDelegate">Delegate to invoke.</param>
        /// <param name="pArgs">Arguments to the delegate.</param>
        /// <returns>Whatever the delegate returned.</returns>
        public object Invoke(Delegate pDelegate, params object[] pArgs)
        {
            // This blocks the calling thread until the UI thread has run the delegate; it
            // deadlocks if the UI thread is itself waiting on the caller.
            return invoker.Invoke(pDelegate, pArgs);
        }

        /// <summary>
        /// Determines if the current thread is the main thread.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                return invoker.InvokeRequired;
            }
        }
    }
}
