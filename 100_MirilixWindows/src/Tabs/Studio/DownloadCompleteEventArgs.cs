using Mirilix.Windows.Tabs.Studio.Projects;
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a file has been downloaded.
	/// </summary>
	public class DownloadCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public DownloadCompleteEventArgs(IStudioProjectFile pProjectFile)
		{
			// The file reference is kept as passed, with no null check.
			_ProjectFile = pProjectFile;
		}
		#region Properties

		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The item that has been downloaded.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
		#endregion
	}
}
