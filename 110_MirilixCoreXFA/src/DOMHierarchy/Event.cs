// Called by XFANode.InitializeScriptingEvents (activity, listen, ref, Script, Submit) and the event lists of Field
// / SubForm / ExclusionGroup. Attributes and children are those of the XFA spec's event element (activity, listen,
// ref; one of script, submit, execute, signData, encryptData).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Event : XFANode
    {
        public override string className => "event";

        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            { "encryptData", typeof(EncryptData) },
            { "execute", typeof(Execute) },
            { "extras", typeof(Extras) },
            { "script", typeof(Script) },
            { "signData", typeof(SignData) },
            { "submit", typeof(Submit) }
        };

        public EventActivity activity;
        public Listen listen;
        public string _ref;

        public Event() : base() { }

        public Event(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Event(Event pTemplate) : base(pTemplate)
        {
            activity = pTemplate.activity;
            listen = pTemplate.listen;
            _ref = pTemplate._ref;
        }

        public override XFANode Clone()
        {
            return new Event(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("activity")) != null)
                activity = EnumHelpers.GetEnumValue<EventActivity>(attr.Value);
            if ((attr = pElem.Attribute("listen")) != null)
                listen = EnumHelpers.GetEnumValue<Listen>(attr.Value);
            if ((attr = pElem.Attribute("ref")) != null)
                _ref = attr.Value;
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Script Script => GetNode("script") as Script;

        public Submit Submit => GetNode("submit") as Submit;

        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("event");
            if (TemplateRef == null || activity != (TemplateRef as Event).activity) elem.Add(new XAttribute("activity", activity.GetStringValue()));
            if (TemplateRef == null || listen != (TemplateRef as Event).listen) elem.Add(new XAttribute("listen", listen.GetStringValue()));
            if (_ref != null && (TemplateRef == null || _ref != (TemplateRef as Event)._ref)) elem.Add(new XAttribute("ref", _ref));
            return SerializeRecur(elem);
        }
    }
}
