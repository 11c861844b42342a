// Called by Submit's and Event's class tables (and proto's). The XFA spec's <encryptData operation target> holds
// at most one <filter> and one <manifest>
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class EncryptData : XFANode
    {
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "filter", typeof(Filter) },
            { "manifest", typeof(Manifest) }
        };

        override public string className => "encryptData";

        public string operation = "encrypt";
        public string target;

        public EncryptData() { }

        public EncryptData(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public EncryptData(EncryptData pTemplate) : base(pTemplate)
        {
            operation = pTemplate.operation;
            target = pTemplate.target;
        }

        public override XFANode Clone()
        {
            return new EncryptData(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("operation")) != null)
                operation = attr.Value;
            if ((attr = pElem.Attribute("target")) != null)
                target = attr.Value;
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Filter Filter => GetNode("filter") as Filter;

        public Manifest Manifest => GetNode("manifest") as Manifest;

        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("encryptData");
            if (TemplateRef == null || operation != (TemplateRef as EncryptData).operation) elem.Add(new XAttribute("operation", operation));
            if (target != null && (TemplateRef == null || target != (TemplateRef as EncryptData).target)) elem.Add(new XAttribute("target", target));
            return SerializeRecur(elem);
        }
    }
}
