/*
 * Lists the permission entries for one user and carries that user's email and name. It appears in
 * the UserPermissions list of SessionPermissionDto.
 */
namespace Mirilix.Studio.API.Client.Model.SessionPermissions
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using Newtonsoft.Json;

    [DebuggerDisplay("UserPermissionDto: {Name}, {Permissions.Count} permissions")]
    public class UserPermissionDto
    {
        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Permissions")]
        public List<PermissionDto> Permissions { get; set; }
    }
}
