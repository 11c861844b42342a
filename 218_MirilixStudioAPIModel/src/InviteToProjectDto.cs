/*
 * Project invitation request, plus the member list returned for a project, where each member is
 * given by display name and email.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class InviteToProjectDto
    {
        public string InviteeEmail { get; set; }
        public string InviteMessage { get; set; }
    }

    public class ProjectMemberResponseDto
    {
        public List<UserDto> ProjectMembers { get; set; }
    }

    public class UserDto
    {
        public string DefaultName { get; set; }    
        public string Email { get; set; }
    }
}
