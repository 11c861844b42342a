using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element to read agent properties.
    /// </summary>
    class Agent : ConfigurationElement
    {
        /// <summary>
        /// The name returned here is the XML element name this class is bound to in the
        /// configuration packet.
        /// </summary>
        public override string className
        {
            get { return "agent"; }
        }

        /// <summary>
        /// The element has no typed settings of its own; desc and lock are read by the base
        /// constructor.
        /// </summary>
        public Agent(XElement pElem)
            : base(pElem)
        {
        }              
    }
}
