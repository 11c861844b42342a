/*
 * Returns the revision history of one project item to a client that passes the version-2
 * compatibility check. Execute checks the user agent first. GetProjectItemHistory then checks
 * project access and read permission on the item, loads its history rows oldest first and turns
 * them into response entries. When the item has a current blob, CorrectHistory patches the list in
 * two ordered passes. The first gives the newest non-delete entry the current content's CRC and
 * size, and the second lets delete entries take the content of the nearest earlier available
 * entry. MapHistoryItemsToResponse copies the final list, in order, into the response.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationGetProjectItemHistory: AStudioOperation<GetProjectItemHistoryRequest>
    {
        public StudioOperationGetProjectItemHistory(StudioOperationParams<GetProjectItemHistoryRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Clients that fail the version-2 check get a generic operation-failed error before
            // any database work is done.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetProjectItemHistory());
        }

        /// <summary>
        /// The item's history, oldest first, for a reader of the project. Entries that keep their own
        /// content can be downloaded; the newest revision's content is the item's own.
        /// </summary>
        private MirilixCollaborationResponse GetProjectItemHistory()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            // Both checks must pass: membership of the project is not enough without the Read
            // level on the folder permissions for this item.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project)
                || !StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ProjectItemID, ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // Ordering by ProjectItemHistoryID gives the oldest-first order that both correction
            // passes rely on. ToList runs the query before Select, so the enum cast and null
            // checks run in memory on loaded rows. A null RevisionNumber becomes 0. An entry with
            // no stored content reports CRC and size 0 and is neither available nor restorable. An
            // entry whose blob equals the item's current blob is available but not restorable.
            List<ProjectItemHistory> historyItems = DbContext.ProjectItemHistories
                .Where(h => h.ProjectItemID == projectItem.ProjectItemID)
                .OrderBy(h => h.ProjectItemHistoryID)
                .ToList()
                .Select(h => new ProjectItemHistory
                {
                    OperationType = (ProjectItemOperationType)h.OperationType,
                    Timestamp = h.Timestamp,
                    UserEmail = h.User == null ? null : h.User.Email,
                    UserName = h.User == null ? null : h.User.DefaultName,
                    Comment = h.Comment,
                    RevisionID = h.ProjectItemHistoryID,
                    RevisionNumber = h.RevisionNumber ?? 0,
                    RevisionAvailable = h.ProjectItemContent != null,
                    RevisionRestorable = h.ProjectItemContent != null && h.ProjectItemBlobID != projectItem.ProjectItemBlobID,
                    CRC = h.ProjectItemContent == null ? 0 : h.ProjectItemContent.CRC,
                    Size = h.ProjectItemContent == null ? 0 : h.ProjectItemContent.Size
                })
                .ToList();

            // With no entries or no current blob, the list is returned as stored; the first
            // correction pass indexes the list and looks up current content, so it needs both.
            if (historyItems.Count > 0 && projectItem.ProjectItemBlobID.HasValue)
            {
                CorrectHistory(historyItems, projectItem.ProjectItemBlobID.Value);
            }

            return MapHistoryItemsToResponse(historyItems);
        }

        /// <summary>
        /// Adds the entries in list order, so the response keeps the oldest entry first.
        /// </summary>
        private MirilixCollaborationResponse MapHistoryItemsToResponse(IEnumerable<ProjectItemHistory> historyItems)
        {
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            foreach (ProjectItemHistory historyItem in historyItems)
            {
                response.ProjectItemHistories.Add(historyItem);
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// The order matters: the second pass copies from available entries, so it must see the
        /// entry that the first pass has just marked available.
        /// </summary>
        private void CorrectHistory(List<ProjectItemHistory> historyItems, int projectItemBlobID)
        {
            ReplaceDeleteOperationsWithLatestRevision(historyItems, projectItemBlobID);
            SetLastDeleteOperationsLatestContentInfo(historyItems);
        }

        /// <summary>
        /// Scans backward for the newest entry that is not a Delete; if every entry is a Delete,
        /// index stays 0 and the oldest entry is patched instead.
        /// </summary>
        private void ReplaceDeleteOperationsWithLatestRevision(List<ProjectItemHistory> historyItems, int projectItemBlobID)
        {
            int index = 0;
            for (int i = historyItems.Count - 1; i >= 0; i--)
            {
                if (historyItems[i].OperationType != ProjectItemOperationType.Delete)
                {
                    index = i;
                    break;
                }
            }

            ProjectItemHistory undeleteHistoryItem = historyItems[index];

            // Re-reads the item's blob ID by Request.ProjectItemID, and First on the content query
            // throws when no content row has that blob.
            int? blobID = DbContext.ProjectItems
                .First(p => p.ProjectItemID == Request.ProjectItemID)
                .ProjectItemBlobID;

            var info = DbContext.ProjectItemContents
                .Where(p => p.ProjectItemBlobID == blobID)
                .Select(p => new { p.CRC, p.Size })
                .First();
            undeleteHistoryItem.CRC = info.CRC;
            undeleteHistoryItem.Size = info.Size;
            undeleteHistoryItem.RevisionAvailable = true;
            // RevisionID here is set to the blob ID passed in, not to a history row ID.
            undeleteHistoryItem.RevisionID = projectItemBlobID;
        }

        /// <summary>
        /// Walks from oldest to newest, keeping the latest available entry, and a Delete without
        /// content copies that entry's CRC, size and RevisionID. Example: for Add (content), Modify
        /// (no content), Delete (no content), the first pass marks Modify available with the
        /// current content, so the Delete copies Modify's values. A Delete that comes before any
        /// available entry stays unavailable.
        /// </summary>
        private void SetLastDeleteOperationsLatestContentInfo(List<ProjectItemHistory> historyItems)
        {
            ProjectItemHistory lastRevision = null;
            foreach (ProjectItemHistory historyItem in historyItems)
            {
                if (historyItem.RevisionAvailable)
                {
                    lastRevision = historyItem;
                }
                else if (historyItem.OperationType == ProjectItemOperationType.Delete && lastRevision != null)
                {
                    historyItem.RevisionAvailable = true;
                    historyItem.CRC = lastRevision.CRC;
                    historyItem.Size = lastRevision.Size;
                    historyItem.RevisionID = lastRevision.RevisionID;
                }
            }
        }
    }
}
