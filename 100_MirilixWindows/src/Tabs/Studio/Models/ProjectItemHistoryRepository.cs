/*
 * Returns a project item's history newest first. The records for the ID are fetched from the
 * studio client's active project and ordered by timestamp descending.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class ProjectItemHistoryRepository : IProjectItemHistoryRepository
	{
		private readonly ProjectContext m_oProjectContext;

		public ProjectItemHistoryRepository( ProjectContext pProjectContext )
		{
			this.m_oProjectContext = pProjectContext;
		}

		public IEnumerable<ProjectItemHistoryDTO> GetHistoryInDescendingOrder( int pProjectItemID )
		{
			var history = StudioManager.Client.ActiveProject.GetProjectItemHistoryByID( pProjectItemID );
			// The query is deferred, so the sort runs when the caller enumerates the result.
			// Because LINQ orderby is stable, records with equal timestamps keep their fetched
			// order.
			var sortedHistory = from x in history orderby x.Timestamp descending select x;
			return sortedHistory;
		}
	}
}
