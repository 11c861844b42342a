using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides acces to the element that establishes a base URI to use for relative references in other elements.
    /// </summary>
    class Base : ConfigurationElement
    {
        /// <summary>
        /// Must match the XML element name "base" exactly.
        /// </summary>
        public override string className
        {
            get { return "base"; }
        }

        public Base(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Provides access to the URI to use for all relative references.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
        }
    }
}
