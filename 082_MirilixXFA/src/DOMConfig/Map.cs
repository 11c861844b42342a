/*
 * Holds a map element's two lists of mappings, the equate and equateRange children; each list is
 * built empty at construction, so its getter never returns null.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <map>
    [DOMXFAName("map")]
    internal class Map : ConfigurationElement
    {
        /// <summary>
        /// Equate entries carry from, to and force; EquateRange entries carry from, to and
        /// unicodeRange.
        /// </summary>
        [XFAXMLChild("equate")] private Children<Equate> equates = new Children<Equate>();

        [XFAXMLChild("equateRange")] private Children<EquateRange> equateRanges = new Children<EquateRange>();

        public Map(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Map() : this(null)
        {
        }

        public Children<Equate> Equates
        {
            get => equates;
        }

        public Children<EquateRange> EquateRanges
        {
            get => equateRanges;
        }
    }
}
