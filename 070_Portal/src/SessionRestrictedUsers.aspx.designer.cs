public partial class SessionRestrictedUsers
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_sessionrestricteduserlist sessionrestricteduserlist1;
}
