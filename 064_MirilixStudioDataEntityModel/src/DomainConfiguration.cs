/*
 * Holds the LDAP provider, domain name and principal credentials for one directory domain, flags
 * for excluding disabled accounts and for using groups, and the DomainGroup and
 * ActiveDirectoryUser records linked to it.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class DomainConfiguration
    {
        public DomainConfiguration()
        {
            // Both collections start empty, so groups and users can be added to a new
            // configuration directly.
            this.DomainGroup = new HashSet<DomainGroup>();
            this.ActiveDirectoryUser = new HashSet<ActiveDirectoryUser>();
        }

        public int ConfigID { get; set; }
        public string LdapProvider { get; set; }
        public string DomainName { get; set; }
        public string PrincipalName { get; set; }
        public string PrincipalPassword { get; set; }
        public bool ExcludeDisabledAccounts { get; set; }
        public bool UseGroups { get; set; }

        public virtual ICollection<DomainGroup> DomainGroup { get; set; }
        public virtual ICollection<ActiveDirectoryUser> ActiveDirectoryUser { get; set; }
    }
}
