public partial class SessionList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_sessionlist sessionlist;
}
