using System;

namespace Mirilix.Core.Utilities.Eventing
{
    /// <summary>
    /// Only distributed with Mirilix.Core.Utilities
    /// If used externally -> Mirilix.Core.Utilities will have to be added to Zoom Project / CMake as an external project
    /// An embedded class designed to absolve the need for some object to store a disposable (IDisposable) reference to itself
    /// in order to reliably unbind event handlers.  The primary use is to create and store the returned IDisposable from
    /// DisposableMonitor.Enter() within an object (i.e. a field of a class) 
    /// 
    /// There are two ways to call Enter() and Exit()
    ///     1) Call Enter() & Exit() as pairs, where the two are coupled (paired)
    ///         - In this mode the user is responsible for disposing of or exiting the monitor
    ///     2) To become invoked and disposed of automatically when the IDisposable returned from Enter() is 
    ///         disposed() (typically by within a 'using' clause, but can be called manually.  Note it has to be avoided to call Exit() If the caller 
    ///         did not use Enter() directly)
    ///     
    /// </summary>
    public class DisposableMonitor : IDisposable
    {
        private readonly Action _exit;
        private int _count;

        /// <summary>
        /// Creates a new DisposableMonitor which will invoke the exit action after unwinding to level 0 (default state).
        /// Users generally should not call Exit() manually when an instance of DisposableMonitor is used with a "using" clause
		/// </summary>
		public DisposableMonitor(Action exit)
        {
            _exit = exit;
        }

        /// <summary>
        /// Returns whether the object has been entered yet.  The default state is not entered.  Entering it increases its "count" or "level"
        /// by 1.  See comments at class level for behavior of counting, which is intentional.
        /// </summary>
        public bool IsEntered
        {
            get { return _count > 0; }
        }

        /// <summary>
        /// Returns an IDisposable object used to facilitate calling Exit() in the event a MirilixEvent is unhandled or called more than once.
        /// It is recommended to call Enter() within a using clause, doing so will call the Dispose() mathod of the returned object
        /// automatically when the using clause is done executing its body
        /// </summary>
        public IDisposable Enter()
        {
            _count++;
            return this;
        }
        /// <summary>
        /// Exits the monitor by decrementing the count down a level towards count 0.  When the count reaches 0, the exit methods are called.
        /// Exiting a monitor that has not been entered throws.  See comments at class level for details.
        /// If you are using a using{ ... } clause with a call to Enter(), you do not have to call Exit() manually.  Doing so results in
        /// undefined behavior (bugs)
        /// </summary>
        public void Exit()
        {
            _count--;

            if (_count < 0)
                throw new InvalidOperationException("cannot exit if not entered");

            if (_count == 0)
                _exit();
        }

        /// <summary>
        /// Called automatically by consumers who are surrounding the entire body of _possible_ reentrant method calls by:
        ///     using (Enter())
        ///     { ... BODY }
        /// When the body is done executing or throws, Dipose is automatically called and Exit() is invoked.
        /// </summary>
        public void Dispose()
        {
            Exit();
        }
    }
}
