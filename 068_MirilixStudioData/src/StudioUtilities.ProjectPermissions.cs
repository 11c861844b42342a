/*
 * Enforces project and folder permissions and clears server check-in locks for project items.
 * Project-wide checks succeed for the project owner, then consult cached project permissions.
 * Folder checks apply only to projects whose PermissionVersion is 2 and read a per-user cache of
 * folder permission levels. When that cache is empty, it is filled in the same request from a
 * FolderPermissionWalker result inside a transaction scope. Callers that change permissions can
 * drop the cache for a whole project with InvalidateProjectFolderPermissionCache.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        /// <summary>
        /// Only a studio service account may call this; it finds the first lock row for the item
        /// and clears the locked document's PendingServerCheckin flag, saving at once. It throws if
        /// the lock is missing, if ServerHasLock is set, or if the lock has no Document.
        /// </summary>
        public static void RemoveCheckedOutDocumentServerLock(EntityModel.StudioDbContext dbContext, ProjectItem item, User user)
        {
            if (!IsStudioServiceAccount(user))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var item_lock = dbContext.ProjectItemLocks.FirstOrDefault(x => x.ProjectItemID == item.ProjectItemID);

            if (item_lock == null || item_lock.ServerHasLock)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);

            if (item_lock.Document == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);

            item_lock.Document.PendingServerCheckin = false;
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Returns true as soon as any requested permission is satisfied, so the order of the
        /// params array only affects how early it stops; an empty array yields false unless the
        /// user owns the project.
        /// </summary>
        public static bool UserMeetsAnyProjectPermissions(EntityModel.StudioDbContext dbContext, User user, Project project, params ProjectPermissionType[] permissions)
        {
            if (user.UserID == project.UserID)
                return true;

            List<CachedProjectPermission> cachedPermissions = GetCachedProjectPermissions(dbContext, user, project);

            foreach (ProjectPermissionType permission in permissions)
            {
                // On version-2 projects, any permission that IsOldPermission reports is granted
                // without consulting the cache.
                if (project.PermissionVersion == 2 && IsOldPermission(permission))
                    return true;

                foreach (CachedProjectPermission cachedPermission in cachedPermissions)
                {
                    // A cached entry counts only when its integer type matches the enum value and
                    // Allow is set.
                    if (cachedPermission.PermissionType == (int)permission && cachedPermission.Allow)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The root is the item at HierarchyLevel 0; null is returned when the project has none.
        /// </summary>
        public static ProjectItem GetProjectRoot(EntityModel.StudioDbContext dbContext, Project project)
        {
            var rootQuery = dbContext.ProjectItems.Where(x => x.ProjectID == project.ProjectID && x.HierarchyLevel == 0);
            return rootQuery.FirstOrDefault();
        }

        /// <summary>
        /// Projects not on PermissionVersion 2 pass every folder check, as does the owner;
        /// otherwise the user's level must be at least the requested level's integer value.
        /// </summary>
        public static bool UserMeetsProjectFolderPermissions(EntityModel.StudioDbContext dbContext, User user, Project project, int projectItemID, ProjectFolderPermissionLevel permission)
        {
            if (project.PermissionVersion != 2)
                return true;

            if (user.UserID == project.UserID)
                return true;

            int? itemPermission = GetProjectItemPermission(dbContext, user, project, projectItemID);
            // A null level makes this lifted comparison false, so the check fails rather than
            // throwing.
            if (itemPermission >= (int)permission)
                return true;

            return false;
        }

        /// <summary>
        /// Full control maps to level 4 regardless of folder. Otherwise the cached or freshly built
        /// level for the folder is returned, and null only for projects outside PermissionVersion
        /// 2.
        /// </summary>
        public static int? GetProjectItemPermission(EntityModel.StudioDbContext dbContext, User user, Project project, int projectItemID)
        {
            if (project.PermissionVersion != 2)
                return null;

            if (UserMeetsAnyProjectPermissions(dbContext, user, project, ProjectPermissionType.FullControl))
                return 4;

            // An ID of 0 stands for the project root, which is looked up here.
            if (projectItemID == 0)
                projectItemID = GetProjectRoot(dbContext, project).ProjectItemID;

            return GetProjectSingleFolderPermission(dbContext, user, project, projectItemID);
        }

        /// <summary>
        /// A direct cache lookup is tried first; on a miss, the whole cache for this user and
        /// project is built or reread, then searched for the folder. A folder absent from both
        /// raises ERROR_C_PROJECT_INVALID_FOLDER.
        /// </summary>
        public static int GetProjectSingleFolderPermission(EntityModel.StudioDbContext dbContext, User user, Project project, int projectItemID)
        {
            CachedProjectFolderPermission cached = dbContext.CachedProjectFolderPermissions
                .Where(x => x.ProjectID == project.ProjectID && x.UserID == user.UserID && x.ProjectItemID == projectItemID)
                .AsNoTracking()
                .FirstOrDefault();

            if (cached != null)
                return cached.Permission;

            List<CachedProjectFolderPermission> folderPermissions = GetProjectFolderPermissions(dbContext, user, project);
            CachedProjectFolderPermission folderPermission = folderPermissions.Where(x => x.ProjectItemID == projectItemID).FirstOrDefault();

            if (folderPermission == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);

            return folderPermission.Permission;
        }

        /// <summary>
        /// Full control is checked before the transaction so every rebuilt row can be forced to
        /// level 4.
        /// </summary>
        public static List<CachedProjectFolderPermission> GetProjectFolderPermissions(EntityModel.StudioDbContext dbContext, User user, Project project)
        {
            List<CachedProjectFolderPermission> permissions;
            bool hasFullControl = UserMeetsAnyProjectPermissions(dbContext, user, project, ProjectPermissionType.FullControl);

            try
            {
                using (TransactionScope scope = CreateTransactionScope())
                {
                    permissions = dbContext.CachedProjectFolderPermissions
                        .Where(x => x.ProjectID == project.ProjectID && x.UserID == user.UserID)
                        .AsNoTracking()
                        .ToList();

                    // Only an empty cache triggers a rebuild, so a partial cache is returned as it
                    // stands until invalidated.
                    if (!permissions.Any())
                    {
                        // Rows are sent in batches of at most 995; for 2000 items the loop flushes
                        // 995 rows at item 996, 995 at item 1991, and the final call after the
                        // loop sends the remaining 10.
                        int batchSize = 995;
                        int rowCount = 0;
                        StringBuilder sql = new StringBuilder(batchSize * 75 + 100);
                        sql.Clear();
                        sql.Append("");
                        bool firstRow = true;

                        List<ItemPermission> itemPermissions = new FolderPermissionWalker().BubbleUpRWD(dbContext, project.ProjectID, user.UserID);
                        foreach (ItemPermission itemPermission in itemPermissions)
                        {
                            if (rowCount >= batchSize)
                            {
                                dbContext.Database.ExecuteSqlCommand(sql.ToString());
                                rowCount = 0;
                                sql.Clear();
                                sql.Append("");
                                firstRow = true;
                            }

                            rowCount++;
                            if (!firstRow)
                                sql.Append("");
                            firstRow = false;

                            // Each row goes both into the returned list and into the SQL batch, so
                            // the caller sees the new levels without a second query.
                            permissions.Add(new CachedProjectFolderPermission()
                            {
                                ProjectID = project.ProjectID,
                                UserID = user.UserID,
                                ProjectItemID = itemPermission.projectitemid,
                                Permission = hasFullControl ? 4 : itemPermission.finalPerm
                            });

                            sql.Append(string.Format("", project.ProjectID, user.UserID, itemPermission.projectitemid, hasFullControl ? 4 : itemPermission.finalPerm));
                        }

                        dbContext.Database.ExecuteSqlCommand(sql.ToString());
                    }

                    // Without Complete, disposing the scope rolls back every batch written above.
                    scope.Complete();
                }
            }
            catch (NoFolderPermissions)
            {
                // This recovery runs after the scope has been disposed, so these default rows are
                // saved outside the rolled-back transaction: root folder level 2, plus an
                // old-style allow entry when the project has no project permissions. The call
                // still ends in a StudioException.
                dbContext.ProjectFolderPermissions.Add(new ProjectFolderPermission()
                {
                    ProjectID = project.ProjectID,
                    Permission = 2,
                    FolderID = GetProjectRoot(dbContext, project).ProjectItemID
                });

                if (!project.ProjectPermission.Any())
                    AddOldProjectPermissionAllow(dbContext, project);

                dbContext.SaveChanges();
                throw new StudioException("");
            }

            return permissions;
        }

        public static void InvalidateProjectFolderPermissionCache(EntityModel.StudioDbContext dbContext, int projectID)
        {
            // Runs a single raw SQL command with projectID as its parameter, so it bypasses the
            // context's change tracking.
            dbContext.Database.ExecuteSqlCommand("", projectID);
        }

        public static int ConvertPermission(int OldType)
        {
            // Old types 0 and 3 map to 3, types 1 and 2 map to 4, and any other value raises
            // ArgumentException.
            switch (OldType)
            {
                case 0:
                    return 3;
                case 3:
                    return 3;
                case 2:
                    return 4;
                case 1:
                    return 4;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
