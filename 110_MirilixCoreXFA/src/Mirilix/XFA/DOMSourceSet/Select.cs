/*
 * Represents the source-set "select" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Select : SourceSetElement
    {
        public override string className
        {
            get { return "select"; }
        }
        public Select(XElement pElem) : base(pElem)
        {
        }
    }
}
