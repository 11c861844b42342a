public partial class GenericError
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Panel panelMessage;
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
