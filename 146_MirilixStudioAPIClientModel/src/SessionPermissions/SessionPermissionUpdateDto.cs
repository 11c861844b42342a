namespace Mirilix.Studio.API.Client.Model.SessionPermissions
{
    using Mirilix.Studio.API.Model;
    using Newtonsoft.Json;

    /// <summary>
    /// One update per permission Type. Allow is a RESTPermissionSetting here, not the bool that
    /// PermissionDto carries.
    /// </summary>
    public class SessionPermissionUpdateDto
    {
        /// <summary>
        /// The type of permission corresponding to the SessionPermissionDto.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public int Type { get; set; }

        /// <summary>
        /// The permission setting to apply for the given type.
        /// </summary>
        [JsonProperty(PropertyName = "Allow")]
        public RESTPermissionSetting Allow { get; set; }
    }
}
