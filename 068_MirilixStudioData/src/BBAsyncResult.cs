using System;
using System.Threading;

namespace Mirilix.Utilities.Threading
{
    /// <summary>
    /// An IAsyncResult that a background job completes by calling OnCompleted: the wait handle is
    /// set and the callback, if any, is called with this result.
    /// </summary>
    public class BBAsyncResult : IAsyncResult
    {
        private readonly AsyncCallback callback;
        private readonly object state;
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private volatile bool isCompleted;

        public BBAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            this.state = state;
        }

        public object AsyncState
        {
            get { return this.state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return this.waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return this.isCompleted; }
        }

        /// <summary>
        /// Marks the job done, releases the waiters and calls the callback.
        /// </summary>
        public void OnCompleted()
        {
            this.isCompleted = true;
            this.waitHandle.Set();
            if (this.callback != null)
            {
                this.callback(this);
            }
        }
    }
}
