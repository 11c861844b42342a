/*
 * Ties a project, user and folder ID to an integer permission value, with links to the related
 * project, project item and user.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectUserFolderPermission
    {
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public int FolderID { get; set; }
        public int Permission { get; set; }

        public virtual Project Project { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
        public virtual User User { get; set; }
    }
}
