namespace Mirilix.Studio.Portal
{
    public partial class ValidationChangeEmail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblHeaderText;
        protected global::System.Web.UI.WebControls.Panel panelSuccess;
        protected global::System.Web.UI.WebControls.Label lblSuccessText;
        protected global::System.Web.UI.WebControls.Panel panelFailed;
        protected global::System.Web.UI.WebControls.Panel panelError;
    }
}
