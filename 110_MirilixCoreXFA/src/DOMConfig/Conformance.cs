using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that indicates level of conformance of output to PDF/A standard.
    /// </summary>
    class Conformance : DOMConfigContentEnum<ConformanceContent>
    {
        public override string className
        {
            get { return "conformance"; }
        }
        
        /// <summary>
        /// The content is parsed into ConformanceContent by the generic base class.
        /// </summary>
        public Conformance(XElement pElem)
            : base(pElem)
        {
        }      
    }
}
