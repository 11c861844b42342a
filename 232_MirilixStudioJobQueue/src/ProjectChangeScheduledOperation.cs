/*
 * Finds projects whose non-folder items have history entries in a time window and queues a change
 * email to each user watching such a project. Execute works out the window from the stored
 * last-run ticks, or from the polling interval if none are stored. It passes the same project
 * query to the two lookups for subscriptions and recipients, then stores the new run time before
 * sending. Each project's body is rendered from one shared Razor template object. Failures for one
 * user or one project are logged and the loop moves on.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Reporting;
using Mirilix.Studio.Notifications;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mirilix.Studio.JobQueue
{
    public class ProjectChangeScheduledOperation : IScheduledOperation
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Name { get { return "ProjectChangeScheduledOperation"; } }
        public bool Enabled { get { return true; } }

        public void Execute()
        {
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                var lastRunTimeTicks = GlobalSettings.ProjectChangeNotificationSettings.LastRunTimeInTicks;
                var utcNow = DateTime.UtcNow;
                DateTime fromTime;

                // Zero means no run has been recorded. The window then ends now and reaches back
                // one polling interval, so with 15 minutes at 12:00 it starts at 11:45.
                if (lastRunTimeTicks != 0L)
                {
                    fromTime = DateTime.FromBinary(lastRunTimeTicks);
                }
                else //Polling has never run yet, use notification polling interval
                {
                    fromTime = utcNow.AddMinutes(-GlobalSettings.ProjectChangeNotificationSettings.PollingIntervalMinutes);
                }

                log.InfoFormat("################ Running Project Change Notifications - fromTime: {0} ({1}) toTime: {2} ({3}) ################",
                    fromTime, fromTime.Millisecond, utcNow, utcNow.Millisecond);

                // This is a query that has not run yet. The two lookups below join it inside their
                // own database queries instead of loading the projects first.
                var projectsWithChanges = GetProjectsWithChanges(context, fromTime, utcNow);
                var allSubscriptions = GetAllSubscriptions(context, projectsWithChanges);
                var usersToEmail = GetUsersToEmail(context, projectsWithChanges);
                var razorTemplate = RazorUtilities.GetProjectChangeEmailTemplate();

                // The project list is loaded before the run time is saved. The next window starts
                // at exactly this utcNow, and the history query has an inclusive lower bound and
                // an exclusive upper bound, so consecutive windows neither overlap nor skip a
                // timestamp.
                var iProjectsWithChanges = projectsWithChanges.ToList();

                //Update LastRunTimeInTicks
                GlobalSettings.ProjectChangeNotificationSettings.LastRunTimeInTicks = utcNow.Ticks;

                // The run time is already stored at this point, so projects or users that fail
                // below are not picked up again by the next run.
                foreach (var project in iProjectsWithChanges)
                {
                    IEnumerable<User> usersToSendNotification = null;

                    try
                    {
                        // This joins the loaded users with the loaded subscriptions in memory. The
                        // query is lazy and is evaluated again each time it is enumerated: for the
                        // log line and again in the send loop.
                        usersToSendNotification = from u in usersToEmail
                                                  join s in allSubscriptions on u.UserID equals s.UserID
                                                  where s.WatchProperty == "ProjectID" && s.WatchValue == project.ProjectID
                                                  select u;

                        var notificationEntry = ProjectChangeNotificationBuilder.GetProjectChangeNotificationEntry(context, project, fromTime, utcNow);
                        // The template object is shared, so its data must be replaced and rendered
                        // before the next project. TotalChanges sums the three lists, for example
                        // 2 added + 1 edited + 0 deleted gives 3.
                        razorTemplate.data = new ProjectChangeNotificationData
                        {
                            TotalChanges = notificationEntry.DocumentsAdded.Count + notificationEntry.DocumentsEdited.Count + notificationEntry.DocumentsDeleted.Count,
                            ProjectData = notificationEntry
                        };

                        // One dictionary of placeholder values is reused for every recipient of
                        // this project.
                        var substitutions = new Dictionary<string, string>();
                        substitutions["[Content]"] = razorTemplate.GetContent();
                        substitutions["[Subject]"] = "Project " + project.Name + " has new changes";

                        if (log.IsInfoEnabled)
                        {
                            var usersList = !usersToSendNotification.Any() ? "none" : string.Join(", ", usersToSendNotification.Select(p => p.Email));
                            log.InfoFormat("################ Project {0} has changes - sending notification to: {1} ################", project.ProjectID, usersList);
                        }

                        foreach (var user in usersToSendNotification)
                        {
                            // Each user has their own catch, so a failed queue call for one
                            // address does not stop the remaining recipients.
                            try
                            {
                                EmailDispatcher.QueueEmail(SystemEmailNotificationPurposeSys.ProjectChange, user.Email, -1, user.UserID, substitutions, null);
                            }
                            catch (Exception ex)
                            {
                                log.Error(string.Format("ERROR: Could not notify user {0} of project change", user.Email), ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error occured while trying to send project change notifications for project id {0}", project.ProjectID), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns users who have a ProjectID subscription to any changed project and also a
        /// notification rule named after ProjectChangeNotification. The subquery stays composable
        /// until ToList. Distinct collapses users reached through several subscriptions or rules.
        /// </summary>
        public static List<User> GetUsersToEmail(StudioDbContext context, IQueryable<Project> projects)
        {
            var joined = context.UserNotificationSubscriptions.Join(projects, u => u.WatchValue, p => p.ProjectID, (sub, project) => new { sub, project });
            var filtered = joined.Where(t => t.sub.WatchProperty == "ProjectID");
            var watchingUserIDs = filtered.Select(l => l.sub.UserID);

            var usersToEmail = context.UserNotificationRules
                .Where(u => watchingUserIDs.Contains(u.UserID) && u.Notification == typeof(ProjectChangeNotification).Name)
                .Select(u => u.User)
                .Distinct();

            return usersToEmail.ToList();
        }

        /// <summary>
        /// Returns one subscription row for each match against the changed projects. Execute uses
        /// these rows to pair users with a specific project.
        /// </summary>
        public static List<UserNotificationSubscription> GetAllSubscriptions(StudioDbContext context, IQueryable<Project> projects)
        {
            var joined = context.UserNotificationSubscriptions.Join(projects, u => u.WatchValue, p => p.ProjectID, (sub, project) => new { sub, project });
            var filtered = joined.Where(t => t.sub.WatchProperty == "ProjectID");
            return filtered.Select(t => t.sub).ToList();
        }

        /// <summary>
        /// Builds one query for projects with activity in the half-open window [fromTime, toTime).
        /// It combines live items and deleted items, and folders are excluded from both.
        /// </summary>
        public static IQueryable<Project> GetProjectsWithChanges(StudioDbContext context, DateTime fromTime, DateTime toTime)
        {
            // Live items are matched to their history rows, and only history rows with
            // OperationType 0 or 1 count.
            var editedProjectHistories = context.ProjectItems
                    .Join(context.ProjectItemHistories, p => p.ProjectItemID, h => h.ProjectItemID, (projectItem, projectItemHistory) => new { projectItem, projectItemHistory })
                    .Where(j => j.projectItem.IsFolder == false && j.projectItemHistory.Timestamp >= fromTime && j.projectItemHistory.Timestamp < toTime &&
                          (j.projectItemHistory.OperationType == 0 || j.projectItemHistory.OperationType == 1))
                    .Select(j => j.projectItem.Project);

            // Deleted items are read from separate deleted-item tables, and only history rows with
            // OperationType 3 count.
            var deletedProjectHistories = context.ProjectItemDeleteds
                .Join(context.ProjectItemHistoryS3Deleteds, p => p.ProjectItemDeletedID, h => h.ProjectItemDeletedID, (projectItem, projectItemHistory) => new { projectItem, projectItemHistory })
                .Where(j => j.projectItem.IsFolder == false && j.projectItemHistory.Timestamp >= fromTime && j.projectItemHistory.Timestamp < toTime &&
                      (j.projectItemHistory.OperationType == 3))
                .Select(j => j.projectItem.Project);


            // Union removes duplicates, so a project with both kinds of activity appears once. The
            // result is still a query and has not been executed.
            return editedProjectHistories.Union(deletedProjectHistories);
        }
    }
}
