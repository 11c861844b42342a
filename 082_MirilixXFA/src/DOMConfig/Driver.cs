/*
 * Represents a driver element with two sub-elements, fontInfo and xdc, each also offered through a
 * read-only property.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <driver>
    [DOMXFAName("driver")]
    internal class Driver : ConfigurationElement
    {
        /// <summary>
        /// Declared public, so callers can read or assign this field directly as well as read it
        /// through the FontInfo getter.
        /// </summary>
        [XFAXMLElement("fontInfo")] public FontInfo fontInfo;

        [XFAXMLElement("xdc")] public Xdc xdc;

        public Driver(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Driver() : this(null)
        {
        }

        public FontInfo FontInfo
        {
            get => fontInfo;
        }

        public Xdc Xdc
        {
            get => xdc;
        }
    }
}
