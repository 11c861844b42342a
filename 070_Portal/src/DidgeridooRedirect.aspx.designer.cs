public partial class DidgeridooRedirect
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
