// Called by Encodings (its <encoding> children). A text node like its sibling Certificate.
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Encoding : XFATextNode
    {
        override public string className => "encoding";

        public Encoding() { }

        public Encoding(XElement pElem) : base(pElem) { }

        public Encoding(Encoding pEncoding) : base(pEncoding) { }

        public override XFANode Clone()
        {
            return new Encoding(this);
        }
    }
}
