public partial class Controls_markuplistsearch
{
    protected global::System.Web.UI.WebControls.TextBox txtPublicSessionID;

    protected global::System.Web.UI.WebControls.TextBox txtDocument;

    protected global::System.Web.UI.WebControls.TextBox txtPage;

    protected global::System.Web.UI.WebControls.TextBox txtUser;

    protected global::System.Web.UI.WebControls.TextBox txtMarkupType;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtCreatedDateTo;

    protected global::System.Web.UI.WebControls.TextBox txtModifiedDateFrom;

    protected global::System.Web.UI.WebControls.TextBox txtModifiedDateTo;
}
