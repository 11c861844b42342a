/*
 * Helpers that read and change projects, their items and sessions through the Entity Framework
 * context and its stored procedures, and that report failures as StudioException error codes.
 * Session work picks documents by status (Creating or Active to delete, Deleted to purge or
 * restore) and restores a session with its documents inside one transaction scope. Item creation
 * first validates the name and path length, then purges a same-named deleted item, then calls the
 * create procedure; a unique-key violation leads to one more attempt when a deleted item still
 * holds the name. Locks are database rows: one per item, and a document's row sets a pending
 * server check-in flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using System.Transactions;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data.Entity.Core;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        public static List<Document> GetSessionDocumentsToDelete(StudioDbContext dbContext, Session session)
        {
            // Queried from the database by SessionID, so documents not loaded on the session
            // object are included; documents in any other status are left out.
            return (from doc in dbContext.Documents
                    where (doc.Status == (int)DocumentStatus.Creating || doc.Status == (int)DocumentStatus.Active)
                    where doc.Session.SessionID.Equals(session.SessionID)
                    select doc).ToList();
        }

        public static List<Document> GetSessionDocumentsToPurge(StudioDbContext dbContext, Session session)
        {
            // Reads the session's loaded Documents collection rather than querying, and keeps only
            // documents whose Deleted time equals the session's own, so documents deleted earlier
            // on their own are not picked.
            var docsToPurge = from docs in session.Documents
                              where docs.Status == (int)DocumentStatus.Deleted
                              && docs.Deleted == session.Deleted
                              select docs;
            return docsToPurge.ToList();
        }

        /// <summary>
        /// Gets the deleted documents whose deletion date is older than the given expiration date.
        /// </summary>
        public static List<Document> GetExpiredSessionDocumentsToPurge(StudioDbContext dbContext, DateTime expirationDate)
        {
            // Looks across all sessions; the comparison is strict, so a document deleted exactly
            // at expirationDate stays, and a null Deleted time never matches.
            return (from doc in dbContext.Documents
                    where doc.Deleted < expirationDate
                    where (doc.Status == (int)DocumentStatus.Deleted)
                    select doc).ToList();
        }

        public static void RestoreSessionInTransaction(StudioDbContext dbContext, Session session)
        {
            // Passes only for a Deleted session that has a Deleted time, or for an Active session;
            // any other state throws before anything is changed.
            if (session.Status != SessionStatus.Deleted
                || (session.Deleted == null))
            {
                if(session.Status != SessionStatus.Active)
                    throw new InvalidOperationException();
            }

            // The documents and the session are restored together: if any step throws, Complete is
            // not reached and the scope rolls back the saved changes.
            using (var scope = CreateTransactionScope())
            {
                List<Document> documents = GetSessionDocumentsToActivate(dbContext, session);

                foreach (var doc in documents)
                {
                    RestoreSessionDocument(doc);
                }

                RestoreSession(session);
                // SaveChanges must run before Complete, or the restored states are never written
                // inside the scope.
                dbContext.SaveChanges();
                scope.Complete();
            }
        }

        public static ProjectItem GetProjectItem(StudioDbContext dbContext, Project project, int projectItemID)
        {
            // Filtering on the project as well as the ID means an item of another project fails
            // just like an unknown ID.
            var projectItem = dbContext.ProjectItems.Where(l => l.ProjectItemID == projectItemID && l.Project.ProjectID == project.ProjectID).FirstOrDefault();
            if (projectItem == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            return projectItem;
        }

        /// <summary>
        /// The content of one revision of a project file, for a reader of the project: each
        /// revision keeps its content, the newest one's is the item's own. An unknown revision
        /// fails with ERROR_C_PROJECT_INVALID_ITEM.
        /// </summary>
        public static byte[] GetProjectFileRevisionBlob(StudioDbContext dbContext, User user, string publicProjectID, int projectItemID, int revisionID)
        {
            var project = GetProject(dbContext, publicProjectID);
            // Both checks must pass: project access alone does not grant reading an item that sits
            // under a folder with stricter read permissions.
            if (!UserHasAccessToProject(dbContext, user, project)
                || !UserMeetsProjectFolderPermissions(dbContext, user, project, projectItemID, ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var projectItem = GetProjectItem(dbContext, project, projectItemID);
            // A revision counts only if it belongs to this item, so a revision ID of another item
            // fails as an unknown item.
            var history = dbContext.ProjectItemHistories.FirstOrDefault(h => h.ProjectItemHistoryID == revisionID && h.ProjectItemID == projectItem.ProjectItemID);
            // A revision without its own content falls back to the item's current content; an
            // unknown revision leaves content null and ends in the error below.
            var content = history == null ? null : (history.ProjectItemContent ?? projectItem.ProjectItemContent);
            if (content == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            return content.Blob;
        }

        public static ProjectItem CreateProjectItem
            (
            StudioDbContext dbContext,
            int projectID,
            int destinationFolderID,
            string fileName,
            bool isFolder,
            ProjectItemStatus status,
            int? UserID = null
            )
        {
            // The length limit uses the destination folder's path, so the folder ID is what is
            // passed as the item ID here.
            ValidateProjectItemName(dbContext, destinationFolderID, fileName);
            // Runs before the create call and may purge a deleted item that holds the name; its
            // exceptions, like those of the check above, are outside the try and keep their own
            // codes.
            ValidateProjectItemFolderName(dbContext, projectID, fileName, UserID);

            // Any exception from the create procedure or the cache invalidation ends as
            // ERROR_C_SQL, except the unique-key case handled below.
            try
            {
                var folder = dbContext.uspCreateProjectItem(projectID, destinationFolderID, fileName, isFolder, (int)status, UserID).First();
                if (status == ProjectItemStatus.Active)
                {
                    // Only an Active item changes what the folder permissions cover, so items in
                    // other states leave the cached permissions in place.
                    InvalidateProjectFolderPermissionCache(dbContext, projectID);
                }

                return folder;
            }
            catch (System.Data.Entity.Core.EntityCommandExecutionException sqlEx)
            {
                if (sqlEx.InnerException != null)
                {
                    var sqlException = sqlEx.InnerException as SqlException;
                    if (sqlException != null)
                    {
                        // SQL Server numbers 2627 and 2601 are unique constraint and unique index
                        // violations, that is, another item already holds the name.
                        if (sqlException.Number == 2627 || sqlException.Number == 2601)
                        {
                            // If the clash comes from a deleted item, calling again lets the name
                            // validation purge it; if no deleted item holds the name, a live item
                            // does and the name is refused.
                            var destdoc = dbContext.ProjectItems.Where(di => di.Project.ProjectID == projectID && di.Name.Equals(fileName) && di.Status == (int)ProjectItemDeletedStatus.Deleted).FirstOrDefault();
                            if (destdoc == null)
                                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_DUPLICATE_NAME);
                            return CreateProjectItem(dbContext, projectID, destinationFolderID, fileName, isFolder, status, UserID);
                        }
                    }
                }
                throw new StudioException(CErrorCodes.ERROR_C_SQL);
            }
            catch
            {
                // A StudioException thrown inside the catch above is not caught here; this clause
                // only takes other exceptions from the try block.
                throw new StudioException(CErrorCodes.ERROR_C_SQL);
            }
        }

        private static void ValidateProjectItemFolderName(StudioDbContext dbContext, int projectID, string fileName, int? UserID)
        {
            // Matches by name anywhere in the project, not only in the destination folder, and
            // looks only at deleted items.
            var destinationFolder = dbContext.ProjectItems.Where(pi => pi.Project.ProjectID == projectID && pi.Name.Equals(fileName) && pi.Status == (int)ProjectItemDeletedStatus.Deleted).FirstOrDefault();
            if (destinationFolder != null)
            {
                // A deleted item with the same name is purged,
                // unless it was created within the last day by another user.
                if (destinationFolder.Created > DateTime.UtcNow - TimeSpan.FromDays(1))
                {
                    // Within a day of the deleted item's creation, an item with no uploader is
                    // always protected, and one with an uploader is protected from a different
                    // known user; a call with no UserID can purge an item that has an uploader.
                    if (destinationFolder.UploaderID == null
                        || (UserID != null && destinationFolder.UploaderID != UserID))
                    {
                        throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_DUPLICATE_NAME);
                    }
                }

                // The deleted item and its subtree are removed so the name can be taken by the new
                // item.
                dbContext.uspDeleteProjectSubtree(destinationFolder.ProjectID, destinationFolder.ProjectItemID, DateTime.UtcNow, UserID, false, 2);
            }
        }

        internal static void ValidateProjectItemName(StudioDbContext dbContext, int projectItemID, String projectItemName)
        {
            ValidateProjectItemNameCharacters(projectItemName);

            var folderPath = GetProjectItemPath(dbContext, projectItemID);
            // A separator is counted only when the folder path does not already end with one,
            // matching how the full path is joined.
            var folderSeparatorCount = folderPath.EndsWith(ProjectItem.FOLDER_SEPARATOR) ? 0 : 1;

            // Example: a 170-character folder path without a trailing separator and a 10-character
            // name give 181 and fail; a 9-character name gives exactly 180 and passes.
            if (folderPath.Length + projectItemName.Length + folderSeparatorCount > 180)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_PATH_TOO_LONG);
        }

        /// <summary>
        /// Refuses an empty name, or one with a character that no file name may hold.
        /// </summary>
        private static void ValidateProjectItemNameCharacters(String projectItemName)
        {
            // Whitespace-only names are refused as well as empty or null ones; the invalid
            // characters come from the platform's file name rules.
            if (string.IsNullOrWhiteSpace(projectItemName) || projectItemName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
        }

        /// <summary>
        /// A project's name follows the rule for item names: not empty, no character that no
        /// file name may hold.
        /// </summary>
        public static void ValidateProjectName(String projectName)
        {
            ValidateProjectItemNameCharacters(projectName);
        }

        /// <summary>
        /// Refuses an empty session name before a session is created or renamed.
        /// </summary>
        public static void CheckSessionName(String sessionName)
        {
            if (string.IsNullOrWhiteSpace(sessionName))
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
        }

        /// <summary>
        /// A project needs a name that is not blank.
        /// </summary>
        public static void CheckProjectName(String projectName)
        {
            if (string.IsNullOrWhiteSpace(projectName))
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
        }

        /// <summary>
        /// Where a new session keeps its documents: version 1 sessions in the database, later
        /// ones in cloud storage.
        /// </summary>
        public static string ContentHostForStudioVersion(int version)
        {
            // Any version below Version2_0, including zero or negative values, gets the database
            // location.
            return version >= (int)StudioServerVersions.Version2_0 ? DocumentUtils.LOCATION_CS_AWS : DocumentUtils.LOCATION_DB;
        }

        /// <summary>
        /// The bytes the user's data takes in the database: every stored content (all revisions)
        /// of the items of the projects the user owns, and the documents of the user's sessions.
        /// </summary>
        public static long GetUserStorageFootprintDB(StudioDbContext dbContext, User user)
        {
            // The cast to long? lets Sum return null when the user has no content, which becomes
            // 0; each content row is counted, so every revision adds its size, and item status is
            // not checked.
            long projectBytes = (from c in dbContext.ProjectItemContents
                                 join i in dbContext.ProjectItems on c.ProjectItemID equals i.ProjectItemID
                                 where i.Project.UserID == user.UserID
                                 select (long?)c.Size).Sum() ?? 0;
            // Documents of every status are counted, deleted ones included, with the same
            // null-to-zero handling for a user with no documents.
            long sessionBytes = dbContext.Documents.Where(d => d.Session.UserID == user.UserID)
                                 .Select(d => (long?)d.Size).Sum() ?? 0;
            return projectBytes + sessionBytes;
        }

        /// <summary>
        /// Refuses a new file name that a PDF file of the folder already has, so a copy never
        /// takes the place of a PDF standing there.
        /// </summary>
        public static void ThrowExceptionIfFileNameMatchesLinkedPdf(StudioDbContext dbContext, int folderID, String fileName)
        {
            // Only the existence of the folder is checked here; its ProjectID is needed for the
            // path lookup below.
            var folder = dbContext.ProjectItems.Where(pi => pi.ProjectItemID == folderID).FirstOrDefault();
            if (folder == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);

            // A null path is treated as empty, so the file path becomes the separator followed by
            // the name.
            var folderPath = GetProjectItemPath(dbContext, folderID) ?? String.Empty;
            var filePath = folderPath.EndsWith(ProjectItem.FOLDER_SEPARATOR) ? folderPath + fileName : folderPath + ProjectItem.FOLDER_SEPARATOR + fileName;
            var standing = dbContext.uspGetProjectItemFromPath(folder.ProjectID, filePath).FirstOrDefault();
            // Only a non-folder item whose name ends in .pdf, in any letter case, refuses the
            // name; other items standing at the path pass this check.
            if (standing != null && !standing.IsFolder && standing.Name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_DUPLICATE_NAME);
        }

        public static String GetProjectItemPath(StudioDbContext dbContext, int projectItemID)
        {
            System.Data.Entity.Core.Objects.ObjectParameter folderPathParam = new System.Data.Entity.Core.Objects.ObjectParameter("projectItemPath", typeof(string));
            // The procedure returns the path through the output parameter, which is only filled
            // once the call has run.
            dbContext.uspGetProjectItemPath(projectItemID, folderPathParam);
            // A database null comes back as DBNull, which the as cast turns into null.
            return folderPathParam.Value as String;
        }

        #region Recent Activity

        public static void NoteProjectActivity(StudioDbContext dbContext, Project project)
        {
            // The time is stored in UTC, like the other timestamps written here.
            project.LastActivity = DateTime.UtcNow;
            // SaveChanges writes every pending change on the context, not only this timestamp.
            dbContext.SaveChanges();
        }

        #endregion

        #region Locks

        public static ProjectItemLock AcquireProjectItemLock(StudioDbContext dbContext, ProjectItem projectItem, User user)
        {
            using (TransactionScope transaction = CreateTransactionScope())
            {
                // Any existing lock refuses the request, even one held by the same user.
                var projectItemLock = dbContext.ProjectItemLocks.FirstOrDefault(pil => pil.ProjectItemID == projectItem.ProjectItemID);
                if (projectItemLock != null)
                    throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_LOCKED);
                // Setting the navigation properties lets the context fill the foreign keys when
                // the row is saved.
                projectItemLock = new ProjectItemLock()
                {
                    ProjectItem = projectItem,
                    User = user
                };
                dbContext.ProjectItemLocks.Add(projectItemLock);
                dbContext.SaveChanges();
                // Complete marks the scope to commit when it is disposed; an exception before it
                // leaves the new lock unsaved.
                transaction.Complete();
                return projectItemLock;
            }
        }


        #endregion

        public static bool IsOldPermission(ProjectPermissionType perm)
        {
            // The enum is compared by its numeric value, so the int overload decides both cases.
            return IsOldPermission((int)perm);
        }

        /// <summary>
        /// Checks whether the permission is one of the old permission types.
        /// </summary>
        public static bool IsOldPermission(int perm)
        {
            switch (perm)
            {
                // The four old types, 0 to 3, that AddOldProjectPermissionAllow sets.
                case 0:
                case 1:
                case 2:
                case 3:
                    return true;
                default:
                    return false;
            }
        }

        public static void AquireCheckedOutDocumentServerLock
            (
                StudioDbContext dbContext,
                Document document
            )
        {
            // Takes the first lock row tied to the document; without one the document is not
            // checked out.
            ProjectItemLock lk = (from l in dbContext.ProjectItemLocks.AsQueryable()
                                  where l.DocumentID == document.DocumentID
                                  select l).FirstOrDefault<ProjectItemLock>();

            // A lock whose Document is not loaded or set is refused the same way as no lock at
            // all.
            if (lk == null || lk.Document == null)
                throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);

            // Set the flag in the document table that will trigger the server lock.
            lk.Document.PendingServerCheckin = true;
            // The request time is UTC so it can be compared with other UTC timestamps.
            lk.Document.CheckinRequestTime = DateTime.UtcNow;

            // Nothing is locked on the server here; the saved flag and time are what trigger the
            // server lock.
            dbContext.SaveChanges();
        }
    }

}
