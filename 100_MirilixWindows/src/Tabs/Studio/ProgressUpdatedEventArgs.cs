using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the ProgressUpdated event.
	/// </summary>
	// Token: 0x020001D2 RID: 466
	public class ProgressUpdatedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the ProgressUpdatedEventArgs class.
		/// </summary>
		/// <param name="pProgress">The progress, from 0 to 1.</param>
		// Token: 0x06003124 RID: 12580 RVA: 0x001D2BA7 File Offset: 0x001D0DA7
		public ProgressUpdatedEventArgs(double pProgress)
		{
			// The value is not clamped, so values outside 0 to 1 are passed through unchanged.
			Progress = pProgress;
		}

		/// <summary>
		/// Gets the progress, from 0 to 1.
		/// </summary>
		// Token: 0x17000D29 RID: 3369
		// (get) Token: 0x06003125 RID: 12581 RVA: 0x001D2BB6 File Offset: 0x001D0DB6
		public double Progress { get; }

	}
}
