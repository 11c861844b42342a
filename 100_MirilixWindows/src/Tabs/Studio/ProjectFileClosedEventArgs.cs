using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file previously opened for viewing has been closed.
	/// </summary>
	public class ProjectFileClosedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public ProjectFileClosedEventArgs(IStudioProjectFile pProjectFile)
		{
			// The file reference is kept as passed; the document may already be released.
			_ProjectFile = pProjectFile;
		}
		#region Properties
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The file that has been closed.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
