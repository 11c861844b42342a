public partial class DailyReporting
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::Controls_dailyreport dailyreport1;
}
