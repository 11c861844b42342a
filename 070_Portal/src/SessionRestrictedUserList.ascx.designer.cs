public partial class Controls_sessionrestricteduserlist
{
    protected global::System.Web.UI.WebControls.GridView restrictedUserGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoUsers;

    protected global::Controls_sessionrestricteduserlistheader sessionrestricteduserlistheader;

    protected global::Controls_sessionrestricteduserlistsearch sessionrestricteduserlistsearch;
}
