/*
 * Represents the source-set "insert" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Insert : SourceSetElement
    {
        public override string className
        {
            get { return "insert"; }
        }
        public Insert(XElement pElem) : base(pElem)
        {
        }
    }
}
