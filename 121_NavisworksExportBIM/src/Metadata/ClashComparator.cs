/*
 * Treats two clashes as equal when their ClashId values are equal, and hashes by ClashId, so sets
 * and dictionaries deduplicate clashes by id.
 */
using Brirario.DomainModels.Clashes;
using System;
using System.Collections.Generic;

namespace NavisworksExportBIM.Metadata
{
    public class ClashComparator : EqualityComparer<Clash>
    {
        public override bool Equals(Clash first, Clash second)
        {
            return first.ClashId.Equals(second.ClashId);
        }

        public override int GetHashCode(Clash clash)
        {
            return clash.ClashId.GetHashCode();
        }
    }
}
