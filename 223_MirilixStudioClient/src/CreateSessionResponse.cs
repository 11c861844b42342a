/*
 * Holds the data returned when a session is created, such as its ID, name, attendee and
 * notification settings, content host, version and creation date.
 */
using System;

namespace Mirilix.Studio.Client
{
    public class CreateSessionResponse
    {
        public string SessionID { get; set; }
        public string SessionName { get; set; }
        public string AttendeeName { get; set; }
        public bool RestrictAttendees { get; set; }
        public bool EmailNotifications { get; set; }
        public string ContentHost { get; set; }
        public int Version { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable, so a response may carry no permissions value at all.
        /// </summary>
        public Int32? Permissions { get; set; }
    }
}
