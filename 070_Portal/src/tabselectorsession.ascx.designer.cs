public partial class Controls_tabselectorsession
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMeetingAttendees;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMeetingChat;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMeetingDocuments;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMeetingProfile;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divReassignOwnership;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divRestrictedUsers;

    protected global::System.Web.UI.WebControls.Panel panelAttendees;

    protected global::System.Web.UI.WebControls.Panel panelChat;

    protected global::System.Web.UI.WebControls.Panel panelData;

    protected global::System.Web.UI.WebControls.Panel panelDocuments;

    protected global::System.Web.UI.WebControls.Panel panelReassignOwnership;

    protected global::System.Web.UI.WebControls.Panel panelRestrictedUsers;
}
