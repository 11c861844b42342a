namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Stage of a session in the session manager's archiving and deletion passes, as the session's
    /// status (SessionStatus): Job is an active session, Project an archived one.
    /// </summary>
    public enum SessionStatusType
    {
        Job = 0,
        Project = 2
    }
}
