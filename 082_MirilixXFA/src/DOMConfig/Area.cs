/*
 * Represents an area element whose level attribute is returned through a read-only Level getter.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <area>
    internal class Area : ConfigurationElement
    {
        /// <summary>
        /// Starts as the string "0", so Level reads "0" when the attribute is never set.
        /// </summary>
        [XFAXMLProperty("level")] private CData level = "0";

        public Area(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Area() : this(null)
        {
        }

        public CData Level
        {
            get => level;
        }
    }
}
