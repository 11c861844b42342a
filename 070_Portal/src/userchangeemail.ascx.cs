/*
 * A user control lets the signed-in user request a change of email address. The click handler
 * checks the session, the new address format and a non-empty password, then re-verifies the
 * password through Login before calling AttemptToChangeEmail. Login enforces the lockout counter
 * kept by LoginManager and records a failed attempt. AttemptToChangeEmail refuses an address
 * already in use or an Active Directory-linked address, and otherwise queues a validation email;
 * the email is only changed once that validation happens. Results are reported through
 * lblChangeEmlMessage.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Reflection;
using Mirilix.Core.Utilities.Collaboration;
using log4net;
using Mirilix.Studio.Notifications;
using System.Linq;

public partial class Controls_userchangeemail : System.Web.UI.UserControl
{
    /// <summary>
    /// Logger named after the declaring type, used for the change request audit line and for
    /// password check exceptions.
    /// </summary>
    private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    private void AttemptToChangeEmail(string oldEmail, string newEmail)
    {
        using (var db = StudioUtilities.CreateStudioDbContext())
        {
            // Any existing user with the new address blocks the change, including the current user
            // re-entering their own email.
            var user = db.Users.FirstOrDefault(u => u.Email == newEmail);
            if (user != null)
            {
                lblChangeEmlMessage.Text = "Invalid new email: Email already in use";
            }
            else
            {
                var currentUser = db.Users.FirstOrDefault(u => u.Email == oldEmail);
                // Refuses when the linked Active Directory domain email equals the Studio email,
                // and returns before anything is logged or sent.
                if (currentUser.ActiveDirectoryUser != null && currentUser.ActiveDirectoryUser.DomainEmail == currentUser.Email)
                {
                    lblChangeEmlMessage.Text = "Your AD email is currently the same as your Studio email. Change your AD email first, then wait 24 hours, then change studio email.";
                    return;
                }
                log.InfoFormat("Change email requested from \"{0}\" to \"{1}\" from IP: {2}", oldEmail, newEmail, Request.UserHostAddress);

                try
                {
                    // The validation key is generated from the current user and the new address,
                    // and the message goes to the new address, so only someone able to read that
                    // inbox can complete the change.
                    EmailDispatcher.QueueEmail("EmailChangeValidation", newEmail, -1, -1, new Dictionary<string, string>
                            {
                                { "email", newEmail },
                                { "validationkey", StudioUtilities.GenerateChangeEmailValidationKey(currentUser, newEmail) }
                            });

                    // txtEmail.Text is the same value passed in as newEmail from the click
                    // handler.
                    lblChangeEmlMessage.Text = "A validation email has been sent to \"" + txtEmail.Text + "\". Your email will be changed when you validate.";
                }
                catch
                {
                    lblChangeEmlMessage.Text = "An error occured sending Validation email";
                }
            }
        }
    }


    protected void btnChangeEmail_Click(object sender, EventArgs e)
    {
        var user = (User)Session["User"];
        if (user == null)
        {
            Response.Redirect("Admin/Timeout.aspx", true);
        }

        if (!StudioUtilities.IsEmailAddressValid(txtEmail.Text))
        {
            lblChangeEmlMessage.Text = "Please enter a valid email";
            return;
        }

        if (txtPassword.Text == "")
        {
            lblChangeEmlMessage.Text = "Please enter your password";
            return;
        }

        // Checks the password again even though a session exists, so a failed attempt here counts
        // toward the same lockout as a normal login.
        if (Login(user.Email, txtPassword.Text))
        {
            AttemptToChangeEmail(user.Email, txtEmail.Text);
        }
    }

    /// <summary>
    /// Returns true only when LoginManager accepts the password; every false path sets
    /// lblChangeEmlMessage first.
    /// </summary>
    private bool Login(string oldEmail, string password)
    {
        int status = 0;
        // Starts at 1 for a user with no recorded failures; with a recorded count of 2, a failure
        // here stores 3.
        int failAttempts = 1;
        Tuple<int, DateTime> loginControl;
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            LoginManager loginManager = new LoginManager(context);

            string email = oldEmail;

            bool loginAllowed = loginManager.LoginAllowed(out loginControl, email);
            if (loginAllowed)
            {
                if (loginControl != null)
                {
                    failAttempts = loginControl.Item1 + 1;
                }
            }
            else
            {
                // When locked out, the password is never checked and no new failure is recorded;
                // the message shows the time remaining, computed from the stored count and time.
                failAttempts = loginControl.Item1;
                lblChangeEmlMessage.Text = string.Format("There have been too many unsuccessful attempts to log into your account. Try again in {0}.", LoginManager.TimeUntilLoginAllowed(loginControl.Item1, loginControl.Item2));
                return false;
            }

            User user = null;
            try
            {
                user = loginManager.Login(Session, email, password, out status);
                if (user != null)
                {
                    return true;
                }
                else
                {
                    // Records the incremented count with the current UTC time; LoginAllowed reads
                    // this back on the next attempt.
                    loginManager.SetLoginControl(failAttempts, DateTime.UtcNow, context, email);
                    // Unknown user, wrong password and missing email share one message, so the
                    // reply does not reveal which of them applied.
                    if (status == CErrorCodes.ERROR_C_NOUSER || status == CErrorCodes.ERROR_C_NOMATCH || status == CErrorCodes.ERROR_C_NOEMAIL)
                    {
                        lblChangeEmlMessage.Text = "The e-mail address or password provided is incorrect.";
                    }
                    else
                    {
                        lblChangeEmlMessage.Text = "Unknown error.";
                    }

                    return false;
                }
            }
            catch (StudioException ex)
            {
                log.Error(string.Format("Password check failed with an exception for \"{0}\"", email), ex);
                lblChangeEmlMessage.Text = "Unknown error.";
                return false;
            }
        }
    }
}
