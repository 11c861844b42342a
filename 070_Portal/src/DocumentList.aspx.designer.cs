public partial class DocumentList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::Controls_documentlist documentlist;
}
