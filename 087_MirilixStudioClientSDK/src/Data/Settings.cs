using System;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// User access setting
    /// </summary>
    public class UserAccessSetting
    {
        /// <summary>
        /// The participant's email.
        /// </summary>
        public String UserEmail { get; set; }

        /// <summary>
        /// The participant's <see cref="RestrictedUserStatus"/> access level.
        /// </summary>
        public RestrictedUserStatus Status { get; set; }
    }

    /// <summary>
    /// Configuration setting
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Setting name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Setting value
        /// </summary>
        public String Value { get; set; }
    }
}
