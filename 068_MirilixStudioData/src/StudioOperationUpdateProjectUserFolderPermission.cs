/*
 * Sets or clears one target user's per-folder permissions in a project once the caller has shown
 * both project access and the ManagePermissions right. Each dictionary entry either updates an
 * existing permission row, adds a new one for a folder item, or removes the row when its level is
 * null. All entry changes, the cache invalidation and SaveChanges happen inside one transaction
 * scope that commits only after every entry passes its checks.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Permissions keys are folder item IDs, with 0 standing for the project root; a null level
    /// removes the user's setting for that folder.
    /// </summary>
    public class UpdateProjectUserFolderPermissionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public string UserEmail { get; set; }
        public Dictionary<int, ProjectFolderPermissionLevel?> Permissions { get; set; }
    }

    public class StudioOperationUpdateProjectUserFolderPermission : AStudioOperation<UpdateProjectUserFolderPermissionRequest>
    {
        public StudioOperationUpdateProjectUserFolderPermission(StudioOperationParams<UpdateProjectUserFolderPermissionRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Returns null on success; every failure surfaces as a StudioException.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UpdateProjectUserFolderPermission();

            return null;
        }

        private void UpdateProjectUserFolderPermission()
        {
            User tokenUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // validate the project id and permissions
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            // Two separate gates: project access, then ManagePermissions; failing either raises
            // the same permission-denied error.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, tokenUser, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, tokenUser, project, new[] { ProjectPermissionType.ManagePermissions }))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // mark the project as having been active
            StudioUtilities.NoteProjectActivity(DbContext, project);

            // get the root folder and upgrade this project's permissions
            var root = StudioUtilities.GetProjectRoot(DbContext, project);

            // Runs before the transaction scope below is opened, so it is not part of that scope's
            // commit.
            StudioUtilities.UpgradeProjectPermissionVersion(DbContext, project, root);

            // validate the user to apply folder permission to
            User targetUser = DbContext.Users.FirstOrDefault(u => u.Email == Request.UserEmail);
            if (targetUser == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);
            }

            // apply folder permissions
            using (var dbTransaction = StudioUtilities.CreateTransactionScope())
            {
                // Any exception in this loop skips SaveChanges and Complete, so no entry from the
                // request is saved; an empty dictionary still reaches invalidation and
                // SaveChanges.
                foreach (KeyValuePair<int, ProjectFolderPermissionLevel?> kvp in Request.Permissions)
                {
                    // if the ID provided is the root folder (0 or the ID), then treat it as the ID
                    int key = (kvp.Key == 0 ? root.ProjectItemID : kvp.Key);

                    // set root folder to "none" - not allowed!
                    if (key == root.ProjectItemID && kvp.Value == ProjectFolderPermissionLevel.Hidden) { throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED); }

                    // load the existing permissions
                    ProjectUserFolderPermission currentPermission = DbContext.ProjectUserFolderPermissions
                        .FirstOrDefault(p => p.ProjectID == project.ProjectID && p.UserID == targetUser.UserID && p.FolderID == key);

                    // A non-null level sets the permission; a null level clears it.
                    if (kvp.Value != null)
                    {
                        // apply a new setting that replaces an existing one
                        if (currentPermission != null)
                        {
                            // An existing row is updated in place, without the IsFolder check that
                            // new rows get.
                            currentPermission.Permission = (int)kvp.Value;
                        }
                        else
                        {
                            // apply a new setting, no existing row
                            ProjectItem item = StudioUtilities.GetProjectItem(DbContext, project, key);
                            // A new row is added only for a folder item, so a non-folder item ID
                            // is refused.
                            if (!item.IsFolder)
                            {
                                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                            }

                            DbContext.ProjectUserFolderPermissions.Add(new ProjectUserFolderPermission()
                            {
                                Project = project,
                                ProjectItem = item,
                                User = targetUser,
                                Permission = (int)kvp.Value,
                            });
                        }
                    }
                    else
                    {
                        // clear target project folder permission settings for this user
                        if (currentPermission != null)
                        {
                            // The row is deleted, so the folder no longer has a user-specific
                            // setting for this user.
                            DbContext.ProjectUserFolderPermissions.Remove(currentPermission);
                        }
                        else
                        {
                            // validate that, if they're working from nothing, that they haven't provided a bad folder
                            StudioUtilities.GetProjectItem(DbContext, project, key);
                        }
                    }
                }

                // Invalidation runs inside the scope and before SaveChanges, so it happens only
                // after every entry has passed its checks.
                StudioUtilities.InvalidateProjectFolderPermissionCache(DbContext, project.ProjectID);

                DbContext.SaveChanges();
                // Without Complete, disposing the scope rolls the transaction back.
                dbTransaction.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
