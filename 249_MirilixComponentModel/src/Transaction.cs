/*
 * Non-reentrant flag used as a scope: Start sets IsRunning and returns the object itself, so a
 * using block clears the flag on exit. Starting twice, ending while not running, or disposing
 * twice throws InvalidOperationException.
 */
using System;

namespace Mirilix.ComponentModel
{
    public sealed class Transaction : IDisposable
    {
        public bool IsRunning { get; private set; }

        public IDisposable Start()
        {
            if (IsRunning)
            {
                throw new InvalidOperationException("Transaction is running.");
            }

            IsRunning = true;
            return this;
        }

        public void End()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException("Transaction is not running.");
            }

            IsRunning = false;
        }

        #region IDisposable Implementation

        void IDisposable.Dispose()
        {
            End();
        }

        #endregion
    }
}
