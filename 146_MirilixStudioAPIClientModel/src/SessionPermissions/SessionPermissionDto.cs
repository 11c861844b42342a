/*
 * Collects a session's permissions under its public session ID. It holds a session-wide list of
 * entries plus per-user and per-group lists, and each of those wraps its own permission entries.
 */
namespace Mirilix.Studio.API.Client.Model.SessionPermissions
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class SessionPermissionDto
    {
        [JsonProperty(PropertyName = "PublicSessionID")]
        public string PublicSessionID { get; set; }

        [JsonProperty(PropertyName = "Permissions")]
        public List<PermissionDto> Permissions { get; set; }

        [JsonProperty(PropertyName = "UserPermissions")]
        public List<UserPermissionDto> UserPermissions { get; set; }

        [JsonProperty(PropertyName = "GroupPermissions")]
        public List<GroupPermissionDto> GroupPermissions { get; set; }
    }
}
