public partial class MarkupResourceList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_markupresourcelist markupresourcelist1;
}
