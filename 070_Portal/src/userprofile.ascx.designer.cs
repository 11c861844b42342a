public partial class Controls_userprofile
{
    protected global::System.Web.UI.WebControls.Panel panelBackLink;

    protected global::System.Web.UI.WebControls.Label labelUserEmail;
}
