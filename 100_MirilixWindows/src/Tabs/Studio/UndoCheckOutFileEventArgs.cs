using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file's check out is undone.
	/// </summary>
	public class UndoCheckOutFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public UndoCheckOutFileEventArgs(IStudioProjectFile pProjectFile)
		{
			// Kept as passed; the file state may not yet reflect the undo.
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The item that was checked out.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
