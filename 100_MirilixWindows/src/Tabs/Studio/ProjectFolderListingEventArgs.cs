using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the ProjectFolderListingEvent event.
	/// </summary>
	// Token: 0x020001D3 RID: 467
	public class ProjectFolderListingEventArgs : EventArgs
	{
		// Token: 0x06003126 RID: 12582 RVA: 0x001D2BBE File Offset: 0x001D0DBE
        public ProjectFolderListingEventArgs(string pUri, bool pEnableCollapseToProjectListing, IEnumerable<Projects.IStudioProjectFolder> pProjectFolders)
		{
			// All three values are stored as given; the folder sequence is not copied.
			Uri = pUri;
			EnableCollapseToProjectListing = pEnableCollapseToProjectListing;
			ProjectFolders = pProjectFolders;
		}

		// Token: 0x17000D2A RID: 3370
		// (get) Token: 0x06003127 RID: 12583 RVA: 0x001D2BDB File Offset: 0x001D0DDB
		public string Uri { get; }

		// Token: 0x17000D2B RID: 3371
		// (get) Token: 0x06003128 RID: 12584 RVA: 0x001D2BE3 File Offset: 0x001D0DE3
		public bool EnableCollapseToProjectListing { get; }

		// Token: 0x17000D2C RID: 3372
		// (get) Token: 0x06003129 RID: 12585 RVA: 0x001D2BEB File Offset: 0x001D0DEB
        public IEnumerable<Projects.IStudioProjectFolder> ProjectFolders { get; }


	}
}
