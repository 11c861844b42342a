namespace Mirilix.Studio.Data
{
    using System;
    using System.Linq;
    using Mirilix.Core.Utilities.Collaboration;

    /// <summary>
    /// Delete Project Item API request.
    /// </summary>
    public class DeleteProjectItemRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
    }

    /// <summary>
    /// Delete ApiRequest Project Item operation.
    /// </summary>
    public class StudioOperationDeleteProjectItem : AStudioOperation<DeleteProjectItemRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StudioOperationDeleteProjectItem"/> class.
        /// </summary>
        /// <param name="opParams">The parameters to the operation.</param>
        public StudioOperationDeleteProjectItem(StudioOperationParams<DeleteProjectItemRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute the operation.
        /// </summary>
        /// <returns>The response from the operation.</returns>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.DoOperation();

            // Nothing to tell the caller about list item removal
            return null;
        }

        /// <summary>
        /// Perform the DELETE operation.
        /// </summary>
        private void DoOperation()
        {
            // authenticate
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            var project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // Does the user have access to the project?
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Either Delete or ManageFolders is enough at project level; folder-level Delete is
            // checked separately once the item is known.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext,
                user,
                project,
                ProjectPermissionType.DeleteItems,
                ProjectPermissionType.FullControl))
            {
                throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // The item is looked up within the project, so an ID from another project cannot be
            // used with this project's permissions.
            var item = StudioUtilities.GetProjectItem(this.DbContext, project, this.Request.ProjectItemID);

            // Does the user have delete permission for the containing folder?
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, item.ProjectItemID, ProjectFolderPermissionLevel.ReadWriteDelete))
            {
                throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // See if we should fail - we fail if any of the items we are removing have a lock by someone else
            bool? hasLockedDependants = this.DbContext.uspProjectItemHasLockedDependants(this.Request.ProjectItemID).First();
            // A null result is treated the same as locked, so the delete fails closed when the
            // check gives no answer.
            if (hasLockedDependants == null || (bool)hasLockedDependants)
            {
                throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PROJECT_ITEM_LOCKED);
            }

            using (var ts = StudioUtilities.CreateTransactionScope())
            {
                // We have already checked for item locks.
                // Locks could not have been placed during this call as we are inside a transaction
                this.DbContext.uspDeleteProjectSubtree(item.ProjectID, item.ProjectItemID, DateTime.UtcNow, user.UserID, false, 2);

                // Folder permissions are cached per project, so removing any folder makes the
                // whole project's cache stale.
                StudioUtilities.InvalidateProjectFolderPermissionCache(this.DbContext, item.ProjectID);

                ts.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
