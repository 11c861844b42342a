/*
 * Confirms an email change from a link: Page_Load reads the "vid" token, parses it into
 * Token<EmailChangeTokenContent> and loads the user by the token's UserID. It then picks one
 * outcome, checked in this order: the address was already changed, the current address no longer
 * matches the token or the token fails Valid(), the link has expired, or the new address is taken.
 * Otherwise, inside a transaction, it moves the session and project restricted-user rows from the
 * old address to the new one, updates the user and saves. After that it queues a notice to the old
 * address. Each return shows exactly one of the three panels.
 */
using System;
using System.Reflection;
using System.Transactions;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using log4net;
using System.Linq;

namespace Mirilix.Studio.Portal
{
    public partial class ValidationChangeEmail : StudioPortalPage
    {
        #region Private Variables

        /// <summary>
        /// The logger is named after the declaring type and writes only the audit line for a
        /// completed change.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Web Events

        /// <summary>
        /// Event: Initialize the Page
        /// </summary>
        /// <param name="sender"><see cref="object"/></param>
        /// <param name="e"><see cref="EventArgs"/></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Initialize Vars
            // Declared before the try so the parsed token is still in scope after the parse block.
            Data.Token<EmailChangeTokenContent> validationToken;

            // All panels start hidden so that the single panel each exit path turns on is the only
            // one rendered.
            panelError.Visible = false;
            panelFailed.Visible = false;
            panelSuccess.Visible = false;
            #endregion

            #region Check for Param
            // Request.Params looks in the query string, form, cookies and server variables, so the
            // token can arrive by any of these.
            string tokenString = Request.Params["vid"];

            if (string.IsNullOrEmpty(tokenString))
            {
                panelError.Visible = true;
                return;
            }
            #endregion

            #region Parse Token
            // Any exception from the Token constructor counts as a malformed link, and only the
            // generic error panel is shown.
            try
            {
                validationToken = new Token<EmailChangeTokenContent>(tokenString);
            }
            catch
            {
                panelError.Visible = true;
                return;
            }
            #endregion

            #region Get User
            User user = null;

            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                // The account comes from the UserID stored inside the token, not from the
                // signed-in session.
                user = context.Users.FirstOrDefault(u => u.UserID == validationToken.obj.UserID);

                if (user == null)
                {
                    panelError.Visible = true;
                    return;
                }

                #region Validate Email was already changed
                // This check runs before the validity and expiry checks, so reopening the link
                // after a successful change still reports success even once the token has expired.
                if (user.Email == validationToken.obj.NewEmail)
                {
                    lblHeaderText.Text = "Email Successfully Changed";
                    lblSuccessText.Text = "If you have Revu open, please log out and log back in with your new email address.";
                    panelSuccess.Visible = true;
                    return;
                }
                #endregion

                #region Validate Email has not been changed by another means
                // The token's old address must still equal the user's current one; if the address
                // changed some other way after the link was issued, or Valid() returns false, the
                // request is refused.
                if (user.Email != validationToken.obj.Email || !validationToken.Valid())
                {
                    panelFailed.Visible = true;
                    return;
                }
                #endregion

                #region Process Request
                // The expiry comparison uses UtcNow, so Expires must hold a UTC time for the
                // cutoff to land where intended.
                if (DateTime.UtcNow < validationToken.obj.Expires)
                {
                    string newEmail = validationToken.obj.NewEmail;
                    string oldEmail = validationToken.obj.Email;

                    // If any account already uses the new address, nothing is changed and the
                    // explanation is shown in the success panel.
                    User newUser = context.Users.Where(u => u.Email == newEmail).FirstOrDefault();

                    if (newUser != null)
                    {
                        lblHeaderText.Text = "Invalid new email: Email already in use.";
                        lblSuccessText.Text =
                            "You can either use the account tied to " + newEmail +
                            " or change " + newEmail + " to a new email and re-try changing " +
                            oldEmail + " to " + newEmail + ".";
                        panelSuccess.Visible = true;
                        return;
                    }

                    // This is logged before the transaction runs, so the line appears even if the
                    // save that follows throws.
                    log.InfoFormat("Change email completed from \"{0}\" to \"{1}\" from IP: {2}",
                        oldEmail, newEmail, Request.UserHostAddress);

                    // Complete is reached only if SaveChanges succeeds; the finally block disposes
                    // the scope either way, and disposing without Complete rolls the transaction
                    // back.
                    TransactionScope transactionScope = StudioUtilities.CreateTransactionScope();

                    try
                    {
                        #region Update SessionRestrictedUsers
                        // The old address's rows are loaded in full, while for the new address
                        // only the session IDs it already holds are collected, to prevent
                        // duplicate rows.
                        var oldSRUList = (from u in context.SessionRestrictedUsers
                                          where u.Email == oldEmail
                                          select u).ToList();
                        var existingSRUList = (from u in context.SessionRestrictedUsers
                                               where u.Email == newEmail
                                               select u.Session.SessionID).ToList();
                        // Each old row is removed and replaced by a copy under the new address
                        // with the same Session, Message, Status and Created. Example: if the old
                        // address has sessions 5 and 7 and the new one already has 7, both old
                        // rows are removed and only a row for 5 is added, so the new address keeps
                        // its own row for 7.
                        foreach (SessionRestrictedUser oldSRU in oldSRUList)
                        {
                            SessionRestrictedUser newSRU = new SessionRestrictedUser()
                            {
                                Email = newEmail,
                                Session = oldSRU.Session,
                                Message = oldSRU.Message,
                                Status = oldSRU.Status,
                                Created = oldSRU.Created
                            };

                            context.SessionRestrictedUsers.Remove(oldSRU);

                            if (!existingSRUList.Contains(newSRU.Session.SessionID))
                            {
                                context.SessionRestrictedUsers.Add(newSRU);
                            }
                        }
                        #endregion

                        #region Update ProjectRestrictedUsers
                        // Same move for project restrictions, keyed on ProjectID; the copy carries
                        // Project, ProjectID, Status and Created.
                        var oldPRUList = (from u in context.ProjectRestrictedUsers
                                         where u.Email == oldEmail
                                          select u).ToList();
                        var existingPRUSet = (from u in context.ProjectRestrictedUsers
                                            where u.Email == newEmail
                                              select u.Project.ProjectID).ToList();

                        foreach (ProjectRestrictedUser oldPRU in oldPRUList)
                        {
                            ProjectRestrictedUser newPRU = new ProjectRestrictedUser()
                            {
                                Email = newEmail,
                                Project = oldPRU.Project,
                                ProjectID = oldPRU.ProjectID,
                                Status = oldPRU.Status,
                                Created = oldPRU.Created
                            };

                            context.ProjectRestrictedUsers.Remove(oldPRU);

                            if (!existingPRUSet.Contains(newPRU.Project.ProjectID))
                            {
                                context.ProjectRestrictedUsers.Add(newPRU);
                            }
                        }
                        #endregion

                        // The new email and all the restricted-user removals and additions are
                        // written by this one SaveChanges call before the scope is completed.
                        user.Email = newEmail;
                        context.SaveChanges();

                        transactionScope.Complete();
                    }
                    finally
                    {
                        transactionScope.Dispose();
                    }

                    #region Send Email to Old Email
                    // The notice is queued only after the change is committed, so a queueing
                    // failure leaves the change in place and only alters the message shown.
                    try
                    {
                        // The old and new addresses are passed to the EmailChangeNotification
                        // macro under the keys "email" and "newemail".
                        EmailDispatcher.QueueEmail(
                            "EmailChangeNotification",    // email macro name
                            oldEmail,                      // email address
                            -1,
                            -1,
                            new System.Collections.Generic.Dictionary<string, string>
                            { { "email", oldEmail }, { "newemail", newEmail } },
                            null
                        );
                    }
                    catch
                    {
                        lblHeaderText.Text = "Email Successfully Changed";
                        lblSuccessText.Text = "But the \"Email Change Notification\" email failed to send.";
                        panelSuccess.Visible = true;
                        return;
                    }
                    #endregion

                    lblHeaderText.Text = "Email Successfully Changed";
                    lblSuccessText.Text =
                        "Your new email is \"" + newEmail + "\". " +
                        "Your old email, \"" + oldEmail + "\", will no longer be used. " +
                        "If you have Revu open, please log out and log back in with your new email address.";
                    panelSuccess.Visible = true;
                    return;
                }
                else
                {
                    // An expired link is reported through the success panel with an error header;
                    // it is reached only when the token is valid and the current email still
                    // matches it.
                    lblHeaderText.Text = "Expired link";
                    lblSuccessText.Text = "Error: Expired link. To resend a valid link go to www.studio.mirilix.com, then My Profile -> Change Email";
                    panelSuccess.Visible = true;
                    return;
                }
                #endregion
            }
            #endregion
        }
        #endregion 

    }
}
