using Mirilix.Windows.Tabs.Studio.Projects;
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when the ConflictedState property changes value.
	/// </summary>
	public class ConflictedStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public ConflictedStateChangedEventArgs(IStudioProjectFile pProjectFile)
		{
			// Only the file is carried; handlers read its current state to learn the new
			// conflicted value.
			_ProjectFile = pProjectFile;
		}
		#region Properties
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The project file of which the conflicted state has changed.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
