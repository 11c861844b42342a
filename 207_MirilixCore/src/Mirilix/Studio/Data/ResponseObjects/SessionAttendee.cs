/*
 * Holds one session attendee as plain settable properties: a user ID, a default name and a session
 * name, email, a status message, and integer status, host, restricted-status and self values.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class SessionAttendee
    {
        public int UserID { get; set; }
        public string DefaultName { get; set; }
        public string SessionName { get; set; }
        public int Status { get; set; }
        public string Email { get; set; }
        public int Host { get; set; }
        public int RestrictedStatus { get; set; }
        public int Self { get; set; }
        public string StatusMessage { get; set; }
    }
}
