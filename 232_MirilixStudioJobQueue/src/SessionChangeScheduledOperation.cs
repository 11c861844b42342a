namespace Mirilix.Studio.JobQueue
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Data;
    using Data.EntityModel;
    using Data.Reporting;
    using log4net;
    using Notifications;

    /// <summary>
    /// Scheduled job that emails each subscribed user a summary of activity in open sessions since
    /// the previous run.
    /// </summary>
    public class SessionChangeScheduledOperation : IScheduledOperation
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Name => "SessionChangeScheduledOperation";

        public bool Enabled => true;

        public void Execute()
        {
            // Every query, including the lazily built session query, must run before the context
            // is disposed at the end of this block.
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                //Get the last time we ran. In cases where we have no start date, we are just going to do the poll time (now-pollInterval) -> now
                var lastRunTimeInTicks = GlobalSettings.SessionChangeNotificationSettings.LastRunTimeInTicks;
                var now = DateTime.UtcNow;
                DateTime fromTime;
                // A stored value of zero means no previous run is recorded, so the window falls
                // back to one polling interval ending now.
                if (lastRunTimeInTicks != 0)
                {
                    fromTime = DateTime.FromBinary(lastRunTimeInTicks);
                }
                else
                {
                    // For example, with a 15 minute interval and now at 10:00 UTC, the window runs
                    // from 09:45 to 10:00.
                    fromTime = now.AddMinutes(-GlobalSettings.SessionChangeNotificationSettings.PollingIntervalMinutes);
                }

                // Milliseconds are logged separately because the default DateTime format drops
                // them, and they matter at window boundaries.
                this._log.InfoFormat("SessionChangeNotificationDispatch has been called.\n From Time: {0} - {1}ms\n To Time: {2} - {3}ms", fromTime, fromTime.Millisecond, now, now.Millisecond);

                //Get sessions
                var sessionWithChanges = GetSessionsWithChanges(context, fromTime, now);

                //Get all subscriptions watching those sessions
                var subscriptions = GetAllSubscriptions(context, sessionWithChanges);

                //Get all user information related to each subscription
                var users = GetUsersToEmail(context, sessionWithChanges);

                //Get the session change email template
                var emailTemplate = RazorUtilities.GetSessionChangeEmailTemplate();

                //Get the sessions to list
                var sessions = sessionWithChanges.ToList();

                //Update the last run time so we can continue to chug this most recent data
                GlobalSettings.SessionChangeNotificationSettings.LastRunTimeInTicks = now.Ticks;


                //For each session
                foreach (var sess in sessions)
                {
                    // Each session is handled in its own try block, so a failure building or
                    // sending one session's summary is logged and the remaining sessions are still
                    // processed.
                    try
                    {
                        //Find the related users that are watching this session - thus they will get this email
                        var watchers = users.Join(subscriptions, p => p.UserID, p => p.UserID, (p, s) => new { user = p, uns = s })
                                            .Where(p => p.uns.WatchProperty == UserNotificationSubscription.PROP_SESSION_ID && p.uns.WatchValue == sess.SessionID)
                                            .Select(p => p.user);

                        //Actually create content
                        var sessionChangeEntry = SessionChangeNotificationBuilder.GetSessionChangeNotificationEntry(context, sess, fromTime, now);

                        //Get total changes 
                        var totalChanges = 0;
                        // The total counts each uploaded or deleted document plus each attendee
                        // status change in the window.
                        foreach (var da in sessionChangeEntry.dar)
                        {
                            totalChanges += da.Documents.Count;
                        }
                        foreach (var statusUpdate in sessionChangeEntry.usc)
                        {
                            totalChanges += statusUpdate.sc.Count;
                        }

                        //Create the template
                        emailTemplate.data = new SessionChangeReportData
                        {
                            TotalChanges = totalChanges,
                            SessionData = sessionChangeEntry,
                        };

                        //Start making content for the email
                        var additionalEmailTokens = new Dictionary<string, string>();
                        // The same template instance is reused for every session, so its data must
                        // be set for this session before the body is rendered.
                        additionalEmailTokens[EmailDispatcher.EMAIL_BODY_TOKEN] = emailTemplate.GetContent();
                        additionalEmailTokens[EmailDispatcher.EMAIL_SUBJECT_TOKEN] = "Blue " + sess.Name + " has new activity";

                        // watchers is a deferred query over in-memory lists. Listing the
                        // recipients runs it once here, only when info logging is on, and the send
                        // loop runs it again.
                        if (this._log.IsInfoEnabled)
                        {
                            var userMessage = !watchers.Any() ? "N/A" : string.Join(", ", watchers.Select(p => p.Email));
                            this._log.InfoFormat("Sending session change notification for session \"{0}\" to users {1}.", sess.SessionID, userMessage);
                        }

                        //Send emails
                        foreach (var user in watchers)
                        {

                            // A failure queuing mail for one recipient is logged and does not stop
                            // mail to the other watchers of the same session.
                            try
                            {
                                EmailDispatcher.QueueEmail(typeof(SessionChangeNotification).Name, user.Email, -1, user.UserID, additionalEmailTokens);
                            }
                            catch (Exception e)
                            {
                                this._log.Error(string.Format("Failed to send email to \"{0}\" for session change notification.", user.Email), e);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        this._log.Error(string.Format("Failed to send session change notification for session \"{0}\" to users.", sess.SessionID), e);
                    }
                }
            }
        }










        /// <summary>
        /// For the set of session provided, returns the list of users who are subscribed. No permissions can be performed here. 
        /// </summary>
        public static List<User> GetUsersToEmail(StudioDbContext context, IQueryable<Session> sessions)
        {
            //Joiner object
            var userIDs = context.UserNotificationSubscriptions
                                    .Join(sessions, p => p.WatchValue, p => p.SessionID, (p, s) => new { sub = p, session = s })
                                    .Where(p => p.sub.WatchProperty == UserNotificationSubscription.PROP_SESSION_ID)
                                    .Select(p => p.sub.UserID);

            // Only users who have a rule for this notification type are returned. Distinct gives
            // each user once even when they watch several changed sessions.
            var users =
                        (from uns in context.UserNotificationRules
                         where userIDs.Contains(uns.UserID) &&
                               uns.Notification == typeof(SessionChangeNotification).Name
                         select uns.User)
                    .Distinct()
                    .ToList();


            //Return users
            return users;

        }

        /// <summary>
        /// Only subscriptions that watch a session ID are kept, and they are loaded into memory so
        /// the per-session matching in Execute needs no further queries.
        /// </summary>
        public static List<UserNotificationSubscription> GetAllSubscriptions(StudioDbContext context, IQueryable<Session> sessions)
        {
            //Joiner object
            var subscriptions = context.UserNotificationSubscriptions
                                 .Join(sessions, p => p.WatchValue, p => p.SessionID, (p, s) => new { sub = p, session = s })
                                 .Where(p => p.sub.WatchProperty == UserNotificationSubscription.PROP_SESSION_ID)
                                 .Select(p => p.sub);


            //Return subscriptions
            return subscriptions.ToList();
        }


        /// <summary>
        /// Returns a list of sessions which have had some change (event) in the period time frame.
        /// </summary>
        public static IQueryable<Session> GetSessionsWithChanges(StudioDbContext context, DateTime fromTime, DateTime toTime)
        {
            // The window is half-open, from inclusive and to exclusive, so a change stamped
            // exactly at a run boundary is counted by only one of two consecutive runs. Only
            // sessions still open are included.
            var sessionSet = (from doc in context.Documents
                              where ((doc.Uploaded >= fromTime) && doc.Uploaded < toTime) ||
                                    ((doc.Deleted >= fromTime) && doc.Deleted < toTime)
                              select doc.Session)
                              .Where(p => p.Status == SessionStatus.Active);


            //Find all session attendees who had changes in their attendance state within the period
            var attendeeSet = (from sc in context.AttendeeStatusUpdate
                               where (sc.Timestamp >= fromTime) &&
                                     (sc.Timestamp < toTime)
                               select sc.Attendee.Session)
                              .Where(p => p.Status == SessionStatus.Active);


            // Union merges sessions with document activity and sessions with attendee activity, so
            // a session with both is reported and emailed once per run.
            var combined = sessionSet.Union(attendeeSet).Distinct();

            return combined;
        }
    }
}
