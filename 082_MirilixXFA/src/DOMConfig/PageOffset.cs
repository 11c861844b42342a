/*
 * Represents a pageOffset element with x and y attributes, both starting at "0".
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <pageOffset>
    internal class PageOffset : ConfigurationElement
    {
        /// <summary>
        /// Starting at "0" means an element that omits x or y still reports "0" rather than the
        /// type's default; the values are kept as CData, not parsed into numbers.
        /// </summary>
        [XFAXMLProperty("y")] private CData y = "0";

        [XFAXMLProperty("x")] private CData x = "0";

        public PageOffset(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public PageOffset() : this(null)
        {
        }

        public CData Y
        {
            get => y;
        }

        public CData X
        {
            get => x;
        }
    }
}
