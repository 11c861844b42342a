public partial class UserSessionList
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Controls_usersessionlist userMeetingList;
}
