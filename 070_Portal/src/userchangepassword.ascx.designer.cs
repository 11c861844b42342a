public partial class Controls_userchangepassword
{
    protected global::System.Web.UI.WebControls.TextBox txtPassword;

    protected global::System.Web.UI.WebControls.TextBox txtRePassword;

    protected global::System.Web.UI.WebControls.Label lblChangePswdMessage;
}
