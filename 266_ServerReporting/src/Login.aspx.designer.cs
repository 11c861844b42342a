namespace ServerReporting
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm formSrvReportingLogin;

        protected global::System.Web.UI.WebControls.Login LoginBbServerReporting;
    }
}
