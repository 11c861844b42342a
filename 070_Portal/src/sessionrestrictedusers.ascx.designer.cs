public partial class Controls_sessionrestrictedusers
{
    protected global::System.Web.UI.WebControls.GridView meetingRestrictedUsersGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoRestrictedUsers;
}
