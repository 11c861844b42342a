/*
 * An attendee's user ID, names, email and status fields from a session, with Host,
 * RestrictedStatus and Self held as int values.
 */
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
