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
			Property property1 = x;
			Property property2 = y;
			return (property1.Name.Equals(property2.Name) && property1.Value.Equals(property2.Value) && property1.Unit.Equals(property2.Unit));
		}

		public override int GetHashCode(Property obj)
		{
			Property property = obj;
			return property.Name.GetHashCode() ^ property.Value.GetHashCode() ^ property.Unit.GetHashCode();

		}
	}
}
