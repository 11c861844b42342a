/*
 * Studio is 0 and ActiveDirectory is 1, the reverse of SecurityAuthority's order.
 */
namespace Mirilix.Studio.Data.Authentication
{
    public enum UserType
    {
        Studio = 0,
        ActiveDirectory = 1
    }
}
