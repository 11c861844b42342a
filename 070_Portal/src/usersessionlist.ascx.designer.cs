public partial class Controls_usersessionlist
{
    protected Controls_usersessionlistsearch usersessionlistsearch;

    protected Controls_usersessionlistheader usersessionlistheader;

    protected global::System.Web.UI.WebControls.GridView meetingGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoEntries;
}
