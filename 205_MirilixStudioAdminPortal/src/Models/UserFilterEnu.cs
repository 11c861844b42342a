/*
 * Lists the user filtering modes, with Unspecified as the default value.
 */
namespace Mirilix.Studio.AdminPortal.Models
{
    public enum UserFilterEnu
    {
        Unspecified,

        AllUsers,

        MappedUsers,

        UnmappedStudioUsers,

        UnmappedDomainUsers
    }
}
