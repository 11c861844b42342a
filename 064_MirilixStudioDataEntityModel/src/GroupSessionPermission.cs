/*
 * Records whether a group is allowed or denied one permission type in a session, keyed by both
 * IDs.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public class GroupSessionPermission
    {
        public int GroupID{ get; set; }
        public int SessionID{ get; set; }
        public int PermissionType{ get; set; }
        public bool Allow{ get; set; }
        public virtual Group Group{ get; set; }
        public virtual Session Session{ get; set; }
    }
}
