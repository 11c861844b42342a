using System;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file has been updated.
	/// </summary>
	public class UpdatedProjectFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public UpdatedProjectFileEventArgs(IStudioProjectFile pProjectFile)
		{
			// The file reference is kept as passed, with no null check.
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The project file that has been updated.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
