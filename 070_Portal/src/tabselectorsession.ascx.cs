/*
 * Switches among six meeting tabs (profile, documents, attendees, restricted users, chat and
 * reassign ownership) and keeps the index in session "meetingtab". The first load restores the
 * stored index. Each link handler stores its own index and selects it, so returning to the page
 * reopens the last tab used.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_tabselectorsession : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            int tab = 0;

            object val = Session["meetingtab"];
            if (val != null)
            {
                try
                {
                    // A stored value that cannot be converted leaves the tab at 0, the profile
                    // tab.
                    tab = Convert.ToInt32(val);
                }
                catch
                {
                }
            }

            SelectTab(tab);
        }
    }

    /// <summary>
    /// Clears all six tabs, then selects one: 0 profile, 1 documents, 2 attendees, 3 restricted
    /// users, 4 chat, 5 reassign, and any other index profile. The div and panel names differ in
    /// places; for example divMeetingProfile pairs with panelData.
    /// </summary>
    protected void SelectTab(int tabIndex)
    {
        divMeetingProfile.Attributes["class"] = "meetingtab_unsel";
        divMeetingDocuments.Attributes["class"] = "meetingtab_unsel";
        divMeetingChat.Attributes["class"] = "meetingtab_unsel";
        divMeetingAttendees.Attributes["class"] = "meetingtab_unsel";
        divRestrictedUsers.Attributes["class"] = "meetingtab_unsel";
        divReassignOwnership.Attributes["class"] = "meetingtab_unsel";

        panelData.Visible = false;
        panelDocuments.Visible = false;
        panelAttendees.Visible = false;
        panelRestrictedUsers.Visible = false;
        panelChat.Visible = false;
        panelReassignOwnership.Visible = false;

        switch (tabIndex)
        {
            case 0:
                divMeetingProfile.Attributes["class"] = "meetingtab_sel";
                panelData.Visible = true;
                break;
            case 1:
                divMeetingDocuments.Attributes["class"] = "meetingtab_sel";
                panelDocuments.Visible = true;
                break;
            case 2:
                divMeetingAttendees.Attributes["class"] = "meetingtab_sel";
                panelAttendees.Visible = true;
                break;
            case 3:
                divRestrictedUsers.Attributes["class"] = "meetingtab_sel";
                panelRestrictedUsers.Visible = true;
                break;
            case 4:
                divMeetingChat.Attributes["class"] = "meetingtab_sel";
                panelChat.Visible = true;
                break;
            case 5:
                divReassignOwnership.Attributes["class"] = "meetingtab_sel";
                panelReassignOwnership.Visible = true;
                break;
            default:
                divMeetingProfile.Attributes["class"] = "meetingtab_sel";
                panelData.Visible = true;
                break;
        }
    }

    /// <summary>
    /// Every handler writes the index to session before selecting, and that index must match one of
    /// the case labels in SelectTab.
    /// </summary>
    protected void lnkMeetingDocuments_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 1;
        SelectTab(1);
    }

    protected void lnkMeetingProfile_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 0;
        SelectTab(0);
    }

    protected void lnkMeetingAttendees_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 2;
        SelectTab(2);
    }

    protected void lnkMeetingRestrictedUsers_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 3;
        SelectTab(3);
    }

    protected void lnkMeetingChat_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 4;
        SelectTab(4);
    }

    protected void lnkReassignOwnership_Click(object sender, EventArgs e)
    {
        Session["meetingtab"] = 5;
        SelectTab(5);
    }
}
