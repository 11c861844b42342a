using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The user's groups and a session's or project's groups. Group names and member emails travel in the
    /// route in the server's REST string encoding.
    /// </summary>
    public partial class AuthenticatedStudioConnection
    {
        public Task<IEnumerable<StudioGroup>> GetGroups()
        {
            return GetGroupsAt("groups");
        }

        public Task<StudioGroup> GetGroup(string groupName)
        {
            return GetGroupAt(GroupRoute(groupName));
        }

        /// <summary>
        /// The session's groups with their members; each group's count is the number of members
        /// the server lists, so getCounts asks nothing more of the server (as for a project's).
        /// </summary>
        public Task<IEnumerable<StudioGroup>> GetSessionGroups(StudioSessionId pId, bool getCounts = false)
        {
            return GetGroupsAt($"sessions/{pId.Value}/groups");
        }

        public Task<StudioGroup> GetSessionGroup(StudioSessionId id, string groupName)
        {
            return GetGroupAt($"sessions/{id.Value}/" + GroupRoute(groupName));
        }

        public Task<IEnumerable<StudioGroup>> GetProjectGroups(StudioProjectId id, bool getCounts = false)
        {
            return GetGroupsAt($"projects/{id.Value}/groups");
        }

        public Task<StudioGroup> GetProjectGroup(StudioProjectId id, string name)
        {
            return GetGroupAt($"projects/{id.Value}/" + GroupRoute(name));
        }

        public Task CreateGroup(StudioGroup group)
        {
            return this.PostAsync("groups", group.ToDto());
        }

        public Task AddGroupMember(string groupName, StudioGroupMember groupMember)
        {
            return this.PostAsync(GroupRoute(groupName) + "/members", groupMember.ToDto());
        }

        public Task RemoveGroupMember(string groupName, string email)
        {
            return this.DeleteAsync(GroupRoute(groupName) + "/members/" + RestStringEncoding.RestStringEncode(email));
        }

        public Task DeleteGroup(string groupName)
        {
            return this.DeleteAsync(GroupRoute(groupName));
        }

        public Task RenameGroup(string pGroupName, string pNewGroupName)
        {
            return this.PutAsync(GroupRoute(pGroupName), new GroupUpdateDto { Name = pNewGroupName });
        }

        private async Task<IEnumerable<StudioGroup>> GetGroupsAt(string route)
        {
            var groups = await this.GetAsync<List<GroupDto>>(route).ConfigureAwait(false);
            return groups.Select(dto => new StudioGroup(dto)).ToList();
        }

        private async Task<StudioGroup> GetGroupAt(string route)
        {
            var dto = await this.GetAsync<GroupDto>(route).ConfigureAwait(false);
            return dto == null ? null : new StudioGroup(dto);
        }

        private static string GroupRoute(string groupName)
        {
            return "groups/" + RestStringEncoding.RestStringEncode(groupName);
        }
    }
}
