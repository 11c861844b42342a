public partial class RecoverAccount
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.Label lblHeaderText;

    protected global::System.Web.UI.WebControls.Panel panelInput;

    protected global::System.Web.UI.WebControls.Label lblEmail;

    protected global::System.Web.UI.WebControls.Panel panelSuccess;

    protected global::System.Web.UI.WebControls.Label lblSuccessText;

    protected global::System.Web.UI.WebControls.Panel panelFailed;

    protected global::System.Web.UI.WebControls.Label lblRecoverFailed;

    protected global::System.Web.UI.WebControls.Panel panelError;
}
