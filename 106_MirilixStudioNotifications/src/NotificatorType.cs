/*
 * Holds the notificator type name used by the rule rows, matching the literal Get reports.
 */
namespace Mirilix.Studio.Notifications
{
    public static class NotificatorType
    {
        public const string EMAIL = "email";
    }
}
