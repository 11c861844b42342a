/*
 * Handles an invitation to a session. After a client-version check, it resolves the caller and the
 * session and requires both session access and the Invite permission. It then records each listed
 * address as a restricted user of the session inside one transaction, and queues an invite email
 * for each address. All of this runs from ValidateUser, which Execute calls, and Execute itself
 * returns null. DbContext, Request, Identity, ClientIP and the client version come from the
 * AStudioOperation base.
 */
#region Using Directives

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Web;
using Mirilix.Core.Utilities.Collaboration;

#endregion

namespace Mirilix.Studio.Data
{
    public class InviteToSessionRequest
    {
        #region Properties

        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public string EmailList { get; set; }
        public string Message { get; set; }

        #endregion
    }

    public class StudioOperationInviteToSession : AStudioOperation<InviteToSessionRequest>
    {
        #region Methods (4)

        // Public Methods (3) 

        public StudioOperationInviteToSession(StudioOperationParams<InviteToSessionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Check the client compatibility first
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                // This operation accepts only the Version2Compatible gateway, a narrower check
                // than account creation uses.
                throw new StudioException(99995);
            }
            this.ValidateUser();

            return null;
        }
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        // Private Methods (1) 

        private void ValidateUser()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, ClientStudioVersion);
            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            // Verify that the user can access the session
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                // Access is checked before the Invite permission, so a user with no access gets
                // 16000 rather than 11002.
                throw new StudioException(16000);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(
                this.DbContext, user, session, SessionPermissionType.Invite))
            {
                throw new StudioException(11002);
            }

            if (string.IsNullOrEmpty(this.Request.EmailList))
            {
                // A null or empty list ends the work here, after the permission checks, so nothing
                // is saved and no email is queued.
                return;
            }

            // Splitting on ';' with RemoveEmptyEntries turns "a@x;;b@x;" into two entries. Entries
            // are not trimmed, so "a@x; b@x" keeps a leading space on the second.
            string[] emailList = this.Request.EmailList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Every insert and the single SaveChanges share one scope. If anything throws before
            // Complete, disposing the scope rolls the inserts back and the emails below are never
            // queued.
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
            {
                foreach (string email in emailList)
                {
                    // Only the owner's exact address is skipped, and only for the restricted-user
                    // rows; the email loop below still covers every entry.
                    if (email == session.Owner.Email)
                    {
                        continue;
                    }

                    // Matches on both email and session, so an address already recorded for this
                    // session is not inserted again.
                    var accessExists =
                        this.DbContext.SessionRestrictedUsers.Any(
                            au => au.Email == email && au.Session.SessionID == session.SessionID);
                    if (!accessExists)
                    {
                        // Add the restricted user to the session
                        SessionRestrictedUser newRestrictedUser = new SessionRestrictedUser()
                        {
                            Email = email,
                            Session = session,
                            Status = 1,
                            Message = string.Empty
                        };
                        this.DbContext.SessionRestrictedUsers.Add(newRestrictedUser);
                    }
                }

                this.DbContext.SaveChanges();
                scope.Complete();
            }

            string fromEmail = string.Empty;
            // The inviter address reaches the template with a leading pipe character.
            fromEmail = "|" + user.Email;

            // The following ensures that safe hyperlinks which are encoded are not processed by the HTML sanitizer.
            this.Request.Message = HttpUtility.HtmlEncode(this.Request.Message ?? string.Empty).Replace("&#39;<a ", "<a ");

            // Queue Emails
            string messageID = GlobalSettings.FeatureSettings.NewSessionLinksEnabled ? "JOIN_SESSION_INVITE_RESTRICTED" : "JOIN_SESSION_INVITE";
            // The message is encoded once above, with null becoming empty, so every invitee gets
            // the same text. The template id depends on the NewSessionLinksEnabled flag.
            foreach (string email in emailList)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("{InviterName}", user.DefaultName);
                parameters.Add("{InviterEmail}", fromEmail);
                parameters.Add("{SessionName}", session.Name);
                parameters.Add("{PublicSessionID}", session.PublicID);
                parameters.Add("{InviteeMessage}", this.Request.Message);

                // Each email is queued with the session's internal SessionID rather than its
                // public id, the fixed value -1 and the caller's IP.
                EmailDispatcher.QueueEmail(messageID, email, session.SessionID, -1, parameters, ClientIP);
            }
        }

        #endregion Methods
    }
}
