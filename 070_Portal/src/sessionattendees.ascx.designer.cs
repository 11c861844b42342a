public partial class Controls_sessionattendees
{
  protected System.Web.UI.WebControls.Panel panelAttendees;
  protected System.Web.UI.WebControls.GridView meetingAttendeesGridView;
  protected System.Web.UI.WebControls.Panel panelNoEntries;
}
