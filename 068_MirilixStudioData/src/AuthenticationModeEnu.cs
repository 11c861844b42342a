namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The numeric values are explicit, so reordering the members does not change stored or
    /// compared values.
    /// </summary>
    public enum AuthenticationModeEnu
    {
        /// <summary>
        /// (Default value) The user should log in solely using its AD credentials;
        /// i.e. no Studio credentials will be allowed/created for said user
        /// </summary>
        ActiveDirectoryCredentialsOnly = 0,
        /// <summary>
        /// The user can only log in (and interact as necessary) using its Studio credentials;
        /// i.e. no AD credentials will be allowed/used on the Studio system
        /// </summary>
        StudioCredentialsOnly = 1,
        /// <summary>
        /// The user can auth with both its Studio as well as its AD credentials (e.g. mapped-user);
        /// in other words, Studio credentials will be allowed/created alongside AD ones
        /// </summary>
        MixedModeCredentials = 2
    }
}
