namespace Mirilix.Studio.Portal.Controls
{
    public partial class sharedlinks
    {
        protected global::System.Web.UI.WebControls.Repeater repeater;
    }
}
