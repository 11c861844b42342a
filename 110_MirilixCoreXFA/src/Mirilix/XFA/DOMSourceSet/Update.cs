/*
 * Represents the source-set "update" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Update : SourceSetElement
    {
        public override string className
        {
            get { return "update"; }
        }
        public Update(XElement pElem) : base(pElem)
        {
        }
    }
}
