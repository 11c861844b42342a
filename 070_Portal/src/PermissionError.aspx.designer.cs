public partial class PermissionError
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.Panel panelMessage;

    protected global::System.Web.UI.WebControls.Label lblMessage;
}
