namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The session's type as stored: 1 when attendees are restricted.
    /// </summary>
    public enum SessionType
    {
        Public = 0,
        Private = 1
    }

    /// <summary>
    /// How far the archive and delete notices of a session have gone; 0 leaves it open to later notices.
    /// </summary>
    public enum SessionNotificationStages
    {
        None = 0
    }
}
