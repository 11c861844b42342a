using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when a file's changes should be discarded.
	/// </summary>
	public class DiscardChangesRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public DiscardChangesRequestedEventArgs(IStudioProjectFile pProjectFile)
		{
			// The reference is kept as passed and no discard happens here; a handler performs it.
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The file item.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
