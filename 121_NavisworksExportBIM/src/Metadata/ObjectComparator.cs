using Brirario.DomainModels.Bim;
using System.Collections.Generic;

namespace NavisworksExportBIM.Metadata
{
	public class ObjectComparator : EqualityComparer<BimObject>
	{
		/// <summary>
		/// Objects are equal by SourceId alone, and a null SourceId on the first argument throws.
		/// The hash also uses SourceId alone.
		/// </summary>
		public override bool Equals(BimObject first, BimObject second)
		{
			return first.SourceId.Equals(second.SourceId);
		}

		public override int GetHashCode(BimObject bimObject)
		{
			return bimObject.SourceId.GetHashCode();

		}
	}
}
