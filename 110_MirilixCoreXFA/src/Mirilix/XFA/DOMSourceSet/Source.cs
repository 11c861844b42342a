/*
 * Represents the source-set "source" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Source : SourceSetElement
    {
        public override string className
        {
            get { return "source"; }
        }
        public Source(XElement pElem) : base(pElem)
        {
        }
    }
}
