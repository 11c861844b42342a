/*
 * Builds a per-project summary of document activity within a time window, for use in a change
 * notification. Two grouped database queries gather history records: one for documents that still
 * exist (adds and check-ins) and one for deleted documents (deletes). Each group becomes one
 * notification item with a label and the distinct emails of its users. Items are then sorted into
 * the entry's added, edited and deleted lists.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class ProjectChangeNotificationBuilder
    {
        public static ProjectChangeNotificationEntry GetProjectChangeNotificationEntry(StudioDbContext context, Project project, DateTime start, DateTime end)
        {
            var entry = new ProjectChangeNotificationEntry()
            {
                ProjectName = project.Name,
                ProjectPublicID = project.PublicID,
                DocumentsAdded = new List<ProjectNotificationItem>(),
                DocumentsEdited = new List<ProjectNotificationItem>(),
                DocumentsDeleted = new List<ProjectNotificationItem>()
            };

            // Folders are skipped. The window includes start and excludes end, so back-to-back
            // windows never count the same record twice. Groups are keyed by document name rather
            // than item ID, so same-named documents in the project share a group.
            var alteredGroups = context.ProjectItems.Where(x => x.ProjectID == project.ProjectID && x.IsFolder == false)
                .SelectMany(x => x.ProjectItemHistories)
                .Where(x => start <= x.Timestamp && x.Timestamp < end && (x.OperationType == (int)ProjectItemOperationType.Add || x.OperationType == (int)ProjectItemOperationType.CheckIn))
                .Select(x => new
                {
                    Document = x.ProjectItem.Name,
                    Action = x.OperationType,
                    User = x.User.DefaultName,
                    UserEmail = x.User.Email
                })
                .GroupBy(x => new { x.Action, x.Document, x.User });

            // Deleted documents and their histories are kept in separate tables, so they need
            // their own query with the same shape and grouping.
            var deletedGroups = context.ProjectItemDeleteds.Where(x => x.ProjectID == project.ProjectID && x.IsFolder == false)
                .SelectMany(x => x.ProjectItemHistoryDeleted)
                .Where(x => start <= x.Timestamp && x.Timestamp < end && x.OperationType == (int)ProjectItemOperationType.Delete)
                .Select(x => new
                {
                    Document = x.ProjectItemDeleted.Name,
                    Action = x.OperationType,
                    User = x.User.DefaultName,
                    UserEmail = x.User.Email
                })
                .GroupBy(x => new { x.Action, x.Document, x.User });

            // Each ToList runs its query on the database. The concatenation and the group
            // enumeration below then happen in memory.
            var groups = alteredGroups.ToList().Concat(deletedGroups.ToList());

            foreach (var group in groups)
            {
                var users = new List<string>();

                // The key uses the display name, so a group can hold more than one email if
                // different users share that name.
                foreach (var username in group.Select(x => x.UserEmail).Distinct())
                {
                    users.Add(username);
                }

                string action;

                if (group.Key.Action == (int)ProjectItemOperationType.Add)
                {
                    action = "Processing";
                }
                else if (group.Key.Action == (int)ProjectItemOperationType.Delete)
                {
                    action = "Deleted";
                }
                else
                {
                    // Only check-ins reach this branch, and the count is the number of history
                    // records in the group. For example, three check-ins give "3 Edits" and one
                    // gives "1 Edit".
                    action = group.Count() + " Edit" + (group.Count() == 1 ? "" : "s");
                }

                var item = new ProjectNotificationItem()
                {
                    Users = users,
                    Action = action,
                    Document = group.Key.Document
                };

                if (group.Key.Action == (int)ProjectItemOperationType.Add)
                {
                    entry.DocumentsAdded.Add(item);
                }
                else if (group.Key.Action == (int)ProjectItemOperationType.Delete)
                {
                    entry.DocumentsDeleted.Add(item);
                }
                else
                {
                    // Check-ins are filed under edited documents.
                    entry.DocumentsEdited.Add(item);
                }
            }

            return entry;
        }
    }
}
