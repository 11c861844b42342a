using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file has been removed.
	/// </summary>
	public class RemovedFileFromHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public RemovedFileFromHierarchyEventArgs(IStudioProjectFile pProjectFile)
		{
			// The file reference is kept as passed, with no null check.
			_ProjectFile = pProjectFile;
		}
		#region Properties
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The project file that has been removed.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
