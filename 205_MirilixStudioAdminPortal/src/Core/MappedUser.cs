/*
 * Plain data holder for one user's integer and GUID identifiers and several email and account-name
 * strings, with no validation.
 */
using System;

namespace Mirilix.Studio.AdminPortal.Core
{
    public class MappedUser
    {
        /// <summary>
        /// Unset properties keep language defaults: zero, Guid.Empty or null.
        /// </summary>
        public int UserID { get; set; }
        public Guid UserGuid { get; set; }
        public string UserEmail { get; set; }
        public string DomainEmail { get; set; }
        public string DisplayName { get; set; }
        public string NTAccountName { get; set; }
        public string SamAccountName { get; set; }
        public string UserPrincipalName { get; set; }
    }
}
