using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the ProjectListing event.
	/// </summary>
	// Token: 0x020001D4 RID: 468
	public class ProjectListingEventArgs : EventArgs
	{
		// Token: 0x0600312A RID: 12586 RVA: 0x001D2BF3 File Offset: 0x001D0DF3
		public ProjectListingEventArgs(string pUri, IEnumerable<Windows.Tabs.Studio.Projects.IStudioProject> pProjects)
		{
			// The URI is stored as a string and is not parsed; the project sequence is kept by
			// reference.
			Uri = pUri;
			Projects = pProjects;
		}

		// Token: 0x17000D2D RID: 3373
		// (get) Token: 0x0600312B RID: 12587 RVA: 0x001D2C09 File Offset: 0x001D0E09
		public string Uri { get; }

		// Token: 0x17000D2E RID: 3374
		// (get) Token: 0x0600312C RID: 12588 RVA: 0x001D2C11 File Offset: 0x001D0E11
        public IEnumerable<Windows.Tabs.Studio.Projects.IStudioProject> Projects { get; }
	}
}
