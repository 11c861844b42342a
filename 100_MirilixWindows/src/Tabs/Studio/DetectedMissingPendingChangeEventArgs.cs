using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the DetectedMissingPendingChange event.
	/// </summary>
	// Token: 0x0200018D RID: 397
	public class DetectedMissingPendingChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new DetectedMissingPendingChangeEventArgs.
		/// </summary>
		/// <param name="pProjectFile">The project file that the pending change was missing for.</param>
		// Token: 0x06003063 RID: 12387 RVA: 0x001D18CC File Offset: 0x001CFACC
        public DetectedMissingPendingChangeEventArgs(Windows.Tabs.Studio.Projects.IStudioProjectFile pProjectFile)
		{
			// The project file is stored as given; a null argument is not rejected.
			ProjectFile = pProjectFile;
		}

		/// <summary>
		/// Gets the project file that the pending change was missing for.
		/// </summary>
		// Token: 0x17000cf1 RID: 3313
		// (get) Token: 0x06003064 RID: 12388 RVA: 0x001D18DB File Offset: 0x001CFADB
        public Windows.Tabs.Studio.Projects.IStudioProjectFile ProjectFile { get; }
	}
}
