/*
 * Applies optional changes to a session's settings for a user identified by email, then returns
 * the session's resulting state. Execute checks client compatibility and wraps what
 * ExecuteInternal returns. ExecuteInternal checks session access. Only when the user holds
 * Configure permission does it apply each supplied request field inside one transaction scope:
 * attendee restriction, name, permissions and the email notification subscription. Turning
 * restriction on also adds an Allow entry for existing attendees who are not yet listed. A user
 * without Configure permission gets the unchanged session data back with no error.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

using BasicSessionData = Mirilix.Studio.Data.SessionData;
using System.Data.Entity;

#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// A null field means leave that setting unchanged, and SessionName is also skipped when empty.
    /// </summary>
    public class UpdateSessionRequest
    {
        public String UserEmail { get; set; }
        public String PublicSessionID { get; set; }
        public Boolean? RestrictAttendees { get; set; }
        public String SessionName { get; set; }
        public Int32? SessionPermissions { get; set; }
        public Boolean? EmailNotifications { get; set; }
    }

    public class StudioOperationUpdateSession : AStudioOperationSession<UpdateSessionRequest>
    {
        #region Constructors
        public StudioOperationUpdateSession(StudioOperationParams<UpdateSessionRequest> opParams)
            : base(opParams)
        {

        }
        #endregion

        #region AStudioOperation Implementation
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                // The check runs before any lookup, so an incompatible client is rejected without
                // database work.
                throw new StudioException(99995);
            }
            // ExecuteInternal does all data work; this only wraps its result in a response.
            return new BasicStudioResponse<SessionData>(ExecuteInternal());
        }
        #endregion

        #region AStudioOperation Overrides
        private BasicSessionData ExecuteInternal()
        {
            // The user is looked up by email rather than by token.
            User user = StudioUtilities.GetUserFromEmail(DbContext, Request.UserEmail);
            Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(16000);
            }

            // When this check fails, every requested change is ignored, and the response looks the
            // same as one for a request that changed nothing.
            if (StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.Configure))
            {
                // Changes are saved once at the end, and the scope is completed only after that
                // save; an exception thrown earlier leaves the scope uncompleted.
                using (var ts = StudioUtilities.CreateTransactionScope())
                {
                    Boolean revokeAccessToUnapprovedAttendees = false;
                    if (Request.RestrictAttendees != null)
                    {
                        Boolean restrictAttendees = (Boolean)Request.RestrictAttendees;
                        // Type 1 means restricted and 0 unrestricted; for example,
                        // RestrictAttendees true maps to 1.
                        int sessionType = restrictAttendees ? 1 : 0;

                        // Only a real change counts, and only the switch from unrestricted to
                        // restricted triggers the attendee back-fill below; switching restriction
                        // off just changes the type.
                        if (session.Type != sessionType)
                        {
                            if (restrictAttendees)
                            {
                                revokeAccessToUnapprovedAttendees = true;
                            }

                            //Update session type
                            session.Type = sessionType;
                        }
                    }

                    // A null or empty name is ignored, so this call cannot clear a session name.
                    if (!String.IsNullOrEmpty(Request.SessionName))
                    {
                        //At the risk of adding some latency to the operation, do some concurrency checking here
                        //since users have the ability to name their sessions.
                        StudioUtilities.DatabaseValueValidator(session.Name);

                        //Update session name
                        session.Name = Request.SessionName;
                    }

                    // Because this check comes before SaveChanges, a non-version-1 session throws
                    // here, and the type and name edits above are never saved.
                    if (Request.SessionPermissions != null && session.Version != (Int32)StudioServerVersions.Version1_0)
                    {
                        //Session permissions cannot be changed if the session is not version 1.
                        throw new StudioException(99996);
                    }

                    if (Request.SessionPermissions != null)
                    {
                        session.Permission = (Int32)Request.SessionPermissions;
                    }

                    //Modify notification subscriptions
                    if (Request.EmailNotifications != null)
                    {
                        bool emailNotifications = (bool)Request.EmailNotifications;
                        // The subscription belongs to this user and session, keyed by the session
                        // ID property, and is set to the requested on or off value.
                        NotificationSubscriptionController notificationSubscriptionController = new NotificationSubscriptionController(DbContext);
                        notificationSubscriptionController.Set(user.UserID, UserNotificationSubscription.PROP_SESSION_ID, session.SessionID, emailNotifications);
                    }

                    if (revokeAccessToUnapprovedAttendees)
                    {
                        // These values are copied into locals for use in the query.
                        int sessionID = session.SessionID;
                        int userID = user.UserID;

                        //Update existing attendees
                        //Require unapproved and guest attendees to be approved, but keep denied users denied
                        var unapprovedAttendeeEmails = from attendee in DbContext.Attendees
                                                  let email = attendee.User.Email
                                                  where attendee.Session.SessionID == sessionID &&
                                                        (((Int32)attendee.Status == (Int32)RestrictedUserStatus.Pending ||
                                                         (Int32)attendee.Status == (Int32)RestrictedUserStatus.Allow) &&
                                                        attendee.User.UserID != userID) &&
                                                        !DbContext.SessionRestrictedUsers.Any(restrictedUser => restrictedUser.Session.SessionID == sessionID && restrictedUser.Email == email)
                                                  select email;

                        // The query selects this session's Pending or Allow attendees, other than
                        // the acting user, whose email has no restricted-user entry for this
                        // session yet. Each one gets an Allow entry, so existing attendees keep
                        // their access once restriction is on.
                        foreach (var email in unapprovedAttendeeEmails)
                        {
                            // The owner is skipped by email because the query excludes only the
                            // acting user, who may not be the owner.
                            if (email == session.Owner.Email)
                            {
                                continue;
                            }

                            var sessionRestrictedUser = new SessionRestrictedUser();
                            sessionRestrictedUser.Email = email;
                            sessionRestrictedUser.Session = session;
                            sessionRestrictedUser.Status = (Int32)RestrictedUserStatus.Allow;
                            // Message is set to an empty string rather than left null.
                            sessionRestrictedUser.Message = string.Empty;

                            DbContext.SessionRestrictedUsers.Add(sessionRestrictedUser);
                        }
                    }

                    // A single save writes every change made in this block, including the new
                    // restricted-user entries.
                    DbContext.SaveChanges();

                    ts.Complete();
                }
            }

            //Build a new SessionData object with the updated DB information
            SessionData sessionData = BuildSessionDataFromEntity(session, user.UserID);

            return sessionData;
        }

        /// <summary>
        /// Accepts both version 1 and version 2 clients, unlike the tile operations, which accept
        /// only version 2.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion
    }
}
