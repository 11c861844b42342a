using System;
using log4net;
using System.Runtime.InteropServices;
using System.Web;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

public partial class RenewSession : Mirilix.Studio.Portal.StudioPortalPage
{
    string m_sEmail = string.Empty;
    string m_sEmailValidationKey = string.Empty;
    string m_sSessionPublicID = string.Empty;

    User m_oUser = null;
    Session m_oMeeting = null;
    bool m_bRenewAllowed = false;


    protected void Page_Load(object sender, EventArgs e)
    {
        m_sEmail = Request.Params["e"];
        m_sEmailValidationKey = Request.Params["rid"];
        var validationKey = new Token<EmailTokenContent>(m_sEmailValidationKey);

        using (var dbContext = StudioUtilities.CreateStudioDbContext())
            m_oUser = StudioUtilities.GetUserFromEmail(dbContext, m_sEmail);
        if (m_oUser == null)
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = true;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;
            lblErrorMessage.Text = "Error: user '" + HttpUtility.HtmlEncode(m_sEmail) + "' does not exist.";
            return;
        }

        m_sSessionPublicID = Request.Params["mid"];

        using (var dbContext = StudioUtilities.CreateStudioDbContext())
            m_oMeeting = StudioUtilities.GetSession(dbContext, m_sSessionPublicID);
        if (m_oMeeting == null)
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = true;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;
            lblErrorMessage.Text = "Error: session '" + HttpUtility.HtmlEncode(m_sSessionPublicID) + "' does not exist.";
            return;
        }


        if (!validationKey.Valid() || validationKey.obj.Action != EmailAction.SessionRenewal ||
            m_oUser.Email != validationKey.obj.Email ||
            m_oUser.UserID != validationKey.obj.UserID)
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = true;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;
            lblErrorMessage.Text = "Error: Provided user credentials do not match.";
            return;
        }
            
        if (!Page.IsPostBack)//Default state
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = false;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;
        }

        // Don't allow renewing of sessions in the DeleteFailed state. The email link that can do this 
        // will not allow the user to Delete or Archive so won't be able to fix the failed state.
        // Just display an error to the user.
        if (m_oMeeting.Status != SessionStatus.Active &&
            m_oMeeting.Status != SessionStatus.ArchiveFailed)
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = true;

            string statusName = ((SessionStatus)m_oMeeting.Status).ToString();
            try
            {
                statusName = ((SessionStatus)m_oMeeting.Status).ToString();
            }
            catch { }

            lblErrorMessage.Text = "Error: Session " + m_oMeeting.PublicID + " is in state '" + statusName + "' that does not allow renewing.";
            return;
        }

        if (m_oMeeting.UserID != m_oUser.UserID)
        {
            panelRenewMeeting.Visible = false;
            panelError.Visible = true;
            lblErrorMessage.Text = "Error: User " + m_oUser.Email + " has no ownership for session " + m_oMeeting.PublicID + ".";
            return;
        }

        m_bRenewAllowed = true;
        if (!Page.IsPostBack)
        {
            lblName.Text = m_oMeeting.Name;
            lblPublicID.Text = m_oMeeting.PublicID;
            lblHost.Text = m_oUser.Email;
            lblLastActivity.Text = m_oMeeting.LastConnected.ToString();
            lblSessionStatus.Text = m_oMeeting.Status.ToString();

            try
            {
                lblSessionStatus.Text = ((SessionStatus)m_oMeeting.Status).ToString();
            }
            catch { }

            panelRenewMeeting.Visible = true;
        }
    }

    protected void btnRenew_Click(object sender, EventArgs e)
    {
        if (!m_bRenewAllowed)
            return;

        int errCode = 0;

        using (var dbContext = StudioUtilities.CreateStudioDbContext())
        {
            //Re-fetch meeting and update time, set status.
            m_oMeeting = StudioUtilities.GetSession(dbContext, m_sSessionPublicID);
            if (m_oMeeting == null)
            {
                panelRenewMeeting.Visible = false;
                panelError.Visible = true;
                lblErrorMessage.Text = "Error: session '" + HttpUtility.HtmlEncode(m_sSessionPublicID) + "' does not exist.";
                return;
            }

            m_oMeeting.LastConnected = DateTime.UtcNow;
            m_oMeeting.Status = SessionStatus.Active;
            m_oMeeting.NotificationArchive = 0;
            m_oMeeting.NotificationDelete = 0;

            try
            {
                dbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                errCode = Marshal.GetHRForException(ex);
                if (errCode == 0)
                    errCode = -1;
            }

            if (errCode == 0)
            {
                panelRenewMeeting.Visible = false;
                panelSuccess.Visible = true;

                // Don't send a confirmation email because we don't want to send an email when a random person uses the 
                // renew link in the email.
                //
                // Don't send the email for the following reasons:
                // 1) Ensure a random person who happens to have access to the recipiants emails or the sessions id does not 
                // send mass emails from our server.
                // 2) If/when something like O365 email virus scanning clicks the renew link the session will always be renewed 
                // but how can we tell the difference?
            }
            else
            {
                panelRenewMeeting.Visible = false;
                panelFailed.Visible = true;
                panelError.Visible = true;
                lblErrorMessage.Text = "Failure: updating session '" + m_oMeeting.PublicID + "' returned error " + errCode + ".";
                return;
            }
        }
    }

}
