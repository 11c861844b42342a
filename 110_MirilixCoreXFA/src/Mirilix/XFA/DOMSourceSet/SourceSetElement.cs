/*
 * Shared base for the source-set element classes; it hands each XElement straight to XFANode.
 */
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.XFA.DOMSourceSet
{
    class SourceSetElement : XFANode
    {
        public SourceSetElement(XElement pElem): base(pElem) {
        }
    }
}
