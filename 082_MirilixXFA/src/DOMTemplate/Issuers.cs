using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Issuer certificate list read from an "issuers" element. The certificate collection exists
    /// even when the XML has no certificate children.
    /// </summary>
    [DOMXFAName("issuers")]
    internal class Issuers : TemplateElement
    { 
        /// <summary>
        /// Specifies if the issuers element is optional or required.
        /// </summary>
        [XFAXMLProperty("type")]
        OptionlRequired type;

        /// <summary>
        /// Dom element collection.
        /// </summary>
        [XFAXMLChild("certificate")]
        Children<Certificate
            > certificates = new Children<Certificate
                >();

        /// <param name="parent"></param>
        public Issuers(TemplateElement parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Issuers() : this(null) { }
        
        /// <summary>
        /// Specifies if the issuers element is optional or required.
        /// </summary>
        public OptionlRequired OptionlRequired
        {
            // This property is named after its type, but it returns the "type" attribute.
            get { return type; }
        }

        /// <summary>
        /// Dom element collection.
        /// </summary>
        public Children<Certificate
            > Certificates
        {
            // Never null. The collection is empty when no certificate children are present.
            get { return certificates; }
        }
    }
}
