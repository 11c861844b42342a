/*
 * Pairs a project with an integer PermissionType and a flag saying whether it is allowed.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class ProjectPermission
    {
        public int ProjectID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }
    
        public virtual Project Project { get; set; }
    }
}
