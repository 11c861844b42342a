using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that defines which type of object is in a generic org unit type box.
    /// </summary>
    public enum OrganizationUnitType
    {
        /// <summary>
        /// The localized description keys match the member names, so renaming a member also means
        /// renaming its resource key.
        /// </summary>
        [LocalizableDescription("User")]
        User,
        [LocalizableDescription("RestrictedUser")]
        RestrictedUser,
        [LocalizableDescription("Group")]
        Group,
        [LocalizableDescription("SessionGroup")]
        SessionGroup,
        [LocalizableDescription("ProjectGroup")]
        ProjectGroup,
        [LocalizableDescription("DefaultPermissions")]
        DefaultPermissions,
        [LocalizableDescription("DefaultPermissionsAllUsers")]
        DefaultPermissionsAllUsers,
        [LocalizableDescription("Contact")]
        Contact
    }
}
