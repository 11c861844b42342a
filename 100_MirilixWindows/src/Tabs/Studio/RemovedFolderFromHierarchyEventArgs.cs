using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project folder has been removed.
	/// </summary>
	public class RemovedFolderFromHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFolder"></param>
		public RemovedFolderFromHierarchyEventArgs(IStudioProjectFolder pProjectFolder)
		{
			// Goes through the private setter, the only place the folder is assigned.
			ProjectFolder = pProjectFolder;
		}

		#region Properties
		private IStudioProjectFolder _ProjectFolder;

		/// <summary>
		/// The project folder that has been removed.
		/// </summary>
		public IStudioProjectFolder ProjectFolder
		{
			get { return _ProjectFolder; }
			// Private, so the value cannot change once handlers receive it.
			private set { _ProjectFolder = value; }
		}
		#endregion
	}
}
