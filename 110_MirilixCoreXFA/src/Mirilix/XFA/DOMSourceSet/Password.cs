/*
 * Represents the source-set "password" element, passing its XElement to the shared
 * SourceSetElement base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class Password : SourceSetElement
    {
        public override string className
        {
            get { return "password"; }
        }
        public Password(XElement pElem) : base(pElem)
        {
        }
    }
}
