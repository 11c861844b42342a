public partial class UserSettings
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageBody;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_userprofile userdetails1;
}
