public partial class Login
{
    protected global::System.Web.UI.HtmlControls.HtmlForm login_form;
    protected global::Controls_login login1;
}
