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
        public void BeginInvoke(Action pAction)
        {
            // Passing null hands a null argument array to Control.BeginInvoke, which is allowed
            // for a delegate that takes no parameters.
            BeginInvoke(pAction, null);
        }

        /// <summary>
        /// Initiates a backgroud task to invoke a delegate on the main thread.
        /// </summary>
        /// <param name="pDelegate">Delegate to invoke.</param>
        /// <param name="pArgs">Parameters to delegrate.</param>
        /// <returns>Awaitable task.</returns>
        public void BeginInvoke(Delegate pDelegate, params object[] pArgs)
        {
            invoker.BeginInvoke(pDelegate, pArgs);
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
        /// Invokes a function on the main thread.
        /// </summary>
        /// <param name="pFunc">Function to invoke.</param>
        /// <returns>What the function returned.</returns>
        public T Invoke<T>(Func<T> pFunc)
        {
            return (T)invoker.Invoke(pFunc);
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

        /// <summary>
        /// Whether the control can take a call: only once its handle is created and until it is disposed.
        /// </summary>
        public bool CanInvoke
        {
            get
            {
                return invoker.IsHandleCreated && !invoker.IsDisposed;
            }
        }
    }
}
