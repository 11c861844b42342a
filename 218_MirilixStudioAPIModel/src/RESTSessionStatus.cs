namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The raw session status codes of ProjectSessionsResponseDto.Status (the server's session states, in the
    /// order of the SDK's StudioSessionInfo.SessionStatus).
    /// </summary>
    public static class RESTSessionStatus
    {
        public const int Active = 0;
        public const int Suspended = 1;
        public const int Archived = 2;
        public const int Finalizing = 3;
        public const int Deleted = 4;
        public const int Purged = 5;
    }
}
