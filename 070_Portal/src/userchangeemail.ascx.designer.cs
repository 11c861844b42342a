public partial class Controls_userchangeemail
{
    protected global::System.Web.UI.WebControls.TextBox txtEmail;

    protected global::System.Web.UI.WebControls.TextBox txtPassword;

    protected global::System.Web.UI.WebControls.Label lblChangeEmlMessage;
}
