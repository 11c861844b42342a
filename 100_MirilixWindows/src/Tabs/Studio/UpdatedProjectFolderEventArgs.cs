using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project folder has been updated.
	/// </summary>
	public class UpdatedProjectFolderEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFolder"></param>
		public UpdatedProjectFolderEventArgs(IStudioProjectFolder pProjectFolder)
		{
			// The folder reference is kept as passed, with no null check.
			_ProjectFolder = pProjectFolder;
		}

		#region Properties
		private readonly IStudioProjectFolder _ProjectFolder;

		/// <summary>
		/// The project folder that has been updated.
		/// </summary>
		public IStudioProjectFolder ProjectFolder
		{
			get { return _ProjectFolder; }
		}
		#endregion
	}
}
