/*
 * Attendee access decision codes; Unknown sits far apart at 999.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTRestrictedUserStatus
    {
        Pending = 0,
        Allow = 1,
        Deny = 2,
        Unknown = 999,
    }
}
