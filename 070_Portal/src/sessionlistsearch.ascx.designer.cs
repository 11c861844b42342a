public partial class sessionlistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtPublicID;

    protected global::System.Web.UI.WebControls.TextBox txtUser;

    protected global::System.Web.UI.WebControls.TextBox txtStatus;

    protected global::System.Web.UI.WebControls.TextBox txtDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtDateTo;
}
