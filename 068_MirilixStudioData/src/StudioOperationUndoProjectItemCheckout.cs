/*
 * Handles a request to drop the checkout lock on one project item. Execute first rejects clients
 * that fail the version-2 compatibility check, then UndoCheckout resolves the user, project and
 * item from the request, checks access and lock rights, notes project activity and deletes the
 * lock row. Every failure surfaces as a StudioException, and a null return means the lock is gone.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Linq;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationUndoProjectItemCheckout : AStudioOperation<UndoProjectItemCheckoutRequest>
    {
        public StudioOperationUndoProjectItemCheckout(StudioOperationParams<UndoProjectItemCheckoutRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UndoCheckout();

            // Request return null indicates that operation was completed.
            return null;
        }

        /// <summary>
        /// Drops the item's checkout lock. The user who holds it may drop it; anyone else needs
        /// UndoCheckouts or FullControl on the project. An item with no lock fails with
        /// ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER.
        /// </summary>
        private void UndoCheckout()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, this.Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // Access is checked before the lock lookup, so a user without project access gets
            // ERROR_C_PERMISSION_DENIED even when the item has no lock.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // FirstOrDefault takes a single lock row, so if several rows matched this item only
            // the first would be removed.
            var projectItemLock = DbContext.ProjectItemLocks.FirstOrDefault(pil => pil.ProjectItemID == projectItem.ProjectItemID);
            if (projectItemLock == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);

            if (projectItemLock.UserID != user.UserID
                && !StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, ProjectPermissionType.UndoCheckouts, ProjectPermissionType.FullControl))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The activity note and the lock removal are staged together and written by the one
            // SaveChanges call below.
            StudioUtilities.NoteProjectActivity(this.DbContext, project);
            DbContext.ProjectItemLocks.Remove(projectItemLock);
            DbContext.SaveChanges();
        }

        /// <summary>
        /// Compatibility is decided entirely by the Version2Compatible gateway from the user-agent
        /// string.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
