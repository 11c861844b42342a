/*
 * Records, for one Attendee, whether a numbered PermissionType is allowed; AttendeeID and Attendee
 * are set independently.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class UserSessionPermission
    {

        public UserSessionPermission()
        {
        }
    
        public int AttendeeID { get; set; }
        public int PermissionType { get; set; }
        public bool Allow { get; set; }
    
        public virtual Attendee Attendee { get; set; }
    }
}
