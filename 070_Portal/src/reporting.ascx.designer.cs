public partial class Controls_reporting
{
  protected System.Web.UI.WebControls.TextBox txtFrom;
  protected System.Web.UI.WebControls.TextBox txtTo;
  protected System.Web.UI.WebControls.Label lblReportTitle;
  protected System.Web.UI.WebControls.Button btnApply;
  protected System.Web.UI.WebControls.Label lblSessionsCreated;
  protected Mirilix.Studio.WebControls.BarChartX sessionsCreatedBarChartX;
  protected System.Web.UI.WebControls.Label lblSessionsActive;
  protected Mirilix.Studio.WebControls.BarChartX sessionsActiveBarChartX;
  protected System.Web.UI.WebControls.Label lblMarkupsCreated;
  protected Mirilix.Studio.WebControls.BarChartX markupsCreatedBarChartX;
}
