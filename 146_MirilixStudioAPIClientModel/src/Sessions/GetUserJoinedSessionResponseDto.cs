namespace Mirilix.Studio.API.Client.Model.Sessions
{
    using System.Diagnostics;
    using Newtonsoft.Json;

    /// <summary>
    /// UserSessions stays null when the response omits it, so check it before iterating.
    /// </summary>
    [DebuggerDisplay("GetUserJoinedSessionResponseDto {UserSessions.Length}")]
    public class GetUserJoinedSessionResponseDto
    {
        [JsonProperty(PropertyName = "UserSessions")]
        public SessionDto[] UserSessions { get; set; }

        /// <summary>
        /// Distance into the database from the offset from the START parameter when using LIMIT.
        /// Null is returned when not provided.
        /// </summary>
        [JsonProperty(PropertyName = "Count")]
        public long? Count { get; set; }
    }
}
