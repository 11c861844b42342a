/*
 * Three session expiration email kinds (reminder, ended, renewed), numbered 0 to 2.
 */
namespace Mirilix.Studio.Data
{
    public enum ExpirationEmailType
    {
        Reminder,
        Ended,
        Renewed
    }
}
