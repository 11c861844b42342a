namespace Mirilix.Studio.API.Client.Model.Projects
{
    using System;
    using System.Diagnostics;
    using Mirilix.Studio.API.Model;
    using Newtonsoft.Json;

    /// <summary>
    /// The projects the user may join but has not joined. UserProjects stays null when the response omits it.
    /// </summary>
    [DebuggerDisplay("GetUserNotJoinedProjectResponseDto {UserProjects.Length}")]
    public class GetUserNotJoinedProjectResponseDto
    {
        [JsonProperty(PropertyName = "UserProjects")]
        public Project[] UserProjects { get; set; }

        [JsonProperty(PropertyName = "Count")]
        public long? Count { get; set; }

        public class Project
        {
            public string PublicID { get; set; }
            public string Name { get; set; }
            public string OwnerEmail { get; set; }
            public DateTime Created { get; set; }
            public Guid? Guid { get; set; }
            public UserAccessControlModeEnum AccessControlMode { get; set; }
            public int? PermissionVersion { get; set; }
        }
    }
}
