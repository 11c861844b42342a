/*
 * Wraps a System.Timers.Timer behind IBBSystemTimer, forwarding interval, start/stop, auto-reset
 * and enabled state straight to the inner timer. Each tick of the inner timer is re-raised as this
 * object's own Elapsed event, so subscribers never see the framework's ElapsedEventArgs.
 */
using Mirilix.Core.Utilities;
using System;
using System.Timers;

namespace Mirilix.Common.Utilities
{
	public class BBSystemTimer : IBBSystemTimer, IDisposable
	{
		private Timer _timer;

		public event EventHandler Elapsed;

		/// <summary>
		/// Without an interval the inner timer keeps the framework default of 100 milliseconds
		/// until Interval is set.
		/// </summary>
		public BBSystemTimer()
		{
            _timer = new Timer();
            _timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
		}

        public BBSystemTimer(double pInterval)
		{
            _timer = new Timer(pInterval);
            _timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
		}

        /// <summary>
        /// Runs on whatever thread the inner timer uses. It re-raises with this wrapper as sender
        /// and EventArgs.Empty, so the signal time is dropped. With no subscribers it does nothing.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Elapsed != null)
                Elapsed.Invoke(this, EventArgs.Empty);
        }

		public double Interval
		{
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
		}

		public void Start()
		{
            _timer.Start();
		}

        public void Stop()
		{
            _timer.Stop();
		}

		public bool AutoReset
		{
			get {return _timer.AutoReset;}
			set { _timer.AutoReset = value; }
		}

		public bool Enabled
		{
			get { return _timer.Enabled; }
			set { _timer.Enabled = value; }
		}

        public void Dispose()
        {
            _timer.Dispose();
        }
	}
}
