/*
 * Holds one group's GUID, distinguished name, group name, server profile number and create flag.
 */
using System;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class DomainGroupModel
    {
        public Guid Guid { get; set; }
        public string DistinguishedName { get; set; }
        public string GroupName { get; set; }
        public int ServerProfile { get; set; }
        public bool Create { get; set; }
    }
}
