public partial class Controls_sessionrestricteduserlistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtUserEmail;

    protected global::System.Web.UI.WebControls.TextBox txtSession;

    protected global::System.Web.UI.WebControls.TextBox txtDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtDateTo;
}
