using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that specifies the duplex printing option.
    /// </summary>
    class DuplexOption : DOMConfigContentEnum<DuplexOptionContent>
    {
        public override string className
        {
            get { return "duplexOption"; }
        }

        /// <summary>
        /// The content is parsed into DuplexOptionContent by the generic base class.
        /// </summary>
        public DuplexOption(XElement pElem)
            : base(pElem)
        {
        }
    }
}
