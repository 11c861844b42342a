namespace Mirilix.Studio.AdminPortal.Models
{
    /// <summary>
    /// The types of permissions administrators may modify
    /// </summary>
    public enum PermissionType
    {
        /// <summary>
        /// Default permissions that administrators can grant to new users.
        /// </summary>
        ServerAccess,

        CreateProject,

        CreateSession
    }
}
