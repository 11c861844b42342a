using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Sets the folder levels of one of the caller's groups in a project: a null level clears the
    /// group's setting, and key 0 means the project root.
    /// </summary>
    public class StudioOperationUpdateProjectGroupFolderPermission : AStudioOperation<UpdateProjectGroupFolderPermissionRequest>
    {
        public StudioOperationUpdateProjectGroupFolderPermission(StudioOperationParams<UpdateProjectGroupFolderPermissionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UpdateProjectGroupFolderPermission();

            return null;
        }

        private void UpdateProjectGroupFolderPermission()
        {
            User tokenUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, tokenUser, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, tokenUser, project, new[] { ProjectPermissionType.ManagePermissions }))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            StudioUtilities.NoteProjectActivity(DbContext, project);

            var root = StudioUtilities.GetProjectRoot(DbContext, project);
            StudioUtilities.UpgradeProjectPermissionVersion(DbContext, project, root);

            // The group is one of the caller's own, found by its name.
            Group group = DbContext.Groups.FirstOrDefault(g => g.Owner.UserID == tokenUser.UserID && g.Name == Request.GroupName);
            if (group == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOGROUP);
            }

            using (var dbTransaction = StudioUtilities.CreateTransactionScope())
            {
                foreach (KeyValuePair<int, ProjectFolderPermissionLevel?> kvp in Request.Permissions)
                {
                    int key = (kvp.Key == 0 ? root.ProjectItemID : kvp.Key);

                    if (key == root.ProjectItemID && kvp.Value == ProjectFolderPermissionLevel.Hidden) { throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED); }

                    ProjectGroupFolderPermission currentPermission = DbContext.ProjectGroupFolderPermissions
                        .FirstOrDefault(p => p.ProjectID == project.ProjectID && p.GroupID == group.GroupID && p.FolderID == key);

                    if (kvp.Value != null)
                    {
                        if (currentPermission != null)
                        {
                            currentPermission.Permission = (int)kvp.Value;
                        }
                        else
                        {
                            ProjectItem item = StudioUtilities.GetProjectItem(DbContext, project, key);
                            if (!item.IsFolder)
                            {
                                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                            }

                            DbContext.ProjectGroupFolderPermissions.Add(new ProjectGroupFolderPermission()
                            {
                                Project = project,
                                ProjectItem = item,
                                Group = group,
                                Permission = (int)kvp.Value,
                            });
                        }
                    }
                    else
                    {
                        if (currentPermission != null)
                        {
                            DbContext.ProjectGroupFolderPermissions.Remove(currentPermission);
                        }
                        else
                        {
                            StudioUtilities.GetProjectItem(DbContext, project, key);
                        }
                    }
                }

                StudioUtilities.InvalidateProjectFolderPermissionCache(DbContext, project.ProjectID);

                DbContext.SaveChanges();
                dbTransaction.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
