/*
 * Records whether an integer permission type is allowed for one session, linked back to it.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class SessionPermission
    {
        public int SessionID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }
    
        public virtual Session Session { get; set; }
    }
}
