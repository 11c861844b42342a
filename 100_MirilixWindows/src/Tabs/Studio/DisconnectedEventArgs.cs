using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the Disconnected event.
	/// </summary>
	// Token: 0x02000191 RID: 401
	public class DisconnectedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the DisconnectedEventArgs class.
		/// </summary>
		// Token: 0x06003073 RID: 12403 RVA: 0x001D1A6B File Offset: 0x001CFC6B
		public DisconnectedEventArgs(Exception pException)
		{
			// The exception is stored as given and may be null.
			Exception = pException;
		}

		/// <summary>
		/// Gets the exception containing the reason for the client disconnection.
		/// </summary>
		// Token: 0x17000CF3 RID: 3315
		// (get) Token: 0x06003074 RID: 12404 RVA: 0x001D1A7A File Offset: 0x001CFC7A
		public Exception Exception { get; }
	}
}
