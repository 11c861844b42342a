/*
 * Groups the four settings of a compression element: object stream compression, level, type and
 * logical structure compression. Each is one sub-element kept in a private field tagged with its
 * XML name and read through its own getter.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <compression>
    [DOMXFAName("compression")]
    internal class Compression : ConfigurationElement
    {
        [XFAXMLElement("compressObjectStream")] private CompressObjectStream compressObjectStream;

        /// <summary>
        /// Level turns its text into a bool that is true only for positive integers, so
        /// Level.Content gives on or off rather than a number.
        /// </summary>
        [XFAXMLElement("level")] private Level level;

        [XFAXMLElement("type")] private Type type;

        [XFAXMLElement("compressLogicalStructure")] private CompressLogicalStructure compressLogicalStructure;

        public Compression(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Compression() : this(null)
        {
        }

        public CompressLogicalStructure CompressLogicalStructure
        {
            get => compressLogicalStructure;
        }

        public CompressObjectStream CompressObjectStream
        {
            get => compressObjectStream;
        }

        public Level Level
        {
            get => level;
        }

        public Type Type
        {
            get => type;
        }
    }
}
