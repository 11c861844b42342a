public partial class Reports
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_reporting reporting1;
}
