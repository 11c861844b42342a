using System;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when an alert should be shown.
	/// </summary>
	public class SessionAlertEventArgs : EventArgs
	{
		#region Properties

		private readonly ASessionPanel _SessionPanel;

		/// <summary>
		/// Characterstics of the session for which to show the alert.
		/// </summary>
		public ASessionPanel SessionPanel
		{
			get { return _SessionPanel; }
		}

		private readonly DateTime _AlertTime;
		/// <summary>
		/// Time at which the alert should be shown.
		/// </summary>
		public DateTime AlertTime
		{
			get { return _AlertTime; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pSessionPanel"></param>
		/// <param name="pAlertTime"></param>
		public SessionAlertEventArgs(ASessionPanel pSessionPanel, DateTime pAlertTime)
		{
			// The panel reference is kept as passed, so handlers see its current state, not a
			// snapshot.
			_SessionPanel = pSessionPanel;
			// Stored unchanged; no time-zone conversion is made, so the caller decides whether
			// this is local or UTC.
			_AlertTime = pAlertTime;
		}

		#endregion
	}
}
