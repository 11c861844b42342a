/*
 * Names a group and a member by email; IsGroupMember true adds, false removes.
 */
namespace Mirilix.Studio.Data
{
    public class UpdateGroupMembershipRequest
    {
        public string UserToken { get; set; }
        public string GroupName { get; set; }
        public string MemberEmail { get; set; }
        public bool IsGroupMember { get; set; }
    }
}
