/*
 * Represents the source-set "map" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Map : SourceSetElement
    {
        public override string className
        {
            get { return "map"; }
        }
        public Map(XElement pElem) : base(pElem)
        {
        }
    }
}
