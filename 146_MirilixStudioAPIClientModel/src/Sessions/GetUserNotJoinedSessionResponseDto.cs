using Newtonsoft.Json;
using System.Diagnostics;

namespace Mirilix.Studio.API.Client.Model.Sessions
{
    /// <summary>
    /// Same shape as GetUserJoinedSessionResponseDto. UserSessions is null if the key is absent, so
    /// check it before reading Length.
    /// </summary>
    [DebuggerDisplay("GetUserNotJoinedSessionResponseDto {UserSessions.Length}")]
    public class GetUserNotJoinedSessionResponseDto
    {
        [JsonProperty(PropertyName = "UserSessions")]
        public SessionDto[] UserSessions { get; set; }

        /// <summary>
        /// Distance into the database from the offset from the START parameter when using LIMIT. Null is returned when not provided
        /// </summary>
        [JsonProperty(PropertyName = "Count")]
        public long? Count { get; set; }
    }
}
