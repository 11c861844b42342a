/*
 * Represents the source-set "connect" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Connect : SourceSetElement
    {
        public override string className
        {
            get { return "connect"; }
        }
        public Connect(XElement pElem) : base(pElem)
        {
        }
    }
}
