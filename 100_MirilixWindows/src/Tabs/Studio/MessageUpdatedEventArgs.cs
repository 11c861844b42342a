using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the MessageUpdated event.
	/// </summary>
	// Token: 0x020001C3 RID: 451
	public class MessageUpdatedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the MessageUpdatedEventArgs class.
		/// </summary>
		/// <param name="pMessage"></param>
		// Token: 0x060030FC RID: 12540 RVA: 0x001D27C0 File Offset: 0x001D09C0
		public MessageUpdatedEventArgs(string pMessage)
		{
			// The text is stored as given and is not checked.
			Message = pMessage;
		}

		/// <summary>
		/// Gets the new message text.
		/// </summary>
		// Token: 0x17000D18 RID: 3352
		// (get) Token: 0x060030FD RID: 12541 RVA: 0x001D27CF File Offset: 0x001D09CF
		public string Message { get; }

	}
}
