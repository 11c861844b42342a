using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when the file has been renamed.
	/// </summary>
	public class RenamedFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pOldFileName"></param>
		/// <param name="pProjectFile"></param>
		public RenamedFileEventArgs(string pOldFileName, IStudioProjectFile pProjectFile)
		{
			// The old name is the only trace of the previous identity; ProjectFile already has the
			// new name.
			_OldFileName = pOldFileName;
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly string _OldFileName;

		/// <summary>
		/// Gets the old file name.
		/// </summary>
		public string OldFileName
		{
			get { return _OldFileName; }
		}

		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// Gets the project file that has been renamed.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
