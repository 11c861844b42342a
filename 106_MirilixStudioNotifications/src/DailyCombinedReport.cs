/*
 * Declares a public report class with no members and no explicit base type.
 */
namespace Mirilix.Studio.Notifications
{
    public class DailyCombinedReport
    {
    }
}
