public partial class RenewSession
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.Panel panelRenewMeeting;

    protected global::System.Web.UI.WebControls.Label lblPublicID;

    protected global::System.Web.UI.WebControls.Label lblName;

    protected global::System.Web.UI.WebControls.Label lblHost;

    protected global::System.Web.UI.WebControls.Label lblLastActivity;

    protected global::System.Web.UI.WebControls.Label lblSessionStatus;

    protected global::System.Web.UI.WebControls.Button btnRenew;

    protected global::System.Web.UI.WebControls.Panel panelSuccess;

    protected global::System.Web.UI.WebControls.Panel panelFailed;

    protected global::System.Web.UI.WebControls.Label lblFailedMessage;

    protected global::System.Web.UI.WebControls.Panel panelError;

    protected global::System.Web.UI.WebControls.Label lblErrorMessage;
}
