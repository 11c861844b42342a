namespace Mirilix.Studio.Portal
{
    public partial class QdioControls
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl qdiocontrols;
    }
}
