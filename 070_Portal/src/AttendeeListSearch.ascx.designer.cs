public partial class Controls_attendeelistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateFrom;

    protected global::System.Web.UI.WebControls.Label lblUserEmail;

    protected global::System.Web.UI.WebControls.TextBox txtUserEmail;

    protected global::System.Web.UI.WebControls.TextBox txtUserName;

    protected global::System.Web.UI.WebControls.TextBox txtPublicSessionID;

    protected global::System.Web.UI.WebControls.Label lblUserName;

    protected global::System.Web.UI.WebControls.Label lblStatus;

    protected global::System.Web.UI.WebControls.Label lblPublicSessionID;

    protected global::System.Web.UI.WebControls.Label lblDateFrom;

    protected global::System.Web.UI.WebControls.Label lblDateTo;

    protected global::System.Web.UI.WebControls.TextBox txtStatus;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateTo;

    protected global::System.Web.UI.WebControls.Button btnSearch;
}
