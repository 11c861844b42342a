/*
 * Holds a property list and a property-set list, both created empty at construction and never
 * reassigned.
 */
using Brirario.DomainModels.Bim;
using System.Collections.Generic;

namespace NavisworksExportBIM.Metadata
{
	class PropertiesContainer
	{
		public PropertiesContainer()
		{
			props = new List<Property>();
			propSets = new List<PropertySet>();
		}

		public List<Property> props { get; }
		public List<PropertySet> propSets { get; }
	}
}
