public partial class Controls_sessionchat
{
  protected Controls_sessionchatheader sessionchatheader;
  protected System.Web.UI.WebControls.GridView meetingChatGridView;
  protected System.Web.UI.WebControls.Panel panelNoEntries;
}
