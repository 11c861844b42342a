namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Stage of a session in the session manager's archiving and deletion passes.
    /// </summary>
    public enum SessionStatusType
    {
        Job = 0,
        Project = 1
    }
}
