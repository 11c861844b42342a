/*
 * Represents the source-set "query" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Query : SourceSetElement
    {
        public override string className
        {
            get { return "query"; }
        }
        public Query(XElement pElem) : base(pElem)
        {
        }
    }
}
