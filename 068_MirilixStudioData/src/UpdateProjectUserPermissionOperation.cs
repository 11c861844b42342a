using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Allows, denies or clears one project permission type for one user, named by e-mail, then drops
    /// cached permissions so they are rebuilt.
    /// </summary>
    public class StudioOperationUpdateProjectUserPermission : AStudioOperation<UpdateProjectUserPermissionRequest>
    {
        public StudioOperationUpdateProjectUserPermission(StudioOperationParams<UpdateProjectUserPermissionRequest> opParams)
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

            User targetUser = DbContext.Users.FirstOrDefault(u => u.Email == Request.UserEmail);
            if (targetUser == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);
            }

            StudioUtilities.NoteProjectActivity(DbContext, project);
            using (var transScope = StudioUtilities.CreateTransactionScope())
            {
                var permission = DbContext.ProjectUserPermissions.FirstOrDefault(p => p.ProjectID == project.ProjectID && p.UserID == targetUser.UserID && p.PermissionType == (int)Request.PermissionType);

                if (permission != null)
                {
                    if (Request.PermissionSetting != PermissionSetting.Default)
                    {
                        permission.Allow = (Request.PermissionSetting == PermissionSetting.Allow);
                    }
                    else
                    {
                        DbContext.ProjectUserPermissions.Remove(permission);
                    }
                }
                else if (Request.PermissionSetting != PermissionSetting.Default)
                {
                    DbContext.ProjectUserPermissions.Add(new ProjectUserPermission
                    {
                        Project = project,
                        User = targetUser,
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
