public partial class Controls_usersessionlistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtDateTo;

    protected global::System.Web.UI.WebControls.TextBox txtPublicID;

    protected global::System.Web.UI.WebControls.Button btnSearch;

    protected global::System.Web.UI.WebControls.Label lblDateTo;

    protected global::System.Web.UI.WebControls.Label lblStatus;

    protected global::System.Web.UI.WebControls.Label lblPublicID;

    protected global::System.Web.UI.WebControls.Label lblDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtStatus;
}
