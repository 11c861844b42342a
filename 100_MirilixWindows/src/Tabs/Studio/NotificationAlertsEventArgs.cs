using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.StudioServiceReference;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x020001C9 RID: 457
	public class NotificationAlertsEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for NotificationAlertsEventArgs.
		/// </summary>
		/// <param name="alerts">The notification alerts.</param>
		// Token: 0x06003110 RID: 12560 RVA: 0x001D2A76 File Offset: 0x001D0C76
		public NotificationAlertsEventArgs(IEnumerable<AlertResponse> alerts)
		{
			// The alerts are kept by reference and are not copied.
			Alerts = alerts;
		}

		/// <summary>
		/// Gets the notification alerts.
		/// </summary>
		// Token: 0x17000D1E RID: 3358
		// (get) Token: 0x06003111 RID: 12561 RVA: 0x001D2A85 File Offset: 0x001D0C85
		public IEnumerable<AlertResponse> Alerts { get; }
	}
}
