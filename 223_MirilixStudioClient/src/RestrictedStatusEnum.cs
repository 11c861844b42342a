/*
 * Statuses Pending, Allow and Deny, plus NOT_FOUND with a value set apart.
 */
namespace Mirilix.Studio.Client
{
    public enum RestrictedStatusEnum
    {
        Pending = 0,
        Allow = 1,
        Deny = 2,
        NOT_FOUND = 999
    }
}
