namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Names of the e-mail templates the system's own notifications are queued under.
    /// </summary>
    public static class SystemEmailNotificationPurposeSys
    {
        public const string ProjectChange = "ProjectChange";
    }
}
