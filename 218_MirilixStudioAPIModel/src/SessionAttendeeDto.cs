/*
 * Session attendee shapes: a full attendee record, a status-message update and an access update
 * whose nullable field may be left out.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionAttendeeDto
    {
        public string DefaultName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Host, Self, RestrictedStatus and Status are ints rather than bools or enums.
        /// </summary>
        public int Host { get; set; }
        public int RestrictedStatus { get; set; }
        public int Self { get; set; }
        public string SessionName { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        public int UserID { get; set; }
    }

    public class SessionAttendeeStatusUpdateDto
    {
        public string StatusMessage { get; set; }
    }

    public class SessionAttendeeUpdateDto
    {
        public int? AttendeeAccess { get; set; }
    }
}
