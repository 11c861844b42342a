using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Linq;
namespace Mirilix.Studio.Data
{
    public partial class DeferredProjectDelete
    {
        /// <summary>
        /// The path of a project's root folder; a folder path is the root followed by the folder names, each ended by '/'.
        /// </summary>
        private const string ROOT = "/";

        /// <summary>
        /// The role a user must hold to undelete.
        /// </summary>
        private const string ADMINISTRATOR_ROLE_NAME = "Administrator";

        /// <summary>
        /// Comment of a folder recreated to hold an undeleted item, around the item's original location.
        /// </summary>
        private const string LOST_FOUND_COMMENT_PREFIX = "Recreated to restore the deleted item '";
        private const string LOST_FOUND_COMMENT_SUFFIX = "'";

        /// <summary>
        /// Undelete the subtree of the deleted item projectItemDeletedID at its original location;
        /// an ID of zero undeletes the whole project from its deleted root folder.
        /// </summary>
        public ProjectItem UnDeleteProjectSubtree(StudioDbContext dbContext, int userID, String publicProjectID, int projectItemDeletedID, bool reCreateParentPath, bool makeTransaction)
        {
            var user = dbContext.Users.FirstOrDefault(u => u.UserID == userID);
            if (user == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);
            }

            if (!this.IsUserAdmin(user))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            var project = dbContext.Projects.FirstOrDefault(p => p.PublicID == publicProjectID);
            if (project == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOPROJECT);
            }

            var projectItemDeleted = projectItemDeletedID == 0
                ? dbContext.ProjectItemDeleteds.Where(d => d.ProjectID == project.ProjectID && d.HierarchyLevel == 0 && d.DeletedStatus == (int)ProjectItemDeletedStatus.Deleted)
                    .OrderByDescending(d => d.Deleted).FirstOrDefault()
                : dbContext.ProjectItemDeleteds.FirstOrDefault(d => d.ProjectID == project.ProjectID && d.ProjectItemDeletedID == projectItemDeletedID);
            if (projectItemDeleted == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            }

            // The folders above the item: its original location without its own name.
            var location = projectItemDeleted.OriginalLocation ?? string.Empty;
            var parentPath = location.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            parentPath = parentPath.Take(Math.Max(parentPath.Length - 1, 0)).ToArray();

            if (makeTransaction)
            {
                using (var tran = StudioUtilities.CreateTransactionScope())
                {
                    var result = this.ValidateRelativePathUnDeletedProject(dbContext, parentPath, project, reCreateParentPath, publicProjectID, projectItemDeleted);
                    dbContext.SaveChanges();
                    tran.Complete();
                    return result;
                }
            }

            return this.ValidateRelativePathUnDeletedProject(dbContext, parentPath, project, reCreateParentPath, publicProjectID, projectItemDeleted);
        }
    }
}
