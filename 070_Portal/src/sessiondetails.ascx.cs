/*
 * Heads the session pages: it checks that the signed-in user owns the session given by the "mid"
 * parameter or is an administrator, shows the session's name and public ID, and sends the back
 * link to the list the user came from.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class Controls_sessiondetails : System.Web.UI.UserControl
{
    protected LinkButton lnkBack2Messages;
    protected Label Label1;
    protected Label labelMeetingName;
    protected Controls_tabselectorsession tabselectorsession1;

    private string m_sSessionID = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        User user = (User)Session["User"];
        
        m_sSessionID = Request.Params["mid"];
        int sID = Convert.ToInt32(m_sSessionID);

        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            Session session = StudioUtilities.GetSession(context, sID);

            if (session != null)
            {
                // Verify user access
                if (session.UserID != user.UserID && !UserSecurity.IsInRole("Administrator"))
                {
                    // Server.Transfer hands the request to the error page and ends this page's
                    // processing, so a denied user never gets the name label set.
                    Server.Transfer("PermissionError.aspx"); 
                }

                labelMeetingName.Text = session.Name + " (" + session.PublicID + ")";
            }
            else
            {
                // A missing session skips the access check and shows only this message.
                labelMeetingName.Text = "Error: Session does not exist!";
            }

            // Created from page list? then shows link to sessions
            string prev = Request.Params["prev"];
            if (!string.IsNullOrEmpty(prev))
            {
                // Without "prev" the link keeps the text it already has.
                lnkBack2Messages.Text = "&#171; back to session list";
            }

        }
    }
    protected void lnkBack2Messages_Click(object sender, EventArgs e)
    {
        string prev = Request.Params["prev"];
        if (string.IsNullOrEmpty(prev))
        {
            Response.Redirect("UserSessionList.aspx", true);
        }
        else
        {
            // Only the value "all" leads to the full session list; any other value goes to the
            // user's own list.
            if (prev == "all")
            {
                Response.Redirect("SessionList.aspx", true);
            }
            else
            {
                Response.Redirect("UserSessionList.aspx", true);
            }
        }
    }
}
