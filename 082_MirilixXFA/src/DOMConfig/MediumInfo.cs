/*
 * Represents a mediumInfo element whose only sub-element is a map of equates.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <mediumInfo>
    [DOMXFAName("mediumInfo")]
    internal class MediumInfo : ConfigurationElement
    {
        /// <summary>
        /// Public, so this field can be read or set directly as well as read through the Map
        /// getter.
        /// </summary>
        [XFAXMLElement("map")] public Map map;

        public MediumInfo(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public MediumInfo() : this(null)
        {
        }

        public Map Map
        {
            get => map;
        }
    }
}
