using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when a file is checked in.
	/// </summary>
	public class CheckedInFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public CheckedInFileEventArgs(IStudioProjectFile pProjectFile)
		{
			_ProjectFile = pProjectFile;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The document item checked in.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
