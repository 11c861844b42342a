/*
 * Counts nested entries and runs the exit action when the count drops back to zero; Enter returns
 * the monitor itself, so it can be paired with a using block.
 */
using System;

namespace Mirilix.Core.Utilities.Eventing
{
    public class DisposableMonitor : IDisposable
    {
        private readonly Action _exit;
        private int _count;

        public DisposableMonitor(Action exit)
        {
            _exit = exit;
        }

        public bool IsEntered
        {
            get { return _count > 0; }
        }

        public IDisposable Enter()
        {
            _count++;
            return this;
        }

        /// <summary>
        /// Example: Enter twice and then Exit once leaves the count at 1 with no callback; the
        /// second Exit brings it to 0 and runs _exit.
        /// </summary>
        public void Exit()
        {
            _count--;

            if (_count < 0)
            {
                throw new InvalidOperationException("cannot exit if not entered");
            }

            if (_count == 0)
            {
                _exit();
            }
        }

        public void Dispose()
        {
            Exit();
        }
    }
}
