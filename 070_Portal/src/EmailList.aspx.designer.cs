public partial class EmailList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::Controls_emaillist emaillist1;
}
