using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event args to carry data regarding a follow request.
	/// </summary>
	// Token: 0x0200019E RID: 414
	public class FollowRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor used to instantiate the FollowRequestedEventArgs
		/// </summary>
		/// <param name="pUserID">The ID of the user that will begin following.</param>
		// Token: 0x0600309E RID: 12446 RVA: 0x001D1DFF File Offset: 0x001CFFFF
		public FollowRequestedEventArgs(int pUserID)
		{
			// The ID is stored as given, with no validation.
			UserID = pUserID;
		}

		/// <summary>
		/// The ID of the user that will being following.
		/// </summary>
		// Token: 0x17000CFD RID: 3325
		// (get) Token: 0x0600309F RID: 12447 RVA: 0x001D1E0E File Offset: 0x001D000E
		public int UserID { get; }
	}
}
