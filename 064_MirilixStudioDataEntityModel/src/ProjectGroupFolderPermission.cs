/*
 * Holds a ProjectID, GroupID, FolderID and int Permission, with references to a Group, a Project
 * and a ProjectItem, all as plain settable properties.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectGroupFolderPermission
    {
        public int ProjectID { get; set; }
        public int GroupID { get; set; }
        public int FolderID { get; set; }
        public int Permission { get; set; }

        public virtual Group Group { get; set; }
        public virtual Project Project { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
    }
}
