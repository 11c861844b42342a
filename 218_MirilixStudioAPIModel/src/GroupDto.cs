/*
 * A named group with its member list, each member a GroupUserDto.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class GroupDto
    {
        public string Name { get; set; }
        public List<GroupUserDto> GroupMembers { get; set; }
    }
}
