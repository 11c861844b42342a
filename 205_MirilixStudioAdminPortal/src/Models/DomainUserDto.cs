using System;
using System.ComponentModel.DataAnnotations;

namespace Mirilix.Studio.AdminPortal.Models 
{
    /// <summary>
    /// A user from LDAP or AD
    /// </summary>
    public class DomainUserDto
    {
        /// <summary>
        /// Gets or sets the user GUID.
        /// </summary>
        /// <value>
        /// The user GUID.
        /// </value>
        [Required]
        public Guid UserGuid { get; set; }
        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        [Required]
        public string DisplayName { get; set; }
        /// <summary>
        /// Gets or sets the domain email.
        /// </summary>
        /// <value>
        /// The domain email.
        /// </value>
        [Required]
        public string DomainEmail { get; set; }
        /// <summary>
        /// Gets or sets the name of the user principal.
        /// </summary>
        /// <value>
        /// The name of the user principal.
        /// </value>
        public string UserPrincipalName { get; set; }
        /// <summary>
        /// Gets or sets the name of the NT account.
        /// </summary>
        /// <value>
        /// The name of the NT account.
        /// </value>
        public string NTAccountName { get; set; }
        /// <summary>
        /// Gets or sets the name of the sam account.
        /// </summary>
        /// <value>
        /// The name of the sam account.
        /// </value>
        public string SamAccountName { get; set; }
        /// <summary>
        /// Gets or sets the configuration ID.
        /// </summary>
        /// <value>
        /// The configuration ID.
        /// </value>
        // ReSharper disable once InconsistentNaming
        public int ConfigID { get; set; }
        /// <summary>
        /// Gets or sets the UTC offset of this user (affected by day light savings). Can be cached and used to so we don't need to call into active directory on every user page load.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public int Offset { get; set; }
    }
}
