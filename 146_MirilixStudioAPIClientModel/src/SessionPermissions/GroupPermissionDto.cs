/*
 * Names a group and lists its permission entries. SessionPermissionDto holds a list of these next
 * to its session-wide and per-user permissions.
 */
namespace Mirilix.Studio.API.Client.Model.SessionPermissions
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using Newtonsoft.Json;

    [DebuggerDisplay("GroupPermissionDto: {Name}, {Permissions.Count} permissions")]
    public class GroupPermissionDto
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Permissions")]
        public List<PermissionDto> Permissions { get; set; }
    }
}
