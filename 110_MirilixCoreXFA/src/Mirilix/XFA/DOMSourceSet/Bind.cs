/*
 * Represents the source-set "bind" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Bind : SourceSetElement
    {
        public override string className
        {
            get { return "bind"; }
        }
        public Bind(XElement pElem) : base(pElem)
        {
        }
    }
}
