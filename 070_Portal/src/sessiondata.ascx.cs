/*
 * Shows and edits one session's settings. On first load it finds the session whose numeric ID
 * arrives in the "mid" request parameter and fills the name and public ID labels, the restricted
 * check box, the current user's notification subscription and a status list. The update button
 * finds the session again by the public ID held in the label, writes the edited values back and
 * saves them. A second button writes the session's document blobs to a temporary folder and
 * redirects to Didgeridoo.aspx. Both load and update read the user object stored in
 * Session["User"].
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Globalization;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

public class Controls_sessiondata : System.Web.UI.UserControl
{
    protected Panel panelData;
    protected Label lblMeetingName;
    protected Label lblSessionPublicID;
    protected CheckBox restrictedCheckBox;
    protected DropDownList statusDropDownList;
    protected CheckBox notificationCheckBox;
    protected Label lblUpdateMessage;
    protected Button btnUpdateData;
    protected Panel panelNoData;

    /// <summary>
    /// Raw "mid" value, read again at the start of every Page_Load, postbacks included.
    /// </summary>
    private string m_sSessionID = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sSessionID = Request.Params["mid"];

        if (!this.Page.IsPostBack)
        {
            // Convert.ToInt32 gives 0 for a missing parameter and throws for non-numeric text; an
            // ID that matches no session goes to the no-data branch below.
            int sessionID = Convert.ToInt32(m_sSessionID);
            {
                using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                {
                    Session session = context.Sessions.FirstOrDefault(s => s.SessionID == sessionID);
                    if (session != null)
                    {
                        lblMeetingName.Text = session.Name;
                        lblSessionPublicID.Text = session.PublicID;

                        // Type 1 marks a restricted session; the update handler writes 1 or 0 back
                        // from this box.
                        if (session.Type == 1)
                        {
                            restrictedCheckBox.Checked = true;
                        }
                        else
                        {
                            restrictedCheckBox.Checked = false;
                        }

                        User user = (User)Session["User"];
                        NotificationSubscriptionController controller = new NotificationSubscriptionController(context);
                        // A subscription is keyed by the user, the literal key name "SessionID"
                        // and the session's ID, and the update handler saves with the same three
                        // values.
                        bool isSubscribed = controller.IsSubscribed(user.UserID, "SessionID", session.SessionID);
                        if (isSubscribed)
                        {
                            notificationCheckBox.Checked = true;
                        }
                        else
                        {
                            notificationCheckBox.Checked = false;
                        }

                        // The update handler turns the chosen position back into a SessionStatus,
                        // so the order of these five lines decides which status gets stored.
                        statusDropDownList.Items.Add(new ListItem("Active", ((int)SessionStatus.Active).ToString(CultureInfo.InvariantCulture)));
                        statusDropDownList.Items.Add(new ListItem("Suspended", ((int)SessionStatus.Suspended).ToString(CultureInfo.InvariantCulture)));
                        statusDropDownList.Items.Add(new ListItem("Archived",  ((int)SessionStatus.Archived).ToString(CultureInfo.InvariantCulture)));
                        statusDropDownList.Items.Add(new ListItem("Finalizing",((int)SessionStatus.Finalizing).ToString(CultureInfo.InvariantCulture)));
                        statusDropDownList.Items.Add(new ListItem("Deleted",   ((int)SessionStatus.Deleted).ToString(CultureInfo.InvariantCulture)));

                        // A status outside these five leaves the list on its first entry, Active.
                        if (session.Status == SessionStatus.Active)
                        {
                            statusDropDownList.SelectedIndex = 0;
                        }
                        else if (session.Status == SessionStatus.Suspended)
                        {
                            statusDropDownList.SelectedIndex = 1;
                        }
                        else if (session.Status == SessionStatus.Archived)
                        {
                            statusDropDownList.SelectedIndex = 2;
                        }
                        else if (session.Status == SessionStatus.Finalizing)
                        {
                            statusDropDownList.SelectedIndex = 3;
                        }
                        else if (session.Status == SessionStatus.Deleted)
                        {
                            statusDropDownList.SelectedIndex = 4;
                        }
                    }
                    else
                    {
                        // Reached when no session has the requested ID.
                        panelData.Visible = false;
                        panelNoData.Visible = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the form to the session and saves everything in a single SaveChanges call; an
    /// exception there only sets the error label.
    /// </summary>
    protected void btnUpdateData_Click(object sender, EventArgs e)
    {
        string publicID = lblSessionPublicID.Text;  // In Page_Load() we set lblSessionPublicID.Text to session.PublicID
        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            Session session = context.Sessions.FirstOrDefault(s => s.PublicID == publicID);
            if (session != null)
            {
                // The position of the chosen item, not its value string, becomes the status:
                // choosing the third entry, Archived, gives (SessionStatus)2.
                SessionStatus newStatus = (SessionStatus)statusDropDownList.SelectedIndex;

                if (newStatus == SessionStatus.Active)
                {
                    // A restore is attempted only when the session moves to Active from Deleted or
                    // Finalizing.
                    if (session.Status == SessionStatus.Deleted || session.Status == SessionStatus.Finalizing)
                    {
                        Mirilix.Studio.Data.EntityModel.Session sessionFromDb = StudioUtilities.GetSession(context, publicID);
                        // && binds tighter than ||, so a Finalizing session is restored directly,
                        // while a Deleted one also needs a non-null Deleted value.
                        if (sessionFromDb.Status == SessionStatus.Finalizing || sessionFromDb.Status == SessionStatus.Deleted && sessionFromDb.Deleted != null)
                        {
                            StudioUtilities.RestoreSessionInTransaction(context, sessionFromDb);
                        }
                    }
                }

                session.Type = restrictedCheckBox.Checked ? 1 : 0;

                User user = (User)Session["User"];
                NotificationSubscriptionController controller = new NotificationSubscriptionController(context);
                controller.Set(user.UserID, "SessionID", session.SessionID, notificationCheckBox.Checked);

                // The old status is still in place here because the assignment below comes after
                // this check; swapping the two steps would stop LastConnected from ever being set.
                if (newStatus == SessionStatus.Active && session.Status != newStatus)   // Updating lastConnected if user unsuspended/unarchived the session
                {
                    session.LastConnected = DateTime.UtcNow;
                }

                session.Status = (SessionStatus)statusDropDownList.SelectedIndex;
                try
                {
                    context.SaveChanges();
                }
                catch
                {
                    lblUpdateMessage.Text = "The changes could not be saved.";
                }
            }
        }
    }
    /// <summary>
    /// Writes every document of the session into a folder under the system temp path named after
    /// the public ID, then passes the public ID and the "prev" parameter to Didgeridoo.aspx through
    /// session state.
    /// </summary>
    protected void btnDigeridoo_Click(object sender, EventArgs e)
    {
        string sessionPID = lblSessionPublicID.Text;
        string folder = System.IO.Path.GetTempPath();
        // The temp path ends with a separator, so the public ID becomes a subfolder;
        // CreateDirectory does nothing if the folder already exists.
        folder += sessionPID;
        System.IO.Directory.CreateDirectory(folder);
        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            Mirilix.Studio.Data.EntityModel.Session session = StudioUtilities.GetSession(context, sessionPID);

            if (session != null)
            {
                foreach (Mirilix.Studio.Data.EntityModel.Document doc in session.Documents)
                {
                    if (doc != null)
                    {
                        string queue = string.Empty;
                        // The file name joins the document ID and name, so document 42 named a.pdf
                        // becomes 42_a.pdf; a file already at that path is kept and not rewritten.
                        queue = folder + @"\" + doc.DocumentID + "_" + doc.Name;
                        if (!System.IO.File.Exists(queue))
                        {
                            System.IO.File.WriteAllBytes(queue, doc.Blob);
                        }
                    }
                }
                Session["vsid"] = session.PublicID;
                Session["vprev"] = this.Request.Params["prev"];
            }
        }

        // Passing true ends the current response; the redirect also happens when no session was
        // found.
        this.Response.Redirect("Didgeridoo.aspx", true);
    }
}
