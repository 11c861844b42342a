/*
 * Session shapes returned by the server: the result of creating or updating a session, which carry
 * identical members, and a session as listed, whose times are long numbers rather than DateTime.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class SessionCreateResponseDto
    {
        public string PublicID { get; set; }
        public string Name { get; set; }
        public int Permission { get; set; }
        public int Notification { get; set; }
        public int Type { get; set; }
        public int Version { get; set; }

        /// <summary>
        /// ContentHost comes back in the response but isn't among the create request's members.
        /// </summary>
        public string ContentHost { get; set; }

        public DateTime Created { get; set; }
    }

    public class SessionDto
    {
        public string AttendeeName { get; set; }
        public long? ExpirationDate { get; set; }
        public long LastActivity { get; set; }
        public long LastConnected { get; set; }
        public string Name { get; set; }
        public int Owner { get; set; }
        public string PublicID { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// Version and Type are nullable here but plain integers in the create and update
        /// responses, so read them with a fallback.
        /// </summary>
        public int? Version { get; set; }
        public int? Type { get; set; }
        public long? SessionEndDate { get; set; }
    }

    public class SessionUpdateResponseDto
    {
        public string PublicID { get; set; }
        public string Name { get; set; }
        public int Permission { get; set; }
        public int Notification { get; set; }
        public int Type { get; set; }
        public int Version { get; set; }

        public string ContentHost { get; set; }

        public DateTime Created { get; set; }
    }
}
