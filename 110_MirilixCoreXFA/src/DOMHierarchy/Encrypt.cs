// Called by Submit.Encrypt and Barcode.Encrypt (and proto's class table). The XFA spec's <encrypt> holds at most
// one <certificate>
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Encrypt : XFANode
    {
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "certificate", typeof(Certificate) }
        };

        override public string className => "encrypt";

        public Encrypt() { }

        public Encrypt(XElement pElem) : base(pElem) { }

        public Encrypt(Encrypt pEncrypt) : base(pEncrypt) { }

        public override XFANode Clone()
        {
            return new Encrypt(this);
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Certificate Certificate => GetNode("certificate") as Certificate;

        public override XElement SerializeRecur()
        {
            return SerializeRecur(new XElement("encrypt"));
        }
    }
}
