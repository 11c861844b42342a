using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file is successfully sent to a session.
	/// </summary>
	public class SentFileToSessionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public SentFileToSessionEventArgs(IStudioProjectFile pProjectFile)
		{
			_ProjectFile = pProjectFile;
		}
		#region Properties

		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The project file that has been sent to session.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
