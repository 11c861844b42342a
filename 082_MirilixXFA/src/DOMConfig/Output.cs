/*
 * Represents an output element with three sub-elements, to, type and uri, each held in a private
 * field tagged with its XML name and returned by a getter of the same name.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <output>
    [DOMXFAName("output")]
    internal class Output : ConfigurationElement
    {
        /// <summary>
        /// None of the three is assigned in this class, so a missing sub-element reads as the
        /// field's default.
        /// </summary>
        [XFAXMLElement("to")] private To to;

        [XFAXMLElement("type")] private Type type;

        [XFAXMLElement("uri")] private Uri uri;

        public Output(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Output() : this(null)
        {
        }

        public To To
        {
            get => to;
        }

        public Type Type
        {
            get => type;
        }

        public Uri Uri
        {
            get => uri;
        }
    }
}
