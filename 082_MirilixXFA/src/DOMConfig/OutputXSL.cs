/*
 * Represents an "outputXSL" configuration element that carries one nested "uri" element, readable
 * through the public field or the Uri property.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;

    [DOMXFAName("outputXSL")]
    internal class OutputXSL : ConfigurationElement
    {
        /// <summary>
        /// Uri resolves to the Uri element class of this namespace, not System.Uri.
        /// </summary>
        [XFAXMLElement("uri")]
        public Uri uri;
        
        public OutputXSL(ConfigurationElement parent)
            : base(parent)
        {
        }

        public OutputXSL()
            : this(null)
        {
        }

        public Uri Uri
        {
            get
            {
                return this.uri;
            }
        }
    }
}
