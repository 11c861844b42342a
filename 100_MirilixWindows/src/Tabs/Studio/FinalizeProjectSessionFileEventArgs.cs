using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a finalize project session file event is requested.
	/// </summary>
	public class FinalizeProjectSessionFileEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		public FinalizeProjectSessionFileEventArgs(IStudioProjectFile pProjectFile)
		{
			// Kept as passed; finalizing is left to the handler.
			_ProjectFile = pProjectFile;
		}

		#region Properties

		private readonly IStudioProjectFile _ProjectFile;

		/// <summary>
		/// The project file to finalize.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}
        #endregion
    }
}
