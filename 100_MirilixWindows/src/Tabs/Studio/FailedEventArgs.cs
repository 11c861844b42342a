using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the Failed event.
	/// </summary>
	// Token: 0x02000195 RID: 405
	public class FailedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the FailedEventArgs class.
		/// </summary>
		// Token: 0x06003083 RID: 12419 RVA: 0x001D1ABB File Offset: 0x001CFCBB
		public FailedEventArgs(Exception pException)
		{
			// The exception is stored as passed and is not checked for null.
			Exception = pException;
		}

		/// <summary>
		/// Gets the exception for the failure.
		/// </summary>
		// Token: 0x17000CF5 RID: 3317
		// (get) Token: 0x06003084 RID: 12420 RVA: 0x001D1ACA File Offset: 0x001CFCCA
		public Exception Exception { get; }
	}
}
