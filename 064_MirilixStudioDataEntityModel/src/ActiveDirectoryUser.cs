/*
 * Holds one directory account's identifiers, display name and email with an integer ID, plus
 * references to a User and a DomainConfiguration; the class only stores values.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class ActiveDirectoryUser
    {
        public int UserID { get; set; }
        public Guid UserGuid { get; set; }
        public string UserPrincipalName { get; set; }
        public string NTAccountName { get; set; }
        public string SamAccountName { get; set; }
        public int ConfigID { get; set; }
        public string DisplayName { get; set; }
        public string DomainEmail { get; set; }
        /// <summary>
        /// Non-nullable, so an instance never set otherwise holds DateTime.MinValue.
        /// </summary>
        public DateTime NextDirectorySync { get; set; }
    
        public virtual User User { get; set; }
        public virtual DomainConfiguration DomainConfiguration { get; set; }
    }
}
