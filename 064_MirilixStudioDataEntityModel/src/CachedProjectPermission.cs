/*
 * Records whether one user is allowed or denied one permission type on one project, with
 * references to both the Project and the User.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class CachedProjectPermission
    {
        public int Id { get; set; }
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }

        public virtual Project Project { get; set; }
        public virtual User User { get; set; }
    }
}
