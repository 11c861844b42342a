public partial class Controls_emaillistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtEmailTemplate;

    protected global::System.Web.UI.WebControls.TextBox txtUserEmail;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateTo;
}
