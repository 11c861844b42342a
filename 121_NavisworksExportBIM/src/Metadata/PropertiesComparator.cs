using Brirario.DomainModels.Bim;
using System.Collections.Generic;

namespace NavisworksExportBIM.Metadata
{
	public class PropertiesComparator : EqualityComparer<Property>
	{
		/// <summary>
		/// Equal only when Name, Value and Unit all match ordinally. A null member throws
		/// NullReferenceException. The XOR hash uses the same three fields.
		/// </summary>
		public override bool Equals(Property x, Property y)
		{
			Property obj1 = (Property)x;
			Property obj2 = (Property)y;
			return (obj1.Name.Equals(obj2.Name) && obj1.Value.Equals(obj2.Value) && obj1.Unit.Equals(obj2.Unit));
		}

		public override int GetHashCode(Property obj)
		{
			Property obj2 = (Property)obj;
			return obj2.Name.GetHashCode() ^ obj2.Value.GetHashCode() ^ obj2.Unit.GetHashCode();

		}
	}
}
