/*
 * Applies a web client's edits to a session's creator settings and then broadcasts the resulting
 * session state. Execute first checks the user agent against the version 1 and 2 compatibility
 * gateway, then UpdateSessionWeb loads the user and session and checks access. Only for users with
 * the EditCreatorSettings permission does it apply each non-null request field, inside one
 * transaction, before saving. In every case that gets past those checks, the session is rebuilt
 * into SessionData, flattened into a string dictionary and fired as a REALTIME_SET_SESSION event
 * before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Transactions;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
	#pragma warning disable 1591

	public class StudioOperationUpdateSessionWeb : AStudioOperationSession<UpdateSessionWebRequest>
	{
		public StudioOperationUpdateSessionWeb(StudioOperationParams<UpdateSessionWebRequest> opParams) : base(opParams)
		{

		}

        public override StudioResponse Execute()
        {
            // Checks for compatibility
            if (!ValidateClientCompatibility(UserAgent))
            {
                // Thrown before any database work, so an incompatible client never reads or
                // changes session data.
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<SessionData>(UpdateSessionWeb());
        }

        private SessionData UpdateSessionWeb()
        {
            User lUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var lSession = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, lUser, lSession))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            // Users with access but without EditCreatorSettings skip every change; they still get
            // the current session data back, and a realtime event is still fired.
            if (StudioUtilities.UserMeetsAnySessionPermissions(DbContext, lUser, lSession, SessionPermissionType.EditCreatorSettings))
            {
			    String lOwnerEmail = lSession.Owner.Email;

                // All edits, including new restricted-user rows and expiry changes, are saved
                // together. If any step throws before Complete, the scope is disposed without
                // completing and nothing from this request is committed.
                using (var lTransactionScope = StudioUtilities.CreateTransactionScope())
                {
                    bool changedToRestrictedView = false; //keeps track of if we need to add users

                    if (Request.RestrictAttendees != null)
                    {
                        bool lRestricted = Request.RestrictAttendees.Value;
                        // Type 1 means restricted and 0 open. For example, RestrictAttendees=true
                        // on a Type 0 session sets Type to 1 and flags that existing attendees
                        // must be copied into the restricted list. The same value on a session
                        // already at 1 changes nothing and adds no one.
                        int lLockDownVal = lRestricted ? 1 : 0;

                        if (lSession.Type != lLockDownVal)
                        {
                            if (lRestricted)
                                changedToRestrictedView = true;

                            lSession.Type = lLockDownVal;
                        }
                    }

                    // A null or empty name leaves the current name unchanged; a non-empty one is
                    // checked first and may throw.
                    if (!String.IsNullOrEmpty(Request.SessionName))
                    {
                        StudioUtilities.CheckSessionName(Request.SessionName);
                        lSession.Name = Request.SessionName;
                    }

                    // Permission flags may be changed only on version 1 sessions. Any other
                    // version fails the whole request, and earlier edits in it are not saved.
                    if (Request.SessionPermissions != null && lSession.Version != 1)
                        throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

                    if (Request.SessionPermissions != null)
                        lSession.Permission = Request.SessionPermissions.Value;

                    if (Request.EmailNotifications != null)
                    {
                        bool lNotifications = Request.EmailNotifications.Value;

                        NotificationSubscriptionController lNotifController = new NotificationSubscriptionController(DbContext);

                        // Sets only the calling user's own subscription for this session, not
                        // other attendees'.
                        lNotifController.Set(lUser.UserID, CNST_SESSION_TYPE, lSession.SessionID, lNotifications);
                    }

                    //need to lock down session before we add users so we can use the restricted users table
                    //as a filter to determine who to add.
                    if (changedToRestrictedView)
                    {
                        int sessID = lSession.SessionID;
                        int userID = lUser.UserID;

                        var lAttendees = DbContext.Attendees.Select(x => new { attendee = x, email = x.User.Email });

                        // Emails of this session's attendees with status 0 or 1, excluding the
                        // caller and any email already on the session's restricted list, so
                        // existing entries are not added again.
                        var notRestrictedUsers = from attendee in lAttendees
                                                 where attendee.attendee.Session.SessionID == sessID &&
                                                 ((Int32)attendee.attendee.Status == 0 || (Int32)attendee.attendee.Status == 1)
                                                 && attendee.attendee.User.UserID != userID
                                                 && !DbContext.SessionRestrictedUsers.Any(u => u.Session.SessionID == sessID && u.Email == attendee.email)
                                                 select attendee.email;

                        // Materialized first so that adding to SessionRestrictedUsers does not
                        // happen while the query is still being enumerated.
                        foreach (var user in notRestrictedUsers.ToList()) //can't add while iterating so make a copy
                        {
                            //don't add owner to restricted list if they are there, that would be bad and weird
                            if (user != lOwnerEmail)
                            {
                                var restrictedUser = new SessionRestrictedUser
                                {
                                    Email = user,
                                    Session = lSession,
                                    Status = 1,
                                    Message = String.Empty
                                };

                                DbContext.SessionRestrictedUsers.Add(restrictedUser);
                            }
                        }
                    }

                    if (Request.ExpirationDate != null)
                    {
                        // -1 clears the end date. Any other value is treated as a tick count for
                        // new DateTime, which throws for other negative values or values beyond
                        // DateTime.MaxValue ticks.
                        if (Request.ExpirationDate.Value == -1L)
                        {
                            lSession.SessionEndDate = null;
                        }
                        else
                        {
                            if (lSession.SessionEndDate == null)
                            {
                                // Reset the reminder count so reminder emails can be sent if expiration is ever cleared
                                lSession.ExpirationReminderCount = 0;
                            }

                            var endDateReq = new DateTime(Request.ExpirationDate.Value);

                            lSession.SessionEndDate = endDateReq;
                        }
                    }

                    // Evaluated after all edits, so the decision sees the updated end date.
                    // Renewal is checked only when expiry is not due, so at most one of the two
                    // runs.
                    if (SessionExpirationUtilities.SessionShouldExpire(lSession))
                    {
                        SessionExpirationUtilities.ExpireSession(DbContext, lSession);
                    }
                    else if (SessionExpirationUtilities.SessionShouldRenew(lSession))
                    {
                        SessionExpirationUtilities.RenewSession(DbContext, lSession);
                    }

                    DbContext.SaveChanges();
                    lTransactionScope.Complete();
			    }
            }

            // Built from the entity after saving, or unchanged for non-editors, so the response
            // and the event match what was committed.
            var sres = BuildSessionDataFromEntity(lSession, lUser.UserID);

            FireRealtimeUpdate(lUser, lSession, sres);
            return sres;
        }

        private void FireRealtimeUpdate(User pUser, Session pSession, SessionData pSessionData)
        {
            // SESSION_ID and UID are added on top of the session fields so listeners know which
            // session changed and who changed it.
            var lSendEventDict = GenerateSessionDataDict(pSessionData);

            lSendEventDict["SESSION_ID"] = pSession.SessionID.ToString();

            lSendEventDict["UID"] = pUser.UserID.ToString();

            RealtimeEventForwarder.FireEvent("REALTIME_SET_SESSION", lSendEventDict);
        }

        protected Dictionary<String, String> GenerateSessionDataDict(SessionData pSession)
        {
            // Booleans such as IS_LOCKED are written as True/False text, while EXPIRED uses 1/0.
            // Dates are tick counts, and expiration and end dates are left out when null.
            var lRes = new Dictionary<String, String>();

            lRes["PUB_ID"] = pSession.PublicID;
            lRes["NAME"] = pSession.Name;
            lRes["FLAGS"] = pSession.Permission.ToString();
            lRes["IS_LOCKED"] = (pSession.Type == 1).ToString(); //session type of 1 is locked down
            lRes["NOTIFY"] = (pSession.Notification == 1).ToString();
            lRes["VERSION"] = pSession.Version.ToString();
            lRes["CONTENT_HOST"] = pSession.ContentHost;

            if (pSession.ExpirationDate != null)
                lRes["EXPIRATION_DATE"] = pSession.ExpirationDate.Value.Ticks.ToString();

            if (pSession.SessionEndDate != null)
                lRes["SESSION_END_DATE"] = pSession.SessionEndDate.Value.Ticks.ToString();
            lRes["EXPIRED"] = pSession.Expired ? "1" : "0";

            CCommands.SetDate(lRes, CCommandFields.CREATED, pSession.Created);

            return lRes;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
	}
}
