using Mirilix.Windows.Tabs.Studio.Projects;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event arguments for when revision history should be refreshed.
	/// </summary>
	public class RevisionRefreshEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Expected newest first, with any pending local change at the head.
		/// </summary>
		private readonly IEnumerable<IProjectFileRevision> _ProjectItemRevisions;

		/// <summary>
		/// The project item revisions that should be displayed.
		/// </summary>
		public IEnumerable<IProjectFileRevision> ProjectItemRevisions
		{
			get { return _ProjectItemRevisions; }
		}

		#endregion

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pProjectItemRevisions"></param>
		public RevisionRefreshEventArgs(IEnumerable<IProjectFileRevision> pProjectItemRevisions)
		{
			// Stored by reference, not copied.
			_ProjectItemRevisions = pProjectItemRevisions;
		}
	}
}
