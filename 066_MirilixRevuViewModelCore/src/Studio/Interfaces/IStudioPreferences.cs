/*
 * Gets and sets the dock tab's last view, the filter, sort and sort order for projects and for
 * sessions, and whether related documents close with the dashboard.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IStudioPreferences
    {
        string DockTabLastView { get; set; }

        string DockTabProjectsFilter { get; set; }

        string DockTabProjectsSort { get; set; }

        string DockTabProjectsSortOrder { get; set; }

        string DockTabSessionsFilter { get; set; }

        string DockTabSessionsSort { get; set; }

        string DockTabSessionsSortOrder { get; set; }

        bool CloseRelatedDocsWithDashboard { get; set; }
    }
}
