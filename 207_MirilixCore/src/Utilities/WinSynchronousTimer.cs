/*
 * Wraps a Windows Forms timer, passing Interval, Tag and Enabled through unchanged. It re-raises
 * each tick with itself as sender, and Dispose, or the finalizer if Dispose was never called,
 * releases the timer.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Summary description for WinSynchronousTimer.
	/// </summary>
	public class WinSynchronousTimer : ISynchronousTimer, IDisposable
	{
		private Timer m_oTimer;
		private bool m_bDisposed;

		/// <summary>
		/// Initializes the Timer.
		/// </summary>
		public WinSynchronousTimer()
		{
			m_oTimer = new Timer();
			m_oTimer.Tick += new EventHandler(m_oTimer_Tick);
			m_bDisposed = false;
		}

		private void m_oTimer_Tick(object sender, EventArgs e)
		{
			// Ticks with no subscribers are dropped.
			if (Tick != null)
				Tick(this, e);
		}

		/// <summary>
		/// Runs only when Dispose was skipped, releasing the inner timer from the finalizer.
		/// </summary>
		~WinSynchronousTimer()
		{
			if (!m_bDisposed)
			{
				//Ensure the object is disposed properly.
				Dispose();
			}
		}

		public int Interval
		{
			get { return m_oTimer.Interval; }
			set { m_oTimer.Interval = value; }
		}

		public object Tag
		{
			get { return m_oTimer.Tag; }
			set { m_oTimer.Tag = value; }
		}

		public bool Enabled
		{
			get { return m_oTimer.Enabled; }
			set { m_oTimer.Enabled = value; }
		}

		#region ISynchronousTimer Members


		public event EventHandler Tick;

		public void Start()
		{
			m_oTimer.Start();
		}

		public void Stop()
		{
			m_oTimer.Stop();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Set first, so the finalizer sees the object as disposed and does not call Dispose
			// again.
			m_bDisposed = true;
			m_oTimer.Dispose();
		}

		#endregion
	}
}
