public partial class Controls_tabselector
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl changeEmailTab;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl changePasswordTab;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserChangeEmail;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserChangePassword;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserMeetings;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserProfile;

    protected global::System.Web.UI.WebControls.Panel panelUserChangeEmail;

    protected global::System.Web.UI.WebControls.Panel panelUserChangePassword;

    protected global::System.Web.UI.WebControls.Panel panelUserMeetings;

    protected global::System.Web.UI.WebControls.Panel panelUserProfile;
}
