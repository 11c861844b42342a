namespace Mirilix.Studio.Services.Issues.IssuesCache
{
    /// <summary>
    /// Possible status ids as defined in issues-service
    /// </summary>
    public enum StatusName
    {
        /// <summary>
        /// Order gives the numbers 0 to 4; Unknown catches status names that are not recognised.
        /// </summary>
        Open = 0,
        Pending,
        Disputed,
        Closed,
        Unknown
    }
}
