using System;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x020001DC RID: 476
	public class RecentProjectItemClickedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor to instantiate RecentProjectItemClickedEventArgs
		/// </summary>
		/// <param name="pStudioProject">The studio project that is clicked.</param>
		// Token: 0x0600313C RID: 12604 RVA: 0x001D2C9F File Offset: 0x001D0E9F
        public RecentProjectItemClickedEventArgs(Projects.IStudioProject pStudioProject)
		{
			// The project is stored as given; a null argument is not rejected.
			StudioProject = pStudioProject;
		}

		/// <summary>
		/// The studio project that is clicked.
		/// </summary>
		// Token: 0x17000D34 RID: 3380
		// (get) Token: 0x0600313D RID: 12605 RVA: 0x001D2CAE File Offset: 0x001D0EAE
        public Projects.IStudioProject StudioProject { get; }

	}
}
