using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Allows, denies or clears one project permission type for one of the caller's groups, then drops
    /// cached permissions so they are rebuilt.
    /// </summary>
    public class StudioOperationUpdateProjectGroupPermission : AStudioOperation<UpdateProjectGroupPermissionRequest>
    {
        public StudioOperationUpdateProjectGroupPermission(StudioOperationParams<UpdateProjectGroupPermissionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Only version 2 compatible clients may change permissions.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            AddOrUpdatePermission();
            return null;
        }

        private void AddOrUpdatePermission()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.ShareItems, ProjectPermissionType.ManagePermissions))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (project.PermissionVersion == 2 && (Request.PermissionVersion != 2 || StudioUtilities.IsOldPermission(Request.PermissionType)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The group is one of the caller's own, found by its name.
            Group group = DbContext.Groups.FirstOrDefault(g => g.Owner.UserID == user.UserID && g.Name == Request.GroupName);
            if (group == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOGROUP);
            }

            StudioUtilities.NoteProjectActivity(DbContext, project);
            using (var transScope = StudioUtilities.CreateTransactionScope())
            {
                var permission = DbContext.ProjectGroupPermissions.FirstOrDefault(p => p.ProjectID == project.ProjectID && p.GroupID == group.GroupID && p.PermissionType == (int)Request.PermissionType);

                if (permission != null)
                {
                    if (Request.PermissionSetting != PermissionSetting.Default)
                    {
                        permission.Allow = (Request.PermissionSetting == PermissionSetting.Allow);
                    }
                    else
                    {
                        DbContext.ProjectGroupPermissions.Remove(permission);
                    }
                }
                else if (Request.PermissionSetting != PermissionSetting.Default)
                {
                    DbContext.ProjectGroupPermissions.Add(new ProjectGroupPermission
                    {
                        Project = project,
                        Group = group,
                        PermissionType = (int)Request.PermissionType,
                        Allow = (Request.PermissionSetting == PermissionSetting.Allow)
                    });
                }

                DbContext.CachedProjectPermissions.RemoveRange(project.CachedProjectPermissions);
                StudioUtilities.InvalidateProjectFolderPermissionCache(DbContext, project.ProjectID);

                DbContext.SaveChanges();
                transScope.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
