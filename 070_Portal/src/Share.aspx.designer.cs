public partial class Share
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBody;
    protected global::System.Web.UI.WebControls.TextBox PasswordTextbox;
}
