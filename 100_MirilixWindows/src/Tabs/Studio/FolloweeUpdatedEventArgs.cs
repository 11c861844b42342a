using System;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x0200019C RID: 412
	public class FolloweeUpdatedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor to instantiate FolloweeUpdatedEventArgs
		/// </summary>
		/// <param name="pUserID">The ID of the user that has been updated.</param>
		/// <param name="pFolloweeID">The ID of the user of the Followee.</param>
		// Token: 0x06003099 RID: 12441 RVA: 0x001D1DA8 File Offset: 0x001CFFA8
		public FolloweeUpdatedEventArgs(int pUserID, int pFolloweeID)
		{
			// The IDs are stored as given; no check is made that they differ or are valid.
			UserID = pUserID;
			FolloweeID = pFolloweeID;
		}

		/// <summary>
		/// ID of the user that has been updated.
		/// </summary>
		// Token: 0x17000CFB RID: 3323
		// (get) Token: 0x0600309A RID: 12442 RVA: 0x001D1DBF File Offset: 0x001CFFBF
		public int UserID { get; }

		/// <summary>
		/// ID of the user of the Followee.
		/// </summary>
		// Token: 0x17000CFC RID: 3324
		// (get) Token: 0x0600309B RID: 12443 RVA: 0x001D1DC7 File Offset: 0x001CFFC7
		public int FolloweeID { get; }
	}
}
