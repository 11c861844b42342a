public partial class _Default
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.Label lblUser;

    protected global::System.Web.UI.WebControls.Label lblUserSep;

    protected global::System.Web.UI.WebControls.LinkButton lnkLogout;

    protected global::Mirilix.Studio.WebControls.TabbedPanel TabbedPanel;
}
