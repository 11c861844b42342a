using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Mirilix.Studio.Data;
using Mirilix.Studio.Notifications;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Reporting;

namespace Mirilix.Studio.JobQueue
{
    /// <summary>
    /// This job builds the daily combined report email.
    /// When a user creates a notification rule and chooses 'Daily Combined Report' as the option, the user will receive
    /// this report every day. This report takes all subscriptions that the user has and puts all changes from the last
    /// day that the user wants to be notified about into one email.  
    /// </summary>
    public class DailyReportScheduledOperation : IScheduledOperation
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Name
        {
            get { return "DailyCombinedReport"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void Execute()
        {
            // Every query, including the deferred ones used inside the loop, must finish before
            // this context is disposed.
            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                DateTime endDate = DateTime.UtcNow;
                // The window is the 24 hours before the run, in UTC. Session activity counts both
                // ends as inside it, while project history excludes the end instant.
                DateTime startDate = endDate.AddDays(-1);

                // Both results stay as unexecuted queries. Each Intersect below enumerates them
                // again for every user, so each user costs a fresh round of database queries.
                var sessions = GetSessionsActiveBetween(context, startDate, endDate);
                var projects = GetProjectsActiveBetween(context, startDate, endDate);

                List<User> usersToEmail = GetUsersToEmail(context, sessions, projects);
                // One template instance serves all users. Its data is replaced before each
                // GetContent, so rendering must stay in this order inside the loop.
                RazorEmailTemplateBase emailTemplate = RazorUtilities.GetEmailTemplate();

                foreach(User user in usersToEmail)
                {
                    // Failures are caught per user, so one bad query or render only skips that
                    // user's email and the rest still go out.
                    try
                    {
                        //We intersect the list of sessions that is saved as a rule, and has something happen in the last day with the list of sessions for this user
                        var sessionsForUser =  user.Attendees.Select(a=>a.Session).Intersect(sessions);
                        //We do the same thing for projects
                        var projectsForUser = user.JoinedProjects.Select(j=>j.Project).Intersect(projects);

                        //We save off the entire list so that people can subscribe to the whole project
                        var projectSubscriptions =
                            user.UserNotificationSubscription.Where(
                                z => z.WatchProperty == "ProjectID").Select(y => y.WatchValue);
                        // These are deferred, so the Contains checks above run them again for each
                        // candidate item.
                        var sessionSubscriptions =
                            user.UserNotificationSubscription.Where(
                                z => z.WatchProperty == UserNotificationSubscription.PROP_SESSION_ID).Select(y => y.WatchValue);

                        //Then we filter down the list of projects and sessions to the ones that the user has choosen.
                        var sessionsList = sessionsForUser.Where(s=>sessionSubscriptions.Contains(s.SessionID)).Select(session => SessionDailyReportBuilder.GetDailySessionReport(context, session.SessionID, startDate, endDate)).ToList();
                        // Either list may be empty, because a user can follow other items that
                        // were active. The email is still queued with empty lists.
                        var projectsList = projectsForUser.Where(s => projectSubscriptions.Contains(s.ProjectID)).Select(project => ProjectDailyReportBuilder.GetDailyProjectReport(context, project.ProjectID, startDate, endDate)).ToList();
                
                        //We set the data to be used in the email template and convert it to text! That's it!
                        emailTemplate.data = new DailyReportData() {SessionData = sessionsList, ProjectData = projectsList};
                        var formValues = new Dictionary<string, string>();
                        formValues["BodyText"] = emailTemplate.GetContent();
                        formValues["Subject"] = "Daily Combined Report for Mirilix Studio";

                        // The guard avoids building the joined ID strings when info logging is
                        // off.
                        if (_log.IsInfoEnabled)
                        {
                            string sessionResults = sessionsList.Any()
                                ? string.Join("|", sessionsList.Select(l => l.SessionPublicID))
                                : "None";
                            string projectResults = projectsList.Any()
                                ? string.Join("|", projectsList.Select(l => l.ProjectPublicID))
                                : "None";

                            _log.InfoFormat("We are sending an email to {0} for the sessions {1} and projects {2}",
                                user.Email, sessionResults, projectResults);
                        }
                        // The template key matches the job Name.
                        EmailDispatcher.QueueEmail("DailyCombinedReport", user.Email, -1, user.UserID, formValues);
                    }
                    catch (Exception ex)
                    {
                        
                        //This logs the user whose email could not be generated, in case we need to manually debug an issue. It should almost
                        //never actually be called, but we don't want users to be blocked from getting their email if we have a single query that fails.
                        _log.Error(String.Format("Exception occurred while generating daily report email for email {0}",user.Email), ex);
                    }   
                }
            }
        }
        /// <summary>
        /// This function simply returns back a list of users that have subscriptions to any projects or sessions
        /// in the active list provided. The users associated with these
        /// subscriptions might not have anything they are watching, so further logic is required!
        /// </summary>
        public static List<User> GetUsersToEmail(StudioDbContext context, IQueryable<Session> sessions, IQueryable<Project> projects)
        {
            // A subscription's WatchValue is matched against SessionID here and ProjectID below.
            // The WatchProperty filter keeps a project subscription from matching a session with
            // the same ID, and the reverse.
            var usersWithSessionSubscriptions = context.UserNotificationSubscriptions.Join(sessions, a => a.WatchValue, a => a.SessionID, (sub, session) => new { sub, session })
                .Where(z => z.sub.WatchProperty == UserNotificationSubscription.PROP_SESSION_ID)
                .Select(y=>y.sub.UserID);

            var usersWithProjectSubscriptions = context.UserNotificationSubscriptions.Join(projects, a => a.WatchValue, a => a.ProjectID, (sub, project) => new { sub, project })
                .Where(z => z.sub.WatchProperty == "ProjectID" )
                .Select(y => y.sub.UserID);

            //We set the ids here so that the next query can use an in(x) strategy instead of join, because it is faster.
            var userIDs = usersWithSessionSubscriptions.Union(usersWithProjectSubscriptions);

            //So, this query should consist of two areas: 
            // 1. Has the wanted notification attached, 
            // 2. Has changes affecting the wanted notification.
            List<User> users = context.UserNotificationRules.Where(a => userIDs.Contains(a.UserID) &&
                                        a.Notification == typeof(DailyCombinedReport).Name).Select(b => b.User).Distinct().ToList();
            // These users only have a subscription to an active item plus a daily rule. Execute
            // still narrows this down to the items they actually joined or attend.
            return users;
        }

        private static IQueryable<Session> GetSessionsActiveBetween(StudioDbContext context, DateTime from, DateTime to)
        {
            // A markup counts if it was created or modified in the window. Only sessions whose
            // Status is 0 are returned, here and in the next two queries.
            var markupSessions = context.Markups.Where(z => (z.Created >= from && z.Created <= to) || (z.Modified >= from && z.Modified <= to)).Select(y => y.Session).Where(z => z.Status == 0);
            // A document counts if it was uploaded or deleted in the window.
            var documentSessions = context.Documents.Where(z => (z.Uploaded >= from && z.Uploaded <= to) || (z.Deleted >= from && z.Deleted <= to)).Select(y => y.Session).Where(z => z.Status == 0);
            var statusUpdateSessions = context.AttendeeStatusUpdate.Where(z => (z.Timestamp >= from && z.Timestamp <= to)).Select(y => y.Attendee.Session).Where(z => z.Status == 0);
            return markupSessions.Union(documentSessions).Union(statusUpdateSessions).Distinct();
        }

        private static IQueryable<Project> GetProjectsActiveBetween(StudioDbContext context, DateTime from, DateTime to)
        {
            // Folders are ignored. Only history entries with OperationType 0 or 1 make a project
            // active.
            var projects = context.ProjectItems.Where(a=>a.IsFolder==false).SelectMany(a => a.ProjectItemHistories.Where(b => b.Timestamp >= @from && b.Timestamp < to && (b.OperationType == 0 || b.OperationType == 1))).Select(a=>a.ProjectItem.Project).Distinct();
            return projects;
        }
    }
}
