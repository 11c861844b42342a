using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the AttendeeAccessChanged event.
	/// </summary>
	// Token: 0x02000183 RID: 387
	public class AttendeeAccessChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the AttendeeAccessChangedEventArgs class.
		/// </summary>
		/// <param name="pSessionId"></param>
		/// <param name="pAccess"></param>
		// Token: 0x0600302E RID: 12334 RVA: 0x001D0603 File Offset: 0x001CE803
		public AttendeeAccessChangedEventArgs(string pSessionId, int pAccess)
		{
			// Both values are stored exactly as passed, with no validation.
			SessionId = pSessionId;
			Access = pAccess;
		}

		/// <summary>
		/// Gets the session ID for the session whose attendee's access changed.
		/// </summary>
		// Token: 0x17000CE3 RID: 3299
		// (get) Token: 0x0600302F RID: 12335 RVA: 0x001D061A File Offset: 0x001CE81A
		public string SessionId { get; }

		/// <summary>
		/// Gets the new access level of the attendee.
		/// </summary>
		// Token: 0x17000CE4 RID: 3300
		// (get) Token: 0x06003030 RID: 12336 RVA: 0x001D0622 File Offset: 0x001CE822
		public int Access { get; }
	}
}
