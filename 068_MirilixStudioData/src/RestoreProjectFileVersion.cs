/*
 * Restores an earlier revision of a project file by copying that revision's stored content back
 * onto the file and recording a check-in history entry. Execute first rejects clients that fail
 * the version 2 compatibility check, then runs the restore and wraps the resulting integer in a
 * BasicStudioResponse. The restore loads the user, project and item. It checks project access, a
 * revise or full-control permission and read-write folder rights, and refuses locked items. Only
 * after all of that does it write, inside a transaction scope.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    public class RestoreProjectFileVersionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int RevisionID { get; set; }
    }

    public class StudioOperationRestoreProjectFileVersion : AStudioOperation<RestoreProjectFileVersionRequest>
    {
        public StudioOperationRestoreProjectFileVersion(StudioOperationParams<RestoreProjectFileVersionRequest> opParams) : base(opParams) { }
    
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(RestoreProjectFileVersion());
        }

        private int RestoreProjectFileVersion()
        {

            // This is not a cloud operation so just use the code from enterprise. Do not overwrite this method.
            return RestoreProjectFileRevisionVersionInternalEnterprise();

        }

        /// <summary>
        /// Only version 2 clients are accepted here, which is stricter than operations accepting
        /// versions 1 and 2.
        /// </summary>
        /// <summary>
        /// Makes a revision's content the file's current one, as a new check-in revision whose ID
        /// is returned. The caller needs ReviseFiles or FullControl and write access to the
        /// item's folder; a checked-out file fails with ERROR_C_PROJECT_ITEM_LOCKED.
        /// </summary>
        private int RestoreProjectFileRevisionVersionInternalEnterprise()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // All three checks must pass, and failing any one of them raises the same
            // permission-denied error, so the caller cannot tell which check failed.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project)
                || !StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl)
                || !StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Any lock row for the item blocks the restore, whichever user holds it.
            if (DbContext.ProjectItemLocks.Any(pil => pil.ProjectItemID == projectItem.ProjectItemID))
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_LOCKED);

            // Matching on both IDs means a revision ID that belongs to another item yields null
            // rather than that item's content.
            var revision = DbContext.ProjectItemHistories.FirstOrDefault(h => h.ProjectItemHistoryID == Request.RevisionID && h.ProjectItemID == projectItem.ProjectItemID);
            // A revision with no content of its own falls back to the item's current content, so
            // restoring it checks in the present data again; a missing revision leaves content
            // null and fails below.
            var content = revision == null ? null : (revision.ProjectItemContent ?? projectItem.ProjectItemContent);
            if (content == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);

            using (var ts = StudioUtilities.CreateTransactionScope())
            {
                // Blob, CRC and size are read into locals before the update call, so the values
                // written come from the source content as it stood before the item's content is
                // changed.
                var blob = content.Blob;
                var crc = content.CRC;
                var size = content.Size;
                StudioUtilities.UpdateProjectItemContent(DbContext, projectItem, blob, crc);
                projectItem.ProjectItemContent.Size = size;
                DbContext.SaveChanges();

                var history = new ProjectItemHistory
                {
                    OperationType = (int)ProjectItemOperationType.CheckIn,
                    ProjectItem = projectItem,
                    User = user
                };
                DbContext.ProjectItemHistories.Add(history);
                StudioUtilities.NoteProjectActivity(DbContext, project);
                // Complete is reached only when every step above has succeeded; an exception
                // earlier leaves the scope uncompleted when it is disposed.
                ts.Complete();
                return history.ProjectItemHistoryID;
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

    }
}
