using Mirilix.Windows.Tabs.Studio.Projects;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a project file's history item has been opened.
	/// </summary>
	public class RevisionOpenedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="pProjectItem"></param>
		public RevisionOpenedEventArgs(IProjectFileRevision pProjectItem)
		{
			// The revision may be the unsent local change as well as a server revision.
			_ProjectItem = pProjectItem;
		}
		#region Properties

		private readonly IProjectFileRevision _ProjectItem;
		/// <summary>
		/// The item which was opened.
		/// </summary>
		public IProjectFileRevision ProjectItem
		{
			get { return _ProjectItem; }
		}

		#endregion
	}
}
