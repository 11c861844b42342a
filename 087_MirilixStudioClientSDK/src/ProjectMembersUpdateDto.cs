using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The access of several project members, changed in one request.
    /// </summary>
    public class ProjectMembersUpdateDto
    {
        /// <summary>
        /// One member's new access (SessionRestrictedStatus as its number).
        /// </summary>
        public class ProjectMember
        {
            public ProjectMember(string email, int restrictedStatus)
            {
                Email = email;
                RestrictedStatus = restrictedStatus;
            }

            public string Email { get; set; }
            public int RestrictedStatus { get; set; }
        }

        public ProjectMembersUpdateDto(List<ProjectMember> members)
        {
            Members = members;
        }

        public List<ProjectMember> Members { get; set; }
    }
}
