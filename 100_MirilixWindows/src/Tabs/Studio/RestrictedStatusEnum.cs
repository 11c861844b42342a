/*
 * Restricted attendee statuses with fixed values, where NOT_FOUND is 999, well apart from zero to
 * two.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum RestrictedStatusEnum
    {
        Pending = 0,

        Allow = 1,

        Deny = 2,

        NOT_FOUND = 999
    }
}
