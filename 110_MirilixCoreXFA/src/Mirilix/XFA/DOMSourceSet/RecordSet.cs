/*
 * Represents the source-set "recordSet" element, passing its XElement to the shared
 * SourceSetElement base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class RecordSet : SourceSetElement
    {
        public override string className
        {
            get { return "recordSet"; }
        }
        public RecordSet(XElement pElem) : base(pElem)
        {

        }
    }
}
