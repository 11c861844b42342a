using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Moves work onto the main thread. BeginInvoke queues the delegate and returns at once, while
    /// Invoke blocks until it has run. Calling Invoke from code the main thread is itself waiting
    /// on can deadlock, so check CanInvoke first. When InvokeRequired is false the caller is
    /// already on the main thread and may call directly.
    /// </summary>
    public interface IMainThreadInvoker
    {
        /// <summary>
        /// Posts an Action to the message queue of the main thread.
        /// </summary>
        /// <param name="pAction"></param>
        void BeginInvoke(Action pAction);

        /// <summary>
        /// Posts an Action with the matching signature.
        /// </summary>
        /// <param name="pDelegate">The action to pass into the main thread. The following are the pre-defined types.
        /// new EventHandler &gt; Signature matching: new EventHandler (sender, new EventArgs())
        /// new MouseEventHandler &gt; Signature matching: new MouseEventHandler (null, new MouseEventArgs(...))</param>
        /// <param name="pArgs">Any arguments to be passed to the function.</param>
        void BeginInvoke(Delegate pDelegate, params object[] pArgs);

        /// <summary>
        /// Invokes the action synchronously in the main thead. Blocking.
        /// </summary>
        /// <param name="pAction"></param>
        void Invoke(Action pAction);

        /// <summary>
        /// Invokes a lambda synchronously in the main thread. Blocking. Can return a value.
        /// </summary>
        /// <typeparam name="T">The type of value that is returned.</typeparam>
        /// <param name="pFunc"></param>
        /// <returns></returns>
        T Invoke<T>(Func<T> pFunc);

        /// <summary>
        /// Invokes an action with the matching signature.
        /// </summary>
        /// <param name="pDelegate">The action to pass into the main thread. The following are the pre-defined types.
        /// new EventHandler &gt; Signature matching: new EventHandler (sender, new EventArgs())
        /// new MouseEventHandler &gt; Signature matching: new MouseEventHandler (null, new MouseEventArgs(...))</param>
        /// <param name="pArgs">Any arguments to be passed to the function.</param>
        /// <returns>Generic return value as object.</returns>
        object Invoke(Delegate pDelegate, params object[] pArgs);

        /// <summary>
        /// Informs the caller of whether an invoker is required.
        /// If false, that means the call can make a synchronous call.
        /// </summary>
        bool InvokeRequired { get; }

        /// <summary>
        /// Returns false if an Invoke can't be made in the current callstack due to a possibility for deadlock.
        /// </summary>
        bool CanInvoke { get; }
    }
}
