/*
 * Caches one integer permission value for each project, user and project item, with references to
 * all three related entities.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class CachedProjectFolderPermission
    {
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public int ProjectItemID { get; set; }
        public int Permission { get; set; }
    
        public virtual Project Project { get; set; }
        public virtual ProjectItem ProjectItem { get; set; }
        public virtual User User { get; set; }
    }
}
