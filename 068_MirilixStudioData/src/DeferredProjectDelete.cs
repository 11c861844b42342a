/*
 * Creates project folders and restores deleted projects and subtrees through the studio database
 * context. The public CreateProjectFolder checks the project and the parent folder. It then runs
 * the private overload, which writes the folder and its Add history row, either inside its own
 * transaction scope or inside the caller's. ValidateRelativePathUnDeletedProject walks a deleted
 * item's parent path, finding or recreating each folder through CreateProjectFolder without a
 * nested scope, then calls the undelete stored procedure and resets permissions. UnDeleteProject
 * checks admin rights and the project's Deleted status, then restores inside one transaction and
 * marks the project Closed.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Transactions;
using System.Linq;
using Model = Mirilix.Studio.Data.EntityModel;
namespace Mirilix.Studio.Data
{
    public partial class DeferredProjectDelete
    {
        #region CreateProjectFolder
        /// <summary>
        /// Create a new project Folder
        /// </summary>
        public int CreateProjectFolder(
            StudioDbContext dbContext,
            StudioServerVersions clientStudioVersion,
            User user,
            string publicProjectID,
            int parentFolderID,
            string folderName,
            string comment,
            bool makeTransaction)
        {
            // This is the StudioUtilities helper, not the private GetProject below, and activity
            // is noted before any transaction scope is opened.
            var project = StudioUtilities.GetProject(dbContext, publicProjectID);
            StudioUtilities.NoteProjectActivity(dbContext, project);

            // A parentFolderID of zero or below skips the check and is passed on unchanged; a
            // positive ID must name an item of this same project, so an ID from another project is
            // rejected like a missing one.
            if (parentFolderID > 0)
            {
                var parentFolder = dbContext.ProjectItems.FirstOrDefault(pi => pi.ProjectItemID == parentFolderID && pi.Project.ProjectID == project.ProjectID);
                if (parentFolder == null)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
                }
            }

            if (makeTransaction)
            {
                using (var tran = StudioUtilities.CreateTransactionScope())
                {
                    // If this call throws, Complete is never reached and disposing the scope rolls
                    // the work back.
                    var result = this.CreateProjectFolder(dbContext, project, user, parentFolderID, folderName, comment);
                    tran.Complete();
                    return result;
                }
            }

            // Without a scope the caller owns the transaction, as
            // ValidateRelativePathUnDeletedProject does by passing false.
            return this.CreateProjectFolder(dbContext, project, user, parentFolderID, folderName, comment);
        }

        /// <summary>
        /// For child implments as this function need to be called within a transaction.
        /// </summary>
        private int CreateProjectFolder(StudioDbContext dbContext, Project project, User user, int parentFolderID, string folderName, string comment)
        {
            // The true argument marks the new item as a folder; it is created Active and credited
            // to the given user.
            var newFolder = StudioUtilities.CreateProjectItem(dbContext, project.ProjectID, parentFolderID, folderName, true, ProjectItemStatus.Active, user.UserID);

            var history = new ProjectItemHistory()
            {
                ProjectItemID = newFolder.ProjectItemID,
                User = user,
                OperationType = (int)ProjectItemOperationType.Add,
                Comment = comment
            };
            dbContext.ProjectItemHistories.Add(history);

            // One SaveChanges writes the history row together with any other changes pending on
            // the context.
            dbContext.SaveChanges();

            return newFolder.ProjectItemID;
        }
        #endregion

        /// <summary>
        /// Return the project that is not deleted and has PublicID equal to publicProjectID;
        /// if there is none, throw a StudioException with ERROR_PROJECT_NOT_FOUND.
        /// </summary>
        private Project GetProject(StudioDbContext dbContext, String publicProjectID)
        {
            // Deleted projects are filtered out, so this lookup cannot find a project that is
            // waiting to be restored.
            var project = dbContext.Projects.FirstOrDefault(p => p.PublicID == publicProjectID && p.Status != (int)ProjectStatus.Deleted);
            if (project == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            return project;
        }

        // Do this in a transaction
        /// <summary>
        /// Undelete the subtree
        /// </summary>
        public ProjectItem UnDeleteProjectSubtree(StudioDbContext dbContext, int userID, String publicProjectID, int projectItemDeletedID, bool reCreateParentPath)
        {
            // Because GetProject skips deleted projects, this entry point works only on subtrees
            // of a live project; it forwards with the final flag true, while UnDeleteProject
            // passes false.
            var project = this.GetProject(dbContext, publicProjectID);
            if (project == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            return this.UnDeleteProjectSubtree(dbContext, userID, publicProjectID, projectItemDeletedID, reCreateParentPath, true);
        }

        /// <summary>
        /// IsUserAdmin function
        /// </summary>
        private bool IsUserAdmin(User user)
        {
            // True when any of the user's roles has exactly the administrator role name.
            return user.UserRoles.FirstOrDefault(ur => ur.Role.RoleName == ADMINISTRATOR_ROLE_NAME) != null;
        }

        /// <summary>
        /// This function will try to create the parent path, if relative pass, and undelete the item.
        /// </summary>
        /// <returns>Return the undeleted project item.</returns>
        private ProjectItem ValidateRelativePathUnDeletedProject(StudioDbContext dbContext, string[] parentPath, Project project, bool reCreateParentPath, string user, ProjectItemDeleted projectItemDeleted)
        {
            // Zero stands for no parent, so a missing first path segment is created at the top
            // level.
            int projectItemParentID = 0;

            // Use parentPath string to recreate the path. (crash protection) 
            string pathCheck = ROOT;
            // Example: parentPath {"a","b"} looks up ROOT+"a" and then ROOT+"a/b". The ID of each
            // folder found or created becomes the parent for the next segment.
            foreach (var parent in parentPath)
            {
                var parentFolders = dbContext.uspGetProjectItemFromPath(project.ProjectID, pathCheck + parent);
                try
                {
                    // First throws InvalidOperationException on an empty result, and the catch
                    // below treats that as the segment not existing.
                    var parentFolder = parentFolders.First();

                    if (!parentFolder.IsFolder)
                    {
                        throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);
                    }
                    projectItemParentID = parentFolder.ProjectItemID;
                }
                catch (InvalidOperationException)
                {
                    if (reCreateParentPath)
                    {
                        // Passing false keeps the folder creation inside the caller's transaction
                        // instead of opening a nested scope, and the comment records where the
                        // restored item originally lived.
                        projectItemParentID = CreateProjectFolder(dbContext, StudioServerVersions.Version2_0, project.Owner, user, projectItemParentID, parent,
                            LOST_FOUND_COMMENT_PREFIX + projectItemDeleted.OriginalLocation + LOST_FOUND_COMMENT_SUFFIX, false);
                    }
                    else
                    {
                        throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER, new Exception());
                    }
                }

                // The trailing slash prepares the prefix for the next, deeper segment.
                pathCheck += parent + '/';
            }

            //Check the path is valid. => item didn't exit.
            var validate = dbContext.uspGetProjectItemFromPath(project.ProjectID, projectItemDeleted.OriginalLocation == string.Empty ? ROOT : projectItemDeleted.OriginalLocation);
            // Any item already at the original location blocks the restore, so a restored subtree
            // never lands on an existing item; an empty original location is checked as ROOT.
            if (validate.Count() != 0)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);
            }

            // Passed unchanged as the stored procedure's last argument.
            const int LOST_FOUND_ID = 2;

            // Do undelete
            var updatedItem = dbContext.uspUnDeleteProjectSubtree(projectItemDeleted.ProjectID, projectItemDeleted.ProjectItemDeletedID, projectItemParentID, LOST_FOUND_ID).FirstOrDefault();

            // Invalidated after the restore, so later reads do not use folder permissions cached
            // before the restored items existed.
            StudioUtilities.InvalidateProjectFolderPermissionCache(dbContext, projectItemDeleted.ProjectID);

            // We should fix the permission before we have code operate with it.
            if (project.PermissionVersion == 2)
            {
                // For permission version 2 projects the root folder gets a ReadWrite entry, and
                // the old-style allow is added as well.
                var permission = new ProjectFolderPermission
                {
                    ProjectID = project.ProjectID,
                    FolderID = StudioUtilities.GetProjectRoot(dbContext, project).ProjectItemID,
                    Permission = (int)ProjectFolderPermissionLevel.ReadWrite
                };
                dbContext.ProjectFolderPermissions.Add(permission);
                StudioUtilities.AddOldProjectPermissionAllow(dbContext, project);
            }

            // Because of FirstOrDefault, this is null when the stored procedure returns no row.
            return updatedItem;
        }

        /// <summary>
        /// Restores a whole deleted project; only a user who holds the administrator role may do
        /// this.
        /// </summary>
        public void UnDeleteProject(StudioDbContext dbContext, int userID, string publicProjectID)
        {
            var user = dbContext.UserRoles.FirstOrDefault(ur => ur.Role.RoleName == ADMINISTRATOR_ROLE_NAME && ur.User.UserID == userID);
            if (user == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Queried directly rather than through GetProject, which would hide the deleted
            // project this method needs.
            Project project = dbContext.Projects.FirstOrDefault(p => p.PublicID == publicProjectID);
            if (project == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            // If it's not deleted, that is an error
            if (project.Status != (int)ProjectStatus.Deleted)
            {
                throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT, new Exception());
            }

            using (TransactionScope tran = StudioUtilities.CreateTransactionScope())
            {
                this.UnDeleteProjectSubtree(dbContext, userID, publicProjectID, 0, false, false);
                // Item ID 0 is passed for the whole-project restore, and the project comes back
                // Closed. The restore and the status change commit together or not at all.
                project.Status = (int)ProjectStatus.Closed;
                dbContext.SaveChanges();

                tran.Complete();
            }
        }
    }
}
