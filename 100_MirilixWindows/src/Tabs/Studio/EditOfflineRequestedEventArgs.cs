using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents events that occur when a local file should be checked out.
	/// </summary>
	public class EditOfflineRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public EditOfflineRequestedEventArgs(IStudioProjectFile pProjectFile)
		{
			// Kept as passed; raising the event does not check the file out.
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The project file that should be checked out offline.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
