using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file had been opened for viewing.
	/// </summary>
	public class ProjectFileOpenedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public ProjectFileOpenedEventArgs(IStudioProjectFile pProjectFile)
		{
			// The file reference is kept as passed, with no null check.
			_ProjectFile = pProjectFile;
		}
		#region Properties
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The file this item has been opened.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
