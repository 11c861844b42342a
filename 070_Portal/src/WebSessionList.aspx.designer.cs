public partial class WebSessionList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_websessionlist sessionlist1;
}
