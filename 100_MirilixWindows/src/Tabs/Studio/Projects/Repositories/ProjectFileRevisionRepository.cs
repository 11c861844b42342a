using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Tabs.Studio.Projects.Repositories
{
	/// <summary>
	/// Builds a file's revision list from the project context, newest first.
	/// </summary>
	public class ProjectFileRevisionRepository : IProjectFileRevisionRepository
	{
		private readonly IProjectContext _ProjectContext;

		public ProjectFileRevisionRepository(IProjectContext pProjectContext)
		{
			_ProjectContext = pProjectContext;
		}

		/// <summary>
		/// Example: server revisions at t1&lt;t2&lt;t3 plus a pending change give [pending, t3, t2,
		/// t1].
		/// </summary>
		public IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder(IStudioProjectFile targetFile)
		{
			// Starts empty, so inserting at index 0 below simply makes the pending change the
			// head.
			var retVal = new List<IProjectFileRevision>();

			// The query below is deferred and reads this history only when ToList runs.
			var itemHistory = _ProjectContext.GetProjectItemHistoryByID(targetFile);

			// Get the reversions in descending order
			var sortedHistory = from revision in itemHistory
								orderby revision.Timestamp descending
								select revision;

			// Insert pending change (i.e. This revision is the current version or failed uploading)
			if (_ProjectContext.HasPendingChange(targetFile))
			{
				// Only fetched when HasPendingChange is true, so it is never requested for files
				// without one.
				var pendingChange = _ProjectContext.PendingChangesService.GetPendingChange(targetFile.ID);
				// Must precede AddRange so the pending change stays first, ahead of the newest
				// server revision.
				retVal.Insert(index: 0, item: new ProjectFileRevision(pendingChangeItem: pendingChange,
					parentProjectItem: targetFile, currentUser: _ProjectContext.Email));
			}

			// Add all tagged reversions to the list
			retVal.AddRange(sortedHistory.ToList());

			// Contains server revisions only when the file has no pending change, and is empty
			// when it has neither.
			return retVal;
		}
	}
}
