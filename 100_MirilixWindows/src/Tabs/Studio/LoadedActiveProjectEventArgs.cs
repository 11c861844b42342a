using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the LoadedActiveProject event.
	/// </summary>
	// Token: 0x020001B1 RID: 433
	public class LoadedActiveProjectEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor for the LoadedActiveProjectEventArgs class.
		/// </summary>
		/// <param name="pProjectContext">The project context.</param>
		// Token: 0x060030C6 RID: 12486 RVA: 0x001D2197 File Offset: 0x001D0397
		public LoadedActiveProjectEventArgs(Projects.IProjectContext pProjectContext)
		{
			// The context is stored as given; a null argument is not rejected.
			ProjectContext = pProjectContext;
		}

		/// <summary>
		/// Gets the context for the loaded project.
		/// </summary>
		// Token: 0x17000D09 RID: 3337
		// (get) Token: 0x060030C7 RID: 12487 RVA: 0x001D21A6 File Offset: 0x001D03A6
		public Projects.IProjectContext ProjectContext { get; }
	}
}
