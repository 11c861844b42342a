public partial class Controls_dailyreport
{
    protected global::System.Web.UI.WebControls.Label lblReportTitle;

    protected global::System.Web.UI.WebControls.Label lblActiveSessions;

    protected global::System.Web.UI.WebControls.Label lblLoggedUsers;

    protected global::System.Web.UI.WebControls.Label lblSessionsCreated;

    protected global::Mirilix.Studio.WebControls.BarChartX sessionsBarChartX;

    protected global::System.Web.UI.WebControls.Label lblSessionsActive;

    protected global::Mirilix.Studio.WebControls.BarChartX sessionsActiveBarChartX;

    protected global::System.Web.UI.WebControls.Label lblMarkupsCreated;

    protected global::Mirilix.Studio.WebControls.BarChartX markupsCreatedBarChartX;

    protected global::System.Web.UI.WebControls.Label lblChatItenCount;

    protected global::Mirilix.Studio.WebControls.BarChartX chatItemsBarChartX;
}
