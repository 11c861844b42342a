/*
 * User preferences as string and bool properties: the last dock tab view, the filter, sort field
 * and sort order for the projects and sessions tabs, closing related documents with the dashboard,
 * the server URL and whether an offline PIN is required.
 */
namespace Mirilix.Studio.Client.SDK.StudioUtilities
{
	public interface IStudioPreferences
	{
		#region Projects
		string DockTabLastView { get; set; }

		string DockTabProjectsFilter { get; set; }
		string DockTabProjectsSort { get; set; }
		string DockTabProjectsSortOrder { get; set; }

		string DockTabSessionsFilter { get; set; }
		string DockTabSessionsSort { get; set; }
		string DockTabSessionsSortOrder { get; set; }
		#endregion

		#region dock
		bool CloseRelatedDocsWithDashboard { get; set; }
		#endregion

		#region Network
		string StudioURL { get; set; }
		#endregion

		#region Security
		bool StudioRequireOfflinePIN { get; set; }
		#endregion
	}
}
