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
        public async Task<IEnumerable<StudioGroup>> GetGroups()
        {
            var groups = await this.GetAsync<List<GroupDto>>("groups").ConfigureAwait(false);
            return groups.Select(dto => new StudioGroup(dto)).ToList();
        }

        public async Task<StudioGroup> GetGroup(string groupName)
        {
            var dto = await this.GetAsync<GroupDto>("groups/" + RestStringEncoding.RestStringEncode(groupName)).ConfigureAwait(false);
            return dto == null ? null : new StudioGroup(dto);
        }

        /// <summary>
        /// The session's groups with their members; each group's count is the number of members
        /// the server lists, so getCounts asks nothing more of the server (as for a project's).
        /// </summary>
        public async Task<IEnumerable<StudioGroup>> GetSessionGroups(StudioSessionId pId, bool getCounts = false)
        {
            var groups = await this.GetAsync<List<GroupDto>>($"sessions/{pId.Value}/groups").ConfigureAwait(false);
            return groups.Select(dto => new StudioGroup(dto)).ToList();
        }

        public async Task<StudioGroup> GetSessionGroup(StudioSessionId id, string groupName)
        {
            var dto = await this.GetAsync<GroupDto>($"sessions/{id.Value}/groups/" + RestStringEncoding.RestStringEncode(groupName)).ConfigureAwait(false);
            return dto == null ? null : new StudioGroup(dto);
        }

        public async Task<IEnumerable<StudioGroup>> GetProjectGroups(StudioProjectId id, bool getCounts = false)
        {
            var groups = await this.GetAsync<List<GroupDto>>($"projects/{id.Value}/groups").ConfigureAwait(false);
            return groups.Select(dto => new StudioGroup(dto)).ToList();
        }

        public async Task<StudioGroup> GetProjectGroup(StudioProjectId id, string name)
        {
            var dto = await this.GetAsync<GroupDto>($"projects/{id.Value}/groups/" + RestStringEncoding.RestStringEncode(name)).ConfigureAwait(false);
            return dto == null ? null : new StudioGroup(dto);
        }

        public Task CreateGroup(StudioGroup group)
        {
            return this.PostAsync("groups", group.ToDto());
        }

        public Task AddGroupMember(string groupName, StudioGroupMember groupMember)
        {
            return this.PostAsync("groups/" + RestStringEncoding.RestStringEncode(groupName) + "/members", groupMember.ToDto());
        }

        public Task RemoveGroupMember(string groupName, string email)
        {
            return this.DeleteAsync("groups/" + RestStringEncoding.RestStringEncode(groupName) + "/members/" + RestStringEncoding.RestStringEncode(email));
        }

        public Task DeleteGroup(string groupName)
        {
            return this.DeleteAsync("groups/" + RestStringEncoding.RestStringEncode(groupName));
        }

        public Task RenameGroup(string pGroupName, string pNewGroupName)
        {
            return this.PutAsync("groups/" + RestStringEncoding.RestStringEncode(pGroupName), new GroupUpdateDto { Name = pNewGroupName });
        }
    }
}
