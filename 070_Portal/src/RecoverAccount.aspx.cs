/*
 * Reopens a closed account from an emailed recovery link. Page_Load reads the email (e), the
 * serialized token (cid) and the user token (tk), then checks in order: the account exists; cid
 * and tk are present; the token is valid, is for AccountRecovery and names this user's email and
 * ID; tk equals the stored token; the account is Closed. Any failure shows panelFailed with a
 * message and stops; only a full pass calls RecoverAccountAction.
 */
using System;
using System.Web;
using log4net;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Token = Mirilix.Studio.Data.Token<Mirilix.Studio.Data.EmailTokenContent>;

public partial class RecoverAccount : Mirilix.Studio.Portal.StudioPortalPage
{
    protected string email = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        // All panels start hidden so each outcome below shows only its own.
        panelInput.Visible = false;
        panelError.Visible = false;
        panelFailed.Visible = false;
        panelSuccess.Visible = false;

        email = Request.Params["e"];
        var validationKeyString = Request.Params["cid"];
        var validationKey = new Token(validationKeyString);
        var userToken = Request.Params["tk"];
        
        StudioData studioData = new StudioData("Portal");
        int errorCode = 0;
        string errorMessage = string.Empty;

        var userData = studioData.GetUserByEmail(email, out errorCode, out errorMessage);
        if (userData == null)
        {
            panelFailed.Visible = true;
            // The email is HTML-encoded because it comes straight from the query string.
            lblRecoverFailed.Text = "The account '"+HttpUtility.HtmlEncode(email)+"' does not exist.";
            return;
        }

        if (string.IsNullOrEmpty(validationKeyString) || string.IsNullOrEmpty(userToken))
        {
            panelFailed.Visible = true;
            lblRecoverFailed.Text = "The credentials for account '"+HttpUtility.HtmlEncode(email)+"' do not match.";
            return;
        }
        
        // All five must hold; one mismatch, such as a token issued for another user ID, rejects
        // the link.
        if(!validationKey.Valid()
           || validationKey.obj.Action != EmailAction.AccountRecovery
           || userData.Email != validationKey.obj.Email
           || userData.UserID != validationKey.obj.UserID
           || userData.Token != userToken)
        {
            panelFailed.Visible = true;
            lblRecoverFailed.Text = "The credentials for account '"+HttpUtility.HtmlEncode(email)+"' do not match.";
            return;
        }
        
        if(userData.UserStatus != (int)UserStatus.Closed)
        {
            panelFailed.Visible = true;
            lblRecoverFailed.Text = "The account '"+HttpUtility.HtmlEncode(email)+"' is not in closed state.";
            return;
        }

        RecoverAccountAction(userData.Email);
    }

    protected void RecoverAccountAction(string uEmail)
    {
        int errorCode = 0;
        string errorMessage = string.Empty;

        StudioData studioData = new StudioData("Portal");
        studioData.RecoverAccount(uEmail, out errorCode, out errorMessage);
        
        // Any return code other than Success shows panelError instead.
        if(errorCode == (int)UserReturnCodes.Success)
        {
            panelInput.Visible = false;
            panelSuccess.Visible = true;
            return;
        } 
        panelError.Visible = true;
    }
}
