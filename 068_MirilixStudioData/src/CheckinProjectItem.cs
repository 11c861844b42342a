/*
 * Handles a check-in that carries new content for a project item the caller has locked. Execute
 * checks the client version first. puddle_CheckInProjectItem then resolves the user, project and
 * item from the request and runs the access checks in a fixed order. Only after the lock-ownership
 * test passes does it note project activity and pass the blob, CRC and comment to
 * StudioUtilities.UpdateProjectItem. Whoever constructs the operation can choose which project
 * permissions are required.
 */
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Security.Cryptography;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    public class CheckinProjectItemRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
        public byte[] Blob { get; set; }
        public int CRC { get; set; }
        public string Comment { get; set; }
    }

    public partial class StudioOperationCheckinProjectItem : AStudioOperation<CheckinProjectItemRequest>
    {
        /// <summary>
        /// Any one of these project permissions is enough to check in. A null or empty array falls
        /// back to a default set inside puddle_CheckInProjectItem.
        /// </summary>
        ProjectPermissionType[] projectPermissions;

        public StudioOperationCheckinProjectItem(StudioOperationParams<CheckinProjectItemRequest> opParams, ProjectPermissionType[] projectPermissions)
            : base(opParams)
        {
            this.projectPermissions = projectPermissions;
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            puddle_CheckInProjectItem();
            // No response body is produced: success means no StudioException was thrown.
            return null;
        }

        /// <summary>
        /// Checks the locked file back in: the caller must hold the item's lock, have access to
        /// the project, one of the operation's project permissions (ReviseFiles or FullControl
        /// when it was given none) and write access to the item's folder. The new content
        /// becomes the item's, the old one stays with the previous revision, and the lock goes.
        /// </summary>
        private void puddle_CheckInProjectItem()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, this.Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // For example, constructing the operation with { FullControl } makes a user who holds
            // only ReviseFiles fail the check below with ERROR_C_PERMISSION_DENIED.
            var permissions = projectPermissions != null && projectPermissions.Length > 0
                ? projectPermissions
                : new[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl };
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, permissions))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Lock ownership is checked only after every permission check, so a caller without
            // access gets PERMISSION_DENIED whatever the lock state. A missing lock row and a lock
            // held by another user both end in NOT_ITEM_LOCK_OWNER.
            var projectItemLock = DbContext.ProjectItemLocks.FirstOrDefault(pil => pil.ProjectItemID == projectItem.ProjectItemID);
            if (projectItemLock == null || projectItemLock.UserID != user.UserID)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);

            // Activity is noted, and content is written, only for requests that passed every check
            // above.
            StudioUtilities.NoteProjectActivity(this.DbContext, project);
            StudioUtilities.UpdateProjectItem(this.DbContext, projectItem, user, this.Request.Blob, this.Request.CRC, this.Request.Comment);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Only clients that the Version2Compatible gateway accepts can check in; Execute calls
            // this before any database lookup.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
