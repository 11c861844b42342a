/*
 * Models an "xsl" configuration element that holds a nested "debug" element and a nested "uri"
 * element, returned unchanged by the Debug and Uri properties.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;

    [DOMXFAName("xsl")]
    internal class Xsl : ConfigurationElement
    {
        [XFAXMLElement("debug")]
        private Debug debug;

        /// <summary>
        /// Uri is this namespace's element class, the same type nested in Template and OutputXSL.
        /// </summary>
        [XFAXMLElement("uri")]
        private Uri uri;
        
        public Xsl(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Xsl()
            : this(null)
        {
        }

        public Debug Debug
        {
            get
            {
                return this.debug;
            }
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
