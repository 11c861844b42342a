using System;

namespace DradeZa.Security
{
    /// <summary>
    /// Define the standard PDF document protections.
    /// </summary>
    public class SecurityOptionsStandard : ISecurityOptions
    {
        /// <summary>
        ///     Gets the PDF filter required for this security option set.
        /// </summary>
        public string Filter => "Standard";

        /// <summary>
        ///     The encryption length and algorithm.
        /// </summary>
        public EncryptionLevelEnum EncryptionLevel { get; set; }

        /// <summary>
        ///     Gets or sets the owner password.
        /// </summary>
        public string OwnerPassword { get; set; }

        /// <summary>
        ///     Gets or sets the user password.
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        ///     Gets or sets the document privileges flags.
        /// </summary>
        public PrivilegesFlags Flags { get; set; }
    }
}
