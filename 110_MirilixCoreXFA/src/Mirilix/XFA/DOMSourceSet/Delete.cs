/*
 * Represents the source-set "delete" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Delete : SourceSetElement
    {
        public override string className
        {
            get { return "delete"; }
        }
        public Delete(XElement pElem) : base(pElem)
        {
        }
    }
}
