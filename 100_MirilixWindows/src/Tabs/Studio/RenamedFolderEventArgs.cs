using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when project folder has been renamed.
	/// </summary>
	public class RenamedFolderEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pOldFolderPath"></param>
		/// <param name="pNewFolderPath"></param>
		/// <param name="pProjectFolder"></param>
		public RenamedFolderEventArgs(string pOldFolderPath, string pNewFolderPath, IStudioProjectFolder pProjectFolder)
		{
			// Both paths are kept as passed strings, not normalized.
			_OldFolderPath = pOldFolderPath;
			_NewFolderPath = pNewFolderPath;
			_ProjectFolder = pProjectFolder;
		}

		#region Properties
		private readonly string _OldFolderPath;
		/// <summary>
		/// The old path.
		/// </summary>
		public string OldFolderPath { get { return _OldFolderPath; } }

		private readonly string _NewFolderPath;
		/// <summary>
		/// The new path.
		/// </summary>
		public string NewFolderPath { get { return _NewFolderPath; } }

		/// <summary>
		/// Already reflects the new path when handlers run.
		/// </summary>
		private readonly IStudioProjectFolder _ProjectFolder;
		/// <summary>
		/// The project folder effected.
		/// </summary>
		public IStudioProjectFolder ProjectFolder { get { return _ProjectFolder; } }
		#endregion
	}
}
