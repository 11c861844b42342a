// Called by EncryptionMethods (its <encryptionMethod> children). A text node like its sibling Certificate.
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class EncryptionMethod : XFATextNode
    {
        override public string className => "encryptionMethod";

        public EncryptionMethod() { }

        public EncryptionMethod(XElement pElem) : base(pElem) { }

        public EncryptionMethod(EncryptionMethod pEncryptionMethod) : base(pEncryptionMethod) { }

        public override XFANode Clone()
        {
            return new EncryptionMethod(this);
        }
    }
}
