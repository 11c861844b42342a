/*
 * Identifies one directory group by Guid, distinguished name and group name, and ties it to its
 * DomainConfiguration through ConfigID.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public partial class DomainGroup
    {
        public int Id { get; set; }
        public System.Guid Guid { get; set; }
        public string DistinguishedName { get; set; }
        public int ConfigID { get; set; }
        public string GroupName { get; set; }

        public virtual DomainConfiguration DomainConfiguration { get; set; }
    }
}
