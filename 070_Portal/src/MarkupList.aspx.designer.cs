public partial class MarkupList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_markuplist markupList;
}
