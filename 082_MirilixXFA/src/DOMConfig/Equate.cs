/*
 * Declares two entry types for a font map, equate and equateRange, each a node whose attributes
 * are tagged for XML and read through getters. Equate carries from, to and force, and EquateRange
 * carries from, to and unicodeRange in place of force.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <equate>
    internal class Equate : ConfigurationElement
    {
        /// <summary>
        /// No initial value is given, unlike Area's level, so each attribute reads as the type's
        /// default until it is set.
        /// </summary>
        [XFAXMLProperty("from")] private CData from;

        [XFAXMLProperty("to")] private CData to;

        [XFAXMLProperty("force")] private CData force;

        public Equate(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Equate() : this(null)
        {
        }

        public CData From
        {
            get => from;
        }

        public CData To
        {
            get => to;
        }

        public CData Force
        {
            get => force;
        }
    }

    // Declares <equateRange>
    internal class EquateRange : ConfigurationElement
    {
        /// <summary>
        /// Map collects these in its equateRanges list, alongside the plain equates.
        /// </summary>
        [XFAXMLProperty("from")] private CData from;

        [XFAXMLProperty("to")] private CData to;

        [XFAXMLProperty("unicodeRange")] private CData unicodeRange;

        public EquateRange(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public EquateRange() : this(null)
        {
        }

        public CData From
        {
            get => from;
        }

        public CData To
        {
            get => to;
        }

        public CData UnicodeRange
        {
            get => unicodeRange;
        }
    }
}
