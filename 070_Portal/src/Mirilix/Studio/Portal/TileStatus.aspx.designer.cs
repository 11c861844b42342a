namespace Mirilix.Studio.Portal
{
    public partial class TileStatus
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl tilestatus;
    }
}
