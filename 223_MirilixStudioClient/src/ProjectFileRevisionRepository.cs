/*
 * Builds a file's revision list, newest first. It first adds the file's pending change, when the
 * project reports one, and then the project's recorded history for the file, sorted by timestamp
 * in descending order.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Studio.Client
{
    public class ProjectFileRevisionRepository : IProjectFileRevisionRepository
    {
        public IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder(IStudioProjectFile targetFile)
        {
            List<IProjectFileRevision> revisions = new List<IProjectFileRevision>();
            var itemHistory = targetFile.Project.GetProjectItemHistoryByID(targetFile);
            var orderedHistory = itemHistory.OrderByDescending(record => record.Timestamp);

            if (targetFile.Project.HasPendingChange(targetFile))
            {
                var pendingChangeItem = targetFile.Project.PendingChangesService.GetPendingChange(targetFile.ID);
                // Insert at index 0 puts the pending change ahead of every stored revision. It is
                // wrapped with the file and the project's email.
                revisions.Insert(0, new ProjectFileRevision(pendingChangeItem, targetFile, targetFile.Project.Email));
            }

            // The history is added after the pending entry, so the sorted order of past revisions
            // is kept behind it.
            revisions.AddRange(orderedHistory.ToList());

            return revisions;
        }
    }
}
