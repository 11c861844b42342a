public partial class Controls_userlist
{
    protected Controls_userlistsearch userlistsearch;
    protected Controls_userlistheader userlistheader;
    protected System.Web.UI.WebControls.GridView userGrid;
    protected System.Web.UI.WebControls.Panel panelNoUsers;
}
