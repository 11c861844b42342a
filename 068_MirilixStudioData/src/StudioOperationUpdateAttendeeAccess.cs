/*
 * Carries the input and output of a change to one attendee's access in a session: the request
 * names the acting user, the session, the attendee and the new status, and the response returns an
 * attendee email.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;

#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    public class UpdateAttendeeAccessRequest
    {
        public String UserEmail { get; set; }
        public String PublicSessionID { get; set; }
        public String AttendeeEmail { get; set; }
        public Int32 AttendeeUserID { get; set; }
        public RestrictedUserStatus AttendeeAccess { get; set; }
    }

    public class UpdateAttendeeAccessResponse
    {
        public String AttendeeEmail { get; set; }
    }
}
