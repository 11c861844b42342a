using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the MessageEntered event.
	/// </summary>
	// Token: 0x020001BE RID: 446
	public class MessageEnteredEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the MessageEnteredEventArgs class.
		/// </summary>
		/// <param name="pMessage">The message.</param>
		// Token: 0x060030EC RID: 12524 RVA: 0x001D26A0 File Offset: 0x001D08A0
		public MessageEnteredEventArgs(string pMessage)
		{
			// The text is stored as given and may be null or empty.
			Message = pMessage;
		}

		/// <summary>
		/// Gets the new message.
		/// </summary>
		// Token: 0x17000D14 RID: 3348
		// (get) Token: 0x060030ED RID: 12525 RVA: 0x001D26AF File Offset: 0x001D08AF
		public string Message { get; }
	}
}
