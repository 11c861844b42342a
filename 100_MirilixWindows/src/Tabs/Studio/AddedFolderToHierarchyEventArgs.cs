using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when a folder has been added to the project hierarchy in the local folder.
	/// </summary>
	public class AddedFolderToHierarchyEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFolder"></param>
		/// <param name="pShowByForce"></param>
		public AddedFolderToHierarchyEventArgs(IStudioProjectFolder pProjectFolder, bool pShowByForce)
		{
			// Both values are stored exactly as passed; no null check is made on the folder.
			_ProjectFolder = pProjectFolder;
			_ShowByForce = pShowByForce;
		}

		#region Properties
		/// <summary>
		/// Read-only after construction, so every handler sees the same folder.
		/// </summary>
		private readonly IStudioProjectFolder _ProjectFolder;

		/// <summary>
		/// The added project folder.
		/// </summary>
		public IStudioProjectFolder ProjectFolder
		{
			get { return _ProjectFolder; }
		}

		/// <summary>
		/// Set only by the constructor; a handler cannot clear it to hide the folder again.
		/// </summary>
		private readonly bool _ShowByForce;

		/// <summary>
		/// Whether to force showing, even if there is filter active. This prevents a new file from being 'lost.'
		/// </summary>
		public bool ShowByForce
		{
			get { return _ShowByForce; }
		}
		#endregion
	}
}
