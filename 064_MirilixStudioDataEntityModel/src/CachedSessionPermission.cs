/*
 * Records whether one user is allowed or denied one permission type on one session, with
 * references to both the Session and the User.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class CachedSessionPermission
    {
        public int Id { get; set; }
        public int SessionID { get; set; }
        public int UserID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }

        public virtual Session Session { get; set; }
        public virtual User User { get; set; }
    }
}
