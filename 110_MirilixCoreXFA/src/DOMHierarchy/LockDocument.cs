/*
 * Models an XFA lockDocument element carrying an OptionalRequired type attribute and its text
 * content. ApplyXAttributes reads both, and the template constructor copies both for Clone.
 * SerializeRecur writes the type unless it matches the template's, and writes the text from this
 * node or, failing that, from the template.
 */
using System;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class LockDocument : XFANode
    {
        public OptionalRequired type;

        private string pcdata;

        public override string className => "lockDocument";

        public LockDocument() : base()
        {
        }

        public LockDocument(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public LockDocument(LockDocument pTemplate) : base(pTemplate)
        {
            this.type = pTemplate.type;
            this.pcdata = pTemplate.PCData;
        }

        public override XFANode Clone()
        {
            return new LockDocument(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            if ((attr = pElem.Attribute("type")) != null)
                Enum.TryParse(attr.Value, out this.type);

            // XElement.Value concatenates all descendant text and is empty, not null, when there
            // is none, so this line always overwrites pcdata.
            this.pcdata = pElem.Value;
        }

        public string PCData => pcdata;

        public override XElement SerializeRecur()
        {
            var newElem = new XElement("lockDocument");

            if (TemplateRef == null || (TemplateRef != null && this.type != (TemplateRef as LockDocument).type))
                newElem.Add(new XAttribute("type", this.type.GetStringValue()));

            // Own text wins when it is non-empty. Otherwise the template's text is used when it is
            // non-null, so an empty own value with template text "x" writes "x".
            if (!string.IsNullOrEmpty(pcdata))
                newElem.Value = pcdata;
            else if (TemplateRef != null && (TemplateRef as LockDocument).pcdata != null)
                newElem.Value = (TemplateRef as LockDocument).pcdata;

            return SerializeRecur(newElem);
        }
    }
}
