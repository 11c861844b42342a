public partial class Controls_documentlistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtFileName;

    protected global::System.Web.UI.WebControls.TextBox txtPublicSessionID;

    protected global::System.Web.UI.WebControls.Label lblFileName;

    protected global::System.Web.UI.WebControls.Label lblPublicSessionID;

    protected global::System.Web.UI.WebControls.Label lblDateFrom;

    protected global::System.Web.UI.WebControls.Button btnSearch;

    protected global::System.Web.UI.WebControls.Label lblDateTo;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateTo;
}
