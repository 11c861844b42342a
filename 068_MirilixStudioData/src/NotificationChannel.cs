namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The properties a user's notification subscription watches.
    /// </summary>
    public static class NotificationChannel
    {
        /// <summary>
        /// A project's activity, watched by the project's ID.
        /// </summary>
        public const string ProjectActivity = "ProjectID";
    }
}
