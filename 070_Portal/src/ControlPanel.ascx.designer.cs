public partial class Controls_controlpanel
{
    protected global::System.Web.UI.WebControls.Label lblStudioService;

    protected global::System.Web.UI.WebControls.Label lblStudioServiceStatus;

    protected global::System.Web.UI.WebControls.Label lblJobQueueService;

    protected global::System.Web.UI.WebControls.Label lblJobQueueStatus;

    protected global::System.Web.UI.WebControls.Button cmdSendDailyReports;

    protected global::System.Web.UI.WebControls.Button cmdSendSessionChangeNotification;

    protected global::System.Web.UI.WebControls.Button cmdSendProjectChangeNotification;

    protected global::System.Web.UI.WebControls.Button cmdSendMarkupAlertNotifications;

    protected global::System.Web.UI.WebControls.RadioButtonList passwordComplexityRadioList;
}
