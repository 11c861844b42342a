/*
 * Holds a ProjectID, FolderID and int Permission, with references to a Project and a ProjectItem.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectFolderPermission
    {
        public int ProjectID { get; set; }
        public int FolderID { get; set; }
        public int Permission { get; set; }

        public virtual Project Project { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
    }
}
