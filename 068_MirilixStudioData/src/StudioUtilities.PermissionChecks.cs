using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// A collection of miscellaneous helper functions for working with the StudioDataService model.
    /// </summary>
    public static partial class StudioUtilities
    {
        /// <summary>
        /// Converts project permission data from the NetSpacesPlus permission model to the StudioPlus model.
        /// </summary>
        /// <param name="DbContext"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ProjFolderPermissionSet MapFolderPermissions(EntityModel.StudioDbContext DbContext, Mirilix.Studio.Data.EntityModel.Project project)
        {
            // get all the project permission triplets
            var permissionTriplets = DbContext.ProjectPermissions.Where(ppx => ppx.ProjectID == project.ProjectID)
                .Select(ppx => new PermissionTriplet()
                {
                    ID = -1,
                    Type = ppx.PermissionType,
                    Allow = ppx.Allow
                }).ToList();

            // get all the project user permission triplets
            var userPermissionTriplets = DbContext.ProjectUserPermissions.Where(ppx => ppx.ProjectID == project.ProjectID)
                .GroupBy(ppx => ppx.User).Select(g => g
                    .Select(ppx => new PermissionTriplet()
                    {
                        ID = ppx.UserID,
                        Type = ppx.PermissionType,
                        Allow = ppx.Allow
                    }).ToList()).ToList();
            
            // get all the project group permission triplets
            var groupPermissionTriplets = DbContext.ProjectGroupPermissions.Where(ppx => ppx.ProjectID == project.ProjectID)
                .GroupBy(ppx => ppx.Group).Select(g => g
                    .Select(ppx => new PermissionTriplet()
                    {
                        ID = ppx.GroupID,
                        Type = ppx.PermissionType,
                        Allow = ppx.Allow
                    }).ToList()).ToList();

            // map the triplets
            var folderPermissionSet = new ProjFolderPermissionSet();
            folderPermissionSet.ProjectPermission = MapAccess(permissionTriplets).Item2;
            folderPermissionSet.GroupPermissions = new Dictionary<int, ProjectFolderPermissionLevel>();
            folderPermissionSet.UserPermissions = new Dictionary<int, ProjectFolderPermissionLevel>();

            foreach (var group in groupPermissionTriplets)
            {
                var access = MapAccess(group.ToList());
                folderPermissionSet.GroupPermissions.Add(access.Item1, access.Item2);
            }

            foreach (var user in userPermissionTriplets)
            {
                var access = MapAccess(user.ToList());
                folderPermissionSet.UserPermissions.Add(access.Item1, access.Item2);
            }

            return folderPermissionSet;
        }

        /// <summary>
        /// Maps old project permission triplets into a top level project folder permission.
        /// </summary>
        /// <param name="permissions"></param>
        /// <returns>A tuple of the user or group ID and their project folder access level.</returns>
        private static Tuple<int, ProjectFolderPermissionLevel> MapAccess(List<PermissionTriplet> permissions)
        {
            var typesInOrder = new List<int>() { 0, 3, 2, 1 };
            var desiredAccess = -1;
            var currentAccess = 4;

            foreach (var permissionType in typesInOrder)
            {
                bool typeAccess = false;
                foreach (var permission in permissions)
                {
                    desiredAccess = permission.ID;

                    if (permission.Allow && permission.Type == permissionType)
                    {
                        typeAccess = true;
                    }
                }

                if (!typeAccess && currentAccess > StudioUtilities.ConvertPermission(permissionType) - 1)
                {
                    currentAccess = StudioUtilities.ConvertPermission(permissionType) - 1;
                }
            }

            return new Tuple<int, ProjectFolderPermissionLevel>(desiredAccess, (ProjectFolderPermissionLevel)currentAccess);
        }

        /// <summary>
        /// Upgrades project to version 2 permissions. Refreshes all permisisons indefinitely forward based on the old 
        /// project permission model.
        /// </summary>
        /// <param name="DbContext"></param>
        /// <param name="project"></param>
        public static void UpgradeProjectPermissionVersion(EntityModel.StudioDbContext DbContext, Mirilix.Studio.Data.EntityModel.Project project, EntityModel.ProjectItem rootFolder)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                if (project.PermissionVersion != 2 || project.PermissionVersion == null)
                {
                    project.PermissionVersion = 2;
                    DbContext.CachedProjectPermissions.RemoveRange(project.CachedProjectPermissions);
                    var permissionSet = MapFolderPermissions(DbContext, project);
                    
                    // Add the project permissions
                    var projectPermission = new EntityModel.ProjectFolderPermission()
                    {
                        Project = project,
                        FolderID = rootFolder.ProjectItemID,
                        Permission = (int)permissionSet.ProjectPermission
                    };
                    DbContext.ProjectFolderPermissions.Add(projectPermission);

                    // Add the project group permissions
                    foreach (var groupPerm in permissionSet.GroupPermissions)
                    {
                        var groupFolderPermission = new EntityModel.ProjectGroupFolderPermission()
                        {
                            Project = project,
                            FolderID = rootFolder.ProjectItemID,
                            GroupID = groupPerm.Key,
                            Permission = (int)groupPerm.Value
                        };
                        DbContext.ProjectGroupFolderPermissions.Add(groupFolderPermission);
                    }

                    // Add the project user permissions
                    foreach (var userPerm in permissionSet.UserPermissions)
                    {
                        var userFolderPermission = new EntityModel.ProjectUserFolderPermission()
                        {
                            Project = project,
                            FolderID = rootFolder.ProjectItemID,
                            UserID = userPerm.Key,
                            Permission = (int)userPerm.Value
                        };
                        DbContext.ProjectUserFolderPermissions.Add(userFolderPermission);
                    }

                    var userPermissions = project.ProjectUserPermission.Where(x => x.TemplateID == null).ToList();
                    foreach (var perm in userPermissions)
                    {
                        DbContext.ProjectUserPermissions.Remove(perm);
                    }
                    var groupPermissions = project.ProjectGroupPermission.Where(x => x.TemplateID == null).ToList();
                    foreach (var perm in groupPermissions)
                    {
                        DbContext.ProjectGroupPermissions.Remove(perm);
                    }
                    AddOldProjectPermissionAllow(DbContext, project);
                }

                DbContext.SaveChanges();
                scope.Complete();
            }
        }
        
        /// <summary>
        /// Creates a "wildcard" permission on the project meaning that everyone will have this 
        /// permission (except owner(s)). We do this to mimic our old permission model.
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="project"></param>
        public static void AddOldProjectPermissionAllow(EntityModel.StudioDbContext dbContext, EntityModel.Project project)
        {
            UpdateAllowProjectPermission(dbContext, project.ProjectID, 0);
            UpdateAllowProjectPermission(dbContext, project.ProjectID, 1);
            UpdateAllowProjectPermission(dbContext, project.ProjectID, 2);
            UpdateAllowProjectPermission(dbContext, project.ProjectID, 3);
        }

        /// <summary>
        /// Updates an existing allow project permission. Creates one if it does not exist.
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="projectID"></param>
        /// <param name="permissionType"></param>
        private static void UpdateAllowProjectPermission(EntityModel.StudioDbContext dbContext, int projectID, int permissionType)
        {
            EntityModel.ProjectPermission projectPermission;

            projectPermission = dbContext.ProjectPermissions
                .Where(x => x.ProjectID == projectID && x.PermissionType == permissionType).FirstOrDefault();
            if (projectPermission != null)
            {
                projectPermission.Allow = true;
            }
            else
            {
                dbContext.ProjectPermissions.Add(new Mirilix.Studio.Data.EntityModel.ProjectPermission()
                {
                    ProjectID = projectID,
                    PermissionType = permissionType,
                    Allow = true
                });
            }
        }

        /// <summary>
        /// Dumb helper method to simplify checking against a set of session permissions. If any of 
        /// the permissions the user has meet the requirements then true is returned.
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="user"></param>
        /// <param name="session"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public static bool UserMeetsAnySessionPermissions(EntityModel.StudioDbContext dbContext, EntityModel.User user, EntityModel.Session session, params Mirilix.Core.Utilities.Collaboration.SessionPermissionType[] permissions)
        {
            if (session.Expired && !UserIsSessionOwnerOrHasFullControl(dbContext, user, session))
            {
                // Nothing to see here!
                return false;
            }
            if (user.UserID == session.UserID)
            {
                // user is session owner, has all permissions
                return true;
            }
            if (session.Version == 1)
            {
                // this is an old session, back door implementation of no permission checking
                return true;
            }
            if (CheckPermissions(dbContext, user, session, permissions))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Helper function to verify the user is the session owner or is given the full control permission.
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="user"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public static bool UserIsSessionOwnerOrHasFullControl(EntityModel.StudioDbContext dbContext, EntityModel.User user, Mirilix.Studio.Data.EntityModel.Session session)
        {
            if (user.UserID == session.UserID)
            {
                // user is session owner, has all permissions
                return true;
            }
            // get all the users cached session permissions
            if (CheckPermissions(dbContext, user, session, Mirilix.Core.Utilities.Collaboration.SessionPermissionType.FullControl))
            {
                // user has full control of the session
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks to verify that the user has the required permission.
        /// </summary>
        /// <param name="dbContext"></param>
        /// <param name="user"></param>
        /// <param name="session"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        private static bool CheckPermissions(EntityModel.StudioDbContext dbContext, EntityModel.User user, EntityModel.Session session, params Mirilix.Core.Utilities.Collaboration.SessionPermissionType[] permissions)
        {
            // get all the users cached session permissions
            List<CachedSessionPermission> cachedPermissions = GetCachedSessionPermissions(dbContext, user, session);
            // for each cached permission
            foreach (var cached in cachedPermissions)
            {
                //for each permission the user could meet
                foreach (var permission in permissions)
                {
                    // if the user has the necessary permission
                    if (cached.PermissionType == (int)permission && cached.Allow == true)
                    {
                        // then we are done, return true
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
