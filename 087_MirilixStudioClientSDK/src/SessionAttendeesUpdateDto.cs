using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The access of several session attendees, changed in one request.
    /// </summary>
    public class SessionAttendeesUpdateDto
    {
        /// <summary>
        /// One attendee's new access (SessionRestrictedStatus as its number) and, for an attendee
        /// whose markups are handed on, the user who takes them.
        /// </summary>
        public class SessionAttendee
        {
            public SessionAttendee(string email, int restrictedStatus, int? markupAssigneeId)
            {
                Email = email;
                RestrictedStatus = restrictedStatus;
                MarkupAssigneeId = markupAssigneeId;
            }

            public string Email { get; set; }
            public int RestrictedStatus { get; set; }
            public int? MarkupAssigneeId { get; set; }
        }

        public SessionAttendeesUpdateDto(List<SessionAttendee> attendees)
        {
            Attendees = attendees;
        }

        public List<SessionAttendee> Attendees { get; set; }
    }
}
