/*
 * Session update request; every field is nullable, so each can be omitted.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionUpdateDto
    {
        public bool? RestrictAttendees { get; set; }
        public string SessionName { get; set; }
        public int? SessionPermissions { get; set; }
        public bool? EmailNotifications { get; set; }
        public long? ExpirationDate { get; set; }
    }
}
