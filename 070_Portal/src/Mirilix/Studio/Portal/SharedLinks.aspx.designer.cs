namespace Mirilix.Studio.Portal
{
    public partial class SharedLinks
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBody;
        protected global::System.Web.UI.WebControls.Label userEmailLabel;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Mirilix.Studio.Portal.Controls.sharedlinks sharelinks1;
    }
}
