using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a file is checked out.
	/// </summary>
	public class CheckedOutFileEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectFile"></param>
		/// <param name="pCRCOverride"></param>
		public CheckedOutFileEventArgs(IStudioProjectFile pProjectFile, int pCRCOverride)
		{
			// Both values are kept as passed; no check ties the CRC to the file.
			_ProjectFile = pProjectFile;
			_CRCOverride = pCRCOverride;
		}

		#region Properties
		private readonly IStudioProjectFile _ProjectFile;
		/// <summary>
		/// The project file that has been checked out.
		/// </summary>
		public IStudioProjectFile ProjectFile
		{
			get { return _ProjectFile; }
		}

		/// <summary>
		/// Lets handlers treat the file as matching this CRC instead of the one the file object
		/// reports.
		/// </summary>
		private readonly int _CRCOverride;
		/// <summary>
		/// The override CRC for the project file that has been checked out.
		/// </summary>
		public int CRCOverride
		{
			get { return _CRCOverride; }
		}
        #endregion
    }
}
