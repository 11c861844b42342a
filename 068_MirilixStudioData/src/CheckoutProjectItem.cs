/*
 * Takes the lock on a project item for the calling user without touching its content. Execute
 * checks the client version, then puddle_CheckoutProjectItem resolves the user, project and item.
 * It applies the same three access checks as check-in, but the permission set is fixed to
 * ReviseFiles or FullControl rather than supplied by the constructor. It then notes project
 * activity and calls StudioUtilities.AcquireProjectItemLock. A later check-in accepts only the
 * caller who owns the item's lock.
 */
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using System.Web;
using System.Security.Cryptography;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    public class CheckoutProjectItemRequest
    {
        public string UserToken { get; set; }

        public string PublicProjectID { get; set; }

        public int ProjectItemID { get; set; }
    }

    public class StudioOperationCheckoutProjectItem : AStudioOperation<CheckoutProjectItemRequest>
    {
        public StudioOperationCheckoutProjectItem(StudioOperationParams<CheckoutProjectItemRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            puddle_CheckoutProjectItem();
            // No response body; any failure surfaces as a StudioException.
            return null;
        }

        private void puddle_CheckoutProjectItem()
        {
            //Determine who is checking the document out
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            //Grab the project
            Project project = StudioUtilities.GetProject(DbContext, this.Request.PublicProjectID);

            //Grab the project item
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            //Check to see if user has access to the project
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            //Check that the user has the permission to acquire a lock
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            //Check that the user has the permission to acquire a lock in the file
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Reached only after all three permission checks have passed.
            StudioUtilities.NoteProjectActivity(this.DbContext, project);
           
            // Only the lock is taken here: no transaction scope is opened and no document is
            // created. What happens when someone else already holds the lock is decided inside
            // AcquireProjectItemLock.
            StudioUtilities.AcquireProjectItemLock(this.DbContext, projectItem, user);

            return;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Restricted to Version2-compatible clients, the same gateway the check-in operation
            // uses.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
