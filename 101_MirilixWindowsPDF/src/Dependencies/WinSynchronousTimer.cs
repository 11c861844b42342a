/*
 * Wraps a Windows Forms timer behind the synchronous timer interface; that timer raises its ticks
 * on the thread running its message loop. The wrapper's own Tick event is re-raised from each
 * inner tick with the wrapper as sender. Interval, tag, enabled state, start and stop pass
 * straight through.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using DradeZa.Dependencies;
using System.Threading;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinSynchronousTimer : ISynchronousTimer, IDisposable
	{
        private EventHandler mTick;
        private System.Windows.Forms.Timer myTimer;
        private bool myIsDisposed;

       public event EventHandler Tick
        {
            // Subscription is lock-free: the combined delegate is swapped in only if mTick still
            // holds the value read, and the loop retries when another thread changed it in
            // between.
            add
            {
                EventHandler comparand;
                EventHandler original;
                do
                {
                    original = this.mTick;
                    EventHandler value2 = (EventHandler)Delegate.Combine(original, value);
                    comparand = Interlocked.CompareExchange<EventHandler>(ref this.mTick, value2, original);
                }
                while (comparand != original);
            }
            remove
            {
                EventHandler comparand;
                EventHandler original;
                do
                {
                    original = this.mTick;
                    EventHandler value2 = (EventHandler)Delegate.Remove(original, value);
                    comparand = Interlocked.CompareExchange<EventHandler>(ref this.mTick, value2, original);
                }
                while (comparand != original);
            }
        }
        public WinSynchronousTimer()
        {
            myTimer = new System.Windows.Forms.Timer();
            myTimer.Tick += myTimer_Tick;
            myIsDisposed = false;
        }

        void myTimer_Tick(object sender, EventArgs e)
        {
            // With no subscribers, a tick is ignored.
            if (mTick != null)
                mTick(this, e);
        }

        /// <summary>
        /// The finalizer disposes the inner timer only when Dispose has not already run.
        /// </summary>
        ~WinSynchronousTimer()
        {
            if (!myIsDisposed)
                this.Dispose();
        }

        public int Interval
        {
            get
            {
                return myTimer.Interval;
            }
            set
            {
                myTimer.Interval = value;
            }
        }

        public object Tag
        {
            get
            {
                return myTimer.Tag;
            }
            set
            {
                myTimer.Tag = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return myTimer.Enabled;
            }
            set
            {
                myTimer.Enabled = value;
            }
        }

        public void Start()
        {
            myTimer.Start();
        }

        public void Stop()
        {
            myTimer.Stop();
        }

        public void Dispose()
        {
            // The flag is set first, so the finalizer skips a second dispose.
            myIsDisposed = true;
            myTimer.Dispose();
        }
	}
}
