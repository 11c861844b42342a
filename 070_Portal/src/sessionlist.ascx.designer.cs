public partial class Controls_sessionlist
{
    protected global::Controls_sessionlistheader sessionlistheader;

    protected global::sessionlistsearch sessionlistsearch;

    protected global::System.Web.UI.WebControls.GridView meetingGrid;

    protected global::System.Web.UI.WebControls.Panel panelNoMeetings;
}
