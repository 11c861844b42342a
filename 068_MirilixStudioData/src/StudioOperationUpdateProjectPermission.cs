/*
 * Sets, changes or clears one project-wide permission type. After the client check, it requires
 * the caller to have access to the project and to hold either ShareItems or ManagePermissions. It
 * also rejects old-style requests against projects on permission version 2. Inside a transaction
 * scope, the setting updates the Allow flag of an existing row, removes that row when the setting
 * is Default, or adds a row when none exists and the setting is not Default. Cached project and
 * folder permissions are cleared in the same save, even when nothing else changed.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.SqlServer;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateProjectPermission : AStudioOperation<UpdateProjectPermissionRequest>
    {
        public StudioOperationUpdateProjectPermission(StudioOperationParams<UpdateProjectPermissionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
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

            // Either of the two listed permissions is enough; the caller does not need both.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.ShareItems, ProjectPermissionType.ManagePermissions))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // For example, a version 2 project with a request whose PermissionVersion is null
            // fails because null != 2. A request with version 2 still fails if its type counts as
            // an old permission. Projects on any other version skip this check.
            if (project.PermissionVersion == 2 && (Request.PermissionVersion != 2 || StudioUtilities.IsOldPermission(Request.PermissionType))) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            StudioUtilities.NoteProjectActivity(DbContext, project);
            var transScope = StudioUtilities.CreateTransactionScope();
            try
            {
                // The lookup is keyed on project and permission type, stored as an int, so only
                // the first matching row is acted on.
                var permission =
                    DbContext.ProjectPermissions.FirstOrDefault(p => p.ProjectID == project.ProjectID && p.PermissionType == (int) Request.PermissionType);

                if (permission != null)
                {
                    // Allow becomes true only for PermissionSetting.Allow, and any other
                    // non-Default setting stores false.
                    if (Request.PermissionSetting != PermissionSetting.Default)
                    {
                        permission.Allow = (Request.PermissionSetting == PermissionSetting.Allow);
                    }
                    else
                    {
                        // Default means no explicit setting, so the row is deleted rather than
                        // stored.
                        DbContext.ProjectPermissions.Remove(permission);
                    }
                }
                else if (Request.PermissionSetting != PermissionSetting.Default)
                {
                    DbContext.ProjectPermissions.Add(new ProjectPermission
                    {
                        Project = project,
                        PermissionType = (int)Request.PermissionType,    
                        Allow = (Request.PermissionSetting == PermissionSetting.Allow)
                    });
                }

                // Since removing user permissions can impact a great deal of
                // users, let's just clear the cache completely.
                DbContext.CachedProjectPermissions.RemoveRange(project.CachedProjectPermissions);
                StudioUtilities.InvalidateProjectFolderPermissionCache(DbContext, project.ProjectID);

                DbContext.SaveChanges();

                // Complete is reached only after SaveChanges succeeds. If anything throws first,
                // disposing the scope without Complete rolls the transaction back.
                transScope.Complete();
            }
            finally
            {
                // Dispose runs on success and on failure alike, which ends the scope in both
                // cases.
                if (transScope != null)
                    transScope.Dispose();
            }
        }

        #region Compatibility

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        #endregion Compatibility
    }
}
