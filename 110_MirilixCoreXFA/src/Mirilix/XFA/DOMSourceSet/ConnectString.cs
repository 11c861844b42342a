/*
 * Represents the source-set "connectString" element, passing its XElement through to the shared
 * SourceSetElement base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class ConnectString : SourceSetElement
    {
        public override string className
        {
            get { return "connectString"; }
        }
        public ConnectString(XElement pElem) : base(pElem)
        {
        }
    }
}
