/*
 * Represents a pdfa element with four sub-elements: amd, conformance, includeXDPContent and part.
 * Amd and part keep their text as strings, while conformance and includeXDPContent read theirs as
 * enum values.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <pdfa>
    [DOMXFAName("pdfa")]
    internal class Pdfa : ConfigurationElement
    {
        [XFAXMLElement("amd")] private Amd amd;

        /// <summary>
        /// Conformance parses into ConformanceContent, and IncludeXDPContent parses into
        /// BinaryValue, as most of the permission flags do.
        /// </summary>
        [XFAXMLElement("conformance")] private Conformance conformance;

        [XFAXMLElement("includeXDPContent")] private IncludeXDPContent includeXDPContent;

        [XFAXMLElement("part")] private Part part;

        public Pdfa(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Pdfa() : this(null)
        {
        }

        public Amd Amd
        {
            get => amd;
        }

        public Conformance Conformance
        {
            get => conformance;
        }

        public IncludeXDPContent IncludeXDPContent
        {
            get => includeXDPContent;
        }

        public Part Part
        {
            get => part;
        }
    }
}
