/*
 * Represents the source-set "user" element, passing its XElement to the shared SourceSetElement
 * base.
 */
using System.Xml.Linq;

namespace Mirilix.XFA.DOMSourceSet
{
    class User : SourceSetElement
    {
        public override string className
        {
            get { return "user"; }
        }
        public User(XElement pElem) : base(pElem)
        {
        }
    }
}
