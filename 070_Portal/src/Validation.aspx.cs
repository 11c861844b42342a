/*
 * Handles the links in account validation emails. A missing email (e) or token (vid), an unknown
 * email or a failed save shows panelError. A token that is valid, is for AccountValidation and
 * names this user's email and ID is then checked for expiry. If unexpired, the choice c picks the
 * action: 1 marks the email validated, 2 closes the account and queues a recovery email, anything
 * else marks it unvalidated; the change is then saved. If expired, a new validation email is
 * queued. Any other token shows panelFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Notifications;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Token = Mirilix.Studio.Data.Token<Mirilix.Studio.Data.EmailTokenContent>;

public partial class Validation : Mirilix.Studio.Portal.StudioPortalPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        panelError.Visible = false;
        panelFailed.Visible = false;
        panelSuccess.Visible = false;
        
        var email = Request.Params["e"];
        var validationKeyString = Request.Params["vid"];
        // Both parameters are required before any token parsing or database work.
        if (string.IsNullOrEmpty(validationKeyString) || string.IsNullOrEmpty(email))
        {
            panelError.Visible = true;
            return;
        }

        Token validationKey = new Token(validationKeyString);
        string choice = Request.Params["c"];
        // A link without c is treated as choice 1, so it validates the email.
        if (string.IsNullOrEmpty(choice))
        {
            choice = "1";
        }

        User user = null;
        using (var dbContext = StudioUtilities.CreateStudioDbContext())
        {
            // The context stays open through SaveChanges below because the user entity is tracked
            // by it.
            user = dbContext.Users.FirstOrDefault(u => u.Email == email);

            if (user == null)
            {
                panelError.Visible = true;
                return;
            }

            if (validationKey.Valid() &&
                validationKey.obj.Action == EmailAction.AccountValidation &&
                user.Email == validationKey.obj.Email &&
                user.UserID == validationKey.obj.UserID)
            {
                // Expiry is checked only after the token matches, and against UTC time.
                if (DateTime.UtcNow < validationKey.obj.Expires)
                {
                    if (choice == "1")
                    {
                        user.EmailValidated = (int)UserEmailValidatedStatus.true_;
                        
                    }
                    else if (choice == "2")
                    {
                        // The recovery token lasts one day: one issued at 10:00 UTC expires 10:00
                        // UTC the next day. It and the user's stored token carry what
                        // RecoverAccount later checks.
                        user.UserStatus = UserStatus.Closed;

                        lblHeaderText.Text = "User account";
                        lblSuccessText.Text = "The account '"+user.Email+"'has been closed.";

                        var values = new Dictionary<string, string>();
                        values["email"] = user.Email;
                        var validationKeyNew = new Token(
                            new EmailTokenContent {
                                Action = EmailAction.AccountRecovery,
                                Email = user.Email,
                                Expires = DateTime.UtcNow + TimeSpan.FromDays(1),
                                UserID = user.UserID
                            });
                        values ["validationkey"] = validationKeyNew.Serialize();
                        values ["token"] = user.Token;
                        
                        // This is queued before SaveChanges below, so it is already queued even if
                        // that save fails.
                        EmailDispatcher.QueueEmail("RecoverAccount", user.Email, -1, -1, values, null);
                    }
                    else
                    {
                        // Reached for any choice other than 1 or 2.
                        user.EmailValidated = (int)UserEmailValidatedStatus.false_;
                    }
                    try
                    {
                        dbContext.SaveChanges();
                    }
                    catch
                    {
                        // A failed save shows panelError and leaves panelSuccess hidden.
                        panelError.Visible = true;
                        return;
                    }
                    panelSuccess.Visible = true;
                }
                else
                {
                    // Nothing is saved on this path; the page only queues a fresh validation email
                    // and reports the expiry.
                    lblHeaderText.Text = "Expired link";
                    lblSuccessText.Text = "Error: Expired link, a new validation email will be sent.";

                    
                    EmailDispatcher.QueueEmail("EmailValidation", user.Email, -1, -1,
                                               new Dictionary<string, string>{
                                                   {"email", user.Email},{"validationkey", StudioUtilities.GenerateValidationKey(user,EmailAction.AccountValidation) }},
                                               null);
                    panelSuccess.Visible = true;

                }
            }
            else//link not valid at all
            {
                // Covers an unparseable or invalid token, a wrong action, or an email or user ID
                // that does not match.
                panelFailed.Visible = true;
            }
        }//end using
    }
}
