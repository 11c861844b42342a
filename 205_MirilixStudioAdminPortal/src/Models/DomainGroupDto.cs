/*
 * Carries a group's GUID, common name and distinguished name; no logic.
 */
using System;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class DomainGroupDto
    {
        public Guid Guid { get; set; }
        public string CommonName { get; set; }
        public string DistinguishedName { get; set; }
    }
}
