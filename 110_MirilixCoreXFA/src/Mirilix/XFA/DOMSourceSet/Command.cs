/*
 * Represents the source-set "command" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Command : SourceSetElement
    {
        public Command(XElement pElem) : base(pElem)
        {

        }
        public override string className
        {
            get { return "command"; }
        }
    }
}
