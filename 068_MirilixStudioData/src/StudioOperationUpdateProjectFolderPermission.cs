namespace Mirilix.Studio.Data
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.DirectoryServices;
    using System.Linq;
    using System.Transactions;
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data.EntityModel;

    public class StudioOperationUpdateProjectFolderPermission
        : AStudioOperation<UpdateProjectFolderPermissionRequest>
    {
        public StudioOperationUpdateProjectFolderPermission(
            StudioOperationParams<UpdateProjectFolderPermissionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.UpdateFolderPermissions();

            return null;
        }

        private void UpdateFolderPermissions()
        {
            User user = StudioUtilities.GetUser(
                this.DbContext,
                this.Request.UserToken,
                this.Identity,
                this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // Project users may have this permission, so the user must be logged in and have
            // access. This does not open access to users that don't meet other permissions.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Only project administrators may change internal permission settings
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext,
                user,
                project,
                ProjectPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            var projectRoot = StudioUtilities.GetProjectRoot(this.DbContext, project);

            // Upgrade the project to the new type of folder permissions if necessary.
            StudioUtilities.UpgradeProjectPermissionVersion(this.DbContext, project, projectRoot);

            using (TransactionScope txScope = StudioUtilities.CreateTransactionScope())
            {
                // The root piece of permissions always has id of 0 from the client. The actual id
                // is needed for storing permissions, so swap it in for any 0 that's found
                foreach (KeyValuePair<int, ProjectFolderPermissionLevel?> kvp in this.Request.Permissions)
                {
                    int key = kvp.Key == 0 ? projectRoot.ProjectItemID : kvp.Key;

                    if (key == projectRoot.ProjectItemID
                        && (kvp.Value == ProjectFolderPermissionLevel.Hidden || kvp.Value == null))
                    {
                        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                    }

                    ProjectFolderPermission permission = this.DbContext.ProjectFolderPermissions
                        .Where(pfp => pfp.ProjectID == project.ProjectID && pfp.FolderID == key)
                        .FirstOrDefault();

                    if (kvp.Value != null)
                    {
                        // Non-null permission indicates that this is an "add or update" request
                        if (permission != null)
                        {
                            permission.Permission = (int)kvp.Value;
                        }
                        else
                        {
                            var projectItem = StudioUtilities.GetProjectItem(this.DbContext, project, key);

                            // Non-folder items can't have permissions
                            if (!projectItem.IsFolder)
                            {
                                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                            }

                            this.DbContext.ProjectFolderPermissions.Add(new ProjectFolderPermission
                            {
                                Project = project,
                                ProjectItem = projectItem,
                                Permission = (int)kvp.Value
                            });
                        }
                    }
                    else
                    {
                        // Null permission indicates that this is an "erase" request, in which case we want this
                        // permission to not exist in the database. If a folder should be completely blocked
                        // instead, its permission is set to ProjectFolderPermissionLevel.Hidden

                        // Erase permissions if they exist
                        if (permission != null)
                        {
                            this.DbContext.ProjectFolderPermissions.Remove(permission);
                        }
                        else
                        {
                            // But still look up the item, as a quality assurance step
                            // and not a strictly needed check
                            StudioUtilities.GetProjectItem(this.DbContext, project, key);
                        }
                    }
                }

                StudioUtilities.InvalidateProjectFolderPermissionCache(this.DbContext, project.ProjectID);

                this.DbContext.SaveChanges();
                txScope.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
