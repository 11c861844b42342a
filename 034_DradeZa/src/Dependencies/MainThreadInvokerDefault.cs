using System;
using Mirilix.Core.Utilities;


namespace DradeZa.Dependencies
{
    /// <summary>
    /// The MainThreadInvoker for when you are viewing a PDF through a CoreSDK interface
    /// This will assume that the developer is load handling the threading of the PDF
    /// </summary>
    public class MainThreadInvokerDefault : IMainThreadInvoker
    {
        /// <summary>
        /// This will just call the action
        /// Simple version
        /// </summary>
        /// <param name="pAction"></param>
        public void BeginInvoke(Action pAction)
        {
            // Runs at once on the calling thread. The method returns only after the action has
            // finished, unlike a queued begin-invoke.
            pAction();
        }

        /// <summary>
        /// This will just call the action
        /// Simple version
        /// </summary>
        /// <param name="pDelegate"></param>
        public void BeginInvoke(Delegate pDelegate, params object[] pArgs)
        {
            // Calls through reflection, so any exception thrown by the target comes back wrapped
            // in a TargetInvocationException.
            pDelegate.Method.Invoke(pDelegate.Target, pArgs);
        }

        /// <summary>
        /// This will just call the action
        /// Simple version
        /// </summary>
        /// <param name="pAction"></param>
        public void Invoke(Action pAction)
        {
            pAction();
        }

        /// <summary>
        /// This will just call the action
        /// Simple version
        /// </summary>
        /// <param name="pFunc"></param>
        public T Invoke<T>(Func<T> pFunc)
        {
            return pFunc();
        }

        /// <summary>
        /// This will just call the action
        /// Simple version
        /// </summary>
        /// <param name="pDelegate"></param>
        public object Invoke(Delegate pDelegate, params object[] pArgs)
        {
            // Reflection call. Arguments must match the delegate's parameters in number and type,
            // or Invoke throws.
            return pDelegate.Method.Invoke(pDelegate.Target, pArgs);
        }

        /// <summary>
        /// Always false because we just call all actions on the calling thread and
        /// avoid a thread jump onto ourself, avoid any deadlocks
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Always true. Nothing is queued, so invoking can never be refused.
        /// </summary>
        public bool CanInvoke
        {
            get
            {
                return true;
            }
        }
    }
}
