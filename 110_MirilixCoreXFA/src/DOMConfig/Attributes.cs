using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that specifies how to interpret the attributes of the template.
    /// </summary>
    class Attributes : ConfigurationElement
    {
        /// <summary>
        /// Must match the XML element name "attributes" exactly.
        /// </summary>
        public override string className
        {
            get { return "attributes"; }
        }

        public Attributes(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Parses the content of this element into an enumeration.
        /// </summary>
        public AttributesContent Content
        {
            get
            {
                // Any content that is not an enum member name, including empty text, falls back to
                // unknown.
                AttributesContent val = AttributesContent.unknown;
                // TryParse here is case-sensitive and also accepts numeric strings, so "1" maps to
                // whichever member has that value.
                if (Enum.TryParse(_content, out val))
                {
                    return val;
                }
                return AttributesContent.unknown;
            }
        }
    }
}
