/*
 * Turns document history rows into per-project activity summaries for a time window. Both methods
 * take history rows of non-folder project items that are stamped in [start, end) and are inserts
 * or updates. They group those rows by operation and document name, and each group becomes one
 * ProjectReportItem holding the distinct user emails, an action label and a time string.
 * GetDailyProjectReports also groups by project and returns entries keyed by ProjectID, while
 * GetDailyProjectReport covers one project looked up by ID. Both only read through the supplied
 * StudioDbContext.
 */
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Holds no state; both methods are static and depend only on their arguments and the context.
    /// </summary>
    public class ProjectDailyReportBuilder
    {
        #region Public Functions

        //Builds reports for all projects with document activity in the timeframe
        public static Dictionary<int, ProjectDailyReportEntry> GetDailyProjectReports(StudioDbContext dbContext, DateTime start, DateTime end)
        {
            // Keyed by ProjectID; a project with no matching history in the window gets no entry,
            // so callers must handle a missing key.
            var reports = new Dictionary<int, ProjectDailyReportEntry>();
            //Build a query to pull project document adds and updates within the timeframe. Skip document deletions.
            var events = ( dbContext.ProjectItems.Where(pi => pi.IsFolder == false)
                                                 .SelectMany(pi => pi.ProjectItemHistories)
                                                 .Where(pih => start <= pih.Timestamp && pih.Timestamp < end && (pih.OperationType == 0 || pih.OperationType == 1)) //0 == Insert, 1 == Update
                                                 .Select(p => new {
                                                    Project = p.ProjectItem.Project,
                                                    Document = p.ProjectItem.Name,
                                                    Action = p.OperationType,
                                                    User = p.User.Email,
                                                    Time = p.Timestamp
                                                 })
                                                 .GroupBy(k => k.Project)
                                                 .Select(g => new
                                                 {
                                                     Project = g.Key,
                                                      Events = g.GroupBy(e => new { e.Action, e.Document} )
                                                 })
                ).ToList();

            // ToList above ran the query, so each element carries its project and that project's
            // history rows grouped by action and document.
            foreach(var report in events)
            {
                var projReport = new ProjectDailyReportEntry();

                projReport.ProjectName = report.Project.Name;
                projReport.ProjectPublicID = report.Project.PublicID;
                // Only this method copies the owner; the single-project method leaves ProjectOwner
                // unset.
                projReport.ProjectOwner = report.Project.Owner;

                projReport.DocumentsAdded = new List<ProjectReportItem>();
                projReport.DocumentsEdited = new List<ProjectReportItem>();

                foreach (var e in report.Events)
                {
                    // A group always holds at least one row, so First() below has a value; emails
                    // are joined in first-seen order, e.g. a, b, a gives "a, b".
                    StringBuilder users = new StringBuilder();
                    var userlist = e.Select(u => u.User).Distinct();
                    users.Append(userlist.First());
                    foreach(var user in userlist.Skip(1))
                    {
                        users.Append(", " + user);
                    }
                    // Inserts are labelled "Added", and updates are labelled with the group's row
                    // count, e.g. 1 row gives "1 Edit" and 3 rows give "3 Edits". Each group is
                    // one document and one action, so a document both added and edited in the
                    // window appears in both lists.
                    string action = e.Key.Action == 0 ? "Added" : e.Count().ToString() + " Edit" + (e.Count() == 1 ? "" : "s");
                    // The time shown is taken from the last row of the group.
                    var reportItem = new ProjectReportItem
                    {
                        Action = action,
                        Document = e.Key.Document,
                        Time = e.Last().Time.ToString(),
                        User = users.ToString()
                    };

                    if(e.Key.Action == 0)
                    {
                        projReport.DocumentsAdded.Add(reportItem);
                    }
                    else
                    {
                        projReport.DocumentsEdited.Add(reportItem);
                    }
                }

                reports.Add(report.Project.ProjectID, projReport);
            }
                return reports;
        }

        //Build a report for a specicific project
        public static ProjectDailyReportEntry GetDailyProjectReport(StudioDbContext dbContext, int ProjectID, DateTime start, DateTime end)
        {
            // First throws InvalidOperationException when no project has this ID or the matching
            // project has Status 4, so callers get an exception rather than an empty report.
            var project = dbContext.Projects.Where(p => p.ProjectID == ProjectID && p.Status != 4).First();
            var retReport = new ProjectDailyReportEntry
            {
                ProjectName = project.Name,
                ProjectPublicID = project.PublicID,
                DocumentsAdded = new List<ProjectReportItem>(),
                DocumentsEdited = new List<ProjectReportItem>()
            };

            // Same filter as GetDailyProjectReports but limited to this project's items, with the
            // timestamp turned into a string inside the projection; the query is not run until the
            // foreach below enumerates it.
            var events = (dbContext.ProjectItems
               .Where(pi => pi.ProjectID == ProjectID && pi.IsFolder == false)
               .SelectMany(pi => pi.ProjectItemHistories)
               .Where(pih => start <= pih.Timestamp && pih.Timestamp < end && (pih.OperationType == 0 || pih.OperationType == 1)) //0 == Insert, 1 == Update
               .Select(p => new
               {
                   Document = p.ProjectItem.Name,
                   Action = p.OperationType,
                   User = p.User.Email,
                   Time = p.Timestamp.ToString()
               })
               .GroupBy(k => new { k.Action, k.Document })
            );

            foreach (var e in events)
            {
                StringBuilder users = new StringBuilder();
                var userlist = e.Select(u => u.User).Distinct();
                users.Append(userlist.First());
                foreach (var user in userlist.Skip(1))
                {
                    users.Append(", " + user);
                }
                // Labels match the multi-project method except that inserts read "Added by"; e.g.
                // an edit group of 2 rows gives "2 Edits".
                string action = e.Key.Action == 0 ? "Added by" : e.Count().ToString() + " Edit" + (e.Count() == 1 ? "" : "s");
                var reportItem = new ProjectReportItem
                {
                    Action = action,
                    Document = e.Key.Document,
                    Time = e.Last().Time.ToString(),
                    User = users.ToString()
                };

                if (e.Key.Action == 0)
                {
                    retReport.DocumentsAdded.Add(reportItem);
                }
                else
                {
                    retReport.DocumentsEdited.Add(reportItem);
                }
            }
            
            // With no matching history the entry is still returned, with both lists empty.
            return retReport;
        }
        #endregion
    }
}
