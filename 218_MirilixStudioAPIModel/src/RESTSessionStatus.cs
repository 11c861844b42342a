namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The raw session status codes of ProjectSessionsResponseDto.Status that the clients read (the server's session
    /// states, as the SDK's StudioSessionInfo.SessionStatus numbers them).
    /// </summary>
    public static class RESTSessionStatus
    {
        public const int Active = 0;
    }
}
