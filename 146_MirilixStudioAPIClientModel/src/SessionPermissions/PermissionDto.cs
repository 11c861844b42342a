/*
 * Defines one permission entry: a numeric permission type and whether it is allowed. Session, user
 * and group permission lists all use it.
 */
namespace Mirilix.Studio.API.Client.Model.SessionPermissions
{
    using System.Diagnostics;
    using Newtonsoft.Json;

    [DebuggerDisplay("PermissionDto: {Type}: {Allow}")]
    public class PermissionDto
    {
        [JsonProperty(PropertyName = "Type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "Allow")]
        public bool Allow { get; set; }
    }
}
