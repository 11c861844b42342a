/*
 * A reentrancy flag usable in a using block: Start sets IsRunning and returns the object itself,
 * and disposing it ends the run. Starting twice or ending when idle throws, so callers check
 * IsRunning first.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public sealed class Transaction : IDisposable
    {
        public bool IsRunning { get; private set; }

        public IDisposable Start()
        {
            if (this.IsRunning == true)
            {
                throw new InvalidOperationException("Transaction is running.");
            }

            this.IsRunning = true;
            return this;
        }

        public void End()
        {
            if (this.IsRunning == false)
            {
                throw new InvalidOperationException("Transaction is not running.");
            }

            this.IsRunning = false;
        }

        void IDisposable.Dispose()
        {
            this.End();
        }
    }
}
