/*
 * Describes one computer record under a license: its identity, key and version, when it was
 * authorized, pinged and modified, and its install and reap flags. LastPing, IpV4 and ReapedOn are
 * nullable, so an absent value stays null.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Computer
    {
        public int SerialNumber { get; set; }

        public String Id { get; set; }

        public String Key { get; set; }

        public String Version { get; set; }

        public DateTime AuthorizedOn { get; set; }

        public String Name { get; set; }

        public DateTime? LastPing { get; set; }

        public int? IpV4 { get; set; }

        public DateTime ModifiedOn { get; set; }

        public Boolean Installed { get; set; }

        public Boolean IgnoreReap { get; set; }

        public String Comment { get; set; }

        public DateTime? ReapedOn { get; set; }
    }
}
