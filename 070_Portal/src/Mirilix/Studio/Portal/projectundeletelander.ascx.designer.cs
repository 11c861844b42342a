namespace Mirilix.Studio.Portal
{
    public partial class Controls_projectundeletelander
    {
        protected global::System.Web.UI.WebControls.Button cmdProjectWholeUnDelete;
        protected global::System.Web.UI.WebControls.Button cmdProjectItemUnDelete;
    }
}
