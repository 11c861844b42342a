/*
 * Treats two properties as equal when name, value and unit all match, and hashes them by XOR of
 * those three members' hashes.
 */
using Brirario.DomainModels.Bim;
using System.Collections.Generic;

namespace NavisworksExportBIM.Metadata
{
	public class PropertiesComparator : EqualityComparer<Property>
	{
		public override bool Equals(Property x, Property y)
		{
			return (x.Name.Equals(y.Name) && x.Value.Equals(y.Value) && x.Unit.Equals(y.Unit));
		}

		public override int GetHashCode(Property obj)
		{
			return obj.Name.GetHashCode() ^ obj.Value.GetHashCode() ^ obj.Unit.GetHashCode();

		}
	}
}
