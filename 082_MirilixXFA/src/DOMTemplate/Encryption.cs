using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("encryption")]
    class Encryption : TemplateElement
    {
        /// <summary>
        /// Enumerated value read from the type attribute: optional or required.
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// Content of the certificate
        /// </summary>
        [XFAXMLChild("certificate")]
        private Children<Certificate> certificates = new Children<Certificate>();

        public Encryption(TemplateElement parent) : base(parent) { }
        public Encryption() : this(null) { }

        public OptionlRequired Type { get { return type; } }
        /// <summary>
        /// Never null; it is empty when no certificate children exist.
        /// </summary>
        public Children<Certificate> Certificates { get { return certificates; } }
    }
}
